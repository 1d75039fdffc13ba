/*
 * Fills the inherited item-condition list with the items that baseItem's design data lists for
 * enchanting, then refreshes the parent popup through updateItemCondition. A null item still
 * refreshes the popup, with an empty list.
 */
using System.Collections.Generic;

public class CheckConsumeItemEnchant : CheckConsume
{
    public CheckConsumeItemEnchant()
    {
    }

    public void init(Item baseItem, PopupBase parentPopup)
    {
        clear();

        if (baseItem == null)
        {
            updateItemCondition(parentPopup);
            return;
        }

        DesignItem baseItemData = baseItem.getDesignData();

        ItemConditionData item = null;
        foreach (KeyValuePair<int, int> data in baseItemData._needOptionPlusItemList)
        {
            item = null;
            int needItemIndex = 0;
            int needItemCounnt = 0;

            needItemIndex = data.Key;
            needItemCounnt = data.Value;

            // Entries whose item id or count is not positive add no condition.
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
