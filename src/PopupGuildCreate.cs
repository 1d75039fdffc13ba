/*
 * Collects the inputs for creating a guild: a name, a join mode and a nation, with the creation
 * cost from game config shown on the OK button. OK checks the name and the gold balance in turn
 * and, when every check passes, opens the emblem popup with the name, join mode and nation id.
 * Nation opens the nation picker, and SetNationId updates the shown nation the same way InitPopup
 * does. The two join checkboxes act as a pair through SetJoinWay.
 */
using UnityEngine;
using System.Text.RegularExpressions;


public class PopupGuildCreate : PopupBase
{ 
    private UIInput _nameInput = null;
    private UILabel _nameInputLabel = null;
    private GameObject _joinWay1 = null;
    private GameObject _joinWay2 = null;

    private PopupGuild.eJoinWay _joinWay;

    private UILabel _nation = null;
    private UISprite _nationFlag = null;
    /// <summary>
    /// Starts at nation 1 and is the value OK passes on.
    /// </summary>
    private int _nationId = 1;

    public void InitPopup()
    {
        _nameInput = transform.Find("NameInput").GetComponent<UIInput>();
        // Listeners are cleared before OnChange is added, so a repeated InitPopup leaves one
        // handler.
        _nameInput.onSubmit.Clear();
        _nameInput.onChange.Clear();

        EventDelegate ev = new EventDelegate(this, "OnChange");
        _nameInput.onChange.Add(ev);
        _nameInputLabel = _nameInput.transform.Find("Label").GetComponent<UILabel>();
        // Gray until the first non-empty change, when OnChange turns it black.
        _nameInputLabel.color = new Color(0.7019608f, 0.69411767f, 0.69411767f);

        _joinWay1 = transform.Find("JoinCheck1").Find("Check").gameObject;
        _joinWay2 = transform.Find("JoinCheck2").Find("Check").gameObject;

        SetJoinWay(PopupGuild.eJoinWay.always);

        _nation = transform.Find("Nation").Find("Label").GetComponent<UILabel>();
        DesignNation data = TableManager.Instance.getNation(_nationId);

        _nation.text = TableManager.String(data._name);
        _nationFlag = transform.Find("Nation").Find("NationFlag").GetComponent<UISprite>();
        _nationFlag.atlas = ResManager.GetAtlas(data._folder, data._atlas);
        _nationFlag.spriteName = data._image;

        // A nation whose _index is 1 shows its name label, and any other shows its flag sprite
        // instead.
        if (data._index == 1)
        {
            _nation.gameObject.SetActive(true);
            _nationFlag.gameObject.SetActive(false);
        }
        else
        {
            _nation.gameObject.SetActive(false);
            _nationFlag.gameObject.SetActive(true);
        }

        // 길드 생성 비용 설정
        UILabel cost = transform.Find("OK").Find("Cost").GetComponent<UILabel>();
        // The label's own text is the format template, filled with GUILD_MAKEPRICE parsed as long,
        // and it is overwritten by the result.
        cost.text = string.Format(cost.text, long.Parse(TableManager.Instance.GetGameConfig("GUILD_MAKEPRICE")));
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }

        else if (btn.gameObject.name.Equals("OK")) {
            string name = _nameInput.label.text;
            // Checks run in order and stop at the first failure: an empty name or the placeholder
            // text of string 60156, too little gold, prohibited words, length, then characters.
            if (string.IsNullOrEmpty(name) || name.Equals(TableManager.String(60156)))
            {
                InstanceMsg.Instance.AddMsg(60402, InstanceMsg.Position.Center, 1.0f);
                return;
            }

            // Gold must be at least the same GUILD_MAKEPRICE value shown on the button.
            if (Global.Instance._GameData._gold < long.Parse(TableManager.Instance.GetGameConfig("GUILD_MAKEPRICE")))
            {
                InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Center, 1.0f);
                return;
            }

            if (TableManager.Instance.CheckProhibitedWords(name))
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60405);
                return;
            }

            // Length must be 2 to 12 characters, so a 1-letter or 13-letter name is refused.
            if (2 > name.Length || 12 < name.Length)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60404);
                return;
            }

            string allowRegex = TableManager.GameConfig("INPUTFILTER");
            // Any whitespace is refused, and the name must also match the INPUTFILTER pattern from
            // game config.
            if (Regex.IsMatch(name, @"[\s]") || !Regex.IsMatch(name, allowRegex))
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60405);
                return;
            }

            PopupGuildAgitEmblemChange popup = PopupManager.Instance.Show<PopupGuildAgitEmblemChange>(PopupManager.PopupType.GuildAgitEmblemChange, Define.PopupAnimation.Open, true);
            // The join mode is passed as a byte of its enum value.
            popup.InitPopup(name, (byte)_joinWay, _nationId);
        }

        else if (btn.gameObject.name.Equals("Nation"))
        {            
            PopupGuildNation popup = PopupManager.Instance.Show<PopupGuildNation>(PopupManager.PopupType.GuildNation, Define.PopupAnimation.Open, true);
            popup.InitPopup(_nationId);
        }
        else if (btn.gameObject.name.Equals("JoinCheck1"))
            SetJoinWay(PopupGuild.eJoinWay.always);

        else if (btn.gameObject.name.Equals("JoinCheck2"))
            SetJoinWay(PopupGuild.eJoinWay.recognition);
    }

    public void OnChange()
    {
        string word = _nameInput.label.text;
        // Only darkens the label, so clearing the text does not bring the gray back.
        if (!string.IsNullOrEmpty(word))
        {
            _nameInputLabel.color = new Color(0.0f, 0.0f, 0.0f);
        }
    }

    public void SetNationId(int nationId)
    {
        _nationId = nationId;
        DesignNation data = TableManager.Instance.getNation(_nationId);

        _nation.text = TableManager.String(data._name);
        _nationFlag.atlas = ResManager.GetAtlas(data._folder, data._atlas);
        _nationFlag.spriteName = data._image;

        if (data._index == 1)
        {
            _nation.gameObject.SetActive(true) ;
            _nationFlag.gameObject.SetActive(false);
        }
        else
        {
            _nation.gameObject.SetActive(false);
            _nationFlag.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Stores the mode and shows only the matching check mark, JoinCheck1 for always and JoinCheck2
    /// for recognition.
    /// </summary>
    public void SetJoinWay(PopupGuild.eJoinWay joinWay)
    {
        _joinWay = joinWay;
        _joinWay1.SetActive(joinWay == PopupGuild.eJoinWay.always ? true : false);
        _joinWay2.SetActive(joinWay == PopupGuild.eJoinWay.recognition ? true : false);
    }   
}
