/*
 * Holds another user's game state apart from the local player's: characters, monsters, dungeons,
 * dungeon events, worlds and town facilities, each in a dictionary keyed by index or id. The
 * set*ListData methods each clear one dictionary and refill it from server output, turning
 * epoch-millisecond doubles into DateTime values where present. setWorldListData should run before
 * setDungeonListData, since each dungeon takes its _worldId from the world that holds its idx.
 * Lookups return null for a missing key, except the town lookups, which return a level-1
 * placeholder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class OtherWorld
{
    /// <summary>
    /// Which kind of other-user view this is; Clear leaves it, _userName, _honorPoint and
    /// _townState untouched.
    /// </summary>
    public eType _otherType;
    public bool _isOtherWorld = false;
    public bool _isOtherWorldChange = false;
    public bool _isOtherWorldExit = false;
    public int _userId = 0;
    public string _userName;
    public int _honorPoint = 0;

    Dictionary<long, Character> _characterList = new Dictionary<long, Character>();
    Dictionary<long, Monster> _monsterList = new Dictionary<long, Monster>();
    Dictionary<long, Dungeon> _dungeonList = new Dictionary<long, Dungeon>();
    public Dictionary<long, DungeonEvent> _dicDungeonEvent = new Dictionary<long, DungeonEvent>();
    Dictionary<int, World> _worldList = new Dictionary<int, World>();
    Dictionary<long, Town> _townList = new Dictionary<long, Town>();
    public TownState _townState = new TownState();

    public OtherWorld()
    {
    }

    public void Clear()
    {
        // Resets the flags and user id and empties every dictionary; _dicDungeonEvent is public,
        // so outside holders of that reference see it emptied too.
        _isOtherWorld = false;
        _isOtherWorldChange = false;
        _isOtherWorldExit = false;
        _userId = 0;

        _characterList.Clear();
        _monsterList.Clear();
        _dungeonList.Clear();
        _dicDungeonEvent.Clear();
        _worldList.Clear();
        _townList.Clear();
    }

    public void setCharacterListData(List<GetCharacterPramOutPutData> list)
    {
        // Entries go straight into the dictionary, so a repeated _idx in the list throws
        // ArgumentException instead of being skipped as AddDungeon, AddWorld and AddTown do.
        _characterList.Clear();
        foreach (GetCharacterPramOutPutData charData in list)
        {
            // 클라이언트 데이터로 가공해서 추가해준다.
            Character newData = new Character();
            // Server field _characterId becomes _designId; every other field copies across under
            // the same name.
            newData._idx = charData._idx;
            newData._designId = charData._characterId;
            newData._grade = charData._grade;
            newData._level = charData._level;
            newData._enchantLevel = charData._enchantLevel;
            newData._itemSlot1 = charData._itemSlot1;
            newData._itemSlot2 = charData._itemSlot2;
            newData._itemSlot3 = charData._itemSlot3;
            newData._itemSlot4 = charData._itemSlot4;
            newData._itemSlot5 = charData._itemSlot5;
            newData._skill1EnchantLevel = charData._skill1EnchantLevel;
            newData._skill2EnchantLevel = charData._skill2EnchantLevel;
            newData._skill3EnchantLevel = charData._skill3EnchantLevel;
            newData._skill4EnchantLevel = charData._skill4EnchantLevel;
            newData._skill5EnchantLevel = charData._skill5EnchantLevel;
            newData._isLock = charData._isLock;

            _characterList.Add(newData._idx, newData);
        }
    }

    public void setMonsterListData(List<GetMonsterPramOutPutData> list)
    {
        _monsterList.Clear();
        // Each entry's first-met double is converted in place: below 1 gives DateTime(0),
        // otherwise it counts milliseconds from 1970-01-01, so 86400000 gives 1970-01-02 00:00;
        // the input object keeps the converted value.
        foreach (GetMonsterPramOutPutData monData in list)
        {
            // 클라이언트 데이터로 가공해서 추가해준다.
            monData._firstmetTime = monData._firstmetTimeDouble < 1 ? new DateTime(0) : new DateTime(1970, 1, 1).AddMilliseconds(monData._firstmetTimeDouble);

            Monster newData = new Monster();
            newData._idx = monData._idx;
            // _monsterId becomes _designId, matching the character mapping.
            newData._designId = monData._monsterId;
            newData._conditionId = monData._conditionId;
            newData._enchantLevel = monData._enchantLevel;
            newData._firstmetTime = monData._firstmetTime;
            newData._firstmetTimeDouble = monData._firstmetTimeDouble;
            newData._skill1EnchantLevel = monData._skill1EnchantLevel;
            newData._skill2EnchantLevel = monData._skill2EnchantLevel;
            newData._skill3EnchantLevel = monData._skill3EnchantLevel;
            newData._skill4EnchantLevel = monData._skill4EnchantLevel;
            newData._skill5EnchantLevel = monData._skill5EnchantLevel;

            // A repeated _idx throws ArgumentException here as well.
            _monsterList.Add(newData._idx, newData);
        }
    }

    /// <summary>
    /// Linear search over all worlds; returns the first whose _dungeonIdx equals idx, or null when
    /// none does.
    /// </summary>
    public World GetWorldByDungeonIdx(long idx)
    {
        World world = null;
        foreach (var iter in _worldList)
        {
            if (iter.Value._dungeonIdx == idx)
            {
                world = iter.Value;
                break;
            }
        }

        return world;
    }
    public void AddDungeon(Dungeon data)
    {
        // A duplicate idx is logged and ignored, so the first entry wins.
        if (_dungeonList.ContainsKey(data._idx))
        {
            Log.Normal("Exist Dungeon Data");
            return;
        }

        _dungeonList.Add(data._idx, data);
    }
    public void RemoveDungeon(long idx)
    {
        // Removing an idx that is not stored does nothing.
        _dungeonList.Remove(idx);
    }
    /// <summary>
    /// Run setWorldListData first: the world lookup below reads _worldList, and an empty list
    /// leaves every dungeon's _worldId at its default.
    /// </summary>
    public void setDungeonListData(List<GetDungeonPramOutPutData> list)
    {
        _dungeonList.Clear();
        foreach (GetDungeonPramOutPutData dungeonData in list)
        {
            // 클라이언트 데이터로 가공해서 추가해준다.
            Dungeon newData = new Dungeon();
            newData._idx = dungeonData._idx;
            newData._dungeonId = dungeonData._dungeonId;
            newData._extend = dungeonData._extend;
            newData._monSlot1 = dungeonData._monSlot1;
            newData._monSlot2 = dungeonData._monSlot2;
            newData._monSlot3 = dungeonData._monSlot3;
            newData._charSlot1 = dungeonData._charSlot1;
            // A dungeon whose idx no world holds keeps its default _worldId.
            World world = GetWorldByDungeonIdx(newData._idx);
            if (world != null)
                newData._worldId = world._worldId;
            newData._expeditionCount = dungeonData._expeditionCount;
            AddDungeon(newData);
        }
    }

    public void setDungeonEventListData(List<DungeonEvent> list)
    {
        // Clearing first means events missing from the new list disappear.
        _dicDungeonEvent.Clear();

        foreach (DungeonEvent iter in list)
        {
            // A later event for the same _dungeonIdx replaces the earlier one, so the last entry
            // in the list wins.
            if (_dicDungeonEvent.ContainsKey(iter._dungeonIdx))
                _dicDungeonEvent.Remove(iter._dungeonIdx);

            // Convert.ToDateTime parses with the current culture; text it cannot parse throws
            // FormatException, leaving the dictionary holding only the events before it.
            iter._startTime = Convert.ToDateTime(iter._strStartTime);
            iter._endTime = Convert.ToDateTime(iter._strEndTime);

            _dicDungeonEvent.Add(iter._dungeonIdx, iter);
        }
    }

    public void AddWorld(World data)
    {
        if (_worldList.ContainsKey(data._worldId))
        {
            Log.Normal("Exist World Data");
            return;
        }

        _worldList.Add(data._worldId, data);
    }

    public World GetWorld(int id)
    {
        if (!_worldList.ContainsKey(id))
            return null;

        return _worldList[id];
    }

    public void AddMonster(Monster data)
    {
        // Unlike AddDungeon, a duplicate idx is dropped without a log entry.
        if (_monsterList.ContainsKey(data._idx))
        {
            return;
        }

        _monsterList.Add(data._idx, data);
    }

    public void setWorldListData(List<GetWorldPramOutPutData> list)
    {
        _worldList.Clear();
        // A world with _worldId 1 and _state 4 is added first, so a list entry with _worldId 1 is
        // rejected by AddWorld and this default stays.
        World defaultWorld = new World();
        defaultWorld._idx = 0;
        defaultWorld._worldId = 1;
        defaultWorld._state = 4;

        AddWorld(defaultWorld);

        // Both limit doubles go through the same conversion as monsters: below 1 gives
        // DateTime(0), otherwise milliseconds after 1970-01-01.
        foreach (GetWorldPramOutPutData worldData in list)
        {
            // 클라이언트 데이터로 가공해서 추가해준다.
            worldData._findDungeonLimit = worldData._findDungeonLimitDouble < 1 ? new DateTime(0) : new DateTime(1970, 1, 1).AddMilliseconds(worldData._findDungeonLimitDouble);
            worldData._findMonsterLimit = worldData._findMonsterLimitDouble < 1 ? new DateTime(0) : new DateTime(1970, 1, 1).AddMilliseconds(worldData._findMonsterLimitDouble);

            World newData = new World();
            newData._idx = worldData._idx;
            newData._worldId = worldData._worldId;
            newData._state = worldData._state;
            newData._intimacy = worldData._intimacy;
            newData._findDungeonId = worldData._findDungeonId;
            newData._findDungeonLimit = worldData._findDungeonLimit;
            newData._findDungeonLimitDouble = worldData._findDungeonLimitDouble;
            // A found dungeon is kept only while its limit lies at least 1 ms after UTC now plus
            // nine hours; a limit of DateTime(0) gives a large negative span and resets
            // _findDungeonId to 0.
            if (0 < newData._findDungeonId)
            {
                // cooltime is the time left until the limit; a limit two hours ahead gives
                // 7,200,000 ms and keeps the id.
                TimeSpan cooltime = newData._findDungeonLimit - DateTime.UtcNow.AddHours(9);

                if (1.0f > cooltime.TotalMilliseconds)
                {
                    newData._findDungeonId = 0;
                }
            }
            newData._findMonsterId = worldData._findMonsterId;
            newData._findMonsterLimit = worldData._findMonsterLimit;
            newData._findMonsterLimitDouble = worldData._findMonsterLimitDouble;
            // The same expiry rule clears _findMonsterId once its limit has passed.
            if (0 < newData._findMonsterId)
            {
                TimeSpan cooltime = newData._findMonsterLimit - DateTime.UtcNow.AddHours(9);

                if (1.0f > cooltime.TotalMilliseconds)
                {
                    newData._findMonsterId = 0;
                }
            }
            newData._dungeonIdx = worldData._dungeonIdx;
            newData._year = worldData._year;
            newData._cycle = worldData._cycle;
            newData._month = worldData._month;
            newData._turn = worldData._turn;
            newData._totalTurn = worldData._totalTurn;
            newData._charIdx = worldData._charIdx;
            newData._charId = worldData._charId;
            newData._findBossMonsterIdx = worldData._findBossMonsterIdx;

            // 에센스
            newData._findEssenceIdx = worldData._findEssenceIdx;
            newData._findEssenceUpdate = worldData._findEssenceUpdate;
            newData._findEssenceUpdateDouble = worldData._findEssenceUpdateDouble;
            newData._findEssenceLastOwner = worldData._findEssenceLastOwner;

            newData._shortenTurn = worldData._shortenTurn;

            // Goes through AddWorld, so a repeated _worldId keeps the first one and logs.
            AddWorld(newData);
        }
    }

    public void AddTown(Town data)
    {
        // Duplicate idx: logged, first one kept.
        if (_townList.ContainsKey(data._idx))
        {
            Log.Normal("Exist Town Data");
            return;
        }

        _townList.Add(data._idx, data);
    }

    public void setTownListData(List<GetTownPramOutPutData> list)
    {
        _townList.Clear();
        foreach (GetTownPramOutPutData townData in list)
        {
            // 클라이언트 데이터로 가공해서 추가해준다.
            Town newData = new Town();
            newData._idx = townData._idx;
            newData._slot = townData._slot;
            newData._facilityId = townData._facilityId;
            newData._level = townData._level;

            AddTown(newData);
        }
    }

    /// <summary>
    /// Returns true when worldID appears in the open-area list of the design data of any world
    /// whose _state is 4; worlds in other states and empty lists are skipped. After
    /// setWorldListData the default world always takes part.
    /// </summary>
    public bool PossibleSearchWorld(int worldID)
    {
        DesignWorld designWorld = null;

        foreach (var iter in _worldList)
        {
            if (iter.Value._state != 4)
            {
                continue;
            }

            designWorld = iter.Value.GetDesignWorld();
            if (designWorld._openAreaList.Count == 0)
            {
                continue;
            }

            foreach (int id in designWorld._openAreaList)
            {
                // 포탈에는 아직 잠긴 월드가 나온다.(이벤트로 열리지 않은 월드)
                if (id == worldID)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public Character GetCharacterData(long id)
    {
        // Returns null for an unknown idx; the monster lookup below follows the same rule.
        if (_characterList.ContainsKey(id) == false)
            return null;

        return _characterList[id];
    }
    public Monster GetMonsterData(long id)
    {
        if (_monsterList.ContainsKey(id) == false)
            return null;

        return _monsterList[id];
    }

    /// <summary>
    /// Builds a new list on each call, so adding or removing entries in it leaves _dungeonList
    /// unchanged.
    /// </summary>
    public List<Dungeon> getDungeonList()
    {
        List<Dungeon> dungeonList = new List<Dungeon>();
        foreach (Dungeon data in _dungeonList.Values)
        {
            dungeonList.Add(data);
        }

        return dungeonList;
    }

    public Dungeon GetDungeon(long idx)
    {
        if (_dungeonList.ContainsKey(idx) == false)
            return null;

        return _dungeonList[idx];
    }
    /// <summary>
    /// Counts only dungeons actually stored, after AddDungeon dropped any duplicate idx.
    /// </summary>
    public int GetDungeonCount()
    {
        return _dungeonList.Count;
    }

    /// <summary>
    /// When no facility matches, returns a new level-1 Town with _idx 0 and the requested id; it is
    /// not stored, so changes to it are lost. With several matches, the first met during
    /// enumeration is returned.
    /// </summary>
    public Town GetTownFacility(int facilityId)
    {
        Town facilityTemp = new Town();
        facilityTemp._idx = 0;
        facilityTemp._slot = 0;
        facilityTemp._facilityId = facilityId;
        facilityTemp._level = 1;

        foreach (var iter in _townList)
        {
            if (iter.Value._facilityId == facilityId)
            {
                facilityTemp = iter.Value;
                break;
            }
        }

        return facilityTemp;
    }

    /// <summary>
    /// Matches on slot and facility id together; the fallback carries both values at level 1.
    /// </summary>
    public Town GetTownFacility(short slot, int facilityId)
    {
        Town facilityTemp = new Town();
        facilityTemp._idx = 0;
        facilityTemp._slot = slot;
        facilityTemp._facilityId = facilityId;
        facilityTemp._level = 1;

        foreach (var iter in _townList)
        {
            if (iter.Value._facilityId == facilityId && iter.Value._slot == slot)
            {
                facilityTemp = iter.Value;
                break;
            }
        }

        return facilityTemp;
    }

    /// <summary>
    /// Matches on slot alone; the fallback has _facilityId 0.
    /// </summary>
    public Town GetTownFacility(short slot)
    {
        Town facilityTemp = new Town();
        facilityTemp._idx = 0;
        facilityTemp._slot = slot;
        facilityTemp._facilityId = 0;
        facilityTemp._level = 1;

        foreach (var iter in _townList)
        {
            if (iter.Value._slot == slot)
            {
                facilityTemp = iter.Value;
                break;
            }
        }

        return facilityTemp;
    }

    public List<Town> GetTownFacilityList()
    {
        // ToList copies the values, so the returned list is detached from _townList.
        return _townList.Values.ToList();
    }

    public TownState GetTownState()
    {
        return _townState;
    }

    public DungeonEvent GetDungeonEvent(long idx)
    {
        if (_dicDungeonEvent.ContainsKey(idx) == false)
            return null;

        return _dicDungeonEvent[idx];
    }

    public List<DungeonEvent> GetDungeonEventList()
    {
        List<DungeonEvent> dungeonList = new List<DungeonEvent>();
        foreach (DungeonEvent data in _dicDungeonEvent.Values)
        {
            dungeonList.Add(data);
        }

        return dungeonList;
    }

    public enum eType
    {
        none = 0,
        guild,
        expedition,
        friend,

        max,
    }
}
