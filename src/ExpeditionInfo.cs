/*
 * Keeps a client-side copy of one player's game state: characters, monsters, dungeons, dungeon
 * events, worlds, towns and industries, each held in a dictionary keyed by an index or id. Each
 * set...ListData method rebuilds one collection from server output objects. On the way it turns
 * numeric timestamps into DateTime values and writes some converted values back into the parameter
 * objects. Worlds must be loaded before dungeons so that each dungeon can take the id of the world
 * that holds it. Lookups return null for unknown keys, except the town lookups, which return a
 * placeholder. CalcIndustryValue and CalcIndustryValueNoRound apply the combined bonus of enabled
 * industries to a value.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionInfo
{
    public enum eType
    {
        none,       // なし
        guild,      // ギルド
        expedition, // 遠征
        friend,     // フレンド
        incomeRanking, //ポイントランキング
        levelRanking, //レベルランキング
        max
    }

    public eType _type = eType.none;

    // 遠征中かどうか
    public bool _isExpedition = false;
    // 遠征中（拠点変化）かどうか
    public bool _isExpeditionChange = false;
    // 遠征から帰ってきた時かどうか
    public bool _isExpeditionExit = false;

    // ユーザーID
    public int _userId = 0;
    // ユーザー名
    public string _userName;
    // 冒険者のエッセンス
    public int _honorPoint = 0;
    // 冒険者の称号
    public int _titleId;

    // キャラクターリスト
    private Dictionary<long, Character> _characterList = new Dictionary<long, Character>();
    // モンスターリスト
    private Dictionary<long, Monster> _monsterList = new Dictionary<long, Monster>();
    // ダンジョンリスト
    private Dictionary<long, Dungeon> _dungeonList = new Dictionary<long, Dungeon>();
    //ダンジョンイベントリスト
    public Dictionary<long, DungeonEvent> _dicDungeonEvent = new Dictionary<long, DungeonEvent>();
    // ワールドリスト
    private Dictionary<int, World> _worldList = new Dictionary<int, World>();
    // 拠点リスト
    private Dictionary<long, Town> _townList = new Dictionary<long, Town>();
    // 拠点ステート
    public TownState _townState = new TownState();
    // 産業リスト
    private Dictionary<int, Industry> _industryList = new Dictionary<int, Industry>();

    public ExpeditionInfo()
    {
    }

    /// <summary>
    /// Resets the expedition flags, the user id and the character, monster, dungeon, event, world
    /// and town collections; _userName, _honorPoint, _titleId, _townState and _industryList keep
    /// their current values.
    /// </summary>
    public void Clear()
    {
        _isExpedition = false;
        _isExpeditionChange = false;
        _isExpeditionExit = false;
        _userId = 0;
        _characterList.Clear();
        _monsterList.Clear();
        _dungeonList.Clear();
        _dicDungeonEvent.Clear();
        _worldList.Clear();
        _townList.Clear();
    }

    /// <summary>
    /// Rebuilds the character dictionary from scratch, and each item slot goes through its Copy
    /// method instead of being assigned directly.
    /// </summary>
    public void setCharacterListData(List<GetCharacterPramOutPutData> list)
    {
        _characterList.Clear();
        foreach (GetCharacterPramOutPutData param in list)
        {
            Character data = new Character();
            data._idx = param._idx;
            data._designId = param._characterId;
            data._grade = param._grade;
            data._level = param._level;
            data._enchantLevel = param._enchantLevel;
            data._itemSlot1 = param._itemSlot1.Copy();
            data._itemSlot2 = param._itemSlot2.Copy();
            data._itemSlot3 = param._itemSlot3.Copy();
            data._itemSlot4 = param._itemSlot4.Copy();
            data._itemSlot5 = param._itemSlot5.Copy();
            data._skill1EnchantLevel = param._skill1EnchantLevel;
            data._skill2EnchantLevel = param._skill2EnchantLevel;
            data._skill3EnchantLevel = param._skill3EnchantLevel;
            data._skill4EnchantLevel = param._skill4EnchantLevel;
            data._skill5EnchantLevel = param._skill5EnchantLevel;
            data._isLock = param._isLock;
            data._honorVestiture0 = param._honorVestiture0;
            data._honorVestiture1 = param._honorVestiture1;
            data._honorVestiture2 = param._honorVestiture2;
            data._honorVestiture3 = param._honorVestiture3;
            data._honorVestiture4 = param._honorVestiture4;
            data._honorVestiture5 = param._honorVestiture5;

            // Dictionary.Add throws ArgumentException if the list repeats an _idx, unlike the Add
            // helpers, which skip duplicates.
            _characterList.Add(data._idx, data);
        }
    }

    public void setMonsterListData(List<GetMonsterPramOutPutData> list)
    {
        _monsterList.Clear();
        foreach (GetMonsterPramOutPutData param in list)
        {
            // A _firstmetTimeDouble below 1.0 means no first meeting and gives default(DateTime);
            // otherwise the value is milliseconds since 1970-01-01, so 86400000 gives 1970-01-02,
            // with Kind left Unspecified. The result is also written back into param.
            if (param._firstmetTimeDouble < 1.0) {
                param._firstmetTime = new DateTime();
            }else{
                param._firstmetTime = new DateTime(1970,1,1).AddMilliseconds(param._firstmetTimeDouble);
            }
            Monster data = new Monster();
            data._idx = param._idx;
            data._designId = param._monsterId;
            data._conditionId = param._conditionId;
            data._enchantLevel = param._enchantLevel;
            data._firstmetTime = param._firstmetTime;
            data._firstmetTimeDouble = param._firstmetTimeDouble;
            data._skill1EnchantLevel = param._skill1EnchantLevel;
            data._skill2EnchantLevel = param._skill2EnchantLevel;
            data._skill3EnchantLevel = param._skill3EnchantLevel;
            data._skill4EnchantLevel = param._skill4EnchantLevel;
            data._skill5EnchantLevel = param._skill5EnchantLevel;

            // Add throws on a repeated _idx here as well.
            _monsterList.Add(data._idx, data);
        }
    }

    /// <summary>
    /// Scans the worlds linearly and returns the first one in enumeration order whose _dungeonIdx
    /// equals idx, or null if none matches.
    /// </summary>
    public World GetWorldByDungeonIdx(long idx)
    {
        World world = null;
        foreach(KeyValuePair<int, World> pair in _worldList)
        {
            if (pair.Value._dungeonIdx == idx)
            {
                world = pair.Value;
                break;
            }
        }
        return world;
    }

    public void AddDungeon(Dungeon data)
    {
        // A duplicate _idx is logged and ignored, so the dungeon stored first is kept.
        if (_dungeonList.ContainsKey(data._idx))
        {
            Log.Normal("Exist Dungeon Data");
            return;
        }
        _dungeonList.Add(data._idx, data);
        return;
    }

    public void RemoveDungeon(long idx)
    {
        // Removing an idx that is not present does nothing.
        _dungeonList.Remove(idx);
    }

    /// <summary>
    /// Goes through AddDungeon, so if the list repeats an _idx the first entry wins.
    /// </summary>
    public void setDungeonListData(List<GetDungeonPramOutPutData> list)
    {
        _dungeonList.Clear();
        foreach (GetDungeonPramOutPutData param in list)
        {
            Dungeon data = new Dungeon();
            data._idx = param._idx;
            data._dungeonId = param._dungeonId;
            data._extend = param._extend;
            data._monSlot1 = param._monSlot1;
            data._monSlot2 = param._monSlot2;
            data._monSlot3 = param._monSlot3;
            data._charSlot1 = param._charSlot1;
            // A dungeon whose idx no world holds keeps its default _worldId, so
            // setWorldListData should run first.
            World world = GetWorldByDungeonIdx(data._idx);
            if (world != null)
            {
                data._worldId = world._worldId;
            }
            data._expeditionCount = param._expeditionCount;
            // The dungeon state is reset on every reload and is not carried over from the previous
            // dictionary.
            data._dungeonState = null;
            data._reservesRemain = param._reservesRemain;
            data._reservesLimit = param._reservesLimit;
            AddDungeon(data);
        }
    }

    /// <summary>
    /// Events are keyed by the dungeon they belong to, so at most one event is held per dungeon.
    /// </summary>
    public void setDungeonEventListData(List<DungeonEvent> list)
    {
        _dicDungeonEvent.Clear();
        foreach (DungeonEvent param in list)
        {
            // Removing the existing key before Add lets a later event for the same dungeon replace
            // an earlier one instead of throwing.
            if(_dicDungeonEvent.ContainsKey(param._dungeonIdx)){
                _dicDungeonEvent.Remove(param._dungeonIdx);
            }
            // Convert.ToDateTime parses with the current culture. It gives DateTime.MinValue for a
            // null string and throws FormatException for text it cannot parse. The parsed times
            // are stored on the event object itself.
            param._startTime = Convert.ToDateTime(param._strStartTime);
            param._endTime = Convert.ToDateTime(param._strEndTime);
            _dicDungeonEvent.Add(param._dungeonIdx,param);
        }
    }

    public void AddWorld(World data)
    {
        // A duplicate world id is logged and ignored.
        if (_worldList.ContainsKey(data._worldId))
        {
            Log.Normal("Exist World Data");
            return;
        }
        _worldList.Add(data._worldId, data);
        return;
    }

    public World GetWorld(int id)
    {
        if (!_worldList.ContainsKey(id))
        {
            return null;
        }
        return _worldList[id];
    }

    public void AddMonster(Monster data)
    {
        // Unlike the other Add helpers, this one ignores a duplicate without logging it.
        if (_monsterList.ContainsKey(data._idx))
        {
            return;
        }
        _monsterList.Add(data._idx, data);
        return;
    }

    public void setWorldListData( List<GetWorldPramOutPutData> list )
    {
        _worldList.Clear();

        // The home world (_idx 0, _worldId 1, explore state) is added before any server entry, so
        // a server entry with _worldId 1 is rejected by AddWorld and the home world stays.
        World homeWorld = new World();
        homeWorld._idx = 0;
        homeWorld._worldId = 1;
        homeWorld._state = (int)World.eState.explore;
        AddWorld( homeWorld );

        foreach( GetWorldPramOutPutData param in list )
        {
            // The three limits are converted with Util.gettimeof64bit and written back into param
            // before being copied into the World.
            param._findDungeonLimit = Util.gettimeof64bit(param._findDungeonLimitDouble);
            param._findMonsterLimit = Util.gettimeof64bit(param._findMonsterLimitDouble);
            param._findEssenceUpdate = Util.gettimeof64bit(param._findEssenceUpdateDouble);

            World data = new World();
            data._idx = param._idx;
            data._worldId = param._worldId;
            data._state = param._state;
            data._intimacy = param._intimacy;
            data._findDungeonId = param._findDungeonId;
            data._findDungeonLimit = param._findDungeonLimit;
            data._findDungeonLimitDouble = param._findDungeonLimitDouble;
            // A find id is cleared when its limit is less than 1 ms after the current UTC time
            // shifted forward nine hours. For example, a limit five minutes in the past gives a
            // negative span, so _findDungeonId becomes 0.
            if(data._findDungeonId > 0 )
            {
                TimeSpan TimerawDungeonLimit = data._findDungeonLimit - DateTime.UtcNow.AddHours( 9 );
                if ( TimerawDungeonLimit.TotalMilliseconds < 1 )
                {
                    data._findDungeonId = 0;
                }
            }
            data._findMonsterId = param._findMonsterId;
            data._findMonsterLimit = param._findMonsterLimit;
            data._findMonsterLimitDouble = param._findMonsterLimitDouble;
            // Applies the same expiry rule to the monster find.
            if(data._findMonsterId > 0)
            {
                TimeSpan timeRawMonsterLimit = data._findMonsterLimit - DateTime.UtcNow.AddHours(9);
                if (timeRawMonsterLimit.TotalMilliseconds < 1)
                {
                    data._findMonsterId = 0;
                }
            }
            data._dungeonIdx = param._dungeonIdx;
            data._year = param._year;
            data._cycle = param._cycle;
            data._month = param._month;
            data._turn = param._turn;
            data._totalTurn = param._totalTurn;
            data._charIdx = param._charIdx;
            data._charId = param._charId;
            data._findBossMonsterIdx = param._findBossMonsterIdx;
            data._findEssenceIdx = param._findEssenceIdx;
            data._findEssenceUpdate = param._findEssenceUpdate;
            data._findEssenceUpdateDouble = param._findEssenceUpdateDouble;
            data._findEssenceLastOwner = param._findEssenceLastOwner;
            data._shortenTurn = param._shortenTurn;

            AddWorld( data );
        }
    }

    public void AddTown( Town data )
    {
        if ( _townList.ContainsKey( data._idx ) )
        {
            Log.Normal( "Exist Town Data" );
            return;
        }
        _townList.Add( data._idx, data );
        return;
    }

    public void setTownListData( List<GetTownPramOutPutData> list )
    {
        _townList.Clear();
        foreach ( GetTownPramOutPutData param in list )
        {
            // Fills param._time from _timeDouble before handing param to Town.Copy.
            param._time = Util.gettimeof64bit( param._timeDouble );
            Town data = new Town();
            data.Copy( param );

            AddTown( data );
        }
    }

    /// <summary>
    /// Rebuilds the industries through AddIndustry, which logs and skips repeated _industryIdx
    /// values.
    /// </summary>
    public void setIndustryListData(List<GetIndustryPramOutPutData> list){
        _industryList.Clear();
        foreach (GetIndustryPramOutPutData param in list)
        {
            AddIndustry( param );
        }
    }

    public Dictionary<int, Industry> GetIndustryList(){
        // Returns the live dictionary, so changes made by the caller affect this object.
        return _industryList;
    }

    public Industry GetIndustry(int industryIdx){
        if(!_industryList.ContainsKey(industryIdx)){
            return null;
        }
        return _industryList[industryIdx];
    }

    public void AddIndustry( GetIndustryPramOutPutData data ){
        Industry industry = new Industry();
        industry._industryIdx = data._industryIdx;
        // Only the value 1 enables the industry; any other number disables it.
        industry._isEnable = (data._isEnable == 1)?true:false;
        industry._level = data._level;
        AddIndustry( industry );
    }

    public void AddIndustry( Industry data ){
        if ( _industryList.ContainsKey( data._industryIdx ) ) {
            Log.Normal( "Exist Industry Data" );
            return;
        }
        _industryList.Add( data._industryIdx, data );
        return;
    }

    /// <summary>
    /// Sums the bonus of every enabled industry with the requested function type and applies it to
    /// value in the way the first matching design's format selects.
    /// </summary>
    public int CalcIndustryValue(int value,DesignIndustry.FunctionType functionType,int condition = 0){
        int resultValue = value;
        bool isActive = false;
        int formatType = -1;
        decimal totalCorrectionValue = 0.0m;
        DesignIndustry design = null;
        // Only enabled industries whose design has the requested function type take part.
        foreach( KeyValuePair<int,Industry> pair in _industryList){
            if(pair.Value._isEnable == false){
                continue;
            }

            design = pair.Value.GetDesignIndustry();
            if(design._functionType != functionType){
                continue;
            }
            
            // The format comes from the first qualifying industry even if its condition does not
            // match; the formats of later industries are ignored.
            if(formatType == -1){
                formatType = design._formatType;
            }

            // With a nonzero condition, an industry counts only if its design's _functionCondition
            // contains that id; with zero, every qualifying industry counts.
            if(condition != 0){
                foreach (int id in design._functionCondition ){
                    if(id == condition){
                        isActive = true;
                        break;
                    }
                }
            }else{
                isActive = true;
            }

            if(isActive == false){
                continue;
            }
            totalCorrectionValue += design.GetIndustryFunctionValue(pair.Value._level,false);
            // The flag is reset so the next industry's condition is checked fresh.
            isActive = false;
        }

        // Format 0 adds the summed bonus truncated toward zero, so 100 with 2.7 gives 102.
        if(formatType == 0){
            resultValue = value + (int)totalCorrectionValue;
        }else if(totalCorrectionValue != 0.0m && value != 0){
            // Format 1 increases the value (200 with 0.15 gives 230), while any other format
            // decreases it (200 gives 170). Math.Round on decimal rounds midpoints to even, so 5
            // times 0.5 is 2.5, which rounds to 2.
            if(formatType == 1){
                resultValue = value + (int)Math.Round(value * totalCorrectionValue);
            }else{
                resultValue = value - (int)Math.Round(value * totalCorrectionValue);
            }
            // A result of exactly zero becomes 1. For example, 1 with a sum of 1.0 in a decreasing
            // format gives 0, so it becomes 1; negative results are kept.
            if(resultValue == 0){
                resultValue = 1;
            }
        }else{
            // This branch is also reached when no industry qualified, since formatType then stays
            // -1 and the sum stays 0.
            resultValue = value;
        }
        return resultValue;
    }

    /// <summary>
    /// Picks industries the same way as CalcIndustryValue but keeps fractions, so 2.5 with an
    /// increasing bonus of 0.1 gives 2.75. Casting a double to decimal throws OverflowException for
    /// NaN, infinity or magnitudes beyond the decimal range.
    /// </summary>
    public double CalcIndustryValueNoRound(double value,DesignIndustry.FunctionType functionType,int condition = 0){
        decimal resultValue = (decimal)value;
        bool isActive = false;
        int formatType = -1;
        decimal totalCorrectionValue = 0.0m;
        DesignIndustry design = null;
        foreach( KeyValuePair<int,Industry> pair in _industryList){
            if(pair.Value._isEnable == false){
                continue;
            }

            design = pair.Value.GetDesignIndustry();
            if(design._functionType != functionType){
                continue;
            }
            
            if(formatType == -1){
                formatType = design._formatType;
            }

            if(condition != 0){
                foreach (int id in design._functionCondition ){
                    if(id == condition){
                        isActive = true;
                        break;
                    }
                }
            }else{
                isActive = true;
            }

            if(isActive == false){
                continue;
            }
            totalCorrectionValue += design.GetIndustryFunctionValue(pair.Value._level,false);
            isActive = false;
        }

        if(formatType == 0){
            // Format 0 adds the sum here without truncation.
            resultValue = (decimal)value + totalCorrectionValue;
        }else if(totalCorrectionValue != 0.0m && value != 0){
            if(formatType == 1){
                resultValue =(decimal)value + (decimal)value * totalCorrectionValue;
            }else{
                resultValue =(decimal)value - (decimal)value * totalCorrectionValue;
            }
            // As in the rounded version, an exact zero becomes 1.
            if(resultValue == 0){
                resultValue = 1;
            }
        }else{
            resultValue = (decimal)value;
        }
        return (double)resultValue;
    }

    /// <summary>
    /// ワールドを検索できるか調べる（検索できる状態のワールドに同じ接続ワールドを持っているものがあるか）
    /// </summary>
    /// <param name="worldID"></param>
    /// <returns></returns>
    public bool PossibleSearchWorld(int worldID)
    {
        DesignWorld design = null;
        // Only worlds in the explore state are checked, and the method returns true as soon as one
        // design's open-area list contains worldID.
        foreach(KeyValuePair<int,World> pair in _worldList){
            if(pair.Value._state != (int)World.eState.explore){
                continue;
            }
            design = pair.Value.GetDesignWorld();
            if(design._openAreaList.Count == 0){
                continue;
            }
            foreach(int id in design._openAreaList){
                if(id == worldID){
                    return true;
                }
            }
        }
        return false;
    }

    public Character GetCharacterData(long id)
    {
        if (!_characterList.ContainsKey(id))
        {
            return null;
        }
        return _characterList[id];
    }

    public Monster GetMonsterData(long id)
    {
        if (!_monsterList.ContainsKey(id))
        {
            return null;
        }
        return _monsterList[id];
    }

    /// <summary>
    /// Builds a new list on each call; the list can be changed freely, but it holds the same
    /// Dungeon objects as the dictionary.
    /// </summary>
    public List<Dungeon> getDungeonList()
    {
        List<Dungeon> list = new List<Dungeon>();
        foreach (var pair in _dungeonList)
        {
            list.Add(pair.Value);
        }
        return list;
    }

    public Dungeon GetDungeon(long idx)
    {
        if (!_dungeonList.ContainsKey(idx))
        {
            return null;
        }
        return _dungeonList[idx];
    }

    public int GetDungeonCount()
    {
        return _dungeonList.Count;
    }

    /// <summary>
    /// Returns the first stored town with this facility id. Otherwise it returns a new Town
    /// initialized with the id and the design's type, which is not added to _townList, so the
    /// result is never null. The design lookup runs even when a stored town is found.
    /// </summary>
    public Town GetTownFacility( int facilityId )
    {
        DesignFacility design = TableManager.Instance.GetFacility( facilityId );
        Town data = new Town();
        data.Init();
        data._facilityId = facilityId;
        data._type = ( short )design._type;
        // 拠点情報から施設IDで抽出
        foreach ( var pair in _townList )
        {
            if ( pair.Value._facilityId == facilityId )
            {
                data = pair.Value;
                break;
            }
        }
        return data;
    }
    
    public Town GetTownFacility( short slot, int facilityId )
    {
        DesignFacility design = TableManager.Instance.GetFacility( facilityId );
        Town data = new Town();
        data.Init();
        data._slot = slot;
        data._facilityId = facilityId;
        data._type = ( short )design._type;
        // 拠点情報から施設IDで抽出
        foreach ( var pair in _townList )
        {
            // Both the facility id and the slot must match.
            if ( pair.Value._facilityId == facilityId && pair.Value._slot == slot )
            {
                data = pair.Value;
                break;
            }
        }
        return data;
    }

    /// <summary>
    /// Matches on slot alone, and the placeholder carries only the slot on top of what Init sets.
    /// </summary>
    public Town GetTownFacility(short slot){
        Town data = new Town();
        data.Init();
        data._slot = slot;
        // 拠点情報からスロットで抽出
        foreach ( var pair in _townList )
        {
            if ( pair.Value._slot == slot)
            {
                data = pair.Value;
                break;
            }
        }
        return data;
    }
    
    public List<Town> GetTownFacilityList()
    {
        // ToList gives a snapshot list of the same Town objects.
        return _townList.Values.ToList();
    }

    public TownState GetTownState()
    {
        // Returns the shared instance, so callers change this object's town state directly.
        return _townState;
    }

    /// <summary>
    /// The key is a dungeon idx, matching how setDungeonEventListData stores events.
    /// </summary>
    public DungeonEvent GetDungeonEvent(long idx)
    {
        if (!_dicDungeonEvent.ContainsKey(idx))
        {
            return null;
        }
        return _dicDungeonEvent[idx];
    }

    public List<DungeonEvent> GetDungeonEventList()
    {
        List<DungeonEvent> list = new List<DungeonEvent>();
        foreach (DungeonEvent de in _dicDungeonEvent.Values)
        {
            list.Add(de);
        }
        return list;
    }

}
