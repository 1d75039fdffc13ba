/*
 * Turns the change-item list of a town design row into item conditions, ignoring entries whose id
 * or count is not positive, and refreshes the parent popup. Earlier conditions are cleared first.
 */
using System.Collections.Generic;

public class CheckConsumeTownLevelUp : CheckConsume
{
    public CheckConsumeTownLevelUp()
    {
    }

    public void init(DesignTown designTown, PopupBase parentPopup)
    {
        clear();

        ItemConditionData item = null;
        foreach (KeyValuePair<int, int> data in designTown._needChangeItemList)
        {
            item = null;
            int needItemIndex = 0;
            int needItemCounnt = 0;

            needItemIndex = data.Key;
            needItemCounnt = data.Value;

            if (needItemIndex > 0 && needItemCounnt > 0)
            {
                item = new ItemConditionData();
                item._designItem = TableManager.Instance.GetDesignItem(needItemIndex);
                item._count = needItemCounnt;
                _listItemCondition.Add(item);
            }
        }

        updateItemCondition(parentPopup);
    }
}
