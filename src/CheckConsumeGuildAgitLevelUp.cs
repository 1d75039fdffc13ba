/*
 * Builds the cost panel for a guild agit level-up from the town design's _needChangeItemList. Only
 * entries with a positive id and amount become conditions, which are then drawn.
 */
using UnityEngine;

public class CheckConsumeGuildAgitLevelUp : CheckConsume
{

    public CheckConsumeGuildAgitLevelUp()
    {
	}

	public void init( DesignTown designTown, PopupBase parentPopup )
	{
		clear();
		
		foreach( var item in designTown._needChangeItemList )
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
