/*
 * Builds the on-screen face of a monster card from either a player-owned monster instance or only
 * its design record. setCard stores the design record, picks the card's state, then fills the main
 * info (portrait, name, level, grade frame, popularity, enchant, lock) and the sub info.
 * setCardSubInfo first hides the overlay nodes whose names match eControlChild, then asks
 * isChildState which overlays the current card type allows and runs only those setChild methods.
 * Every overlay is found by name under the "On" or "Off" transform, so prefab node names must
 * match the strings used here. Public methods such as Select, Hide, setChildDropInfo and
 * SetMonsterEvent let callers change overlays after setCard.
 */
using System;
using System.Collections.Generic;

public class MonsterCard : BaseCard
{
    /// <summary>
    /// Overlay kinds a card can show. setCardSubInfo walks the members from None up to Size and
    /// uses each member's ToString() as a node name, so a node is reset only when its name equals
    /// the member name. Size marks the end of the loop and has no node.
    /// </summary>
    private enum eControlChild
    {
        None,
        New,
        Select,
        Ing,
        BattleStat,
        ManageStat,
        Choose,
        BattleIcon,
        Condition,
        KillCount,
        Attribute,
        DropInfo,
        Hide,
        Hidden,
        Hp,

        Size,
    };

    /// <summary>
    /// Only ever turns "New" on. It relies on setCardSubInfo having already hidden every overlay,
    /// so a card whose data is not new keeps the node hidden.
    /// </summary>
    void setChildNew()
    {
        if (_designMonster == null)
            return;

        if (_data == null)
            return;

        var childNew = this.transform.Find("On").Find("New").gameObject;

        if (_data._isNew == true)
            childNew.SetActive(true);
    }

    /// <summary>
    /// Enchant selection lists use a separate "SelectCheck" node. Every other card type uses
    /// "Select".
    /// </summary>
    void setChildSelect(bool isSelect)
    {
        if (_designMonster == null)
            return;

        UnityEngine.GameObject childSelect = null; 

        if (_cardType == CardType.Monster_Enchant_SelectItem)
        {
            childSelect = this.transform.Find("On").Find("SelectCheck").gameObject;
        }
        else
        {
            childSelect = this.transform.Find("On").Find("Select").gameObject;
        }

        if (isSelect == true)
            childSelect.SetActive(true);
        else
            childSelect.SetActive(false);
    }

    /// <summary>
    /// Chooses the "Ing" caption by a fixed priority, and the first match sets the label and
    /// returns. The order is: monster placed in a dungeon, then (enchant lists only) any skill
    /// already enchanted, then essence production, then membership in the saved battle list. When
    /// nothing matches, the node is hidden at the end.
    /// </summary>
    void setChildIng()
    {
        if (_designMonster == null)
            return;

        if (_data == null)
            return;

        var childIng = this.transform.Find("On").Find("Ing").gameObject;

        // A non-null result means the monster is assigned to a dungeon. The label then shows that
        // dungeon's design name.
        var monsterDungeon = Global.Instance.GetInventory().getMonsterDungeon(_data._idx, 0);
        if (monsterDungeon != null)
        {
            var designDungeon = monsterDungeon.GetDesignDungeon();

            var labelIng = this.transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
            labelIng.text = TableManager.String(designDungeon._name);

            childIng.SetActive(true);
            return;
        }

        // For enchant selection lists the method always returns here. Essence production and the
        // battle list are never checked for that card type, and the node stays in whatever state
        // the reset left it when no skill is enchanted.
        if (_cardType == CardType.Monster_Enchant_SelectItem)
        {
            var monster = _data as Monster;
            // Any one of the five skill enchant levels above zero is enough to mark the card as
            // already in progress.
            if(monster._skill1EnchantLevel > 0 || monster._skill2EnchantLevel > 0
            || monster._skill3EnchantLevel > 0 || monster._skill4EnchantLevel > 0
            || monster._skill5EnchantLevel > 0)
            {
                var labelIng = this.transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
                labelIng.text = TableManager.String(103106);

                childIng.SetActive(true);
            }

            return;
        }

        // Essence production is checked only after the dungeon and enchant cases have not
        // returned.
        var monsterEssence = Global.Instance.GetInventory().getMonsterEssence(_data._idx, 0);
        if (monsterEssence != null)
        {
            var designEssenceProduction = monsterEssence.GetDesignEssenceProduction();

            var labelIng = this.transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
            labelIng.text = string.Format("{0}", TableManager.String(designEssenceProduction._name));

            childIng.SetActive(true);
            return;
        }

        // The saved option holds a comma-separated list of monster ids. RemoveEmptyEntries drops
        // blank pieces, so "12,,34" yields "12" and "34".
        var battleMonsterString = string.Empty;
        battleMonsterString = Option.GetOption(Option.OptionType.BattleMonList, string.Empty);

        if (string.IsNullOrEmpty(battleMonsterString) == false)
        {
            var idStrings = battleMonsterString.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string id in idStrings)
            {
                // long.Parse throws FormatException on any non-numeric piece, which aborts the
                // whole method.
                long monsterId = long.Parse(id);

                // Matches on the instance id _idx, not the design id. Two copies of the same
                // species are told apart.
                if (monsterId == _data._idx)
                {
                    var labelIng = this.transform.Find("On").Find("Ing").Find("Label").GetComponent<UILabel>();
                    labelIng.text = TableManager.String(53004);

                    childIng.SetActive(true);
                    return;
                }
            }
        }

        // Reached only when no earlier case returned, so a stale "Ing" caption is cleared.
        childIng.SetActive(false);
    }

    /// <summary>
    /// Shows the battle stat badge, coloured and prefixed by the monster's grade.
    /// </summary>
    void setChildBattleStat()
    {
        if (_designMonster == null)
            return;

        var childBattleStat = this.transform.Find("On").Find("BattleStat").gameObject;
        childBattleStat.SetActive(true);

        // Cards built from a design record alone have no Monster in _data. A fresh Monster with
        // only _designId set is used so the average stat can still be read.
        var monster = _data as Monster;
        if (monster == null)
        {
            monster = new Monster();
            monster._designId = _designMonster._index;
        }

        var spriteBackground = childBattleStat.transform.Find("Background").GetComponent<UISprite>();
        var labelBattleStat = childBattleStat.transform.GetComponent<UILabel>();
        var labelStatic = childBattleStat.transform.Find("Label").GetComponent<UILabel>();

        // With no grade row, the node stays visible but its background and labels keep their
        // prefab values.
        var designGrage = TableManager.Instance.GetMonsterGrade(_designMonster._grade);
        if (designGrage != null)
        {
            spriteBackground.color = designGrage.getBattleBackgroundColor();

            // "{1}{0}" puts the grade prefix before the value. A prefix "P" and an average stat of
            // 120 give "P120".
            labelBattleStat.text = string.Format("{1}{0}", monster.getAvgStatA(), designGrage._battleStatStatLabel);
            labelStatic.text = string.Format("{1}{0}", TableManager.String(25001), designGrage._battleStatStaticLabel);
        }
    }

    /// <summary>
    /// Same layout as setChildBattleStat, but uses the manage colours, getAvgStatB and static text
    /// 25003.
    /// </summary>
    void setChildManageStat()
    {
        if (_designMonster == null)
            return;

        var childManageStat = this.transform.Find("On").Find("ManageStat").gameObject;
        childManageStat.SetActive(true);

        var monster = _data as Monster;
        if (monster == null)
        {
            monster = new Monster();
            monster._designId = _designMonster._index;
        }

        var spriteBackground = childManageStat.transform.Find("Background").GetComponent<UISprite>();
        var labelBattleStat = childManageStat.transform.GetComponent<UILabel>();
        var labelStatic = childManageStat.transform.Find("Label").GetComponent<UILabel>();

        var designGrage = TableManager.Instance.GetMonsterGrade(_designMonster._grade);
        if (designGrage != null)
        {
            spriteBackground.color = designGrage.getManageBackgroundColor();

            labelBattleStat.text = string.Format("{1}{0}", monster.getAvgStatB(), designGrage._manageStatStatLabel);
            labelStatic.text = string.Format("{1}{0}", TableManager.String(25003), designGrage._manageStatStaticLabel);
        }
    }

    /// <summary>
    /// Maps the monster's fight type to a job icon sprite. A fight type outside these five leaves
    /// the prefab's sprite in place.
    /// </summary>
    void setChildBattleIcon()
    {
        if (_designMonster == null)
            return;

        var childBattleIcon = this.transform.Find("On").Find("BattleIcon").gameObject;
        childBattleIcon.SetActive(true);

        // As in the stat badges, a design-only card gets a temporary Monster carrying the design
        // id so getFightType can be called.
        var monster = _data as Monster;
        if (monster == null)
        {
            monster = new Monster();
            monster._designId = _designMonster._index;
        }

        var fightType = monster.getFightType();

        var icon = childBattleIcon.GetComponent<UISprite>();

        if (fightType == (byte)DesignCommonDefine.eMonsterAI.Tank)
        {
            icon.spriteName = "jobicon-guardman";
        }
        else if (fightType == (byte)DesignCommonDefine.eMonsterAI.Warrior)
        {
            icon.spriteName = "jobicon-sowrdman";
        }
        else if (fightType == (byte)DesignCommonDefine.eMonsterAI.Archor)
        {
            icon.spriteName = "jobicon-archer";
        }
        else if (fightType == (byte)DesignCommonDefine.eMonsterAI.Magic)
        {
            icon.spriteName = "jobicon-wizard";
        }
        else if (fightType == (byte)DesignCommonDefine.eMonsterAI.Heal)
        {
            icon.spriteName = "jobicon-healer";
        }
    }

    /// <summary>
    /// Lives under "Off", the node tree used for the unselected state. It is only ever shown here.
    /// </summary>
    void setChildChoose()
    {
        var childChoose = this.transform.Find("Off").Find("Choose").gameObject;
        childChoose.SetActive(true);
    }

    /// <summary>
    /// Defaults to false, so the call from setCardSubInfo hides the node. Hide(bool) shows it
    /// later.
    /// </summary>
    void setChildHide(bool isHide = false)
    {
        var childHide = this.transform.Find("Off").Find("Hide").gameObject;
        childHide.SetActive(isHide);
    }

    void setChildHidden(bool isHide = false)
    {
        var childHide = this.transform.Find("On").Find("Hidden").gameObject;
        childHide.SetActive(isHide);
    }

    /// <summary>
    /// Shows the HP gauge, or a tombstone portrait once the monster has no HP left.
    /// </summary>
    void setChildHp()
    {
        var childHp = this.transform.Find("On").Find("HP").gameObject;

        var monster = _data as Monster;
        // Blinded monsters return before the gauge or portrait is touched.
        if (monster._isBlind == true)
            return;

        var slideHp = childHp.transform.Find("Guage").GetComponent<UISlider>();

        // Fraction of current HP over battle HP. 30 of 120 gives 0.25. The float cast keeps this
        // from being integer division.
        slideHp.value = monster._hp / (float)monster.getBattleHp();

        var parentNode = this.transform.Find("On");
        var image = parentNode.Find("Image").GetComponent<UISprite>();
        // At zero or below, the portrait atlas and sprite are swapped for the tombstone image and
        // the gauge is hidden. This overrides the portrait set in setCardMainInfo, which runs
        // earlier.
        if (monster._hp <= 0)
        {
            image.atlas = ResManager.GetAtlas("ImageData/", "Prefab_MonsterCard");
            image.spriteName = "Tombstone_2";
            childHp.SetActive(false);
        }
        else
        {
            childHp.SetActive(true);
        }
    }

    /// <summary>
    /// Public so callers can refresh the condition icon after the monster's condition changes. The
    /// sprite name comes from the monster's condition-penalty design row.
    /// </summary>
    public void setChildCondition()
    {
        if (_data == null)
            return;

        var childCondition = this.transform.Find("On").Find("Condition").gameObject;
        childCondition.SetActive(true);

        var condition = childCondition.GetComponent<UISprite>();

        var monster = _data as Monster;
        var designMonsterConditionPenalty = monster.GetDesignMonsterConditionPenalty();

        condition.spriteName = designMonsterConditionPenalty._image;
    }

    /// <summary>
    /// The node searched is "GuildBossCount", which differs from the enum member name.
    /// </summary>
    void setChildKillCount()
    {
        var childKillCount = this.transform.Find("On").Find("GuildBossCount").gameObject;
        childKillCount.SetActive(true);

        var labelCount = childKillCount.transform.Find("Label").GetComponent<UILabel>();

        var monster = _data as Monster;

        // The label's current prefab text is used as the format string, with {0} receiving _count.
        // The result replaces the template text.
        labelCount.text = string.Format(labelCount.text, monster._count);
    }

    /// <summary>
    /// Atlas, folder and sprite name all come from the attribute design row looked up by the
    /// monster's attribute id.
    /// </summary>
    void setChildAttribute()
    {
        if (_designMonster == null)
            return;

        var childAttribute = this.transform.Find("On").Find("Attribute").gameObject;
        childAttribute.SetActive(true);

        var attribute = childAttribute.GetComponent<UISprite>();

        var designAttribute = TableManager.Instance.GetAttribute(_designMonster._attribute);
        attribute.atlas = ResManager.GetAtlas(designAttribute._folder, designAttribute._atlas);
        attribute.spriteName = designAttribute._image;
    }

    /// <summary>
    /// Ids above zero show the intimacy text. Zero or below hides the node, and setCardSubInfo
    /// passes 0 so the node starts hidden until a caller supplies an id.
    /// </summary>
    public void setChildDropInfo(int intimacyID)
    {
        if (_designMonster == null)
            return;

        var childDropInfo = this.transform.Find("On").Find("DropIntimacy").gameObject;

        if (intimacyID > 0)
        {
            childDropInfo.SetActive(true);

            var label = childDropInfo.transform.Find("Label").GetComponent<UILabel>();
            label.text = TableManager.Instance.GetIntimacyString(intimacyID);
        }
        else
        {
            childDropInfo.SetActive(false);
        }
    }

    /// <summary>
    /// Compares the monster's _skipBattle requirement with the honor row that the player's current
    /// honor points fall into. A requirement of 3 against honor index 5 shows "SkipOK" and returns
    /// true. A requirement of 6 against index 5 hides it and returns false.
    /// </summary>
    public bool setChildSkipBattle()
    {
        var honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

        var childSkip = this.transform.Find("On").Find("SkipOK").gameObject;

        if (_designMonster._skipBattle <= honor._index)
        {
            childSkip.SetActive(true);

            var label = childSkip.transform.Find("Label").GetComponent<UILabel>();
            label.text = TableManager.String(51517);

            return true;
        }
        else
        {
            childSkip.SetActive(false);

            return false;
        }
    }

    /// <summary>
    /// Shows the prohibition mark when any entry bans this monster. A FightTypeProhibition entry
    /// matches on fight type, and a MonsterID entry matches on design id. Other condition types are
    /// ignored, and the first match returns at once.
    /// </summary>
    public override void setChildProhibitionCondition(Dictionary<DesignDimensionEvent.StartConditionType, System.Collections.Generic.List<int>> startCondition)
    {
        var childProhibition = this.transform.Find("On").Find("Prohibition").gameObject;
        if (_data == null || startCondition == null)
        {
            childProhibition.SetActive(false);
            return;
        }

        foreach (var pair in startCondition)
        {
            if (pair.Key == DesignDimensionEvent.StartConditionType.FightTypeProhibition)
            {
                if (pair.Value.Contains((_data as Monster).getFightType()) == true)
                {
                    childProhibition.SetActive(true);
                    return;
                }
            }
            else if (pair.Key == DesignDimensionEvent.StartConditionType.MonsterID)
            {
                if (pair.Value.Contains(_data._designId) == true)
                {
                    childProhibition.SetActive(true);
                    return;
                }
            }
        }

        // Reached only when no entry matched, so the mark is cleared.
        childProhibition.SetActive(false);
    }

    /// <summary>
    /// Sets the mark directly from the caller's decision, except that a card without instance data
    /// is always left unmarked.
    /// </summary>
    public void setChildProhibitionCondition(bool isProhibition)
    {
        var childProhibition = this.transform.Find("On").Find("Prohibition").gameObject;

        if (_data == null)
        {
            childProhibition.SetActive(false);
            return;
        }

        childProhibition.SetActive(isProhibition);
    }

    /// <summary>
    /// Allow-list of overlays per card type. BattleIcon is permitted for every type. Other overlays
    /// appear only where a case lists them. Card types with no case, plus Monster_Catch and
    /// Monster_Enchant_Selected, get nothing beyond BattleIcon.
    /// </summary>
    bool isChildState(eControlChild child)
    {
        if (child == eControlChild.BattleIcon)
            return true;

        switch (_cardType)
        {
            case CardType.Monster_Battle_EnemyMonster:
                {
                    if (child == eControlChild.BattleStat)
                        return true;
                    if (child == eControlChild.Hide)
                        return true;
                }
                break;
            case CardType.Monster_BattleScene:
                {
                    if (child == eControlChild.BattleStat)
                        return true;
                }
                break;
            case CardType.Monster_Battle_Ready:
                {
                    if (child == eControlChild.BattleStat)
                        return true;
                    if (child == eControlChild.Select)
                        return true;
                }
                break;
            case CardType.Monster_Dungeon_Selected:
                {
                    if (child == eControlChild.Choose)
                        return true;
                    if (child == eControlChild.ManageStat)
                        return true;
                    if (child == eControlChild.Attribute)
                        return true;
                }
                break;
            case CardType.Monster_Expedition_Duegon:
                {
                    if (child == eControlChild.BattleStat)
                        return true;
                }
                break;
            case CardType.Monster_Dungeon_SelectItem:
                {
                    if (child == eControlChild.Select)
                        return true;
                    if (child == eControlChild.ManageStat)
                        return true;
                    if (child == eControlChild.Ing)
                        return true;
                    if (child == eControlChild.New)
                        return true;
                    if (child == eControlChild.Condition)
                        return true;
                    if (child == eControlChild.Attribute)
                        return true;
                }
                break;
            case CardType.Monster_DungeonList_Selected:
                {
                    if (child == eControlChild.ManageStat)
                        return true;
                    if (child == eControlChild.Choose)
                        return true;
                    if (child == eControlChild.Attribute)
                        return true;
                }
                break;
            // These three card types share one list. Only the Condition variant also gets the
            // condition icon, checked inside the shared block.
            case CardType.Monster_Inventory_SelectItem:
            case CardType.Monster_Inventory_SelectItem_Condition:
            case CardType.Monster_HonorVestiture_Stuff_SelectItem:
                {
                    if (child == eControlChild.Select)
                        return true;
                    if (child == eControlChild.Ing)
                        return true;
                    if(child == eControlChild.New)
                        return true;
                    if (_cardType == CardType.Monster_Inventory_SelectItem_Condition && child == eControlChild.Condition)
                        return true;
                }
                break;
            case CardType.Monster_Sell_Selected:
                {
                    if (child == eControlChild.Ing)
                        return true;
                    if (child == eControlChild.Condition)
                        return true;
                }
                break;
            case CardType.Monster_Sell_SelectItem:
                {
                    if (child == eControlChild.Select)
                        return true;
                    if (child == eControlChild.Ing)
                        return true;
                    if(child == eControlChild.New)
                        return true;
                }
                break;
            case CardType.Monster_DefenseRegion:
                {
                    if (child == eControlChild.BattleStat)
                        return true;
                }
                break;
            case CardType.Monster_Dungeon:
                {
                    if (child == eControlChild.ManageStat)
                        return true;
                    if (child == eControlChild.Choose)
                        return true;
                    if (child == eControlChild.Attribute)
                        return true;
                }
                break;
            case CardType.Monster_DugeonOccupy:
                {
                    if (child == eControlChild.BattleStat)
                        return true;
                }
                break;
            case CardType.Monster_Inventory_Selected:
            case CardType.Monster_Duegon_Attack:
                {
                    if (child == eControlChild.Ing)
                        return true;
                }
                break;
            case CardType.Monster_BossKill:
                {
                    if (child == eControlChild.KillCount)
                        return true;
                }
                break;
            case CardType.Monster_SearchDrop:
                {
                    if (child == eControlChild.DropInfo)
                        return true;
                }
                break;
            case CardType.Monster_Enchant_SelectItem:
                {
                    if (child == eControlChild.Select)
                        return true;
                    if (child == eControlChild.Ing)
                        return true;
                }
                break;
            case CardType.Monster_Essence_Occupy_Selected:
                {
                    if (child == eControlChild.Hide)
                        return true;
                }
                break;
            case CardType.Monster_Essence_Occupy_SelectItem:
                {
                    if (child == eControlChild.Select)
                        return true;
                    if (child == eControlChild.Ing)
                        return true;
                    if (child == eControlChild.New)
                        return true;
                }
                break;
            case CardType.Monster_Essence_Selected:
                {
                    if (child == eControlChild.Choose)
                        return true;
                }
                break;
            case CardType.Monster_Essence_SelectItem:
                {
                    if (child == eControlChild.Select)
                        return true;
                    if (child == eControlChild.Ing)
                        return true;
                    if (child == eControlChild.New)
                        return true;
                }
                break;
            case CardType.Monster_Dungeon_VisitorInfo:
                {
                    if (child == eControlChild.ManageStat)
                        return true;
                    if (child == eControlChild.Attribute)
                        return true;
                }
                break;
            case CardType.Monster_Catch:
            case CardType.Monster_Enchant_Selected:
                break;
            case CardType.Monster_ChooseGet:
                {
                    if (child == eControlChild.Select)
                        return true;
                }
                break;
            case CardType.Monster_Battle_HpMonster:
                {
                    if (child == eControlChild.BattleStat)
                        return true;
                    if (child == eControlChild.Hide)
                        return true;
                    if (child == eControlChild.Hp)
                        return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Ignored for card types whose list in isChildState does not include Select, so calling it on
    /// such cards changes nothing.
    /// </summary>
    public override void Select(bool isSelect)
    {
        if (isChildState(eControlChild.Select) == true)
            setChildSelect(isSelect);
    }

    /// <summary>
    /// Ignored unless the card type permits Hide, which in isChildState means the enemy, HP-monster
    /// and essence-occupy-selected types.
    /// </summary>
    public void Hide(bool isHide)
    {
        if (isChildState(eControlChild.Hide) == true)
            setChildHide(isHide);
    }

    /// <summary>
    /// Gated by the same Hide permission as Hide, but toggles the "Hidden" node under "On".
    /// </summary>
    public void Hidden(bool isHide)
    {
        if (isChildState(eControlChild.Hide) == true)
            setChildHidden(isHide);
    }

    /// <summary>
    /// Shows or hides the "Event" node as onEvent says. It then looks up the event's monster
    /// design, and when that monster has an enchant level above zero, shows "Enchant" with text
    /// such as "+3". A level of zero leaves the "Enchant" node as it was.
    /// </summary>
    public void SetMonsterEvent(DesignMonsterEventGroup eventGroup, bool onEvent = true)
    {
        if (eventGroup == null)
            return;

        var parentNode = this.transform.Find("On");
        var eventNode = parentNode.Find("Event");

        eventNode.gameObject.SetActive(onEvent);

        var monsterData = TableManager.Instance.GetMonster(eventGroup._monsterId);

        if (monsterData._enchantLevel > 0)
        {
            var enchantNode = parentNode.Find("Enchant");
            var label = enchantNode.GetComponentInChildren<UILabel>();

            label.text = string.Format("+{0}", monsterData._enchantLevel);

            enchantNode.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called at the end of every setCardSubInfo. The "FallenEvent" node's visibility comes
    /// straight from the table check on the design index.
    /// </summary>
    public void SetFallenEvent()
    {
        if (_designMonster == null)
            return;

        var parentNode = this.transform.Find("On");
        var fallenNode = parentNode.Find("FallenEvent");

        fallenNode.gameObject.SetActive(TableManager.Instance.CheckMonsterFallenEvent(_designMonster._index));
    }

    /// <summary>
    /// Reuses the "DropIntimacy" node to show the explore-search requirement instead of intimacy
    /// text. A value above zero fills format string 51061 with it, and zero or below hides the
    /// node.
    /// </summary>
    public void SetNeedExploreSearch()
    {
        if (_designMonster == null)
            return;

        var childDropInfo = this.transform.Find("On").Find("DropIntimacy").gameObject;

        if (_designMonster._needExploreSearch > 0)
        {
            childDropInfo.SetActive(true);

            var label = childDropInfo.transform.Find("Label").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(51061), _designMonster._needExploreSearch);
        }
        else
        {
            childDropInfo.SetActive(false);
        }
    }

    public MonsterCard()
    {

    }

    /// <summary>
    /// Design record for the monster on this card. Almost every setChild method returns early while
    /// it is null.
    /// </summary>
    public DesignMonster _designMonster;

    /// <summary>
    /// Design-only entry point that passes null as the card data.
    /// </summary>
    public void setCard(DesignMonster designData, BaseCard.CardType type, bool isDetail = false, BaseCardToolTip toolTipScript = null)
    {
        base.setCard(null, type, isDetail, toolTipScript);

        // Assigned after the base call, because getState, setCardMainInfo and setCardSubInfo below
        // all read _designMonster.
        _designMonster = designData;

        var state = getState();
        setCardState(state);

        setCardMainInfo();

        setCardSubInfo();
    }

    /// <summary>
    /// Decides whether the card is in its active state. With no instance data, the card is active
    /// only when a design record exists.
    /// </summary>
    public override bool getState()
    {
        if (_data == null)
        {
            if (_designMonster == null)
                return false;
        }
        else
        {
            // Instance data is rejected when all three hold: the monster has no condition flag, no
            // friend owner (id below 1), and instance id 0.
            if ((_data as Monster)._isCondition == false && (_data as AliveObject)._friendsUserId < 1
                && _data._idx == 0)
                return false;

            if (_designMonster == null)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Clears the design record first, so a card with null data is left with no design record.
    /// </summary>
    protected override void getDesignData()
    {
        _designMonster = null;

        if (_data != null)
        {
            _designMonster = (_data as Monster).getDesignData();
        }
    }

    /// <summary>
    /// Fills the always-visible part of the card: portrait, grade frame, level, name, popularity
    /// and the enchant and lock marks.
    /// </summary>
    protected override void setCardMainInfo()
    {
        if (_designMonster == null)
            return;

        var parentNode = this.transform.Find("On");

        UILabel labelName = parentNode.Find("Name").GetComponent<UILabel>();
        UILabel labelLv = parentNode.Find("Lv").GetComponent<UILabel>();
        UISprite spriteBackground = parentNode.Find("background").GetComponent<UISprite>();
        UISprite spriteImage = parentNode.Find("Image").GetComponent<UISprite>();
        spriteImage.atlas = ResManager.GetAtlas(_designMonster._folder,_designMonster._atlas);
        spriteImage.spriteName = _designMonster._image;
        // Resizes the sprite to its source pixel size, so portraits of different sizes keep their
        // own dimensions.
        spriteImage.MakePixelPerfect();

        UISprite spriteHeadBG = parentNode.Find("HeadBG").GetComponent<UISprite>();
        // Hidden before the grade check so grades without a grade image, or a missing grade row,
        // leave no old head badge showing.
        spriteHeadBG.gameObject.SetActive(false);

        var designGrage = TableManager.Instance.GetMonsterGrade(_designMonster._grade);
        if (designGrage != null)
        {
            spriteBackground.atlas = ResManager.GetAtlas(designGrage._folder, designGrage._atlas);
            spriteBackground.spriteName = designGrage._image;

            // Level text with the grade's prefix in front. Prefix "Lv." and level 7 give "Lv.7".
            labelLv.text = string.Format("{1}{0}", _designMonster._level, designGrage._levelLabel);

			if (designGrage._gradeImage.Length > 0) {
				spriteHeadBG.gameObject.SetActive (true);
				spriteHeadBG.atlas = ResManager.GetAtlas (designGrage._gradeImageFolder, designGrage._gradeImageAtlas);
				spriteHeadBG.spriteName = designGrage._gradeImage;
			}
        }

        if (designGrage != null)
        {
            // The grade prefix goes before the translated name, and "[-]" is appended. In NGUI
            // markup "[-]" closes the most recent colour tag.
            labelName.text = string.Format("{1}{0}[-]", TableManager.String(_designMonster._name), designGrage._nameLabel);
        }

        {
            var childPopular = parentNode.Find("Popular").gameObject;
            childPopular.SetActive(Global.Instance._GameData._inventory.isPopularMonster(_designMonster._index));
        }

        {
            var childNode = parentNode.Find("Enchant");
            var labelEnchant = childNode.Find("Label").GetComponent<UILabel>();

            var childLockOn = parentNode.Find("Lock").Find("On");
            // Design-only cards have no instance, so the enchant and lock marks are both hidden.
            if (_data == null)
            {
                childNode.gameObject.SetActive(false);
                childLockOn.gameObject.SetActive(false);
            }
            else
            {
                if (_data._enchantLevel < 1)
                {
                    childNode.gameObject.SetActive(false);
                }
                else
                {
                    labelEnchant.text = string.Format(TableManager.String(52695), _data._enchantLevel);
                }

                // Final visibility for the enchant node. Level 0 hides it, and level 2 shows it
                // with string 52695 formatted with 2.
                childNode.gameObject.SetActive((_data._enchantLevel > 0));
                // Lock mark mirrors the instance's _isLock flag.
                childLockOn.gameObject.SetActive((_data as AliveObject)._isLock);
            }
        }
    }

    /// <summary>
    /// Resets every overlay, then turns on those the card type permits, in the fixed order below.
    /// Each setChild method assumes this reset has run, since several of them only ever switch
    /// their node on.
    /// </summary>
    protected override void setCardSubInfo()
    {
        var parentNode = this.transform.Find("On");
        var hideNode = this.transform.Find("Off");

        // Tries each enum name under "On" first and then under "Off". For example, "Choose" is
        // found under "Off". Names found in neither tree are skipped.
        for (eControlChild controlChild = eControlChild.None; controlChild < eControlChild.Size; ++controlChild)
        {
            var childNode = parentNode.Find(controlChild.ToString());
            if (childNode == null)
                childNode = hideNode.Find(controlChild.ToString());

            if (null != childNode)
                childNode.gameObject.SetActive(false);
        }

        if (isChildState(eControlChild.New) == true)
            setChildNew();

        if (isChildState(eControlChild.Ing) == true)
            setChildIng();

        if (isChildState(eControlChild.BattleStat) == true)
            setChildBattleStat();

        if (isChildState(eControlChild.ManageStat) == true)
            setChildManageStat();

        if (isChildState(eControlChild.Choose) == true)
            setChildChoose();

        if (isChildState(eControlChild.BattleIcon) == true)
            setChildBattleIcon();

        if (isChildState(eControlChild.Condition) == true)
            setChildCondition();

        if (isChildState(eControlChild.KillCount) == true)
            setChildKillCount();

        if (isChildState(eControlChild.Attribute) == true)
            setChildAttribute();

        // Drop-search cards start with no drop text. A caller shows it later with a positive
        // intimacy id.
        if (isChildState(eControlChild.DropInfo) == true)
            setChildDropInfo(0);

        if (isChildState(eControlChild.Hide) == true)
            setChildHide();

        if (isChildState(eControlChild.Hidden) == true)
            setChildHidden();

        if (isChildState(eControlChild.Hp) == true)
            setChildHp();

        // Runs for every card type, outside the isChildState gate.
        SetFallenEvent();
    }
}
