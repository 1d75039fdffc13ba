/*
 * Works out what a trade center production consumes and tracks which of those items need the
 * player to pick a specific piece. init builds conditions from the production row and adjusts the
 * gold entry with industry and union bonuses. Each countItemSlot call queues the slot's item id
 * when its total count differs from the count that excludes enchanted or magic copies.
 * isEquipChoicePopup reports whether any ids are queued, and SelectEquip works through them. The
 * overridden clear empties the conditions and all three selection lists, so each init starts a new
 * selection.
 */
using System.Collections.Generic;

public class CheckConsumeTradeCenter : CheckConsume
{
    /// <summary>
    /// Item ids still waiting for a choice. Each countItemSlot call that finds a difference adds an
    /// entry, so counting the same slot twice queues its id twice.
    /// </summary>
    List<int> _selectEquipList = new List<int>();
    /// <summary>
    /// Together with the idx list below, forms parallel lists: the nth entries of both describe the
    /// nth chosen piece.
    /// </summary>
    List<int> _selectEquipResultIdList = new List<int>();
    List<long> _selectEquipResultIdxList = new List<long>();

    public CheckConsumeTradeCenter()
    {
    }

    public void init(DesignProduction designProduction, PopupBase parentPopup, int worldId)
    {
        clear();

        foreach (var data in designProduction._needItemList)
        {
            int needitemIndex = data.Key;
            int needItemCount = data.Value;
            if (needitemIndex <= 0 || needItemCount <= 0)
                continue;

            ItemConditionData condition = new ItemConditionData();
            condition._designItem = TableManager.Instance.GetDesignItem(needitemIndex);

            // For item id 1, the count first goes through industry scaling, then gains a union
            // bonus computed from the unscaled table value. For example, table 1000 scaled to 1100
            // plus a bonus of 50 gives 1150.
            if (data.Key == 1)
            {
                needItemCount = Global.Instance.GetInventory().CalcIndustryValue(needItemCount, DesignIndustry.FunctionType.TradeCenter_SaleGold);
                needItemCount += (int)UnionManager.CalcUnionBonusValue(data.Value, DesignUnionLevel.FunctionType.TradeCenter_SaleGold, worldId);
            }

            condition._count = needItemCount;
            _listItemCondition.Add(condition);
        }

        updateItemCondition(parentPopup);
    }

    protected override void clear()
    {
        base.clear();

        _selectEquipList.Clear();
        _selectEquipResultIdList.Clear();
        _selectEquipResultIdxList.Clear();
    }

    public CheckConsume.eResult check(int craftCount)
    {
        // Cash is multiplied by craftCount but gold is not. Any failing item slot other than gold
        // or cash is reported as an item shortage.
        if (0 < _goldCondition && Global.Instance._GameData._gold < _goldCondition)
        {
            return eResult.result_require_Gold;
        }

        if (0 < _cashCondition && Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < (_cashCondition * craftCount))
        {
            return eResult.result_require_Cash;
        }

        if (_listItemCondition.Count > 0)
        {
            for (int index = 1; index <= _listItemCondition.Count; ++index)
            {
                eResult result = checkItemSlot(index, craftCount);

                if (result == eResult.result_require_Gold || result == eResult.result_require_Cash)
                {
                    return result;
                }

                if (result != eResult.result_Completed)
                {
                    return eResult.result_require_Item;
                }
            }
        }

        return eResult.result_Completed;
    }

    //! 장비 속성 강화 여부
    public override bool checkEquipAttributeState(Item itemData)
    {
        // Returns false for every item, replacing the base class behavior for this consumer.
        return false;
    }

    //! 소비하는 아이템 갯수
    public override long countItemSlot(int slot)
    {
        // Slots are 1-based, and slots below 1 give 0. The returned total includes enchanted or
        // magic copies.
        if (slot < 1)
            return 0;

        ItemConditionData itemConditionData = _listItemCondition[slot - 1];
        long totalCountItemId = Global.Instance.GetInventory().GetItemCount(itemConditionData._designItem._index);
        long totalCountItemIdNotEnchantMagic = Global.Instance.GetInventory().GetItemCountNotEnchantMagic(itemConditionData._designItem._index);

        if (totalCountItemId != totalCountItemIdNotEnchantMagic)
        {
            _selectEquipList.Add(itemConditionData._designItem._index);
        }

        return totalCountItemId;
    }

    public bool isEquipChoicePopup()
    {
        return _selectEquipList.Count > 0;
    }

    public void SelectEquip(int itemId, long itemIdx)
    {
        // Records the chosen id and idx, then removes the first queued entry with that id, so each
        // choice answers one queued slot.
        _selectEquipResultIdList.Add(itemId);
        _selectEquipResultIdxList.Add(itemIdx);

        int removeIndex = _selectEquipList.FindIndex(data => data.Equals(itemId));
        _selectEquipList.RemoveAt(removeIndex);
    }

    /// <summary>
    /// This getter and the two below return the live lists, so callers that modify them change this
    /// object's selection state.
    /// </summary>
    public List<int> GetSelectEquipList()
    {
        return _selectEquipList;
    }

    public List<int> GetSelectEquipResultIdList()
    {
        return _selectEquipResultIdList;
    }

    public List<long> GetSelectEquipResultIdxList()
    {
        return _selectEquipResultIdxList;
    }
}
