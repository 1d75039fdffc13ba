/*
 * Builds item conditions from the investment entry selected by level in a union level design,
 * skipping ids or counts that are not positive, and refreshes the parent popup. level must select
 * an existing entry of _InvestList.
 */
using System.Collections.Generic;

public class CheckConsumeUnionLevelUp : CheckConsume
{
    public CheckConsumeUnionLevelUp()
    {
    }

    public void init(DesignUnionLevel designUnionLevel, int level, PopupBase parentPopup)
    {
        clear();

        ItemConditionData item = null;
        foreach (KeyValuePair<int, int> data in designUnionLevel._InvestList[level]._needItemList)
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
