/*
 * Read-only lookups over the manager's design tables, covering event bosses, ranking matching,
 * event boxes, other worlds, guard posts, forts, monster parties, essence events, dimension
 * events, guild colors and facilities, advantages, shops and guild bosses. Most single-item
 * getters call TryGetValue on a keyed table, report a miss through NoData, and return null. The
 * weighted pickers filter entries and then add up each entry's _seed until the running sum passes
 * a draw from Util.Next. Time filters compare table dates with the current UTC time shifted by
 * nine hours. The guild boss getters raise base monster stats by a per-level exponent and cut
 * attack by rage tiers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using System.Linq;

public partial class TableManager
{
    #region GetData

	#region 이벤트 보스
	/// <summary>
	/// Picks one entry whose _group and _monsterGrade both match, weighted by _seed. The draw comes
	/// from Util.Next(10001), not from the matched seeds' sum, so an entry is chosen only when the
	/// draw falls below the running seed total. If no entry is chosen, eventGroup keeps whatever
	/// the caller passed in, so the caller should pass null for the return value to mean anything.
	/// </summary>
	public bool GetMonsterEventGroup(int groupId, int monsterGrade, ref DesignMonsterEventGroup eventGroup)
	{
		List<DesignMonsterEventGroup> dataList = new List<DesignMonsterEventGroup>();
		
		int totalSeed = 0;
		foreach( DesignMonsterEventGroup data in this._designMonsterEventGroupList )
		{
			if( data._group != groupId )
				continue;
			
			if( data._monsterGrade != monsterGrade )
				continue;
			
			totalSeed += data._seed;
			dataList.Add(data);
		}
		
		// Example: seeds 4000 and 6000 with a draw of 5000. The first entry's running sum is 4000,
		// which is not above 5000; the second reaches 10000, so the second entry is picked.
		int random = Util.Next(10001);
		int addProb = 0;
		
		foreach( DesignMonsterEventGroup data in dataList )
		{
			addProb += data._seed;
			
			if( random < addProb )
			{
				eventGroup = data;
				break;
			}
		}
		
		return null != eventGroup;
	}


	/// <summary>
	/// Linear search by _id. Ids of zero or below return false at once. On a miss, _event is left
	/// as the caller passed it, so the result is only meaningful when the caller starts with null.
	/// </summary>
	public bool GetMonsterEventGroup(int eventId, ref DesignMonsterEventGroup _event)
	{
		if (eventId <= 0)
			return false;
		
		foreach (DesignMonsterEventGroup data in this._designMonsterEventGroupList)
		{
			if (data._id != eventId)
				continue;

			_event = data;
			break;
		}
		return null != _event;
	}
	#endregion


	#region ranking_matching


	/// <summary>
	/// reqCount is used as a zero-based index into the list stored for rankId. A missing rankId, or
	/// an index at or past the end, returns null without logging. A negative reqCount is not
	/// guarded, so it must be non-negative.
	/// </summary>
	public DesignRankingMatching GetDesignRankingMatching(int rankId, int reqCount)
	{

		List<DesignRankingMatching> listDesignRankingMatching = null;
		if(!this._dicDesignRankingMatching.TryGetValue(rankId, out listDesignRankingMatching))
		{
			return null;
		}
		if( listDesignRankingMatching.Count <= reqCount){
			return null;
		}
		

		return listDesignRankingMatching[reqCount];
	}
	
	/// <summary>
	/// Returns 0 for an unknown rankId, the same as for an empty list, so callers can loop from 0
	/// up to this count with GetDesignRankingMatching.
	/// </summary>
	public int GetDesignRankingMatchingCountByRankID(int rankId){
		
		List<DesignRankingMatching> listDesignRankingMatching = null;
		if(!this._dicDesignRankingMatching.TryGetValue(rankId,out listDesignRankingMatching))
		{
			return 0;
		}
		return listDesignRankingMatching.Count;
	}
	#endregion


	#region event box
	/// <summary>
	/// Matches on Year and DayOfYear only, so any time on the same calendar day counts. checkTime
	/// is compared as given, with no time zone conversion.
	/// </summary>
	public bool isExistBoxEvent(DateTime checkTime) {


		bool result = false;
		foreach (KeyValuePair<int, DesignRandomboxEvent> el in _randomboxEventList)
		{
			if(el.Value._saleDate.Year == checkTime.Year
			   && el.Value._saleDate.DayOfYear == checkTime.DayOfYear){
				result = true;
				break;
			}
		}

		return result;
	}
	/// <summary>
	/// Uses the same calendar-day match as isExistBoxEvent and returns a new dictionary keyed by
	/// each box's _id. Dictionary.Add throws if two matching boxes share an _id.
	/// </summary>
	public Dictionary<int, DesignRandomboxEvent> getBoxEvent(DateTime checkTime) {
		
		
		Dictionary<int, DesignRandomboxEvent> dicBoxEventList = new Dictionary<int, DesignRandomboxEvent>();
		foreach (KeyValuePair<int, DesignRandomboxEvent> el in _randomboxEventList)
		{
			if(el.Value._saleDate.Year == checkTime.Year
			   && el.Value._saleDate.DayOfYear == checkTime.DayOfYear){
				dicBoxEventList.Add(el.Value._id, el.Value);
			}
		}
		
		return dicBoxEventList;
	}
	/// <summary>
	/// Returns an empty list for an unknown boxId. Otherwise it makes _rewardCount independent
	/// weighted draws, each one able to repeat an item already given.
	/// </summary>
	public List<Item> getBoxEventReward(int boxId)
	{
		List<Item> listItem = new List<Item>();
		if(!_randomboxEventList.ContainsKey(boxId))
			return listItem;
		

		DesignRandomboxEvent boxData;
		_randomboxEventList.TryGetValue(boxId, out boxData);
		
		int totalSeed = 0;
		foreach( DesignRandomboxEvent.RandomItem data in boxData._randomItemList )
		{
			totalSeed += data._seed;
		}

		for (int i = 0; i < boxData._rewardCount; i++) {
		
			// Example: items with seeds 70 and 30 and a draw of 75. The first running sum of 70
			// does not exceed 75; the second reaches 100, so the second item is added.
			int random = Util.Next(totalSeed);
			int addProb = 0;
			
			foreach( DesignRandomboxEvent.RandomItem data in boxData._randomItemList )
			{
				addProb += data._seed;
				
				if( random < addProb )
				{
					Item item = new Item();
					item._designId = data._itemId;
					item._count = data._itemCount;
					item._isCondition = true;
					
				   listItem.Add(item);
					break;
				}
			}
		}
		return listItem;
	}
	/// <summary>
	/// Single keyed lookup that returns null and logs through NoData on a miss, the same pattern as
	/// the other single-id getters below.
	/// </summary>
	public DesignRandomboxEvent getBoxEvent(int index) {
		DesignRandomboxEvent data = null;
		if( !this._randomboxEventList.TryGetValue( index, out data ) ) {
			NoData( MethodBase.GetCurrentMethod().Name, index );
		}
		return data;
	}
	#endregion event9box

	#region xmen world
	public DesignOtherWorld getOtherWorld( int id )
	{
		DesignOtherWorld data = null;
		if( !this._dicDesignOtherWorldList.TryGetValue( id, out data ) )
		{
			NoData( MethodBase.GetCurrentMethod().Name, id );
		}
		return data;
	}

	public DesignOtherWorldTile getOtherWorldTile( int id )
	{
		DesignOtherWorldTile data = null;
		if( !this._dicDesignOtherWorldTileList.TryGetValue( id, out data ) )
		{
			NoData( MethodBase.GetCurrentMethod().Name, id );
		}
		return data;	
	}
	/// <summary>
	/// Returns the stored list for the world, not a copy, so changes made by a caller show up in
	/// the table. A miss returns null.
	/// </summary>
	public List<DesignOtherWorldTile> getOtherWorldTileList( int worldId )
	{
		List<DesignOtherWorldTile> datas = null;
		if( !this._dicDesignOtherWorldTileListFromWorldId.TryGetValue( worldId, out datas ) )
		{
			NoData( MethodBase.GetCurrentMethod().Name, worldId );
		}
		return datas;	
	}

	/// <summary>
	/// Copies the world values into a new list so callers can change that list. Its order follows
	/// the dictionary's enumeration.
	/// </summary>
	public List<DesignOtherWorld> getOtherWorldList()
	{
		List<DesignOtherWorld> datas = new List<DesignOtherWorld>();
		foreach (DesignOtherWorld data in this._dicDesignOtherWorldList.Values)
		{
			datas.Add(data);
		}
		return datas;
	}
	public int getOtherWorldCount()
	{
	
		return _dicDesignOtherWorldList.Count;
	}
	#endregion
	
	#region Mecenary
	public DesignCity getCity(int id)
	{
		
		DesignCity data = null;
		if (!this._designCityList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
		
	}	
	
	public DesignGuardPost getGuardPost(int id)
	{
		
		DesignGuardPost data = null;
		if (!this._designGuardPostList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
		
	}
	/// <summary>
	/// Follows three maps in turn: item id to guard posts, guard post id to tiles, and each tile's
	/// _otherWorldId to its world. It collects each world's _name once, in first-seen order. An
	/// item or guard post with no mapping adds nothing, and an empty list means no link was found.
	/// </summary>
	public List<int> getGuardPostFromItemIdToWorldNameList(int id)
	{


		List<int> datas = new List<int>();
		Dictionary<int, DesignGuardPost> guardDatas = null;
		Dictionary<int, DesignOtherWorldTile> tileDatas = null;
		if (_designGuardPostListFromItemIdToGuardPostList.ContainsKey(id))
		{
			_designGuardPostListFromItemIdToGuardPostList.TryGetValue(id, out guardDatas);
			foreach (KeyValuePair<int, DesignGuardPost> data in guardDatas)
			{
				if(_dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList.ContainsKey(data.Value._id)){
					_dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList.TryGetValue(data.Value._id, out tileDatas);
					foreach (KeyValuePair<int, DesignOtherWorldTile> tileData in tileDatas)
					{
						DesignOtherWorld otherWorldData = getOtherWorld(tileData.Value._otherWorldId);
						// Contains keeps the result free of duplicates when several tiles or guard
						// posts lead to the same world.
						if(!datas.Contains(otherWorldData._name))
						{
							datas.Add(otherWorldData._name);
						}
					
					}
				}
			}
		}
		return datas;
	}	
	
	
	/// <summary>
	/// Two-level lookup: guard post id, then level. An unknown id returns null silently, while a
	/// known id that lacks the level logs through NoData before returning null.
	/// </summary>
	public DesignGuardPostLevel getGuardPost(int id, short level)
	{
		
		Dictionary<short, DesignGuardPostLevel> dataList = null;
		if (!this._designGuardPostLevelList.TryGetValue(id,out dataList ) )
		{
			return null;
		}
		
		DesignGuardPostLevel data = null;
		if (!dataList.TryGetValue( level, out data ) )
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
		
	}


	public DesignGuardPostType getGuardPostType(int id)
	{
		
		DesignGuardPostType data = null;
		if (!this._designGuardPostTypeList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
		
	}	
	#endregion
	#region FORT
	public DesignFort getFort(int id)
	{
	
		DesignFort data = null;
		if (!this._designFortList.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
		
	}
	/// <summary>
	/// On a miss this logs and returns a new empty dictionary, so callers can iterate without a
	/// null check. On a hit it returns the stored dictionary itself.
	/// </summary>
	public Dictionary<int,DesignFort> getFortFromItemIdToFortList(int itemId)
	{
		
		Dictionary<int,DesignFort> dataList = null;
		if (!this._designFortFromItemIdToFortList.TryGetValue(itemId, out dataList))
		{
			NoData(MethodBase.GetCurrentMethod().Name, itemId);
			dataList = new Dictionary<int, DesignFort>();
		}
		return dataList;
		
	}
	
	public Dictionary<int,DesignFort> getFortFromMonsterIdToFortList(int id)
	{
		
		Dictionary<int,DesignFort> dataList = null;
		if (!this._designFortFromMonsterIdToFortList.TryGetValue(id, out dataList))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
			dataList = new Dictionary<int, DesignFort>();
		}
		return dataList;
		
	}


	// 군주 능력치
	public DesignLordLevel.LordData getDesignLordLevel(int id, int level)
	{
		// Two-level lookup: lord id, then level within its _dataList. Both misses log, and both
		// log with the id rather than the level.
		DesignLordLevel dataList = null;
		if (!this._designLordLevelList.TryGetValue(id,out dataList) )
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
			return null;
		}
		
		DesignLordLevel.LordData data = null;
		if (!dataList._dataList.TryGetValue(level, out data) )
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
	}


	public DesignFort getDesignFort(int id)
	{
		
		DesignFort dataList = null;
		if (!this._designFortList.TryGetValue(id, out dataList))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return dataList;
		
	}
	#endregion

	#region MonsterParty

	/// <summary>
	/// Weighted pick among the parties whose _partyId matches. Unlike the event-group picker above,
	/// the draw here is made against the matched seeds' own total.
	/// </summary>
	public bool GetMonsterParty( int partyId, ref DesignMonsterParty monsterParty )
	{
		List<DesignMonsterParty> dataList = new List<DesignMonsterParty>();
		
		int totalSeed = 0;
		foreach( DesignMonsterParty data in this._designMonsterPartyList.Values )
		{
			if( data._partyId != partyId )
				continue;
			
			totalSeed += data._seed;			
			dataList.Add( data );
		}
		
		int random = Util.Next( totalSeed );	
		int addProb = 0;
		
		foreach( DesignMonsterParty data in dataList )
		{
			addProb += data._seed;
			
			if( random < addProb )
			{
				monsterParty = data;
				break;
			}
		}
		
		// monsterParty is only assigned on a pick, so a caller that passes a non-null value gets
		// true even when nothing matched.
		return null != monsterParty;
	}

	public DesignMonsterParty GetMonsterParty( int id )
	{
		DesignMonsterParty data = null;
		if( !this._designMonsterPartyList.TryGetValue( id, out data ) )
		{
			NoData( MethodBase.GetCurrentMethod().Name, id );
		}
		return data;
	}

	#endregion

	#region event produciton

	public DesignNewEssenceProduction getNewEssenceProduction(int id) {

		DesignNewEssenceProduction data = null;
		if(!this._dicNewEssenceProduction.TryGetValue(id, out data)) {
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
	}

	/// <summary>
	/// On a miss this falls back to an empty dictionary. The result is rebuilt in ascending key
	/// order as a new dictionary, so changes to it never touch the stored map.
	/// </summary>
	public Dictionary<int, DesignNewEssenceProduction> getNewEssenceProductionFromItemIdToNewEssenceProductionList(int itemId) {

		Dictionary<int, DesignNewEssenceProduction> dataList = null;
		if(!this._dicNewEssenceProductionFromItemIdToNewEssenceProductionList.TryGetValue(itemId, out dataList)) {
			NoData(MethodBase.GetCurrentMethod().Name, itemId);
			dataList = new Dictionary<int, DesignNewEssenceProduction>();
		}

		return dataList.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
	}

	public DesignEventEssenceProduction getEventEssenceProduction(int id) {

		DesignEventEssenceProduction data = null;
		if(!this._dicEventEssenceProduction.TryGetValue(id, out data)) {
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
	}

	/// <summary>
	/// Scans integer keys from 1 up to Count - 1 and stops at the first entry whose _seed is at
	/// least 1 and whose _maxHonor is at most 30. If none passes, result holds the last entry it
	/// looked at, or null if none of those keys exist.
	/// </summary>
	public DesignEventEssenceInvite getInviteEventEssenceProductionTest() {

		DesignEventEssenceInvite result = null;

		int dicCount = this._dicEventEssenceInvite.Count;

		for(int i=1; i<this._dicEventEssenceInvite.Count; ++i) {

			if (!this._dicEventEssenceInvite.ContainsKey(i))
				continue;

			result = this._dicEventEssenceInvite[i];

			//확률이 없는건 제외.
			if(result._seed<1)
				continue;

			// 최대 명예 수량이 30이 넘으면 제외한다.
			if(result._maxHonor>30)
				continue;

			//1회만 실행.
			if(result!=null)
				break;
		}

		return result;
	}

	/// <summary>
	/// Two-stage pick. It first keeps the events whose honor range, from _needHonor to _maxHonor
	/// inclusive, contains honorId and whose _needSearch the character's search value meets. It
	/// then makes a seed-weighted draw among them. It returns null when nothing passes or the seeds
	/// sum below 1. worldId and userId do not affect the result.
	/// </summary>
	public DesignEventEssenceProduction getEventEssenceProduction(int honorId, ref Character deployChar, int worldId, int userId) {

		int deploySearch = deployChar.getSearch();

		DesignEventEssenceProduction eventData = null;

		int totalSeed = 0;
		int probabilitySeed = 0;
		List<DesignEventEssenceProduction> listData = new List<DesignEventEssenceProduction>();

		// 명예, 캐릭터 - 열람 조건을 걸어 1차 선택
		foreach (KeyValuePair<int, DesignEventEssenceProduction> data in this._dicEventEssenceProduction) {

			// Example: _needHonor 3, _maxHonor 7 and _needSearch 50 accept honorId 5 with search
			// 60. The same entry rejects honorId 8, or honorId 5 with search 40.
			if (honorId < data.Value._needHonor
			    || honorId > data.Value._maxHonor
			    || deploySearch < data.Value._needSearch)
				continue;

			probabilitySeed = data.Value._seed;
			totalSeed += probabilitySeed;
			listData.Add(data.Value);
		}

		// This guard keeps Util.Next from being called with a zero or negative total.
		if (1 > listData.Count || 1 > totalSeed)
			return eventData;

		// 확률로 최종 선택
		int random = Util.Next(totalSeed);
		int addProbSeed = 0;
		
		foreach (DesignEventEssenceProduction data in listData) {

			probabilitySeed = data._seed;
			addProbSeed += probabilitySeed;
			
			if (random < addProbSeed) {

				eventData = data;
				break;
			}
		}
		
		return eventData;
	}

	public DesignEventEssenceInvite getEventEssenceInvite(int id) {

		DesignEventEssenceInvite dataList = null;
		if(!this._dicEventEssenceInvite.TryGetValue(id, out dataList)) {
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return dataList;
	}

	/// <summary>
	/// Same filter and weighted draw as getEventEssenceProduction, applied to the invite table
	/// instead.
	/// </summary>
	public DesignEventEssenceInvite getEventEssenceInvite(int honorId, ref Character deployChar, int worldId, int userId) {

		int deploySearch = deployChar.getSearch();

		DesignEventEssenceInvite eventData = null;

		int totalSeed = 0;
		int probabilitySeed = 0;
		List<DesignEventEssenceInvite> listData = new List<DesignEventEssenceInvite>();

		// 명예, 캐릭터 - 열람 조건을 걸어 1차 선택
		foreach (KeyValuePair<int, DesignEventEssenceInvite> data in this._dicEventEssenceInvite) {

			if (honorId < data.Value._needHonor
			    || honorId > data.Value._maxHonor
			    || deploySearch < data.Value._needSearch)
				continue;

			probabilitySeed = data.Value._seed;
			totalSeed += probabilitySeed;
			listData.Add(data.Value);
		}

		if (1 > listData.Count || 1 > totalSeed)
			return eventData;

		// 확률로 최종 선택
		int random = Util.Next(totalSeed);
		int addProbSeed = 0;
		
		foreach (DesignEventEssenceInvite data in listData) {

			probabilitySeed = data._seed;
			addProbSeed += probabilitySeed;
			
			if (random < addProbSeed) {

				eventData = data;
				break;
			}
		}
		
		return eventData;
	}
	
	#endregion

	#region Event
	/// <summary>
	/// Looks up the event and then returns it only while the current time lies strictly between
	/// _startDate and _endDate. An event that exists but is outside that window returns null
	/// without logging, and an event at exactly either boundary counts as inactive.
	/// </summary>
	public DesignDimensionEvent GetDimensionEvent(int id)
	{
		// Shifts UTC by nine hours before comparing it with the table's start and end dates.
		// GetDimensionEventList and the shop filters below use the same shift.
		DateTime currentTime = System.DateTime.UtcNow.AddHours( 9d );
		
		DesignDimensionEvent data = null;
		if( false == this._dicDesignDimensionEvent.TryGetValue( id, out data ) )
		{
			NoData( MethodBase.GetCurrentMethod().Name, id );
		}
		
		if( data != null
		   && currentTime > data._startDate
		   && currentTime < data._endDate )
		{	return data;
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the _eventID of the first active event of type Season, in enumeration order, or 0
	/// when no season event is running.
	/// </summary>
	public int FindGetDimensionEventSeason()
	{
		List<DesignDimensionEvent> datas = GetDimensionEventList();
		foreach( DesignDimensionEvent data in datas )
		{
			if(data._eventType == DesignDimensionEvent.EventType.Season)
			{
				return data._eventID;
			}
		}
		return 0;
	}

	public List<DesignDimensionEvent> GetDimensionEventList()
	{
		DateTime currentTime = System.DateTime.UtcNow.AddHours( 9d );
		
		List<DesignDimensionEvent> datas = new List<DesignDimensionEvent>();
		foreach( DesignDimensionEvent data in this._dicDesignDimensionEvent.Values )
		{
			if( currentTime > data._startDate
			   && currentTime < data._endDate )
			{
				datas.Add( data );
			}
		}
		return datas;	
	}

	/// <summary>
	/// Returns the stored dictionary itself, so changes made by a caller alter the table.
	/// </summary>
	public Dictionary<int,DesignDimensionSeason> GetDimensionSeasonList()
	{
		return _dicDesignDimensionSeason;
	}

	public DesignDimensionSeason GetDimensionSeason(int id)
	{
		DesignDimensionSeason data = null;
		if( false == this._dicDesignDimensionSeason.TryGetValue( id, out data ) )
		{
			NoData( MethodBase.GetCurrentMethod().Name, id );
		}
		return data;
	}
	#endregion
	
	#region guild colors

	public DesignAgitColors GetAgitColors(int id)
	{
		DesignAgitColors data = null;
		if( !_designAgitColors.TryGetValue( id, out data ) )
		{
			NoData( MethodBase.GetCurrentMethod().Name, id );			
		}
		return data;
	}
	
	/// <summary>
	/// Collects every color entry of the given type into a new list, in dictionary enumeration
	/// order.
	/// </summary>
	public List<DesignAgitColors> GetAgitColors(DesignAgitColors.Type type)
	{
		List<DesignAgitColors> dataList = new List<DesignAgitColors>();
		foreach( DesignAgitColors data in _designAgitColors.Values )
		{
			if( data._type == type )
			{
				dataList.Add( data );			
			}
		}
		return dataList;
	}

	public int GetFirstAgitColorsLook()
	{
		return _firstAgitColorLook;
	}

	public int GetFirstAgitColorsPattern()
	{
		return _firstAgitColorPattern;
	}

	public int GetFirstAgitColorsCOA()
	{
		return _firstAgitColorCOA;
	}
	
	/// <summary>
	/// Applies the current guild's stored look, pattern and coat-of-arms ids to the child sprites
	/// named Look, Pattern and COA under obj. A stored id of 0 falls back to the matching first id.
	/// When an id has no color entry, that sprite is left unchanged.
	/// </summary>
	public void UpdateGuildAgitEmblem(GameObject obj)
	{	
		
		if( obj == null )
		{
			return;
		}
		
		UISprite sprite = null;
		DesignAgitColors colors = null;
		colors = GetAgitColors( Global.Instance._GameData._agit._data._colorsLook == 0 ? GetFirstAgitColorsLook() : Global.Instance._GameData._agit._data._colorsLook );
		sprite = obj.transform.Find("Look").GetComponent<UISprite>();
		if( colors != null )
		{
			sprite.atlas = ResManager.GetAtlas( colors._folder, colors._atlas );
			sprite.spriteName = colors._image;
		}
		
		colors = GetAgitColors( Global.Instance._GameData._agit._data._colorsPattern == 0 ? GetFirstAgitColorsPattern() : Global.Instance._GameData._agit._data._colorsPattern );
		sprite = obj.transform.Find("Pattern").GetComponent<UISprite>();
		if( colors != null )
		{
			sprite.atlas = ResManager.GetAtlas( colors._folder, colors._atlas );
			sprite.spriteName = colors._image;
		}	
		
		colors = GetAgitColors( Global.Instance._GameData._agit._data._colorsCOA == 0 ? GetFirstAgitColorsCOA() : Global.Instance._GameData._agit._data._colorsCOA );
		sprite = obj.transform.Find("COA").GetComponent<UISprite>();
		if( colors != null )
		{
			sprite.atlas = ResManager.GetAtlas( colors._folder, colors._atlas );
			sprite.spriteName = colors._image;
		}		
	}	
	
	/// <summary>
	/// Same as the other overload, but takes the three ids as arguments instead of reading the
	/// current guild, with 0 again selecting the first id of each kind.
	/// </summary>
	public void UpdateGuildAgitEmblem(GameObject obj, int look, int pattern, int coa)
	{	
		
		if( obj == null )
		{
			return;
		}
		
		UISprite sprite = null;
		DesignAgitColors colors = null;
		colors = GetAgitColors( look == 0 ? GetFirstAgitColorsLook() : look );
		sprite = obj.transform.Find("Look").GetComponent<UISprite>();
		if( colors != null )
		{
			sprite.atlas = ResManager.GetAtlas( colors._folder, colors._atlas );
			sprite.spriteName = colors._image;
		}
		
		colors = GetAgitColors( pattern == 0 ? GetFirstAgitColorsPattern() : pattern );
		sprite = obj.transform.Find("Pattern").GetComponent<UISprite>();
		if( colors != null )
		{
			sprite.atlas = ResManager.GetAtlas( colors._folder, colors._atlas );
			sprite.spriteName = colors._image;
		}	
		
		colors = GetAgitColors( coa == 0 ? GetFirstAgitColorsCOA() : coa );
		sprite = obj.transform.Find("COA").GetComponent<UISprite>();
		if( colors != null )
		{
			sprite.atlas = ResManager.GetAtlas( colors._folder, colors._atlas );
			sprite.spriteName = colors._image;
		}		
	}	
	#endregion	
	
	#region guild facility

	/// <summary>
	/// Returns the stored facility dictionary itself rather than a copy.
	/// </summary>
	public Dictionary<int,DesignAgitFacility> GetAgitFacilityList()
	{
		return _designAgitFacility;
	}
	
	public DesignAgitFacility GetAgitFacility(int index)
	{
		DesignAgitFacility data = null;
		if( !_designAgitFacility.TryGetValue( index, out data ) )
		{
			NoData( MethodBase.GetCurrentMethod().Name, index );			
		}
		return data;
	}
	#endregion

	#region Advantage
	/// <summary>
	/// Four nested lookups: strong type, strong value, weak type, then weak value. Any missing
	/// level returns null at once, and no miss is logged.
	/// </summary>
	public DesignAdvantage GetAdvantage(int strongType, int strongValue, int weakType, int weakValue)
	{
		Dictionary<int, Dictionary<int, Dictionary<int, DesignAdvantage>>> strongValueData = null;
		Dictionary<int, Dictionary<int, DesignAdvantage>> weakTypeData = null;
		Dictionary<int, DesignAdvantage> weakValueData = null;
		DesignAdvantage result = null;
		
		if(false == _dicAdvantage.TryGetValue( strongType, out strongValueData )){
			return null;
		}
		
		if(false == strongValueData.TryGetValue( strongValue, out weakTypeData )){
			return null;
		}
		
		if(false == weakTypeData.TryGetValue( weakType, out weakValueData )){
			return null;
		}
		
		if(false == weakValueData.TryGetValue( weakValue, out result )){
			return null;
		}
		
		return result;
	}
	#endregion
	
	#region shop
	/// <summary>
	/// Collects active shop events, those with _startTime at or before now and _endTime at or after
	/// now, in dictionary order. It stops after two and then sorts those two by _order. The cap
	/// applies before the sort, so later entries with a lower _order are never considered.
	/// </summary>
	public List<DesignShopEventList> GetShopEventList()
	{
		DateTime currentTime = System.DateTime.UtcNow.AddHours(9d);
		
		List<DesignShopEventList> datas = new List<DesignShopEventList>();

		int index = 0;

		foreach( KeyValuePair<int, DesignShopEventList> data in _designShopEventList )
		{
			if(2 <= index)
				break;
			if( data.Value._startTime > currentTime || data.Value._endTime < currentTime )
				continue;
			
			datas.Add( data.Value );
			index++;
		}

		datas.Sort(
			delegate(DesignShopEventList x, DesignShopEventList y) {
				return x._order.CompareTo(y._order);
			});

		return datas;
	}	

	public DesignShopEventList GetShopEventList(int id)
	{
		DesignShopEventList data = null;
		if( !_designShopEventList.TryGetValue( id, out data ) )
		{
			NoData( MethodBase.GetCurrentMethod().Name, id );			
		}
		return data;
	}

	/// <summary>
	/// Builds the promotion list from the shop table. An item is kept only if its _promotionOrder
	/// is at least 1, the current time is inside its sale window, and the player's honor index does
	/// not exceed a positive _maxHonor. A positive _stepCompleteValue must not yet have been
	/// reached by the buy count. Items at a step above 1 also require the previous step's item to
	/// exist and to have been bought at least that item's _stepCompleteValue times.
	/// </summary>
	public List<DesignShop> getShopListPromotion(){
		DateTime currentTime = System.DateTime.UtcNow.AddHours(9d);
		List<DesignShop> datas = new List<DesignShop>();
		DesignHonor currentHonorData = Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

		foreach( KeyValuePair<int, DesignShop> data in _dicDesignShop )
		{
			if(data.Value._promotionOrder < 1){
				continue;
			}

			if( data.Value._startTime > currentTime 
			   || data.Value._endTime < currentTime )
				continue;
			if(0 < data.Value._maxHonor
			   && data.Value._maxHonor < currentHonorData._index){
				continue;
			}

			// A buy count of 0 is used when the inventory has no record, so an item that has never
			// been bought stays visible.
			if(0 < data.Value._stepCompleteValue){
			GetShopBuyCountForStepData shopData = Global.Instance.GetInventory().GetShopBuyCountForStep(data.Value._id);
			int curCount = shopData == null ? 0 : shopData._count;
			if(data.Value._stepCompleteValue <= curCount){
				continue;
			}
			}

			// Example: a step 2 item whose step 1 item has _stepCompleteValue 3 stays hidden until
			// step 1 has been bought three times. Once that happens, the step 1 item itself is
			// dropped by the completion check above.
			if(1 < data.Value._step){
				DesignShop tmpOldShopData = getShopForStep(data.Value._stepGroup, data.Value._step - 1);
				if(tmpOldShopData == null){
					continue;
				}


				
				GetShopBuyCountForStepData oldShopBuyCountData = Global.Instance.GetInventory().GetShopBuyCountForStep(tmpOldShopData._id);
				if(oldShopBuyCountData == null
				   || tmpOldShopData._stepCompleteValue > oldShopBuyCountData._count){
					continue;
				}
						
			}
			datas.Add(data.Value);
		}
		
		return datas;
	}
	#endregion
	
	#region NG Event
	public DesignGuildBossSchedule GetGuildBossSchedule(int id)
	{
		DesignGuildBossSchedule data = null;
		if( !_guildBossSchedule.TryGetValue( id, out data ) )
		{
			NoData( MethodBase.GetCurrentMethod().Name, id );			
		}
		return data;
	}

	/// <summary>
	/// Walks the schedules in enumeration order and returns the first unfinished one that comes
	/// after curId. A curId of 0 or below returns the first unfinished schedule. A positive curId
	/// that is not present returns null, because nextPass never becomes true. Finished schedules,
	/// and curId itself, are always skipped.
	/// </summary>
	public DesignGuildBossSchedule GetGuildBossScheduleNext(int curId)
	{
		bool nextPass = false;
		foreach( KeyValuePair<int, DesignGuildBossSchedule> data in _guildBossSchedule )
		{
			if( data.Key == curId )
				nextPass = true;
			
			if( data.Value._isFinish )
				continue;
			
			if( data.Key == curId )
				continue;
			
			if( !nextPass && 0 < curId )
				continue;
			
			return data.Value;
		}
		return null;
	}
	
	public int GetGuildBossHp(int id, int lv)
	{
		DesignGuildBossSchedule data = GetGuildBossSchedule(id);
		return GetGuildBossHp( data, lv );
	}
	
	/// <summary>
	/// Base hp applies at levels below 2. Above that, hp is raised to the power (_bossHpBalance /
	/// 10000) to the power (lv - 1). Example: hp 1000, balance 10500 and lv 3 give an exponent of
	/// 1.05 squared, which is 1.1025, and 1000 to the power 1.1025 is about 2030. A missing
	/// schedule or monster, or hp below 1, gives 0.
	/// </summary>
	public int GetGuildBossHp(DesignGuildBossSchedule schedule, int lv)
	{
		if( schedule == null )
			return 0;
		
		DesignMonster monster = GetMonster( schedule._bossId );		
		if( monster == null )
			return 0;
		
		int result = 0;		
		if( monster._hp < 1 ) {
			result = 0;
		} else if( lv < 2 ) {
			result = monster._hp;
		} else {
			// The double result is cast to int, so a very large result does not fit in an int.
			result = (int)( System.Math.Pow(monster._hp, System.Math.Pow(schedule._bossHpBalance / 10000.0d, lv - 1) ) );
		}
		
		return result;
	}
	
	public int GetGuildBossAtt(int id, int lv, int rage)
	{
		DesignGuildBossSchedule data = GetGuildBossSchedule(id);
		return GetGuildBossAtt( data, lv, rage );
	}
	
	/// <summary>
	/// Scales attack with the same per-level exponent, using _bossAttBalance, and then applies a
	/// rage reduction.
	/// </summary>
	public int GetGuildBossAtt(DesignGuildBossSchedule schedule, int lv, int rage)
	{
		if( schedule == null )
			return 0;
		
		DesignMonster monster = GetMonster( schedule._bossId );
		if( monster == null )
			return 0;

		int result = 0;		
		if( monster._attack < 1 ) {
			result = 0;
		} else if( lv < 2 ) {
			result = monster._attack;
		} else {
			result = (int)( System.Math.Pow(monster._attack, System.Math.Pow(schedule._bossAttBalance / 10000.0d, lv - 1) ) );
		}

			
		int operateRage = 0;
		// Keeps the largest rage threshold that is at or below rage. Because the loop breaks at
		// the first key above rage, it relies on _rageEffects enumerating in ascending key order.
		foreach( KeyValuePair<int, int> data in schedule._rageEffects )
		{
			if( rage < data.Key )
				break;
			
			operateRage = data.Key;
		}		
		
		if( 0 < operateRage && schedule._rageEffects.ContainsKey(operateRage) )
		{
			int effect = 0;
			schedule._rageEffects.TryGetValue( operateRage, out effect );
			
			double operateResult = result;
			// Example: thresholds 10 to 20 and 50 to 40, with rage 30 and attack 500. The 10 tier
			// applies, and 500 times 0.8 gives 400. An effect above 100 would make the result
			// negative, which Max then clamps to 0.
			operateResult *= (100 - effect) / 100.0;
			result = (int)System.Math.Truncate(operateResult);
			result = System.Math.Max(result, 0);
		}
		
		return result;
	}
	
	public int GetGuildBossAttm(int id, int lv, int rage)
	{
		DesignGuildBossSchedule data = GetGuildBossSchedule(id);
		return GetGuildBossAttm( data, lv, rage );
	}
	
	/// <summary>
	/// Magic attack counterpart of GetGuildBossAtt. It uses _attack_m and _bossAttMBalance and
	/// applies the same rage tier reduction.
	/// </summary>
	public int GetGuildBossAttm(DesignGuildBossSchedule schedule, int lv, int rage)
	{
		if( schedule == null )
			return 0;
		
		DesignMonster monster = GetMonster( schedule._bossId );
		if( monster == null )
			return 0;
		
		int result = 0;		
		if( monster._attack_m < 1 ) {
			result = 0;
		} else if( lv < 2 ) {
			result = monster._attack_m;
		} else {
			result = (int)( System.Math.Pow(monster._attack_m, System.Math.Pow(schedule._bossAttMBalance / 10000.0d, lv - 1) ) );
		}

		
		int operateRage = 0;
		foreach( KeyValuePair<int, int> data in schedule._rageEffects )
		{
			if( rage < data.Key )
				break;
			
			operateRage = data.Key;
		}		
		
		if( 0 < operateRage && schedule._rageEffects.ContainsKey(operateRage) )
		{
			int effect = 0;
			schedule._rageEffects.TryGetValue( operateRage, out effect );
			
			double operateResult = result;
			operateResult *= (100 - effect) / 100.0;
			result = (int)System.Math.Truncate(operateResult);
			result = System.Math.Max(result, 0);
		}

		
		return result;
	}
	
	public int GetGuildBossDef(int id, int lv, int rage)
	{
		DesignGuildBossSchedule data = GetGuildBossSchedule(id);
		return GetGuildBossDef( data, lv, rage );
	}
	
	/// <summary>
	/// Defense uses the same level scaling with _bossDefBalance. Unlike the attack getters, it has
	/// no rage parameter, so rage never changes it.
	/// </summary>
	public int GetGuildBossDef(DesignGuildBossSchedule schedule, int lv, int rage)
	{
		if( schedule == null )
			return 0;
		
		DesignMonster monster = GetMonster( schedule._bossId );
		if( monster == null )
			return 0;
		
		int result = 0;		
		if( monster._defense < 1 ) {
			result = 0;
		} else if( lv < 2 ) {
			result = monster._defense;
		} else {
			result = (int)( System.Math.Pow(monster._defense, System.Math.Pow(schedule._bossDefBalance / 10000.0d, lv - 1) ) );
		}
		
		return result;
	}
	
	public DesignGuildBossReward GetGuildBossReward(int id)
	{
		DesignGuildBossReward data = null;
		if( !_guildBossReward.TryGetValue( id, out data ) )
		{
			NoData( MethodBase.GetCurrentMethod().Name, id );			
		}
		return data;
	}
	#endregion
	#endregion
}
