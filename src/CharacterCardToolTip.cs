/*
 * Fills a character card's tooltip with the character's name, grade, job, three job-dependent
 * stats, equipment slots and skill slots, and routes its buttons to popups. show() loads the
 * tooltip prefab and creates the item tooltip the first time it runs, and updateInfo() relies on
 * both. updateInfo() builds five item cards and five skill cards on its first call, then reuses
 * them and fills them through setEquipSlot and setSkillSlot. Buttons and actions are limited when
 * the character's _friendsUserId is 1 or more. Only those below 1 get the equip message, the
 * enchant delegate on skill cards and the visible "Button" node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterCardToolTip : BaseCardToolTip
{
    /// <summary>
    /// Assigned in updateInfo and cleared there. SkillSlot writes the selected skill's description
    /// into it, so SkillSlot must not run before updateInfo.
    /// </summary>
    UILabel _skillDesc;

    /// <summary>
    /// Created alongside the prefab in show() and handed to every item card in setEquipSlot. It
    /// stays null until show() has loaded the prefab.
    /// </summary>
    ItemCardToolTip _itemToolTip;
    /// <summary>
    /// Holds five item cards after the first updateInfo. Index 0 to 4 maps to item slots 1 to 5 of
    /// the shown character.
    /// </summary>
    List<ItemCard> _equipList;

    /// <summary>
    /// Holds five skill cards after the first updateInfo. Index 0 holds skill slot 1, because
    /// setSkillSlot counts from 1.
    /// </summary>
    List<SkillCard> _skillList;

    public CharacterCardToolTip()
    {
        // Both lists start empty, so the Count < 1 checks in updateInfo build the cards on the
        // first fill only.
        _equipList = new List<ItemCard>();
        _skillList = new List<SkillCard>();
    }

    public override void show()
    {
        _durationTime = 0.1f;

        // The prefab check also guards creation of the item tooltip, so only one ItemCardToolTip
        // component is added however often show() is called.
        if (_toolTipPrefab == null)
        {
            _toolTipPrefab = ResManager.GetObject("Prefab/", "Prefab_CharacterToolTip");

            _itemToolTip = this.gameObject.AddComponent<ItemCardToolTip>();
        }

        base.show();
    }

    public override void updateInfo()
    {
        // Each early return leaves the tooltip's labels and slots exactly as the previous
        // character left them.
        if (_cardData == null)
            return;

        if (_cardData._data as Character == null)
            return;

        Character character = _cardData._data as Character;
        DesignCharacter designCharacter = character.getDesignData();
        if (designCharacter == null)
            return;
        DesignCharacterJob designJob = TableManager.Instance.GetDesignCharacterJob(designCharacter._job);
        DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade(character._grade);
        // designCharacter is checked before the job lookup above; this check covers the job and
        // grade.
        if (designCharacter == null || designJob == null || designGrade == null)
            return;

        // Every label below is found by path under "Info". A renamed node in the prefab makes Find
        // return null, and the GetComponent call that follows then throws.
        Transform tooltipTop = _toolTipObj.transform.Find("Info").Find("TopLabel");
        Transform tooltipStat = _toolTipObj.transform.Find("Info").Find("Stat");

        UILabel Name = tooltipTop.Find("Name").GetComponent<UILabel>();
        UILabel Grade = tooltipTop.Find("Grade").GetComponent<UILabel>();
        UILabel Job = tooltipTop.Find("Job").GetComponent<UILabel>();

        Name.text = string.Format("LV.{0} {1}", character._level, TableManager.String(designCharacter._name));
        Grade.text = string.Format("{0}", TableManager.String(designGrade._name));
        Job.text = string.Format("{0}", TableManager.String(designJob._name));

        UILabel StatName = null;
        UILabel BaseStat = null;
        UILabel PlusStat = null;

        // 첫번째 인포메이션
        StatName = tooltipStat.Find("StatName1").GetComponent<UILabel>();
        StatName.gameObject.SetActive(true);
        BaseStat = StatName.transform.Find("Stat1").GetComponent<UILabel>();
        PlusStat = StatName.transform.Find("PlusStat1").GetComponent<UILabel>();

        if (designJob._type == 1)  // 전사
        {
            StatName.text = TableManager.String(25004);
            BaseStat.text = string.Format("{0:N0}", character.getHpBase());
            // The bonus is total minus base and is shown only when positive. For example, an HP of
            // 1200 on a base of 1000 shows "+ 200". An equal or lower total hides the plus label.
            int plus = character.getHp() - character.getHpBase();
            if (0 < plus)
            {
                PlusStat.text = string.Format("+ {0:N0}", plus);
                PlusStat.gameObject.SetActive(true);
            }
            else
            {
                PlusStat.gameObject.SetActive(false);
            }
        }
        else if (designJob._type == 2)  // 모험가
        {
            StatName.text = TableManager.String(25008);
            BaseStat.text = string.Format("{0:N0}", character.getMobilityBase());
            int plus = character.getMobility() - character.getMobilityBase();
            if (0 < plus)
            {
                PlusStat.text = string.Format("+ {0:N0}", plus);
                PlusStat.gameObject.SetActive(true);
            }
            else
            {
                PlusStat.gameObject.SetActive(false);
            }
        }
        else if (designJob._type == 3)  // 농부
        {
            StatName.text = TableManager.String(25011);
            BaseStat.text = string.Format("{0:N0}", character.getProduceBase());
            int plus = character.getProduce() - character.getProduceBase();
            if (0 < plus)
            {
                PlusStat.text = string.Format("+ {0:N0}", plus);
                PlusStat.gameObject.SetActive(true);
            }
            else
            {
                PlusStat.gameObject.SetActive(false);
            }
        }

        // 두번째 인포메이션
        StatName = tooltipStat.Find("StatName2").GetComponent<UILabel>();
        StatName.gameObject.SetActive(true);
        BaseStat = StatName.transform.Find("Stat2").GetComponent<UILabel>();
        PlusStat = StatName.transform.Find("PlusStat2").GetComponent<UILabel>();

        if (designJob._type == 1)  // 전사
        {
            // Only in this row does the label also depend on the character's attack type: type 1
            // selects one string, and any other value selects the other.
            if (designCharacter._attackType == 1)
                StatName.text = TableManager.String(25005);
            else
                StatName.text = TableManager.String(25006);

            BaseStat.text = string.Format("{0:N0}", character.getAttackBase());
            int plus = character.getAttack() - character.getAttackBase();
            if (0 < plus)
            {
                PlusStat.text = string.Format("+ {0:N0}", plus);
                PlusStat.gameObject.SetActive(true);
            }
            else
            {
                PlusStat.gameObject.SetActive(false);
            }
        }
        else if (designJob._type == 2)  // 모험가
        {
            StatName.text = TableManager.String(25009);
            BaseStat.text = string.Format("{0:N0}", character.getLuckyBase());
            int plus = character.getLucky() - character.getLuckyBase();
            if (0 < plus)
            {
                PlusStat.text = string.Format("+ {0:N0}", plus);
                PlusStat.gameObject.SetActive(true);
            }
            else
            {
                PlusStat.gameObject.SetActive(false);
            }
        }
        else if (designJob._type == 3)  // 농부
        {
            StatName.text = TableManager.String(25012);
            BaseStat.text = string.Format("{0:N0}", character.getExcavateBase());
            int plus = character.getExcavate() - character.getExcavateBase();
            if (0 < plus)
            {
                PlusStat.text = string.Format("+ {0:N0}", plus);
                PlusStat.gameObject.SetActive(true);
            }
            else
            {
                PlusStat.gameObject.SetActive(false);
            }
        }

        // 세번째 인포메이션
        StatName = tooltipStat.Find("StatName3").GetComponent<UILabel>();
        StatName.gameObject.SetActive(true);
        BaseStat = StatName.transform.Find("Stat3").GetComponent<UILabel>();
        PlusStat = StatName.transform.Find("PlusStat3").GetComponent<UILabel>();

        if (designJob._type == 1)  // 전사
        {
            StatName.text = TableManager.String(25007);
            BaseStat.text = string.Format("{0:N0}", character.getDefenseBase());
            int plus = character.getDefense() - character.getDefenseBase();
            if (0 < plus)
            {
                PlusStat.text = string.Format("+ {0:N0}", plus);
                PlusStat.gameObject.SetActive(true);
            }
            else
            {
                PlusStat.gameObject.SetActive(false);
            }
        }
        else if (designJob._type == 2)  // 모험가
        {
            StatName.text = TableManager.String(25010);
            BaseStat.text = string.Format("{0:N0}", character.getSearchBase());
            int plus = character.getSearch() - character.getSearchBase();
            if (0 < plus)
            {
                PlusStat.text = string.Format("+ {0:N0}", plus);
                PlusStat.gameObject.SetActive(true);
            }
            else
            {
                PlusStat.gameObject.SetActive(false);
            }
        }
        else if (designJob._type == 3)  // 농부
        {
            StatName.text = TableManager.String(25013);
            BaseStat.text = string.Format("{0:N0}", character.getTransportBase());
            int plus = character.getTransport() - character.getTransportBase();
            if (0 < plus)
            {
                PlusStat.text = string.Format("+ {0:N0}", plus);
                PlusStat.gameObject.SetActive(true);
            }
            else
            {
                PlusStat.gameObject.SetActive(false);
            }
        }

        // 아이템&스킬 셋팅
        UIGrid equip = _toolTipObj.transform.Find("Info").Find("Item").Find("Grid").GetComponent<UIGrid>();
        UIGrid enchant = _toolTipObj.transform.Find("Info").Find("Skill").Find("Grid").GetComponent<UIGrid>();
        _skillDesc = _toolTipObj.transform.Find("Info").Find("Skill").Find("SkillDesc").GetComponent<UILabel>();
        _skillDesc.text = string.Empty;

        // Five is the fixed card count. setEquipSlot later hides the cards beyond the character's
        // item-slot limit rather than creating fewer.
        if (_equipList.Count < 1)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject btn = NGUITools.AddChild(equip.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
                btn.name = string.Format("itemCard{0}", i + 1);

                ItemCard card = btn.GetComponent<ItemCard>();
                _equipList.Add(card);
            }
        }

        if (_skillList.Count < 1)
        {
            for (int i = 0; i < 5; i++)
            {
                // The cards are named skillCard1 to skillCard5. Each one hangs under the enchant
                // grid that later gets the "SkillSlot" message.
                GameObject btn = NGUITools.AddChild(enchant.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
                btn.name = string.Format("skillCard{0}", i + 1);

                SkillCard card = btn.GetComponent<SkillCard>();
                // The skill delegate is bound here when the card lists are built, and set again
                // for each character when the cards are reused.
                if ((_cardData._data as Character)._friendsUserId < 1)
                {
                    card._cardValidDelegate = new BaseCard.CardValidDelegate(OnSkillEnchant);
                }
                _skillList.Add(card);
            }
        }
        else
        {
            // On reuse, every card is deselected first. The delegate is then reassigned for the
            // current character, and set to null when _friendsUserId is 1 or more, so one
            // character's binding doesn't carry over to the next.
            foreach (SkillCard card in _skillList)
            {
                card.Select(false);
                card._cardValidDelegate = ((_cardData._data as Character)._friendsUserId < 1) ? new BaseCard.CardValidDelegate(OnSkillEnchant) : null;
            }
        }

        // Reposition runs after any new children are added, so the grids lay out the freshly
        // created cards.
        equip.Reposition();
        enchant.Reposition();

        // The equipment fill runs before the skill fill. setSkillSlot ends by selecting the first
        // skill card, which writes _skillDesc.
        setEquipSlot(character);
        setSkillSlot(character);

        if ((_cardData._data as Character)._friendsUserId < 1)
        {
            // The equip message is bound only when _friendsUserId is below 1, while the skill-slot
            // message below is bound for every character.
            SceneDirector.BuildButtonMessage(equip.gameObject, this, "OnItemEquip");
        }
        SceneDirector.BuildButtonMessage(enchant.gameObject, this, "SkillSlot");

        _toolTipObj.transform.Find("Info").Find("Button").gameObject.SetActive((_cardData._data as Character)._friendsUserId < 1);
 
        // 아이템 툴팁 등을 나와 동일하게
        _itemToolTip._panelDepth += _panelDepth + 10;

        base.updateInfo();
    }

    // 스킬 슬롯 셋팅
    void setSkillSlot(Character data)
    {
        // Walks the five skill cards with a 1-based slot number and asks the character for the
        // skill in that slot. An empty slot gets a null card. A filled slot beyond
        // getMaxSkillSlot() is marked prohibited. For example, with a max of 3, skills in slots 4
        // and 5 are still shown but prohibited.
        if (data != null)
        {
            int count = 1;
            foreach (SkillCard card in _skillList)
            {
                card.gameObject.SetActive(true);

                DesignSkill skill = null;
                skill = data.getDesignSkill(count, false);
                if (skill != null)
                {
                    card.setCard(skill, BaseCard.CardType.Skill_CharacterInfo, false);

                    int max = data.getMaxSkillSlot();

                    if (count > max)
                    {
                        card.setProhibition(true, -1);
                    }
                }
                else
                {
                    card.setCard(null, BaseCard.CardType.Skill_CharacterInfo, false);
                }

                count = count + 1;
            }

            // Selects the first card as the default. If slot 1 has no skill, SkillSlot does
            // nothing, and the description stays as cleared in updateInfo.
            SkillSlot(_skillList[0].GetComponent<UIButton>());
        }
    }

    // 장비 슬롯 셋팅
    void setEquipSlot(Character data)
    {
        // The null branch clears all five cards without hiding them. updateInfo never reaches it,
        // because it returns earlier when there is no character.
        if (data == null)
        {
            foreach (ItemCard card in _equipList)
            {
                card.setCard(null, BaseCard.CardType.Item_Character_Inventory_ToolTip, false, _itemToolTip);
            }
        }
        else
        {
            // Cards with an index below getMaxItemSlot() are shown and filled from the matching
            // _itemSlotN field, and the rest are hidden. With a max of 3, cards 0 to 2 show slots
            // 1 to 3, and cards 3 and 4 are deactivated.
            int max = data.getMaxItemSlot();
            int count = 0;

            foreach (ItemCard card in _equipList)
            {
                if (count < max)
                {
                    card.gameObject.SetActive(true);

                    if (count == 0)
                    {
                        card.setCard(data._itemSlot1, BaseCard.CardType.Item_Character_Inventory_ToolTip, false, _itemToolTip);
                    }
                    else if (count == 1)
                    {
                        card.setCard(data._itemSlot2, BaseCard.CardType.Item_Character_Inventory_ToolTip, false, _itemToolTip);
                    }
                    else if (count == 2)
                    {
                        card.setCard(data._itemSlot3, BaseCard.CardType.Item_Character_Inventory_ToolTip, false, _itemToolTip);
                    }
                    else if (count == 3)
                    {
                        card.setCard(data._itemSlot4, BaseCard.CardType.Item_Character_Inventory_ToolTip, false, _itemToolTip);
                    }
                    else if (count == 4)
                    {
                        card.setCard(data._itemSlot5, BaseCard.CardType.Item_Character_Inventory_ToolTip, false, _itemToolTip);
                    }
                }
                else
                {
                    card.gameObject.SetActive(false);
                }

                count = count + 1;
            }
        }
    }

    // 스킬 슬롯 선택 및 셋팅
    void SkillSlot(UIButton btn)
    {
        // Acts only for a card that holds a design skill. Clicking an empty slot changes neither
        // the selection nor the description.
        SkillCard card = btn.gameObject.GetComponent<SkillCard>();

        if (card != null && card._designSkill != null)
        {
            foreach (SkillCard _card in _skillList)
            {
                // Exactly one card, the clicked one, ends up selected, and all the others are
                // deselected.
                _card.Select((card == _card) ? true : false);
            }

            _skillDesc.text = card._designSkill.FunctionDescription();
        }
    }

    // 전직 및 승급버튼
    public override void Message(UIButton btn)
    {
        // Dispatches on the clicked button's GameObject name. A name that matches no branch is
        // ignored.
        Character data = _cardData._data as Character;

        if (data == null)
            return;

        if (btn.gameObject.name.Equals("HonorVestiture"))
        {
            PopupHonorVestiture popup = PopupManager.Instance.Show<PopupHonorVestiture>(
                PopupManager.PopupType.HonorVestiture, Define.PopupAnimation.Open, true);

            popup.InitPopup(data._idx);
        }
        else if (btn.gameObject.name.Equals("Promotion"))
        {
            // When no next grade exists, a message box is shown and no popup opens. The upgrade
            // branch applies the same check with isNextLevel.
            if (data.isNextGrade() == false)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53533), null, Define.PopupAnimation.Open);
                return;
            }

            PopupCharacterPromotion popup = PopupManager.Instance.Show<PopupCharacterPromotion>(
                PopupManager.PopupType.CharacterPromotion, Define.PopupAnimation.Open, true);

            popup.InitPopup(data, data.getNextGradeCharacter());
        }
        else if (btn.gameObject.name.Equals("Upgrade"))
        {
            if (data.isNextLevel() == false)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53532), null, Define.PopupAnimation.Open);
                return;
            }

            PopupCharacterUpgrade popup = PopupManager.Instance.Show<PopupCharacterUpgrade>(
                PopupManager.PopupType.CharacterUpgrade, Define.PopupAnimation.Open, true);

            popup.InitPopup(data);
        }
        else if (btn.gameObject.name.Equals("On") && btn.transform.parent.name.Equals("StatDetail"))
        {
            // The stat tooltip is created once on this GameObject and reused afterwards. Its depth
            // offset is added only when it is first created.
            BattleStatToolTip statToolTip = this.gameObject.GetComponent<BattleStatToolTip>();

            if (statToolTip == null)
            {
                statToolTip = this.gameObject.AddComponent<BattleStatToolTip>();
                statToolTip._panelDepth += _panelDepth + 2;
            }

            statToolTip.show(_cardData._data as Character);
        }
    }

    // 아이템 장착 버튼
    public void OnItemEquip(UIButton btn)
    {
        // 팝업
        Character data = _cardData._data as Character;

        // Reached through the equip grid's button message, which updateInfo binds only when
        // _friendsUserId is below 1.
        if (data == null)
            return;
       
        PopupItemEquip popup = PopupManager.Instance.Show<PopupItemEquip>(
            PopupManager.PopupType.ItemEquip, Define.PopupAnimation.Open, true);

        popup.InitPopup(data);
    }

    // 스킬 연성 버튼
    public void OnSkillEnchant()
    {
        // Invoked through the skill cards' _cardValidDelegate, which updateInfo assigns only when
        // _friendsUserId is below 1.
        Character data = _cardData._data as Character;

        if (data == null)
            return;

        PopupEnchantSkill popup = PopupManager.Instance.Show<PopupEnchantSkill>(
            PopupManager.PopupType.EnchantSkill, Define.PopupAnimation.Open, true);

        popup.InitPopup(data);
    }

    // 아이템 툴팁이 활성화 상태면 True
    public bool IsItemToolTip()
    {
        // Returns false before show() has created the item tooltip, and otherwise returns that
        // tooltip's own _isActive flag.
        if (_itemToolTip == null)
            return false;

        return _itemToolTip._isActive;
    }
}
