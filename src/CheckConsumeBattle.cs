/*
 * Cost panel for starting a battle. init chooses an item list by battle type, turns positive
 * entries into conditions, draws them, and hides the parent object when nothing is needed.
 * Occupying a dungeon uses the dungeon found in the world, with costs scaled through
 * CalcIndustryValue. Catching a boss monster costs the world's field-boss battle money under item
 * 1, and opening a region uses the world design's list. getGoldCondition totals the gold required.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CheckConsumeBattle : CheckConsume
{

    public CheckConsumeBattle()
    {
	}

	public void init( Battle.BattleType battleType, int worldID, int monsterId, PopupBase parentPopup )
	{
		clear();

		// Starts empty, so battle types without a list still reach the loop and end with the panel
		// hidden.
		Dictionary<int, int> needItemList = new Dictionary<int, int>();
		DesignDungeon additionalWorldData = null;
		if( battleType == Battle.BattleType.Battle_Occupy_Dungeon )
		{
			World world = Global.Instance._GameData._inventory.GetWorld( worldID );
			if( world != null )
			{
				additionalWorldData = TableManager.Instance.GetDungeon( world._findDungeonId );
			}
			
			if( additionalWorldData != null )
			{
				needItemList = additionalWorldData._needFightItemList;
			}
		}
		else if( battleType == Battle.BattleType.Battle_Catch_Monster )
		{
			World world = Global.Instance._GameData._inventory.GetWorld(worldID);

			if(world != null)
			{
				DesignMonster designMonster = TableManager.Instance.GetMonster(monsterId);

				if(designMonster._isBoss != 0)
				{
					int battleMoney = world.GetFieldBossBattleMoney();

					if(battleMoney > 0)
					{
						// Boss money is stored under item id 1, which checkItemSlot compares
						// against gold.
						needItemList.Add( 1, battleMoney);
					}
				}
			}
		}
		else if( battleType == Battle.BattleType.Battle_Open_Region )
		{
			DesignWorld designWorld = TableManager.Instance.GetWorld( worldID );
			if( designWorld != null )
			{
				needItemList = designWorld._needFightItemList;
			}
		}
		else if (battleType == Battle.BattleType.Battle_NewBossMonster)
		{
			//No need to display anything
		}

		foreach(var item in needItemList)
		{
			ItemConditionData conditionData = null;
			int itemType = 0;
			int itemValue = 0;
			
			itemType = item.Key;
			itemValue = item.Value;
			
			// Entries whose id or amount is not positive are skipped.
			if( itemType > 0 && itemValue > 0 )
			{
				conditionData = new ItemConditionData();
				conditionData._designItem = TableManager.Instance.GetDesignItem( itemType );

				if( battleType == Battle.BattleType.Battle_Occupy_Dungeon )
				{
					// Dungeon costs go through CalcIndustryValue with the dungeon grade, or grade
					// 1 when no dungeon data was found.
					conditionData._count = Global.Instance.GetInventory().CalcIndustryValue(itemValue, DesignIndustry.FunctionType.Dungeon_Cost, additionalWorldData != null ? additionalWorldData._dungeonGrade : 1);
				}
				else
				{
					conditionData._count = itemValue;
				}

				_listItemCondition.Add( conditionData );
			}
		}

		updateItemCondition( parentPopup );

		// With no conditions, the whole parent object is deactivated.
		if( 1 > _listItemCondition.Count )
		{
			transform.parent.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Adds every condition with design index 1 plus _goldCondition; for example, conditions of 500
	/// and 200 with _goldCondition at 0 give 700.
	/// </summary>
	public long getGoldCondition()
	{
		long goldAmount = 0L;

		foreach(ItemConditionData tempData in _listItemCondition )
		{
			if( tempData._designItem._index == 1 )
			{
				goldAmount += tempData._count;
			}
		}

		goldAmount += _goldCondition;

		return goldAmount;
	}
}
