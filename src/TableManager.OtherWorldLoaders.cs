/*
 * Reads a set of game design tables from XML into the TableManager's lookup dictionaries: other
 * worlds and their tiles, cities, lord levels, guard posts with their levels and types, forts,
 * monster parties and essence production entries. Each loader is a coroutine that loads one table
 * with LoadXMLTableData, walks the child nodes of /Root, clears its target dictionaries, and fills
 * one record per node under its id. Many loaders also build secondary indexes grouped by another
 * value, such as world id, reward item type or monster id. All loaders share the _waitFrameCount
 * field and yield WaitForEndOfFrame whenever it reaches FRAME_RATE, so the count carries over from
 * one loader into the next. xmlLoadOtherWorldTile writes city ids into records made by
 * xmlLoadOtherWorld, so the world table has to be loaded first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public partial class TableManager {

	#region 이방세계
	/** 
	 * 이방세계 - 이방세계
	 */
	IEnumerator xmlLoadOtherWorld() {
		// Builds one DesignOtherWorld per node, keyed by its id cast to int; the name and
		// nationName attributes are read as integers, not as text.
		Log.Normal("Table Load - xmlLoadOtherWorld");

		XmlDocument doc	= LoadXMLTableData("XML/", "otherWorld");
		// SelectSingleNode returns null when the document has no Root element, and reading
		// ChildNodes then throws; every child node of Root is turned into one record, whatever its
		// element name.
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

        // Clearing first makes a reload replace the table. An id that appears twice in the XML
        // makes Dictionary.Add throw ArgumentException, which ends the coroutine with the table
        // only partly filled.
        _dicDesignOtherWorldList.Clear();
		foreach(XmlNode node in langNodeList)	{
			DesignOtherWorld Temp		= new DesignOtherWorld();
			Temp._id					= (DesignOtherWorld.WorldID)UtilXml.GetAttrVal_I(node, "id");
			Temp._type					= (DesignOtherWorld.Type)UtilXml.GetAttrVal_I(node, "type");
			Temp._name					= UtilXml.GetAttrVal_I(node, "name");
			Temp._nationName			= UtilXml.GetAttrVal_I(node, "nationName");
			Temp._needHonor				= UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._loadId				= UtilXml.GetAttrVal_I(node, "lord");
			Temp._folder				= UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas					= UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image					= UtilXml.GetAttrVal_S(node, "image");
			Temp._prefabFolder			= UtilXml.GetAttrVal_S(node, "prefabFolder");
			Temp._prefabName			= UtilXml.GetAttrVal_S(node, "prefab");
			Temp._turnAnimation			= UtilXml.GetAttrVal_S(node, "turnAnimation");
			// _cityID starts at 0 and is filled in later by xmlLoadOtherWorldTile from the world's
			// City tile; running this loader again after the tile loader puts it back to 0.
			Temp._cityID				= 0;

			_dicDesignOtherWorldList.Add((int)Temp._id, Temp);

			// Each node counts toward the shared frame budget, and the count is not reset when a
			// loader starts. For example, if FRAME_RATE were 30 and 25 nodes had been counted by
			// an earlier loader, the first yield here would come after the fifth node.
			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	/** 
	 * 이방세계 - 이방세계[Tile]
	 */
	IEnumerator xmlLoadOtherWorldTile() {
		// Builds three views of the tile table. The first maps tile id to tile. The second maps
		// world id to that world's tiles in file order. The third maps guard post id, taken from
		// the tile value of GuardPost tiles, to a dictionary of tile id to tile.
		XmlDocument doc	= LoadXMLTableData("XML/", "otherWorldTile");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignOtherWorldTileList.Clear();
		_dicDesignOtherWorldTileListFromWorldId.Clear();
		_dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList.Clear();
		foreach(XmlNode node in langNodeList)	{
			DesignOtherWorldTile Temp		= new DesignOtherWorldTile();
			// tileTypeValue means different things depending on the tile type: below it is used as
			// a city id for City tiles and as a guard post id for GuardPost tiles.
			Temp._id						= UtilXml.GetAttrVal_I(node, "tileId");
			Temp._otherWorldId				= UtilXml.GetAttrVal_I(node, "worldId");
			Temp._name						= UtilXml.GetAttrVal_I(node, "name");
			Temp._tileType					= (DesignOtherWorldTile.TileType)UtilXml.GetAttrVal_I(node, "tileType");
			Temp._tileValue					= UtilXml.GetAttrVal_I(node, "tileTypeValue");
			Temp._type						= UtilXml.GetAttrVal_I(node, "type");

			// defenseMonster is a comma list of monster ids. RemoveEmptyEntries drops blanks, so
			// "3,,7" gives 3 and 7, while a non-numeric entry makes int.Parse throw
			// FormatException.
			string strId					= UtilXml.GetAttrVal_S(node, "defenseMonster");
			if( strId.Length > 0 ) {
				string[] strIdList			= strId.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries  );
				for( int k = 0; k < strIdList.Length; k++ )	{
					Temp._defenseMonsterList.Add( int.Parse(strIdList[k]) ); 
				}
			}

			// A repeated tileId throws here, before any secondary index is touched for that node.
			_dicDesignOtherWorldTileList.Add(Temp._id, Temp);

			// A City tile copies its tile value into the owning world's _cityID. When
			// getOtherWorld returns null the value is simply dropped. If a world has several City
			// tiles, the last one read wins.
			if( Temp._tileType == DesignOtherWorldTile.TileType.City )
			{
				DesignOtherWorld Data		= getOtherWorld(Temp._otherWorldId);
				if( Data != null ) { Data._cityID = Temp._tileValue; }
			}

			{
				//Dictionary : otherWorldTile From World Id
				List<DesignOtherWorldTile> sublist;
				// An existing list is taken out of the dictionary, the tile is appended, and the
				// same list is added back, so the net effect is an append. A world id seen for the
				// first time gets a new list.
				if (_dicDesignOtherWorldTileListFromWorldId.ContainsKey(Temp._otherWorldId)) {
					_dicDesignOtherWorldTileListFromWorldId.TryGetValue(Temp._otherWorldId, out sublist);
					_dicDesignOtherWorldTileListFromWorldId.Remove(Temp._otherWorldId);
				}
				else {
					sublist = new List<DesignOtherWorldTile>();
				}
				sublist.Add(Temp);
				_dicDesignOtherWorldTileListFromWorldId.Add(Temp._otherWorldId, sublist);
			}

			{
				// Dictionary : Guard Post Id to OtherWorld Tile List
				if( Temp._tileType == DesignOtherWorldTile.TileType.GuardPost ) {
					Dictionary<int, DesignOtherWorldTile> sublist2;
					// Only GuardPost tiles are indexed here, grouped by their tile value. The
					// inner dictionary is registered once and then filled in place, and a tile id
					// already present is skipped instead of throwing.
					if (_dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList.ContainsKey(Temp._tileValue))
					{
						_dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList.TryGetValue(Temp._tileValue, out sublist2);
					} else {
						sublist2 = new Dictionary<int, DesignOtherWorldTile>();
						_dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList.Add(Temp._tileValue, sublist2);
					}

					if( !sublist2.ContainsKey(Temp._id) ) { sublist2.Add(Temp._id, Temp); }
				}
			}

			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion
		
	#region 도시
	/** 
	 * 도시 - 도시
	 */
	IEnumerator xmlLoadDesignCity() {
		// Flat table with one DesignCity per node, keyed by cityId. Each record holds the lord,
		// registration and trade ids plus asset names for the city image, the nation image and the
		// popup background prefab; a repeated cityId throws on Add.
		XmlDocument doc	= LoadXMLTableData("XML/", "city");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designCityList.Clear();
		foreach(XmlNode node in langNodeList)	{
			DesignCity Temp = new DesignCity();
			Temp._cityId					= UtilXml.GetAttrVal_I(node, "cityId");
			Temp._lordId					= UtilXml.GetAttrVal_I(node, "lordId");
			Temp._registrationId			= UtilXml.GetAttrVal_I(node, "registrationId");
			Temp._tradeId					= UtilXml.GetAttrVal_I(node, "tradeId");
			Temp._folder					= UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas						= UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image						= UtilXml.GetAttrVal_S(node, "image");
			Temp._nationFolder				= UtilXml.GetAttrVal_S(node, "nationFolder");
			Temp._nationAtlas				= UtilXml.GetAttrVal_S(node, "nationAtlas");
			Temp._nationImage				= UtilXml.GetAttrVal_S(node, "nationImage");
			Temp._popupbackPrefab			= UtilXml.GetAttrVal_S(node, "popupbackPrefab");

			_designCityList.Add(Temp._cityId, Temp);

			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion

	#region 주인 레벨
	/// <summary>
	/// Groups rows by lordId. The first row for a lord creates its DesignLordLevel, and every row
	/// then adds one LordData under its level attribute, so the rows of one lord need not sit
	/// together in the file.
	/// </summary>
	IEnumerator xmlLoadDesignLordLevel() {
		XmlDocument doc	= LoadXMLTableData("XML/", "lordLevel");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designLordLevelList.Clear();
		foreach(XmlNode node in langNodeList)	{
			int id	= UtilXml.GetAttrVal_I(node, "lordId");
			DesignLordLevel Temp = null;
			
			if (!_designLordLevelList.TryGetValue(id, out Temp))
			{
                Temp = new DesignLordLevel();
				Temp._lordId = id;
				_designLordLevelList.Add(Temp._lordId, Temp);
			}
            

			DesignLordLevel.LordData LordData = new DesignLordLevel.LordData();
			LordData._needGuardPost			= (short)UtilXml.GetAttrVal_I(node, "needGuardPost");

			string strNeedItemType 			= UtilXml.GetAttrVal_S(node, "needItemType");
			string strNeedItemValue 		= UtilXml.GetAttrVal_S(node, "needItemValue");

			// needItemType and needItemValue are parallel comma lists matched by position; "3,5"
			// with "100,20" records item 3 needing 100 and item 5 needing 20. A type list longer
			// than the value list makes the index go out of range, and extra values are ignored.
			string[] strNeedItemTypeList		= strNeedItemType.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries  );
			string[] strNeedItemValueList	= strNeedItemValue.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries  );
			for( int k = 0; k < strNeedItemTypeList.Length; k++ )	{
				int itemType					= int.Parse(strNeedItemTypeList[k]);
				int itemValue					= int.Parse(strNeedItemValueList[k]);
				// Indexer assignment, so a repeated item type within one row keeps the last value
				// rather than throwing.
				LordData._needItemList[itemType]= itemValue;
			}

			// The needHp, needAttack, needAttack_m and needDefense attributes are stored in the
			// plus stat fields, each narrowed to short.
			LordData._plusHp				= (short)UtilXml.GetAttrVal_I(node, "needHp");
			LordData._plusAttack			= (short)UtilXml.GetAttrVal_I(node, "needAttack");
			LordData._plusAttack_m			= (short)UtilXml.GetAttrVal_I(node, "needAttack_m");
			LordData._plusDefense			= (short)UtilXml.GetAttrVal_I(node, "needDefense");

			int level						= UtilXml.GetAttrVal_I(node, "level");
            // Also indexer assignment, so a second row with the same lordId and level replaces the
            // data of the first.
            Temp._dataList[level] = LordData;

			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion

	#region 경비대
	/** 
	 * 경비대list
	 */
	IEnumerator xmlLoadDesignGuardPost() {
		// Builds guard post records keyed by id, plus an index from reward item type to the guard
		// posts that give that item, keyed by guard post id.
		XmlDocument doc	= LoadXMLTableData("XML/", "guardPost");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designGuardPostList.Clear();
		_designGuardPostListFromItemIdToGuardPostList.Clear();

		// sublist is declared outside the loop but reassigned for every node before use, so it
		// always refers to the inner dictionary for the current reward type.
		Dictionary<int, DesignGuardPost> sublist = null;
		foreach(XmlNode node in langNodeList) {
			DesignGuardPost Temp		= new DesignGuardPost();
			Temp._id					= UtilXml.GetAttrVal_I(node, "id");
			Temp._name					= UtilXml.GetAttrVal_I(node, "name");
			Temp._guardPostType			= UtilXml.GetAttrVal_I(node, "guardPostType");

			// groupTile, exploreTile, exploreBonusJob, openTile and the other comma lists below
			// are parsed the same way: blanks are dropped, each entry goes through int.Parse, and
			// an empty attribute gives an empty list.
			string strTemp				= UtilXml.GetAttrVal_S(node, "groupTile");
			string[] strTempList		= strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			for (int k = 0; k < strTempList.Length; k++)
			{
				Temp._groupTileList.Add( int.Parse(strTempList[k]) );
			}

			strTemp						= UtilXml.GetAttrVal_S(node, "exploreTile");
			strTempList					= strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			for (int k = 0; k < strTempList.Length; k++)
			{
				Temp._exploreTileList.Add( int.Parse(strTempList[k]) );
			}

			Temp._needExplorePoint		= UtilXml.GetAttrVal_I(node, "needExplorePoint");
			Temp._needExploreStat		= UtilXml.GetAttrVal_I(node, "needExploreStat");
			Temp._rewardItemType		= UtilXml.GetAttrVal_I(node, "rewardItemType");
			Temp._rewardItemValue		= UtilXml.GetAttrVal_I(node, "rewardItemValue");
			Temp._rewardMax				= UtilXml.GetAttrVal_I(node, "rewardMax");
			Temp._exploreCountMax		= UtilXml.GetAttrVal_I(node, "exploreCountMax");
			Temp._exploreStat			= UtilXml.GetAttrVal_I(node, "exploreStat");

			strTemp						= UtilXml.GetAttrVal_S(node, "exploreBonusJob");
			strTempList					= strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries  );
			for (int k = 0; k < strTempList.Length; k++)
			{
				Temp._exploreBonusJob.Add( int.Parse(strTempList[k]) );
			}

			Temp._tileOpenStat			= UtilXml.GetAttrVal_I(node, "tileOpenStat");

			strTemp						= UtilXml.GetAttrVal_S(node, "openTile");
			strTempList					= strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries  );
			for (int k = 0; k < strTempList.Length; k++)
			{
				Temp._openTile.Add( int.Parse(strTempList[k]) );
			}

			Temp._exploreFortStat		= UtilXml.GetAttrVal_I(node, "exploreFortStat");

			strTemp						= UtilXml.GetAttrVal_S(node, "exploreFort");
			strTempList					= strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries  );
			for (int k = 0; k < strTempList.Length; k++)
			{
				Temp._exploreFort.Add( int.Parse(strTempList[k]) );
			}

			strTemp						= UtilXml.GetAttrVal_S(node, "exploreFortSeed");
			strTempList					= strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries  );
			// exploreFort and exploreFortSeed pair fort ids with seed values by position, and
			// _exploreFortSeedSum holds the total of the seeds; "101,102" with "30,70" gives a
			// total of 100.
			Temp._exploreFortSeedSum	= 0;
			for (int k = 0; k < strTempList.Length; k++)
			{
				Temp._exploreFortSeed.Add( int.Parse(strTempList[k]) );
				Temp._exploreFortSeedSum += int.Parse(strTempList[k]);
			}

			// When the two lists differ in length the position pairing cannot hold, so both lists
			// are emptied and the total is set back to 0. The guard post then has no fort entries
			// at all.
			if( Temp._exploreFort.Count != Temp._exploreFortSeed.Count ) {
				Temp._exploreFort.Clear();
				Temp._exploreFortSeed.Clear();
				Temp._exploreFortSeedSum = 0;
			}

			Temp._exploreEssensProductionStat		= UtilXml.GetAttrVal_I(node, "exploreEssensProductionStat");

			strTemp						= UtilXml.GetAttrVal_S(node, "exploreEssensProduction");
			strTempList					= strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries  );
			for (int k = 0; k < strTempList.Length; k++)
			{
				Temp._exploreEssensProduction.Add( int.Parse(strTempList[k]) );
			}

			strTemp						= UtilXml.GetAttrVal_S(node, "exploreEssensProductionSeed");
			strTempList					= strTemp.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries  );
			// The essence production ids and their seeds follow the same position pairing, with
			// the running total kept in _exploreEssenceSeedSum.
			for (int k = 0; k < strTempList.Length; k++)
			{
				Temp._exploreEssensProductionSeed.Add( int.Parse(strTempList[k]) );
				Temp._exploreEssenceSeedSum	+= int.Parse(strTempList[k]);
			}

			// Mismatched lengths clear both lists and the total, as with the fort pairs.
			if( Temp._exploreEssensProduction.Count != Temp._exploreEssensProductionSeed.Count )	{
				Temp._exploreEssensProduction.Clear();
				Temp._exploreEssensProductionSeed.Clear();
				Temp._exploreEssenceSeedSum = 0;
			}

			Temp._folder				= UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas					= UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image					= UtilXml.GetAttrVal_S(node, "image");

			// A repeated guard post id throws here, and the guard post is not added to the reward
			// index.
			_designGuardPostList.Add(Temp._id, Temp);

			// The inner dictionary for a reward item type is created the first time that type is
			// seen and then filled in place; a guard post already in it is not added twice.
			if( _designGuardPostListFromItemIdToGuardPostList.ContainsKey(Temp._rewardItemType) ) { 
				_designGuardPostListFromItemIdToGuardPostList.TryGetValue(Temp._rewardItemType, out sublist); 
			} else {
				sublist = new Dictionary<int, DesignGuardPost>();
				_designGuardPostListFromItemIdToGuardPostList.Add(Temp._rewardItemType, sublist);
			}

			if( !sublist.ContainsKey(Temp._id) ) { sublist.Add( Temp._id, Temp ); }

			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/** 
	 * 경비대 단계
	 */
	IEnumerator xmlLoadDesignGuardPostLevel() {
		// Builds a two-level map from guardPostId to level to DesignGuardPostLevel; rows for the
		// same guard post may appear anywhere in the file.
		XmlDocument doc	= LoadXMLTableData("XML/", "guardPostLevel");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designGuardPostLevelList.Clear();
		foreach(XmlNode node in langNodeList) {
			DesignGuardPostLevel Temp	= new DesignGuardPostLevel();
			Temp._guardPostId			= UtilXml.GetAttrVal_I(node, "guardPostId");
			Temp._level					= (short)UtilXml.GetAttrVal_I(node, "level");
			Temp._explorePoint			= UtilXml.GetAttrVal_I(node, "explorePoint");

			string strNeedItemType		= UtilXml.GetAttrVal_S(node, "needItemType");
			string strNeedItemValue		= UtilXml.GetAttrVal_S(node, "needItemValue");
			string[] strNeedItemTypeList= strNeedItemType.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			string[] strNeedItemValueList=strNeedItemValue.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );

			// Item types and values pair by position, as in the lord level table, but this loader
			// uses Add, so a repeated item type within one row throws ArgumentException instead of
			// overwriting.
			for (int k = 0; k < strNeedItemTypeList.Length; k++)
			{
				int itemType			= int.Parse(strNeedItemTypeList[k]);
				int itemValue			= int.Parse(strNeedItemValueList[k]);
				Temp._needItemList.Add(itemType, itemValue);
			}

			Dictionary<short, DesignGuardPostLevel> list = null;
			// The per-guard-post dictionary is created the first time that id is seen. A second
			// row with the same guardPostId and level throws on list.Add.
			if (!_designGuardPostLevelList.TryGetValue(Temp._guardPostId, out list)) {
				list = new Dictionary<short, DesignGuardPostLevel>();
				_designGuardPostLevelList.Add(Temp._guardPostId, list);
			}
			list.Add(Temp._level, Temp);

			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/** 
	 * 경비대 타입
	 */
	IEnumerator xmlLoadDesignGuardPostType() {
		// Flat table of DesignGuardPostType keyed by id, with the guardPostType attribute narrowed
		// to short.
		XmlDocument doc	= LoadXMLTableData("XML/", "guardPostType");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designGuardPostTypeList.Clear();
		foreach(XmlNode node in langNodeList) {
			DesignGuardPostType Temp	= new DesignGuardPostType();
			Temp._id					= UtilXml.GetAttrVal_I(node, "id");
			Temp._type					= (short)UtilXml.GetAttrVal_I(node, "guardPostType");
			Temp._name					= UtilXml.GetAttrVal_I(node, "name");

			_designGuardPostTypeList.Add(Temp._id, Temp);

			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion

	#region 요새
	/** 
	 * 요새
	 */
	IEnumerator xmlLoadDesignFort() {
		// Builds forts keyed by id plus two indexes. One maps a reward item type to the forts that
		// give it, from either the normal or the boss reward list. The other maps a monster id to
		// the forts that contain that monster.
		XmlDocument doc	= LoadXMLTableData("XML/", "fort");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designFortList.Clear();											// Fort Id To Fort
		_designFortFromItemIdToFortList.Clear();							// Item Id To Fort
        _designFortFromMonsterIdToFortList.Clear();
        Dictionary<int, DesignFort> sublist = null;

		foreach(XmlNode node in langNodeList) {
			DesignFort Temp				= new DesignFort();
			Temp._id					= UtilXml.GetAttrVal_I(node, "id");
			Temp._name					= UtilXml.GetAttrVal_I(node, "name");
			Temp._stage					= UtilXml.GetAttrVal_I(node, "stage");

			// monster is a comma list of monster ids. The list is cleared before it is filled, and
			// the same ids later feed the monster index.
			string strMonster			= UtilXml.GetAttrVal_S(node, "monster");
			string[] strMonsterList		= strMonster.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			Temp._monster.Clear();
			foreach( string monsterID in strMonsterList ) {
				if (monsterID.Length > 0) { Temp._monster.Add( int.Parse(monsterID) ); }
			}

			// rewardMonsterSeed values go into _monsterSeed, with their total in _monsterSeedSum;
			// "10,20,70" gives a total of 100.
			strMonster					= UtilXml.GetAttrVal_S(node, "rewardMonsterSeed");
			strMonsterList				= strMonster.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			Temp._monsterSeed.Clear();
			Temp._monsterSeedSum		= 0;
			foreach( string seed in strMonsterList ) {
				if (seed.Length > 0) { Temp._monsterSeed.Add( int.Parse(seed) ); Temp._monsterSeedSum += int.Parse(seed); }
			}

			Temp._monsterParty			= UtilXml.GetAttrVal_I(node, "monsterParty");
			Temp._boss					= UtilXml.GetAttrVal_I(node, "boss");
			Temp._bossPercentage		= UtilXml.GetAttrVal_I(node, "bossPercentage");

			// Reward type, value and seed lists are matched by position, and the type list's
			// length drives the loop. A shorter value or seed list throws
			// IndexOutOfRangeException, and extra entries are ignored.
			string[] rewardItemType		= UtilXml.GetAttrVal_S(node, "rewardItemType").Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			string[] rewardItemValue	= UtilXml.GetAttrVal_S(node, "rewardItemValue").Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			string[] rewardItemSeed		= UtilXml.GetAttrVal_S(node, "rewardItemSeed").Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );

			for (int k = 0; k < rewardItemType.Length; k++) {
				DesignFort.RewardItemData _temp = new DesignFort.RewardItemData();
				_temp._rewardItemType			= int.Parse( rewardItemType[k] );	
				_temp._rewardItemValue			= int.Parse( rewardItemValue[k] );	
				_temp._rewardItemSeed			= int.Parse( rewardItemSeed[k] );	
				Temp._rewardItemList.Add( _temp );
			}

			// Boss reward types and values are matched by position the same way, with the boss
			// type list driving the loop.
			string[] bossRewardType		= UtilXml.GetAttrVal_S(node, "bossRewardType").Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			string[] bossRewardValue	= UtilXml.GetAttrVal_S(node, "bossRewardValue").Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
			for (int k = 0; k < bossRewardType.Length; k++) {
				DesignFort.BossRewardData _temp = new DesignFort.BossRewardData();
				_temp._bossRewardType			= int.Parse( bossRewardType[k] );
				_temp._bossRewardValue			= int.Parse( bossRewardValue[k] );
				_temp._bossRewardSeed			= int.Parse( bossRewardValue[k] );
				Temp._bossRewardList.Add( _temp );
			}

			Temp._timeLimit				= UtilXml.GetAttrVal_I(node, "timeLimit");
			Temp._folder				= UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas					= UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image					= UtilXml.GetAttrVal_S(node, "image");
			Temp._worldId				= UtilXml.GetAttrVal_I(node, "worldId");
			Temp._helpPrice				= UtilXml.GetAttrVal_I(node, "helpPrice");

			// Fort Id To Fort
			_designFortList.Add(Temp._id, Temp);

			//Item Id To Fort
			foreach( DesignFort.RewardItemData data in Temp._rewardItemList )
			{
				// For each reward type, a fresh dictionary is built with this fort first, then
				// every fort already indexed under that type is copied in, and the fresh
				// dictionary replaces the old entry. A dictionary fetched from the index earlier
				// does not see forts added later, and a fort listing the same type twice is kept
				// once.
				Dictionary<int, DesignFort> subTemp01 = new Dictionary<int,DesignFort>();
				subTemp01.Add(Temp._id, Temp);

				Dictionary<int, DesignFort> subTemp02 = null;
				if( _designFortFromItemIdToFortList.TryGetValue(data._rewardItemType, out subTemp02) ){
					foreach( KeyValuePair<int, DesignFort> set in subTemp02 ){
						if( !subTemp01.ContainsKey(set.Key) ){
							subTemp01.Add( set.Key, set.Value );
						}
					}

					_designFortFromItemIdToFortList.Remove( data._rewardItemType );
				}
				_designFortFromItemIdToFortList.Add(data._rewardItemType, subTemp01);
			}
			foreach( DesignFort.BossRewardData data in Temp._bossRewardList )
			{
				// Boss reward types go into the same item-type index, so a lookup by item type
				// returns forts that give the item either as a normal reward or as a boss reward.
				Dictionary<int, DesignFort> subTemp01 = new Dictionary<int,DesignFort>();
				subTemp01.Add(Temp._id, Temp);

				Dictionary<int, DesignFort> subTemp02 = null;
				if( _designFortFromItemIdToFortList.TryGetValue(data._bossRewardType, out subTemp02) ){
					foreach( KeyValuePair<int, DesignFort> set in subTemp02 ){
						if( !subTemp01.ContainsKey(set.Key) ){
							subTemp01.Add( set.Key, set.Value );
						}
					}

					_designFortFromItemIdToFortList.Remove( data._bossRewardType );
				}
				_designFortFromItemIdToFortList.Add(data._bossRewardType, subTemp01);
			}

			// Monster Id To Fort
			foreach( int monsterID in Temp._monster )
			{
				// For the monster index, the inner dictionary is created on first use and filled
				// in place; a monster listed twice in one fort adds the fort only once.
				if( _designFortFromMonsterIdToFortList.ContainsKey(monsterID) ) { 
					_designFortFromMonsterIdToFortList.TryGetValue(monsterID, out sublist); 
				} else {
					sublist = new Dictionary<int, DesignFort>();
					_designFortFromMonsterIdToFortList.Add(monsterID, sublist);
				}

				if( !sublist.ContainsKey(Temp._id) ) { sublist.Add( Temp._id, Temp ); }
			}

			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE)	{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion

	#region 몬스터 파티
	/** 
	 * Monster Party
	 */
	IEnumerator xmlLoadDesignMonsterParty() {
		// Flat table keyed by id. Each row keeps its partyId, seed and five monster slots, so
		// several rows can share one partyId and still stay separate entries.
		XmlDocument doc	= LoadXMLTableData("XML/", "monsterParty");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_designMonsterPartyList.Clear();
		foreach(XmlNode node in langNodeList) {
			DesignMonsterParty Temp		= new DesignMonsterParty();
			Temp._id					= UtilXml.GetAttrVal_I(node, "id");
			Temp._partyId				= UtilXml.GetAttrVal_I(node, "partyId");
			Temp._seed					= UtilXml.GetAttrVal_I(node, "seed");
			Temp._monster1				= UtilXml.GetAttrVal_I(node, "monster1");
			Temp._monster2				= UtilXml.GetAttrVal_I(node, "monster2");
			Temp._monster3				= UtilXml.GetAttrVal_I(node, "monster3");
			Temp._monster4				= UtilXml.GetAttrVal_I(node, "monster4");
			Temp._monster5				= UtilXml.GetAttrVal_I(node, "monster5");

			_designMonsterPartyList.Add(Temp._id, Temp);

			_waitFrameCount++;
			if(_waitFrameCount >= FRAME_RATE) {
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion

	#region 새로운 기력 생성
	/// <summary>
	/// Loads essence production entries keyed by id, plus an index from the produced item type to
	/// the entries that make it, keyed by their name value.
	/// </summary>
	IEnumerator xmlLoadNewEssenceProduction()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "newEssenceProduction");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicNewEssenceProduction.Clear();
		_dicNewEssenceProductionFromItemIdToNewEssenceProductionList.Clear();
		Dictionary<int, DesignNewEssenceProduction> sublist = null;

		foreach (XmlNode node in langNodeList) {
			DesignNewEssenceProduction Temp = new DesignNewEssenceProduction();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._level = UtilXml.GetAttrVal_I(node, "level");
			Temp._maxShare = UtilXml.GetAttrVal_I(node, "maxShare");
			Temp._maxCurrentShare = UtilXml.GetAttrVal_I(node, "maxCurrentShare");

			string strId = UtilXml.GetAttrVal_S(node, "needItemGrade");
			string[] strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string temp in strIdList)
			{
				//temp가 item grade의 의미
				Temp._needItemGrade.Add(int.Parse(temp));
			}

			Temp._needItemValue = UtilXml.GetAttrVal_I(node, "needItemValue");
			Temp._needStat = UtilXml.GetAttrVal_I(node, "needStat");
			Temp._makeCount = UtilXml.GetAttrVal_I(node, "makeCount");
			Temp._makeFirstTime = UtilXml.GetAttrVal_I(node, "makeFirstTime");
			Temp._makeTime = UtilXml.GetAttrVal_I(node, "makeTime");
			Temp._makeItemType = UtilXml.GetAttrVal_I(node, "makeItemType");
			Temp._makeItemValue = UtilXml.GetAttrVal_I(node, "makeItemValue");
			Temp._animation = UtilXml.GetAttrVal_S(node, "animation");
			Temp._blockade = UtilXml.GetAttrVal_I(node, "blockade");
     
			_dicNewEssenceProduction.Add(Temp._id, Temp);

			// An existing inner dictionary is taken out and added back after this entry is placed
			// in it, so it carries over across rows; an item type seen for the first time gets a
			// new dictionary.
			if (_dicNewEssenceProductionFromItemIdToNewEssenceProductionList.TryGetValue(Temp._makeItemType, out sublist))
			{
				_dicNewEssenceProductionFromItemIdToNewEssenceProductionList.Remove(Temp._makeItemType);
			} else {
				sublist = new Dictionary<int,DesignNewEssenceProduction>();
			}

			// The inner key is _name, not _id. A later entry with the same make item type and name
			// is left out of this index, though it stays in _dicNewEssenceProduction.
			if (!sublist.ContainsKey(Temp._name))
			{
				sublist.Add(Temp._name, Temp);
			}

			_dicNewEssenceProductionFromItemIdToNewEssenceProductionList.Add(Temp._makeItemType, sublist);

			// Yields after every FRAME_RATE nodes on the shared counter, like the other loaders,
			// so the count left here carries into whichever loader runs next.
			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	#endregion
}
