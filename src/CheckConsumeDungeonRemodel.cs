/*
 * Builds the cost panel for remodeling a dungeon from _needRemodelingItemList. Only entries with a
 * positive item id and amount become conditions before the slots are drawn.
 */
using UnityEngine;

public class CheckConsumeDungeonRemodel : CheckConsume
{

    public CheckConsumeDungeonRemodel()
    {
	}

	public void init( DesignDungeon designDungeon, PopupBase parentPopup )
	{
		clear();
		
		foreach( var item in designDungeon._needRemodelingItemList )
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
