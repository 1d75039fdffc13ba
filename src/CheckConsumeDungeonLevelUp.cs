/*
 * Builds the cost panel for a dungeon level-up from the extension design's _needItemList. Entries
 * with a positive id and amount become conditions, which are then drawn.
 */
using UnityEngine;

public class CheckConsumeDungeonLevelUp : CheckConsume
{

	public void init( DesignDungeonExtend designDungeonExtend, PopupBase parentPopup )
	{
		clear();
		
		foreach( var item in designDungeonExtend._needItemList )
		{
			ItemConditionData conditionData = null;
			int itemType = 0;
			int itemValue = 0;
			
			itemType = item.Key;
			itemValue = item.Value;
			
			if( itemType > 0 && itemValue > 0 )
			{
				conditionData = new ItemConditionData();
				conditionData._designItem = TableManager.Instance.GetDesignItem( itemType );
				conditionData._count = itemValue;
				_listItemCondition.Add( conditionData );
			}
		}
		
		updateItemCondition( parentPopup );
	}
}
