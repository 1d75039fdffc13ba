/*
 * Builds the recruit cost conditions for a character at a given grade and refreshes the parent
 * popup. Only the item with id 1 is scaled, by a union-derived rate in parts of 10000.
 */
using System;
using System.Collections.Generic;

public class CheckConsumePub : CheckConsume
{
    public CheckConsumePub()
    {
    }

    public void init(DesignCharacter designCharacter, byte grade, PopupBase parentPopup)
    {
        clear();

        int CharacterRecruitCostRate = 10000;

        //유니온 계산
        CharacterRecruitCostRate = UnionManager.CalcUnionValue(10000, DesignUnionLevel.FunctionType.Pub_Cost);

        DesignCharacterRecruit designData = TableManager.Instance.GetCharacterRecruit(designCharacter._index, grade);
        // If the recruit row is missing, the popup is still refreshed, with no conditions.
        if (designData != null)
        {
            ItemConditionData item = null;
            foreach (KeyValuePair<int, int> data in designData._recruitItemList)
            {
                item = null;
                int needItemIndex = 0;
                int needItemCounnt = 0;

                needItemIndex = data.Key;
                needItemCounnt = data.Value;

                if (needItemIndex == 1 && CharacterRecruitCostRate < 10000)
                {
                    // Truncates toward zero: cost 1000 at rate 8500 becomes 850. Cost 1 at rate
                    // 5000 becomes 0, and the positive-count check below then drops it.
                    needItemCounnt = (int)Math.Truncate(needItemCounnt * ((double)CharacterRecruitCostRate / 10000));
                }
                
                if (needItemIndex > 0 && needItemCounnt > 0)
                {
                    item = new ItemConditionData();
                    item._designItem = TableManager.Instance.GetDesignItem(needItemIndex);
                    item._count = needItemCounnt;
                    _listItemCondition.Add(item);
                }
            }
        }

        updateItemCondition(parentPopup);
    }
}
