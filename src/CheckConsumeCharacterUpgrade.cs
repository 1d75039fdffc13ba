/*
 * Cost panel for upgrading a character. It holds a single gold condition (design item 1) whose
 * amount adds up industry-adjusted and union-bonus values of the upgrade price for each level
 * step.
 */
using UnityEngine;

public class CheckConsumeCharacterUpgrade : CheckConsume
{

    public void init( Character nextCharacter, PopupBase parentPopup, int upgradeCount )
	{
		clear();

		// The gold condition is always added, with a count of 0 when nextCharacter is null.
		ItemConditionData conditionData = new ItemConditionData();
		conditionData._designItem = TableManager.Instance.GetDesignItem( 1 );

		if( nextCharacter == null )
		{
			conditionData._count = 0;
		}
		else
		{
			conditionData._count = 0;
			DesignCharacter nextDesignCharacter = nextCharacter.getDesignData();

			int JobGrade = TableManager.Instance.GetDesignCharacterJob( nextDesignCharacter._job )._jobGrade;
			// For each of upgradeCount levels, starting at the character's current level, the
			// price for that job grade and level is run through CalcIndustryValue and
			// CalcUnionBonusValue, and both results are added. An upgradeCount of 0 leaves the
			// count at 0.
			for (int i = 0; i < upgradeCount; i++)
			{
				long indGold = Global.Instance.GetInventory().CalcIndustryValue(TableManager.Instance.GetUpgradePrice(JobGrade, nextCharacter.getLevel() + i), DesignIndustry.FunctionType.Character_Upgrade, 0);
				long unionGold = (long)UnionManager.CalcUnionBonusValue(TableManager.Instance.GetUpgradePrice(JobGrade, nextCharacter.getLevel() + i), DesignUnionLevel.FunctionType.Character_Upgrade, 0);
				
				conditionData._count += indGold + unionGold;
			}
		}

		_listItemCondition.Add( conditionData );

		updateItemCondition( parentPopup );
	}
}
