/*
 * Builds the cost panel for upgrading a facility from the level design's _needItemList. Entries
 * with a positive item id and amount become conditions before the slots are drawn.
 */
using UnityEngine;

public class CheckConsumeFacilityUpgrade : CheckConsume
{
    public CheckConsumeFacilityUpgrade()
    {
	}

	public void init( DesignFacilityLevel designFacilityLevel, PopupBase parentPopup )
	{
		clear();
		
		foreach( var item in designFacilityLevel._needItemList )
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
