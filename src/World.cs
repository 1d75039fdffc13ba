/*
 * Holds one world's exploration state: found dungeon, monster and essence entries with their time
 * limits, calendar turn values, the assigned character and stability values. Time limits exist
 * both as DateTime and as double. Copy rebuilds the DateTime fields from the doubles and clears
 * finds that have expired on the fixed UTC+9 clock. GetFieldBossBattleMoney prices a boss fight
 * from the monster's design data and the attempt count.
 */
using UnityEngine;
using System;

public class World
{
    public enum eState
    {
        none = 0,
        close,  //평화
        monster,    //몬스터
        open,
        explore,    //탐색중인
    }

    public enum eExploreType
    {
        none = 0,
        monster,
        dungeon,
        essence,
        eventEssence,
    }

    public long _idx;
    public int _worldId;
    public byte _state;
    public int _intimacy;
    public int _findDungeonId;
    public DateTime _findDungeonLimit;
    public double _findDungeonLimitDouble;
    public int _findMonsterId;
    public DateTime _findMonsterLimit;
    public double _findMonsterLimitDouble;
    public long _dungeonIdx;
    public int _year;
    public byte _cycle;
    public byte _month;
    public byte _turn;
    public long _totalTurn;
    public long _shortenTurn;
    public long _charIdx;
    public int _charId;
    public long _findBossMonsterIdx;
    public long _findEssenceIdx;
    public DateTime _findEssenceUpdate;
    public double _findEssenceUpdateDouble;
    public int _findEssenceLastOwner;
    public long _campId;//에코 수급용 자원 분쟁 지역 ID.
    public long _eventEssenceIdx;
    public long _suppressorIdx;
    public int _stabilityPoint;
    public int _stabilityLevel;
    public long _findMonsterHp;
    public int _findMonsterCnt;

    public World()
    {

    }

    /// <summary>
    /// Becomes negative once _findDungeonLimit has passed; Copy treats less than 1 ms as expired.
    /// </summary>
    public TimeSpan _findDungeonRemain
    {
        get { return _findDungeonLimit - DateTime.UtcNow.AddHours(9d); }
    }

    public TimeSpan _findMonsterRemain
    {
        get { return _findMonsterLimit - DateTime.UtcNow.AddHours(9d); }
    }

    public DesignWorld GetDesignWorld()
    {
        return TableManager.Instance.GetWorld(_worldId);
    }

    /// <summary>
    /// Builds a new World from world, after first rewriting world's own three DateTime limits from
    /// their double forms, so the source object changes as well. A positive monster id must have a
    /// design entry, because its boss type is read without a null check.
    /// </summary>
    public static World Copy(World world)
    {
        world._findDungeonLimit = Util.gettimeof64bit(world._findDungeonLimitDouble);
        world._findMonsterLimit = Util.gettimeof64bit(world._findMonsterLimitDouble);
        world._findEssenceUpdate = Util.gettimeof64bit(world._findEssenceUpdateDouble);

        World newWorld = new World();
        newWorld._idx = world._idx;
        newWorld._worldId = world._worldId;
        newWorld._state = world._state;
        newWorld._intimacy = world._intimacy;
        newWorld._findDungeonId = world._findDungeonId;
        newWorld._findDungeonLimit = world._findDungeonLimit;
        newWorld._findDungeonLimitDouble = world._findDungeonLimitDouble;
        // Drops the found dungeon id once less than 1 ms remains; the limit fields are still
        // copied.
        if (0 < newWorld._findDungeonId)
        {
            TimeSpan ts = newWorld._findDungeonLimit - DateTime.UtcNow.AddHours(9d);
            if (1 > ts.TotalMilliseconds)
            {
                newWorld._findDungeonId = 0;
            }
        }
        newWorld._findMonsterId = world._findMonsterId;
        newWorld._findMonsterLimit = world._findMonsterLimit;
        newWorld._findMonsterLimitDouble = world._findMonsterLimitDouble;
        newWorld._findBossMonsterIdx = world._findBossMonsterIdx;
        if (0 < newWorld._findMonsterId)
        {
            DesignMonster dm = TableManager.Instance.GetMonster(newWorld._findMonsterId);
            TimeSpan ts = newWorld._findMonsterLimit - DateTime.UtcNow.AddHours(9d);

            // An expired field boss loses its monster id. The boss index survives only for a world
            // boss with time left. Any other boss type always loses the index, and an expired
            // world boss keeps its id but loses the index.
            if (DesignMonster.BossType.FieldBoss == dm._isBoss && 1 > ts.TotalMilliseconds)
            {
                newWorld._findMonsterId = 0;
            }
            if (DesignMonster.BossType.WorldBoss != dm._isBoss || 1 > ts.TotalMilliseconds)
            {
                newWorld._findBossMonsterIdx = 0;
            }
        }
        else
        {
            // Without a found monster, the boss index is cleared as well.
            newWorld._findBossMonsterIdx = 0;
        }
        newWorld._dungeonIdx = world._dungeonIdx;
        newWorld._year = world._year;
        newWorld._cycle = world._cycle;
        newWorld._month = world._month;
        newWorld._turn = world._turn;
        newWorld._totalTurn = world._totalTurn;
        newWorld._charIdx = world._charIdx;
        newWorld._charId = world._charId;
        newWorld._findEssenceIdx = world._findEssenceIdx;
        newWorld._findEssenceUpdate = world._findEssenceUpdate;
        newWorld._findEssenceUpdateDouble = world._findEssenceUpdateDouble;
        newWorld._findEssenceLastOwner = world._findEssenceLastOwner;
        newWorld._shortenTurn = world._shortenTurn;
        newWorld._campId = world._campId;
        newWorld._eventEssenceIdx = world._eventEssenceIdx;
        newWorld._suppressorIdx = world._suppressorIdx;
        newWorld._stabilityPoint = world._stabilityPoint;
        newWorld._stabilityLevel = world._stabilityLevel;
        newWorld._findMonsterHp = world._findMonsterHp;
        newWorld._findMonsterCnt = world._findMonsterCnt;

        return newWorld;
    }

    /// <summary>
    /// The base cost is the ECHOES count in the monster's fight-item list, or 0 if it is absent. It
    /// is multiplied by the fight-money row for _findMonsterCnt + 1. For example, a cost of 10 with
    /// _findMonsterCnt of 2 uses row 3, and a multiplier of 4 gives 40. With no row the base cost
    /// is returned; with no monster the result is 0.
    /// </summary>
    public int GetFieldBossBattleMoney()
    {
        DesignMonster dm = TableManager.Instance.GetMonster(_findMonsterId);

        if (null == dm)
        {
            return 0;
        }

        int cost = 0;
        if (dm._needFightItemList.ContainsKey((int)DesignCommonDefine.itemId.ECHOES))
        {
            dm._needFightItemList.TryGetValue((int)DesignCommonDefine.itemId.ECHOES, out cost);
        }

        DesignBossMonsterFightMoney dbmfm = TableManager.Instance.getBossMonsterFightMoney(_findMonsterCnt + 1);	//도전횟수를 보냅니다.

        if (null == dbmfm)
        {
            return cost;
        }

        return cost * dbmfm._multiply;
    }
}
