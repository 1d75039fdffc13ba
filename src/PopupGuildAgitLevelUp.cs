/*
 * Shows the guild agit's current town tier beside the next one. It compares facility capacity and
 * grade, shows upgrade point progress and the resource cost, and sends a level-up request when
 * every check passes. InitPopup reads the current and next town rows by agit level. A missing next
 * row means the top level, which hides the "after" panel and the cost and shows the max-level
 * marker. The consume-check component is given the next town and later validates the resource cost
 * in Message.
 */
using UnityEngine;
using System;

public class PopupGuildAgitLevelUp : PopupBase
{
    private DesignTown _designTown;
    private DesignTown _designNextTown;

    private UILabel _guildMedal;

    private CheckConsumeGuildAgitLevelUp _consumeGuildAgitLevelUp;

    public PopupGuildAgitLevelUp()
    {
        
    }

    public void InitPopup()
    {
        _designTown = TableManager.Instance.GetTown(Global.Instance._GameData._agit._data._level);
        // Null at the top level. Every later branch that reads the next town checks for that
        // first.
        _designNextTown = TableManager.Instance.GetTown(Global.Instance._GameData._agit._data._level + 1);
        this._guildMedal = this.transform.Find("Medal").Find("Count").GetComponent<UILabel>();

        Transform tr = null;
        UISprite sprite = null;
        UILabel lbl = null;

        tr = this.transform.Find("AgitInfo");
        sprite = tr.Find("Now").Find("Icon").GetComponent<UISprite>();
        sprite.atlas = ResManager.GetAtlas(_designTown._folder, _designTown._atlas);
        sprite.spriteName = _designTown._image;
        lbl = tr.Find("Now").Find("Grade").Find("GradeName").GetComponent<UILabel>();
        lbl.text = TableManager.String(_designTown._name);
        
        tr = tr.Find("After");
        sprite = tr.Find("Icon").GetComponent<UISprite>();
        if (_designNextTown != null)
        {
            tr.gameObject.SetActive(true);
            sprite = tr.Find("Icon").GetComponent<UISprite>();
            sprite.atlas = ResManager.GetAtlas(_designNextTown._folder, _designNextTown._atlas);
            sprite.spriteName = _designNextTown._image;
            lbl = tr.Find("Grade").Find("GradeName").GetComponent<UILabel>();
            lbl.text = TableManager.String(_designNextTown._name);
        }
        else
        {
            tr.gameObject.SetActive(false);
        }


        tr = this.transform.Find("LevelUpInfo").Find("TopInfo");
        lbl = tr.Find("Land").Find("Before").GetComponent<UILabel>();
        lbl.text = _designTown._maxFacility.ToString();
        lbl = tr.Find("Land").Find("After").GetComponent<UILabel>();
        if(_designNextTown != null)
            lbl.text = _designNextTown._maxFacility.ToString();
        else
            lbl.text = string.Empty;
        lbl = tr.Find("FacilityMaxLevel").Find("Before").GetComponent<UILabel>();
        lbl.text = _designTown._grade.ToString();
        lbl = tr.Find("FacilityMaxLevel").Find("After").GetComponent<UILabel>();
        if(_designNextTown != null)
            lbl.text = _designNextTown._grade.ToString();
        else
            lbl.text = string.Empty;
        
        tr = this.transform.Find("Condition");
        lbl = tr.Find("Point").Find("Label").GetComponent<UILabel>();
        UISlider slider = tr.Find("Point").Find("Guage").GetComponent<UISlider>();
        // Once points reach the requirement, the label switches to a completed string and the
        // gauge fills. Otherwise the gauge is points over needed, so 300 of 1,000 shows 0.3.
        if(_designNextTown != null)
        {
            if (Global.Instance._GameData._agit._data._point >= _designNextTown._needUpgradePoint)
            {
                lbl.text = TableManager.String(106806);
                slider.value = 1f;
            }
            else
            {
                lbl.text = string.Format(TableManager.String(106805), Global.Instance._GameData._agit._data._point, _designNextTown._needUpgradePoint);
                slider.value = Global.Instance._GameData._agit._data._point / (float)_designNextTown._needUpgradePoint;
            }
        }
        else
        {
            lbl.text = TableManager.String(106807);
            slider.value = 1f;
        }

        tr = this.transform.Find("Resource");
        // The consume component is initialised only when a next tier exists. Message calls its
        // check, so that call depends on this setup.
        _consumeGuildAgitLevelUp = tr.Find("ConsumeCondition").GetComponent<CheckConsumeGuildAgitLevelUp>();
        if (_designNextTown != null)
        {
            _consumeGuildAgitLevelUp.gameObject.SetActive(true);
            _consumeGuildAgitLevelUp.init(_designNextTown, this);
        }
        else
        {
            _consumeGuildAgitLevelUp.gameObject.SetActive(false);
        }
        
        tr = this.transform.Find("MaxLevel");
        tr.gameObject.SetActive(_designNextTown == null ? true : false);

        this.UpdateMoneyInfo();
    }

    public void UpdateMoneyInfo()
    {
        this._guildMedal.text = string.Format("{0:N0}", Global.Instance._GameData._agit._dataGuild._accumMedal);
    }
    
    /// <summary>
    /// LevelUP checks, in order, for a next tier, then the resource cost through the consume
    /// component, then upgrade points. It sends the extend request with the next town's index only
    /// if all three pass, and the popup is not closed here.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("LevelUP"))
        {
            if(_designNextTown == null)
            {
                InstanceMsg.Instance.AddMsg(53727, InstanceMsg.Position.Top);
                return;
            }
            
            CheckConsume.eResult result = _consumeGuildAgitLevelUp.check();
            if (result != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Top);
                return;
            }

            if (Global.Instance._GameData._agit._data._point < _designNextTown._needUpgradePoint)
            {
                InstanceMsg.Instance.AddMsg(53726, InstanceMsg.Position.Top);
                return;
            }

            //SetLevel
            WWWAgitExtend msg = WebConnector.Instance.Add<WWWAgitExtend>();
            msg._inputParam._guildId = Global.Instance._GameData._agit._data._guildId;
            msg._inputParam._townId = _designNextTown._index;
            msg.Req();
        }
    }
}
