/*
 * Builds and refreshes a popup for an essence production site in one of two modes that InitPopup
 * picks. Supplier mode works out the production time, essence yield and fuel figures from the
 * assigned manager character's stats, game-config balances, skills and industry bonuses, then
 * shows that character's card and three stats that depend on its job. Occupy mode overwrites the
 * owner's defense skill and five defender slots from the design data and lays out the buff and
 * defender cards. InitPopup must run first, because it sets the flag that lets Update refresh the
 * remaining-time label about once per whole second. UpdateFuel re-reads the essence from the
 * inventory; if the essence is gone or has changed owner, it shows a message whose OK closes the
 * supplier popups.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;

public class PopupSupplierOld : PopupBase
{
    /// <summary>
    /// Chooses which info panel InitPopup activates; a value other than Supplier or Occupy hides
    /// both panels and skips the mode-specific section.
    /// </summary>
    public enum Type
    {
        None = 0,
        Supplier,
        Occupy,
        Max
    }

    /// <summary>
    /// Set only at the end of InitPopup, so Update never reads _essence before it is assigned.
    /// </summary>
    bool _initialize = false;
    Type _type = Type.None;
    Transform _essenceInfo;
    Transform _occupyInfo;
    /// <summary>
    /// UpdateFuel replaces this with the inventory's current copy, looked up by _idx.
    /// </summary>
    Essence _essence;
    /// <summary>
    /// Assigned only in the Supplier branch of InitPopup and read again by UpdateFuel.
    /// </summary>
    UILabel _materialCount;
    GameObject _noFuel;
    /// <summary>
    /// Created in Occupy mode and passed to the buff skill card so that card can show its tooltip.
    /// </summary>
    protected SkillCardToolTip _skillToolTip;
    UILabel _timeLabel;

    /// <summary>
    /// Whole-second Time.time value of the last refresh in Update; -1 means no refresh has happened
    /// yet.
    /// </summary>
    int prevSeconds = -1;

    /// <summary>
    /// Fills the shared site header first, then one mode-specific section, then runs the tutorial
    /// check and turns on the per-second refresh.
    /// </summary>
    public void InitPopup(Type type, Essence essence, Essence prevEssence, World prevWorld)
    {
        _type = type;
        _essence = essence;
        _essenceInfo = transform.Find("EssenceInfo");
        _occupyInfo = transform.Find("OccupyInfo");

        // Exactly one panel is visible for Supplier or Occupy; the header and icon below are
        // filled in either mode.
        _essenceInfo.gameObject.SetActive(_type == Type.Supplier);
        _occupyInfo.gameObject.SetActive(_type == Type.Occupy);

        DesignEssenceProduction designEssenceProduction = _essence.GetDesignEssenceProduction();

        // 생산기지 이미지
        GameObject prefabObject = ResManager.GetObject("World/", "Prefab_AreaSupplier");
        // Each call adds a new icon instance under SupplierIcon and colours it through the
        // production design.
        GameObject obj = NGUITools.AddChild(transform.Find("SupplierIcon").gameObject, prefabObject);
        designEssenceProduction.UpdateIcon(obj.transform.Find("Supplier"));

        // 생산기지 정보
        Transform supplierInfo = transform.Find("SupplierInfo");
        supplierInfo.Find("LV").GetComponent<UILabel>().text = string.Format(TableManager.String(102113), designEssenceProduction._level);    // LV
        supplierInfo.Find("Name").GetComponent<UILabel>().text = TableManager.String(designEssenceProduction._name);
        supplierInfo.Find("Show").GetComponent<UILabel>().text = TableManager.String(designEssenceProduction._shareDescription);

        // Fills the remaining-time label straight away instead of waiting for the first Update
        // tick.
        UpdateInformation();

        // The amount still left is the maximum minus _essence. For example, a maximum of 1000 and
        // _essence of 250 gives 750, and a fraction of 0.75.
        long essenceQuantity = _essence._maxEssence - _essence._essence;
        float essencePercent = essenceQuantity / (float)_essence._maxEssence;
        supplierInfo.Find("EssenceSum").Find("Label").GetComponent<UILabel>().text = string.Format(TableManager.String(102105), essenceQuantity, essencePercent);

        // The slider takes the same 0-to-1 fraction that the EssenceSum text shows.
        supplierInfo.Find("Slider").GetComponent<UISlider>().value = essencePercent;                                                            // 슬라이더
        supplierInfo.Find("SliderLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(66108), essenceQuantity, _essence._maxEssence);

        #region 생산 기지 연료
        {
            if (_type == Type.Supplier)
            {
                // The manager in slot 1 may be missing; then all three figures stay 0 and the card
                // below is shown empty.
                Character character = Global.Instance.GetInventory().GetCharacterData(_essence._owner._manager._mngSlot1);

                long produceTime = 0;
                long essenceCount = 0;
                long fuelCount = 0;

                if (character != null)
                {
                    // 생산 시간
                    {
                        // Time starts from a config value minus produce divided by a config
                        // balance, is truncated, and is held at a minimum of 10. For example, a
                        // base of 60, a balance of 10 and produce of 200 give 40; produce of 600
                        // gives 0, which becomes 10.
                        double timeValue = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMEVALUE"));
                        double statBalance = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMESTATBALANCE"));
                        double charValue = timeValue - (character.getProduce() / statBalance);
                        produceTime = (long)Math.Truncate(charValue);
                        produceTime = Math.Max(10, produceTime);

                        // Each skill and the industry bonus are measured against this same base,
                        // so reductions add together instead of compounding. The minimum of 10
                        // applies only before them.
                        long before = produceTime;
                        // 스킬
                        List<DesignSkillFunction> list = Character.GetSkill(character, DesignSkill.eSkill.deploy_essence_production_time_condition, essence.GetDesignEssenceProduction()._type);
                        // A skill value v removes before*(1-v). For example, a base of 40 with v =
                        // 0.9 loses 4, giving 36, and two such skills give 32.
                        foreach (DesignSkillFunction value in list)
                            produceTime -= (long)Math.Truncate(before * (1d - value.getValue()));
                        
                        //본부 내무부
                        long temp = before;
                        // The industry function is applied to the base (cast to int), and the
                        // amount it saves is subtracted from the running total.
                        temp = character.CalcIndustryValue((int)temp, DesignIndustry.FunctionType.Essence_Production_Time);
                        produceTime -= before - temp;
                    }

                    // 획득 에센스
                    {
                        // Yield is ((1000 + transport) / balance) raised to a config exponent,
                        // then truncated. For example, transport 1000, a balance of 1000 and an
                        // exponent of 2 give 4.
                        double maxCharValue = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXSTATBALANCE"));
                        double maxCharExpoValue = Math.Pow((1000 + character.getTransport()) / maxCharValue, double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXCHARACTERBALANCE")));
                        essenceCount = (long)Math.Truncate(maxCharExpoValue);

                        long before = essenceCount;
                        // 스킬
                        List<DesignSkillFunction> list = Character.GetSkill(character, DesignSkill.eSkill.deploy_essence_production_accum_condition, essence.GetDesignEssenceProduction()._type);
                        // A skill value v adds before*(v-1). For example, a base of 4 with v = 1.5
                        // adds 2.
                        foreach (DesignSkillFunction value in list)
                            essenceCount += (long)Math.Truncate((before) * (value.getValue() - 1d));

                        long temp = before;
                        // The industry gain over the unmodified base is added on top of the skill
                        // bonuses.
                        temp = character.CalcIndustryValue((int)temp, DesignIndustry.FunctionType.Essence_Production_Accum);
                        essenceCount += temp - before;

                        // A positive penalty divides the total and truncates it, so 7 with a
                        // penalty of 2 becomes 3. A penalty of zero or less leaves the total
                        // unchanged.
                        if (0 < essence.GetDesignEssenceProduction()._productionPenalty)
                            essenceCount = (long)Math.Truncate(essenceCount / (double)essence.GetDesignEssenceProduction()._productionPenalty);
                    }

                    // 생산 연료
                    {
                        // Fuel follows the same power formula as yield, but uses excavate and its
                        // own pair of config balances.
                        double excavateValue = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKESTATBALANCE"));
                        double excavateExpoValue = Math.Pow(((1000 + character.getExcavate()) / excavateValue), double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKECHARACTERBALANCE")));
                        fuelCount = (long)Math.Truncate(excavateExpoValue);

                        // As with yield, skill and industry bonuses are all measured from this
                        // unmodified base.
                        long before = fuelCount;
                        // 스킬
                        List<DesignSkillFunction> list = Character.GetSkill(character, DesignSkill.eSkill.deploy_essence_production_count_condition, essence.GetDesignEssenceProduction()._type);
                        foreach (DesignSkillFunction value in list)
                            fuelCount += (long)Math.Truncate((before) * (value.getValue() - 1d));

                        long temp = before;
                        temp = character.CalcIndustryValue((int)temp, DesignIndustry.FunctionType.Essence_Production_Count);
                        fuelCount += temp - before;

                        // Fuel gets the same penalty division as yield, truncated and skipped when
                        // the penalty is not positive.
                        if (0 < essence.GetDesignEssenceProduction()._productionPenalty)
                            fuelCount = (long)Math.Truncate(fuelCount / (double)essence.GetDesignEssenceProduction()._productionPenalty);
                    }
                }

                // Only the production time and the fuel figure are written to labels here.
                _essenceInfo.Find("TimeLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102507), produceTime);                     // 60분에 1개
                _essenceInfo.Find("AmountLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102508), fuelCount);

                _noFuel = _essenceInfo.Find("NoFuel").gameObject;
                Transform fuel = _essenceInfo.Find("Fuel");
                _materialCount = fuel.Find("Label").GetComponent<UILabel>();
                // The fuel stock held by the owner's manager, formatted with thousands separators.
                _materialCount.text = string.Format("{0:N0}", _essence._owner._manager._setMaterial);                                              // 연료

                Transform characterPosition = _essenceInfo.Find("CharacterPosition");
                // The card is named "1", and clicks under CharacterPosition are routed to Message,
                // which recognises them by the parent's name.
                GameObject prefab = NGUITools.AddChild(characterPosition.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
                prefab.name = "1";
                SceneDirector.BuildButtonMessage(characterPosition.gameObject, this, "Message");

                Transform characterStat = _essenceInfo.Find("CharacterStat");
                UILabel jobLabel = characterStat.Find("Job").GetComponent<UILabel>();

                CharacterCard card = prefab.GetComponent<CharacterCard>();

                // With no manager, the card is empty and the value labels are hidden, while the
                // three caption labels keep their current text.
                if (character == null)
                {
                    card.setCard(null, BaseCard.CardType.Character_Essence_Selected, false, null);
                    jobLabel.text = string.Empty;
                    characterStat.Find("StaticLabel1").Find("Stat1").gameObject.SetActive(false);
                    characterStat.Find("StaticLabel1").Find("PlusStat1").gameObject.SetActive(false);
                    characterStat.Find("StaticLabel2").Find("Stat2").gameObject.SetActive(false);
                    characterStat.Find("StaticLabel2").Find("PlusStat2").gameObject.SetActive(false);
                    characterStat.Find("StaticLabel3").Find("Stat3").gameObject.SetActive(false);
                    characterStat.Find("StaticLabel3").Find("PlusStat3").gameObject.SetActive(false);
                }
                else
                {
                    // A fresh Character gets only id, grade, level and enchant copied, and every
                    // stat shown below is read from this copy rather than from the inventory
                    // object.
                    Character card_data = new Character();
                    card_data._designId = character._designId;
                    card_data._grade = character._grade;
                    card_data._level = character._level;
                    card_data._enchantLevel = character._enchantLevel;
                    card_data._isCondition = true;
                    card.setCard(card_data, BaseCard.CardType.Character_Essence_Selected, false, null);
                    DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter(character._designId);
                    DesignCharacterJob designCharacterJob = TableManager.Instance.GetDesignCharacterJob(designCharacter._job);
                    jobLabel.text = TableManager.String(designCharacterJob._name);

                    UILabel staticLabel = null;
                    UILabel staticStatLabel = null;
                    UILabel plusStatLabel = null;

                    // Each of the three rows shows a base value and adds a "+ n" label only when
                    // the total exceeds the base. A job type other than 1, 2 or 3 leaves the
                    // activated labels with their old text.
                    staticLabel = characterStat.Find("StaticLabel1").GetComponent<UILabel>();
                    staticLabel.gameObject.SetActive(true);
                    staticStatLabel = staticLabel.transform.Find("Stat1").GetComponent<UILabel>();
                    staticStatLabel.gameObject.SetActive(true);
                    plusStatLabel = staticLabel.transform.Find("PlusStat1").GetComponent<UILabel>();
                    plusStatLabel.gameObject.SetActive(true);
                    // Type 1 shows HP, attack and defense; type 2 shows mobility, luck and search;
                    // type 3 shows produce, excavate and transport.
                    if (designCharacterJob._type == 1)
                    {
                        staticLabel.text = TableManager.String(25004);
                        staticStatLabel.text = string.Format("{0:N0}", card_data.getHpBase());
                        int plusValue = card_data.getHp() - card_data.getHpBase();
                        if (0 < plusValue)
                        {
                            plusStatLabel.text = string.Format("+ {0:N0}", plusValue);
                            plusStatLabel.gameObject.SetActive(true);
                        }
                        else
                            plusStatLabel.gameObject.SetActive(false);
                    }
                    else if (designCharacterJob._type == 2)
                    {
                        staticLabel.text = TableManager.String(25008);
                        staticStatLabel.text = string.Format("{0:N0}", card_data.getMobilityBase());
                        int plusValue = card_data.getMobility() - card_data.getMobilityBase();
                        if (0 < plusValue)
                        {
                            plusStatLabel.text = string.Format("+ {0:N0}", plusValue);
                            plusStatLabel.gameObject.SetActive(true);
                        }
                        else
                            plusStatLabel.gameObject.SetActive(false);
                    }
                    else if (designCharacterJob._type == 3)
                    {
                        staticLabel.text = TableManager.String(25011);
                        staticStatLabel.text = string.Format("{0:N0}", card_data.getProduceBase());
                        int plusValue = card_data.getProduce() - card_data.getProduceBase();
                        if (0 < plusValue)
                        {

                            plusStatLabel.text = string.Format("+ {0:N0}", plusValue);
                            plusStatLabel.gameObject.SetActive(true);
                        }
                        else
                            plusStatLabel.gameObject.SetActive(false);
                    }

                    staticLabel = characterStat.Find("StaticLabel2").GetComponent<UILabel>();
                    staticLabel.gameObject.SetActive(true);
                    staticStatLabel = staticLabel.transform.Find("Stat2").GetComponent<UILabel>();
                    staticStatLabel.gameObject.SetActive(true);
                    plusStatLabel = staticLabel.transform.Find("PlusStat2").GetComponent<UILabel>();
                    plusStatLabel.gameObject.SetActive(true);
                    if (designCharacterJob._type == 1)
                    {
                        // The attack caption uses one string for attack type 1 and another for any
                        // other attack type.
                        if (designCharacter._attackType == 1)
                            staticLabel.text = TableManager.String(25005);
                        else
                            staticLabel.text = TableManager.String(25006);
                        staticStatLabel.text = string.Format("{0:N0}", card_data.getAttackBase());
                        int plusValue = card_data.getAttack() - card_data.getAttackBase();
                        if (0 < plusValue)
                        {
                            plusStatLabel.text = string.Format("+ {0:N0}", plusValue);
                            plusStatLabel.gameObject.SetActive(true);
                        }
                        else
                            plusStatLabel.gameObject.SetActive(false);
                    }
                    else if (designCharacterJob._type == 2)
                    {
                        staticLabel.text = TableManager.String(25009);
                        staticStatLabel.text = string.Format("{0:N0}", card_data.getLuckyBase());
                        int plusValue = card_data.getLucky() - card_data.getLuckyBase();
                        if (0 < plusValue)
                        {
                            plusStatLabel.text = string.Format("+ {0:N0}", plusValue);
                            plusStatLabel.gameObject.SetActive(true);
                        }
                        else
                            plusStatLabel.gameObject.SetActive(false);
                    }
                    else if (designCharacterJob._type == 3)
                    {
                        staticLabel.text = TableManager.String(25012);
                        staticStatLabel.text = string.Format("{0:N0}", card_data.getExcavateBase());
                        int plusValue = card_data.getExcavate() - card_data.getExcavateBase();
                        if (0 < plusValue)
                        {
                            plusStatLabel.text = string.Format("+ {0:N0}", plusValue);
                            plusStatLabel.gameObject.SetActive(true);
                        }
                        else
                            plusStatLabel.gameObject.SetActive(false);
                    }

                    staticLabel = characterStat.Find("StaticLabel3").GetComponent<UILabel>();
                    staticLabel.gameObject.SetActive(true);
                    staticStatLabel = staticLabel.transform.Find("Stat3").GetComponent<UILabel>();
                    staticStatLabel.gameObject.SetActive(true);
                    plusStatLabel = staticLabel.transform.Find("PlusStat3").GetComponent<UILabel>();
                    plusStatLabel.gameObject.SetActive(true);
                    if (designCharacterJob._type == 1)
                    {
                        staticLabel.text = TableManager.String(25007);
                        staticStatLabel.text = string.Format("{0:N0}", card_data.getDefenseBase());
                        int plusValue = card_data.getDefense() - card_data.getDefenseBase();
                        if (0 < plusValue)
                        {
                            plusStatLabel.text = string.Format("+ {0:N0}", plusValue);
                            plusStatLabel.gameObject.SetActive(true);
                        }
                        else
                            plusStatLabel.gameObject.SetActive(false);
                    }
                    else if (designCharacterJob._type == 2)
                    {
                        staticLabel.text = TableManager.String(25010);
                        staticStatLabel.text = string.Format("{0:N0}", card_data.getSearchBase());
                        int plusValue = card_data.getSearch() - card_data.getSearchBase();
                        if (0 < plusValue)
                        {
                            plusStatLabel.text = string.Format("+ {0:N0}", plusValue);
                            plusStatLabel.gameObject.SetActive(true);
                        }
                        else
                            plusStatLabel.gameObject.SetActive(false);
                    }
                    else if (designCharacterJob._type == 3)
                    {
                        staticLabel.text = TableManager.String(25013);
                        staticStatLabel.text = string.Format("{0:N0}", card_data.getTransportBase());
                        int plusValue = card_data.getTransport() - card_data.getTransportBase();
                        if (0 < plusValue)
                        {
                            plusStatLabel.text = string.Format("+ {0:N0}", plusValue);
                            plusStatLabel.gameObject.SetActive(true);
                        }
                        else
                            plusStatLabel.gameObject.SetActive(false);
                    }
                }

                // NoFuel is shown when the stock is below 1; the activeSelf checks skip SetActive
                // when the state already matches. UpdateFuel repeats this rule.
                if (_essence._owner._manager._setMaterial < 1)
                {
                    if (_noFuel.activeSelf == false) 
                        _noFuel.SetActive(true);
                }
                else
                {
                    if (_noFuel.activeSelf == true)
                        _noFuel.SetActive(false);
                }

                // Opening in Supplier mode clears the game data's occupy essence index back to 0.
                Global.Instance._GameData._occupyEssenceIdx = 0;
            }
            else if (_type == Type.Occupy)
            {
                // Occupy mode writes into the owner's data: the first buff skill becomes the
                // defense skill, so _buffSkillList must hold at least one entry.
                _essence._owner._defSkill = designEssenceProduction._buffSkillList[0];
                // All five defender slots are rewritten. Slots past the end of the design's
                // monster list get id 0.
                for (int i = 0; i < 5; ++i)
                {
                    int monsterId = 0;
                    if (i + 1 <= designEssenceProduction._defenseMonsterList.Count) monsterId = designEssenceProduction._defenseMonsterList[i];

                    // Grade, level and enchant are zeroed and blind is cleared in every slot, so
                    // the card loop below shows every slot with a positive id as a visible
                    // monster.
                    _essence._owner._defencer[i]._defSlot = 0;
                    _essence._owner._defencer[i]._isMon = (0 < monsterId ? false : true);
                    _essence._owner._defencer[i]._isBlind = false;
                    _essence._owner._defencer[i]._charId = monsterId;
                    _essence._owner._defencer[i]._charGrade = 0;
                    _essence._owner._defencer[i]._charLv = 0;
                    _essence._owner._defencer[i]._charEnchantLv = 0;
                }

                // 스킬카드 툴팁
                _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
                // The tooltip's depth is offset by this popup's panel depth.
                _skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;

                // 버프 카드
                UIGrid skillGrid = _occupyInfo.Find("DungeonBuff").Find("SkillCardPosition").Find("Grid").GetComponent<UIGrid>();
                // The defense skill is looked up at level 1; if that lookup returns null, no buff
                // card is added.
                DesignSkill buffSkill = TableManager.Instance.GetLevel1Skill(_essence._owner._defSkill);
                if (buffSkill != null)
                {
                    GameObject skillPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
                    GameObject skillObject = NGUITools.AddChild(skillGrid.gameObject, skillPrefab);
                    SkillCard skillCard = skillObject.GetComponent<SkillCard>();
                    skillCard.setCard(buffSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
                }

                // 몬스터 카드
                UIGrid characterGrid = _occupyInfo.Find("CharacterPosition").Find("Grid").GetComponent<UIGrid>();
                for (int i = 0; i < 5; ++i)
                {
                    EssenceDefencer dat = _essence._owner._defencer[i];
                    // Grade 0 with a positive id means a monster card. Any other slot gets a
                    // character card, which is empty when the id is below 1. A blind slot shows a
                    // hidden card without its data.
                    if (dat._charGrade == 0 && 0 < dat._charId)
                    {
                        GameObject monsterObj = NGUITools.AddChild(characterGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard"));
                        MonsterCard cardMonster = monsterObj.GetComponent<MonsterCard>();
                        Monster cardData = new Monster();
                        cardData._designId = dat._charId;
                        cardData._enchantLevel = dat._charEnchantLv;
                        cardData._isCondition = true;
                        if (dat._isBlind)
                        {
                            cardMonster.setCard(null, BaseCard.CardType.Monster_Essence_Occupy_Selected, false, null);
                            cardMonster.Hide(true);
                        }
                        else
                            cardMonster.setCard(cardData, BaseCard.CardType.Monster_Essence_Occupy_Selected, false, null);
                    }
                    else
                    {
                        GameObject characterObj = NGUITools.AddChild(characterGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
                        CharacterCard cardCharacter = characterObj.GetComponent<CharacterCard>();
                        if (dat._charId < 1)
                        {
                            cardCharacter.setCard(null, BaseCard.CardType.Character_Normal, false, null);
                        }
                        else
                        {
                            Character cardData = new Character();
                            cardData._designId = dat._charId;
                            cardData._grade = dat._charGrade;
                            cardData._level = dat._charLv;
                            cardData._enchantLevel = dat._charEnchantLv;
                            cardData._isCondition = true;
                            if (dat._isBlind)
                            {
                                cardCharacter.setCard(null, BaseCard.CardType.Character_Essence_Occupy_Selected, false, null);
                                cardCharacter.Hide(true);
                            }
                            else
                                cardCharacter.setCard(cardData, BaseCard.CardType.Character_Essence_Occupy_Selected, false, null);
                        }
                    }
                }
                // Lays out the five cards that were just added to the grid.
                characterGrid.Reposition();
            }
        }
        #endregion


        Tutorial.CheckTutorial(DesignTutorial.Group.FirstEssenceOld);

        // Enabling this last keeps Update from refreshing before the popup is fully built.
        _initialize = true;
    }

    private void Update()
    {
        if (_initialize == false) return;

        // Refreshes when the whole-second value has moved on by at least 1. For example, with
        // prevSeconds at 12, a Time.time of 12.9 gives 0 and is skipped, while 13.0 refreshes and
        // stores 13.
        if (prevSeconds == -1 || 1 <= (int)Math.Truncate(Time.time) - prevSeconds) 
            prevSeconds = (int)Math.Truncate(Time.time); 
        else
            return;
        
        UpdateInformation();
    }

    /// <summary>
    /// Shows the time left until _limitTime in the largest whole unit; it is called from InitPopup
    /// and then once per second from Update.
    /// </summary>
    public void UpdateInformation()
    {
        // Current time is UTC shifted by nine hours, the same base the shield shop uses for
        // _protectionTime.
        DateTime currentTime = DateTime.UtcNow.AddHours(9.0);
        TimeSpan difference = _essence._limitTime - currentTime;
        string show = string.Empty;
        // Picks the largest unit that is at least 1. For example, 1 day 5 hours shows 1 with the
        // day text, 3 h 20 m shows 3 with the hour text, and under a minute or already past shows
        // a fixed string.
        if (1 <= difference.TotalDays)
            show = string.Format(TableManager.String(102106), (int)difference.TotalDays);
        else if (1 <= difference.TotalHours)
            show = string.Format(TableManager.String(102107), (int)difference.TotalHours);
        else if (1 <= difference.TotalMinutes)
            show = string.Format(TableManager.String(102108), (int)difference.TotalMinutes);
        else
            show = TableManager.String(102109);
        // The label is looked up once and cached for the per-second refreshes.
        if (null == _timeLabel)
        {
            Transform supplierInfo = transform.Find("SupplierInfo");
            _timeLabel = supplierInfo.Find("TimeLabel").GetComponent<UILabel>();
        }
        _timeLabel.text = show;
    }

    // 연료 UPDATE
    public void UpdateFuel()
    {
        // Both lookups use the index of the essence held so far; the essence is then replaced by
        // the inventory's current copy.
        World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
        _essence = Global.Instance.GetInventory().GetEssence(_essence._idx);
        // The essence has left the inventory, its world is unknown, or it now belongs to another
        // user; the labels are left untouched.
        if (world == null || _essence == null || Global.Instance._GameData._userId != _essence._owner._userId)
        {
            // MsgBox . Ok 콜백에서 다른 컴포넌트 닫기
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
            // The essence update request is sent only when the world is still known, since the
            // request needs its index and id.
            if (world != null)
            {
                WWWUpdateEssence instance = WebConnector.Instance.Add<WWWUpdateEssence>();
                instance._inputParam._worldIdx = world._idx;
                instance._inputParam._worldId = world._worldId;
                instance.Req();
            }
            return;
        }

        // Relies on _materialCount and _noFuel, which InitPopup assigns only in Supplier mode.
        _materialCount.text = string.Format("{0:N0}", _essence._owner._manager._setMaterial);
        if (_essence._owner._manager._setMaterial < 1)
        {
            if (_noFuel.activeSelf == false)
                _noFuel.SetActive(true);
        }
        else
        {
            if (_noFuel.activeSelf == true)
                _noFuel.SetActive(false);
        }
    }

    // 확인 버튼
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        // Closes every supplier-related popup, including this one, then the message box that
        // called back.
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierBuff);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierFuel);
        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Routes clicks by button name, except the character slot, which is recognised by its parent's
    /// name.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject);
        }
        // 캐릭터
        else if (btn.transform.parent.name.Equals("CharacterPosition"))
        {
            PopupSupplierCharacter popup = PopupManager.Instance.Show<PopupSupplierCharacter>(PopupManager.PopupType.SupplierCharacter);
            popup.InitPopup(_essence);
        }
        // 연료 넣기
        else if (btn.gameObject.name.Equals("FuelBtn"))
        {
            PopupSupplierFuel popup = PopupManager.Instance.Show<PopupSupplierFuel>(PopupManager.PopupType.SupplierFuel);
            popup.InitPopup(_essence);
        }
        // 철회하기
        else if (btn.gameObject.name.Equals("Cancel"))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 102656, OnCancel);
        }
        // 점령하기
        else if (btn.gameObject.name.Equals("Occupy"))
        {
            // Occupying is refused with a message once the owned essence count has reached the
            // maximum; otherwise the battle popup opens and this popup closes.
            if (Global.Instance.GetInventory().GetEssenceCount() >= Global.Instance.GetInventory().GetMaxEssenceCount())
            {
                InstanceMsg.Instance.AddMsg(53566);
                return;
            }
            PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle);
            popup.InitOccupyEssencePopup(_essence);
            PopupManager.Instance.Close(gameObject);
        }
    }

    /// <summary>
    /// Only "Yes" sends the give-up request, marked as not coming from the essence owner, and only
    /// when the world is found; the message box closes for any button.
    /// </summary>
    public void OnCancel(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
            if (world != null)
            {
                WWWGiveUpEssence instance = WebConnector.Instance.Add<WWWGiveUpEssence>();
                instance._inputParam._worldIdx = world._idx;
                instance._inputParam._worldId = world._worldId;
                instance._inputParam._isEssenceOwner = false;
                instance.Req();
            }
        }
        MsgBox.Instance.Close(popupObj);
    }
}
