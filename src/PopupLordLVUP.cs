/*
 * Shows a lord's current and next-level stats, the level-up cost check and the player's gold, and
 * sends the level-up request for a city's lord. InitPopup finds the UI parts and builds the spine,
 * then fills them with UpdateStat and UpdateMoneyInfo. Lord data is read again from the other-town
 * LordData on each call. The table row for the next level decides which view is shown: the
 * max-level view, the not-enough-guard-posts view, or the enabled level-up button. Closing shows
 * the lord info popup's spine again.
 */
using UnityEngine;

public class PopupLordLVUP : PopupBase 
{
	private int _cityId;
	private long _lordIdx;

    /// <summary>
    /// Set up with the next level's row in UpdateStat and checked when LVUP is clicked.
    /// </summary>
    private CheckConsumeLordLevelUp _checkConsumeLordLevelUp;
    
    /// <summary>
    /// Panel shown in place of _condition when no level-up is possible.
    /// </summary>
    private Transform _noLvUp;
    
    private Transform _condition;

    private UILabel _money;
    
    /// <summary>
    /// Level-up button; UpdateStat shows it only when a next level exists and the guard post need
    /// is met.
    /// </summary>
    private GameObject _btnlvUp;

	public void InitPopup( int cityId )
	{
		_cityId = cityId;
		
		CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo( cityId );
		
		LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
		
		// The lord index comes from the city and is sent with the level-up request.
		_lordIdx = cityInfo._lordIdx;

        _noLvUp = transform.Find("NoLVUP");
        _condition = transform.Find("Condition");
        _money = transform.Find("Money").Find("Count").GetComponent<UILabel>();


        DesignCharacter lord = TableManager.Instance.GetDesignCharacter(lordData._lordId);

        UILabel name = transform.Find("Info").Find("Name").GetComponent<UILabel>();
        name.text = TableManager.String(lord._name);

        _checkConsumeLordLevelUp = _condition.Find("ConsumeCondition").GetComponent<CheckConsumeLordLevelUp>();

        GameObject SpinePosition = NGUITools.AddChild(transform.Find("Info").Find("SpinePosition").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
        SpinePosition.name = "CharacterSpine";
        UISprite sprite = transform.Find("Background").Find("Img").GetComponent<UISprite>();
        ObjectSpine spine = SpinePosition.GetComponent<ObjectSpine>();
        spine.Init(lord._spineFolder, lord._spineData, ObjectSpine.Animation.idle, sprite);
        spine.SetRenderQValue(2);

        UILabel staticLabel = _condition.Find("StaticLabel").GetComponent<UILabel>();
        staticLabel.text = TableManager.String(104402);

        UILabel desc = _condition.Find("Desc").GetComponent<UILabel>();
        desc.text = TableManager.String(104403);

        _btnlvUp = transform.Find("LVUP").gameObject;

        // UpdateStat uses _noLvUp, _condition, _checkConsumeLordLevelUp and _btnlvUp, so they must
        // be found first, above.
        UpdateStat();
        UpdateMoneyInfo();
	}

	public void UpdateStat()
	{		
		LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
        DesignCharacter designChar = TableManager.Instance.GetDesignCharacter(lordData._lordId);

        // Row for level + 1; null means the lord is at the last level, and the next-value labels
        // and cost check are then left unset.
        DesignLordLevel.LordData currInfo = TableManager.Instance.getDesignLordLevel(lordData._lordId, lordData._level + 1);

        // Two Characters, at the current and the next level, supply the before and after stat
        // values; at level 4, for example, level 4 stats are shown against level 5.
        Character currInfoChar = new Character();
        currInfoChar._designId = lordData._lordId;
        currInfoChar._level = lordData._level;

        Character nextInfoChar = new Character();
        nextInfoChar._designId = lordData._lordId;
        nextInfoChar._level = lordData._level + 1;


        Transform defaultTemplatePopup = transform.Find("Info").Find("PromotionInfo");

        UILabel currLevel = defaultTemplatePopup.Find("BeforeLevel").GetComponent<UILabel>();
        UILabel nextLevel = defaultTemplatePopup.Find("AfterLevel").GetComponent<UILabel>();

        currLevel.text = string.Empty + lordData._level;
        nextLevel.text = string.Empty + (lordData._level + 1);


        Transform stat1 = defaultTemplatePopup.Find("Stat1");
        Transform stat2 = defaultTemplatePopup.Find("Stat2");
        Transform stat3 = defaultTemplatePopup.Find("Stat3");

        UILabel temp = stat1.Find("StaticLabel").GetComponent<UILabel>();
        UILabel currStat = stat1.Find("Label1").GetComponent<UILabel>();
        UILabel nextStat = stat1.Find("Label2").GetComponent<UILabel>();

        temp.text = TableManager.String(25004);

        currStat.text = string.Empty + string.Format("{0:N0}", currInfoChar.getHp());
        // The next value is written only when a next level exists; otherwise the max-level branch
        // below hides the label.
        if (currInfo != null)
            nextStat.text = string.Empty + string.Format("{0:N0}", nextInfoChar.getHp());


        temp = stat2.Find("StaticLabel").GetComponent<UILabel>();
        if (designChar._attackType == 1)
        {
            temp.text = TableManager.String(25005);
        }
        else
        {
            temp.text = TableManager.String(25006);
        }

        currStat = stat2.Find("Label1").GetComponent<UILabel>();
        nextStat = stat2.Find("Label2").GetComponent<UILabel>();
        currStat.text = string.Empty + string.Format("{0:N0}", currInfoChar.getAttack());
        if (currInfo != null)
            nextStat.text = string.Empty + string.Format("{0:N0}", nextInfoChar.getAttack());


        temp = stat3.Find("StaticLabel").GetComponent<UILabel>();
        temp.text = TableManager.String(25007);

        currStat = stat3.Find("Label1").GetComponent<UILabel>();
        nextStat = stat3.Find("Label2").GetComponent<UILabel>();
        currStat.text = string.Empty + string.Format("{0:N0}", currInfoChar.getDefense());
        if (currInfo != null)
            nextStat.text = string.Empty + string.Format("{0:N0}", nextInfoChar.getDefense());

        if (currInfo != null)
        {
            _checkConsumeLordLevelUp.init(currInfo, this);
            _checkConsumeLordLevelUp.gameObject.SetActive(true);
        }
        else
        {
            _checkConsumeLordLevelUp.gameObject.SetActive(false);
        }

        int gateCount = Global.Instance.GetInventory().GetGuardPostCount(Global.Instance._GameData._otherWorldID);

        bool gateConditiion = false;

        // With no next level gateConditiion stays false, but the max-level branch below is tested
        // first.
        if(currInfo != null)
        {
            gateConditiion = gateCount >= currInfo._needGuardPost;
        }

        //레벨인림에 도달했다.
        if (currInfo == null)
        {
            _noLvUp.gameObject.SetActive(true);
            _condition.gameObject.SetActive(false);

            UILabel noticeLabel = _noLvUp.Find("StaticLabel1").GetComponent<UILabel>();
            noticeLabel.text = TableManager.String(53532);
            _noLvUp.Find("StaticLabel1").gameObject.SetActive(true);
            nextLevel.gameObject.SetActive(false);

            stat1.Find("Label2").gameObject.SetActive(false);
            stat2.Find("Label2").gameObject.SetActive(false);
            stat3.Find("Label2").gameObject.SetActive(false);

            _noLvUp.Find("StaticLabel2").gameObject.SetActive(false);

            _btnlvUp.SetActive(false);
        }
        // 차단기 갯수 부족
        else if (false == gateConditiion && currInfo != null)
        {
            _noLvUp.gameObject.SetActive(true);
            _condition.gameObject.SetActive(false);

            UILabel noticeLabel = _noLvUp.Find("StaticLabel1").GetComponent<UILabel>();
            noticeLabel.text = TableManager.String(53532);

            _checkConsumeLordLevelUp.gameObject.SetActive(false);

            UILabel needMoreGate = _noLvUp.Find("StaticLabel2").GetComponent<UILabel>();
            needMoreGate.text = TableManager.String(104406);
            _noLvUp.Find("StaticLabel2").gameObject.SetActive(true);

            _btnlvUp.SetActive(false);
        }
        else
        {
            // Only this branch shows the button; it leaves _noLvUp and _condition as they are.
            _btnlvUp.SetActive(true);
        }
	}

    public void UpdateMoneyInfo()
    {
        // N0 adds group separators and no decimals; for example, 1234567 gold shows as 1,234,567
        // in an English culture.
        _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

	public override void Message( UIButton btn )
    {        
        // Closes this popup and, if the lord info popup is found, shows its spine again.
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            PopupLordInfo info = PopupManager.Instance.GetPopupScript<PopupLordInfo>(PopupManager.PopupType.LordInfo);

            if (null != info)
            {
                info._objectSpine.SetActive(true);
            }
        }
        else if (btn.gameObject.name.Equals("LVUP"))
        {
            // The cost check runs first; any result other than completed shows a message and
            // stops.
            CheckConsume.eResult result = _checkConsumeLordLevelUp.check();
            if (result != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(53625, InstanceMsg.Position.Top, 1.0f); // 레벨업 할 수 있는 조건이 안됩니다.
                return;
            }

            LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

            DesignLordLevel.LordData currInfo = TableManager.Instance.getDesignLordLevel(lordData._lordId, lordData._level + 1);
            if (currInfo == null)
            {
                InstanceMsg.Instance.AddMsg(53532, InstanceMsg.Position.Top, 1.0f); // 더 이상 레벨 업 불가
                return;
            }

            // Guard posts are checked again at click time; a shortage returns without a message.
            int gateCount = Global.Instance.GetInventory().GetGuardPostCount(Global.Instance._GameData._otherWorldID);
            bool gateConditiion = gateCount >= currInfo._needGuardPost;
            // 차단기 갯수 부족
            if (false == gateConditiion)
            {
                return;
            }

            WWWUpgradeLordLevel www = WebConnector.Instance.Add<WWWUpgradeLordLevel>();

            www._inputParam._lordId = lordData._lordId;
            www._inputParam._lordIdx = _lordIdx;
            www._inputParam._cityId = _cityId;
            www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
            // Sends the current level, not the target level.
            www._inputParam._lordLevel = lordData._level;
            // The clicked button is handed to the request.
            www._reqButton = btn;

            www.Req();
        }
	}

    /// <summary>
    /// Plays a level-up effect under the spine's effect node. Each RenderQChanger in the effect
    /// gets a TargetRenderQChanger set to the BeforeLevel label with value 10, and an added
    /// AnimationSequence plays 'FxDestroy'.
    /// </summary>
    public void UpdateLevel()
    {
        UILabel temp = transform.Find("Info").Find("PromotionInfo").Find("BeforeLevel").GetComponent<UILabel>();

        GameObject lvup = ResManager.GetObject("FxData/", "Prefab_FxCharacter_Levelup");
        GameObject effect = NGUITools.AddChild(transform.Find("Info").Find("SpinePosition").Find("effect").gameObject, lvup);

        RenderQChanger[] childEffect = effect.GetComponentsInChildren<RenderQChanger>();

        TargetRenderQChanger target = null;

        for (int i = 0; i < childEffect.Length; i++)
        {
            target = childEffect[i].gameObject.AddComponent<TargetRenderQChanger>();

            target.SetTarget(temp, 10);
        }

        AnimationSequence fxplayer = effect.AddComponent<AnimationSequence>();
        fxplayer.PlaySequence("FxDestroy");
    }
}
