/*
 * Describes one fragment stage of an event: its scenarios, stage type, tile and position, rewards,
 * monsters, skills, buffs with cost lists, stages it opens or hides, and start conditions.
 * GetFragmentEvent resolves its event by id through TableManager. SetConditionIcon turns
 * _startCondition into grid children the same way the dimension event does: clear, load two
 * prefabs, add one child per cost pair or id, then reposition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignFragment
{
	public enum StageType
	{
		None = 0,
		DefenseMonster,
		Max
	}

	public int _id;
	public int _eventID;
	public short _stage;
	public int _beforeScenario;
	public int _afterScenario;
	public StageType _stageType;
	public int _tileResourceID;
	public int _posX;
	public int _posY;
	public int _desc;
	public int _rewardType;
	public int _rewardValue;
	public int _winRewardType;
	public int _winRewardValue;

	public List<short> _openStage = new List<short>();
	public List<int> _monsterList = new List<int>();
	public List<int> _defenseSkillID = new List<int>();
	public List<int> _buffSkill = new List<int>();
	public List<int> _buffCostType = new List<int>();
	public List<int> _buffCostValue = new List<int>();
	public Dictionary<int, int> _winRewardCharacter = new Dictionary<int, int>();

	/// <summary>
	/// Uses the dimension event's condition types. A CostItem list is flat id/count pairs, and any
	/// other list holds one value per icon.
	/// </summary>
	public Dictionary<DesignDimensionEvent.StartConditionType, List<int>> _startCondition = new
		Dictionary<DesignDimensionEvent.StartConditionType, List<int>>();
	public List<short> _hiddenStage = new List<short>();

	/// <summary>
	/// Looks up the event for _eventID on every call instead of caching it.
	/// </summary>
	public DesignFragmentEvent GetFragmentEvent()
	{
		return TableManager.Instance.GetFragmentEvent(_eventID);
	}

	public void SetConditionIcon(UIGrid grid)
	{
		// Removes children left from a previous call before building new ones.
		Util.RemoveChild(grid.transform);

		var conditionIcon = ResManager.GetObject("Prefab/Object/", "Prefab_DimensionProhibitionIcon");
		var createCharacterCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCharacterCard");

		GameObject tempObj = null;
		DimensionStartCondition condition = null;

		foreach (KeyValuePair<DesignDimensionEvent.StartConditionType, List<int>> pair in _startCondition) {
			if (pair.Key == DesignDimensionEvent.StartConditionType.CostItem) {
				Dictionary<int, int> itemPair = new Dictionary<int, int>();
				// Reads two entries per step. For example, [7, 2] gives item 7 with count 2. The
				// list must have an even length, and a repeated item id makes Add throw.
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
				// Each id gets its own child. The four character and monster types get the
				// character card, and the rest get the generic icon.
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

		// Lays out all children at once after the loop has added them.
		grid.Reposition();
	}
}
