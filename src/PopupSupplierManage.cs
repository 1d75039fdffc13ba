/*
 * Lists every essence in the inventory as a row keyed by its index, showing name, level, remaining
 * essence and remaining time. For the selected row it shows the buff skill and five defender
 * cards. _list maps each index to its row, and _curIdx tracks the selected row, whose "Sellect"
 * marker is on. Rows, defender cards and action buttons all report to Message, which tells them
 * apart by object names. Changing the buff or the defenders is allowed only on an essence the
 * player owns.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class PopupSupplierManage : PopupBase
{
    private GameObject _prefab;
    private UIScrollView _scrollview;
    private UIGrid _grid;
    /// <summary>
    /// Rows keyed by essence index; each row is named with its index as text, and Message parses
    /// that name back.
    /// </summary>
    private Dictionary<long, GameObject> _list = new Dictionary<long, GameObject>();

    private Transform _buffGrid;
    private GameObject _changeBtn;
    private UIGrid _defencerGrid;
    /// <summary>
    /// Defender cards, destroyed and rebuilt on every UpdateInformation.
    /// </summary>
    private List<GameObject> _defencerList = new List<GameObject>();

    private GameObject _buffBtn;
    private GameObject _moveBtn;

    /// <summary>
    /// 0 means no row is selected.
    /// </summary>
    private long _curIdx = 0;

	public PopupSupplierManage()
    {
    }

    public void InitPopup()
    {
        _prefab = transform.Find("Prefab_Supplier").gameObject;
        // The template row stays hidden; only its clones are shown.
        _prefab.SetActive(false);

        _scrollview = this.transform.Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollview.transform.Find("Grid").GetComponent<UIGrid>();

        Dictionary<long, Essence> list = Global.Instance.GetInventory().GetEssenceList();
        long lastIdx = 0;
        foreach (KeyValuePair<long, Essence> data in list)
        {
            GameObject obj = NGUITools.AddChild(_grid.gameObject, _prefab);    

            obj.gameObject.SetActive(true);
            obj.name = string.Format("{0}",data.Key);
            _list.Add(data.Key, obj.gameObject);
            // Keeps the first key in enumeration order as the initial selection; with no essences
            // it stays 0 and nothing is selected.
            if (0 == lastIdx)
            {
                lastIdx = data.Key;
            }
        }

        // One call on the grid routes every row's clicks to Message.
        SceneDirector.BuildButtonMessage(_grid.gameObject, this, "Message");

        if (1 < list.Count)
        {
            _grid.Reposition();
        }
        _scrollview.ResetPosition();
        // Scrolling is turned on only when there are 11 rows or more.
        if (11 > list.Count)
        {
            _scrollview.enabled = false;
        }
        else
        {
            _scrollview.enabled = true;
        }

        int nCount = Global.Instance.GetInventory().GetEssenceCount();
        int nMaxCount = Global.Instance.GetInventory().GetMaxEssenceCount();

        // The format string is chosen by whether the essence count has reached the maximum.
        transform.Find("MaxSupplierCount").GetComponent<UILabel>().text = string.Format((nCount >= nMaxCount) ? TableManager.String(50207) : TableManager.String(50206), nCount, nMaxCount);

        Transform infoTrans = transform.Find("SupplierInfo").Find("Monster");
        _buffGrid = infoTrans.Find("Buff").Find("SkillCardPosition").Find("Grid");
        // Buff.parent.parent resolves to the same Buff/ChangeBtn object as _buffBtn below, so both
        // UpdateList and UpdateInformation toggle it.
        _changeBtn =  _buffGrid.parent.parent.Find("ChangeBtn").gameObject;
        _defencerGrid = infoTrans.Find("Grid").GetComponent<UIGrid>();

        _buffBtn = transform.Find("SupplierInfo").Find("Monster").Find("Buff").Find("ChangeBtn").gameObject;

        _moveBtn = transform.Find("MoveSupplier").gameObject;

        // Must come after the lookups above, since UpdateList toggles _buffBtn and _moveBtn.
        UpdateList();
        UpdateInformation(lastIdx);

    }

    /// <summary>
    /// Refreshes the text on existing rows only; essences that have no row in _list are skipped.
    /// </summary>
    public void UpdateList()
    {
        Dictionary<long, Essence> list = Global.Instance.GetInventory().GetEssenceList();
        foreach (KeyValuePair<long, Essence> data in list)
        {
            GameObject obj = null;

            if (false == _list.ContainsKey(data.Key))
                continue;

            _list.TryGetValue(data.Key, out obj);

            DesignEssenceProduction essence = data.Value.GetDesignEssenceProduction();

            obj.transform.Find("Name").GetComponent<UILabel>().text = TableManager.String(essence._name);
            obj.transform.Find("Lv").GetComponent<UILabel>().text = string.Format(TableManager.String(102113), essence._level);

            long nRemainEssence = data.Value._maxEssence - data.Value._essence;
            // The remaining fraction: with max 200 and essence 50, 150 remain and the fraction is
            // 0.75.
            float nPercent = nRemainEssence / (float)data.Value._maxEssence;

            obj.transform.Find("EssenceSum").GetComponent<UILabel>().text = string.Format(TableManager.String(102105), nRemainEssence, nPercent);

            // Current UTC shifted by nine hours; _limitTime is compared against this shifted time.
            DateTime now = System.DateTime.UtcNow.AddHours(9);
            TimeSpan time = data.Value._limitTime - now;

            string strRemainTime = string.Empty;

            // Shows only the largest whole unit: 1 day 5 hours shows 1 day, 50 minutes shows
            // minutes, and under a minute or past the limit uses string 102109.
            if (1 <= time.TotalDays)
            {
                strRemainTime = string.Format(TableManager.String(102106), (int)time.TotalDays);
            }
            else if (1 <= time.TotalHours)
            {
                strRemainTime = string.Format(TableManager.String(102107), (int)time.TotalHours);
            }
            else if (1 <= time.TotalMinutes)
            {
                strRemainTime = string.Format(TableManager.String(102108), (int)time.TotalMinutes);
            }
            else
            {
                strRemainTime = TableManager.String(102109);
            }

            obj.transform.Find("Time").GetComponent<UILabel>().text = strRemainTime;
        }

        // With no essences the buff and move buttons are hidden.
        if (1 > list.Count)
        {
            _buffBtn.SetActive(false);
            _moveBtn.SetActive(false);
        }
        else
        {
            _buffBtn.SetActive(true);
            _moveBtn.SetActive(true);
        }
    }

    public void UpdateInformation()
    {
        UpdateInformation(_curIdx);
    }

    /// <summary>
    /// Turns off the old row's marker and selects idx; a zero or unknown idx leaves _curIdx at 0
    /// with nothing shown or changed.
    /// </summary>
    public void UpdateInformation(long idx)
    {
        GameObject obj = null;

        if (0 < _curIdx)
        {
            if (_list.ContainsKey(_curIdx))
            {
                _list.TryGetValue(_curIdx, out obj);
                obj.transform.Find("Sellect").gameObject.SetActive(false);
            }
        }

        _curIdx = idx;

        if (_curIdx == 0 || !_list.ContainsKey(_curIdx))
        {
            _curIdx = 0;
            return;
        }

        _list.TryGetValue(_curIdx, out obj);
        obj.transform.Find("Sellect").gameObject.SetActive(true);
        
        Essence essence = Global.Instance.GetInventory().GetEssence(_curIdx);

        DesignEssenceProduction designEssence = essence.GetDesignEssenceProduction();

        // An owner id of 0 gets the design defaults written into the essence's owner data. These
        // are the first buff skill and up to five defense monster ids, with 0 for missing slots,
        // so _buffSkillList must not be empty and _defencer must have at least five entries.
        if (0 == essence._owner._userId)
        {
            essence._owner._defSkill = designEssence._buffSkillList[0];
            for (int i = 0; i < 5; ++i)
            {
                int nValue = 0;
                if (i + 1 <= designEssence._defenseMonsterList.Count)
                {
                    nValue = designEssence._defenseMonsterList[i];
                }
                essence._owner._defencer[i]._defSlot = 0;
                essence._owner._defencer[i]._isMon = 0 < nValue ? false : true;
                essence._owner._defencer[i]._isBlind = false;
                essence._owner._defencer[i]._charId = nValue;
                essence._owner._defencer[i]._charGrade = 0;
                essence._owner._defencer[i]._charLv = 0;
                essence._owner._defencer[i]._charEnchantLv = 0;
            }
        }

        bool bEssenceMySide = essence._owner._userId == Global.Instance._GameData._userId ? true : false;

        // Old buff cards are cleared; a null skill leaves the buff slot empty.
        NGUITools.DestroyChildren(_buffGrid);
        
        DesignSkill buffSkill = TableManager.Instance.GetLevel1Skill(essence._owner._defSkill);

        if (buffSkill != null)
        { 
            GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
            GameObject buffObject = NGUITools.AddChild(_buffGrid.gameObject, prefab);

            SkillCard card = buffObject.GetComponent<SkillCard>();
            card.setCard(buffSkill, BaseCard.CardType.Skill_Normal);
        }

        if (bEssenceMySide)
        {
            _changeBtn.SetActive(true);
        }
        else
        {
            _changeBtn.SetActive(false);
        }

        foreach(GameObject obj2 in _defencerList)
        {
            // DestroyImmediate removes the old cards at once, so the Reposition below sees only
            // the new ones.
            GameObject.DestroyImmediate(obj2);
        }

        _defencerList.Clear();
        for (int i = 0; i < 5; ++i)
        {
            EssenceDefencer data = essence._owner._defencer[i];
            // Grade 0 with a positive id is drawn as a monster card; anything else is a character
            // card, left empty when the id is below 1.
            if (data._charGrade == 0 && 0 < data._charId)
            {
                GameObject def = NGUITools.AddChild(_defencerGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard"));
                _defencerList.Add(def);
                MonsterCard card = def.GetComponent<MonsterCard>();
                Monster monster = new Monster();
                monster._designId = data._charId;
                monster._enchantLevel = data._charEnchantLv;
                monster._isCondition = true;
                card.setCard(monster, BaseCard.CardType.Monster_Essence_Selected);
                card.Hidden(data._isBlind);
            }
            else
            {
                GameObject def = NGUITools.AddChild(_defencerGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
                _defencerList.Add(def);
                CharacterCard card = def.GetComponent<CharacterCard>();
                if (1 > data._charId)
                {
                    card.setCard(null, BaseCard.CardType.Character_Essence_Selected);
                }
                else
                {
                    Character character = new Character();
                    character._designId = data._charId;
                    character._grade = data._charGrade;
                    character._level = data._charLv;
                    character._enchantLevel = data._charEnchantLv;
                    character._isCondition = true;
                    card.setCard(character, BaseCard.CardType.Character_Essence_Selected);
                    card.Hidden(data._isBlind);
                }
            }
        }

        // Only the owner's defender cards get click messages; they reach Message through the
        // SupplierInfo branch.
        if (bEssenceMySide)
        {
            SceneDirector.BuildButtonMessage(_defencerGrid.gameObject, this, "Message");
        }

        _defencerGrid.Reposition();
    }
 
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))              // Close
        {
            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name.Equals("MoveSupplier"))
        {
            // Does nothing when no row is selected.
            if (1 > _curIdx)
                return;

            WWWGetEssence wwwGetEssence = WebConnector.Instance.Add<WWWGetEssence>();
            wwwGetEssence._inputParam._idxList.Add(_curIdx);
            wwwGetEssence._inputParam._openPopup = true;
            wwwGetEssence._reqButton = btn;
            wwwGetEssence.isCreateIndicator = true;
            wwwGetEssence.Req();
        }
        else if (btn.gameObject.name.Equals("ChangeBtn"))
        {
            if (1 > _curIdx)
                return;

            // A missing essence or one owned by someone else shows a message box whose OK closes
            // this popup.
            Essence essence = Global.Instance.GetInventory().GetEssence(_curIdx);
 
            if (null == essence)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
                return;
            }
            if (essence._owner._userId != Global.Instance._GameData._userId)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
                return;
            }

            PopupSupplierBuff popup = PopupManager.Instance.Show<PopupSupplierBuff>(PopupManager.PopupType.SupplierBuff);
            popup.InitPopup(essence);
        }
        else if (btn.transform.parent.parent.parent.name.Equals("SupplierInfo"))
        {
            // Defender cards sit three levels below SupplierInfo. Their direct parent is also
            // named Grid, so this branch must stay above the row branch.
            if (1 > _curIdx)
                return;

            Essence essence = Global.Instance.GetInventory().GetEssence(_curIdx);            

            if (null == essence)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
                return;
            }

            if (essence._owner._userId != Global.Instance._GameData._userId)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
                return;
            }

            PopupSupplierDefenseParty popupDefense = PopupManager.Instance.Show<PopupSupplierDefenseParty>(PopupManager.PopupType.SupplierDefenseParty);
            popupDefense.InitPopup(essence, false);
        }        
        else if (btn.transform.parent.name.Equals("Grid"))
        {
            // The row name is the essence index as text, set in InitPopup.
            long nEssenceIdx = long.Parse(btn.transform.name);
            UpdateInformation(nEssenceIdx);
        }
    }

    /// <summary>
    /// Closes this popup and then the message box that called it.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        PopupManager.Instance.Close(gameObject);
        MsgBox.Instance.Close(popupObj);
    }
}
