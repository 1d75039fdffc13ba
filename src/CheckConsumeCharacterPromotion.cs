/*
 * Cost panel for a character promotion. The promotion design holds six numbered item and count
 * pairs; each pair with a positive id and count becomes a condition, and the conditions are then
 * drawn.
 */
using UnityEngine;

public class CheckConsumeCharacterPromotion : CheckConsume
{

    public void init( DesignCharacterPromotion designPromotion, PopupBase parentPopup )
	{
		clear();

		// Maps i = 1 to 6 onto _item1/_itemCount1 through _item6/_itemCount6. A pair with a zero
		// id or count is left out, so fewer than six slots may be filled.
		for( int i=1; i<=6; i++ )
		{
			ItemConditionData conditionData = null;
			int designIdx = 0;
			int itemCount = 0;
			
			if( i == 1 )
			{
				designIdx = designPromotion._item1;
				itemCount = designPromotion._itemCount1;
			}
			else if( i == 2 )
			{
				designIdx = designPromotion._item2;
				itemCount = designPromotion._itemCount2;
			}
			else if( i == 3 )
			{
				designIdx = designPromotion._item3;
				itemCount = designPromotion._itemCount3;
			}
			else if( i == 4 )
			{
				designIdx = designPromotion._item4;
				itemCount = designPromotion._itemCount4;
			}
			else if( i == 5 )
			{
				designIdx = designPromotion._item5;
				itemCount = designPromotion._itemCount5;
			}
			else if( i == 6 )
			{
				designIdx = designPromotion._item6;
				itemCount = designPromotion._itemCount6;
			}
			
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
