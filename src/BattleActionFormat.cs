using System.Collections.Generic;

/// <summary>
/// One record of a battle: Battle fills _listData with these while it simulates, and BattleScene
/// plays them back by time (move, attack, buff/debuff).
/// </summary>
[System.Serializable]
public class BattleActionFormat
{
	/// <summary>
	/// Record kind. STATE records are the buff/debuff ones, so the scene reads them as ACTION_BUFF_DEBUFF.
	/// </summary>
	public enum ACTION_TYPE_1
	{
		ACTION_TYPE_1_NONE = 0,
		ACTION_TYPE_1_MOVE = 1,
		ACTION_TYPE_1_ATTACK = 2,
		ACTION_TYPE_1_STATE = 3,
		ACTION_TYPE_1_ACTION_BUFF_DEBUFF = ACTION_TYPE_1_STATE,
		ACTION_TYPE_1_SIZE,
	}

	/// <summary>
	/// Move kind. A move is recorded when it stops (HOLD, with its start and end time), so the scene
	/// plays HOLD records as the end of a walk (BACK); GO starts it (START).
	/// </summary>
	public enum ACTION_TYPE_1_MOVE_TYPE_2
	{
		NONE = 0,
		ACTION_TYPE_1_MOVE_TYPE_2_GO = 1,
		ACTION_TYPE_1_MOVE_TYPE_2_START = ACTION_TYPE_1_MOVE_TYPE_2_GO,
		ACTION_TYPE_1_MOVE_TYPE_2_HOLD = 2,
		ACTION_TYPE_1_MOVE_TYPE_2_BACK = ACTION_TYPE_1_MOVE_TYPE_2_HOLD,
		ACTION_TYPE_1_MOVE_TYPE_2_JUMP = 3,
	}

	/// <summary>
	/// Attack kind: 1 normal attack, 2 skill (induced), 3 heal over time, 4 damage over time, 5 reflected.
	/// </summary>
	public enum ACTION_TYPE_1_ATTACK_TYPE_2
	{
		ACTION_TYPE_1_ATTACK_TYPE_2_ATTACK = 1,
		ACTION_TYPE_1_ATTACK_TYPE_2_NORMAL = ACTION_TYPE_1_ATTACK_TYPE_2_ATTACK,
		ACTION_TYPE_1_ATTACK_TYPE_2_SKILL = 2,
		ACTION_TYPE_1_ATTACK_TYPE_2_BUFF = 3,
		ACTION_TYPE_1_ATTACK_TYPE_2_DEBUFF = 4,
		ACTION_TYPE_1_ATTACK_TYPE_2_ATTACKED = 5,
	}

	/// <summary>
	/// Buff/debuff state change, as BattleScene.UpdateBuff reads it (1..4).
	/// </summary>
	public enum ACTION_TYPE_1_STATE_TYPE_2
	{
		ACTION_TYPE_1_STATE_TYPE_2_BUFF_START = 1,
		ACTION_TYPE_1_STATE_TYPE_2_BUFF_END = 2,
		ACTION_TYPE_1_STATE_TYPE_2_DEBUFF_START = 3,
		ACTION_TYPE_1_STATE_TYPE_2_DEBUFF_END = 4,
	}

	public decimal _time;
	public int _type1;
	public int _type2;
	public int _value1;
	public int _value2;
	public int _value3;
	public int _value4;
	public int _value5;

	/// <summary>
	/// Snapshot of the acting unit.
	/// </summary>
	public BattleObject _actionObject;
	/// <summary>
	/// Snapshots of the units hit, each with its HP change.
	/// </summary>
	public List<BattleObject> _objectList = new List<BattleObject>();
}
