/*
 * Shows one character's card, stats, equipment and skill slots next to a scrollable list of
 * honor-vestiture rows. The list holds one row for the player's own town and one for each other
 * world that has a table entry. InitPopup must be called first: it stores the character index,
 * builds the spine card, five item cards, five skill cards and the row list, then calls
 * UpdateInfo. UpdateInfo reads the character from the inventory again and passes its
 * honor-vestiture type and its level for each world to the matching row, so calling it again
 * refreshes every row. When a row is clicked, it calls SelectHonorVestiture, which opens the
 * promotion popup for that world.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupHonorVestiture : PopupBase
{
    /// <summary>
    /// Index of the character shown; UpdateInfo uses it to read the character's data from the
    /// inventory again.
    /// </summary>
    public long _characterIdx;

    Character _character;
    DesignCharacter _designCharacter;

    /// <summary>
    /// Created once in InitPopup and kept hidden until UpdateCharacterInfo turns it on.
    /// </summary>
    ObjectSpine _InfoCard;

    UIScrollView _scrollView;
    UIGrid _grid;
    List<ItemCard> _equipList = new List<ItemCard>();
    List<SkillCard> _skillList = new List<SkillCard>();
    /// <summary>
    /// Filled by Add without being cleared first, so InitHonorVestitureList may run only once per
    /// popup instance; a second run throws on the duplicate world key.
    /// </summary>
    Dictionary<DesignOtherWorld.WorldID, CmopHonorVestiture> _compHonorVestitureList = new Dictionary<DesignOtherWorld.WorldID, CmopHonorVestiture>();

    public void InitPopup(long idx)
    {
        _characterIdx = idx;

        _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();

        // The spine prefab is placed under the info card's position node and stays hidden until
        // the character info is drawn.
        GameObject obj2 = NGUITools.AddChild(transform.Find("Info").Find("PositionCharacterCard").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
        obj2.name = "CharacterSpine";
        obj2.SetActive(false);
        _InfoCard = obj2.GetComponent<ObjectSpine>();

        UIGrid itemCardGrid = transform.Find("Info").Find("Item").Find("Grid").GetComponent<UIGrid>();
        UIGrid skillCardGrid = transform.Find("Info").Find("Skill").Find("Grid").GetComponent<UIGrid>();
        // Five item cards, matching the five item slots that setEquipSlot reads.
        for (int i = 0; i < 5; ++i)
        {
            GameObject itemCardObj = NGUITools.AddChild(itemCardGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
            itemCardObj.name = string.Format("itemCard{0}", i + 1);

            ItemCard itemCard = itemCardObj.GetComponent<ItemCard>();
            _equipList.Add(itemCard);
        }

        // Five skill cards, which setSkillSlot fills with skill numbers 1 to 5.
        for (int i = 0; i < 5; ++i)
        {
            GameObject skillCardObj = NGUITools.AddChild(skillCardGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            skillCardObj.name = string.Format("skillCard{0}", i + 1);

            SkillCard skillCard = skillCardObj.GetComponent<SkillCard>();
            _skillList.Add(skillCard);
        }

        // The row list must exist before UpdateInfo, because UpdateInfo passes data to each entry
        // in the dictionary.
        InitHonorVestitureList();
        UpdateInfo();
    }

    void InitHonorVestitureList()
    {
        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_HonorVestitureSet");
        // Removes any rows already under the grid before new ones are added.
        Util.RemoveChild(_grid.transform);
        CmopHonorVestiture honorVestiture = null;

        // 0 는 자기 자신
        for (int i = 0; i <= TableManager.Instance.getOtherWorldCount(); ++i)
        {
            // The loop bound is inclusive because index 0 is the player's own town: with a count
            // of 3, i runs 0 to 3, giving up to four rows.
            DesignOtherWorld.WorldID worldID = (DesignOtherWorld.WorldID)i;
            // Any other world ID with no table entry is skipped, so no row is built for it.
            if (worldID != default(DesignOtherWorld.WorldID) && TableManager.Instance.getOtherWorld(i) == null)
                continue;
            
            // The row component is added to a fresh prefab instance, and its Awake looks up the
            // row's child widgets, which must exist in that prefab.
            GameObject obj = NGUITools.AddChild(_grid.gameObject, prefab);
            obj.name = worldID.ToString();
            honorVestiture = obj.AddComponent<CmopHonorVestiture>();

            _compHonorVestitureList.Add(worldID, honorVestiture);
        }

        // Lays out the grid only after all rows exist, then scrolls the view back to its start.
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    public void UpdateInfo()
    {
        // The result is used without a null check, so the index must belong to a character the
        // player owns.
        _character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_characterIdx);
        _designCharacter = _character.getDesignData();

        UpdateCharacterInfo();

        foreach (KeyValuePair<DesignOtherWorld.WorldID, CmopHonorVestiture> item in _compHonorVestitureList)
        {
            // Each row gets its own world key and the character's level for that world, while the
            // vestiture type and base character are shared.
            item.Value.SetData(item.Key, _designCharacter._honorVestitureType, _character.GetHonorVestitureLevel(item.Key), _characterIdx, _designCharacter._index);
        }
    }

    private void UpdateCharacterInfo()
    {
        Transform infoTopLabel = transform.Find("Info").Find("TopLabel").transform;
        Transform stat = transform.Find("Info").Find("Stat").transform;

        UILabel charName = infoTopLabel.Find("Name").GetComponent<UILabel>();
        UILabel charGrade = infoTopLabel.Find("Grade").GetComponent<UILabel>();
        UILabel charJob = infoTopLabel.Find("Job").GetComponent<UILabel>();
        UILabel enchantLabel = infoTopLabel.Find("Enchant2Label").GetComponent<UILabel>();

        UISprite charBackgtound = transform.Find("Info").Find("CharacterBack").GetComponent<UISprite>();
        UISprite charFrame = transform.Find("Info").Find("FameTag").GetComponent<UISprite>();

        DesignCharacter characterDesign = TableManager.Instance.GetDesignCharacter(_character._designId);
        DesignCharacterJob jobDesign = TableManager.Instance.GetDesignCharacterJob(characterDesign._job);
        DesignCharacterGrade gradeDesign = TableManager.Instance.GetDesignCharacterGrade(_character._grade);
        // The job-grade entry is keyed by the job's grade together with the character's grade, and
        // it supplies the background fallback and the frame.
        DesignCharacterJobGrade jobGradeDesign = TableManager.Instance.GetDesignCharacterJobGrade(jobDesign._jobGrade, _character._grade);

        // With level 12 this shows "LV.12." followed by the character's name.
        charName.text = string.Format("LV.{0}. {1}", _character._level, TableManager.String(characterDesign._name));
        charGrade.text = TableManager.String(gradeDesign._name);
        charJob.text = TableManager.String(jobDesign._name);
        enchantLabel.text = string.Format(TableManager.String(52695), _character._enchantLevel);

        UILabel statName = null;
        UILabel statValue = null;
        UILabel plusStatValue = null;

        // 능력치 1
        statName = stat.Find("StatName1").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statValue = statName.transform.Find("Stat1").GetComponent<UILabel>();
        plusStatValue = statName.transform.Find("PlusStat1").GetComponent<UILabel>();
        // The job type decides the three stats: type 1 shows HP, attack and defense; type 2
        // mobility, luck and search; type 3 produce, excavate and transport. Any other type leaves
        // the labels unchanged. Each stat shows its base value, plus a bonus only when the total
        // exceeds the base: a base of 1200 and a total of 1350 shows "+ 150".
        if (jobDesign._type == 1)
        {
            statName.text = TableManager.String(25004);
            statValue.text = string.Format("{0:N0}", _character.getHpBase());

            int plusHp = _character.getHp() - _character.getHpBase();
            if (0 < plusHp)
            {
                plusStatValue.text = string.Format("+ {0:N0}", plusHp);
                plusStatValue.gameObject.SetActive(true);
            }
            else
            {
                plusStatValue.gameObject.SetActive(false);
            }
        }
        else if (jobDesign._type == 2)
        {
            statName.text = TableManager.String(25008);
            statValue.text = string.Format("{0:N0}", _character.getMobilityBase());

            int plusMobility = _character.getMobility() - _character.getMobilityBase();
            if (0 < plusMobility)
            {
                plusStatValue.text = string.Format("+ {0:N0}", plusMobility);
                plusStatValue.gameObject.SetActive(true);
            }
            else
            {
                plusStatValue.gameObject.SetActive(false);
            }
        }
        else if (jobDesign._type == 3)
        {
            statName.text = TableManager.String(25011);
            statValue.text = string.Format("{0:N0}", _character.getProduceBase());

            int plusProduce = _character.getProduce() - _character.getProduceBase();
            if (0 < plusProduce)
            {
                plusStatValue.text = string.Format("+ {0:N0}", plusProduce);
                plusStatValue.gameObject.SetActive(true);
            }
            else
            {
                plusStatValue.gameObject.SetActive(false);
            }
        }

        // 능력치 2
        statName = stat.Find("StatName2").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statValue = statName.transform.Find("Stat2").GetComponent<UILabel>();
        plusStatValue = statName.transform.Find("PlusStat2").GetComponent<UILabel>();
        if (jobDesign._type == 1)
        {
            // Attack type 1 picks one attack label and any other value picks the second.
            if (characterDesign._attackType == 1)
            {
                statName.text = TableManager.String(25005);
            }
            else
            {
                statName.text = TableManager.String(25006);
            }

            statValue.text = string.Format("{0:N0}", _character.getAttackBase());

            int plusAttackBase = _character.getAttack() - _character.getAttackBase();
            if (0 < plusAttackBase)
            {
                plusStatValue.text = string.Format("+ {0:N0}", plusAttackBase);
                plusStatValue.gameObject.SetActive(true);
            }
            else
            {
                plusStatValue.gameObject.SetActive(false);
            }
        }
        else if (jobDesign._type == 2)
        {
            statName.text = TableManager.String(25009);
            statValue.text = string.Format("{0:N0}", _character.getLuckyBase());

            int plusLuckyBase = _character.getLucky() - _character.getLuckyBase();
            if (0 < plusLuckyBase)
            {
                plusStatValue.text = string.Format("+ {0:N0}", plusLuckyBase);
                plusStatValue.gameObject.SetActive(true);
            }
            else
            {
                plusStatValue.gameObject.SetActive(false);
            }
        }
        else if (jobDesign._type == 3)
        {
            statName.text = TableManager.String(25012);
            statValue.text = string.Format("{0:N0}", _character.getExcavateBase());

            int plusExcavateBase = _character.getExcavate() - _character.getExcavateBase();
            if (0 < plusExcavateBase)
            {
                plusStatValue.text = string.Format("+ {0:N0}", plusExcavateBase);
                plusStatValue.gameObject.SetActive(true);
            }
            else
            {
                plusStatValue.gameObject.SetActive(false);
            }
        }

        // 능력치 3
        statName = stat.Find("StatName3").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statValue = statName.transform.Find("Stat3").GetComponent<UILabel>();
        plusStatValue = statName.transform.Find("PlusStat3").GetComponent<UILabel>();
        if (jobDesign._type == 1)
        {
            statName.text = TableManager.String(25007);
            statValue.text = string.Format("{0:N0}", _character.getDefenseBase());

            int plusDefense = _character.getDefense() - _character.getDefenseBase();
            if (0 < plusDefense)
            {
                plusStatValue.text = string.Format("+ {0:N0}", plusDefense);
                plusStatValue.gameObject.SetActive(true);
            }
            else
            {
                plusStatValue.gameObject.SetActive(false);
            }
        }
        else if (jobDesign._type == 2)
        {
            statName.text = TableManager.String(25010);
            statValue.text = string.Format("{0:N0}", _character.getSearchBase());

            int plusSearch = _character.getSearch() - _character.getSearchBase();
            if (0 < plusSearch)
            {
                plusStatValue.text = string.Format("+ {0:N0}", plusSearch);
                plusStatValue.gameObject.SetActive(true);
            }
            else
            {
                plusStatValue.gameObject.SetActive(false);
            }
        }
        else if (jobDesign._type == 3)
        {
            statName.text = TableManager.String(25013);
            statValue.text = string.Format("{0:N0}", _character.getTransportBase());

            int plusTransport = _character.getTransport() - _character.getTransportBase();
            if (0 < plusTransport)
            {
                plusStatValue.text = string.Format("+ {0:N0}", plusTransport);
                plusStatValue.gameObject.SetActive(true);
            }
            else
            {
                plusStatValue.gameObject.SetActive(false);
            }
        }

        // 배경
        charBackgtound.gameObject.SetActive(true);
        // A character-specific background wins; an empty image name falls back to the job-grade
        // background.
        if (characterDesign._backgroundImage.Length > 0)
        {
            charBackgtound.atlas = ResManager.GetAtlas(characterDesign._backgroundFolder, characterDesign._backgroundAtlas);
            charBackgtound.spriteName = characterDesign._backgroundImage;
        }
        else
        {
            charBackgtound.atlas = ResManager.GetAtlas(jobGradeDesign._jobGradeBackgroundFolder, jobGradeDesign._jobGradeBackgroundAtlas);
            charBackgtound.spriteName = jobGradeDesign._jobGradeBackground;
        }

        // 직급
        charFrame.gameObject.SetActive(true);
        charFrame.atlas = ResManager.GetAtlas(jobGradeDesign._jobGradeFrameFolder, jobGradeDesign._jobGradeFrameAtlas);
        charFrame.spriteName = jobGradeDesign._jobGradeFrame;

        // 캐릭터
        _InfoCard.gameObject.SetActive(true);
        // The background sprite is passed along with the spine data, and the card plays the
        // victory animation.
        _InfoCard.Init(characterDesign._spineFolder, characterDesign._spineData, ObjectSpine.Animation.victory, charBackgtound);
        _InfoCard.SetRenderQValue(6);

        // Slots are filled after the card so that both read the same _character set by UpdateInfo.
        setEquipSlot();
        setSkillSlot();
    }

    void setSkillSlot()
    {
        // With no character, the cards are only turned on and keep whatever they showed before.
        if (_character == null)
        {
            foreach (SkillCard card in _skillList)
            {
                card.gameObject.SetActive(true);
            }
        }
        else
        {
            // Skill numbers start at 1, so card n asks for skill n.
            int skillCnt = 1;
            foreach (SkillCard card in _skillList)
            {
                card.gameObject.SetActive(true);

                DesignSkill skill = null;
                skill = _character.getDesignSkill(skillCnt, false);
                if (skill != null)
                {
                    card.setCard(skill, BaseCard.CardType.Skill_Normal);
                    // Skills beyond the character's slot count are still shown but marked
                    // prohibited: with a maximum of 3, cards 4 and 5 get the mark if they hold a
                    // skill.
                    int maxSkillSlot = _character.getMaxSkillSlot();
                    if (skillCnt > maxSkillSlot)
                    {
                        card.setProhibition(true);
                    }
                }
                else
                {
                    card.setCard(null, BaseCard.CardType.Skill_Normal);
                }

                skillCnt++;
            }
        }
    }

    private void setEquipSlot()
    {
        if (_character == null)
        {
            foreach (ItemCard card in _equipList)
            {
                card.setCard(null, BaseCard.CardType.Item_Character_Inventory);
            }
        }
        else
        {
            // Cards beyond the slot count are hidden rather than emptied: with a maximum of 3,
            // cards 1 to 3 show item slots 1 to 3 and cards 4 and 5 are hidden. A maximum above
            // five still shows only five.
            int maxItemSlot = _character.getMaxItemSlot();

            int equipCnt = 0;
            foreach (ItemCard card in _equipList)
            {
                if (equipCnt < maxItemSlot)
                {
                    card.gameObject.SetActive(true);
                    if (equipCnt == 0)
                    {
                        card.setCard(_character._itemSlot1, BaseCard.CardType.Item_Character_Inventory);
                    }
                    else if (equipCnt == 1)
                    {
                        card.setCard(_character._itemSlot2, BaseCard.CardType.Item_Character_Inventory);
                    }
                    else if (equipCnt == 2)
                    {
                        card.setCard(_character._itemSlot3, BaseCard.CardType.Item_Character_Inventory);
                    }
                    else if (equipCnt == 3)
                    {
                        card.setCard(_character._itemSlot4, BaseCard.CardType.Item_Character_Inventory);
                    }
                    else if (equipCnt == 4)
                    {
                        card.setCard(_character._itemSlot5, BaseCard.CardType.Item_Character_Inventory);
                    }
                }
                else
                {
                    card.gameObject.SetActive(false);
                }

                equipCnt++;
            }
        }
    }

    public void SelectHonorVestiture(DesignOtherWorld.WorldID worldID)
    {
        PopupHonorVestiturePromotion popup = PopupManager.Instance.Show<PopupHonorVestiturePromotion>(PopupManager.PopupType.HonorVestiturePromotion, Define.PopupAnimation.Open, true);
        // Passes the index of the character last read by UpdateInfo together with the clicked
        // row's world.
        popup.InitPopup(_character._idx, worldID);
    }

    public override void Message(UIButton btn)
    {
        // Only the Close button is handled here; the rows handle their own clicks through Select.
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }
}
