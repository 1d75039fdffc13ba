/*
 * Cost panel for occupying an essence. The production design gives one item type and amount, which
 * becomes the only condition when both are positive; otherwise the parent object is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckConsumeEssenceOccupy : CheckConsume
{

    public CheckConsumeEssenceOccupy()
    {
	}

	public void init( PopupBase parentPopup, int essenceId )
	{
		clear();

		// The single pair is put into a dictionary so it passes through the same positive-value
		// filter as other panels.
		Dictionary<int, int> needItemDic = new Dictionary<int, int>();
		DesignEssenceProduction designData = TableManager.Instance.getEssenceProduction( essenceId );
		needItemDic.Add(designData._needItemType, designData._needItemValue);

	

		foreach(var item in needItemDic)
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

		// When the pair was filtered out, the parent object is deactivated.
		if( 1 > _listItemCondition.Count )
		{
			transform.parent.gameObject.SetActive( false );
		}
	}
}
