/*
 * Turns the need-item list of a random box event design into item conditions, dropping entries
 * whose id or count is not positive. It then refreshes the parent popup with the result.
 */
using System.Collections.Generic;

public class CheckConsumeRandomboxEvent : CheckConsume
{
    public CheckConsumeRandomboxEvent()
    {
    }

    public void init(DesignRandomboxEvent design, PopupBase parentPopup)
    {
        clear();

        ItemConditionData item = null;
        foreach (KeyValuePair<int, int> data in design._needItemList)
        {
            item = null;
            int needItemIndex = data.Key;
            int needItemCounnt = data.Value;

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
