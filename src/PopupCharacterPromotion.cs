/*
 * Shows a character's current and target grade side by side, lets the player step the target grade
 * up or down, and sends a promotion request once each intermediate grade's cost is met. InitPopup
 * creates two card objects whose _data holds the before and after Character, then fills the info
 * labels and the consume check. ChangeAfterGrade writes a new grade into the after Character and
 * reruns both refreshes. The CheckConsumeCharacterPromotion component is shared state:
 * UpdateCondition points it at the after grade's cost, and the Promotion branch re-points it grade
 * by grade while checking, so InitPopup must run before any button message.
 */
using System.Xml.Schema;
using UnityEngine;
using LitJson;
using System;

public class PopupCharacterPromotion : PopupBase  
{
    private CharacterCard		_beforeCard;
    private CharacterCard		_afterCard;
    /// <summary>
    /// Holds -1 until InitPopup copies the after character's grade in; from then on it mirrors that
    /// grade, and LevelUp and LevelDown compute their next step from it.
    /// </summary>
    private int					_selectedGrade			= -1;
    private Transform			_gradeSellect;
    /// <summary>
    /// Looked up and re-initialized by each UpdateCondition call and re-initialized again in the
    /// Promotion branch, so a later check() tests whichever condition was passed to init last.
    /// </summary>
    private CheckConsumeCharacterPromotion	_checkConsumeScript;

    public PopupCharacterPromotion()
    {

    }

    /// <summary>
    /// afterCharacter stays referenced by the after card and is later changed by ChangeAfterGrade,
    /// so the caller's object ends up carrying the selected grade.
    /// </summary>
    public void InitPopup (Character beforeCharacter, Character afterCharacter)
    {
        GameObject Character_before = NGUITools.AddChild(transform.Find("Info/BeforeCard/PositionCharacterCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
        Character_before.name = "BeforeCharacterCard";
        _beforeCard = Character_before.GetComponent<CharacterCard>();
        
        GameObject Character_after = NGUITools.AddChild(transform.Find("Info/AfterCard/PositionCharacterCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
        Character_after.name = "AfterCharacterCard";
        _afterCard = Character_after.GetComponent<CharacterCard>();

        _beforeCard._data = beforeCharacter;
        _afterCard._data = afterCharacter;
        _selectedGrade = afterCharacter._grade;

        Transform condition = transform.Find("Condition");
        _gradeSellect = condition.Find("GradeSellect");
        // Both refreshes read the cards' _data, so they must follow the assignments above;
        // UpdateCondition also needs _gradeSellect from the previous line.
        UpdateCharacterInfo(transform.Find("Info/PromotionInfo"));
        UpdateCondition();
    }

    /// <summary>
    /// Fills the name, max level, item slot, skill slot and grade name labels for both sides, then
    /// picks one of three stat groups by the before character's job type and shows the
    /// after-minus-before gains for that group.
    /// </summary>
    public void UpdateCharacterInfo(Transform labelSet)
    {
        Character		beforeData			= _beforeCard._data as Character;
        Character		afterData			= _afterCard._data as Character;
        DesignCharacterJob	jobData			= TableManager.Instance.GetDesignCharacterJob(beforeData.getDesignData()._job);
        
        _beforeCard.setCard(beforeData, BaseCard.CardType.Character_Promotion, false);
        _afterCard.setCard(afterData, BaseCard.CardType.Character_Promotion, false);

        UILabel beforeMaxLevelLabel             = labelSet.Find("MaxLevel/Label1").GetComponent<UILabel>();
        UILabel afterMaxLevelLabel              = labelSet.Find("MaxLevel/Label2").GetComponent<UILabel>();
        UILabel beforeItemSlotLabel             = labelSet.Find("ItemSlot/Label1").GetComponent<UILabel>();
        UILabel afterItemSlotLabel              = labelSet.Find("ItemSlot/Label2").GetComponent<UILabel>();
        UILabel beforeSkillSlotLabel            = labelSet.Find("SkillSlot/Label1").GetComponent<UILabel>();
        UILabel afterSkillSlotLabel             = labelSet.Find("SkillSlot/Label2").GetComponent<UILabel>();
        UILabel beforeJobLabel                  = labelSet.Find("BeforeJobLabel").GetComponent<UILabel>();
        UILabel afterJobLabel                   = labelSet.Find("AfterJobLabel").GetComponent<UILabel>();
        UILabel nameLabel                       = transform.Find("Info/Name").GetComponent<UILabel>();
        UILabel statLabel                       = labelSet.Find("StatLabel").GetComponent<UILabel>();
        UILabel statLabelInfo                   = labelSet.Find("StatLabel/Stat").GetComponent<UILabel>();
        UILabel statLabelDetail                 = labelSet.Find("StatDetail/Label").GetComponent<UILabel>();

        nameLabel.text                          = beforeData.getName();
        beforeMaxLevelLabel.text                = beforeData.getMaxLevel().ToString();
        afterMaxLevelLabel.text                 = afterData.getMaxLevel().ToString();
        beforeItemSlotLabel.text                = beforeData.getMaxItemSlot().ToString();
        afterItemSlotLabel.text                 = afterData.getMaxItemSlot().ToString();
        beforeSkillSlotLabel.text               = beforeData.getMaxSkillSlot().ToString();
        afterSkillSlotLabel.text                = afterData.getMaxSkillSlot().ToString();

        beforeJobLabel.text                     = TableManager.String(TableManager.Instance.GetDesignCharacterGrade(beforeData._grade)._name);
        afterJobLabel.text                      = TableManager.String(TableManager.Instance.GetDesignCharacterGrade(afterData._grade)._name);

       
        //cahracter type 보여주기
        if(jobData._type == (int)DesignCharacterJob.eType.Attack)
        {
            // Attack jobs compare HP, attack and defense; the total shown is the difference of the
            // sums, e.g. after 60+50+40=150 against before 50+40+30=120 shows 30.
            statLabel.text                      = TableManager.String(52692);            
            statLabelInfo.text                  = string.Format(TableManager.String(52695), ((afterData.getHp() + afterData.getAttack() + afterData.getDefense()) - (beforeData.getHp() + beforeData.getAttack() + beforeData.getDefense())));
                        
            // Melee and every other attack type use different format strings for the same three
            // per-stat differences.
            if(afterData.getAttackType() == (int)DefineHelper.eATTACKTYPE.Melee)
            {
                statLabelDetail.text            = string.Format(TableManager.String(103013), (afterData.getHp() - beforeData.getHp()), (afterData.getAttack() - beforeData.getAttack()), (afterData.getDefense() - beforeData.getDefense()));
            }
            else
            {
                statLabelDetail.text            = string.Format(TableManager.String(103014), (afterData.getHp() - beforeData.getHp()), (afterData.getAttack() - beforeData.getAttack()), (afterData.getDefense() - beforeData.getDefense()));
            }
        }
        else if(jobData._type == (int)DesignCharacterJob.eType.Search)
        {
            // Search jobs compare mobility, lucky and search in the same way.
            statLabel.text                      = TableManager.String(52693);            
            statLabelInfo.text                  = string.Format(TableManager.String(52695), ((afterData.getMobility() + afterData.getLucky() + afterData.getSearch()) - (beforeData.getMobility() + beforeData.getLucky() + beforeData.getSearch())));
            statLabelDetail.text                = string.Format(TableManager.String(103015), (afterData.getMobility() - beforeData.getMobility()), (afterData.getLucky() - beforeData.getLucky()), (afterData.getSearch() - beforeData.getSearch()));
        }
        else if(jobData._type == (int)DesignCharacterJob.eType.Deploy)
        {
            // Deploy jobs compare produce, excavate and transport; a job type outside these three
            // leaves the stat labels with their previous text.
            statLabel.text                      = TableManager.String(52694);
            statLabelInfo.text                  = string.Format(TableManager.String(52695), ((afterData.getProduce() + afterData.getExcavate() + afterData.getTransport()) - (beforeData.getProduce() + beforeData.getExcavate() + beforeData.getTransport())));   
            statLabelDetail.text                = string.Format(TableManager.String(103016), (afterData.getProduce() - beforeData.getProduce()), (afterData.getExcavate() - beforeData.getExcavate()), (afterData.getTransport() - beforeData.getTransport()));
        }
    }

    /// <summary>
    /// Points the shared consume check at the promotion cost of the after character's current grade
    /// and shows that grade's name above the condition area.
    /// </summary>
    public void UpdateCondition()
    {
        DesignCharacterPromotion	condition       = (_afterCard._data as Character).getGradePromotion();
        _checkConsumeScript                         = transform.Find("Condition/ConsumeCondition").GetComponent<CheckConsumeCharacterPromotion>();
        _checkConsumeScript.init(condition, this);

        Character				character           = _afterCard._data as Character;
        DesignCharacterGrade           data        = TableManager.Instance.GetDesignCharacterGrade(character._grade);

        UILabel label	                            = _gradeSellect.Find("ConditionLabel").GetComponent<UILabel>();

        label.text	                                = TableManager.String(data._name);
    }

    /// <summary>
    /// Writes the chosen grade straight into the after Character, so the after card's stats, cost
    /// and labels follow from it on the two refreshes below.
    /// </summary>
    private void ChangeAfterGrade(int selectGrade)
    {
        _selectedGrade          = selectGrade;
        Character character     = (_afterCard._data as Character);
        character._grade        = _selectedGrade;

        UpdateCharacterInfo(transform.Find("Info/PromotionInfo"));
        UpdateCondition();
    }

    /// <summary>
    /// Dispatches by the clicked button's GameObject name; a name matching no branch does nothing.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name == "Close")
        {
            //캐릭터 리스트 재정렬을 다시 해준다.
            PopupCharacterInfo instance = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
            // The character info popup may not be open, so re-initializing its list is skipped
            // when no instance is found.
            if (instance != null)
                instance.getCharacterList().initList();

            PopupManager.Instance.Close(gameObject);
        }
        else if (btn.gameObject.name == "Promotion")
        {
            // The copy lets the loop step its grade through each intermediate value without
            // changing the before card's data, which the request below still sends unchanged.
            Character		beforeData			= (_beforeCard._data as Character).Copy();
            Character		afterData			= (_afterCard._data as Character);
            int				targetGrade			= afterData._grade;

            // Checks the cost of every grade from one above the current grade up to the target;
            // for example current grade 2 and target 4 checks grades 3 and 4. When the target is
            // not above the current grade the loop body never runs.
            for (int grade = beforeData._grade + 1; grade <= targetGrade; ++grade)
            {
                beforeData._grade       = grade;

                DesignCharacterPromotion	condition       = beforeData.getGradePromotion();
                _checkConsumeScript.init(condition, this);
                CheckConsume.eResult        result          = _checkConsumeScript.check();

                // On the first grade whose cost isn't met, the check is pointed back at the after
                // grade's cost so the condition display matches the target again, and the message
                // names the failing grade.
                if(result != CheckConsume.eResult.result_Completed)
                {
                    DesignCharacterPromotion	afterCondition  = afterData.getGradePromotion();
                    _checkConsumeScript.init(afterCondition, this);

                    DesignCharacterGrade   designGradeData = TableManager.Instance.GetDesignCharacterGrade(beforeData._grade);

                    InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(53704), TableManager.String(designGradeData._name)), InstanceMsg.Position.Center, 1.0f );

                    return;
                }
            }

            // When the after card's getState returns true, the after grade's cost is checked once
            // more on its own.
            if(_afterCard.getState() == true)
            {
                DesignCharacterPromotion	afterCondition  = afterData.getGradePromotion();
                _checkConsumeScript.init(afterCondition, this);
                CheckConsume.eResult        result2         = _checkConsumeScript.check();

                if(result2 != CheckConsume.eResult.result_Completed)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1.0f );

                    return;
                }
            }

            // Tests whatever condition was passed to init last: the block above, the final grade
            // of the loop, or the one UpdateCondition set when the loop did not run.
            if(_checkConsumeScript.check() != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center, 1.0f );

                return;
            }


            // The request carries the before card's index, design id, level and grade plus the
            // target grade, together with the clicked button.
            WWWPromotionCharacter www               = WebConnector.Instance.Add<WWWPromotionCharacter>();

            www._inputParam._idx                    = _beforeCard._data._idx;
            www._inputParam._characterId            = _beforeCard._data._designId;
            www._inputParam._level                  = (_beforeCard._data as Character)._level;
            www._inputParam._grade                  = (_beforeCard._data as Character)._grade;
            www._inputParam._targetGrade            = (_afterCard._data as Character)._grade;
            www._reqButton                          = btn;
            www.Req();
        }
        else if (btn.gameObject.name == "LevelDown")
        {
            Character		beforeData			= _beforeCard._data as Character;
            Character		afterData			= _afterCard._data as Character;

            // Keeps the target above the current grade: with current grade 3 and target 4 the step
            // is refused, with target 5 it moves to 4.
            if(beforeData._grade + 1 == afterData._grade)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53700), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            ChangeAfterGrade(_selectedGrade        - 1);
        }
        else if (btn.gameObject.name == "LevelUp")
        {
            Character		afterData			= _afterCard._data as Character;

            
            DesignCharacter designData = afterData.getDesignData();
            int promotionType = designData._promotionType;

            // Looks up the next grade's promotion entry by the character's promotion type; the
            // step goes ahead only when such an entry exists.
            DesignCharacterPromotion condition  = TableManager.Instance.GetGradePromotion(promotionType, _selectedGrade + 1);

            if(condition == null)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53701), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            ChangeAfterGrade(_selectedGrade        + 1);
        }
    }
}
