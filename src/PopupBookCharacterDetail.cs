/*
 * Fills a character-detail popup from the design tables, showing the character as a level-1,
 * grade-1 unit: its name, job, background, Spine model, three job-dependent base stats, seven
 * promotion grades, five skill cards and country. InitPopup must run before any button message,
 * because it stores the design id and adds the battle-stat tooltip component that Message later
 * uses. Message dispatches on the clicked button's GameObject name, either closing the popup or
 * rebuilding the same level-1 character to show its battle stats. Opening the popup also reports
 * one book-character view to the mission and union progress systems.
 */
using UnityEngine;

/** @brief
 *  @addtogroup Popup
 *  @{
 */


/** @class PopupBookCharacterDetail
 *  @brief : PopupBase를 상속받아 작성된 팝업 - 도감 캐릭터 상세화면
 */
public class PopupBookCharacterDetail : PopupBase
{
    /// <summary>
    /// Created in InitPopup and passed to every skill card, so all five cards share one tooltip.
    /// </summary>
    private SkillCardToolTip _skillToolTip = null;
    /// <summary>
    /// Set by InitPopup; Message reads it to rebuild the character for the stat tooltip.
    /// </summary>
    private int _designId = 0;
    /// <summary>
    /// Created in InitPopup; Message calls show on it without a null check.
    /// </summary>
    private BattleStatToolTip _battleStatToolTip = null;

    public void InitPopup(int characterID)
    {
        DesignCharacter infoCharacter = TableManager.Instance.GetDesignCharacter(characterID);
        DesignCharacterJob infoJob = TableManager.Instance.GetDesignCharacterJob(infoCharacter._job);
        DesignCharacterGrade infoGrade = TableManager.Instance.GetDesignCharacterGrade(infoJob._jobGrade);
		DesignCharacterJobGrade infoCharacterJobGrade = TableManager.Instance.GetDesignCharacterJobGrade (infoJob._jobGrade, 1);
        DesignCountry infoCountry = TableManager.Instance.getCountry(infoCharacter._country);

        UIWidget caracterBack = null;
        UILabel label = null;
        UISprite sprite = null;

        _designId = characterID;

        Transform info = transform.Find("Info");

        label = info.Find("Name").GetComponent<UILabel>();
        // The grade's _nameLabel goes before the localized name, and NGUI's [-] tag follows it.
        // The level prefix is the literal "LV1." because the popup always shows level 1.
        label.text = "LV1. " + string.Format("{1}{0}[-]", TableManager.String(infoCharacter._name), infoGrade._nameLabel);

        sprite = info.Find("TopLabel").Find("fame_icon").GetComponent<UISprite>();
		sprite.atlas = ResManager.GetAtlas(infoCharacterJobGrade._jobGradeFrameFolder, infoCharacterJobGrade._jobGradeFrameAtlas);
        sprite.spriteName = infoCharacterJobGrade._jobGradeFrame;

        label = info.Find("TopLabel").Find("Job").GetComponent<UILabel>();
        label.text = TableManager.String(infoJob._name);

        sprite = transform.Find("CharacterBack").GetComponent<UISprite>();
        // An empty background image name falls back to the job grade's default background, which
        // is looked up at grade 1.
        if (infoCharacter._backgroundImage.Length > 0)
        {
            sprite.atlas = ResManager.GetAtlas(infoCharacter._backgroundFolder, infoCharacter._backgroundAtlas);
            sprite.spriteName = infoCharacter._backgroundImage;
        }
        else
        {
			sprite.atlas = ResManager.GetAtlas(infoCharacterJobGrade._jobGradeBackgroundFolder, infoCharacterJobGrade._jobGradeBackgroundAtlas);
			sprite.spriteName = infoCharacterJobGrade._jobGradeBackground;
        }

        // The chosen background widget is passed to the Spine object's Init below.
        caracterBack = sprite;

        GameObject spineObject = NGUITools.AddChild(transform.Find("SpinePosition").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
        spineObject.name = "CharacterSpine";
        ObjectSpine spine = spineObject.GetComponent<ObjectSpine>();
        spine.Init(infoCharacter._spineFolder, infoCharacter._spineData, infoCharacter._characterAniOnce, infoCharacter._characterSkinOnce, infoCharacter._characterAniLoop, infoCharacter._characterSkinLoop, caracterBack);
        spine.SetRenderQValue(2);
		spine.SetFlipX(true);
	    
        // A temporary Character with only the design id, level 1 and grade 1 set; the stat and
        // skill getters used below read from it, so the popup shows starting values.
        Character character = new Character();
        character._designId = characterID;
        character._level = 1;
        character._grade = 1;

        Transform stat = info.Find("Stat");
        UILabel statName = null;
        UILabel stat1 = null;
        statName = stat.Find("StatName1").GetComponent<UILabel>();
        stat1 = statName.transform.Find("Stat1").GetComponent<UILabel>();
        // Job _type picks the stat set: 1 gives HP, attack and defense, 2 gives mobility, luck and
        // search, 3 gives produce, excavate and transport. Any other type leaves all three labels
        // as they are in the prefab.
        if(infoJob._type == 1)
        {
            statName.text = TableManager.String(25004);
            stat1.text = string.Format("{0:N0}", character.getHpBase());
        }
		else if(infoJob._type == 2)
        {
            statName.text = TableManager.String(25008);
            stat1.text = string.Format("{0:N0}", character.getMobilityBase());
        }
		else if(infoJob._type == 3)
        {
            statName.text = TableManager.String(25011);
            stat1.text = string.Format("{0:N0}", character.getProduceBase());
        }

        statName = stat.Find("StatName2").GetComponent<UILabel>();
        stat1 = statName.transform.Find("Stat2").GetComponent<UILabel>();
        if (infoJob._type == 1)
        {
            // Only the second stat's caption depends on attack type: 1 uses one string, and any
            // other value uses the alternative.
            if(infoCharacter._attackType == 1)
            {
                statName.text = TableManager.String(25005);
            }
            else
            {
                statName.text = TableManager.String(25006);
            }
            stat1.text = string.Format("{0:N0}", character.getAttackBase());
        }
        else if (infoJob._type == 2)
        {
            statName.text = TableManager.String(25009);
            stat1.text = string.Format("{0:N0}", character.getLuckyBase());
        }
        else if (infoJob._type == 3)
        {
            statName.text = TableManager.String(25012);
            stat1.text = string.Format("{0:N0}", character.getExcavateBase());
        }

        statName = stat.Find("StatName3").GetComponent<UILabel>();
        stat1 = statName.transform.Find("Stat3").GetComponent<UILabel>();
        if (infoJob._type == 1)
        {
            statName.text = TableManager.String(25007);
            stat1.text = string.Format("{0:N0}", character.getDefenseBase());
        }
        else if (infoJob._type == 2)
        {
            statName.text = TableManager.String(25010);
            stat1.text = string.Format("{0:N0}", character.getSearchBase());
        }
        else if (infoJob._type == 3)
        {
            statName.text = TableManager.String(25013);
            stat1.text = string.Format("{0:N0}", character.getTransportBase());
        }

        Transform statDetail = stat.Find("StatDetail");
        // Only type-1 jobs get the active "On" object, which is the button name Message answers
        // with the battle-stat tooltip.
        bool isOffensive = (infoJob._type == 1);
        statDetail.Find("On").gameObject.SetActive(isOffensive);
        statDetail.Find("Off").gameObject.SetActive(!isOffensive);

        
        GameObject objPromotionSet = ResManager.GetObject("Prefab/Object/", "Prefab_BookCharacterPromotionSet");
        UIGrid itemGrid = info.Find("PromotionGrid").GetComponent<UIGrid>();
        GameObject newObj = null;
        CheckConsumeCharacterPromotion check = null;
        // One row per grade, 1 through 7. Grade 1 hides the consume condition and shows the
        // BaseGrade marker. Grades 2 to 7 look up the promotion row for this character's promotion
        // type and that grade.
        for (int i = 1; i <= 7; ++i)
        {
            newObj = NGUITools.AddChild(itemGrid.gameObject, objPromotionSet);
            newObj.name = "Promotion" + i;

            label = newObj.transform.Find("Label").GetComponent<UILabel>();
            DesignCharacterGrade iGrade = TableManager.Instance.GetDesignCharacterGrade(i);
            label.text = string.Format("{1}{0}[-]", TableManager.String(iGrade._name), iGrade._nameLabel);

            check = newObj.transform.Find("ConsumeCondition").GetComponent<CheckConsumeCharacterPromotion>();
            if(i == 1)
            {
                check.gameObject.SetActive(false);
                newObj.transform.Find("BaseGrade").gameObject.SetActive(true);
            }
            else
            {
                DesignCharacterPromotion infoPromotion = TableManager.Instance.GetGradePromotion(infoCharacter._promotionType, i);
                check.init(infoPromotion, this);
            }
        }

        // Called after all seven rows are added, so the grid lays them out in one pass.
        itemGrid.Reposition();

        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // The depth is added to the tooltip's existing _panelDepth, so the tooltip draws at least
        // one above this popup's panel.
        _skillToolTip._panelDepth += panel.depth + 1;

        _battleStatToolTip = gameObject.AddComponent<BattleStatToolTip>();
        // Uses an offset of 5 rather than 1, added the same way.
        _battleStatToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

        // 스킬 표기
        DesignSkill infoSkill = null;
        UIGrid skillGrid = info.Find("Skill").Find("Grid").GetComponent<UIGrid>();

        // Skill slots 1 to 5 come from the temporary character's getDesignSkill, and each card is
        // set up as a normal skill card.
        for (int i = 1; i <= 5; ++i)
        {
            GameObject obj = NGUITools.AddChild(skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            obj.name = string.Format("skillCard{0}", (i + 1));
            SkillCard card = obj.GetComponent<SkillCard>();
            infoSkill = character.getDesignSkill(i, false);
            card.setCard(infoSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
        }
        
        Transform countryInfo = transform.Find("Country");
        sprite = countryInfo.Find("Icon").GetComponent<UISprite>();
        sprite.atlas = ResManager.GetAtlas(infoCountry._folder, infoCountry._atlas);
        sprite.spriteName = infoCountry._image;

        label = countryInfo.Find("Name").GetComponent<UILabel>();
        label.text = TableManager.String(infoCountry._name);

		// 미션, 유니온에 도감 캐릭터 수 알림
		WWWMissionProgress.SendProgress(DesignMission.Condition.Book_Character, 1, false, 0);
		// Both progress reports run each time InitPopup runs, one count per call.
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Book_Character, 0, 1, false);
    }

    /// <summary>
    /// Buttons are told apart only by their GameObject names. Both "Close" and "Back" close the
    /// popup with the close animation, and names that do not match are ignored.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Back"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("On"))
        {
            // Rebuilds the same level-1, grade-1 character that InitPopup displayed, using the
            // stored _designId.
            Character tempCharacter = new Character();
            tempCharacter._designId = _designId;
            tempCharacter._level = 1;
            tempCharacter._grade = 1;
            
            _battleStatToolTip.show(tempCharacter);
        }
    }


    /** @} */
}
