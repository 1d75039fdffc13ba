/*
 * Holds one dimension stage row: level and next level, stage, scenario, reward pairs, monster and
 * skill id lists, and a reward-character map. Its event details are fetched by id, not stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class DesignDimension
{
	public int _id;
	public int _eventID;
	public byte _level;
	public byte _nextLevel;
	public short _stage;
	public int _scenario;
	public int _desc;
	public int _firstRewardType;
	public int _firstRewardValue;
	public int _rewardType;
	public int _rewardValue;
	public int _winRewardType;
	public int _winRewardValue;

	public List<int> _monsterList = new List<int>();
	public List<int> _defenseSkillID = new List<int>();
	public Dictionary<int, int> _winRewardCharacter = new Dictionary<int, int>();

	/// <summary>
	/// Looks up the event row for _eventID through the TableManager singleton on every call, so it
	/// always reflects the current table.
	/// </summary>
	public DesignDimensionEvent GetDimensionEvent()
	{
		return TableManager.Instance.GetDimensionEvent(_eventID);
	}

}
