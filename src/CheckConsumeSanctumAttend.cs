/// <summary>
/// Handles a single-item attend cost. init registers one condition when both the item id and the
/// count are positive. check then tests gold, cash and each item slot against the player's holdings
/// for a given craft count.
/// </summary>
public class CheckConsumeSanctumAttend : CheckConsume
{
    public CheckConsumeSanctumAttend()
    {    
    }

    public void init(int itemId, long count, PopupBase parentPopup)
    {
        clear();

        if (itemId > 0 && count > 0)
        {
            ItemConditionData item = new ItemConditionData();
            item._designItem = TableManager.Instance.GetDesignItem(itemId);
            item._count = count;
            _listItemCondition.Add(item);
        }

        updateItemCondition(parentPopup);
    }

    public CheckConsume.eResult check(int craftCount)
    {
        // Gold is not multiplied by craftCount: a gold condition of 100 with craftCount 3 still
        // needs only 100 gold. A cash condition of 50 needs 150 across cash and event cash
        // combined.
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
            // Slots are passed 1-based to checkItemSlot. The first failing slot decides the
            // result, and any failure other than gold or cash is reported as an item shortage.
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
}
