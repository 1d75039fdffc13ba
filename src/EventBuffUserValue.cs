/*
 * Carries the player context that EventBuff.CheckCondition matches against. Ids are set directly,
 * while world group, job grade, item grade and monster and dungeon traits are looked up in
 * TableManager design tables on each read, falling back to 0 when no entry exists.
 */
using UnityEngine;

public class EventBuffUserValue
{
	public int _userId;
	public int _honorPoint;

	public Battle.BattleType _battleType;
	public int _worldId;

	public int _worldGroup { get { DesignWorld world = TableManager.Instance.GetWorld(_worldId); return (world != null) ? world._group : 0; } }

	public int _characterId;

	/// <summary>
	/// Two lookups run: the character gives a job id, then the job gives its grade; a miss at
	/// either step yields 0.
	/// </summary>
	public int _characterJobGrade { get { DesignCharacter character = TableManager.Instance.GetDesignCharacter(_characterId); if (character != null) { DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(character._job); if (job != null) { return job._jobGrade;} } return 0; } }

	public int _itemId;

	public int _itemGrade { get { DesignItem item = TableManager.Instance.GetDesignItem(_itemId); return (item != null) ? item._grade : 0; } }

	public int _monsterId;

	/// <summary>
	/// Each monster property repeats its own table lookup, so reading all three queries the table
	/// three times.
	/// </summary>
	public int _monsterGrade { get { DesignMonster monster = TableManager.Instance.GetMonster(_monsterId); return (monster != null) ? monster._grade : 0; } }
	public int _monsterAttribute { get { DesignMonster monster = TableManager.Instance.GetMonster(_monsterId); return (monster != null) ? monster._attribute : 0; } }
	public int _monsterCamp { get { DesignMonster monster = TableManager.Instance.GetMonster(_monsterId); return (monster != null) ? monster._camp : 0; } }

	public int _dungeonId;

	public int _dungeonAttribute { get { DesignDungeon dungeon = TableManager.Instance.GetDungeon(_dungeonId); return (dungeon != null) ? dungeon._attribute : 0; } }
	public int _dungeonGrade { get { DesignDungeon dungeon = TableManager.Instance.GetDungeon(_dungeonId); return (dungeon != null) ? dungeon._dungeonGrade : 0; } }

	public int _essenceType;

	public int _facilityId;
}
