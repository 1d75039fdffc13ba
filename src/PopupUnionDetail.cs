/*
 * Shows one union's details and lets the player invest in its next level. InitPopup caches the
 * widgets of the BeforeMake and AfterMake panels and fills the fixed texts, then hands off to
 * UpdateUnionDetail, which can also be called again to refresh the popup with new union data.
 * Unestablished unions get the BeforeMake panel with the founding condition and the effect at the
 * union's current level. Established ones get AfterMake with the current and next effect plus the
 * level-up cost, or a max-level panel when no next level exists. The LevelUp button checks item
 * costs locally before sending the invest request.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupUnionDetail : PopupBase
{
    private UILabel _nameLabel;
    private UILabel _descLabel;
    private UISprite _iconSprite;
    private UILabel _levelLabel;
    private UILabel _nowLevelDescLabel;
    private UILabel _nextLevelDescLabel;

    /// <summary>
    /// Kept so the LevelUp handler knows which union id to send.
    /// </summary>
    private UnionDataParam _union;
    /// <summary>
    /// Cost checker for the next level, set up in UpdateUnionDetail and queried in Message.
    /// </summary>
    CheckConsumeUnionLevelUp _checkConsumeScript;

    /// <summary>
    /// Panel used once the union is established.
    /// </summary>
    Transform afterMake;
    /// <summary>
    /// Panel used while the union is not yet established.
    /// </summary>
    Transform beforeMake;

    /// <summary>
    /// Must run before UpdateUnionDetail, which relies on the labels, panels and cost checker
    /// cached here.
    /// </summary>
    public void InitPopup(UnionDataParam union)
    {
        _union = union;

        Transform unionInfo = transform.Find("UnionInfo");
        _nameLabel = unionInfo.Find("Name").GetComponent<UILabel>();
        _descLabel = unionInfo.Find("Desc").GetComponent<UILabel>();
        _iconSprite = unionInfo.Find("UnionIcon").GetComponent<UISprite>();

        afterMake = transform.Find("AfterMake");
        beforeMake = transform.Find("BeforeMake");

        _levelLabel = afterMake.Find("Level").GetComponent<UILabel>();
        _nowLevelDescLabel = afterMake.Find("LevelDesc").Find("Now").GetComponent<UILabel>();
        _nextLevelDescLabel = afterMake.Find("LevelDesc").Find("Next").GetComponent<UILabel>();
        _checkConsumeScript = afterMake.transform.Find("ItemPosition").GetComponent<CheckConsumeUnionLevelUp>();

        UILabel titleText = transform.Find("Title").Find("Label").GetComponent<UILabel>();
        titleText.text = TableManager.String(90301);

        UILabel beforeCurentBenefitText = afterMake.Find("LevelDesc").Find("StaticLabel").GetComponent<UILabel>();
        // The same string id also fills the BeforeMake benefit heading below, so both panels share
        // one caption.
        beforeCurentBenefitText.text = TableManager.String(90303);

        UILabel moreItemText = afterMake.Find("ItemPosition").Find("StaticLabel").GetComponent<UILabel>();
        moreItemText.text = TableManager.String(90304);

        UILabel levelUpBtnText = afterMake.Find("LevelUp").Find("Label").GetComponent<UILabel>();
        levelUpBtnText.text = TableManager.String(90305);

        UILabel beforeConditionText = beforeMake.Find("Condition").Find("StaticLabel").GetComponent<UILabel>();
        beforeConditionText.text = TableManager.String(90306);

        UILabel beforeBenefitText = beforeMake.Find("Benefit").Find("StaticLabel").GetComponent<UILabel>();
        beforeBenefitText.text = TableManager.String(90303);

        Transform maxLevel = afterMake.transform.Find("MaxLevel");
        UILabel maxLevelText = maxLevel.Find("Center_Desc").GetComponent<UILabel>();
        maxLevelText.text = TableManager.String(90307);

        UpdateUnionDetail(union);
    }

    /// <summary>
    /// Stores the union again so that a refresh with new data also changes what LevelUp sends.
    /// Every effect text formats the level table's description string with the function value at a
    /// given level, and some function types add a second argument.
    /// </summary>
    public void UpdateUnionDetail(UnionDataParam union)
    {
        _union = union;
        DesignUnionLevel designUnionLevel = TableManager.Instance.GetDesignUnionLevel(union._unionId);
        DesignUnion designUnion = TableManager.Instance.GetDesignUnion(union._unionId);

        _iconSprite.atlas = ResManager.GetAtlas(designUnion._folder, designUnion._atlas);
        _iconSprite.spriteName = designUnion._image;
        _nameLabel.text = TableManager.String(designUnion._name);
        _descLabel.text = TableManager.String(designUnion._description);
        
        // Not yet established: shows the founding condition and the benefit the union would bring.
        if (union._isEstablished == false)
        {
            beforeMake.gameObject.SetActive(true);
            afterMake.gameObject.SetActive(false);

            UILabel conditionLabel = beforeMake.Find("Condition").Find("ConditionLabel").GetComponent<UILabel>();
            UILabel benefitLabel = beforeMake.Find("Benefit").Find("BenefitLabel").GetComponent<UILabel>();
            conditionLabel.text = UnionManager.Instance.GetConditionDescription(designUnion);

            DesignUnionLevel.DesignInvest beforeInvest = designUnionLevel._InvestList[1];
            // The second format argument depends on the function type: a world type name here,
            // then below another world's name, a character's name, a world group name or a
            // facility name.
            if (designUnionLevel._functionType == DesignUnionLevel.FunctionType.Search_Time )
            {
                benefitLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), GetWorldTypeName(designUnionLevel._functionCondition));
            }
            else if( designUnionLevel._functionType == DesignUnionLevel.FunctionType.Monster_Grade_Catch)
            {
                // The value is divided by 100 as a decimal, so 250 displays as 2.5.
                benefitLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true) / 100.0m);
            }
            else if( designUnionLevel._functionType == DesignUnionLevel.FunctionType.TradeCenter_SaleGold || designUnionLevel._functionType == DesignUnionLevel.FunctionType.GuardPost_ExploreProfit)
            {
                DesignOtherWorld otherWorld = TableManager.Instance.getOtherWorld(designUnionLevel._functionCondition);
                benefitLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), TableManager.String(otherWorld._name));
            }
            else if( designUnionLevel._functionType == DesignUnionLevel.FunctionType.Lord_Hp || designUnionLevel._functionType == DesignUnionLevel.FunctionType.Lord_Attack ||
                designUnionLevel._functionType == DesignUnionLevel.FunctionType.Lord_AttackM || designUnionLevel._functionType == DesignUnionLevel.FunctionType.Lord_Defense)
            {
                DesignCharacter character = TableManager.Instance.GetDesignCharacter(designUnionLevel._functionCondition);
                benefitLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), TableManager.String(character._name));
            }
            else if (designUnionLevel._functionType == DesignUnionLevel.FunctionType.Camp_Turn)
            {
                DesignWorldGroup character = TableManager.Instance.GetWorldGroup(designUnionLevel._functionCondition);
                benefitLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), TableManager.String(character._name));
            }
            else if (designUnionLevel._functionType == DesignUnionLevel.FunctionType.Facility_Gold)
            {
                DesignFacility character = TableManager.Instance.GetFacility(designUnionLevel._functionCondition);
                List<DesignAdventurer> advList = TableManager.Instance.GetAdventurerEachFacility(designUnionLevel._functionCondition);
                string[] releasParams = new string[advList.Count];
                int index = 0;
                foreach (DesignAdventurer item in advList)
                    releasParams[index++] = TableManager.String(item._name);

                benefitLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), TableManager.String(character._name));
            }
            else
            {
                // Any other function type gets the value as its only format argument.
                benefitLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true));
            }
        }
        else
        {
            beforeMake.gameObject.SetActive(false);
            afterMake.gameObject.SetActive(true);

            // The displayed level and maximum are both one less than the stored ones, e.g. stored
            // level 3 with 5 table entries shows 2 and 4 in string 90302.
            _levelLabel.text = string.Format(TableManager.String(90302),union._level-1, designUnionLevel._InvestList.Count-1);

            DesignUnionLevel.DesignInvest beforeInvest = designUnionLevel._InvestList[union._level];

            // A next-level entry means the union can still be raised; without one the max-level
            // layout is used.
            if (designUnionLevel._InvestList.ContainsKey(union._level + 1))
            {
                if (designUnionLevel._functionType == DesignUnionLevel.FunctionType.Search_Time)
                {
                    _nowLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true), GetWorldTypeName(designUnionLevel._functionCondition));
                    _nextLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level + 1, true), GetWorldTypeName(designUnionLevel._functionCondition));
                }
                else if( designUnionLevel._functionType == DesignUnionLevel.FunctionType.Monster_Grade_Catch)
                {
                    _nowLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true) / 100.0m);
                    _nextLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level + 1, true) / 100.0m, GetWorldTypeName(designUnionLevel._functionCondition));
                }
                else
                {
                    _nowLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true));
                    _nextLevelDescLabel.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level + 1, true));
                }
                // Points the cost checker at the next level, so the LevelUp check in Message tests
                // that level's items.
                _checkConsumeScript.init(designUnionLevel, union._level+1, this);
            }
            else
            {
                // At the top level the cost area, the LevelUp button and the now/next texts are
                // hidden, and only the MaxLevel panel with the current effect is shown.
                Transform itemPos = afterMake.transform.Find("ItemPosition");
                itemPos.gameObject.SetActive(false);

                Transform lvUp = afterMake.transform.Find("LevelUp");
                lvUp.gameObject.SetActive(false);

                Transform lvDesd = afterMake.transform.Find("LevelDesc");
                lvDesd.gameObject.SetActive(false);

                Transform maxLevel = afterMake.transform.Find("MaxLevel");
                maxLevel.gameObject.SetActive(true);

                UILabel description = maxLevel.Find("Now").GetComponent<UILabel>();
                // Same value formatting as the branches above, but with no next-level text.
                if (designUnionLevel._functionType == DesignUnionLevel.FunctionType.Search_Time)
                {
                    description.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true),GetWorldTypeName(designUnionLevel._functionCondition));
                }
                else if (designUnionLevel._functionType == DesignUnionLevel.FunctionType.Monster_Grade_Catch)
                {
                    description.text = string.Format(TableManager.String(designUnionLevel._description),UnionManager.GetFunctionValue(designUnionLevel, union._level, true) / 100.0m);
                }
                else
                {
                    description.text = string.Format(TableManager.String(designUnionLevel._description), UnionManager.GetFunctionValue(designUnionLevel, union._level, true));
                }
            }
        }
    }

    /// <summary>
    /// Close shuts the popup. LevelUp sends the invest request only when the cost checker reports
    /// completion; otherwise a centered notice is shown and nothing is sent.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("LevelUp"))
        {
            if (_checkConsumeScript.check() != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            // The button is passed to the manager's request along with the union id.
            UnionManager.Instance.ReqInvest(_union._unionId,btn);
        }

    }

    /// <summary>
    /// Returns an empty string when the world type table has no entry for the id, so the effect
    /// text gets a blank instead of a name.
    /// </summary>
    private string GetWorldTypeName(int groupId)
    {
        DesignWorldType worldType = TableManager.Instance.GetWorldType(groupId);
        if (worldType == null) return string.Empty;
        else return TableManager.String(worldType._name);
    }
}
