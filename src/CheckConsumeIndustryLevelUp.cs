/*
 * Cost panel for an industry promotion. The needed items for the given level are looked up in the
 * design's _promotionItemList, and entries with positive values are drawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckConsumeIndustryLevelUp : CheckConsume
{
    public CheckConsumeIndustryLevelUp()
    {
	}

	public void init( DesignIndustryPromotion designIndustryPromotion, int level, PopupBase parentPopup )
	{
		clear();

		Dictionary<int, int> needItemList = null;

		bool find = designIndustryPromotion._promotionItemList.TryGetValue( level, out needItemList );

		// When the level has no entry, init returns without redrawing, so earlier slot cards stay
		// on screen.
		if( find == false )
		{
			return;
		}

		foreach(var item in needItemList)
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
