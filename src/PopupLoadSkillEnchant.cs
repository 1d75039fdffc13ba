/*
 * Lets the player raise one of the lord's skills in another town by one level. InitPopup builds a
 * card per skill slot from the lord's stored levels, then selects slot 1. Selecting a slot loads
 * its current and next skill rows, feeds the next row to the consume checker and refreshes the
 * description and card highlight. The SkillEnchant button checks the max level and the costs, then
 * sends an upgrade request for the selected slot.
 */
using System;
using UnityEngine;

public class PopupLoadSkillEnchant : PopupBase
{
    private UILabel _gold;
    private UILabel _cash;

    private int _cityId;
    private UIGrid _skillGrid;
    private DesignSkill _currentSkill;
    private DesignSkill _nextSkill;
    private DesignCharacter _designCharacter;
    private CheckConsumeEnchantSkill _checkConsumeScript;

    /// <summary>
    /// Slot chosen by the last successful selectSkill. The upgrade request sends this slot.
    /// </summary>
    private int _currentSlot;

	public void InitPopup(int cityId)
	{
        _cityId = cityId;
        // The lord is read from the other-town data, not from _cityId. _cityId is used only when
        // building the upgrade request.
        LordData lord = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

        _gold = base.transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _cash = base.transform.Find("Cash").Find("Count").GetComponent<UILabel>();

        _designCharacter = TableManager.Instance.GetDesignCharacter(lord._lordId);

        GameObject objSpine = NGUITools.AddChild(base.transform.Find("SkillEnchantInfo").Find("TopInfo").Find("SpinePosition").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
        objSpine.name = "CharacterSpine";

        UISprite objBackground;
        objBackground = base.transform.Find("Background").Find("Img").GetComponent<UISprite>();
        ObjectSpine objSkSpine = objSpine.GetComponent<ObjectSpine>();
        objSkSpine.Init(_designCharacter._spineFolder, _designCharacter._spineData, ObjectSpine.Animation.idle, objBackground);
        objSkSpine.SetRenderQValue( 2 );

        _skillGrid = base.transform.Find("SkillEnchantInfo").Find("TopInfo").Find("SkillPosition").Find("Grid").GetComponent<UIGrid>();
        // Index 0 of the character's skill list gets no card, so slots run from 1 to Count-1.
        for (int i = 1; i < _designCharacter._skillList.Count; ++i)
        {
            GameObject cardObject = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
            SkillCard card = NGUITools.AddChild(_skillGrid.gameObject, cardObject).GetComponent<SkillCard>();
            // Each card is named after its slot, so selectSkillBtn can parse the name back into a
            // slot and selectSkill can find the card with Find.
            card.gameObject.name = i.ToString();

            int level = 0;
            // Only slots 1 to 10 have a stored level. Any higher index keeps level 0.
            if (i == 1) level = lord._skillLevel1;
            else if (i == 2) level = lord._skillLevel2;
            else if (i == 3) level = lord._skillLevel3;
            else if (i == 4) level = lord._skillLevel4;
            else if (i == 5) level = lord._skillLevel5;
            else if (i == 6) level = lord._skillLevel6;
            else if (i == 7) level = lord._skillLevel7;
            else if (i == 8) level = lord._skillLevel8;
            else if (i == 9) level = lord._skillLevel9;
            else if (i == 10) level = lord._skillLevel10;

            // The card shows the table row at the stored level plus one.
            DesignSkill skill = TableManager.Instance.GetSkill(_designCharacter._skillList[i], level+1);
            card.setCard(skill, SkillCard.CardType.Skill_Normal);
            SceneDirector.BuildButtonMessage(card.gameObject, this, "selectSkillBtn");
        }

        // This must be assigned before selectSkill(1), which calls init on it. The cards above
        // must exist first as well.
        _checkConsumeScript = base.transform.Find("ConditionInfo").Find("TopInfo").Find("ConsumeCondition").gameObject.GetComponent<CheckConsumeEnchantSkill>();

        selectSkill(1);
        UpdateTop();
    }


    private void selectSkillBtn(UIButton btn)
    {        
        // int.Parse relies on the name set when the cards were built, so a card with a non-numeric
        // name would throw.
        selectSkill(int.Parse(btn.name));
    }

    public void selectSkill(int slot)
    {
        LordData lord = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

        int level = 0;
        if (slot == 1) 
            level = lord._skillLevel1;
        else if (slot == 2) 
            level = lord._skillLevel2;
        else if (slot == 3) 
            level = lord._skillLevel3;
        else if (slot == 4) 
            level = lord._skillLevel4;
        else if (slot == 5) 
            level = lord._skillLevel5;
        else if (slot == 6) 
            level = lord._skillLevel6;
        else if (slot == 7) 
            level = lord._skillLevel7;
        else if (slot == 8) 
            level = lord._skillLevel8;
        else if (slot == 9) 
            level = lord._skillLevel9;
        else if (slot == 10) 
            level = lord._skillLevel10;

        // Same lookup as in InitPopup, so the selected row matches the card built for this slot.
        DesignSkill currentSkill = TableManager.Instance.GetSkill(_designCharacter._skillList[slot], level+1);
        
        // If no row is found, the previous selection, next skill and _currentSlot all stay as they
        // were.
        if (currentSkill == null)
            return;
        _currentSkill = currentSkill;

        // A null result means the skill has no next level. The description then shows the
        // max-level marker, and the upgrade button refuses.
        _nextSkill = TableManager.Instance.GetSkill(_currentSkill._index, _currentSkill._level + 1);

        _checkConsumeScript.init(_nextSkill, this);

        updateSkillDescription();

        UpdateTop();

        // Only the selected card is redrawn with the current row. The others only lose their
        // highlight.
        for (int i = 1; i < _designCharacter._skillList.Count; ++i)
        {
            SkillCard card = _skillGrid.transform.Find(i.ToString()).GetComponent<SkillCard>();
            if (i == slot)
            {
                card.setCard(_currentSkill, SkillCard.CardType.Skill_Normal);
                card.Select(true);
                
            }
            else
            {
                card.Select(false);
            }
        }

        _currentSlot = slot;
    }

    private void updateSkillDescription()
    {
        UILabel skillName = base.transform.Find("SkillEnchantInfo").Find("BottomInfo").Find("SkillName").GetComponent<UILabel>();
        UILabel currentLabel = base.transform.Find("SkillEnchantInfo").Find("BottomInfo").Find("SkillLevel").GetComponent<UILabel>();
        
        UILabel label = base.transform.Find("SkillEnchantInfo").Find("BottomInfo").Find("Now").Find("SkillLabel").GetComponent<UILabel>();
        UILabel label2 = base.transform.Find("SkillEnchantInfo").Find("BottomInfo").Find("After").Find("SkillLabel").GetComponent<UILabel>();

        skillName.text = TableManager.String(_currentSkill._name);
        currentLabel.text = string.Format(TableManager.String(103408) , _currentSkill._level);

        label.text = _currentSkill.FunctionDescription();
        if (null != _nextSkill)
            label2.text = _nextSkill.FunctionDescription();

        // The After label and the MaxLevel marker are mutually exclusive, and both depend only on
        // whether _nextSkill exists.
        label2.gameObject.SetActive(null != _nextSkill);
        base.transform.Find("SkillEnchantInfo").Find("BottomInfo").Find("MaxLevel").gameObject.SetActive(null == _nextSkill);
    }

    private void UpdateTop()
    {
        // N0 adds group separators and no decimals, so 1234567 becomes 1,234,567 in cultures that
        // use commas. Cash again shows paid and event cash added together.
        _gold.text = String.Format("{0:N0}", Global.Instance._GameData._gold);
        _cash.text = String.Format("{0:N0}", (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash) );
    }

	public override void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals( "Close" ) )
		{
            PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );

            // The lord info popup may not be open. If it is, its spine object is shown again.
            PopupLordInfo popupScript = PopupManager.Instance.GetPopupScript<PopupLordInfo>(PopupManager.PopupType.LordInfo);
            if (null != popupScript)
            {
                popupScript._objectSpine.SetActive(true);
            }
		}
        else if (btn.gameObject.name.Equals("SkillEnchant"))
        {
            // 레벨강화
            #region 예외사항 검사
            if (null == _nextSkill)
            {
                InstanceMsg.Instance.AddMsg(53571, InstanceMsg.Position.Top, 1.0f);
                return; // already max level
            }
            #endregion
            
            #region 소모 조건 검사
            // The checker was set up with _nextSkill in selectSkill, so it judges the costs of the
            // level being bought.
            if (CheckConsume.eResult.result_Completed != _checkConsumeScript.check())
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1.0f);
                return;
            }
            #endregion

            CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityId);
            LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
            WWWUpgradeLordSkill webObj = WebConnector.Instance.Add<WWWUpgradeLordSkill>();
            webObj._inputParam._worldId = cityInfo._worldId;
            webObj._inputParam._cityId = cityInfo._cityId;
            webObj._inputParam._lordId = lordData._lordId;
            webObj._inputParam._lordIdx = cityInfo._lordIdx;
            webObj._inputParam._skillSlot = _currentSlot;
            // The request carries the level being raised from, not the target level.
            webObj._inputParam._skillLevel = _currentSkill._level;
            webObj._reqButton = btn;

            webObj.Req();
        }
	}
}
