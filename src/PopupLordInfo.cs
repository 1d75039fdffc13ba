/*
 * Shows a lord's name, spine animation, level, three stats and skill cards for a city, and lets
 * the player choose which skills are active. InitPopup finds the UI parts and then fills them
 * through UpdateStat and InitSkill; UpdateLord refreshes both later. Every lord value is read
 * again from the inventory's other-town LordData rather than kept here, while the five
 * _activeSkill fields hold the player's pending choice. Card clicks go through selectSkillBtn to
 * selectSkill, which edits that choice. SaveActiveSkill sends it to the server only when it
 * differs from LordData, on close or after an upgrade popup opens.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupLordInfo : PopupBase
{
	/// <summary>
	/// City whose info supplies the lord index and world id; it is also sent with the skill save
	/// request.
	/// </summary>
	private int _cityId;
	
	/// <summary>
	/// Lord index taken from the city info in InitPopup and sent with the active-skill save.
	/// </summary>
	private long _lordIdx;

    private Transform _statTransform;

    private Transform _skillTransform;

    /// <summary>
    /// Public so PopupLordLVUP can turn it back on when it closes; Message hides it before either
    /// upgrade popup opens.
    /// </summary>
    public GameObject _objectSpine;

    private SkillCardToolTip _skillToolTip;

    private GameObject _skillGrid;

    /// <summary>
    /// Pending active skill ids for positions 1 to 5, read from LordData by InitSkill and
    /// UpdateSkill, changed by selectSkill, compared by isChangeSkill and sent in this order by
    /// getChangeSkillList.
    /// </summary>
    private int _activeSkill1;

    private int _activeSkill2;

    private int _activeSkill3;

    private int _activeSkill4;

    private int _activeSkill5;

    /// <summary>
    /// Built by UpdateStat from the lord's design id and level; the battle stat tooltip shows it.
    /// </summary>
    private Character _lord;

    private BattleStatToolTip _battleStatToolTip;

    public void InitPopup( int cityId )
	{
        _statTransform = transform.Find("Info").Find("Stat");
        _skillTransform = transform.Find("Info").Find("Skill");

        // The += adds the panel depth plus 5 to the tooltip's own depth, so it ends above the
        // skill tooltip, which gets plus 1.
        _battleStatToolTip = gameObject.AddComponent<BattleStatToolTip>();
        _battleStatToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

        _cityId = cityId;

        CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(cityId);

        LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

        // Only the lord index comes from the city; the lord's id, level and skills come from the
        // other-town LordData.
        _lordIdx = cityInfo._lordIdx;
		
		UILabel nameLabel = transform.Find("Name").GetComponent<UILabel>();
        UILabel staticNoticeLabel = transform.Find( "StaticLabel" ).GetComponent<UILabel>();

        DesignCharacter lord = TableManager.Instance.GetDesignCharacter(lordData._lordId);
        nameLabel.text = TableManager.String(lord._name);
        staticNoticeLabel.text = TableManager.String(104202);


        // The spine prefab is placed under SpinePosition and renamed, and its idle animation is
        // tied to the background sprite.
        _objectSpine = NGUITools.AddChild(transform.Find("SpinePosition").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
        _objectSpine.name = "CharacterSpine";

        UISprite sprite = transform.Find("Background").Find("Img").GetComponent<UISprite>();

        ObjectSpine spine = _objectSpine.GetComponent<ObjectSpine>();
        spine.Init( lord._spineFolder, lord._spineData, ObjectSpine.Animation.idle, sprite );
        spine.SetRenderQValue(2);

        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        _skillToolTip._panelDepth += panel.depth + 1;

        // UpdateStat must run before any 'On' click, because it creates the _lord the tooltip
        // shows.
        UpdateStat();

		InitSkill();
	}

    /// <summary>
    /// Refreshes the stats and the existing skill cards in place. The cards must already exist from
    /// InitSkill, and any unsaved skill choice is reset to LordData.
    /// </summary>
    public void UpdateLord()
    {
        UpdateStat();
        UpdateSkill();
    }

    private void UpdateStat()
    {
        LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
        
        UILabel lvLabel = _statTransform.Find("LV").Find("LVLabel").GetComponent<UILabel>();
		UILabel statLabel1 = _statTransform.Find( "StatName1" ).Find( "Stat1" ).GetComponent<UILabel>();
		UILabel plusStatLabel1 = _statTransform.Find( "StatName1" ).Find( "PlusStat1" ).GetComponent<UILabel>();
		
        UILabel statLabel2 = _statTransform.Find( "StatName2" ).Find( "Stat2" ).GetComponent<UILabel>();
		UILabel plusStatLabel2 = _statTransform.Find( "StatName2" ).Find( "PlusStat2" ).GetComponent<UILabel>();

        UILabel statLabel3 = _statTransform.Find("StatName3").Find("Stat3").GetComponent<UILabel>();
		UILabel plusStatLabel3 = _statTransform.Find( "StatName3" ).Find( "PlusStat3" ).GetComponent<UILabel>();
		
        lvLabel.text = string.Empty + lordData._level;

        DesignCharacter lord = TableManager.Instance.GetDesignCharacter(lordData._lordId);

        // A new Character is built on each call, so the stat getters use the current level.
        _lord = new Character();
        _lord._designId = lord._index;
        _lord._level = lordData._level;
		
		UILabel staticStatText = _statTransform.Find( "StatName1" ).GetComponent<UILabel>();
        staticStatText.text = TableManager.String(25004);
        
		// Each row shows a value and a '+' bonus equal to total minus base; for example, a total
		// of 1,500 and a base of 1,200 give '+300'. The HP row shows the base as its main value,
		// while the attack and defense rows show the total.
		statLabel1.text = string.Format("{0:N0}", _lord.getHpBase());
        plusStatLabel1.text = string.Format("+{0:N0}", _lord.getHp() - _lord.getHpBase());

		staticStatText = _statTransform.Find( "StatName2" ).GetComponent<UILabel>();
        // Attack type 1 picks the first label string; any other value picks the second.
        if (lord._attackType == 1)
        {
            staticStatText.text = TableManager.String(25005);
        }
        else
        {
            staticStatText.text = TableManager.String(25006);
        }

        statLabel2.text = string.Format("{0:N0}", _lord.getAttack());
        plusStatLabel2.text = string.Format("+{0:N0}", _lord.getAttack() - _lord.getAttackBase());

		staticStatText = _statTransform.Find( "StatName3" ).GetComponent<UILabel>();
        staticStatText.text = TableManager.String(25007);

        statLabel3.text = string.Format("{0:N0}", _lord.getDefense());
        plusStatLabel3.text = string.Format("+{0:N0}", _lord.getDefense() - _lord.getDefenseBase());
    }

    /// <summary>
    /// Builds one card for each entry of the lord's skill list starting at index 1, so index 0 gets
    /// no card. Each card is named by its list index, and UpdateSkill, selectSkillBtn and
    /// selectSkill find cards by that name.
    /// </summary>
    void InitSkill()
    {
        LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

        DesignCharacter lord = TableManager.Instance.GetDesignCharacter(lordData._lordId);

        DesignSkill lordSkill = null;

        _skillGrid = _skillTransform.Find("Grid").gameObject;

        _activeSkill1 = lordData._activeSkillId1;
        _activeSkill2 = lordData._activeSkillId2;
        _activeSkill3 = lordData._activeSkillId3;
        _activeSkill4 = lordData._activeSkillId4;
        _activeSkill5 = lordData._activeSkillId5;

        for (int i = 1; i < lord._skillList.Count; i++)
        {
            GameObject card = NGUITools.AddChild(_skillGrid, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            card.name = string.Format("{0}", i);

            SkillCard skillCard = card.GetComponent<SkillCard>();

            // Stored levels exist only for indices 1 to 10, and any higher index keeps level 0.
            // The level is raised by one for the table lookup, so a stored 0 reads table level 1.
            int skilllevel = 0;
            if (i == 1)
            {
                skilllevel = lordData._skillLevel1;
            }
            else if (i == 2)
            {
                skilllevel = lordData._skillLevel2;
            }
            else if (i == 3)
            {
                skilllevel = lordData._skillLevel3;
            }
            else if (i == 4)
            {
                skilllevel = lordData._skillLevel4;
            }
            else if (i == 5)
            {
                skilllevel = lordData._skillLevel5;
            }
            else if (i == 6)
            {
                skilllevel = lordData._skillLevel6;
            }
            else if (i == 7)
            {
                skilllevel = lordData._skillLevel7;
            }
            else if (i == 8)
            {
                skilllevel = lordData._skillLevel8;
            }
            else if (i == 9)
            {
                skilllevel = lordData._skillLevel9;
            }
            else if (i == 10)
            {
                skilllevel = lordData._skillLevel10;
            }

            lordSkill = TableManager.Instance.GetSkill(lord._skillList[i], skilllevel + 1);
            skillCard.setCard(lordSkill, BaseCard.CardType.Skill_Lord, false, _skillToolTip);

            // A card starts selected when its skill id matches any of the five active ids.
            if (lord._skillList[i] == lordData._activeSkillId1
                || lord._skillList[i] == lordData._activeSkillId2
                || lord._skillList[i] == lordData._activeSkillId3
                || lord._skillList[i] == lordData._activeSkillId4
                || lord._skillList[i] == lordData._activeSkillId5)
            {
                skillCard.Select(true);
            }

            // A click on the card calls selectSkillBtn with the card's button.
            SceneDirector.BuildButtonMessage(card, this, "selectSkillBtn");
        }
    }

    /// <summary>
    /// Refreshes the cards InitSkill made and reads each card's list index back from its name.
    /// Unlike InitSkill it also deselects cards that don't match. It reloads the five active ids,
    /// which drops any unsaved choice.
    /// </summary>
    void UpdateSkill()
    {
        LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

        DesignCharacter lord = TableManager.Instance.GetDesignCharacter(lordData._lordId);

        DesignSkill lordSkill = null;

        _skillGrid = _skillTransform.Find("Grid").gameObject;

        _activeSkill1 = lordData._activeSkillId1;
        _activeSkill2 = lordData._activeSkillId2;
        _activeSkill3 = lordData._activeSkillId3;
        _activeSkill4 = lordData._activeSkillId4;
        _activeSkill5 = lordData._activeSkillId5;

        SkillCard[] skillCards = _skillGrid.GetComponentsInChildren<SkillCard>();
        foreach (SkillCard card in skillCards)
        {
            // int.Parse throws on a SkillCard under the grid whose name is not numeric; InitSkill
            // names every card it makes by its index.
            int child = int.Parse(card.name);

            int skilllevel = 0;
            if (child == 1)
            {
                skilllevel = lordData._skillLevel1;
            }
            else if (child == 2)
            {
                skilllevel = lordData._skillLevel2;
            }
            else if (child == 3)
            {
                skilllevel = lordData._skillLevel3;
            }
            else if (child == 4)
            {
                skilllevel = lordData._skillLevel4;
            }
            else if (child == 5)
            {
                skilllevel = lordData._skillLevel5;
            }
            else if (child == 6)
            {
                skilllevel = lordData._skillLevel6;
            }
            else if (child == 7)
            {
                skilllevel = lordData._skillLevel7;
            }
            else if (child == 8)
            {
                skilllevel = lordData._skillLevel8;
            }
            else if (child == 9)
            {
                skilllevel = lordData._skillLevel9;
            }
            else if (child == 10)
            {
                skilllevel = lordData._skillLevel10;
            }

            lordSkill = TableManager.Instance.GetSkill(lord._skillList[child], skilllevel + 1);
            card.setCard(lordSkill, BaseCard.CardType.Skill_Lord, false, _skillToolTip);

            if (lord._skillList[child] == lordData._activeSkillId1
                || lord._skillList[child] == lordData._activeSkillId2
                || lord._skillList[child] == lordData._activeSkillId3
                || lord._skillList[child] == lordData._activeSkillId4
                || lord._skillList[child] == lordData._activeSkillId5)
            {
                card.Select(true);
            }
            else
            {
                card.Select(false);
            }
        }
    }

    /// <summary>
    /// The button's object name is the card's skill list index, set in InitSkill.
    /// </summary>
    void selectSkillBtn(UIButton btn)
    {
        selectSkill(int.Parse(btn.name));
    }

    /// <summary>
    /// Returns true at the first position whose pending id differs from LordData. Positions are
    /// compared one to one, so swapping two ids counts as a change.
    /// </summary>
    bool isChangeSkill()
    {
        LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

        if (_activeSkill1 != lordData._activeSkillId1)
        {
            return true;
        }

        if (_activeSkill2 != lordData._activeSkillId2)
        {
            return true;
        }

        if (_activeSkill3 != lordData._activeSkillId3)
        {
            return true;
        }

        if (_activeSkill4 != lordData._activeSkillId4)
        {
            return true;
        }

        if (_activeSkill5 != lordData._activeSkillId5)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Indices pair up by slot % 5: 1 and 6 set position 1, and so on, and 5 and 10 set position 5
    /// (remainder 0). Choosing one card of a pair deselects its partner; for example, slot 7 sets
    /// _activeSkill2 to skillList[7], deselects card '2' and selects card '7'. The partner lookup
    /// expects a card named slot plus or minus 5 to exist.
    /// </summary>
    public void selectSkill(int slot)
    {
        int pos = slot % 5;

        LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
        DesignCharacter lord = TableManager.Instance.GetDesignCharacter(lordData._lordId);

        if (pos == 1)
        {
            _activeSkill1 = lord._skillList[slot];
        }
        else if (pos == 2)
        {
            _activeSkill2 = lord._skillList[slot];
        }
        else if (pos == 3)
        {
            _activeSkill3 = lord._skillList[slot];
        }
        else if (pos == 4)
        {
            _activeSkill4 = lord._skillList[slot];
        }
        else if (pos == 0)
        {
            _activeSkill5 = lord._skillList[slot];
        }

        // Slots 1 to 5 are paired with slot + 5, and higher slots with slot - 5.
        if (slot <= 5)
        {
            SkillCard prev = _skillGrid.transform.Find(string.Format("{0}", slot + 5)).GetComponent<SkillCard>();
            prev.Select(false);
            SkillCard next = _skillGrid.transform.Find(string.Format("{0}", slot)).GetComponent<SkillCard>();
            next.Select(true);
        }
        else
        {
            SkillCard prev = _skillGrid.transform.Find(string.Format("{0}", slot - 5)).GetComponent<SkillCard>();
            prev.Select(false);
            SkillCard next = _skillGrid.transform.Find(string.Format("{0}", slot)).GetComponent<SkillCard>();
            next.Select(true);
        }        
    }

    List<int> getChangeSkillList()
    {
        // The list order is position 1 to 5.
        List<int> changedSkillList = new List<int>();

        changedSkillList.Add(_activeSkill1);
        changedSkillList.Add(_activeSkill2);
        changedSkillList.Add(_activeSkill3);
        changedSkillList.Add(_activeSkill4);
        changedSkillList.Add(_activeSkill5);

        return changedSkillList;
    }

    /// <summary>
    /// Does nothing when the choice is unchanged. Otherwise it fills the request with the lord
    /// index, lord id, the city's world id, the city id and the five ids, then sends it with Req.
    /// </summary>
    void SaveActiveSkill()
    {
        if (!isChangeSkill())
            return;

        CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityId);       
        LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

        WWWChangeActiveSkillLord www = WebConnector.Instance.Add<WWWChangeActiveSkillLord>();
        www._inputParam._lordIdx = _lordIdx;
        www._inputParam._lordId = lordData._lordId;
        www._inputParam._worldId = cityInfo._worldId;
        www._inputParam._cityId = _cityId;
        www._inputParam._skillList = getChangeSkillList();

        www.Req();
    }

	/// <summary>
	/// Chooses by button object name: 'Close', 'Upgrade' (told apart by the parent name 'Stat' or
	/// 'Skill') and 'On'.
	/// </summary>
	public override void Message( UIButton btn )
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            // Saves before closing, so a changed choice is sent whenever the popup closes this
            // way.
            SaveActiveSkill();

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Upgrade"))
        {
            LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

            if (btn.transform.parent.name.Equals("Stat"))
            {
                // Looks up the row for the next level; null means the lord is already at the top
                // level.
                DesignLordLevel.LordData currInfo = TableManager.Instance.getDesignLordLevel(lordData._lordId, lordData._level + 1);
                if (currInfo == null)
                {
                    InstanceMsg.Instance.AddMsg(53532, InstanceMsg.Position.Top, 1); // 더 이상 레벨업 할 수 없습니다
                    return;
                }

                // The guard post count in the other world must reach the row's _needGuardPost; for
                // example, 3 posts against a need of 4 block the upgrade.
                int gateCount = Global.Instance.GetInventory().GetGuardPostCount(Global.Instance._GameData._otherWorldID);
                bool gateConditiion = gateCount >= currInfo._needGuardPost;

                // 차단기 갯수 부족
                if (false == gateConditiion)
                {
                    InstanceMsg.Instance.AddMsg(104406, InstanceMsg.Position.Top, 1);    // 레벨업에 필요한 차단기 수가 부족합니다.
                    return;
                }

                // Hidden while the level-up popup is open; PopupLordLVUP's Close turns it back on.
                _objectSpine.SetActive(false);

                PopupLordLVUP popup = PopupManager.Instance.Show<PopupLordLVUP>(PopupManager.PopupType.LordLVUP, Define.PopupAnimation.Open, true);
                popup.InitPopup(_cityId);              
            }
            else if (btn.transform.parent.name.Equals("Skill"))
            {
                // The spine is also hidden before the skill enchant popup opens.
                _objectSpine.SetActive(false);

                PopupLoadSkillEnchant popup = PopupManager.Instance.Show<PopupLoadSkillEnchant>(PopupManager.PopupType.LordSkillEnchant, Define.PopupAnimation.Open, true);
                popup.InitPopup(_cityId);
            }

            // Both upgrade branches save pending skills here; the early returns in the Stat branch
            // skip this save.
            SaveActiveSkill();
        }
        else if (btn.gameObject.name.Equals("On"))
        {
            // Shows the Character built by the most recent UpdateStat.
            _battleStatToolTip.show(_lord);
        }
    }
}
