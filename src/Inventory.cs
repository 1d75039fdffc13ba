/*
 * Keeps the client's copy of the player's game state (characters, monsters, items, worlds,
 * dungeons, town facilities, missions, essences, shop and event counters and more) in dictionaries
 * and lists keyed by server idx or design id. Server rows enter through the set…ListData methods,
 * which clear a table and rebuild it, and through Set… or Add… methods that replace or insert one
 * record, turning millisecond time fields into DateTime values on the way. Getters and the
 * is…/get… checks answer game and UI questions by scanning those tables, and many of them defer to
 * Global.Instance._GameData._expeditionInfo while an expedition is active. Several setters push
 * changes to whichever WorldScene or OtherWorldScene is current, and most time checks compare
 * against DateTime.UtcNow plus nine hours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 게임 데이터를 보관하는 클래스
/// </summary>
public class Inventory
{
    /// <summary>
    /// Sort choices callers pass to getCharacterList and getCharacterCountGradeFilter; the ordering
    /// applied inside getCharacterList comes from SortByCharacterInventory.
    /// </summary>
    public enum CharacterListSort
    {
        None    = 0,
        Attack  = 1,
        Search  = 2,
        Deploy  = 3,
    }

    /// <summary>
    /// Sort choices callers pass to getMonsterList; the ordering applied there comes from
    /// SortByMonsterInventory, and the filtering from its condFilter and attrFilter masks.
    /// </summary>
    public enum MonsterListSort
    {
        None        = 0,
        Attack      = 1,
        Management  = 2
    }

    /// <summary>
    /// States a fortress record can carry. SetFortress compares a record's _state with TRY through
    /// GetHashCode, which for an enum yields its underlying value 1, and keeps only records in that
    /// state.
    /// </summary>
    public enum FortressState
    {
        None    = 0,
        TRY     = 1,
        COMPLETE= 2,
        CANCEL  = 3,
    }

    // storage
    int _normalStorageCount = 0;
    /// <summary>
    /// The storage counts (normal above, auction and master here) and the last idx values below are
    /// written only by setStorageCount and read back by getCurrentStorageCount and
    /// getCurrentStorageLastIdx. They are kept apart from the dictionaries, so they can differ from
    /// the number of stored entries.
    /// </summary>
    int _auctionStorageCount = 0;
    int _masterStorageCount = 0;

    long _lastNormalStorageIdx = 0;
    long _lastAuctionStorageIdx = 0;
    long _lastMasterStorageIdx = 0;

    /// <summary>
    /// One dictionary per Storage.eType, each keyed by storage idx. AddStorage, RemoveStorage and
    /// setStorageListData pick the dictionary from the entry's _type, and GetListStorage merges
    /// normal with master for the normal tab.
    /// </summary>
    private Dictionary<long, Storage> _storageList = new Dictionary<long, Storage>();
    private Dictionary<long, Storage> _auctionStorageList = new Dictionary<long, Storage>();
    private Dictionary<long, Storage> _masterStorageList = new Dictionary<long, Storage>();

    // character
    private Dictionary<long, Character> _characterList = new Dictionary<long, Character>();
    // monster
    private Dictionary<long, Monster> _monsterList = new Dictionary<long, Monster>();

    // world
    private Dictionary<int, World> _worldList = new Dictionary<int, World>();

	// dungeon
    private Dictionary<long, Dungeon> _dungeonList = new Dictionary<long, Dungeon>();

	// item
    private Dictionary<long, Item> _itemList = new Dictionary<long, Item>();

    // storage check
    public int _woy = 0;
    /// <summary>
    /// Town slot state used outside expeditions; GetTownState returns the expedition's town state
    /// instead when an expedition is active and checkOtherWorld is true.
    /// </summary>
    public TownState _townState = new TownState();

    // town
    private Dictionary<long, Town> _townList = new Dictionary<long, Town>();
    /// <summary>
    /// Facility id mapped to the number of _townList entries with that facility. AddTown, SetTown
    /// and RemoveTown keep it in step; a facility whose count falls below 1 loses its key, and
    /// GetTownCount(int) reads a missing key as 0.
    /// </summary>
    private Dictionary<int, int> _townCountList = new Dictionary<int, int>();

    // pub
    private DateTime _pubUpdateTime = new DateTime();
    /// <summary>
    /// Raw server value for the last pub refresh. A value below 1 is read as never refreshed, which
    /// makes isPubUpdate return true and getNextPubUpdate return a time five minutes in the past.
    /// </summary>
    private double _pubUpdateTimeDouble = 0;
    /// <summary>
    /// Pub characters keyed by pub slot, so there is at most one per slot; AddPub drops a second
    /// entry for the same slot.
    /// </summary>
    private Dictionary<int, PubCharacter> _pubCharacterList = new Dictionary<int, PubCharacter>();
    /// <summary>
    /// Dungeon events keyed by dungeon idx. setDungeonEventListData upserts without clearing, so an
    /// event stays until another with the same dungeon idx replaces it.
    /// </summary>
    public Dictionary<long, DungeonEvent> _dicDungeonEvent = new Dictionary<long, DungeonEvent>();

    // general stroe
    public GeneralStore _generalStore = new GeneralStore();

    // industry
    Dictionary<int, Industry> _industryList = new Dictionary<int, Industry>();

    // Battle
    public List<ExpeditionReward> _expeditionRewardList = new List<ExpeditionReward>();
    public bool _expeditionIsAds = false;

    // Tutorial
    List<int> _tutorialList = new List<int>();

    // Guide
    List<int> _guideList = new List<int>();

    // Scenario
    List<int> _scenarioList = new List<int>();

    // Mission
    Dictionary<int, Mission> _missionGroupList = new Dictionary<int, Mission>();
    /// <summary>
    /// Mission records split by kind: group records and individual missions are keyed by mission id
    /// in separate dictionaries, and GetMission picks one through its isGroup flag, so the same id
    /// can exist in both.
    /// </summary>
    Dictionary<int, Mission> _missionList = new Dictionary<int, Mission>();

    // Essence
    Dictionary<long, Essence> _essenceList = new Dictionary<long, Essence>();

    // Monster Popular
    List<int> _popularMonsterList = new List<int>();

    // gacha
    Dictionary<int, GetGachaCharacterFreeTimeParamOutputData> _gachaFreeTimeList = new Dictionary<int, GetGachaCharacterFreeTimeParamOutputData>();

    // shop
    Dictionary<int, GetShopBuyCountData> _shopBuyCountList = new Dictionary<int, GetShopBuyCountData>();
    
    // step shop
    Dictionary<int, GetShopBuyCountForStepData> _shopBuyCountForStepList = new Dictionary<int, GetShopBuyCountForStepData>();

    // step gacha
    Dictionary<int, GetGatchaBuyCountData> _gatchaBuyCountList = new Dictionary<int, GetGatchaBuyCountData>();

    // loginevent
    public int _loginEventID = 0;
    public DateTime _loginEventStartTime = new DateTime();
    public DateTime _loginEventCheckTime = new DateTime();
    /// <summary>
    /// Login event rows keyed by day. SetLoginEvent also inserts a day 0 row whose _checkDayReward
    /// carries the completion reward flag, and the counting methods skip day 0.
    /// </summary>
    public Dictionary<byte, GetLoginEventOutPutData> _loginEventData = new Dictionary<byte, GetLoginEventOutPutData>();

    // monthly
    public DateTime _monthlyCheckTime = new DateTime();
    /// <summary>
    /// Monthly purchase data keyed by shop id, rebuilt whole by SetMonthly.
    /// </summary>
    public Dictionary<int, GetMonthlyOutputData> _monthlyDataList = new Dictionary<int, GetMonthlyOutputData>();

    // Camp
    Dictionary<int, WorldCamp> _campList = new Dictionary<int, WorldCamp>();
    public double _campTicketRemainSec = 0;
    
    // Other World
    Dictionary<int, OtherWorldTile> _otherWorldTileList = new Dictionary<int, OtherWorldTile>();
    
    // watch house
    Dictionary<long, GuardPost> _guardPostList = new Dictionary<long, GuardPost>();

    // world suppressor
    Dictionary<long, SuppressorData> _suppressorDataList = new Dictionary<long, SuppressorData>();

    // city info
    Dictionary<int, CityInfoData> _cityInfoList = new Dictionary<int, CityInfoData>();
    
    // Fortress
    Dictionary<long, FortressData> _fortressList = new Dictionary<long, FortressData>();

    // WaitBattleTime
    List<WaitBattleTimeData> _waitBattleTimeList = new List<WaitBattleTimeData>();
    
    // Other Town
    GetOtherTownParamOutput _otherTownParam = new GetOtherTownParamOutput();

    // World Registration
    List<RegistrationParam> _registrationList = new List<RegistrationParam>();

    // NewEssence
    Dictionary<long, NewEssenceData> _newEssenceList = new Dictionary<long, NewEssenceData>();

    // Event Essence
    Dictionary<long, NewEssenceData> _eventEssenceList = new Dictionary<long, NewEssenceData>();


    /// <summary>
    /// 인벤토리 클리어
    /// </summary>
    public void Clear()
    {
        // Empties the per-category collections and returns the login and monthly event fields to
        // their defaults; the three storage dictionaries are emptied by inventoryClear instead.
        _storageList.Clear();
        _characterList.Clear();
        _monsterList.Clear();
        _popularMonsterList.Clear();
        _itemList.Clear();
        _worldList.Clear();
        _dungeonList.Clear();
        _townList.Clear();
        _pubCharacterList.Clear();
        _industryList.Clear();
        _tutorialList.Clear();
        _guideList.Clear();
        _scenarioList.Clear();
        _missionGroupList.Clear();
        _missionList.Clear();
        _essenceList.Clear();

        _shopBuyCountList.Clear();
        _gatchaBuyCountList.Clear();
        
        // With _loginEventID back at 0, CheckLoginEventReward returns false until SetLoginEvent
        // runs again.
        _loginEventID = 0;
        _loginEventStartTime = new DateTime();
        _loginEventCheckTime = new DateTime();
        _loginEventData.Clear();
        _monthlyDataList.Clear();
        _monthlyCheckTime = new DateTime();

        _campList.Clear();
        _otherWorldTileList.Clear();
        _guardPostList.Clear();
        _cityInfoList.Clear();
        _fortressList.Clear();
        _waitBattleTimeList.Clear();

        _registrationList.Clear();
        _newEssenceList.Clear();

        // The other-town object is replaced rather than cleared, so a reference obtained earlier
        // from GetOtherTownParam keeps its old contents.
        _otherTownParam = new GetOtherTownParamOutput();

        _suppressorDataList.Clear();
        _eventEssenceList.Clear();
    }
    public void inventoryClear()
    {
        // Empties only the three storage dictionaries; the counts and last idx values stored by
        // setStorageCount stay as they are.
        _storageList.Clear();
        _auctionStorageList.Clear();
        _masterStorageList.Clear();
    }

    /************************************************************************/
    // Character
    /************************************************************************/
    //-------------------------------------------------------------------
    // 캐릭터 수를 얻기
    public int GetCharacterCount()
    {
        return _characterList.Count;
    }
    public int GetCharacterGradeCount( int grade )
    {
        // Counts characters whose grade is at or above the argument, not only those equal to it;
        // AddCharacter and RemoveCharacter pass 7.
        int count = 0;

        foreach(var item in _characterList)
        {
            if(item.Value._grade >= grade)
            {
                count += 1;
            }
        }

        return count;
    }
    public int GetCharacterLevelCount( int level )
    {
        // Same scan as GetCharacterGradeCount but on _level: a level 30 character counts toward
        // GetCharacterLevelCount(20).
        int count = 0;

        foreach(var item in _characterList)
        {
            if(item.Value._level >= level)
            {
                count += 1;
            }
        }

        return count;
    }

    public int GetMonsterPopularCount()
    {
        return _popularMonsterList.Count;
    }

    /************ Item ***********/
    public void ClearItemList()
    {
        // Drops every item stack; currencies live in GameData fields and are not touched.
        _itemList.Clear();
    }

    /// 인벤토리의 캐릭터를 List로 반환 
    public List<BaseObject> getCharacterList( CharacterListSort sortList = CharacterListSort.None )
    {
        // Copies the stored characters into a new list so callers can reorder or trim it without
        // touching _characterList, then orders it with SortByCharacterInventory.
        List<BaseObject> listChracter = new List<BaseObject>();

        foreach ( BaseObject obj in _characterList.Values )
        {
            listChracter.Add( obj );
        }

        listChracter.Sort( SortByCharacterInventory );

        return listChracter;
    }

    /// 인벤토리의 캐릭터 중 가능한 등급만 숫자 반환(필터링)
    public int getCharacterCountGradeFilter( int gradeFilter, CharacterListSort sortList = CharacterListSort.None )
    {
        // Counts characters after two exclusions: any at the table's maximum grade, and, when
        // gradeFilter is positive, any whose grade differs from gradeFilter − 1. For example
        // gradeFilter 3 counts only grade 2 characters, while gradeFilter 0 counts every character
        // below the maximum grade.
        List<BaseObject> listChracter = new List<BaseObject>();

        listChracter.AddRange( getCharacterList( sortList ) );

        // Iterates from the end so that removing an entry does not shift the positions still to be
        // visited.
        for ( int i = listChracter.Count - 1; i >= 0; i-- )
        {
            BaseObject obj = listChracter[i];

            // The maximum grade is read from the design table on every pass; a character at that
            // grade is dropped whatever the filter.
            if( ( obj as Character )._grade == TableManager.Instance.GetDesignCharacterMaxGrade() )
            {
                listChracter.Remove(obj);
            }
            else if( gradeFilter > 0 && gradeFilter-1 != ( obj as Character )._grade )
            {
                listChracter.Remove(obj);
            }
            else
            {
                continue;
            }
        }
        return listChracter.Count;
    }

    /// Character 추가
    public void AddCharacter( Character data )
    {
        // A character whose idx is already stored is logged and ignored, keeping the existing
        // object.
        if ( _characterList.ContainsKey( data._idx ) )
        {
            Log.Normal( "Exist Character" );
            return;
        }

        _characterList.Add( data._idx, data );

        // After each successful add, the count of characters at grade 7 or higher is taken through
        // Global.Instance._GameData._inventory, not through this instance, and passed to
        // UnionManager.CheckHave_Myth_Character.
        int count = Global.Instance._GameData._inventory.GetCharacterGradeCount( 7 );
        UnionManager.Instance.CheckHave_Myth_Character(count);
    }

    /// 리스트의 Character 삭제
    public void RemoveCharacter( long id )
    {
        // An idx that is not stored returns at once, so the union check below runs only after an
        // actual removal.
        if ( _characterList.ContainsKey( id ) == false )
        {
            return;
        }

        _characterList.Remove( id );

        int count = Global.Instance._GameData._inventory.GetCharacterGradeCount( 7 );
        UnionManager.Instance.CheckHave_Myth_Character(count);
    }

    /// id로 캐릭터를 찾아서 반환
    public Character GetCharacterData( long id )
    {
        // While an expedition is active the lookup goes to _expeditionInfo and _characterList is
        // not consulted; GetCharacterDataOnlyOwner reaches the player's own roster in either mode.
        // Returns null for an unknown id.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.GetCharacterData( id );
        }

        if ( _characterList.ContainsKey( id ) == false )
        {
            return null;
        }

        return _characterList[id];
    }

    /// 캐릭터를 id로 검색하지 않고 오직 소유 캐릭터 유무로 반환
    public Character GetCharacterDataOnlyOwner( long id )
    {
        // Looks only in _characterList, whatever the expedition state, and returns null for an
        // unknown id.
        if ( _characterList.ContainsKey( id ) == false )
        {
            return null;
        }

        return _characterList[id];
    }

    /// 리스트 first인덱스로 부터 n번째의 Character 데이타를 반환
    public Character GetCharacterFromIndex( int index )
    {
        // Returns the entry at position index in the dictionary's enumeration order, walking up to
        // index entries; a negative index or one at or beyond the count yields null.
        int i = 0;

        foreach ( KeyValuePair<long, Character> pair in _characterList )
        {
            if ( i == index )
            {
                return pair.Value;
            }

            i++;
        }

        return null;
    }

    public void setCharacterListData( List<GetCharacterPramOutPutData> list, bool setLock = false )
    {
        // Replaces the whole roster from server rows: each row becomes a new Character, and item
        // slots are stored as the results of Copy() rather than the row's own slot objects.
        _characterList.Clear();

        foreach ( GetCharacterPramOutPutData data in list )
        {
            Character character = new Character();

            character._idx = data._idx;
            character._designId = data._characterId;
            character._grade = data._grade;
            character._level = data._level;
            character._enchantLevel = data._enchantLevel;
            character._itemSlot1 = data._itemSlot1.Copy();
            character._itemSlot2 = data._itemSlot2.Copy();
            character._itemSlot3 = data._itemSlot3.Copy();
            character._itemSlot4 = data._itemSlot4.Copy();
            character._itemSlot5 = data._itemSlot5.Copy();
            character._skill1EnchantLevel = data._skill1EnchantLevel;
            character._skill2EnchantLevel = data._skill2EnchantLevel;
            character._skill3EnchantLevel = data._skill3EnchantLevel;
            character._skill4EnchantLevel = data._skill4EnchantLevel;
            character._skill5EnchantLevel = data._skill5EnchantLevel;
            character._honorVestiture0 = data._honorVestiture0;
            character._honorVestiture1 = data._honorVestiture1;
            character._honorVestiture2 = data._honorVestiture2;
            character._honorVestiture3 = data._honorVestiture3;
            character._honorVestiture4 = data._honorVestiture4;
            character._honorVestiture5 = data._honorVestiture5;
            // Without setLock the new character keeps the _isLock value Character starts with, so
            // server lock flags are taken only when the caller asks for them.
            if ( setLock == true ) character._isLock = data._isLock;

            // The dictionary was cleared above and no duplicate check is made, so two rows with
            // the same idx make Dictionary.Add throw and leave the roster partly filled.
            _characterList.Add( character._idx, character );

        }
    }

	
    /************************************************************************/
    // Item
    /************************************************************************/
    public void changeItemListData( List<Item> list )
    {
        // Applies a server list of changed items. Rows with idx below 1 are currencies written
        // into GameData by designId; rows with a positive idx are stacks, where a count below 1
        // removes, an unknown idx is added and a known idx gets its count overwritten.
        // save_cur_money records whether any currency row came through so the money display
        // refreshes once at the end.
        bool save_cur_money = false;

        foreach ( Item copy_item in list )
        {
            // Each row is stored as the result of Copy(), not as the caller's object.
            Item data = copy_item.Copy();

            if ( data._idx < 1 )
            {
                //재화
                if ( data._designId == 9 )
                {
                    // designId 9 sets _cash. The long count is narrowed with casts to int or short
                    // for most targets, and such casts drop the high bits, so a count beyond the
                    // target range wraps.
                    Global.Instance._GameData._cash = ( int )data._count;
                }
                else if ( data._designId == 1 )
                {
                    Global.Instance._GameData._gold = data._count;
                }
                else if ( data._designId == 2 )
                {
                    Global.Instance._GameData._eventCash = ( int )data._count;
                }
                else if ( data._designId == 3 )
                {
                    Global.Instance._GameData._actionPoint = ( short )data._count;
                }
                else if ( data._designId == 4 )
                {
                    Global.Instance._GameData._pvpActionPoint = ( short )data._count;
                }
                else if ( data._designId == 5 )
                {
                    Global.Instance._GameData._dimensionAP = ( short )data._count;
                }
                else if ( data._designId == 6 )
                {
                    Global.Instance._GameData._exploreActionPoint = ( int )data._count;
                }
                else if ( data._designId == 7 )
                {
                    Global.Instance._GameData._dimensionCubeAP = ( int )data._count;
                }
                else if ( data._designId == 8 ) //DimensionAP
                {
                    // designIds 5 and 8 both write _dimensionAP, so whichever of those rows comes
                    // later in the list wins.
                    Global.Instance._GameData._dimensionAP = ( short )data._count;
                }
                else if ( data._designId == 207 )
                {
                }
                else if ( data._designId > 200 && data._designId < 211 )
                {
                    // designId 207 is caught by the empty branch above, so only 201 to 206 and 208
                    // to 210 reach SetCurrency, keyed by designId − 200; for example 203 updates
                    // currency slot 3.
                    Global.Instance._GameData._currency.SetCurrency( data._designId - 200, data._count );
                }
                else if ( data._designId == 702 )
                {
                    Global.Instance._GameData._dimensionEventCubeAP._apCount = ( short )data._count;
                }


                // Set for every row in the currency range, including a designId that no branch
                // matches, so UpdateMoneyInfo still runs.
                save_cur_money = true;
            }
            else if ( data._idx > 0 )
            {
                // A count below 1 means the stack is gone; RemoveItem ignores an idx that was not
                // stored.
                if ( data._count < 1 )
                {
                    RemoveItem( data._idx );
                }
                else
                {
                    if ( !_itemList.ContainsKey( data._idx ) )
                    {
                        AddItem( data );
                    }
                    else
                    {
                        // A stored stack keeps its object and only _count changes, so other
                        // holders of that Item see the new count.
                        changeItemCount( data._idx, data._count );
                    }
                }
            }
        }

        // The follow-up work runs once per batch after every row is applied: union item-count
        // check, consumable refresh, then the dungeon state of the world map if a WorldScene is
        // current.
        UnionManager.Instance.CheckHave_Item_Count();

        CheckConsume.refreshConsume();

        WorldManager wm = null;

        WorldScene wordlScene = SceneDirector.GetCurScene() as WorldScene;
        if ( wordlScene != null )
        {
            wm = wordlScene.GetWorldManager();
        }

        if ( wm != null )
        {
            // Called with −1 rather than a specific world id.
            wm.UpdateWorldDungeonState( -1 );
        }

        if ( save_cur_money == true )
        {
            SceneDirector.Instance.UpdateMoneyInfo();
        }
    }


    /************************************************************************/
    // Monster
    /************************************************************************/
    /// 인벤토리의 몬스터 수를 반환 
    public int GetMonsterCount()
    {
        return _monsterList.Count;
    }

    /// 인벤토리의 몬스터를 List로 반환 
    public List<BaseObject> getMonsterList( MonsterListSort sortList = MonsterListSort.None, byte condFilter = 1, byte attrFilter = 1 )
    {
        // Builds a filtered copy of the monster roster. Both filters are byte masks where the
        // value 1 means no filtering; otherwise Util.isBit must report bit 7 − condition set in
        // condFilter and bit attribute + 1 set in attrFilter for the monster to stay. The result
        // is ordered by SortByMonsterInventory.
        List<BaseObject> listMonster = new List<BaseObject>();

        foreach ( BaseObject obj in _monsterList.Values )
        {
            if( condFilter != 1 ) //any
            {
                // The condition comes from Monster.GetMonsterCondition using the monster's
                // _conditionId and _firstmetTime.
                int cond = Monster.GetMonsterCondition( ( obj as Monster )._conditionId, ( obj as Monster )._firstmetTime );
                if( !Util.isBit( condFilter, 7 - cond ) )
                {
                    continue;
                }
            }

            if( attrFilter != 1 )
            {
                // The attribute is read from the monster's design data.
                int attr = ( obj as Monster ).getDesignData()._attribute;
                if( !Util.isBit( attrFilter, attr + 1 ) )
                {
                    continue;
                }
            }
            listMonster.Add( obj );
        }

        listMonster.Sort( SortByMonsterInventory );

        return listMonster;
    }

    /// Monster 추가
    public void AddMonster( Monster data )
    {
        // A monster whose idx is already stored is logged and ignored, keeping the existing
        // object.
        if ( _monsterList.ContainsKey( data._idx ) )
        {
            Log.Normal( "Exist Monster" );
            return;
        }

        _monsterList.Add( data._idx, data );
    }

    /// 리스트의 Monster 삭제
    public void RemoveMonster( long id )
    {
        if ( _monsterList.ContainsKey( id ) == false )
        {
            return;
        }

        _monsterList.Remove( id );
    }

    /// 리스트의 Monster 삭제
    public void RemoveMonster( List<long> list )
    {
        // Removes each id in turn; ids that are not stored are skipped by the single-id overload.
        foreach ( long id in list )
        {
            RemoveMonster( id );
        }
    }

    /// id로 몬스터를 찾아서 반환
    public Monster GetMonsterData( long id )
    {
        // While an expedition is active the lookup goes to _expeditionInfo;
        // GetMonsterDataOnlyOwner reads the player's own monsters in either mode. Returns null for
        // an unknown id.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.GetMonsterData( id );
        }

        if ( _monsterList.ContainsKey( id ) == false )
        {
            return null;
        }

        return _monsterList[id];
    }

    /// 몬스터를 id로 검색하지 않고 오직 소유 몬스터 유무로 반환
    public Monster GetMonsterDataOnlyOwner( long id )
    {
        if ( _monsterList.ContainsKey( id ) == false )
        {
            return null;
        }

        return _monsterList[id];
    }

    /// 리스트 first인덱스로 부터 n번째의 Monster 데이타를 반환
    public Monster GetMonsterFromIndex( int index )
    {
        // Position-based access in the dictionary's enumeration order, with the same null result
        // for an out-of-range index as GetCharacterFromIndex.
        int i = 0;

        foreach ( KeyValuePair<long, Monster> pair in _monsterList )
        {
            if ( i == index )
            {
                return pair.Value;
            }

            i++;
        }

        return null;
    }

    public void setMonsterListData( List<GetMonsterPramOutPutData> list, bool setLock = false )
    {
        // Replaces every monster from server rows; lock flags are copied only when setLock is
        // true, and a repeated idx in the rows makes Dictionary.Add throw.
        _monsterList.Clear();

        foreach ( GetMonsterPramOutPutData data in list )
        {
            Monster monster = new Monster();

            monster._idx = data._idx;
            monster._designId = data._monsterId;
            monster._conditionId = data._conditionId;
            monster._enchantLevel = data._enchantLevel;
            monster._firstmetTime = data._firstmetTime;
            monster._firstmetTimeDouble = data._firstmetTimeDouble;
            monster._skill1EnchantLevel = data._skill1EnchantLevel;
            monster._skill2EnchantLevel = data._skill2EnchantLevel;
            monster._skill3EnchantLevel = data._skill3EnchantLevel;
            monster._skill4EnchantLevel = data._skill4EnchantLevel;
            monster._skill5EnchantLevel = data._skill5EnchantLevel;

            if ( setLock == true ) monster._isLock = data._isLock;

            _monsterList.Add( monster._idx, monster );
        }
    }

    public void setCharacterLock( long idx, bool isLock )
    {
        // An idx that is not stored is ignored; only the cached flag changes here.
        if ( _characterList.ContainsKey( idx ) == true )
        {
            _characterList[idx]._isLock = isLock;
        }
    }

    public void setMonsterLock( long idx, bool isLock )
    {
        if ( _monsterList.ContainsKey( idx ) == true )
        {
            _monsterList[idx]._isLock = isLock;
        }
    }

    public void addMonsterListData( List<BattleOpenRegionMonsterPramOutPutData> list )
    {
        // Appends rows to the existing roster without clearing it and without a duplicate check,
        // so a row whose idx is already stored makes Dictionary.Add throw after earlier rows were
        // added. Lock flags are not copied from these rows.
        foreach ( BattleOpenRegionMonsterPramOutPutData data in list )
        {
            Monster monster = new Monster();

            monster._idx = data._idx;
            monster._designId = data._monsterId;
            monster._conditionId = data._conditionId;
            monster._enchantLevel = data._enchantLevel;
            monster._firstmetTime = data._firstmetTime;
            monster._firstmetTimeDouble = data._firstmetTimeDouble;
            monster._skill1EnchantLevel = data._skill1EnchantLevel;
            monster._skill2EnchantLevel = data._skill2EnchantLevel;
            monster._skill3EnchantLevel = data._skill3EnchantLevel;
            monster._skill4EnchantLevel = data._skill4EnchantLevel;
            monster._skill5EnchantLevel = data._skill5EnchantLevel;

            _monsterList.Add( monster._idx, monster );
        }
    }


    /************************************************************************/
    // Monster Popular
    /************************************************************************/
    public void setPopularMonsterListData( List<int> list )
    {
        // Replaces the popular monster ids with the given ids in order; duplicates in the input
        // are kept.
        _popularMonsterList.Clear();

        foreach ( int data in list )
        {
            _popularMonsterList.Add( data );
        }
    }
    public bool isPopularMonster( int id )
    {
        // Linear search over the id list.
        return _popularMonsterList.Contains( id );
    }


    /************************************************************************/
    // World
    /************************************************************************/
    public void setWorldListData( List<GetWorldPramOutPutData> list )
    {
        // Rebuilds the world table. A seeded entry for worldId 1 with idx 0 and state 4 is added
        // first, so AddWorld logs and drops any server row that also carries worldId 1.
        _worldList.Clear();

        World start = new World();
        start._idx = 0;
        start._worldId = 1;
        start._state = 4;
        AddWorld( start );

        foreach ( GetWorldPramOutPutData data in list )
        {
            // The three *Double fields are turned into DateTime with Util.gettimeof64bit and
            // written back into the row before being copied, so the caller's row changes as well.
            data._findDungeonLimit = Util.gettimeof64bit( data._findDungeonLimitDouble );
            data._findMonsterLimit = Util.gettimeof64bit( data._findMonsterLimitDouble );
            data._findEssenceUpdate = Util.gettimeof64bit( data._findEssenceUpdateDouble );

            World world = new World();

            world._idx = data._idx;
            world._worldId = data._worldId;
            world._state = data._state;
            world._intimacy = data._intimacy;
            world._findDungeonId = data._findDungeonId;
            world._findDungeonLimit = data._findDungeonLimit;
            world._findDungeonLimitDouble = data._findDungeonLimitDouble;

            // A found dungeon whose limit is less than 1 ms ahead of the current clock is treated
            // as expired and its id cleared. The clock is DateTime.UtcNow plus nine hours, the
            // same reference the other time checks in this class use.
            if ( 0 < world._findDungeonId )
            {
                TimeSpan remain = world._findDungeonLimit - System.DateTime.UtcNow.AddHours( 9 );

                if ( 1 > remain.TotalMilliseconds )
                {
                    world._findDungeonId = 0;
                }
            }

            world._findMonsterId = data._findMonsterId;
            world._findMonsterLimit = data._findMonsterLimit;
            world._findMonsterLimitDouble = data._findMonsterLimitDouble;
            world._findBossMonsterIdx = data._findBossMonsterIdx;

            // Found-monster rules: an ordinary monster past its limit is cleared, and the boss idx
            // survives only for a WorldBoss whose limit is still ahead. A monster of any boss type
            // keeps its _findMonsterId after the limit passes.
            if ( 0 < world._findMonsterId )
            {
                DesignMonster designData = TableManager.Instance.GetMonster( world._findMonsterId );

                TimeSpan remain = world._findMonsterLimit - System.DateTime.UtcNow.AddHours( 9 );

                if ( designData._isBoss == DesignMonster.BossType.None
                     && 1 > remain.TotalMilliseconds )
                {
                    world._findMonsterId = 0;
                }

                if ( designData._isBoss != DesignMonster.BossType.WorldBoss
                     || 1 > remain.TotalMilliseconds )
                {
                    world._findBossMonsterIdx = 0;
                }
            }
            else
            {
                // With no found monster, any boss idx from the row is discarded.
                world._findBossMonsterIdx = 0;
            }

            world._dungeonIdx = data._dungeonIdx;

            // 캐릭터 탐색
            world._year = data._year;
            world._cycle = data._cycle;
            world._month = data._month;
            world._turn = data._turn;
            world._totalTurn = data._totalTurn;
            world._charIdx = data._charIdx;
            world._charId = data._charId;

            // 에센스 탐색
            world._findEssenceIdx = data._findEssenceIdx;
            world._findEssenceUpdate = data._findEssenceUpdate;
            world._findEssenceUpdateDouble = data._findEssenceUpdateDouble;
            world._findEssenceLastOwner = data._findEssenceLastOwner;

            world._shortenTurn = data._shortenTurn;
            world._campId = data._campId;
            world._suppressorIdx = data._suppressorIdx;
            world._stabilityPoint = data._stabilityPoint;
            world._stabilityLevel = data._stabilityLevel;
            world._eventEssenceIdx = data._eventEssenceIdx;

            world._findMonsterHp = data._findMonsterHp;
            world._findMonsterCnt = data._findMonsterCnt;

            // Debug output only when the world carries an event essence.
            if( world._eventEssenceIdx > 0 )
            {
                Debug.Log(string.Format("eventEssenceIdx = {0}", world._eventEssenceIdx));
            }

            // AddWorld skips a worldId already present, which is how a repeated worldId among the
            // rows is handled.
            AddWorld( world );
        }
    }

    public void SetWorld( GetWorldPramOutPutData data )
    {
        // Builds one World with the same field mapping and expiry rules as a row of
        // setWorldListData, then hands it to SetWorld(World), which replaces any stored world with
        // that worldId and refreshes the map. The row's DateTime fields are rewritten here too.
        data._findDungeonLimit = Util.gettimeof64bit( data._findDungeonLimitDouble );
        data._findMonsterLimit = Util.gettimeof64bit( data._findMonsterLimitDouble );
        data._findEssenceUpdate = Util.gettimeof64bit( data._findEssenceUpdateDouble );

        World world = new World();

        world._idx = data._idx;
        world._worldId = data._worldId;
        world._state = data._state;
        world._intimacy = data._intimacy;
        world._findDungeonId = data._findDungeonId;
        world._findDungeonLimit = data._findDungeonLimit;
        world._findDungeonLimitDouble = data._findDungeonLimitDouble;

        if ( 0 < world._findDungeonId )
        {
            TimeSpan remain = world._findDungeonLimit - System.DateTime.UtcNow.AddHours( 9 );

            if ( 1 > remain.TotalMilliseconds )
            {
                world._findDungeonId = 0;
            }
        }

        world._findMonsterId = data._findMonsterId;
        world._findMonsterLimit = data._findMonsterLimit;
        world._findMonsterLimitDouble = data._findMonsterLimitDouble;
        world._findBossMonsterIdx = data._findBossMonsterIdx;

        if( 0 < world._findMonsterId )
        {
            DesignMonster designData = TableManager.Instance.GetMonster( world._findMonsterId );

            TimeSpan remain = world._findMonsterLimit - System.DateTime.UtcNow.AddHours( 9 );

            if ( designData._isBoss == DesignMonster.BossType.None
                 && 1 > remain.TotalMilliseconds )
            {
                world._findMonsterId = 0;
            }

            if ( designData._isBoss != DesignMonster.BossType.WorldBoss
                 || 1 > remain.TotalMilliseconds )
            {
                world._findBossMonsterIdx = 0;
            }
        }
        else
        {
            world._findBossMonsterIdx = 0;
        }

        world._dungeonIdx = data._dungeonIdx;

        // 캐릭터 탐색
        world._year = data._year;
        world._cycle = data._cycle;
        world._month = data._month;
        world._turn = data._turn;
        world._totalTurn = data._totalTurn;
        world._charIdx = data._charIdx;
        world._charId = data._charId;

        // 에센스 탐색
        world._findEssenceIdx = data._findEssenceIdx;
        world._findEssenceUpdate = data._findEssenceUpdate;
        world._findEssenceUpdateDouble = data._findEssenceUpdateDouble;
        world._findEssenceLastOwner = data._findEssenceLastOwner;

        world._shortenTurn = data._shortenTurn;
        world._campId = data._campId;
        world._suppressorIdx = data._suppressorIdx;
        world._stabilityPoint = data._stabilityPoint;
        world._stabilityLevel = data._stabilityLevel;
        world._eventEssenceIdx = data._eventEssenceIdx;

        world._findMonsterHp = data._findMonsterHp;
        world._findMonsterCnt = data._findMonsterCnt;

        SetWorld( world );
    }

    /// World 설정
    public void SetWorld( World data )
    {
        // Replaces the stored world for this worldId, or adds it if absent.
        if ( _worldList.ContainsKey( data._worldId ) == true )
        {
            _worldList.Remove( data._worldId );
        }

        _worldList.Add( data._worldId, data );

        // The map refresh runs only when the last scene name is "World" and the current scene is a
        // WorldScene that has a WorldManager.
        if ( SceneDirector.GetLastScene().Equals( "World" ) )
        {
            WorldScene scene = SceneDirector.GetCurScene() as WorldScene;

            if ( null != scene )
            {
                WorldManager worldManager = scene.GetWorldManager();

                if ( null != worldManager )
                {
                    worldManager.UpdateWorldState( data._worldId );
                }
            }
        }
    }

    /// World 추가
    public void AddWorld( World data )
    {
        // Insert-only: an existing worldId is logged and kept, and there is no map refresh, unlike
        // SetWorld.
        if ( _worldList.ContainsKey( data._worldId ) )
        {
            Log.Normal( "Exist World Data - " + data._worldId );
            return;
        }

        _worldList.Add( data._worldId, data );
    }

    /// 리스트의 World 삭제
    public void RemoveWorld( int worldId )
    {
        // An unknown worldId returns without touching the map; after a removal the map is asked to
        // refresh that world.
        if ( _worldList.ContainsKey( worldId ) == false )
        {
            return;
        }

        _worldList.Remove( worldId );

        if ( SceneDirector.GetLastScene().Equals( "World" ) )
        {
            WorldScene scene = SceneDirector.GetCurScene() as WorldScene;

            if ( null != scene )
            {
                WorldManager worldManager = scene.GetWorldManager();

                if ( null != worldManager )
                {
                    worldManager.UpdateWorldState( worldId );
                }
            }
        }
    }

    /// id로 World를 찾아서 반환
    public World GetWorld( int id )
    {
        // While an expedition is active the world comes from _expeditionInfo; otherwise null for
        // an unknown id.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.GetWorld( id );
        }

        if ( _worldList.ContainsKey( id ) == false )
        {
            return null;
        }

        return _worldList[id];
    }

    /// dungeonId로 World를 찾아서 반환
    public World GetWorldByDungeonIdx( long idx )
    {
        // Returns the first world in enumeration order whose _dungeonIdx equals idx, or null; this
        // reads _worldList directly, with no expedition redirect.
        World world = null;

        foreach ( KeyValuePair<int, World> obj in _worldList )
        {
            if ( obj.Value._dungeonIdx == idx )
            {
                world = obj.Value;
                break;
            }
        }

        return world;
    }

    /// World를 List로 반환
    public List<World> GetWorldList()
    {
        // A new list of the stored worlds, so adding to or removing from it does not change
        // _worldList.
        List<World> list = new List<World>();

        foreach ( KeyValuePair<int, World> obj in _worldList )
        {
            list.Add( obj.Value );
        }

        return list;
    }

    /// World 보유 데이터 수를 얻기
    public int GetWorldCount()
    {
        return _worldList.Count;
    }

    /// essenceIdx로 World를 찾아서 반환
    public World GetWorldByEssenceIdx( long idx )
    {
        // Linear search for the first world whose _findEssenceIdx equals idx; null if none
        // matches.
        World world = null;

        foreach ( KeyValuePair<int, World> obj in _worldList )
        {
            if ( obj.Value._findEssenceIdx == idx )
            {
                world = obj.Value;
                break;
            }
        }

        return world;
    }

	/// newEssenceIdx로 OtherWorld 반환
	public OtherWorldTile GetOtherWorldBySanctumIdx( long idx )
	{
		// Looks through other-world tiles rather than worlds, returning the first tile whose
		// _newEssenceIdx equals idx, or null.
		OtherWorldTile tile = null;

		foreach( KeyValuePair< int, OtherWorldTile > obj in _otherWorldTileList )
		{
			if( obj.Value._newEssenceIdx == idx )
			{
				tile = obj.Value;
				break;
			}
		}

		return tile;
	}


    /// eventEssenceIdx로 World를 찾아서 반환
    public World GetWorldByEventEssenceIdx( long idx )
    {
        // Same search on _eventEssenceIdx.
        World world = null;

        foreach ( KeyValuePair<int, World> obj in _worldList )
        {
            if ( obj.Value._eventEssenceIdx == idx )
            {
                world = obj.Value;
                break;
            }
        }

        return world;
    }

    /// 탐색중인 월드 갯수 반환
    public int GetSearchWorldCount()
    {
        // Counts worlds with a character exploring them (a positive _charIdx) and adds the number
        // of stored camps; two exploring worlds and one camp give 3.
        int count = 0;

        foreach ( KeyValuePair<int, World> obj in _worldList )
        {
            if ( 0 < obj.Value._charIdx )
            {
                count++;
            }
        }

        count += GetDeployWorldCampCount();

        return count;
    }

    public int GetMaxSearchWorldCount()
    {
        // Takes _maxExplore from the honor row for the player's honor points and lets UnionManager
        // adjust it for the Search_Max_Count function.
        DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint( Global.Instance._GameData._honorPoint );

        int count = UnionManager.CalcUnionValue( honor._maxExplore, DesignUnionLevel.FunctionType.Search_Max_Count );

        return count;
    }

    /// 탐색가능한 월드 인지 체크
    public bool PossibleSearchWorld( int worldID )
    {
        // During an expedition the answer comes from _expeditionInfo. Otherwise worldID can be
        // explored when some stored world in state 4 lists it in its design _openAreaList.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.PossibleSearchWorld( worldID );
        }

        DesignWorld worldData = null;

        foreach ( KeyValuePair<int, World> obj in _worldList )
        {
            // Only worlds in state 4 open areas; the seeded worldId 1 from setWorldListData has
            // this state.
            if ( obj.Value._state != 4 )
            {
                continue;
            }

            worldData = obj.Value.GetDesignWorld();

            if ( 0 == worldData._openAreaList.Count )
            {
                continue;
            }

            foreach ( int openAreaId in worldData._openAreaList )
            {
                if ( openAreaId == worldID )
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// 다음에 탐색가능한 월드 인지 체크
    public bool NextPossibleSearchWorld( int worldID )
    {
        // Checks two steps out: first collects every area opened by a stored world in state 4,
        // then returns true when any of those areas' own design _openAreaList contains worldID. An
        // area opened in one step is not reported unless it is also reached in two.
        List<int> possibleList = new List<int>();
        DesignWorld worldData = null;

        foreach ( KeyValuePair<int, World> obj in _worldList )
        {
            if ( obj.Value._state != 4 )
            {
                continue;
            }

            worldData = obj.Value.GetDesignWorld();

            if ( 0 == worldData._openAreaList.Count )
            {
                continue;
            }

            foreach ( int openAreaId in worldData._openAreaList )
            {
                if ( possibleList.Contains( openAreaId ) == false )
                {
                    possibleList.Add( openAreaId );
                }
            }
        }

        foreach ( int possibleID in possibleList )
        {
            // Design data is read for areas that need not be stored in _worldList.
            worldData = TableManager.Instance.GetWorld( possibleID );

            if ( 0 == worldData._openAreaList.Count )
            {
                continue;
            }

            foreach ( int possibleOpenAreaId in worldData._openAreaList )
            {
                if ( possibleOpenAreaId == worldID )
                {
                    return true;
                }
            }
        }

        return false;
    }

    public long FindLongSearchWorld()
    {
        // Finds the longest remaining exploration, in seconds, over worlds with a character
        // assigned. Remaining turns are the world's start total turn plus turns needed, minus
        // shortened turns, minus the scheduler's current total turn, floored at 0. For example
        // start 100, need 12, shortened 2 and now 105 give 5 turns; with SCHEDULE_TURNTIME 60 that
        // is 300 seconds. Returns 0 when nothing is still running.
        long max = 0;

        int possiblePassTurn = 0;
        int passTurn = 0;
        long minSearchSec = 0; ;

        foreach ( KeyValuePair<int, World> obj in _worldList )
        {
            if ( obj.Value._charIdx == 0 )
            {
                continue;
            }

            // Turn needs come from Global.Instance.GetInventory(), not from this instance.
            possiblePassTurn = Global.Instance.GetInventory().GetExploreTurn( obj.Key, obj.Value._charIdx );
            passTurn = ( int )( obj.Value._totalTurn + possiblePassTurn - obj.Value._shortenTurn - Scheduler.Instance._data._totalTurn );
            passTurn = Mathf.Max( 0, passTurn );

            // 완료시
            if ( 0 >= passTurn )
            {
                continue;
            }

            // The turn length is parsed from game config on each pass; a value that is not an
            // integer makes int.Parse throw.
            minSearchSec = passTurn * int.Parse( TableManager.Instance.GetGameConfig( "SCHEDULE_TURNTIME" ) );

            if ( max < minSearchSec )
            {
                max = minSearchSec;
            }
        }

        return max;
    }

    public List<World> GetSearchCompleteWorldList()
    {
        // Collects worlds in state 4 with an assigned character whose remaining turns, computed as
        // in FindLongSearchWorld, have reached 0, ordered by descending worldId.
        List<World> list = new List<World>();

        int possiblePassTurn = 0;
        int passTurn = 0;

        foreach ( KeyValuePair<int, World> obj in _worldList )
        {
            if ( obj.Value._charIdx == 0 )
            {
                continue;
            }

            if ( obj.Value._state != 4 )
            {
                continue;
            }

            possiblePassTurn = Global.Instance.GetInventory().GetExploreTurn( obj.Key, obj.Value._charIdx );
            passTurn = ( int )( obj.Value._totalTurn + possiblePassTurn - obj.Value._shortenTurn - Scheduler.Instance._data._totalTurn );
            passTurn = Mathf.Max( 0, passTurn );

            // 완료시
            if ( 0 >= passTurn )
            {
                list.Add( obj.Value );
            }
        }

        list.Sort( SortByWorldID );

        return list;
    }

    /// World를 worldId 내림차순으로 정렬
    private int SortByWorldID( World a, World b )
    {
        // Compares b to a, so higher worldIds come first.
        return  b ._worldId.CompareTo(  a ._worldId );
    }

	
    /************************************************************************/
    // Dungeon
    /************************************************************************/
    public void setDungeonListData( List<GetDungeonPramOutPutData> list )
    {
        // Rebuilds the dungeon table from server rows; each dungeon's _worldId is taken from the
        // world whose _dungeonIdx matches.
        _dungeonList.Clear();

        foreach ( GetDungeonPramOutPutData data in list )
        {
            Dungeon dungeon = new Dungeon();

            dungeon._idx = data._idx;
            dungeon._dungeonId = data._dungeonId;
            dungeon._extend = data._extend;
            dungeon._monSlot1 = data._monSlot1;
            dungeon._monSlot2 = data._monSlot2;
            dungeon._monSlot3 = data._monSlot3;
            dungeon._charSlot1 = data._charSlot1;
            // A dungeon whose idx no stored world holds keeps its default _worldId, so worlds should
            // be loaded before dungeons.
            World world = GetWorldByDungeonIdx( dungeon._idx );
            if( world != null )
                dungeon._worldId = world._worldId;
            dungeon._expeditionCount = data._expeditionCount;
            // Dungeon state is reset to null on every reload.
            dungeon._dungeonState = null;
            dungeon._reservesRemain = data._reservesRemain;
            dungeon._reservesLimit = data._reservesLimit;

            // AddDungeon logs and drops a repeated idx.
            AddDungeon( dungeon );
        }
    }

    public void setDungeonEventListData( List<DungeonEvent> list )
    {
        // Upserts events by dungeon idx without clearing the table. The start and end strings are
        // parsed with Convert.ToDateTime, which reads them in the current culture and throws on
        // text it cannot parse.
        foreach ( DungeonEvent data in list )
        {
            if ( _dicDungeonEvent.ContainsKey( data._dungeonIdx ) )
            {
                _dicDungeonEvent.Remove( data._dungeonIdx );
            }

            data._startTime = Convert.ToDateTime( data._strStartTime );
            data._endTime = Convert.ToDateTime( data._strEndTime );

            _dicDungeonEvent.Add( data._dungeonIdx, data );
        }

        // The DungeonEvent tutorial check runs only when that tutorial is not yet complete and the
        // list carries at least one event.
        if ( true == Tutorial.IsTutorialComplete( DesignTutorial.Group.DungeonEvent ) )
        {
        }
        else
        {
            if ( list.Count > 0 )
            {
                Tutorial.CheckTutorial( DesignTutorial.Group.DungeonEvent );
            }
        }
    }

    public DungeonEvent GetDungeonEvent( long idx )
    {
        // During an expedition events come from _expeditionInfo; otherwise null for an unknown
        // dungeon idx.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.GetDungeonEvent( idx );
        }

        if ( _dicDungeonEvent.ContainsKey( idx ) )
        {
            return _dicDungeonEvent[idx];
        }

        return null;
    }

    public List<DungeonEvent> GetDungeonEventList()
    {
        // During an expedition the list comes from _expeditionInfo; otherwise a new list of the
        // stored events.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.GetDungeonEventList();
        }

        List<DungeonEvent> list = new List<DungeonEvent>();

        foreach ( DungeonEvent eventData in _dicDungeonEvent.Values )
        {
            list.Add( eventData );
        }

        return list;
    }

    /// Dungeon 설정
    public void SetDungeon( GetDungeonPramOutPutData data )
    {
        // Same mapping as setDungeonListData for one row, stored through SetDungeon(Dungeon) so an
        // existing idx is replaced.
        Dungeon dungeon = new Dungeon();

        dungeon._idx = data._idx;
        dungeon._dungeonId = data._dungeonId;
        dungeon._extend = data._extend;
        dungeon._monSlot1 = data._monSlot1;
        dungeon._monSlot2 = data._monSlot2;
        dungeon._monSlot3 = data._monSlot3;
        dungeon._charSlot1 = data._charSlot1;
        World world = GetWorldByDungeonIdx( dungeon._idx );
        if( world != null )
            dungeon._worldId = world._worldId;
        dungeon._expeditionCount = data._expeditionCount;
        dungeon._dungeonState = null;
        dungeon._reservesRemain = data._reservesRemain;
        dungeon._reservesLimit = data._reservesLimit;

        SetDungeon( dungeon );
    }

    /// Dungeon 설정
    public void SetDungeon( Dungeon data )
    {
        // Replace-or-add by idx; the world link and the map are not touched here.
        if ( _dungeonList.ContainsKey( data._idx ) == true )
        {
            _dungeonList.Remove( data._idx );
        }

        _dungeonList.Add( data._idx, data );
    }

    /// Dungeon 추가
    public void AddDungeon( GetDungeonPramOutPutData data )
    {
        // Builds a Dungeon from the row and links its world as the other builders do, then inserts
        // it only if the idx is new.
        Dungeon dungeon = new Dungeon();

        dungeon._idx = data._idx;
        dungeon._dungeonId = data._dungeonId;
        dungeon._extend = data._extend;
        dungeon._monSlot1 = data._monSlot1;
        dungeon._monSlot2 = data._monSlot2;
        dungeon._monSlot3 = data._monSlot3;
        dungeon._charSlot1 = data._charSlot1;
        World world = GetWorldByDungeonIdx( dungeon._idx );
        if( world != null )
            dungeon._worldId = world._worldId;
        dungeon._reservesRemain = data._reservesRemain;
        dungeon._reservesLimit = data._reservesLimit;

        AddDungeon( dungeon );
    }

    /// Dungeon 추가
    public void AddDungeon( Dungeon data )
    {
        // Insert-only: an existing idx is logged and kept.
        if ( _dungeonList.ContainsKey( data._idx ) )
        {
            Log.Normal( "Exist Dungeon Data" );
            return;
        }

        _dungeonList.Add( data._idx, data );
    }

    /// 리스트의 Dungeon 삭제
    public void RemoveDungeon( long idx )
    {
        // Removes the dungeon, then clears _dungeonIdx on the world that pointed to it. The world
        // search uses idx, not the dungeon table, so it still finds the world after removal; the
        // map refreshes only when the last scene is "World".
        if ( _dungeonList.ContainsKey( idx ) == false )
        {
            return;
        }

        _dungeonList.Remove( idx );

        World world = GetWorldByDungeonIdx( idx );

        if ( world == null ) return;

        world._dungeonIdx = 0;

        if ( SceneDirector.GetLastScene().Equals( "World" ) )
        {
            WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
            WorldManager worldManager = scene.GetWorldManager();
            worldManager.UpdateWorldState( world._worldId );
        }
    }

    public Dungeon GetDungeonByDesignId( int dungeonId )
    {
        // First dungeon in enumeration order with this design id, or null.
        Dungeon dungeon = null;

        foreach ( Dungeon obj in _dungeonList.Values )
        {
            if ( dungeonId == obj._dungeonId )
            {
                dungeon = obj;
                break;
            }
        }

        return dungeon;
    }

    /// Dungeon을 List로 반환
    public List<Dungeon> getDungeonList()
    {
        // During an expedition the list comes from _expeditionInfo; otherwise a new list of stored
        // dungeons.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.getDungeonList();
        }

        List<Dungeon> list = new List<Dungeon>();

        foreach ( Dungeon obj in _dungeonList.Values )
        {
            list.Add( obj );
        }

        return list;
    }

    /// Dungeon 보유 데이터 수를 얻기
    public int GetDungeonCount()
    {
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.GetDungeonCount();
        }

        return _dungeonList.Count;
    }

    /// 최대 Dungeon 보유 수를 얻기
    public int GetMaxDungeonCount()
    {
        // The honor row's _maxDungeon, adjusted by UnionManager for the Dungeon_Max_Count
        // function.
        DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint( Global.Instance._GameData._honorPoint );

        int count = UnionManager.CalcUnionValue( honor._maxDungeon, DesignUnionLevel.FunctionType.Dungeon_Max_Count );

        return count;
    }

    // 캐릭터가 던전에 있는지 체크 ( 교체시 현재 캐릭터 던전 체크 )
    public Dungeon getCharacterDungeon( long characterIdx, long notSkipDungeonIdx = 0 )
    {
        // Returns the first dungeon whose character slot holds characterIdx, passing over the
        // dungeon whose idx equals notSkipDungeonIdx, so a caller editing that dungeon does not
        // find the character in it. The default 0 passes over only a dungeon with idx 0.
        foreach ( Dungeon obj in _dungeonList.Values )
        {
            if ( obj._idx == notSkipDungeonIdx )
            {
                continue;
            }

            if ( obj._charSlot1 == characterIdx )
            {
                return obj;
            }
        }

        return null;
    }
		
    public World getCharacterExplore( long characterIdx )
    {
        // First world whose exploring character is characterIdx, or null.
        foreach( World obj in _worldList.Values )
        {
            if( obj._charIdx == characterIdx )
            {
                return obj;
            }
        }

        return null;
    }

    public WorldCamp getCharacterCamp( long characterIdx, long notSkipCampIdx = 0 )
    {
        // First camp whose _characterIdx matches, passing over the camp whose _campIdx equals
        // notSkipCampIdx.
        foreach ( WorldCamp obj in _campList.Values )
        {
            if ( obj._campIdx == notSkipCampIdx )
            {
                continue;
            }

            if ( obj._characterIdx == characterIdx )
            {
                return obj;
            }
        }

        return null;
    }

    public bool isCharacterTown( long characterIdx, bool checkOtherWorld = true )
    {
        // Compares against the ten character slots of GetTownState(checkOtherWorld): the
        // expedition's town state when an expedition is active and checkOtherWorld is true,
        // otherwise _townState. GetTownState is called afresh for each slot.
        if ( GetTownState( checkOtherWorld )._charSlot1 == characterIdx
             || GetTownState( checkOtherWorld )._charSlot2 == characterIdx
             || GetTownState( checkOtherWorld )._charSlot3 == characterIdx
             || GetTownState( checkOtherWorld )._charSlot4 == characterIdx
             || GetTownState( checkOtherWorld )._charSlot5 == characterIdx
             || GetTownState( checkOtherWorld )._charSlot6 == characterIdx
             || GetTownState( checkOtherWorld )._charSlot7 == characterIdx
             || GetTownState( checkOtherWorld )._charSlot8 == characterIdx
             || GetTownState( checkOtherWorld )._charSlot9 == characterIdx
             || GetTownState( checkOtherWorld )._charSlot10 == characterIdx
            )
        {
            return true;
        }

        return false;
    }

    // 캐릭터가 배치에 있는지 체크한다. 새로운 배치를 하고있거나 기존배치를 교체할때 현재 캐릭터 배치 체크
    public bool isCharacterDeploy( long characterIdx, long notSkipDungeonIdx = 0, long notSkipEssenceIdx = 0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0, bool checkOtherWorld = true )
    {
        // A character counts as deployed when found in a town slot, a dungeon, an essence, a camp
        // or a guard post, checked in that order; each notSkip argument excludes one record of its
        // kind so the record being edited does not count. Exploration, sanctums, registrations and
        // suppressors are not part of this check.
        if ( isCharacterTown( characterIdx, checkOtherWorld ) == true )
        {
            return true;
        }

        Dungeon d = getCharacterDungeon( characterIdx, notSkipDungeonIdx );

        if ( d != null )
        {
            return true;
        }

        Essence e = getCharacterEssence( characterIdx, notSkipEssenceIdx );

        if ( e != null )
        {
            return true;
        }

        WorldCamp camp = getCharacterCamp( characterIdx, notSkipCampIdx );

        if ( camp != null )
        {
            return true;
        }

        GuardPost gp = getCharacterGuardpost( characterIdx, notSkipGuardpostIdx );

        if ( gp != null )
        {
            return true;
        }

        return false;
    }

    // 캐릭터가 탐색에 있는지 체크
    public bool isCharacterExplore( long characterIdx )
    {
        // True when any world lists characterIdx as its exploring character.
        foreach( KeyValuePair<int, World> obj in _worldList )
        {
            if( characterIdx == obj.Value._charIdx )
            {
                return true;
            }
        }

        return false;
    }

    // 캐릭터가 탐색-주둔캠프에 있는지 체크
    public bool isCharacterCampExplore( long characterIdx, long notSkipCampIdx = 0 )
    {
        // Only worlds with a nonzero _campId are looked at; their camp is fetched by worldId, and
        // a camp whose _campIdx equals notSkipCampIdx is passed over.
        foreach ( KeyValuePair<int, World> obj in _worldList )
        {
            if ( obj.Value._campId == 0 )
            {
                continue;
            }

            WorldCamp camp = GetWorldCamp( obj.Value._worldId );

            if( camp != null && camp._campIdx != notSkipCampIdx
                && characterIdx == camp._characterIdx )
            {
                return true;
            }
        }

        return false;
    }

    // 캐릭터가 탐색-감시초소에 있는지 체크
    public bool isCharacterWatchHouseExplore( long characterIdx, long notSkipGuardpostIdx = 0 )
    {
        // A characterIdx of 0 matches nothing, since every pass skips in that case. The guard post
        // keyed by notSkipGuardpostIdx is passed over.
        foreach ( KeyValuePair<long, GuardPost> obj in _guardPostList )
        {
            if( characterIdx == 0 )
            {
                continue;
            }

            if ( obj.Key != notSkipGuardpostIdx
                && characterIdx == obj.Value._charIdx )
            {
                return true;
            }
        }

        return false;
    }

    public bool isCharacterRegistration( long characterIdx, long notSkipRegistrationIdx = 0 )
    {
        // Zero never matches. Searches every registration's character list, passing over the
        // registration whose _registrationIdx equals notSkipRegistrationIdx.
        if ( characterIdx == 0 )
        {
            return false;
        }

        foreach ( RegistrationParam param in _registrationList )
        {
            foreach( long characterId in param._registrationData._characterList )
            {
                if( characterIdx == characterId
                    && param._registrationData._registrationIdx != notSkipRegistrationIdx )
                {
                    return true;
                }
            }
        }

        return false;
    }
    
    public NewEssenceData getCharacterSanctum( long characterIdx, long notSkipSanctumIdx = 0 )
    {
        // Looks through new essences for one where the current user's entry holds this character,
        // passing over the one whose idx equals notSkipSanctumIdx; essences without an entry for
        // the user are ignored.
        foreach( NewEssenceData obj in _newEssenceList.Values )
        {
            if ( obj._idx == notSkipSanctumIdx )
            {
                continue;
            }

            NewEssenceUser essenceUser = obj.GetEventEssenceUser( Global.Instance._GameData._userId );

            if ( null == essenceUser )
            {
                continue;
            }

            if ( essenceUser._charIdx == characterIdx )
            {
                return obj;
            }
        }

        return null;
    }

    public bool isCharacterSanctum( long characterIdx, long notSkipSanctumIdx = 0 )
    {
        // Checks new essences first; if none matches, the result of isCharacterEventEssence, which
        // covers event essences in state 1, is returned.
        if ( characterIdx == 0 )
        {
            return false;
        }

        foreach ( NewEssenceData obj in _newEssenceList.Values )
        {
            NewEssenceUser essenceUser = obj.GetEventEssenceUser( Global.Instance._GameData._userId );

            if ( null == essenceUser )
            {
                continue;
            }

            if ( essenceUser._charIdx == characterIdx
                 && obj._idx != notSkipSanctumIdx )
            {
                return true;
            }
        }

        return isCharacterEventEssence( characterIdx, notSkipSanctumIdx );
    }

	public bool isCharacterSanctumInvite( long characterIdx, long notSkipSanctumIdx = 0 )
	{
		// True when the character is placed, for the current user, in an event essence in state 3,
		// either in _eventEssenceList or in GameData's invite request list, excluding the one
		// whose idx equals notSkipSanctumIdx. Failing both, the state 1 check of
		// isCharacterEventEssence decides.
		if( characterIdx == 0 )
		{
			return false;
		}

		foreach( NewEssenceData obj in _eventEssenceList.Values )
		{
			NewEssenceUser essenceUser = obj.GetEventEssenceUser( Global.Instance._GameData._userId );

			if ( obj._essenceState != 3 )
			{
				continue;
			}

			if( null == essenceUser )
			{
				continue;
			}

			if( essenceUser._charIdx == characterIdx
				 && obj._idx != notSkipSanctumIdx )
			{
				return true;
			}
		}

		foreach ( NewEssenceData inviteObj in Global.Instance._GameData._eventEssenceInviteRequestDataList.Values )
		{
			NewEssenceUser essenceUser = inviteObj.GetEventEssenceUser( Global.Instance._GameData._userId );

			if ( inviteObj._essenceState != 3 )
			{
				continue;
			}

			if ( null == essenceUser )
			{
				continue;
			}

			if ( essenceUser._charIdx == characterIdx
				 && inviteObj._idx != notSkipSanctumIdx )
			{
				return true;
			}
		}
		
		return isCharacterEventEssence( characterIdx, notSkipSanctumIdx );
	}

    public bool isCharacterSuppressor( long characterIdx, long notSkipIdx = 0 )
    {
        // Zero never matches; otherwise true when any suppressor other than the one with idx
        // notSkipIdx holds the character.
        if ( characterIdx == 0 )
        {
            return false;
        }

        foreach ( SuppressorData obj in _suppressorDataList.Values )
        {
            if ( obj._characterIdx == characterIdx
                 && obj._idx != notSkipIdx )
            {
                return true;
            }
        }

        return false;
    }

    public NewEssenceData getCharacterEventEssence( long characterIdx, long notSkipSanctumIdx = 0 )
    {
        // Only event essences in state 1 with an entry for the current user are considered; the
        // first whose entry holds the character is returned.
        foreach ( NewEssenceData obj in _eventEssenceList.Values )
        {
            if ( obj._idx == notSkipSanctumIdx )
            {
                continue;
            }

            if ( obj._essenceState != 1 )
            {
                continue;
            }

            NewEssenceUser essenceUser = obj.GetEventEssenceUser( Global.Instance._GameData._userId );

            if ( null == essenceUser )
            {
                continue;
            }

            if ( essenceUser._charIdx == characterIdx )
            {
                return obj;
            }
        }

        return null;
    }

    public bool isCharacterEventEssence( long characterIdx, long notSkipSanctumIdx = 0 )
    {
        // Boolean form of getCharacterEventEssence with an early false for idx 0.
        if ( characterIdx == 0 )
        {
            return false;
        }

        foreach ( NewEssenceData obj in _eventEssenceList.Values )
        {
            if ( obj._essenceState != 1 )
            {
                continue;
            }

            NewEssenceUser essenceUser = obj.GetEventEssenceUser( Global.Instance._GameData._userId );

            if ( null == essenceUser )
            {
                continue;
            }

            if ( essenceUser._charIdx == characterIdx
                 && obj._idx != notSkipSanctumIdx )
            {
                return true;
            }
        }

        return false;
    }

    public NewEssenceData getCharacterEventEssenceInvite( long characterIdx, long notSkipSanctumIdx = 0 )
    {
        // Same search for state 3 essences, first in _eventEssenceList, then in GameData's invite
        // request list; the stored list wins when both hold a match.
        foreach ( NewEssenceData obj in _eventEssenceList.Values )
        {
            if ( obj._idx == notSkipSanctumIdx )
            {
                continue;
            }

            if ( obj._essenceState != 3 )
            {
                continue;
            }

			NewEssenceUser essenceUser = obj.GetEventEssenceUser( Global.Instance._GameData._userId );

            if ( null == essenceUser )
            {
                continue;
            }

            if ( essenceUser._charIdx == characterIdx )
            {
                return obj;
            }
        }

        foreach ( NewEssenceData inviteObj in Global.Instance._GameData._eventEssenceInviteRequestDataList.Values )
        {
            if ( inviteObj._idx == notSkipSanctumIdx )
            {
                continue;
            }

            if ( inviteObj._essenceState != 3 )
            {
                continue;
            }

            NewEssenceUser essenceUser = inviteObj.GetEventEssenceUser( Global.Instance._GameData._userId );

            if ( null == essenceUser )
            {
                continue;
            }

            if ( essenceUser._charIdx == characterIdx )
            {
                return inviteObj;
            }
        }

        return null;
    }

    public bool isCharacterEventEssenceInvite( long characterIdx, long notSkipSanctumIdx = 0 )
    {
        // Boolean form of getCharacterEventEssenceInvite with an early false for idx 0; the
        // notSkip idx is excluded in both loops.
        if ( characterIdx == 0 )
        {
            return false;
        }

        foreach ( NewEssenceData obj in _eventEssenceList.Values )
        {
            if ( obj._essenceState != 3 )
            {
                continue;
            }

            NewEssenceUser essenceUser = obj.GetEventEssenceUser( Global.Instance._GameData._userId );

            if ( null == essenceUser )
            {
                continue;
            }

            if ( essenceUser._charIdx == characterIdx
                 && obj._idx != notSkipSanctumIdx )
            {
                return true;
            }
        }

        foreach ( NewEssenceData inviteObj in Global.Instance._GameData._eventEssenceInviteRequestDataList.Values )
        {
            if ( inviteObj._idx == notSkipSanctumIdx )
            {
                continue;
            }

            if ( inviteObj._essenceState != 3 )
            {
                continue;
            }

            NewEssenceUser essenceUser = inviteObj.GetEventEssenceUser( Global.Instance._GameData._userId );

            if ( null == essenceUser )
            {
                continue;
            }

            if ( essenceUser._charIdx == characterIdx
                 && inviteObj._idx != notSkipSanctumIdx )
            {
                return true;
            }
        }

        return false;
    }

    // 몬스터가 던전에  있는지 체크
    public Dungeon getMonsterDungeon( long monsterIdx, long notSkipDungeonIdx = 0 )
    {
        // First dungeon other than notSkipDungeonIdx whose three monster slots include monsterIdx,
        // or null.
        foreach ( Dungeon d in _dungeonList.Values )
        {
            if ( notSkipDungeonIdx != d._idx )
            {
                if ( d._monSlot1 == monsterIdx || d._monSlot2 == monsterIdx || d._monSlot3 == monsterIdx )
                {
                    return d;
                }
            }
        }

        return null;
    }

    // idx로 dungeon 데이터 획득
    public Dungeon GetDungeon( long dungeonIdx )
    {
        // During an expedition the dungeon comes from _expeditionInfo before the negative-idx
        // check; otherwise a negative or unknown idx gives null.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.GetDungeon( dungeonIdx );
        }

        if ( dungeonIdx < 0 )
        {
            return null;
        }

        if ( _dungeonList.ContainsKey( dungeonIdx ) == false )
        {
            return null;
        }

        return _dungeonList[dungeonIdx];
    }
	
    // idx로 Owner dungeon 데이터 획득
    public Dungeon GetDungeonOnlyOwner( long dungeonIdx )
    {
        // Same lookup limited to the player's own dungeons, with no expedition redirect.
        if ( dungeonIdx < 0 )
        {
            return null;
        }

        if ( _dungeonList.ContainsKey( dungeonIdx ) == false )
        {
            return null;
        }

        return _dungeonList[dungeonIdx];
    }

    // 몬스터가 배치에 있는지 체크 ( 새로운 배치를 하고있거나 기존배치를 교체할때 현재 몬스터 배치 체크 )
    public bool isMonsterDeploy( long monsterIdx, long notSkipDungeonIdx, long notSkipEssenceIdx )
    {
        // A monster counts as deployed when it sits in a dungeon or an essence defence slot,
        // excluding the record named by each notSkip argument; towns and camps are not checked for
        // monsters.
        Dungeon d = getMonsterDungeon( monsterIdx, notSkipDungeonIdx );
        if ( d != null )
        {
            return true;
        }
        Essence e = getMonsterEssence( monsterIdx, notSkipEssenceIdx );
        if ( e != null )
        {
            return true;
        }
        return false;
    }

    /************************************************************************/
    // Facility 
    /************************************************************************/
    public void setTownListData( List<GetTownPramOutPutData> list )
    {
        // 마을 시설
        _townList.Clear();
        // Both the town list and the per-facility counts are cleared, so AddTown rebuilds the
        // counts from zero.
        _townCountList.Clear();

        foreach ( GetTownPramOutPutData _data in list )
        {
            // The time is converted in place on the server row before Town.Copy reads it.
            _data._time = Util.gettimeof64bit( _data._timeDouble );

            Town town = new Town();

            town.Copy( _data );
            // AddTown drops a row whose idx or slot is already taken, so a later row for an
            // occupied slot is lost.
            AddTown( town );

        }
    }

    /// Town 설정
    public void SetTown( GetTownPramOutPutData data )
    {
        data._time = Util.gettimeof64bit( data._timeDouble );

        Town town = new Town();

        town.Copy( data );

        SetTown( town );
    }

    /// Town 설정
    public void SetTown( Town data )
    {
        // Replaces a town by idx while keeping _townCountList consistent: the old entry's facility
        // count is decremented and its key removed at 0, then the new entry's facility count is
        // incremented. Replacing idx 5, stored as facility 10 with count 2, by a facility 12 entry
        // leaves facility 10 at 1 and facility 12 at 1; replacing with the same facility leaves
        // its count unchanged.
        int count = 0;

        if ( _townList.ContainsKey( data._idx ) == true )
        {
            Town copyData = null;
            _townList.TryGetValue( data._idx, out copyData );

            _townList.Remove( data._idx );

            count = 0;
            // TryGetValue leaves count at 0 when the key is absent, so the decrement below gives
            // −1 and the key stays absent.
            if ( _townCountList.TryGetValue( copyData._facilityId, out count ) == true )
            {
                _townCountList.Remove( copyData._facilityId );
            }

            count--;

            if ( 1 > count )
            {
                _townCountList.Remove( copyData._facilityId );
            }
            else
            {
                _townCountList.Add( copyData._facilityId, count );
            }
        }

        // Unlike AddTown, no slot check is made here.
        _townList.Add( data._idx, data );

        count = 0;
        if ( _townCountList.TryGetValue( data._facilityId, out count ) == true )
        {
            _townCountList.Remove( data._facilityId );
        }

        count++;
        _townCountList.Add( data._facilityId, count );
    }

    /// Town 추가
    public void AddTown( GetTownPramOutPutData data )
    {
        Town town = new Town();

        town.Copy( data );

        AddTown( town );
    }

    /// Town 추가
    public void AddTown( Town data )
    {
        // Rejects a town whose idx or slot is already in use, logging in both cases, then raises
        // the facility count by 1.
        if ( _townList.ContainsKey( data._idx ) )
        {
            Log.Normal( "Exist Town Data" );
            return;
        }

        // Slot uniqueness is checked by a full scan of stored towns.
        foreach ( KeyValuePair<long, Town> pair in _townList )
        {
            if ( pair.Value._slot == data._slot )
            {
                Log.Normal( "Exist Town Data - duplicate slot" );
                return;
            }
        }

        _townList.Add( data._idx, data );

        int count = 0;
        if ( _townCountList.TryGetValue( data._facilityId, out count ) == true )
        {
            _townCountList.Remove( data._facilityId );
        }

        count++;
        _townCountList.Add( data._facilityId, count );
    }

    /// 리스트의 Town 삭제
    public void RemoveTown( long idx )
    {
        // Removes a town and lowers its facility count, dropping the key when the count reaches 0;
        // removing the last facility 10 town leaves no facility 10 key.
        if ( _townList.ContainsKey( idx ) == false )
        {
            return;
        }

        Town town = null;
        _townList.TryGetValue( idx, out town );

        _townList.Remove( idx );

        int count = 0;
        if ( _townCountList.TryGetValue( town._facilityId, out count ) == true )
        {
            _townCountList.Remove( town._facilityId );
        }

        count--;

        if ( 1 > count )
        {
            _townCountList.Remove( town._facilityId );
        }
        else
        {
            _townCountList.Add( town._facilityId, count );
        }
    }

    /// 설치한 시설 숫자 반환
    public int GetTownCount( int facilityId )
    {
        // A missing key yields 0 because TryGetValue sets the out value to its default.
        int count = 0;
        _townCountList.TryGetValue( facilityId, out count );

        return count;
    }

    /// 설치한 시설 숫자 반환
    public int GetTownCount()
    {
        return _townList.Count;
    }

    /// 설치한 시설 데이터 to facility_id ( 없을 시 최초 데이터 생성 후 반환 )
    public Town GetTownFacility( int facilityId )
    {
        // During an expedition the town comes from _expeditionInfo. Otherwise returns the first
        // stored town with this facility id, or a fresh Town set up from the design table that is
        // not added to the list; isPubUpdate and getNextPubUpdate read an _idx of 0 as no built
        // facility.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.GetTownFacility( facilityId );
        }

        DesignFacility designData = TableManager.Instance.GetFacility( facilityId );

        Town town = new Town();
        town.Init();
        town._facilityId = facilityId;
        town._type = ( short )designData._type;

        foreach ( KeyValuePair<long, Town> obj in _townList )
        {
            if ( obj.Value._facilityId == facilityId )
            {
                town = obj.Value;
                break;
            }
        }

        return town;
    }

    /// 설치한 시설 데이터 to slot ( 없을 시 최초 데이터 생성 후 반환 )
    public Town GetTownFacility( short slot, int facilityId )
    {
        // Same as GetTownFacility(int) but both facility id and slot must match; the fresh Town
        // returned on a miss carries the slot too.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.GetTownFacility( slot, facilityId );
        }

        DesignFacility designData = TableManager.Instance.GetFacility( facilityId );

        Town town = new Town();
        town.Init();
        town._slot = slot;
        town._facilityId = facilityId;
        town._type = ( short )designData._type;

        foreach ( KeyValuePair<long, Town> obj in _townList )
        {
            if ( obj.Value._facilityId == facilityId
                 && obj.Value._slot == slot )
            {
                town = obj.Value;
                break;
            }
        }

        return town;
    }

    /// 설치한 시설 데이터 to slot ( 없을 시 최초 데이터 생성 후 반환 )
    public Town GetTownFacility( short slot )
    {
        // Looks up by slot alone; the fresh Town returned on a miss has only its slot set after
        // Init.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.GetTownFacility( slot );
        }

        Town town = new Town();
        town.Init();
        town._slot = slot;

        foreach ( KeyValuePair<long, Town> obj in _townList )
        {
            if ( obj.Value._slot == slot )
            {
                town = obj.Value;
                break;
            }
        }

        return town;
    }

    /// 설치한 시설을 List로 반환
    public List<Town> GetTownFacilityList()
    {
        // During an expedition the list comes from _expeditionInfo; otherwise a new list of stored
        // towns.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return Global.Instance._GameData._expeditionInfo.GetTownFacilityList();
        }

        return new List<Town>( _townList.Values );
    }

    public TownState GetTownState( bool checkOtherWorld = true )
    {
        // The expedition's town state is used only when an expedition is active and
        // checkOtherWorld is true; callers pass false to reach the player's own town during an
        // expedition.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true && checkOtherWorld == true )
        {
            return Global.Instance._GameData._expeditionInfo.GetTownState();
        }

        return _townState;
    }

    public bool CheckFacilitySpecialVisitor()
    {
        // Returns false during an expedition. Otherwise looks at facilities of design type 6 or 7
        // and returns true as soon as one is reported not active by
        // PopupTownStatInfo._town.IsActiveFacilitySpecial.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return false;
        }

        foreach ( KeyValuePair<long, Town> obj in _townList )
        {
            DesignFacility designData = obj.Value.GetDesignFacility();

            if ( designData._type != 6 && designData._type != 7 )
            {
                continue;
            }

            if ( false == PopupTownStatInfo._town.IsActiveFacilitySpecial( designData ) )
            {
                return true;
            }
        }

        return false;
    }

    public bool CheckFacilityAlchemyWorking( int facilityId )
    {
        // Returns false only when the facility's town has a positive _period, a production row
        // exists for it, that row names a nonzero item, and the town's _value has reached
        // _productionItemValue. Every other case, including a missing production row, returns
        // true.
        Town town = GetTownFacility( facilityId );

        if ( town != null && 0 < town._period )
        {
            DesignProduction designData = TableManager.Instance.GetProduction( (int)town._period );

            if ( designData != null )
            {
                int itemId = designData._productionItem;
                // isReady is true while _value is still below the production target, so false here
                // means the target has been reached.
                bool isReady = town._value >= designData._productionItemValue ? false : true;

                if ( 0 != itemId && false == isReady )
                {
                    return false;
                }
            }
            else
                return true;
        }

        return true;
    }

    /************************************************************************/
    // Pub 
    /************************************************************************/
    public void setPubUpdateTime( DateTime time, double timeDouble )
    {
        // Stores both forms; the double is what isPubUpdate and getNextPubUpdate test for the
        // never-set case.
        _pubUpdateTime = time;
        _pubUpdateTimeDouble = timeDouble;
    }

    public void setPubListData( List<GetPubPramOutPutData> list )
    {
        // Replaces the pub roster from server rows; AddPub drops a second row for the same slot.
        _pubCharacterList.Clear();

        foreach ( GetPubPramOutPutData data in list )
        {
            PubCharacter pub = new PubCharacter();
            pub._slot = data._slot;
            pub._id = data._charId;
            pub._grade = data._charGrade;

            AddPub( pub );
        }
    }

    public Dictionary<int, PubCharacter> GetPubCharacterList()
    {
        // Returns the live dictionary, so changes made by callers reach this inventory.
        return _pubCharacterList;
    }

    /// Pub 추가
    public void AddPub( PubCharacter data )
    {
        if ( _pubCharacterList.ContainsKey( data._slot ) )
        {
            Log.Normal( "Exist Pub Data" );
            return;
        }

        _pubCharacterList.Add(data._slot, data );
    }

    /// 리스트의 Pub 삭제
    public void RemovePub( int slot )
    {
        if ( _pubCharacterList.ContainsKey( slot ) == false )
        {
            return;
        }

        _pubCharacterList.Remove( slot );
    }

    public PubCharacter GetPub( int slot )
    {
        // Null for an empty slot.
        PubCharacter val = null;

        if ( _pubCharacterList.ContainsKey( slot ) == false )
        {
            Log.Normal( "Exist Pub Data" );
            return val;
        }

        _pubCharacterList.TryGetValue( slot, out val );

        return val;
    }

    /// 펍 갱신되야 할 시간인지 체크
    public bool isPubUpdate()
    {
        // Decides whether the pub roster is due for a refresh. Never due during an expedition;
        // always due when no refresh time was stored. Otherwise the reset interval for the pub's
        // level is shortened by industry and union bonuses, and the refresh is due once that many
        // minutes have passed since the stored time.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return false;
        }

        if ( 1 > _pubUpdateTimeDouble )
        {
            return true;
        }

        DesignFacility designFacilityData = TableManager.Instance.GetFacilityPub();
        Town town = Global.Instance.GetInventory().GetTownFacility( designFacilityData._index );

        // No built pub, or no design row for its level, means not due.
        if ( town._idx == 0 )
        {
            return false;
        }

        DesignPub designData = TableManager.Instance.GetPubByLevel( town._level );

        if ( designData == null )
        {
            return false;
        }

        int resetTime = designData._resetTime;

        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {

        }
        else
        {
            // Both calculators are given 10000 and whatever they take off is summed as a reduction
            // in ten-thousandths. Industry returning 9000 and union 9500 give 1500, so a 60 minute
            // interval becomes Truncate(60 × 0.85) = 51 minutes.
            int decrease_timeValue = Global.Instance.GetInventory().CalcIndustryValue(10000, DesignIndustry.FunctionType.Pub_Time);
            int decrease_unionvalue = UnionManager.CalcUnionValue(10000, DesignUnionLevel.FunctionType.Pub_Time);
            int add_percent_total = 0;
            add_percent_total += 10000 - decrease_timeValue;
            add_percent_total += 10000 - decrease_unionvalue;
            if( 0 < add_percent_total)
            {
                resetTime = (int)System.Math.Truncate(resetTime * (1d - (add_percent_total / 10000d)));

            }
        }

        // The difference is measured against the nine-hour shifted UTC clock; a difference of −1
        // ms or more counts as due, allowing a millisecond of tolerance.
        TimeSpan diff = (System.DateTime.UtcNow.AddHours(9) - _pubUpdateTime.AddMinutes(resetTime));

        if ( diff.TotalMilliseconds >= -1 )
        {
            return true;
        }

        return false;
    }

    public DateTime getNextPubUpdate()
    {
        // Without a stored time, returns a moment five minutes in the past so the refresh reads as
        // already due.
        if ( 1 > _pubUpdateTimeDouble )
        {
            return System.DateTime.UtcNow.AddHours( 9 ).AddMinutes(-5);
        }

        DateTime val = new DateTime();

        DesignFacility designFacilityData = TableManager.Instance.GetFacilityPub();
        Town town = Global.Instance.GetInventory().GetTownFacility( designFacilityData._index );

        // No built pub or no design row gives the default DateTime.
        if ( town._idx == 0 )
        {
            return val;
        }

        DesignPub designData = TableManager.Instance.GetPubByLevel( town._level );

        if ( designData == null )
        {
            return val;
        }

        int resetTime = designData._resetTime;

        // Same bonus arithmetic as isPubUpdate, applied here without an expedition check.
        int decrease_timeValue = Global.Instance.GetInventory().CalcIndustryValue(10000, DesignIndustry.FunctionType.Pub_Time);
        int decrease_unionvalue = UnionManager.CalcUnionValue(10000, DesignUnionLevel.FunctionType.Pub_Time);
        int add_percent_total = 0;
        add_percent_total += 10000 - decrease_timeValue;
        add_percent_total += 10000 - decrease_unionvalue;
        if (0 < add_percent_total)
        {
            resetTime = (int)System.Math.Truncate(resetTime * (1d - (add_percent_total / 10000d)));

        }

        val = _pubUpdateTime.AddMinutes( resetTime );

        return val;
    }

    /************************************************************************/
    // Explore
    /************************************************************************/
    public int GetSearchChanceRate( int worldID, long characterIdx )
    {
        // Chance from the character's luck: luck × luck × luck/2 divided by the world's rugged
        // value, truncated and clamped to 0–10000. Luck 20 on a world with rugged value 2 gives 20
        // × 20 × 10 / 2 = 2000. An unknown character gives 0.
        DesignWorld designWorld = TableManager.Instance.GetWorld( worldID );
        Character character = GetCharacterData( characterIdx );

        if ( character == null )
        {
            return 0;
        }

        float lucky = character.getLucky();
        lucky = ( int )( lucky * lucky * ( lucky * 0.5f ) / designWorld._ruggedValue );

        return Mathf.Min( Mathf.Max( ( int )lucky, 0 ), 10000 );
    }

    /// 탐색에 필요한 턴 수 반환
    public int GetExploreTurn( int worldID, long characterIdx )
    {
        // Computes how many scheduler turns an exploration of worldID by this character needs. The
        // world's extent yields a penalty; mobility squared, scaled by that penalty and the world
        // type's explore factor, gives a speed; needed explore points over speed give a base turn
        // count. Skills, industry and union bonuses then shorten it, and the world's minimum turn
        // count, itself reducible by union bonuses, sets the floor.
        DesignWorld designWorld = TableManager.Instance.GetWorld( worldID );
        DesignWorldType designWorldType = TableManager.Instance.GetWorldType( designWorld._type );
        Character character = GetCharacterData( characterIdx );

        if ( character == null )
        {
            return 0;
        }

        // Penalty = extent/(extent + 0.4) − 0.27, truncated to two decimals. _extentValue 200
        // gives extent 0.3, then 0.3/0.7 − 0.27 ≈ 0.1586, truncated to 0.15.
        double extent = designWorld._extentValue * 0.0015;
        double penalty = extent / ( extent + 0.4 ) - 0.27;
        penalty *= 100;
        penalty = Math.Truncate( penalty );
        penalty /= 100;

        // Speed is truncated to a whole number: with mobility 10, penalty 0.15 and a world type
        // factor of 1 it is Truncate(100 × 0.85) = 85, and 1000 needed points then give
        // Truncate(1000/85) = 11 turns.
        double speed = Math.Pow( character.getMobility(), 2 ) * ( 1 - penalty ) * designWorldType.getExplorePenalty();
        speed = Math.Truncate( speed );

        double turn = designWorld._needExplorePoint / speed;
        turn = Math.Truncate( turn );

        double resultTurn = turn;
        double baseTurn = resultTurn;

        List<DesignSkillFunction> skillList = null;

        // Each matching skill takes baseTurn × (1 − value) off, measured from the unmodified base
        // so skills add rather than compound; a skill value of 0.9 on 11 base turns removes 1.1,
        // leaving 9.9, which truncates to 9.
        skillList = Character.GetSkill( character, DesignSkill.eSkill.explore_time, 0 );
        foreach ( DesignSkillFunction skill in skillList )
        {
            resultTurn -= baseTurn * ( 1 - skill.getValue() );
        }

        // Skills conditioned on the world type, and then on the world group, are applied the same
        // way.
        skillList = Character.GetSkill( character, DesignSkill.eSkill.explore_time_condition, designWorld._type);
        foreach ( DesignSkillFunction skill in skillList )
        {
            resultTurn -= baseTurn * ( 1 - skill.getValue() );
        }

        skillList = Character.GetSkill( character, DesignSkill.eSkill.explore_time_condition_worldgroup, designWorld._group);
        foreach ( DesignSkillFunction skill in skillList )
        {
            resultTurn -= baseTurn * ( 1 - skill.getValue() );
        }

        int exploreTurn = ( int )Math.Truncate( resultTurn );

        // Industry and union reductions are skipped during an expedition.
        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {

        }
        else
        {
            // Each calculator is given 10000 and its shortfall is added as a reduction in
            // ten-thousandths; 9 turns with a total of 2000 become Truncate(9 × 0.8) = 7.
            int add_percent_total = 0;

            int decrease_timeValue = Global.Instance.GetInventory().CalcIndustryValue( 10000, DesignIndustry.FunctionType.Search_Time, designWorld._group );
            add_percent_total += 10000 - decrease_timeValue;

            int decrease_unionvalue = UnionManager.CalcUnionValue( 10000, DesignUnionLevel.FunctionType.Search_Time, designWorld._type);
            add_percent_total += 10000 - decrease_unionvalue;

            if ( 0 < add_percent_total )
            {
                exploreTurn = ( int )Math.Truncate( exploreTurn * ( 1d - ( add_percent_total / 10000d ) ) );
            }
        }

        // The floor starts at the design minimum. A design minimum of 30 or more applies the
        // Search_Turn_30 union bonus, and 60 or more also applies Search_Turn_60 to the already
        // reduced value.
        int minTurn = designWorld._exploreMinTurn;

        if ( 30 <= designWorld._exploreMinTurn )
        {
            minTurn -= ( int )UnionManager.CalcUnionBonusValue( minTurn, DesignUnionLevel.FunctionType.Search_Turn_30, 0 );
        }

        if ( 60 <= designWorld._exploreMinTurn )
        {
            minTurn -= ( int )UnionManager.CalcUnionBonusValue( minTurn, DesignUnionLevel.FunctionType.Search_Turn_60, 0 );
        }

        // The result never goes below the adjusted floor.
        exploreTurn = Math.Max( minTurn, exploreTurn );

        return exploreTurn;
    }

    public int GetExploreSuccessCount( int worldID, long characterIdx )
    {
        // Number of successful finds out of 10: luck raised to 1.8 over the rugged value, raised
        // by explore_item skills as base × (value − 1), truncated and clamped to 0–100 as a
        // percentage, then scaled to tenths. Luck 20 (about 219.7) on rugged value 5 gives 43,
        // then Truncate(10 × 43 / 100) = 4.
        DesignWorld designWorld = TableManager.Instance.GetWorld( worldID );
        Character character = GetCharacterData( characterIdx );

        if ( character == null )
        {
            return 0;
        }

        double rate = Math.Pow( character.getLucky(), 1.8 ) / designWorld._ruggedValue;
        double baseRate = rate;

        List<DesignSkillFunction> skillList = Character.GetSkill( character, DesignSkill.eSkill.explore_item, 0 );
        foreach ( DesignSkillFunction skill in skillList )
        {
            rate += baseRate * ( skill.getValue() - 1 );
        }

        rate = Math.Truncate( rate );
        rate = Math.Min( 100, rate );
        rate = Math.Max( 0, rate );

        double count = 10 * rate / 100;
        count = Math.Truncate( count );
        count = Math.Min( 10, count );
        count = Math.Max( 0, count );

        return ( int )count;
    }

    public int GetExploreMonsterRate( int worldID, long characterIdx, World prevWorld = null )
    {
        // Percent chance that exploration finds a monster: the search stat raised to the
        // EXPLORE_MONSTERBALANCE exponent over the world's danger value, raised by matching skills
        // as base × (value − 1) and by rumors as value/10000, truncated, clamped to 0–100, then
        // capped by EXPLORE_MAXFINDMONSTER.
        DesignWorld designWorld = TableManager.Instance.GetWorld( worldID );
        Character character = GetCharacterData( characterIdx );

        if ( character == null )
        {
            return 0;
        }

        double rate = Math.Pow( character.getSearch(), double.Parse( TableManager.GameConfig( "EXPLORE_MONSTERBALANCE" ) ) ) / designWorld._dangerousValue;
        double baseRate = rate;

        List<DesignSkillFunction> skillList = null;

        skillList = Character.GetSkill( character, DesignSkill.eSkill.explore_monster, 0 );
        foreach ( DesignSkillFunction skill in skillList )
        {
            // A skill value of 1.2 on a base rate of 30 adds 6.
            rate += baseRate * ( skill.getValue() - 1 );
        }

        skillList = Character.GetSkill( character, DesignSkill.eSkill.explore_monster_condition_worldgroup, designWorld._group);
        foreach ( DesignSkillFunction skill in skillList )
        {
            rate += baseRate * ( skill.getValue() - 1 );
        }

        skillList = Character.GetSkill( character, DesignSkill.eSkill.explore_monster_condition_worldtype, designWorld._type);
        foreach ( DesignSkillFunction skill in skillList )
        {
            rate += baseRate * ( skill.getValue() - 1 );
        }

        // Rumors active for the current rumor schedule and this world add their _value divided by
        // 10000.
        List<DesignRumor> rumorList = TableManager.Instance.getRumor( DesignRumor.eType.monster, Global.Instance._GameData._curRumor._rumorSchedule, designWorld );

        if ( rumorList != null && rumorList.Count > 0 )
        {
            foreach ( DesignRumor rumor in rumorList )
            {
                rate += rumor._value / 10000f;
            }
        }

        rate = Math.Truncate( rate );
        rate = Math.Min( 100, rate );
        rate = Math.Max( 0, rate );

        int result = ( int )rate;
        result = Math.Min( int.Parse( TableManager.Instance.GetGameConfig( "EXPLORE_MAXFINDMONSTER" ) ), result );

        // prevWorld lets a caller supply the world record; otherwise it is looked up through
        // GetWorld, which follows the expedition redirect.
        World world = prevWorld;

        if ( world == null )
        {
            world = GetWorld( worldID );
        }

        if ( world != null && 0 < world._findMonsterId )
        {
            DesignMonster designMonster = TableManager.Instance.GetMonster( world._findMonsterId );
            TimeSpan remain = world._findMonsterLimit - System.DateTime.UtcNow.AddHours( 9 );

            // While the world holds a WorldBoss, or a found monster whose limit is still ahead,
            // the rate drops to 0.
            if ( designMonster._isBoss == DesignMonster.BossType.WorldBoss || 0 < remain.TotalMilliseconds )
            {
                result = 0;
            }
        }

        return result;
    }

    public int GetExploreDungeonRate( int worldID, long characterIdx, World prevWorld = null )
    {
        // Same shape as GetExploreMonsterRate with the dungeon balance exponent, dungeon skills
        // and dungeon rumors, capped by EXPLORE_MAXFINDDUNGEON.
        DesignWorld designWorld = TableManager.Instance.GetWorld( worldID );
        Character character = GetCharacterData( characterIdx );

        if ( character == null )
        {
            return 0;
        }

        double rate = Math.Pow( character.getSearch(), double.Parse( TableManager.GameConfig( "EXPLORE_DUNGEONBALANCE" ) ) ) / designWorld._dangerousValue;
        double baseRate = rate;

        List<DesignSkillFunction> skillList = null;

        skillList = Character.GetSkill( character, DesignSkill.eSkill.explore_dungeon, 0 );
        foreach ( DesignSkillFunction skill in skillList )
        {
            rate += baseRate * ( skill.getValue() - 1 );
        }

        skillList = Character.GetSkill( character, DesignSkill.eSkill.explore_dungeon_condition_worldgroup, designWorld._group);
        foreach ( DesignSkillFunction skill in skillList )
        {
            rate += baseRate * ( skill.getValue() - 1 );
        }

        skillList = Character.GetSkill( character, DesignSkill.eSkill.explore_dungeon_condition_worldtype, designWorld._type);
        foreach ( DesignSkillFunction skill in skillList )
        {
            rate += baseRate * ( skill.getValue() - 1 );
        }

        List<DesignRumor> rumorList = TableManager.Instance.getRumor( DesignRumor.eType.dungeon, Global.Instance._GameData._curRumor._rumorSchedule, designWorld );

        if ( rumorList != null && rumorList.Count > 0 )
        {
            foreach ( DesignRumor rumor in rumorList )
            {
                rate += rumor._value / 10000f;
            }
        }

        rate = Math.Truncate( rate );
        rate = Math.Min( 100, rate );
        rate = Math.Max( 0, rate );

        int result = ( int )rate;
        result = Math.Min( int.Parse( TableManager.Instance.GetGameConfig( "EXPLORE_MAXFINDDUNGEON" ) ), result );

        World world = prevWorld;

        if ( world == null )
        {
            world = GetWorld( worldID );
        }

        // The rate drops to 0 when the world already has a dungeon, an unexpired found dungeon, a
        // found essence or an event essence. The checks form one else-if chain, so only the first
        // condition that applies is looked at.
        if ( world != null && 0 < world._dungeonIdx )
        {
            result = 0;
        }
        else if ( world != null && 0 < world._findDungeonId )
        {
            TimeSpan remain = world._findDungeonLimit - System.DateTime.UtcNow.AddHours( 9 );

            if ( 0 < remain.TotalMilliseconds )
            {
                result = 0;
            }
        }
        else if ( world != null && 0 < world._findEssenceIdx )
        {
            result = 0;
        }
        else if ( world != null && 0 < world._eventEssenceIdx )
        {
            result = 0;
        }

        return result;
    }

    public int GetMonsterFindRate( int worldID, long characterIdx )
    {
        // Computed as search × search × (search × 0.1) over the danger value, clamped to 0–10000;
        // search 20 and danger 4 give 800 / 4 = 200.
        DesignWorld designWorld = TableManager.Instance.GetWorld( worldID );
        Character character = GetCharacterData( characterIdx );

        if ( character == null )
        {
            return 0;
        }

        float search = character.getSearch();
        int rate = ( int )( search * search * ( search * 0.1f ) / designWorld._dangerousValue );

        return Mathf.Min( Mathf.Max( rate, 0 ), 10000 );
    }

    public double GetGuardpostCharacterBonusRate( long guardpostIdx, long characterIdx )
    {
        // Exploration bonus for a character at a guard post. The mobility surplus over the post's
        // required stat is clamped to 0–EXPLORE_MAX, and rate = EXPLORE_DEFAULT −
        // EXPLORE_BALANCE^(EXPLORE_MAX − surplus), truncated to two decimals. A bonus-job
        // character adds EXPLORE_JOBBONUS and each matching skill adds value − 1. With default 1,
        // balance 0.9, max 10 and surplus 8 the rate is 1 − 0.81 = 0.19.
        GuardPost guardPost = GetGuardPost( guardpostIdx );
        DesignGuardPost designData = TableManager.Instance.getGuardPost( guardPost._guardpostId );
        Character character = GetCharacterData( characterIdx );

        if ( character == null )
        {
            return 0;
        }

        double defaultValue = double.Parse( TableManager.GameConfig( "EXPLORE_DEFAULT" ) );
        double balanceValue = double.Parse( TableManager.GameConfig( "EXPLORE_BALANCE" ) );
        int maxValue = int.Parse( TableManager.GameConfig( "EXPLORE_MAX" ) );

        int statValue = character.getMobility() - designData._exploreStat;
        statValue = Math.Max( 0, statValue );
        statValue = Math.Min( maxValue, statValue );

        double rate = defaultValue - Math.Pow( balanceValue, maxValue - statValue );
        rate = Math.Truncate( rate * 100 );
        rate /= 100;

        double jobBonus = 0;

        if ( designData.isBonusJob( character.getDesignData()._job ) )
        {
            jobBonus = double.Parse( TableManager.GameConfig( "EXPLORE_JOBBONUS" ) );
        }

        double skillBonus = 0;

        List<DesignSkillFunction> skillList = Character.GetSkill( character, DesignSkill.eSkill.deploy_guardpost_explorepost_condition, designData._guardPostType );
        foreach ( DesignSkillFunction skill in skillList )
        {
            skillBonus += skill.getValue() - 1;
        }

        return rate + jobBonus + skillBonus;
    }

    public int GetTileFindRate( long guardpostIdx, long characterIdx )
    {
        // Same curve as the guard post bonus but driven by luck over _tileOpenStat and the
        // EXPLORE_TILE settings, returned in hundredths: a curve value of 0.19 gives 19.
        GuardPost guardPost = GetGuardPost( guardpostIdx );
        DesignGuardPost designData = TableManager.Instance.getGuardPost( guardPost._guardpostId );
        Character character = GetCharacterData( characterIdx );

        if ( character == null )
        {
            return 0;
        }

        double defaultValue = double.Parse( TableManager.GameConfig( "EXPLORE_TILEDEFAULT" ) );
        double balanceValue = double.Parse( TableManager.GameConfig( "EXPLORE_TILEBALANCE" ) );
        int maxValue = int.Parse( TableManager.GameConfig( "EXPLORE_TILEMAX" ) );

        int statValue = character.getLucky() - designData._tileOpenStat;
        statValue = Math.Max( 0, statValue );
        statValue = Math.Min( maxValue, statValue );

        double rate = defaultValue - Math.Pow( balanceValue, maxValue - statValue );

        return ( int )Math.Truncate( rate * 100 );
    }

    public int GetFortressFindRate( long guardpostIdx, long characterIdx )
    {
        // Same curve on search over _exploreFortStat with the EXPLORE_FORT settings, returned in
        // hundredths.
        GuardPost guardPost = GetGuardPost( guardpostIdx );
        DesignGuardPost designData = TableManager.Instance.getGuardPost( guardPost._guardpostId );
        Character character = GetCharacterData( characterIdx );

        if ( character == null )
        {
            return 0;
        }

        double defaultValue = double.Parse( TableManager.GameConfig( "EXPLORE_FORTDEFAULT" ) );
        double balanceValue = double.Parse( TableManager.GameConfig( "EXPLORE_FORTBALANCE" ) );
        int maxValue = int.Parse( TableManager.GameConfig( "EXPLORE_FORTMAX" ) );

        int statValue = character.getSearch() - designData._exploreFortStat;
        statValue = Math.Max( 0, statValue );
        statValue = Math.Min( maxValue, statValue );

        double rate = defaultValue - Math.Pow( balanceValue, maxValue - statValue );

        return ( int )Math.Truncate( rate * 100 );
    }

    public int GetSanctumFindRate( long guardpostIdx, long characterIdx )
    {
        // Same curve on luck over _exploreEssensProductionStat with the EXPLORE_ESSENSPRODUCTION
        // settings, returned in hundredths.
        GuardPost guardPost = GetGuardPost( guardpostIdx );
        DesignGuardPost designData = TableManager.Instance.getGuardPost( guardPost._guardpostId );
        Character character = GetCharacterData( characterIdx );

        if ( character == null )
        {
            return 0;
        }

        double defaultValue = double.Parse( TableManager.GameConfig( "EXPLORE_ESSENSPRODUCTIONDEFAULT" ) );
        double balanceValue = double.Parse( TableManager.GameConfig( "EXPLORE_ESSENSPRODUCTIONBALANCE" ) );
        int maxValue = int.Parse( TableManager.GameConfig( "EXPLORE_ESSENSPRODUCTIONMAX" ) );

        int statValue = character.getLucky() - designData._exploreEssensProductionStat;
        statValue = Math.Max( 0, statValue );
        statValue = Math.Min( maxValue, statValue );

        double rate = defaultValue - Math.Pow( balanceValue, maxValue - statValue );

        return ( int )Math.Truncate( rate * 100 );
    }

    /************************************************************************/
    // Item
    /************************************************************************/
    public int GetItemCount()
    {
        return _itemList.Count;
    }

    /// 아이템 id로 보유 수량 반환 (재화 포함)
    public long GetItemCount( int itemId )
    {
        // Currency ids read the matching GameData field, and ids 2 and 9 both return _cash plus
        // _eventCash. Any other id is summed over every stored stack with that design id, so three
        // stacks of 5 give 15.
        long count = 0;

        if ( itemId == 1 )
        {
            count = Global.Instance._GameData._gold;
        }
        else if ( itemId == 2 || itemId == 9 )
        {
            count = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
        }
        else if ( itemId == 3 )
        {
            count = Global.Instance._GameData._actionPoint;
        }
        else if ( itemId == 4 )
        {
            count = Global.Instance._GameData._pvpActionPoint;
        }
        else if ( itemId == 6 )
        {
            count = Global.Instance._GameData._exploreActionPoint;
        }
        else if ( itemId == 7 )
        {
            count = Global.Instance._GameData._dimensionCubeAP;
        }
        else if ( itemId == 8 )
        {
            count = Global.Instance._GameData._dimensionAP;
        }
        else if ( itemId > 200 && itemId < 211 )
        {
            count = Global.Instance._GameData._currency.GetCurrency( itemId - 200 );
        }
        else if ( itemId == 702 )
        {
            count = Global.Instance._GameData._dimensionEventCubeAP._apCount;
        }
        else
        {
            foreach ( KeyValuePair<long, Item> pair in _itemList )
            {
                if ( itemId == pair.Value._designId )
                {
                    count += pair.Value._count;
                }
            }
        }

        return count;
    }

    /// 강화/마법 부여되지 않은 아이템 수량 반환
    public long GetItemCountNotEnchantMagic( int itemId )
    {
        // Like GetItemCount, but stacks of type 1 with a positive enchant level and stacks with
        // any magic are left out of the sum. Only ids 1 to 4 and 201 to 210 read GameData here;
        // other currency ids go through the stack scan.
        long count = 0;

        if ( itemId == 1 )
        {
            count = Global.Instance._GameData._gold;
        }
        else if ( itemId == 2 )
        {
            count = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
        }
        else if ( itemId == 3 )
        {
            count = Global.Instance._GameData._actionPoint;
        }
        else if ( itemId == 4 )
        {
            count = Global.Instance._GameData._pvpActionPoint;
        }
        else if ( itemId > 200 && itemId < 211 )
        {
            count = Global.Instance._GameData._currency.GetCurrency( itemId - 200 );
        }
        else
        {
            foreach ( KeyValuePair<long, Item> pair in _itemList )
            {
                if ( itemId == pair.Value._designId )
                {
                    if ( ( pair.Value.getDesignData()._type == 1 && 0 < pair.Value._enchantLevel ) || 0 < pair.Value._magicId )
                    {
                        continue;
                    }

                    count += pair.Value._count;
                }
            }
        }

        return count;
    }

    public List<BaseObject> getItemList()
    {
        // A new list over the stored items in enumeration order.
        List<BaseObject> listItem = new List<BaseObject>();

        foreach ( BaseObject obj in _itemList.Values )
        {
            listItem.Add( obj );
        }

        return listItem;
    }

    public List<BaseObject> getItemList( Dictionary<long, Item> inventory )
    {
        // Same conversion for any item dictionary, such as one returned by getCloneItemInventory.
        List<BaseObject> listItem = new List<BaseObject>();

        foreach ( BaseObject obj in inventory.Values )
        {
            listItem.Add( obj );
        }

        return listItem;
    }

    public Dictionary<long, Item> getCloneItemInventory()
    {
        // Each value is the result of Item.Copy() under the same key, not the stored instance.
        Dictionary<long, Item> cloneList = new Dictionary<long, Item>();

        foreach ( KeyValuePair<long, Item> pair in _itemList )
        {
            Item item = pair.Value.Copy();
            cloneList.Add( pair.Key, item );
        }

        return cloneList;
    }

    /// Item 추가
    public void AddItem( Item data )
    {
        if ( _itemList.ContainsKey( data._idx ) )
        {
            Log.Normal( "Exist Character" );
        }

        _itemList.Add( data._idx, data );
    }

    /// 리스트의 Item 삭제
    public void RemoveItem( long id )
    {
        if ( _itemList.ContainsKey( id ) == false )
        {
            return;
        }

        _itemList.Remove( id );
    }

    private void changeItemCount( long id, long itemCount )
    {
        // Used by changeItemListData; an unknown id is ignored, and the count is overwritten, not
        // added to.
        if ( _itemList.ContainsKey( id ) == false )
        {
            return;
        }

        Item item = _itemList[id];
        item._count = itemCount;
    }

    public void checkItemNewMark()
    {
        // Clears the new mark on every stored item.
        foreach ( Item obj in _itemList.Values )
        {
            obj._isNew = false;
        }
    }

    public void checkCharacterNewMark()
    {
        // Clears the new mark on every stored character; checkMonsterNewMark does the same for
        // monsters.
        foreach ( Character obj in _characterList.Values )
        {
            obj._isNew = false;
        }
    }

    public void checkMonsterNewMark()
    {
        foreach ( Monster obj in _monsterList.Values )
        {
            obj._isNew = false;
        }
    }

    /************************************************************************/
    // Storage
    /************************************************************************/
    public int GetStorageCount( Storage.eType type )
    {
        // Any type other than normal or auction reads the master dictionary.
        if ( type == Storage.eType.eNormal ) return _storageList.Count;
        else if ( type == Storage.eType.eAuction ) return _auctionStorageList.Count;
        else return _masterStorageList.Count;
        
    }

    public int GetTotalStorageCount()
    {
        return ( _storageList.Count + _auctionStorageList.Count + _masterStorageList.Count );
    }

    public void setStorageCount(int normal, int auction, int master, long lastNormalStorageIdx, long lastAuctionStorageIdx, long lastMasterStorageIdx)
    {
        // Stores the server's per-type counts and last idx values, then asks the current scene,
        // through the global inventory, to re-check its new-mail indicator.
        _normalStorageCount = normal;
        _auctionStorageCount = auction;
        _masterStorageCount = master;

        _lastNormalStorageIdx = lastNormalStorageIdx;
        _lastAuctionStorageIdx = lastAuctionStorageIdx;
        _lastMasterStorageIdx = lastMasterStorageIdx;

        Global.Instance.GetInventory().CheckNewStorage();
    }

    public void CheckNewStorage()
    {
        // Each scene type is tried independently with as; only the one matching the current scene
        // gets CheckNewStorage.
        WorldScene wordlScene = SceneDirector.GetCurScene() as WorldScene;

        if ( wordlScene != null )
        {
            wordlScene.CheckNewStorage();
        }

        OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;

        if ( otherWorldScene != null )
        {
            otherWorldScene.CheckNewStorage();
        }

        DimensionFragmentScene dimScene = SceneDirector.GetCurScene() as DimensionFragmentScene;

        if ( dimScene != null )
        {
            dimScene.CheckNewStorage();
        }

    }

    public void getCurrentStorageCount( out int normal, out int auction, out int master )
    {
        normal = _normalStorageCount;
        auction = _auctionStorageCount;
        master = _masterStorageCount;
    }

    public void getCurrentStorageLastIdx( out long normalIdx, out long auctionIdx, out long masterIdx )
    {
        normalIdx = _lastNormalStorageIdx;
        auctionIdx = _lastAuctionStorageIdx;
        masterIdx = _lastMasterStorageIdx;
    }

    public void AddStorage( Storage data )
    {
        // Insert-only per type: a duplicate idx is logged and the stored entry kept. Types other
        // than normal and auction go to the master dictionary.
        if ( data._type == Storage.eType.eNormal )
        {
            if ( _storageList.ContainsKey( data._idx ) )
            {
                Log.Normal( "Exist Character" );
            }
            else 
                _storageList.Add( data._idx, data );
        }
        else if ( data._type == Storage.eType.eAuction )
        {
            if ( _auctionStorageList.ContainsKey( data._idx ) )
            {
                Log.Normal( "Exist Character" );
            }
            else
                _auctionStorageList.Add( data._idx, data );
        }
        else
        {
            if ( _masterStorageList.ContainsKey( data._idx ) )
            {
                Log.Normal("Exist Character");
            }
            else
                _masterStorageList.Add(data._idx, data);

        }
       
    }

    public void RemoveStorage( Storage data )
    {
        // Removes by idx from the dictionary matching the entry's type; an idx not stored there is
        // ignored.
        if ( data._type == Storage.eType.eNormal )
        {
            if ( _storageList.ContainsKey( data._idx ) == false )
            {
                return;
            }
            _storageList.Remove( data._idx );
        }
        else if ( data._type == Storage.eType.eAuction )
        {
            if ( _auctionStorageList.ContainsKey( data._idx ) == false )
            {
                return;
            }
            _auctionStorageList.Remove( data._idx );
        }
        else
        {
            if ( _masterStorageList.ContainsKey( data._idx ) == false )
            {
                return;
            }
            _masterStorageList.Remove( data._idx );
        }
    }



    public List<Storage> GetListStorage(PopupMail.eTab tab)
    {
        // The normal tab shows normal mail followed by master mail; every other tab gets a new
        // list of auction entries.
        if ( tab == PopupMail.eTab.eNormal )
        {

            List<Storage> list = new List<Storage>();

            foreach ( Storage obj in _storageList.Values.ToList<Storage>() )
            {
                list.Add( obj );
            }

            foreach ( Storage obj in _masterStorageList.Values.ToList<Storage>() )
            {
                list.Add( obj );
            }
            
            return list;

        }
        else
        {
            return _auctionStorageList.Values.ToList<Storage>();
        }
    }

    public void setStorageListData( List<Storage> list )
    {
        // Adds server storage rows as new Storage objects without clearing; an idx already stored
        // in its type's dictionary is skipped, and a type outside the three known ones is dropped.
        foreach ( Storage data in list )
        {
            Storage storage = new Storage();

            storage._idx = data._idx;
            storage._itemId = data._itemId;
            storage._count = data._count;
            storage._type = data._type;
            storage._strCreateTime = data._strCreateTime;
            // Convert.ToDateTime parses in the current culture and throws on text it cannot read.
            storage._createTime = Convert.ToDateTime(storage._strCreateTime);
            storage._remainHour = data._remainHour;
            storage._mailBoxId = data._mailBoxId;
            storage._value1 = data._value1;
            storage._strWebLanguage = data._strWebLanguage;
            storage._value2 = data._value2;
            storage._value3 = data._value3;

            if ( storage._type == Storage.eType.eNormal )
            {
                if ( _storageList.ContainsKey( storage._idx ) == false )
                    _storageList.Add( storage._idx, storage );
            }
            else if ( storage._type == Storage.eType.eAuction )
            {
                if ( _auctionStorageList.ContainsKey( storage._idx ) == false )
                    _auctionStorageList.Add( storage._idx, storage );
            }
            else if ( storage._type == Storage.eType.eMaster )
            {
                if ( _masterStorageList.ContainsKey( storage._idx ) == false )
                    _masterStorageList.Add( storage._idx, storage );
            }
        }
    }

    /************************************************************************/
    // Industry
    /************************************************************************/
    public void clearIndustry()
    {
        _industryList.Clear();
    }

    public void setIndustryListData( List<GetIndustryPramOutPutData> list )
    {
        // Full replace from server rows through AddIndustry, which drops a repeated idx.
        _industryList.Clear();

        foreach ( GetIndustryPramOutPutData data in list )
        {
            AddIndustry( data );
        }
    }

    public void setIndustryListData(List<IndustryChangePramOutPutData> list)
    {
        // Upserts from change rows: an unknown idx gets a new Industry, then level and enabled
        // flag, where 1 means enabled, are written.
        Industry sub = null;

        foreach(IndustryChangePramOutPutData data in list)
        {
            if(!_industryList.TryGetValue( data._industryIdx, out sub ))
            {
                sub = new Industry();
                sub._industryIdx = data._industryIdx;

                _industryList.Add(sub._industryIdx, sub);
            }

            sub._level = data._level;
            sub._isEnable = data._isEnable == 1 ? true : false;
        }
    }

    public void setIndustryListData(List<IndustryResetPramOutPutData> list)
    {
        // Upserts from reset rows: the level is written and each touched industry is disabled.
        Industry sub = null;

        foreach (IndustryResetPramOutPutData data in list)
        {
            if (!_industryList.TryGetValue(data._industryIdx, out sub))
            {
                sub = new Industry();
                sub._industryIdx = data._industryIdx;

                _industryList.Add(sub._industryIdx, sub);
            }
            
            sub._level = data._level;
            sub._isEnable = false;
        }
    }

    public Dictionary<int, Industry> GetIndustryList()
    {
        // Returns the live dictionary.
        return _industryList;
    }

    public Industry GetIndustry( int industryIdx )
    {
        if ( _industryList.ContainsKey( industryIdx ) == false )
        {
            return null;
        }

        return _industryList[industryIdx];
    }

    /// Industry추가 
    public void AddIndustry( GetIndustryPramOutPutData data )
    {
        // _isEnable is true only for the value 1.
        Industry industry = new Industry();
        industry._industryIdx = data._industryIdx;
        industry._isEnable = ( data._isEnable == 1 ) ? true : false;
        industry._level = data._level;

        AddIndustry( industry );
    }

    public void AddIndustry( Industry data )
    {
        if ( _industryList.ContainsKey( data._industryIdx ) )
        {
            Log.Normal( "Exist Industry Data" );
            return;
        }

        _industryList.Add( data._industryIdx, data );
    }

    public int CalcIndustryValue( int value, DesignIndustry.FunctionType functionType, int condition = 0 )
    {
        // Applies enabled industries of one function type to value. Their function values at their
        // levels are summed into calcValue, counting only industries whose condition list contains
        // condition when condition is nonzero. formatType 0 adds the sum, 1 raises value by value
        // × sum, any other format lowers it by value × sum. The multiplicative forms round with
        // Math.Round on decimal, which sends halves to the even neighbour, and a result of 0
        // becomes 1.
        int result = value;
        bool attach = false;
        int formatType = -1;
        decimal calcValue = 0.0m;

        DesignIndustry designData = null;
        Dictionary<int, Industry> industryList = _industryList;

        // Only the TownFacility, Character_Job and Character_Management types use the expedition's
        // industries during an expedition; other types keep the player's own.
        if ( functionType == DesignIndustry.FunctionType.TownFacility
             || functionType == DesignIndustry.FunctionType.Character_Job
             || functionType == DesignIndustry.FunctionType.Character_Management )
        {
            if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
            {
                industryList = Global.Instance._GameData._expeditionInfo.GetIndustryList();
            }
        }

        foreach ( KeyValuePair<int, Industry> obj in industryList )
        {
            if ( !obj.Value._isEnable )
            {
                continue;
            }

            designData = obj.Value.GetDesignIndustry();

            if ( designData._functionType != functionType )
            {
                continue;
            }

            // The format comes from the first enabled industry of this function type, even when
            // that industry's condition does not match.
            if ( formatType == -1 )
            {
                formatType = designData._formatType;
            }

            if ( condition != 0 )
            {
                foreach ( int attachCondition in designData._functionCondition )
                {
                    if ( attachCondition == condition )
                    {
                        attach = true;
                        break;
                    }
                }
            }
            else
            {
                attach = true;
            }

            if ( !attach )
            {
                continue;
            }
            calcValue += designData.GetIndustryFunctionValue( obj.Value._level, false );
            // attach is reset so the next industry must match its own condition.
            attach = false;
        }

        if ( formatType == 0 )
        {
            // Additive: value 100 with a sum of 5 gives 105.
            result = value + ( int )calcValue;
        }
        else
        {
            // With no matching industry, formatType stays −1 and calcValue 0, so the else branch
            // returns value unchanged.
            if ( calcValue != 0.0m && value != 0 )
            {
                if ( formatType == 1 )
                {
                    // Increase: value 10000 with a sum of 0.1 gives 11000; value 5 with 0.5 gives
                    // 5 + Round(2.5) = 7.
                    result = ( int )( value + System.Math.Round( value * calcValue ) );
                }
                else
                {
                    // Decrease: value 10000 with a sum of 0.1 gives 9000; the Pub_Time and
                    // Search_Time callers read the shortfall from 10000 as a reduction.
                    result = ( int )( value - System.Math.Round( value * calcValue ) );
                }

                // 결과값이 0일 경우 1로 보정
                if( result == 0 )
                {
                    result = 1;
                }
            }
            else
            {
                result = value;
            }
        }

        return result;
    }

    public double CalcIndustryValueNoRound( double value, DesignIndustry.FunctionType functionType, int condition = 0 )
    {
        // Same selection rules as CalcIndustryValue, carried out in decimal without rounding and
        // returned as double; value 5 with an increase sum of 0.5 gives 7.5. A multiplicative
        // result of exactly 0 becomes 1.
        decimal result = (decimal)value;
        bool attach = false;
        int formatType = -1;
        decimal calcValue = 0.0m;

        DesignIndustry designData = null;
        Dictionary<int, Industry> industryList = _industryList;

        if ( functionType == DesignIndustry.FunctionType.TownFacility
             || functionType == DesignIndustry.FunctionType.Character_Job
             || functionType == DesignIndustry.FunctionType.Character_Management )
        {
            if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
            {
                industryList = Global.Instance._GameData._expeditionInfo.GetIndustryList();
            }
        }

        foreach ( KeyValuePair<int, Industry> obj in industryList )
        {
            if ( !obj.Value._isEnable )
            {
                continue;
            }
            designData = obj.Value.GetDesignIndustry();
           
            if ( designData._functionType != functionType )
            {
                continue;
            }

            if ( formatType == -1 )
            {
                formatType = designData._formatType;
            }

            if ( condition != 0 )
            {
                foreach ( int attachCondition in designData._functionCondition )
                {
                    if ( attachCondition == condition )
                    {
                        attach = true;
                        break;
                    }
                }
            }
            else
            {
                attach = true;
            }

            if ( !attach )
            {
                continue;
            }

            calcValue += designData.GetIndustryFunctionValue( obj.Value._level, false );

            attach = false;
        }

        if ( formatType == 0 )
        {
            result = (decimal)value + calcValue;
        }
        else
        {
            if ( calcValue != new decimal(0d) && value != 0d )
            {
                if ( formatType == 1 )
                {
                    result = (decimal)value + ((decimal)value * calcValue );
                }
                else
                {
                    result = (decimal)value - ((decimal)value * calcValue);
                }
                if (result == new decimal(0) )
                {
                    result = new decimal(1);
                }
            }
            else
            {
                result = (decimal)value;
            }
        }

        return (double)result;
    }

    /************************************************************************/
    // Tutorial
    /************************************************************************/
    public void ClearTutorial()
    {
        _tutorialList.Clear();
    }

    public void AddTutorial( int tutorialGroup )
    {
        // Set-like: a group already present is not added twice.
        if ( _tutorialList.Contains( tutorialGroup ) == false )
        {
            _tutorialList.Add( tutorialGroup );
        }
    }

    public void RemoveTutorial( int tutorialGroup )
    {
        if ( _tutorialList.Contains( tutorialGroup ) == true )
        {
            _tutorialList.Remove( tutorialGroup );
        }
    }

    public bool IsTutorialComplete( DesignTutorial.Group tutorialGroup )
    {
        // A group counts as complete when its id is present.
        return _tutorialList.Contains( ( int )tutorialGroup );
    }

    /************************************************************************/
    // Guide
    /************************************************************************/
    public void AddGuide( int guideID )
    {
        // Set-like list of guide ids whose reward was taken.
        if ( _guideList.Contains( guideID ) == false )
        {
            _guideList.Add( guideID );
        }
    }

    public bool IsRewardGuide( int guideID )
    {
        // 가이드가 없으면 보상을 받은걸로 처리
        if ( TableManager.Instance.getGuide( guideID ) == null )
        {
            return true;
        }

        // Otherwise a guide counts as rewarded when its id is in the list.
        return _guideList.Contains( guideID );
    }

    /************************************************************************/
    // Scenario
    /************************************************************************/
    public void ClearScenario()
    {
        _scenarioList.Clear();
    }

    public void AddScenario( int scenarioID )
    {
        // Set-like: a scenario already present is not added twice.
        if ( _scenarioList.Contains( scenarioID ) == false )
        {
            _scenarioList.Add( scenarioID );
        }
    }

    public void RemoveScenario( int scenarioID )
    {
        if ( _scenarioList.Contains( scenarioID ) == true )
        {
            _scenarioList.Remove( scenarioID );
        }
    }

    public bool IsScenarioComplete( int group )
    {
        return _scenarioList.Contains( group );
    }

    /************************************************************************/
    // Mission
    /************************************************************************/
    public void AddMission( List<GetMissionPramOutPutData> list )
    {
        // Rebuilds both mission tables from server rows; times arrive as milliseconds since
        // 1970-01-01 and become DateTime values of unspecified kind.
        _missionGroupList.Clear();
        _missionList.Clear();

        foreach ( GetMissionPramOutPutData data in list )
        {
            Mission mission = new Mission();

            mission._isGroup = data._isGroup;
            mission._missionID = data._missionID;
            mission._curValue = data._curValue;
            mission._maxValue = data._maxValue;
            mission._isReward = data._isReward;
            mission._rewardTime = new DateTime(1970, 1, 1).AddMilliseconds(data._rewardTime);
            mission._progressTime = new DateTime(1970, 1, 1).AddMilliseconds(data._progressTime);
            if(data._isGroup == true)
            {
                // A group row's progress time is taken from its reward time instead of its
                // progress time.
                mission._progressTime = new DateTime(1970, 1, 1).AddMilliseconds(data._rewardTime);
            }

            // A repeated mission id within one kind makes Dictionary.Add throw.
            if ( mission._isGroup == true)
            {
                _missionGroupList.Add( mission._missionID, mission );
            }
            else
            {
                _missionList.Add( mission._missionID, mission );
            }
        }
    }

    public void RemoveMission( int missionID )
    {
        // −1 clears both tables; any other id is removed from the group table if there, otherwise
        // from the individual table.
        if ( missionID == -1 )
        {
            _missionGroupList.Clear();
            _missionList.Clear();
        }
        else
        { 
            if ( _missionGroupList.ContainsKey( missionID ) == true )
            {
                _missionGroupList.Remove( missionID );
            }
            else if ( _missionList.ContainsKey( missionID ) == true )
            {
                _missionList.Remove( missionID );
            }
        }
    }

    public void ChangeMissionProgress( int missionID, int curValue, int maxValue, bool isReward, double rewardTime, double progressTime )
    {
        // Updates an individual mission, creating it first if absent, and writes every progress
        // field from the arguments.
        Mission mission = GetMission( missionID, false );
        if( mission == null )
        {
            mission = new Mission();

            mission._missionID = missionID;
            mission._isGroup = false;

            _missionList.Add( mission._missionID, mission );
        }

        mission._curValue = curValue;
        mission._maxValue = maxValue;
        mission._isReward = isReward;
        mission._rewardTime = new DateTime( 1970, 1, 1 ).AddMilliseconds( rewardTime );
        mission._progressTime = new DateTime( 1970, 1, 1 ).AddMilliseconds( progressTime );

        // The current value is capped at the maximum, so 7 of 5 is stored as 5 of 5.
        if ( mission._curValue > mission._maxValue )
        {
            mission._curValue = mission._maxValue;
        }
    }

    public void MissionReward( int missionID, bool isGroup, double rewardTime )
    {
        // Marks a mission rewarded, creating a record first if none exists. A new group record
        // gets 1 of 1; a new individual record gets the design mission value for both current and
        // maximum, so it reads as complete.
        Mission mission = GetMission( missionID, isGroup );
        if( mission == null )
        {
            mission = new Mission();

            mission._missionID = missionID;
            mission._isGroup = isGroup;

            if ( isGroup == true )
            {
                mission._curValue = 1;
                mission._maxValue = 1;
                _missionGroupList.Add( mission._missionID, mission );
            }
            else
            {
                DesignMission data = TableManager.Instance.GetMission( missionID );
                mission._curValue = data._missionValue;
                mission._maxValue = data._missionValue;
                _missionList.Add( mission._missionID, mission );
            }
        }

        mission._isReward = true;
        mission._rewardTime = new DateTime( 1970, 1, 1 ).AddMilliseconds( rewardTime );

        // Group records also move their progress time to the reward time, matching AddMission.
        if ( isGroup == true )
        {
            mission._progressTime = new DateTime(1970, 1, 1).AddMilliseconds( rewardTime );
        }
    }

    public Mission GetMission( int missionID, bool isGroup = false )
    {
        // Null when the mission is not stored in the chosen table.
        Mission val = null;

        if ( isGroup == true )
        {
            _missionGroupList.TryGetValue( missionID, out val );
        }
        else
        {
            _missionList.TryGetValue( missionID, out val );
        }

        return val;
    }

    public float GetMissionGroupProgress( int missionGroupID )
    {
        // Fraction of the group's design missions that IsMissionComplete reports complete; 3 of 4
        // gives 0.75. A group missing from the design table reads as 1.
        DesignMissionGroup missionGroup = TableManager.Instance.GetMissionGroup( missionGroupID );

        if ( missionGroup == null )
        {
            return 1f;
        }

        int completeCount = 0;

        foreach ( int id in missionGroup._designMissionList.Keys )
        {
            if ( IsMissionComplete( id ) == true )
            {
                completeCount++;
            }
        }

        if ( completeCount == 0 )
        {
            return 0f;
        }

        return completeCount / ( float )missionGroup._designMissionList.Count;
    }

    public float GetMissionProgress( int missionID )
    {
        // Progress between 0 and 1 for one mission. Honor level-up missions compare the player's
        // honor row index with the mission's target row and give 0 or 1. Other missions need a
        // stored record: fixed-value missions give 0 until current reaches maximum and 1 after,
        // the rest give current/maximum, so 3 of 4 gives 0.75.
        DesignMission data = TableManager.Instance.GetMission( missionID );

        if ( data == null )
        {
            return 0f;
        }

        float result = 0f;

        // 명예 레벨업 미션 처리
        if ( data._missionCondition == DesignMission.Condition.Honor_LevelUp )
        {
            DesignHonor missionHonorData = TableManager.Instance.GetDesignHonor( data._missionValue );
            DesignHonor playerHonorData = TableManager.Instance.GetDesignHonorByPoint( Global.Instance._GameData._honorPoint );

            if ( playerHonorData._index < missionHonorData._index ) return 0f;
            return 1f;
        }

        Mission mission = GetMission( missionID, false );

        if ( mission == null )
        {
            return 0f;
        }

        if ( data.IsFixedValue() )
        {
            if ( mission._curValue < mission._maxValue )
            {
                result = 0f;
            }
            else
            {
                result = 1f;
            }
        }
        else
        {
            result = mission._curValue / ( float )mission._maxValue;
        }

        return result;
    }

    public bool IsMissionComplete( int missionID )
    {
        // Honor level-up missions are complete once the player's honor row index reaches the
        // target row's index, with no stored record needed. Any other mission is complete when its
        // stored current value has reached its maximum; an unstored mission is incomplete.
        DesignMission data = TableManager.Instance.GetMission( missionID );

        if ( data._missionCondition == DesignMission.Condition.Honor_LevelUp )
        {
            DesignHonor missionHonorData = TableManager.Instance.GetDesignHonor( data._missionValue );
            DesignHonor playerHonorData = TableManager.Instance.GetDesignHonorByPoint( Global.Instance._GameData._honorPoint );

            if ( playerHonorData._index < missionHonorData._index ) return false;
            return true;
        }

        Mission mission = null;

        if ( _missionList.TryGetValue( missionID, out mission ) == false )
        {
            return false;
        }

        if ( mission._curValue < mission._maxValue )
        {
            return false;
        }

        return true;
    }

    public bool IsMissionReward( int missionID )
    {
        // Reads the reward flag of an individual mission; an unstored mission counts as not
        // rewarded.
        Mission mission = null;

        if ( _missionList.TryGetValue( missionID, out mission ) == false )
        {
            return false;
        }

        return mission._isReward;
    }

    public int GetMissionGroupLastStep( int missionGroupID )
    {
        // For daily groups, returns the first step whose missions are not all complete, starting
        // from 1 and capped at _lastStep. If steps 1 and 2 are complete and step 3 is not, the
        // result is 3; with all 5 of 5 steps complete, 6 is capped to 5. Non-daily and unknown
        // groups return 1.
        int result = 1;

        DesignMissionGroup missionGroup = TableManager.Instance.GetMissionGroup( missionGroupID );

        if ( missionGroup == null )
        {
            return result;
        }

        if ( missionGroup._isDailyMission == false )
        {
            return result;
        }

        int completeCount = 0;
        List<DesignMission> missionList = null;

        for ( int i = 1; i <= missionGroup._lastStep; ++i )
        {
            missionList = missionGroup.GetMissionListFromStep( i );

            // A step with no mission list ends the walk at the current result.
            if ( missionList == null )
            {
                break;
            }

            completeCount = 0;

            foreach ( DesignMission obj in missionList )
            {
                if ( IsMissionComplete( obj._id ) )
                {
                    completeCount++;
                }
            }

            if ( completeCount >= missionList.Count )
            {
                result++;
            }
            else
            {
                break;
            }
        }

        if ( result > missionGroup._lastStep )
        {
            result = missionGroup._lastStep;
        }

        return result;
    }

    /// 미션단계에 따른 보상이 있는지 체크
    public bool CheckMissionGroupReward( int missionGroupID, int checkStep = -1 )
    {
        // A stored group record that is unrewarded while the whole group is complete answers true
        // at once. Otherwise the design missions up to the current last step, or only those of
        // checkStep when given, are scanned for one that is complete and not yet rewarded.
        Mission missionGroup = GetMission( missionGroupID, true );

        // 그룹 미션이 모두 완료되었고 보상을 받지 않았으면 보상이 있는것으로 처리
        if ( missionGroup != null && missionGroup._isReward == false && GetMissionGroupProgress( missionGroupID ) >= 1f )
        {
            return true;
        }

        DesignMissionGroup designMissionGroup = TableManager.Instance.GetMissionGroup( missionGroupID );

        if ( designMissionGroup == null )
        {
            return false;
        }

        // 테이블을 체크하지 않고 미션을 완료한 것중에서 검색(체크하지 않은 것들을 체크하지 않기 때문에)
        int lastStep = GetMissionGroupLastStep( missionGroupID );

        // The scan covers every design mission of the group, and the step limit below keeps later
        // steps out.
        Dictionary<int, DesignMission> missionList = designMissionGroup.GetAllMissionList();

        foreach ( KeyValuePair<int, DesignMission> pair in missionList )
        {
            if ( pair.Value._step > lastStep )
            {
                continue;
            }

            if ( checkStep != -1 && checkStep != pair.Value._step )
            {
                continue;
            }

            // The variable is reused for individual mission records from here on.
            missionGroup = GetMission( pair.Key, false );

            // An unstored mission can still be ready when it is an honor level-up mission already
            // satisfied.
            if ( missionGroup == null )
            {
                // 명예 레벨업 미션 처리
                if ( pair.Value._missionCondition == DesignMission.Condition.Honor_LevelUp )
                {
                    if ( IsMissionComplete( pair.Key ) == true )
                    {
                        return true;
                    }
                }

                continue;
            }

            if ( missionGroup._isReward == true )
            {
                continue;
            }

            if ( IsMissionComplete( pair.Key ) == true )
            {
                return true;
            }
        }

        return false;
    }

    /// 미션그룹의 모든 스탭의 보상을 수령 했는지 체크
    public bool CheckAllMissionGroupReward( int missionGroupID )
    {
        // True only when every design mission of the group is rewarded and the group record exists
        // and is rewarded too.
        DesignMissionGroup designMissionGroup = TableManager.Instance.GetMissionGroup( missionGroupID );

        if ( designMissionGroup == null )
        {
            return false;
        }

        // 보상 받았는지 체크
        int rewardCount = 0;

        foreach ( int missionID in designMissionGroup._designMissionList.Keys )
        {
            if ( IsMissionReward( missionID ) )
            {
                rewardCount++;
            }
        }

        if ( rewardCount != designMissionGroup._designMissionList.Count )
        {
            return false;
        }

        Mission mission = GetMission( missionGroupID, true );

        if ( mission == null )
        {
            return false;
        }

        if ( mission._isReward == false )
        {
            return false;
        }

        return true;
    }

    /// Step의 완료여부를 우선정렬 하고 리스트로 반환
    public List<DesignMission> GetMissionListFromStepSort( DesignMissionGroup designMissionGroup, int step )
    {
        // Orders one step's missions for display: complete but unrewarded first, then in progress,
        // then rewarded, each group in design order. Honor level-up missions without a record land
        // in the first or second group by their completion state; other unrecorded missions count
        // as in progress.
        List<DesignMission> resultList = new List<DesignMission>();
        List<DesignMission> readyRewardList = new List<DesignMission>();
        List<DesignMission> progressList = new List<DesignMission>();
        List<DesignMission> completeList = new List<DesignMission>();

        List<DesignMission> missionList = designMissionGroup.GetMissionListFromStep( step );

        if ( missionList != null )
        {
            Mission mission = null;

            foreach ( DesignMission obj in missionList )
            {
                mission = GetMission( obj._id, false );

                if ( mission == null )
                {
                    // 명예 레벨업 미션 처리
                    if ( obj._missionCondition == DesignMission.Condition.Honor_LevelUp && IsMissionComplete( obj._id ) == true )
                    {
                        readyRewardList.Add( obj );
                    }

                    continue;
                }
                
                if ( mission._isReward == true )
                {
                    continue;
                }

                if ( IsMissionComplete( obj._id ) == true )
                {
                    readyRewardList.Add( obj );
                }
            }

            foreach ( DesignMission obj in missionList )
            {
                mission = GetMission( obj._id, false );

                if ( mission != null )
                {
                    if ( mission._isReward == true )
                    {
                        continue;
                    }

                    if ( IsMissionComplete( obj._id ) == false )
                    {
                        progressList.Add( obj );
                    }
                }
                else if ( obj._missionCondition == DesignMission.Condition.Honor_LevelUp )
                {
                    if ( IsMissionComplete( obj._id ) == false )
                    {
                        progressList.Add( obj );
                    }
                }
                else
                {
                    progressList.Add( obj );
                }
            }

            foreach ( DesignMission obj in missionList )
            {
                mission = GetMission( obj._id, false );

                if ( mission == null )
                {
                    continue;
                }

                if ( mission._isReward == true )
                {
                    completeList.Add( obj );
                }
            }
            
        }

        resultList.AddRange( readyRewardList );
        resultList.AddRange( progressList );
        resultList.AddRange( completeList );

        return resultList;
    }

    public int GetCompletedDailyMissionCount()
    {
        // Counts stored individual missions that belong to a Daily group and are both complete and
        // rewarded; missions or groups missing from the design table are skipped.
        int missionCount = 0;
        DesignMissionGroup designMissionGroup = null;
        DesignMission designMission = null;

        foreach ( KeyValuePair<int, Mission> pair in _missionList )
        {
            designMission = TableManager.Instance.GetMission( pair.Key );

            if ( designMission == null )
            {
                continue; ;
            }

            designMissionGroup = TableManager.Instance.GetMissionGroup( designMission._missionGroupID );

            if ( designMissionGroup == null )
            {
                continue;
            }

            if ( designMissionGroup._type == DesignMissionGroup.MissionType.Daily )
            {
                if ( IsMissionComplete( designMission._id )
                     && IsMissionReward( designMission._id ) )
                {
                    missionCount++;
                }
            }
        }

        return missionCount;
    }

    public void ResetRepeatMission()
    {
        // Daily records whose progress time falls on a different calendar day, by year and day of
        // year, from the nine-hour shifted UTC clock lose their reward flag and take the current
        // time. Individual daily missions also reset their current value to 0.
        DesignMissionGroup designMissionGroup = null;
        DesignMission designMission = null;
        DateTime now = System.DateTime.UtcNow.AddHours( 9 );

        foreach ( KeyValuePair<int, Mission> pair in _missionGroupList )
        {
            designMissionGroup = TableManager.Instance.GetMissionGroup( pair.Key );

            if ( designMissionGroup._type == DesignMissionGroup.MissionType.Daily )
            {
                if ( now.Year != pair.Value._progressTime.Year
                     || now.DayOfYear != pair.Value._progressTime.DayOfYear)
                {
                    pair.Value._isReward = false;
                    pair.Value._progressTime = System.DateTime.UtcNow.AddHours(9);
                }
            }
        }

        foreach ( KeyValuePair<int, Mission> pair in _missionList )
        {
            designMission = TableManager.Instance.GetMission( pair.Key );
            designMissionGroup = TableManager.Instance.GetMissionGroup( designMission._missionGroupID );

            if ( designMissionGroup._type == DesignMissionGroup.MissionType.Daily )
            {
                if ( now.Year != pair.Value._progressTime.Year
                     || now.DayOfYear != pair.Value._progressTime.DayOfYear )
                {
                    pair.Value._isReward = false;
                    pair.Value._curValue = 0;
                    pair.Value._progressTime = System.DateTime.UtcNow.AddHours(9);
                }
            }
        }
    }

    public void MissionAnalytics( int missionID )
    {
        // Sends first-time analytics events for two mission groups: group 1 logs once the whole
        // group is complete, and group 2 logs when every mission in the finished mission's step is
        // complete.
        DesignMission designMission = TableManager.Instance.GetMission( missionID );

        if ( designMission == null )
        {
            return;
        }

        DesignMissionGroup designMissionGroup = TableManager.Instance.GetMissionGroup( designMission._missionGroupID );

        if ( designMissionGroup == null )
        {
            return;
        }

        // 튜토리얼 퀘스트(1), 주 퀘스트(2)
        if ( designMissionGroup._id == 1 )
        {
            if ( Global.Instance.GetInventory().GetMissionGroupProgress( designMissionGroup._id ) >= 1f )
            {
                AnalyticsIntegration.Instance.LogFirstTimeExperience( string.Format( "mission_complete_{0}", designMissionGroup._id ) );
            }
        }
        else if ( designMissionGroup._id == 2 )
        {
            List<DesignMission> missionList = designMissionGroup.GetMissionListFromStep( designMission._step );

            if ( missionList != null )
            {
                int completeCount = 0;

                foreach ( DesignMission obj in missionList )
                {
                    if ( IsMissionComplete( obj._id ) )
                    {
                        completeCount++;
                    }
                }

                if ( completeCount >= missionList.Count )
                {
                    AnalyticsIntegration.Instance.LogFirstTimeExperience( string.Format( "mission_complete_{0}_{1}", designMissionGroup._id, designMission._step ) );
                }
            }
        }
    }

    /************************************************************************/ 
    // etc Sort
    /************************************************************************/
    /// 인벤토리의 캐릭터를 공격력순(내림차순)으로 List로 반환 
    private int SortByCharacterAttack( BaseObject a, BaseObject b )
    {
        // Descending by getAvgStatA; the Search and Deploy comparers below do the same with
        // getAvgStatB and getAvgStatC.
        return ( b as Character ).getAvgStatA().CompareTo( ( a as Character ).getAvgStatA() );
    }

    /// 인벤토리의 캐릭터를 탐색력순(내림차순)으로 List로 반환 
    private int SortByCharacterSearch( BaseObject a, BaseObject b )
    {
        return ( b as Character ).getAvgStatB().CompareTo( ( a as Character ).getAvgStatB() );
    }

    /// 인벤토리의 캐릭터를 관리력순(내림차순)으로 List로 반환 
    private int SortByCharacterDeploy( BaseObject a, BaseObject b )
    {
        return ( b as Character ).getAvgStatC().CompareTo( ( a as Character ).getAvgStatC() );
    }

    /// 인벤토리의 캐릭터를 기본 정렬순으로 List로 반환 
    private int SortByCharacterInventory( BaseObject a, BaseObject b )
    {
        int result;

        // The leader character sorts first: each side is tested for being the leader, and
        // comparing b's result with a's puts true before false. With no leader object the test is
        // against idx 0.
        result = ( ( b as Character )._idx.Equals( Global.Instance._GameData.GetMyLeaderObject != null ? Global.Instance._GameData.GetMyLeaderObject._idx : 0 ) ).CompareTo( ( a as Character )._idx.Equals( Global.Instance._GameData.GetMyLeaderObject != null ? Global.Instance._GameData.GetMyLeaderObject._idx : 0 ) );

        // 등급 내림차순 정렬
        if ( result == 0 )
        {
            result = ( b as Character )._grade.CompareTo( ( a as Character )._grade );
        }

        // 인챈트 내림차순 정렬
        if ( result == 0 )
        {
            result = ( b as Character )._enchantLevel.CompareTo( ( a as Character )._enchantLevel );
        }

        // 레벨 내림차순 정렬
        if ( result == 0 )
        {
            result = ( b as Character )._level.CompareTo( ( a as Character )._level );
        }

        // 구조체 order 오름차순/내림차순 정렬
        if ( result == 0 )
        {
            // isOrderAscend is set to true, so the design _order breaks any remaining tie in
            // ascending order.
            bool isOrderAscend = true; ;

            if ( isOrderAscend )
            {
                result = ( a as Character ).getDesignData()._order.CompareTo( ( b as Character ).getDesignData()._order );
            }
            else
            {
                result = ( b as Character ).getDesignData()._order.CompareTo( ( a as Character ).getDesignData()._order );
            }
        }

        return result;

    }

    /// 인벤토리의 몬스터를 공격력순(내림차순)으로 List로 반환 
    private int SortByMonsterAttack( BaseObject a, BaseObject b )
    {
        return ( b as Monster ).getAvgStatA().CompareTo( ( a as Monster ).getAvgStatA() );
    }

    /// 인벤토리의 몬스터를 관리력순(내림차순)으로 List로 반환 
    private int SortByMonsterManagement( BaseObject a, BaseObject b )
    {
        return ( b as Monster ).getAvgStatB().CompareTo( ( a as Monster ).getAvgStatB() );
    }

    /// 인벤토리의 몬스터를 기본 정렬순으로 List로 반환 
    private int SortByMonsterInventory( BaseObject a, BaseObject b )
    {
        // DesignMonster nullcheck
        DesignMonster aa = ( a as Monster ).getDesignData();
        DesignMonster bb = ( b as Monster ).getDesignData();

        // If either side lacks design data the pair compares equal, leaving their relative order
        // to the sort.
        if ( aa == null || bb == null )
        {
            return 0;
        }

        // Order is design grade, enchant level, design level, name and design id, each descending.
        int result;

        // 등급 내림차순 정렬
        result = ( b as Monster ).getDesignData()._grade.CompareTo( ( a as Monster ).getDesignData()._grade );

        // 인챈트 내림차순 정렬
        if ( result == 0 )
        {
            result = ( b as Monster )._enchantLevel.CompareTo( ( a as Monster )._enchantLevel );
        }

        // 레벨 정렬
        if ( result == 0 )
        {
            result = ( b as Monster ).getDesignData()._level.CompareTo( ( a as Monster ).getDesignData()._level );
        }

        // 이름 정렬
        if ( result == 0 )
        {
            result = ( b as Monster ).getName().CompareTo( ( a as Monster ).getName() );
        }

        // 디자인 id 정렬
        if ( result == 0 )
        {
            result = ( b as Monster )._designId.CompareTo( ( a as Monster )._designId );
        }

        return result;
    }

    /************************************************************************/
    // essence
    /************************************************************************/
    public int GetEssenceCount()
    {
        // Zero during an expedition. Otherwise counts classic essences owned by the current user
        // plus event essences where the user's entry holds a character.
        int count = 0;

        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return count;
        }

        foreach ( KeyValuePair<long, Essence> pair in _essenceList )
        {
            if ( pair.Value._owner._userId == Global.Instance._GameData._userId )
            {
                count++;
            }
        }

        foreach ( KeyValuePair<long, NewEssenceData> pair in _eventEssenceList )
        {
            if ( pair.Value == null )
            {
                continue;
            }

            NewEssenceUser eventEssenceUser = pair.Value.GetEventEssenceUser( Global.Instance._GameData._userId );

            if ( eventEssenceUser != null && eventEssenceUser._charIdx > 0 )
            {
                count++;
            }
        }

        return count;
    }

    public int GetMaxEssenceCount()
    {
        // The limit is the honor row's _maxEssence, with no union adjustment.
        DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint( Global.Instance._GameData._honorPoint );

        return honor._maxEssence;
    }

    /// essenceIdx로 Essence를 보유하고 있는지
    public Essence GetEssence( long idx )
    {
        if ( _essenceList.ContainsKey( idx ) == false )
        {
            return null;
        }

        return _essenceList[idx];
    }

    /// essenceId로 Essence 찾아서 반환
    public Essence GetEssenceByDesignId( int essenceId )
    {
        // First essence with this design id, or null.
        Essence essence = null;

        foreach ( Essence obj in _essenceList.Values )
        {
            if ( essenceId == obj._essenceId )
            {
                essence = obj;
                break;
            }
        }

        return essence;
    }

    public Dictionary<long, Essence> GetEssenceList()
    {
        // Returns the live dictionary.
        return _essenceList;
    }

    public void RemoveEssence( int worldId )
    {
        // Unlinks the world's found essence and stores the world back through SetWorld, which
        // refreshes the map when the last scene is "World", removes the essence if stored, then
        // refreshes the essence state and count on a current WorldScene.
        World world = GetWorld( worldId );
        long essenceIdx = world._findEssenceIdx;

        world._findEssenceIdx = 0;
        world._findEssenceLastOwner = 0;
        SetWorld( world );

        if ( 0 < essenceIdx && _essenceList.ContainsKey( essenceIdx ) )
        {
            _essenceList.Remove( essenceIdx );
        }

        WorldScene wordlScene = SceneDirector.GetCurScene() as WorldScene;

        if ( null != wordlScene )
        {
            WorldManager worldManager = wordlScene.GetWorldManager();

            if ( null != worldManager )
            {
                worldManager.UpdateWorldEssenceState( worldId );
            }

            wordlScene.UpdateEssenceCount();
        }
    }

    public List<long> GetEssenceIdxListFromWorld()
    {
        // Collects the positive found-essence idx of every world.
        List<long> list = new List<long>();

        foreach( KeyValuePair<int, World> obj in _worldList )
        {
            if ( 1 > obj.Value._findEssenceIdx )
            {
                continue;
            }

            list.Add( obj.Value._findEssenceIdx );
        }

        return list;
    }

    public void SetEssence( Essence data )
    {
        // Wraps one essence in a list for the list overload.
        List<Essence> list = new List<Essence>();
        list.Add( data );

        SetEssence( list );
    }

    public void SetEssence( List<Essence> list )
    {
        foreach ( Essence data in list )
        {
            // Each millisecond field becomes a DateTime counted from 1970-01-01, a value below 1
            // giving the default DateTime; the entry then replaces any stored essence with the
            // same idx.
            data._limitTime = ( 1 > data._limitTimeDouble ) ? new DateTime() : new DateTime(1970,1,1).AddMilliseconds(data._limitTimeDouble);
            data._lastUpdateTime = ( 1 > data._lastUpdateTimeDouble ) ? new DateTime() : new DateTime( 1970, 1, 1 ).AddMilliseconds( data._lastUpdateTimeDouble );
            data._protectionTime = (1 > data._protectionTimeDouble) ? new DateTime() : new DateTime(1970,1,1).AddMilliseconds(data._protectionTimeDouble); //ms로 된 DateTime 복구
            data._owner._manager._lastProduceTime = ( 1 > data._owner._manager._lastProduceTimeDouble)
                                                    ? new DateTime() : new DateTime( 1970, 1, 1 ).AddMilliseconds( data._owner._manager._lastProduceTimeDouble );
            data._owner._defUpdateTime = ( 1 > data._owner._defUpdateTimeDouble )
                                       ? new DateTime() : new DateTime( 1970, 1, 1 ).AddMilliseconds( data._owner._defUpdateTimeDouble );

            if (_essenceList.ContainsKey(data._idx))
            {
                _essenceList.Remove(data._idx);
            }

            _essenceList.Add(data._idx, data);
        }
    }

    public void SetEssenceNotMatch( Essence data )
    {
        List<Essence> list = new List<Essence>();
        list.Add( data );

        SetEssenceNotMatch( list );
    }

    public void SetEssenceNotMatch( List<Essence> list )
    {
        // Merges the given essences, then makes worlds and essences agree. A world whose found
        // essence is no longer stored has its find fields cleared and the map refreshed; a stored
        // essence that no world references is removed. With essences 7 and 9 stored and only one
        // world pointing at 7, essence 9 is dropped.
        SetEssence( list );

        List<long> checkList = new List<long>();
        // Every stored idx starts as a removal candidate and is struck off when a world references
        // it.
        checkList.AddRange( _essenceList.Keys );

        foreach( KeyValuePair<int, World> obj in _worldList )
        {
            if ( 1 > obj.Value._findEssenceIdx )
            {
                continue;
            }

            if ( false == _essenceList.ContainsKey( obj.Value._findEssenceIdx ) )
            {
                obj.Value._findEssenceIdx = 0;
                obj.Value._findEssenceUpdate = new DateTime();
                obj.Value._findEssenceUpdateDouble = 0;
                obj.Value._findEssenceLastOwner = 0;

                if ( SceneDirector.GetLastScene().Equals( "World" ) )
                {
                    WorldScene scene = SceneDirector.GetCurScene() as WorldScene;

                    if ( null != scene )
                    {
                        WorldManager worldManager = scene.GetWorldManager();

                        if ( null != worldManager )
                        {
                            worldManager.UpdateWorldState( obj.Key );
                        }
                    }
                }
            }
            else
            {
                checkList.Remove( obj.Value._findEssenceIdx );
            }

        }

        foreach ( long idx in checkList )
        {
            _essenceList.Remove( idx );
        }
    }

    /// 캐릭터가 essence에 있는지 체크 ( 교체시 현재 캐릭터 던전 체크 )
    public Essence getCharacterEssence( long idx, long notSkipEssenceIdx = 0 )
    {
        // Matches the essence manager slot or a non-monster defender slot, passing over the
        // essence whose idx equals notSkipEssenceIdx.
        foreach( Essence obj in _essenceList.Values )
        {
            if ( obj._idx == notSkipEssenceIdx )
            {
                continue;
            }

            if ( obj._owner._manager._mngSlot1 == idx )
            {
                return obj;
            }

            foreach( EssenceDefencer defObj in obj._owner._defencer )
            {
                if( false == defObj._isMon && defObj._defSlot == idx )
                {
                    return obj;
                }
            }
        }

        return null;
    }

    /// 몬스터가 essence에 있는지 체크 ( 교체시 현재 몬스터 던전 체크 )
    public Essence getMonsterEssence( long idx, long notSkipEssenceIdx = 0 )
    {
        // Matches only monster defender slots.
        foreach ( Essence obj in _essenceList.Values )
        {
            if ( obj._idx == notSkipEssenceIdx )
            {
                continue;
            }

            foreach ( EssenceDefencer defObj in obj._owner._defencer )
            {
                if ( defObj._isMon && defObj._defSlot == idx )
                {
                    return obj;
                }
            }
        }

        return null;
    }

    public List<long> GetEventEssenceIdxListFromWorld()
    {
        // Positive event essence idx values taken from the worlds.
        List<long> list = new List<long>();

        foreach ( KeyValuePair<int, World> obj in _worldList )
        {
            if ( 1 > obj.Value._eventEssenceIdx )
            {
                continue;
            }

            list.Add( obj.Value._eventEssenceIdx );
        }

        return list;
    }

    //gacha
    public void AddCharacterGachaFreeTime(List<GetGachaCharacterFreeTimeParamOutputData> addList)
    {
        // Replaces the free-time table with new objects carrying only id and buy time; a repeated
        // gacha id makes Dictionary.Add throw.
        _gachaFreeTimeList.Clear();

        foreach ( GetGachaCharacterFreeTimeParamOutputData addOne in addList )
        {
            GetGachaCharacterFreeTimeParamOutputData data = new GetGachaCharacterFreeTimeParamOutputData();
            data._gachaId = addOne._gachaId;
            data._buyTime = addOne._buyTime;
            _gachaFreeTimeList.Add(data._gachaId, data);
        }
    }
    //gacha
    public void AddCharacterGachaFreeTime( int gachaID, double buyTime )
    {
        // Upsert: creates the record when missing, then sets the buy time.
        GetGachaCharacterFreeTimeParamOutputData data = null;

        if ( _gachaFreeTimeList.TryGetValue( gachaID, out data ) == false )
        {
            data = new GetGachaCharacterFreeTimeParamOutputData();
            data._gachaId = gachaID;

            _gachaFreeTimeList.Add( data._gachaId, data );
        }

        data._buyTime = buyTime;
    }

    //gacha
    public GetGachaCharacterFreeTimeParamOutputData GetCharacterGachaFreeTime(int gachaID)
    {
        GetGachaCharacterFreeTimeParamOutputData data = null;
        _gachaFreeTimeList.TryGetValue( gachaID, out data );

        return data;
    }

    //gacha
    public bool isFreeGacha(int gachaID)
    {
        // A gacha without a group is never free. With a stored buy time, the union-adjusted
        // cooldown in seconds minus seconds since purchase must be 0 or less: a 3600 s cooldown
        // bought 4000 s ago leaves −400, so it is free. Without a record, any positive cooldown
        // means free.
        GachaGroup gachaGroup =  Global.Instance._gachaManager.GetGachaGroup( gachaID );

        if ( gachaGroup == null )
        {
            return false;
        }

        GetGachaCharacterFreeTimeParamOutputData data = null;
        _gachaFreeTimeList.TryGetValue( gachaID, out data );

        if( data != null )
        {
            DateTime current = System.DateTime.UtcNow.AddHours(9);
            // The buy time is milliseconds since 1970-01-01 and is compared with the nine-hour
            // shifted UTC clock.
            DateTime buyTime = new DateTime(1970, 1, 1).AddMilliseconds(data._buyTime);

            TimeSpan riseTime = current - buyTime;

            int cooltime = gachaGroup._freeSaleCoolTime;
            cooltime = UnionManager.CalcUnionValue(cooltime, DesignUnionLevel.FunctionType.Free_Gacha_Time);

            int remain = (cooltime - (int)riseTime.TotalSeconds);

            if ( remain <= 0)
            {
                return true;
            }

        }
        else
        {
            if (gachaGroup._freeSaleCoolTime > 0)
            {
                return true;
            }
        }

        return false;
    }

    //shop
    public void AddShopBuyCount( List<GetShopBuyCountData> list )
    {
        // Full replace through SetShopBuyCount.
        _shopBuyCountList.Clear();

        foreach ( GetShopBuyCountData data in list )
        {
            SetShopBuyCount( data );
        }
    }
    //shop
    public void SetShopBuyCount( GetShopBuyCountData data )
    {
        // Replaces any stored record for the shop and converts its limit time in place.
        if ( _shopBuyCountList.ContainsKey( data._shopId ) == true )
        {
            _shopBuyCountList.Remove( data._shopId );
        }

        data._limitTime = Util.gettimeof64bit( data._limitTimeDouble );

        _shopBuyCountList.Add( data._shopId, data );
    }

    //shop
    public GetShopBuyCountData GetShopBuyCount( int shopId )
    {
        // Returns the stored buy count, resetting it first when its limit period has rolled over.
        // A missing design row makes the result null, and only TimeCount shops are checked for
        // reset. A reset sets the count to 0 and the limit time to now on the stored object
        // itself.
        GetShopBuyCountData data = null;

        if ( _shopBuyCountList.ContainsKey( shopId ) == true )
        {
            _shopBuyCountList.TryGetValue( shopId, out data );
            DesignShop designData = TableManager.Instance.getShop( data._shopId );

            if ( designData != null )
            {
                // 리밋타임 체크
                if ( designData._limitedType == DesignShop.LimitedType.TimeCount )
                {
                    DateTime nowTime = System.DateTime.UtcNow.AddHours( 9 );
                    DateTime dataTime = data._limitTime;

                    if ( designData._limitedTime == DesignShop.LimitedTimeType.Hour )
                    {
                        // Hourly limits reset when the year, day of year or hour of now is greater
                        // than that of the stored time.
                        if ( nowTime.Year > dataTime.Year
                             || nowTime.DayOfYear > dataTime.DayOfYear
                             || nowTime.Hour > dataTime.Hour )
                        {
                            data._count = 0;
                            data._limitTime = nowTime;
                        }
                    }
                    else if ( designData._limitedTime == DesignShop.LimitedTimeType.Day )
                    {
                        // Daily limits compare year and day of year the same way; a record from
                        // day 40 read on day 41 resets.
                        if ( nowTime.Year > dataTime.Year
                             || nowTime.DayOfYear > dataTime.DayOfYear )
                        {
                            data._count = 0;
                            data._limitTime = nowTime;
                        }
                    }
                    else if ( designData._limitedTime == DesignShop.LimitedTimeType.Week )
                    {
                        // Weekly limits compare Util.getweekofyear values only.
                        int nowWeekOfYear = Util.getweekofyear( nowTime );
                        int dataWeekOfYear = Util.getweekofyear( dataTime );

                        if ( nowWeekOfYear > dataWeekOfYear )
                        {
                            data._count = 0;
                            data._limitTime = nowTime;
                        }
                    }
                    else if ( designData._limitedTime == DesignShop.LimitedTimeType.Month )
                    {
                        // Monthly limits compare year and month.
                        if ( nowTime.Year > dataTime.Year
                             || nowTime.Month > dataTime.Month )
                        {
                            data._count = 0;
                            data._limitTime = nowTime;
                        }
                    }
                }
            }
            else
                data = null;
        }

        return data;
    }

    //shopForStep
    public void AddShopBuyCountForStep( List<GetShopBuyCountForStepData> list )
    {
        // Full replace through SetShopBuyCountForStep.
        _shopBuyCountForStepList.Clear();

        foreach ( GetShopBuyCountForStepData data in list )
        {
            SetShopBuyCountForStep( data );
        }
    }

    //shopForStep
    public void SetShopBuyCountForStep( GetShopBuyCountForStepData data )
    {
        // Replaces by shop id and converts the buy time in place.
        if ( _shopBuyCountForStepList.ContainsKey( data._shopId ) == true )
        {
            _shopBuyCountForStepList.Remove( data._shopId );
        }

        data._buyTime = Util.gettimeof64bit( data._buyTimeDouble );
		
        _shopBuyCountForStepList.Add( data._shopId, data );
    }

    //shopForStep
    public GetShopBuyCountForStepData GetShopBuyCountForStep( int shopId )
    {
        // No reset logic here; null for an unknown shop.
        GetShopBuyCountForStepData data = null;

        if ( _shopBuyCountForStepList.ContainsKey( shopId ) == true )
        {
            _shopBuyCountForStepList.TryGetValue( shopId, out data );
        }

        return data;
    }


    //gacha
    public void AddGachaBuyCount( List<GetGatchaBuyCountData> list )
    {
        // Full replace through SetGachaBuyCount.
        _gatchaBuyCountList.Clear();

        foreach ( GetGatchaBuyCountData data in list )
        {
            SetGachaBuyCount( data );
        }
    }
    //gacha
    public void SetGachaBuyCount( GetGatchaBuyCountData data )
    {
        // Replaces by gacha id; the row is stored as given.
        if ( _gatchaBuyCountList.ContainsKey( data._gatchaId ) == true )
        {
            _gatchaBuyCountList.Remove( data._gatchaId );
        }

        _gatchaBuyCountList.Add( data._gatchaId, data );
    }

    //gacha
    public GetGatchaBuyCountData GetGatchaBuyCount( int gatchaId )
    {
        GetGatchaBuyCountData data = null;

        if ( _gatchaBuyCountList.ContainsKey( gatchaId ) == true )
        {
            _gatchaBuyCountList.TryGetValue( gatchaId, out data );
        }

        return data;
    }

    /************************************************************************/
    // LoginEvent
    /************************************************************************/
    public void SetLoginEvent( GetLoginEventParamOutput output )
    {
        // Stores the event id, its start time from milliseconds since 1970-01-01 and now as the
        // check time, then rebuilds the day rows from copies of the server data.
        _loginEventID = output._loginEventID;
        _loginEventStartTime = new DateTime(1970, 1, 1).AddMilliseconds(output._startTime);
        _loginEventCheckTime = System.DateTime.UtcNow.AddHours(9);

        GetLoginEventOutPutData data = null;

        _loginEventData.Clear();

        foreach( GetLoginEventOutPutData newData in output._listData )
        {
            data = new GetLoginEventOutPutData();

            data._day = newData._day;
            data._checkDay = newData._checkDay;
            data._checkDayReward = newData._checkDayReward;

            // A repeated day in the server list makes Dictionary.Add throw.
            _loginEventData.Add( data._day, data );
        }

        // Adds the day 0 row with checked set to true and the completion reward flag taken from
        // _isSuccessReward.
        data = new GetLoginEventOutPutData();

        data._day = 0;
        data._checkDay = true;
        data._checkDayReward = output._isSuccessReward;

        _loginEventData.Add( data._day , data );
    }

    public void SetLoginEventReward( byte day )
    {
        // Marks a day's reward received; an unknown day is ignored.
        GetLoginEventOutPutData data = null;

        if ( _loginEventData.TryGetValue( day, out data ) == true )
        {
            data._checkDayReward = true;
        }
    }

    public GetLoginEventOutPutData GetLoginEventReward( byte day )
    {
        GetLoginEventOutPutData data = null;
        _loginEventData.TryGetValue( day, out data );

        return data;
    }

    public int GetLoginEventSuccessCount()
    {
        // Counts checked days, skipping the day 0 row.
        int result = 0;

        foreach ( GetLoginEventOutPutData data in _loginEventData.Values )
        {
            if ( data._day == 0 )
            {
                continue;
            }

            if ( data._checkDay )
            {
                result++;
            }
        }

        return result;
    }

    public byte GetLoginEventToday()
    {
        // Today's day number in the event. SuccessiveDay events count calendar days since the
        // start day plus 1, so a start on the 3rd read on the 5th gives 3. AccrueDay events return
        // the highest checked day, 0 if none. An unknown event gives 1.
        DesignLoginEvent designData = TableManager.Instance.GetLoginEvent( _loginEventID );

        if ( designData == null )
        {
            return 1;
        }

        byte result = 1;
        DateTime now = System.DateTime.UtcNow.AddHours(9);

        if ( designData._eventType == DesignLoginEvent.EVENT_TYPE.SuccessiveDay )
        {
            DateTime nowDay = new DateTime( now.Year, now.Month, now.Day );
            DateTime startDay = new DateTime( _loginEventStartTime.Year, _loginEventStartTime.Month, _loginEventStartTime.Day );

            // The difference is cast to byte, so more than 255 elapsed days wrap.
            result = ( byte )( ( nowDay - startDay ).Days + 1 );
        }
        else if ( designData._eventType == DesignLoginEvent.EVENT_TYPE.AccrueDay )
        {
            result = 0;

            foreach ( GetLoginEventOutPutData data in _loginEventData.Values )
            {
                if ( data._checkDay
                     && result < data._day )
                {
                    result = data._day;
                }
            }
        }

        return result;
    }

    public bool CheckGetLoginEvent( DateTime curTime )
    {
        // True when curTime falls on a later calendar day than the cached check time, or than the
        // last logout time.
        DateTime checkDay = new DateTime( curTime.Year, curTime.Month, curTime.Day );
        DateTime cacheDay = new DateTime( _loginEventCheckTime.Year, _loginEventCheckTime.Month, _loginEventCheckTime.Day );

        if ( ( checkDay - cacheDay ).Days > 0 )
        {
            return true;
        }

        cacheDay = new DateTime( Global.Instance._GameData._lastLogoutTime.Year, Global.Instance._GameData._lastLogoutTime.Month, Global.Instance._GameData._lastLogoutTime.Day );

        if ( ( checkDay - cacheDay ).Days > 0 )
        {
            return true;
        }

        return false;
    }

    public bool CheckLoginEventReward()
    {
        // True while a checked day's reward is unclaimed, or when the success count has reached
        // the design's target and the day 0 completion reward is unclaimed. False without an event
        // id or design row.
        if ( _loginEventID == 0 )
        {
            return false;
        }

        DesignLoginEvent designData = TableManager.Instance.GetLoginEvent( _loginEventID );

        if ( designData == null )
        {
            return false;
        }

        foreach ( GetLoginEventOutPutData data in _loginEventData.Values )
        {
            if ( data._day == 0 )
            {
                continue;
            }

            if ( data._checkDay && data._checkDayReward == false )
            {
                return true;
            }
        }

        int successCount = GetLoginEventSuccessCount();

        if ( successCount >= designData._successCount )
        {
            GetLoginEventOutPutData data = GetLoginEventReward( 0 );

            if ( data != null && data._checkDayReward == false )
            {
                return true;
            }
        }

        return false;
    }

    public bool CheckLoginEventComplete()
    {
        // An unknown event reads as complete. SuccessiveDay events are complete once _eventDay
        // calendar days have passed since the start. Otherwise the event is complete when received
        // rewards cover every design reward plus the completion reward if one exists; 7 rewards
        // plus a completion reward need 8 received flags, day 0 included.
        DesignLoginEvent designData = TableManager.Instance.GetLoginEvent( _loginEventID );

        if ( designData == null )
        {
            return true;
        }

        DateTime now = System.DateTime.UtcNow.AddHours(9);

        if ( designData._eventType == DesignLoginEvent.EVENT_TYPE.SuccessiveDay )
        {
            DateTime nowDay = new DateTime( now.Year, now.Month, now.Day );
            DateTime startDay = new DateTime( _loginEventStartTime.Year, _loginEventStartTime.Month, _loginEventStartTime.Day );

            if ( ( nowDay - startDay ).Days >= designData._eventDay )
            {
                return true;
            }
        }

        int count = designData._rewardData.Count;

        if ( designData._successRewardType > 0 )
        {
            count++;
        }

        foreach ( GetLoginEventOutPutData data in _loginEventData.Values )
        {
            if ( data._checkDayReward )
            {
                count--;
            }

            if ( count <= 0 )
            {
                break;
            }
        }

        return ( count <= 0 ) ? true : false;
    }

    public DateTime GetLoginEventStartTime()
    {
        return _loginEventStartTime;
    }

    /************************************************************************/
    // Monthly
    /************************************************************************/
    public void SetMonthly( GetMonthlyParamOutput output )
    {
        // Stores now as the check time and rebuilds per-shop data from copies, with start times
        // from milliseconds since 1970-01-01.
        _monthlyCheckTime = System.DateTime.UtcNow.AddHours(9);
        _monthlyDataList.Clear();

        GetMonthlyOutputData data = null;
        GetMonthlyDayData dayData = null;

        foreach ( GetMonthlyOutputData newData in output._listData )
        {
            data = new GetMonthlyOutputData();
            data._shopID = newData._shopID;
            data._startTimeDouble = newData._startTimeDouble;
            data._startTime = new DateTime(1970, 1, 1).AddMilliseconds(newData._startTimeDouble);

            data._checkReward.Clear();

            foreach ( GetMonthlyDayData newDayData in newData._checkReward )
            {
                dayData = new GetMonthlyDayData();
                dayData._day = newDayData._day;
                dayData._isReward = newDayData._isReward;

                data._checkReward.Add( dayData );
            }

            // A repeated shop id makes Dictionary.Add throw.
            _monthlyDataList.Add( data._shopID, data );
        }
    }

    public GetMonthlyOutputData GetMonthlyData(int shopID)
    {
        GetMonthlyOutputData data = null;
        if ( _monthlyDataList.TryGetValue( shopID, out data ) == false )
        {
            return null;
        }

        return data;
    }

    public byte GetMonthlyToday(int shopID)
    {
        // Calendar days since the shop's start day plus 1, cast to byte; an unknown shop gives 1.
        byte result = 1;
        GetMonthlyOutputData data = null;

        if ( _monthlyDataList.TryGetValue( shopID, out data ) == false )
        {
            return 1;
        }

        DateTime now = System.DateTime.UtcNow.AddHours(9);
        DateTime nowDay = new DateTime( now.Year, now.Month, now.Day );
        DateTime startDay = new DateTime( data._startTime.Year, data._startTime.Month, data._startTime.Day );

        result = ( byte )( ( nowDay - startDay ).Days + 1 );

        return result;
    }

    public bool CheckGetMonthly( DateTime curTime )
    {
        // Same day-boundary test as CheckGetLoginEvent, using the monthly check time and the last
        // logout time.
        DateTime checkDay = new DateTime( curTime.Year, curTime.Month, curTime.Day );
        DateTime cacheDay = new DateTime( _monthlyCheckTime.Year, _monthlyCheckTime.Month, _monthlyCheckTime.Day );

        if ( ( checkDay - cacheDay ).Days > 0 )
        {
            return true;
        }

        cacheDay = new DateTime( Global.Instance._GameData._lastLogoutTime.Year, Global.Instance._GameData._lastLogoutTime.Month, Global.Instance._GameData._lastLogoutTime.Day );

        if ( ( checkDay - cacheDay ).Days > 0 )
        {
            return true;
        }

        return false;
    }

    /************************************************************************/
    // Camp
    /************************************************************************/
    /// Camp 추가
    public void SetCampData( WorldCamp worldCamp )
    {
        // Converts the millisecond fields, a value below 1 giving the default DateTime. A stored
        // camp for the world is updated in place; a new camp is added and its _campId written to
        // the world.
        worldCamp._endTime = ( 1 > worldCamp._endTimeDouble ) ? new DateTime() : new DateTime(1970,1,1).AddMilliseconds(worldCamp._endTimeDouble);
        worldCamp._lastUpdateTime = ( 1 > worldCamp._lastUpdateTimeDouble ) ? new DateTime() : new DateTime(1970,1,1).AddMilliseconds(worldCamp._lastUpdateTimeDouble);

        if ( _campList.ContainsKey( worldCamp._worldId ) )
        {
            WorldCamp camp = _campList[worldCamp._worldId];
            camp._characterIdx = worldCamp._characterIdx;
            camp._endTime = worldCamp._endTime;
            camp._endTimeDouble = worldCamp._endTimeDouble;
            camp._lastUpdateTime = worldCamp._lastUpdateTime;
            camp._lastUpdateTimeDouble = worldCamp._lastUpdateTimeDouble;
            camp._level = worldCamp._level;
            camp._itemCount = worldCamp._itemCount;
        }
        else
        {
            _campList.Add( worldCamp._worldId, worldCamp );

            World world = GetWorld( worldCamp._worldId );
            world._campId = worldCamp._campId;
        }

        // A current WorldScene redraws that world's camp and the top info.
        WorldScene wordlScene = SceneDirector.GetCurScene() as WorldScene;

        if ( null != wordlScene )
        {
            WorldManager wordlManager = wordlScene.GetWorldManager();
            CompWorld compWorld = wordlManager.FindCompWorld(worldCamp._worldId);
            compWorld.UpdateCamp();
            wordlScene.UpdateTopInfo();
        }
    }

    /// Camp 삭제
    public bool RemoveCamp( WorldCamp worldCamp )
    {
        // Returns true when no camp was stored for the world and false after a removal, which also
        // clears the world's _campId and refreshes the scene.
        if ( _campList.Remove( worldCamp._worldId ) == false )
        {
            return true;
        }

        GetWorld( worldCamp._worldId )._campId = 0;

        WorldScene wordlScene = SceneDirector.GetCurScene() as WorldScene;

        if ( null != wordlScene )
        {
            WorldManager wordlManager = wordlScene.GetWorldManager();
            CompWorld compWorld = wordlManager.FindCompWorld(worldCamp._worldId);
            compWorld.UpdateCamp();
            wordlScene.UpdateTopInfo();
        }

        return false;
    }

    public WorldCamp GetWorldCamp( int worldId )
    {
        if ( _campList.ContainsKey( worldId ) )
        {

            return _campList[worldId];
        }
        else
        {
            return null;
        }
    }

    public Dictionary<int, WorldCamp> GetWorldCampList()
    {
        return _campList;
    }

    public List<WorldCamp> GetCompleteWorldCampList()
    {
        // Empty during an expedition. Camps with neither a character nor items are skipped; a camp
        // is listed when its turns have run out while its end time is at or after now, or when it
        // holds items.
        List<WorldCamp> campList = new List<WorldCamp>();

        if ( Global.Instance._GameData._expeditionInfo._isExpedition == true )
        {
            return campList;
        }

        DateTime now = System.DateTime.UtcNow.AddHours(9);

        foreach ( WorldCamp obj in _campList.Values )
        {
            World world = Global.Instance.GetInventory().GetWorld( obj._worldId );
            DesignWorldCampLevel.Level dCampData = TableManager.Instance.GetDesignWorldCampLevel(obj._campId, obj._level);
            int exploreTime = dCampData._exploreTime;
            // Remaining turns are the world's start total turn plus the camp level's explore time
            // minus the scheduler's current total turn.
            int passTurn = ( int )( world._totalTurn + exploreTime  - Scheduler.Instance._data._totalTurn );

            if ( obj._characterIdx == 0 && obj._itemCount == 0 )
            {
                continue;
            }

            if ( ( passTurn <= 0 && obj._endTime >= now )
                 || 0 < obj._itemCount )
            {
                campList.Add( obj );
            }
        }

        return campList;
    }

    public int GetDeployWorldCampCount()
    {
        // The number of stored camps, or 0 if the dictionary is null.
        if ( null == _campList )
        {
            return 0;
        }

        return _campList.Count;
    }

    /************************************************************************/
    // Suppressor
    /************************************************************************/
    public void SetSuppressorData( SuppressorData suppressorData )
    {
        // Upsert: a new SuppressorData is created and stored on first sight, then every field is
        // copied from the argument and the update time converted from its double.
        SuppressorData setData = null;

        if ( _suppressorDataList.TryGetValue( suppressorData._idx, out setData ) == false )
        {
            setData = new SuppressorData();
            _suppressorDataList.Add( suppressorData._idx, setData );
        }

        setData._idx = suppressorData._idx;
        setData._suppressorId = suppressorData._suppressorId;
        setData._worldIdx = suppressorData._worldIdx;
        setData._worldId = suppressorData._worldId;
        setData._characterIdx = suppressorData._characterIdx;
        setData._stabilityPoint = suppressorData._stabilityPoint;
        setData._stabilityPointLimit = suppressorData._stabilityPointLimit;
        setData._stabilityLevel = suppressorData._stabilityLevel;
        setData._setMaterial = suppressorData._setMaterial;
        setData._state = suppressorData._state;
        setData._isBoost = suppressorData._isBoost;
        setData._lastUpdateTimeDouble = suppressorData._lastUpdateTimeDouble;
        setData._lastUpdateTime = Util.gettimeof64bit( setData._lastUpdateTimeDouble );

        // A current WorldScene refreshes that world's suppressor display.
        WorldScene wordlScene = SceneDirector.GetCurScene() as WorldScene;

        if ( null != wordlScene )
        {
            WorldManager wordlManager = wordlScene.GetWorldManager();
            CompWorld compWorld = wordlManager.FindCompWorld(setData._worldId);
            compWorld.UpdateSuppressor();
        }
    }

    public void RemoveSuppressor( long idx )
    {
        // An unknown idx is ignored. Otherwise the world's _suppressorIdx is cleared and the scene
        // refreshed before the record itself is removed.
        SuppressorData data = null;

        if ( _suppressorDataList.TryGetValue( idx, out data ) == false )
        {
            return;
        }

        GetWorld( data._worldId )._suppressorIdx = 0;

        WorldScene wordlScene = SceneDirector.GetCurScene() as WorldScene;

        if ( null != wordlScene )
        {
            WorldManager wordlManager = wordlScene.GetWorldManager();
            CompWorld compWorld = wordlManager.FindCompWorld(data._worldId);
            compWorld.UpdateSuppressor();
        }

        _suppressorDataList.Remove( idx );
    }

    public SuppressorData GetWorldSuppressor( int worldId )
    {
        // First suppressor for this world, or null.
        foreach ( SuppressorData data in _suppressorDataList.Values )
        {
            if ( data._worldId == worldId )
            {
                return data;
            }
        }

        return null;
    }

    public SuppressorData GetSuppressor( long idx )
    {
        SuppressorData val = null;

        if ( _suppressorDataList.ContainsKey( idx ) )
        {
            _suppressorDataList.TryGetValue( idx, out val );
        }

        return val;
    }

    public SuppressorData getCharacterSuppressor( long characterIdx )
    {
        // Records with no character are skipped, so a characterIdx of 0 finds nothing.
        foreach( SuppressorData obj in _suppressorDataList.Values )
        {
            if ( obj._characterIdx == 0 )
            {
                continue;
            }

            if ( obj._characterIdx == characterIdx )
            {
                return obj;
            }
        }

        return null;
    }

    public Dictionary<long, SuppressorData> GetWorldSuppressorList()
    {
        return _suppressorDataList;
    }

    public int GetSuppressorOneTimeMinute( SuppressorData suppressor, long characterIdx )
    {
        // Minutes per run for a suppressor. The character's produce surplus over the world's need
        // is clamped to 0–500, SUPPRESSOR_TIME is reduced by base × surplus^SUPPRESSOR_TIMEVALANCE
        // / 10000, and boost halves the result. With base 60, exponent 2 and surplus 50, 15 comes
        // off, giving 45, or 22 with boost.
        DesignWorld designWorld = TableManager.Instance.GetWorld( suppressor._worldId );
        Character character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner( characterIdx );

        if ( character == null )
        {
            return 0;
        }

        double baseValue = double.Parse( TableManager.GameConfig( "SUPPRESSOR_TIME" ) );
        double balanceValue = double.Parse( TableManager.GameConfig( "SUPPRESSOR_TIMEVALANCE" ) );

        int buffValue = Math.Max(0, character.getProduce() - designWorld._needProduce);
        buffValue = Math.Min(buffValue, 500);
        int minusMin = ( int )( baseValue * ( Math.Pow(buffValue, balanceValue ) / 10000 ) );

        return ( int )( ( baseValue - minusMin ) * ( suppressor._isBoost ? 0.5f : 1f ) );
    }

    public int GetSuppressorOneTimeNeedMaterial( int worldId, long characterIdx )
    {
        // Material per run: SUPPRESSOR_MATERIAL minus base × surplus^SUPPRESSOR_MATERIALVALANCE /
        // 10000, where surplus is transport over the world's need, clamped to 0–500.
        DesignWorld designWorld = TableManager.Instance.GetWorld( worldId );
        Character character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner( characterIdx );

        if ( character == null )
        {
            return 0;
        }

        double baseValue = double.Parse( TableManager.GameConfig( "SUPPRESSOR_MATERIAL" ) );
        double balanceValue = double.Parse( TableManager.GameConfig( "SUPPRESSOR_MATERIALVALANCE" ) );

        int buffValue = Math.Max(0, character.getTransport() - designWorld._needTransport);
        buffValue = Math.Min(buffValue, 500);
        int minusValue = ( int )( baseValue * ( Math.Pow(buffValue, balanceValue ) / 10000 ) );

        return ( int )( baseValue - minusValue );
    }

    public SuppressorData GetCharacterSuppressor(long characterIdx)
    {
        // Unlike getCharacterSuppressor, records with no character are not skipped, so 0 matches
        // the first such record.
        foreach ( SuppressorData obj in _suppressorDataList.Values )
        {
            if ( obj._characterIdx == characterIdx)
            {
                return obj;
            }
        }

        return null;
    }


    /************************************************************************/
    // Other World
    /************************************************************************/
    public void setOtherWorldTileListData( List<TilePramOutPutData> list )
    {
        // Rebuilds the tile table, keyed by tile id, through SetOtherWorldTile, which also
        // refreshes a current OtherWorld map for each tile.
        _otherWorldTileList.Clear();

        foreach( TilePramOutPutData data in list )
        {
            OtherWorldTile tile = new OtherWorldTile();
            tile._idx = data._idx;
            tile._userId = data._userId;
            tile._worldId = data._worldId;
            tile._cityId = data._cityId;
            tile._tileId = data._tileId;
            tile._state = data._state;
            tile._guardpostIdx = data._guardpostIdx;
            tile._guardpostId = data._guardpostId;
            tile._fortIdx = data._fortIdx;
            tile._fortId = data._fortId;
            tile._fortLimitDouble = data._fortLimitDouble;
            tile._fortLimit = Util.gettimeof64bit( data._fortLimitDouble );
            tile._newEssenceIdx = data._newEssenceIdx;
            tile._newEssenceId = data._newEssenceId;

            SetOtherWorldTile( tile );
        }
    }

    /// OtherWorldTile 설정
    public void SetOtherWorldTile( TilePramOutPutData data )
    {
        // Builds a tile from the row and clears its fortress when _fortRemain is under 1 ms, then
        // replaces by tile id.
        OtherWorldTile tile = new OtherWorldTile();
        tile._idx = data._idx;
        tile._userId = data._userId;
        tile._worldId = data._worldId;
        tile._cityId = data._cityId;
        tile._tileId = data._tileId;
        tile._state = data._state;
        tile._guardpostIdx = data._guardpostIdx;
        tile._guardpostId = data._guardpostId;
        tile._fortIdx = data._fortIdx;
        tile._fortId = data._fortId;
        tile._fortLimitDouble = data._fortLimitDouble;
        tile._fortLimit = Util.gettimeof64bit( data._fortLimitDouble );
        tile._newEssenceIdx = data._newEssenceIdx;
        tile._newEssenceId = data._newEssenceId;

        if ( 0 < data._fortIdx )
        {
            TimeSpan remain = tile._fortRemain;

            if ( 1 > remain.TotalMilliseconds )
            {
                tile._fortIdx = 0;
                tile._fortId = 0;
            }
        }

        SetOtherWorldTile( tile );
    }

    /// OtherWorldTile 설정
    public void SetOtherWorldTile( OtherWorldTile data )
    {
        // Replace-or-add by tile id; the map refresh runs only when the last scene name is
        // "OtherWorld" and its manager exists.
        if ( _otherWorldTileList.ContainsKey( data._tileId ) == true )
        {
            _otherWorldTileList.Remove( data._tileId );
        }

        _otherWorldTileList.Add( data._tileId, data );

        if ( SceneDirector.GetLastScene().Equals( "OtherWorld" ) )
        {
            OtherWorldScene scene = SceneDirector.GetCurScene() as OtherWorldScene;

            if ( null != scene )
            {
                OtherWorldManager otherWorldManager = scene.GetOtherWorldManager();

                if ( null != otherWorldManager )
                {
                    otherWorldManager.UpdateWorldState( data._tileId );
                }
            }
        }
    }

    /// id로 OtherWorldTile을 찾아서 반환
    public OtherWorldTile GetOtherWorldTile( int tileID )
    {
        // Expired fortresses are cleared on read by writing 0 into the stored tile, so later
        // readers see no fortress either.
        if ( _otherWorldTileList.ContainsKey( tileID ) == false )
        {
            return null;
        }

        OtherWorldTile tile = _otherWorldTileList[tileID];

        if ( 0 < tile._fortIdx )
        {
            TimeSpan remain = tile._fortLimit - System.DateTime.UtcNow.AddHours( 9 );

            if ( 1 > remain.TotalMilliseconds )
            {
                tile._fortIdx = 0;
                tile._fortId = 0;
            }
        }

        return tile;
    }

    /************************************************************************/
    // Guard Post
    /************************************************************************/
    public void setGuardPostListData( List<GuardpostPramOutPutData> list )
    {
        // Rebuilds the guard post table through SetGuardPost.
        _guardPostList.Clear();

        foreach ( GuardpostPramOutPutData data in list )
        {
            GuardPost gpData = new GuardPost();
            gpData._idx = data._idx;
            gpData._userId = data._userId;
            gpData._worldId = data._worldId;
            gpData._cityId = data._cityId;
            gpData._tileId = data._tileId;
            gpData._guardpostId = data._guardpostId;
            gpData._guardpostLevel = data._guardpostLevel;
            gpData._charIdx = data._charIdx;
            gpData._charId = data._charId;
            gpData._year = data._year;
            gpData._cycle = data._cycle;
            gpData._month = data._month;
            gpData._turn = data._turn;
            gpData._totalTurn = data._totalTurn;
            gpData._explorePoint = data._explorePoint;
            gpData._exploreCount = data._exploreCount;
            gpData._exploreProfit = data._exploreProfit;

            SetGuardPost( gpData );
        }
    }

    /// GuardPost 설정
    public void SetGuardPost( GuardpostPramOutPutData data )
    {
        GuardPost gpData = new GuardPost();
        gpData._idx = data._idx;
        gpData._userId = data._userId;
        gpData._worldId = data._worldId;
        gpData._cityId = data._cityId;
        gpData._tileId = data._tileId;
        gpData._guardpostId = data._guardpostId;
        gpData._guardpostLevel = data._guardpostLevel;
        gpData._charIdx = data._charIdx;
        gpData._charId = data._charId;
        gpData._year = data._year;
        gpData._cycle = data._cycle;
        gpData._month = data._month;
        gpData._turn = data._turn;
        gpData._totalTurn = data._totalTurn;
        gpData._explorePoint = data._explorePoint;
        gpData._exploreCount = data._exploreCount;
        gpData._exploreProfit = data._exploreProfit;

        SetGuardPost( gpData );
    }

    /// GuardPost 설정
    public void SetGuardPost( GuardPost data )
    {
        // Replace-or-add by idx; the OtherWorld map then refreshes the post's tile when that scene
        // is current.
        if ( _guardPostList.ContainsKey( data._idx ) == true )
        {
            _guardPostList.Remove( data._idx );
        }

        _guardPostList.Add( data._idx, data );

        if ( SceneDirector.GetLastScene().Equals( "OtherWorld" ) )
        {
            OtherWorldScene scene = SceneDirector.GetCurScene() as OtherWorldScene;

            if ( null != scene )
            {
                OtherWorldManager otherWorldManager = scene.GetOtherWorldManager();

                if ( null != otherWorldManager )
                {
                    otherWorldManager.UpdateWorldState( data._tileId );
                }
            }
        }
    }

    public Dictionary<long, GuardPost> GetGuardPost()
    {
        // Returns the live dictionary.
        return _guardPostList;
    }

    /// idx로 GuardPost를 찾아서 반환
    public GuardPost GetGuardPost( long idx )
    {
        if ( _guardPostList.ContainsKey( idx ) == false )
        {
            return null;
        }

        return _guardPostList[idx];
    }

    /// 캐릭터가 Guard Post에 있는지 체크 ( 교체시 현재 캐릭터 던전 체크 )
    public GuardPost getCharacterGuardpost( long characterIdx, long notSkipGuardpostIdx = 0 )
    {
        // First guard post holding the character, passing over the one whose idx equals
        // notSkipGuardpostIdx.
        foreach ( GuardPost obj in _guardPostList.Values )
        {
            if ( obj._idx == notSkipGuardpostIdx )
            {
                continue;
            }

            if ( obj._charIdx == characterIdx )
            {
                return obj;
            }
        }

        return null;
    }

    public int GetGuardPostCount( int worldId )
    {
        // Number of posts in one world.
        if ( null == _guardPostList )
        {
            return 0;
        }

        int postCount = 0;

        foreach ( GuardPost obj in _guardPostList.Values )
        {
            if ( obj._worldId == worldId )
            {
                postCount++;
            }
        }

        return postCount;
    }

    /************************************************************************/
    // City Info
    /************************************************************************/
    public void SetCityInfo( List<CityInfoData> cityInfoList )
    {
        // Rebuilds the city table keyed by city id; a repeated city id in the list makes
        // Dictionary.Add throw.
        _cityInfoList.Clear();

        foreach ( CityInfoData newData in cityInfoList )
        {
            CityInfoData data = new CityInfoData();

            data._worldIdx = newData._worldIdx;
            data._worldId = newData._worldId;
            data._cityId = newData._cityId;
            data._lordIdx = newData._lordIdx;
            data._registrationIdx = newData._registrationIdx;
            data._tradeCenterIdx = newData._tradeCenterIdx;
            data._year = newData._year;
            data._cycle = newData._cycle;
            data._month = newData._month;
            data._turn = newData._turn;
            data._totalTurn = newData._totalTurn;
            data._isNew = newData._isNew;
            data._isReport = newData._isReport;

            _cityInfoList.Add( newData._cityId, newData );
        }
    }

    public void AddCityInfo( List<CityInfoData> cityInfoList )
    {
        // Upserts by city id.
        foreach ( CityInfoData newData in cityInfoList )
        {
            if ( _cityInfoList.ContainsKey( newData._cityId ) )
            {
                _cityInfoList.Remove( newData._cityId );
            }

            CityInfoData data = new CityInfoData();

            data._worldIdx = newData._worldIdx;
            data._worldId = newData._worldId;
            data._cityId = newData._cityId;
            data._lordIdx = newData._lordIdx;
            data._registrationIdx = newData._registrationIdx;
            data._tradeCenterIdx = newData._tradeCenterIdx;
            data._year = newData._year;
            data._cycle = newData._cycle;
            data._month = newData._month;
            data._turn = newData._turn;
            data._totalTurn = newData._totalTurn;
            data._isNew = newData._isNew;
            data._isReport = newData._isReport;

            _cityInfoList.Add( newData._cityId, newData );
        }
    }

    public void SetCityInfo( CityInfoData cityInfo )
    {
        // A stored city keeps its identity fields and takes only the timing, new and report flags
        // from the argument; an unknown city is added as given.
        if ( _cityInfoList.ContainsKey( cityInfo._cityId ) )
        {
            CityInfoData data = _cityInfoList[cityInfo._cityId];
            data._year = cityInfo._year;
            data._cycle = cityInfo._cycle;
            data._month = cityInfo._month;
            data._turn = cityInfo._turn;
            data._totalTurn = cityInfo._totalTurn;
            data._isNew = cityInfo._isNew;
            data._isReport = cityInfo._isReport;

            return;
        }

        _cityInfoList.Add( cityInfo._cityId, cityInfo );
    }

    public List<CityInfoData> GetCityInfoList()
    {
        List<CityInfoData> list = new List<CityInfoData>();

        foreach(CityInfoData newData in _cityInfoList.Values)
        {
            list.Add( newData );
        }

        return list;
    }

    public CityInfoData GetCityInfo( int cityId )
    {
        if ( false == _cityInfoList.ContainsKey( cityId ) )
        {
            return null;
        }

        return _cityInfoList[cityId];
    }

    public long GetCityReward( int cityId )
    {
        // Sums, over guard posts in the city, each post's explore profit capped at its design
        // _rewardMax; posts earning 300 and 800 with a cap of 500 give 800.
        long worldRewards = 0;

        foreach ( KeyValuePair<long, GuardPost> obj in Global.Instance.GetInventory().GetGuardPost() )
        {
            if ( obj.Value._cityId != cityId )
            {
                continue;
            }

            DesignGuardPost designData = obj.Value.GetDesignGuardPost();

            long rewardGold = Math.Min( designData._rewardMax, obj.Value._exploreProfit );
            
            worldRewards += rewardGold;
        }

        return worldRewards;
    }

    /************************************************************************/
    // Fortress
    /************************************************************************/
    public void SetFortress( List<FortressData> fortressList )
    {
        // Full replace through SetFortress.
        _fortressList.Clear();

        foreach( FortressData obj in fortressList )
        {
            SetFortress( obj );
        }
    }

    public void SetFortress( FortressData fortress )
    {
        // Any stored record is dropped first, so an update whose state is not TRY removes the
        // fortress from the table.
        if ( _fortressList.ContainsKey( fortress._fortIdx ) )
        {
            _fortressList.Remove( fortress._fortIdx );
        }

		
        fortress._timeLimit = Util.gettimeof64bit(fortress._timeLimitDouble);

        if ( FortressState.TRY.GetHashCode() == fortress._state )
        {
            _fortressList.Add( fortress._fortIdx, fortress );
        }
    }

    public void RemoveFortress( long idx )
    {
        if ( _fortressList.ContainsKey( idx ) )
        {
            _fortressList.Remove( idx );
        }
    }

    public List<FortressData> GetFortressList()
    {
        List<FortressData> list = new List<FortressData>();

        foreach ( FortressData obj in _fortressList.Values )
        {
            list.Add( obj );
        }

        return list;
    }

    public FortressData GetFortress( long fortIdx )
    {
        if ( _fortressList.ContainsKey( fortIdx ) == false )
        {
            return null;
        }

        return _fortressList[fortIdx];
    }

    /************************************************************************/
    // Wait Battle Time
    /************************************************************************/
    public void SetWaitBattleTimeList( List<WaitBattleTimeData> waitBattleTimeDataList )
    {
        // Replaces the list, converting each row's limit time in place.
        _waitBattleTimeList.Clear();

        foreach( WaitBattleTimeData newData in waitBattleTimeDataList )
        {
            newData._limitTime = Util.gettimeof64bit( newData._limitTimeDouble );
            _waitBattleTimeList.Add( newData );
        }
    }

    public void SetWaitBattleTime( WaitBattleTimeData waitBattleTimeData )
    {
        // At most one entry per character: an existing entry is removed before the new one is
        // appended. Breaking right after Remove stops the loop from going on over a changed list.
        foreach( WaitBattleTimeData obj in _waitBattleTimeList )
        {
            if(obj._characterIdx == waitBattleTimeData._characterIdx)
            {
                _waitBattleTimeList.Remove( obj );
                break;
            }
        }

        _waitBattleTimeList.Add( waitBattleTimeData );
    }

    public List<WaitBattleTimeData> GetWaitBattleTimeList()
    {
        return _waitBattleTimeList;
    }

    public WaitBattleTimeData GetWaitBattleTime( long characterIdx )
    {
        // Returns the character's entry while its limit is still ahead; an expired entry is
        // removed on read and null returned.
        foreach ( WaitBattleTimeData obj in _waitBattleTimeList )
        {
            if ( obj._characterIdx != characterIdx )
            {
                continue;
            }

            if(obj._limitTime <= System.DateTime.UtcNow.AddHours(9))
            {
                _waitBattleTimeList.Remove( obj );
                return null;
            }
            else
            {
                return obj;
            }
        }

        return null;
    }

    public bool ExistwWaitBattleTime()
    {
        // True when any entry's limit is still ahead of the nine-hour shifted UTC clock.
        bool exist = false;

        foreach( WaitBattleTimeData obj in _waitBattleTimeList )
        {
            if( obj._limitTime > System.DateTime.UtcNow.AddHours(9) )
            {
                exist = true;
                break;
            }
        }

        return exist;
    }

    /************************************************************************/
    // Other Town Param 
    /************************************************************************/
    public void SetOtherTownParam( GetOtherTownParamOutput otherParam )
    {
        // Copies the other town's world, city and data objects by reference into the cached param.
        _otherTownParam._worldId = otherParam._worldId;
        _otherTownParam._cityId = otherParam._cityId;
        _otherTownParam._lordData = otherParam._lordData;
        _otherTownParam._registrationData = otherParam._registrationData;
        _otherTownParam._tradeCenterData = otherParam._tradeCenterData;

        // The stored registration for the same world has its character list replaced with the new
        // one's ids.
        RegistrationParam regParam = Global.Instance.GetInventory().GetRegistration( otherParam._worldId );

        if ( regParam != null )
        {
            regParam._registrationData._characterList.Clear();

            foreach ( long characterId in otherParam._registrationData._characterList )
            {
                regParam._registrationData._characterList.Add( characterId );
            }
        }
    }

    public GetOtherTownParamOutput GetOtherTownParam()
    {
        return _otherTownParam;
    }

    /************************************************************************/
    // Registration 
    /************************************************************************/
    public void SetRegistration( List<RegistrationParam> registrationList )
    {
        // Replaces the list contents with the given registrations in order.
        _registrationList.Clear();
        foreach ( RegistrationParam obj in registrationList )
        {
            _registrationList.Add( obj );
        }
    }

    public void SetRegistration( RegistrationParam registration )
    {
        // At most one registration per world: an existing one for the world is removed before the
        // new one is appended.
        foreach ( RegistrationParam obj in _registrationList )
        {
            if ( registration._worldId == obj._worldId )
            {
                _registrationList.Remove( obj );
                break;
            }
        }
        _registrationList.Add( registration );
    }

    public List<RegistrationParam> GetRegistrationList()
    {
        // Returns the live list.
        return _registrationList;
    }

    public RegistrationParam GetRegistration( int worldId )
    {
        foreach ( RegistrationParam obj in _registrationList )
        {
            if ( worldId == obj._worldId )
            {
                return obj;
            }
        }

        return null;
    }

    public RegistrationParam GetRegistrationCharacterId( long characterIdx )
    {
        // First registration whose character list holds the character.
        foreach ( RegistrationParam registration in _registrationList )
        {
            foreach ( long characterId in registration._registrationData._characterList )
            {
                if ( characterIdx == characterId )
                {
                    return registration;
                }
            }
        }

        return null;
    }

    /************************************************************************/
    // NewEssence
    /************************************************************************/
    public void SetNewEssenceList( List<NewEssenceData> newEsseneList )
    {
        // Rebuilds the sanctum table, leaving out any essence GameData already holds as an invite
        // request, so one essence is not tracked in both places.
        _newEssenceList.Clear();

        foreach ( NewEssenceData data in newEsseneList )
        {
            if ( null != Global.Instance._GameData.FindEventEssenceInviteRequestData( data._idx ) )
            {
                continue;
            }
            
            _newEssenceList.Add( data._idx, data );
        }
    }

    public void SetNewEssence( NewEssenceData newEssence )
    {
        // Invite-request essences are ignored; others replace any stored entry with the same idx.
        if ( null != Global.Instance._GameData.FindEventEssenceInviteRequestData( newEssence._idx ) )
        {
            return;
        }

        if ( _newEssenceList.ContainsKey( newEssence._idx ) )
        {
            _newEssenceList.Remove( newEssence._idx );
        }

        _newEssenceList.Add( newEssence._idx, newEssence );
    }

    public NewEssenceData GetNewEssence( long newEssenceIdx )
    {
        NewEssenceData newEssenceData = null;
        _newEssenceList.TryGetValue( newEssenceIdx, out newEssenceData );

        return newEssenceData;
    }

    public void RemoveNewEssence( long newEssenceIdx )
    {
        // Dictionary.Remove ignores an idx that is not stored.
        _newEssenceList.Remove( newEssenceIdx );
    }

    /************************************************************************/
    // Event Essence
    /************************************************************************/
    public void SetEventEssenceList( List<NewEssenceData> eventEsseneList )
    {
        // Rebuilds through SetEventEssence, so invite-request essences go to GameData rather than
        // this table.
        _eventEssenceList.Clear();

        foreach ( NewEssenceData data in eventEsseneList )
        {
            SetEventEssence( data );
        }
    }

    public void SetEventEssence( NewEssenceData eventEssence )
    {
        // An essence GameData tracks as an invite request is updated there and not stored here.
        NewEssenceData newEssenceData = Global.Instance._GameData.FindEventEssenceInviteRequestData( eventEssence._idx );

        if ( newEssenceData != null )
        {
            Global.Instance._GameData.SetEventEssenceInviteEssence( eventEssence );
            return;
        }

        if ( _eventEssenceList.ContainsKey( eventEssence._idx ) )
        {
            _eventEssenceList.Remove( eventEssence._idx );
        }

        _eventEssenceList.Add( eventEssence._idx, eventEssence );
    }

    public NewEssenceData GetEventEssence( long eventEssenceIdx )
    {
        // Invite-request data takes precedence over the stored event essence.
        NewEssenceData newEssenceData = Global.Instance._GameData.FindEventEssenceInviteRequestData( eventEssenceIdx );
        
        if ( null != newEssenceData )
        {
            return newEssenceData;
        }

        _eventEssenceList.TryGetValue( eventEssenceIdx, out newEssenceData );
        
        return newEssenceData;
    }

    public void RemoveEventEssence( long eventEssenceIdx )
    {
        _eventEssenceList.Remove( eventEssenceIdx );
    }

    public Item GetItemData(long id)
    {
        // Null when the stack idx is not stored.
        if (!_itemList.ContainsKey(id))
        {
            return null;
        }

        return _itemList[id];
    }

    public Item GetItemFromIndex(int index)
    {
        // Position-based access in the dictionary's enumeration order; an out-of-range index gives
        // null.
        int i = 0;

        foreach (KeyValuePair<long, Item> pair in _itemList)
        {
            if (i == index)
            {
                return pair.Value;
            }

            i++;
        }

        return null;
    }

    public Item GetItemFromItemId(int itemId)
    {
        // Returns the first stack with this design id; other stacks of the same item are not
        // summed, unlike GetItemCount.
        foreach (KeyValuePair<long, Item> pair in _itemList)
        {
            if (itemId == pair.Value._designId)
            {
                return pair.Value;
            }
        }

        return null;
    }
}
