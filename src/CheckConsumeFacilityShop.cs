/*
 * Builds the cost panel for buying a facility from its _buildItemPrice map. Entries with a
 * positive id and amount become conditions, which are then drawn.
 */
using UnityEngine;

public class CheckConsumeFacilityShop : CheckConsume
{

    public void init( DesignFacility designFacility, PopupBase parentPopup )
	{
		clear();

		foreach(var item in designFacility._buildItemPrice)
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
