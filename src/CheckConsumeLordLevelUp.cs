/*
 * Turns the item list of a lord level row into item conditions, skipping entries whose id or count
 * is not positive, and refreshes the parent popup. designLordLevel must be non-null, because its
 * list is read directly.
 */
using System.Collections.Generic;

public class CheckConsumeLordLevelUp : CheckConsume
{
    public CheckConsumeLordLevelUp()
    {
    }

    public void init(DesignLordLevel.LordData designLordLevel, PopupBase parentPopup)
    {
        clear();

        ItemConditionData item = null;
        foreach (KeyValuePair<int, int> data in designLordLevel._needItemList)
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
