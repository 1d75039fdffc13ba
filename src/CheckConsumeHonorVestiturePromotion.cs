/*
 * Cost panel for a vestiture promotion, built from six pairs of needed item types and values in
 * the design.
 */
using UnityEngine;

public class CheckConsumeHonorVestiturePromotion : CheckConsume
{
    public CheckConsumeHonorVestiturePromotion()
    {
	}

	public void init( DesignHonorVestiture designHonorVestiture, PopupBase parentPopup = null )
	{
		clear();

		// A null design returns right after clear without redrawing, so the slot cards keep
		// whatever they showed before.
		if( designHonorVestiture == null )
		{
			return;
		}

		ItemConditionData conditionData = null;
		int itemType = 0;
		int itemValue = 0;
		
		// Exactly six entries are read from each list; pairs with a zero type or value are
		// skipped.
		for( int i = 0; i < 6; i++ )
		{
			itemType = designHonorVestiture._needItemTypeList[ i ];
			itemValue = designHonorVestiture._needItemValueList[ i ];;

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
