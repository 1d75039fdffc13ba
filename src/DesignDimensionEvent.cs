/*
 * Describes one dimension event: its type, needed item, date range, image and prefab names, and
 * its start conditions. GetNeedItem resolves _needItemType through TableManager on each call.
 * SetConditionIcon rebuilds a grid from _startCondition: it clears the grid, loads two prefabs,
 * adds one child per cost-item pair or per other id, and gives each child a
 * DimensionStartCondition before repositioning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignDimensionEvent
{
	public enum StartConditionType
	{
		Invalid = -1,
		None = 0,
		MonsterCount,
		FriendsCount,
		GradeProhibition,
		FightTypeProhibition,
		CharacterID,
		MonsterID,
		NeedCharacterID,
		NeedMonsterID,
		CostItem
	}

	public int _eventID;
	public EventType _eventType;
	public int _needItemType;
	public int _name;
	public DateTime _startDate;
	public DateTime _endDate;
	public string _folder;
	public string _atlas;
	public string _image;
	public string _iconFolder;
	public string _iconAtlas;
	public string _iconImage;
	public string _floorFolder;
	public string _floorAtlas;
	public string _floorImage;
    public string _topImage;
    public string _bottomImage;
	public string _entrancePrefabName;

	/// <summary>
	/// For CostItem the list is a flat run of item-id and count pairs. For every other type, each
	/// entry becomes its own icon.
	/// </summary>
	public Dictionary<StartConditionType, List<int>> _startCondition = new Dictionary<StartConditionType, List<int>>();

	public enum EventType
	{
		None = 0,
		Normal,
		Season,
		Event,
		FallenEvent,
		Max
	}

	public DesignItem GetNeedItem()
	{
		return TableManager.Instance.GetDesignItem(_needItemType);
	}

	public void SetConditionIcon(UIGrid grid)
	{
		// Clearing old children first keeps repeated calls from stacking icons on top of an
		// earlier set.
		Util.RemoveChild(grid.transform);

		// Both prefabs are loaded once and shared by every child created below.
		var conditionIcon = ResManager.GetObject("Prefab/Object/", "Prefab_DimensionProhibitionIcon");
		var createCharacterCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCharacterCard");

		GameObject tempObj = null;
		DimensionStartCondition condition = null;

		foreach (KeyValuePair<DesignDimensionEvent.StartConditionType, List<int>> pair in _startCondition) {
			if (pair.Key == DesignDimensionEvent.StartConditionType.CostItem) {
				Dictionary<int, int> itemPair = new Dictionary<int, int>();
				// Steps by two, so the list needs an even length. For example, [101, 3, 205, 1]
				// gives item 101 with count 3 and item 205 with count 1. A repeated item id makes
				// Dictionary.Add throw.
				for (int i = 0; i < pair.Value.Count; i += 2) {
					//한줄에 30개정도의 아이템 정보가 있고, 2개씩 한쌍이다.
					//[itemID, count]
					itemPair.Add(pair.Value[i], pair.Value[i + 1]);
				}

				foreach (KeyValuePair<int, int> data in itemPair) {
					tempObj = NGUITools.AddChild(grid.gameObject, conditionIcon);
					condition = tempObj.AddComponent<DimensionStartCondition>();
					condition.InitCondition(pair.Key, data.Key, data.Value);
				}
			} else {
				// The four character and monster id types use the character-card prefab. The
				// remaining types use the generic icon.
				foreach (int id in pair.Value) {
					//캐릭터와 몬스터는 전용 UI를 쓴다.
					if (pair.Key == DesignDimensionEvent.StartConditionType.CharacterID ||
						pair.Key == DesignDimensionEvent.StartConditionType.MonsterID ||
						pair.Key == DesignDimensionEvent.StartConditionType.NeedCharacterID ||
						pair.Key == DesignDimensionEvent.StartConditionType.NeedMonsterID) {
						tempObj = NGUITools.AddChild(grid.gameObject, createCharacterCard);
					} else {
						tempObj = NGUITools.AddChild(grid.gameObject, conditionIcon);
					}
					condition = tempObj.AddComponent<DimensionStartCondition>();
					condition.InitCondition(pair.Key, id);
				}
			}
		}

		// Runs once, after all children exist, so the grid lays them out together.
		grid.Reposition();
	}
}
