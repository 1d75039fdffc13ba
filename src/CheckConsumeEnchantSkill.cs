/*
 * Cost panel for enchanting a skill, built from the skill's parallel lists of needed item types
 * and values.
 */
using UnityEngine;

public class CheckConsumeEnchantSkill : CheckConsume
{

    public CheckConsumeEnchantSkill()
    {
	}

	public void init( DesignSkill designSkill, PopupBase parentPopup )
	{
		clear();
		
		if( designSkill != null )
		{
			// The type and value lists are read pairwise by index. A null designSkill leaves no
			// conditions, and the redraw then blanks every slot.
			for( int i=0; i<designSkill._needItemTypeList.Count; i++ )
			{
				ItemConditionData conditionData = null;
				int designIdx = designSkill._needItemTypeList[i];
				int itemCount = designSkill._needItemValueList[i];
				
				if( designIdx > 0 && itemCount > 0 )
				{
					conditionData = new ItemConditionData();
					conditionData._designItem = TableManager.Instance.GetDesignItem( designIdx );
					conditionData._count = itemCount;				
					_listItemCondition.Add( conditionData );
				}
			}
		}

		updateItemCondition( parentPopup );
	}
}
