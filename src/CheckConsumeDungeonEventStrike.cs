/*
 * Cost panel for a dungeon event strike. Each monster id contributes the first entry of its
 * _strikeItemList, and updateItemCondition merges repeats of the same item into one summed slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CheckConsumeDungeonEventStrike : CheckConsume
{

    public CheckConsumeDungeonEventStrike()
    {
	}
	
	public void init( List<int> monsterIdList, PopupBase parentPopup )
	{
		clear();
		
		foreach(int id in monsterIdList)
		{
			DesignMonster tempDesignMonster = TableManager.Instance.GetMonster(id);
			ItemConditionData conditionData = null;

			// Monster ids with no design entry are skipped.
			if( tempDesignMonster == null )
				continue;

			int designIdx = 0;
			int itemCount = 0;

			// Only the first entry of each monster's strike list is used.
			designIdx = tempDesignMonster._strikeItemList.First().Key;
			itemCount = tempDesignMonster._strikeItemList.First().Value;
			
			if( designIdx > 0 && itemCount > 0 )
			{
				conditionData = new ItemConditionData();
				conditionData._designItem = TableManager.Instance.GetDesignItem( designIdx );
				conditionData._count = itemCount;				
				_listItemCondition.Add( conditionData );
			}
		}
		
		updateItemCondition( parentPopup );
	}

}
