/*
 * Builds the cost panel for a camp level-up from the level's _needItemList. Entries with a
 * positive item id and amount become conditions, which updateItemCondition then draws.
 */
using UnityEngine;

public class CheckConsumeCampLevelUp : CheckConsume
{

	public void init( DesignWorldCampLevel.Level designUnionLevel, PopupBase parentPopup )
	{
		// Clears any earlier conditions before refilling.
		clear();
		
		foreach( var item in designUnionLevel._needItemList )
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
