/*
 * Builds the material conditions for raising an item to its next enchant level. The materials come
 * from the enchant table row for the item's design id at its current level plus one. Existing
 * conditions are cleared first, and a null item refreshes the popup with an empty list.
 */
using System.Collections.Generic;

public class CheckConsumeItemUpgrade : CheckConsume
{
    public CheckConsumeItemUpgrade()
    {
    }

    //! 아이템 강화 확인
    public void init(Item baseItem, PopupBase parentPopup)
    {
        clear();

        if (baseItem == null)
        {
            updateItemCondition(parentPopup);
            return;
        }

        byte maxEnchant = TableManager.Instance.GetMaxItemEnchantLevel(baseItem._designId);
        // At or above the maximum level (for example level 10 with a maximum of 10), and when the
        // next-level row is missing, the method returns without calling updateItemCondition, so
        // this call does not refresh the popup.
        if (baseItem._enchantLevel >= maxEnchant)
        {
            return;
        }

        DesignItemEnchant baseItemData = TableManager.Instance.GetItemEnchant(baseItem._designId, (byte)(baseItem._enchantLevel + 1));
        if (baseItemData == null)
        {
            return;
        }

        ItemConditionData item = null;
        foreach (KeyValuePair<int, int> data in baseItemData._needItemList)
        {
            item = null;
            int needItemIndex = 0;
            int needItemCounnt = 0;

            needItemIndex = data.Key;
            needItemCounnt = data.Value;

            // Entries whose item id or count is not positive are skipped.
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
