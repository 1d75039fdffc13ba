/*
 * Answers lookups on the design tables that the loaders fill. Most methods try one dictionary,
 * report a miss through NoData and return whatever TryGetValue left, which is null for rows.
 * Nested maps are walked key by key, and the walk stops at the first miss. Some rows are found by
 * a linear scan on several fields. List getters return the stored collection on a hit, or a fresh,
 * unstored empty one on a miss. A few methods derive values: honor rank from points, honor points
 * from a weight gap, intimacy steps from four thresholds, and masked text from the prohibited
 * words.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Lookups on the loaded design tables. A missing id is reported through NoData and gives null
/// (or 0, or an empty list for list lookups).
/// </summary>
public partial class TableManager
{
	#region 설정 / 문자열
	/// <summary>
	/// Value of a game setting by its exact name; an unknown name gives an empty string.
	/// </summary>
	public string GetGameConfig(string name)
	{
		DesignGameConfig data = null;
		// Keys are the name attribute exactly as loaded, compared by the dictionary's default
		// comparer, so case must match. A null name throws ArgumentNullException from TryGetValue.
		// A miss goes to Log.Warning instead of NoData.
		if (!_dicDesignGameConfig.TryGetValue(name, out data))
		{
			Log.Warning("TableManager.GetGameConfig : no data " + name);
			return string.Empty;
		}
		return data._value;
	}

	public DesignLanguage GetLanguage(int id)
	{
		DesignLanguage data = null;
		if (!_dicDesignLanguage.TryGetValue(id, out data))
		{
			// The miss is reported but the method still falls through to the return. The caller
			// gets the null that TryGetValue left in data; every single-key getter below follows
			// this same pattern.
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
	}

	/// <summary>
	/// True when the text holds one of the prohibited words (case ignored).
	/// </summary>
	public bool CheckProhibitedWords(string text)
	{
		// Words are tried in load order and the scan stops at the first hit. Text must not be
		// null, since IndexOf is called on it. An empty word is skipped because IndexOf of an
		// empty string returns 0, which would match any text.
		foreach (string word in _dicDesignProhibitedWords)
		{
			if (word.Length > 0 && text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Masks each prohibited word in the text with '*', one per letter.
	/// </summary>
	public string ChangeProhibitedWords(string text)
	{
		// Null or empty text comes back unchanged, before any word is tried.
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		foreach (string word in _dicDesignProhibitedWords)
		{
			// An empty word must be skipped here. IndexOf would find it at the same position
			// forever, and replacing zero characters would never move the search on, so the while
			// loop would not end.
			if (word.Length == 0)
			{
				continue;
			}
			int pos = text.IndexOf(word, StringComparison.OrdinalIgnoreCase);
			while (pos >= 0)
			{
				// The mask has the word's length, so the text keeps its length and every index
				// after pos stays valid. For example, "Bad bad" with the word "bad" becomes "***
				// ***".
				text = text.Substring(0, pos) + new string('*', word.Length) + text.Substring(pos + word.Length);
				// The next search resumes after the masked span, so overlapping hits are not
				// masked twice: "aaa" with "aa" gives "**a". Later words search text already
				// masked by earlier ones.
				pos = text.IndexOf(word, pos + word.Length, StringComparison.OrdinalIgnoreCase);
			}
		}
		return text;
	}
	#endregion

	#region 명예
	public DesignHonor GetDesignHonor(int index)
	{
		DesignHonor data = null;
		if (!_dicDesignHonor.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	/// <summary>
	/// Returns the live map, not a copy. Anything a caller adds or removes changes what every
	/// getter here sees until the next load.
	/// </summary>
	public Dictionary<int, DesignHonor> GetDictionDesignHonor()
	{
		return _dicDesignHonor;
	}

	/// <summary>
	/// The honor rank the points are in: the first whose _point (the end of its level, as the
	/// gauges read it) is above them; at or past the last one, the last rank.
	/// </summary>
	public DesignHonor GetDesignHonorByPoint(int point)
	{
		// With rank points 100, 200 and 300, a value of 150 gives the 200 row and 99 gives the 100
		// row. A value of 300 or more finds no row above it and falls back to the 300 row. An
		// empty table gives null. Equal _point values keep the first row met in enumeration.
		DesignHonor above = null;
		DesignHonor last = null;
		foreach (DesignHonor data in _dicDesignHonor.Values)
		{
			if (data._point > point && (above == null || data._point < above._point)) { above = data; }
			if (last == null || data._point > last._point) { last = data; }
		}
		return above ?? last;
	}

	/// <summary>
	/// True when the points reach the last honor rank.
	/// </summary>
	public bool IsMaxHonor(int point)
	{
		// Uses the same test as GetDesignHonorByPoint. With rank points 100, 200 and 300 it turns
		// true at 300, the point where that method falls back to the last rank. An empty table
		// also gives true.
		foreach (DesignHonor data in _dicDesignHonor.Values)
		{
			if (data._point > point)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The next rank from honorVestiture on (by index) that opens a vestiture level.
	/// </summary>
	public DesignHonor FindNextHonorVestiturePossible(int honorVestiture)
	{
		// Filters on each row's _honorVestiture value, not on its index, then keeps the lowest
		// _index among the matches. For example, rows (index 1, vestiture 0), (2, 1) and (3, 2)
		// with argument 1 give row 2. When nothing qualifies the result is null, with no NoData
		// report.
		DesignHonor result = null;
		foreach (DesignHonor data in _dicDesignHonor.Values)
		{
			if (data._honorVestiture >= honorVestiture && (result == null || data._index < result._index))
			{
				result = data;
			}
		}
		return result;
	}

	/// <summary>
	/// Honor points for a battle: the row of that battle type whose gap range holds the weight
	/// gap (enemy - mine); a loss gives the negative of it.
	/// </summary>
	public int GetHonorPoint(Battle.BattleType battleType, bool win, int myWeight, int enemyWeight)
	{
		// Example: mine 1000 and enemy 1200 give a gap of 200. A row of this battle type with
		// range 100..300 and _getPoint 10 then yields 10 on a win and -10 on a loss. Both range
		// bounds are inclusive.
		int gap = enemyWeight - myWeight;
		// When ranges overlap, the first row met in dictionary enumeration wins. When no row
		// matches, the result is 0 without any NoData report.
		foreach (DesignHonorPoint data in _dicDesignHonorPoint.Values)
		{
			if (data._type != (int)battleType || gap < data._pointGapMin || gap > data._pointGapMax)
			{
				continue;
			}
			return win ? data._getPoint : -data._getPoint;
		}
		return 0;
	}

	public DesignHonorVestiture GetDesignHonorVestiture(DesignOtherWorld.WorldID worldId, byte type, byte honor)
	{
		Dictionary<byte, Dictionary<byte, DesignHonorVestiture>> byType = null;
		Dictionary<byte, DesignHonorVestiture> byLevel = null;
		DesignHonorVestiture data = null;
		// The three lookups short-circuit, so data stays null from the first miss on. NoData
		// receives only honor, not the world or the type.
		if (!_dicDesignHonorVestiture.TryGetValue(worldId, out byType) || !byType.TryGetValue(type, out byLevel) || !byLevel.TryGetValue(honor, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, honor);
		}
		return data;
	}
	#endregion

	#region 몬스터
	public DesignMonster GetMonster(int index)
	{
		DesignMonster data = null;
		if (!_dicDesignMonster.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	/// <summary>
	/// Monsters shown in the book, in table order.
	/// </summary>
	public List<DesignMonster> GetMonsterListFromAlbum()
	{
		// FindAll builds a new list on every call. Callers may sort or trim it without touching
		// _lstDesignMonster, whose file order the result keeps.
		return _lstDesignMonster.FindAll(data => data._isAlbum);
	}

	public Dictionary<int, DesignMonster> GetMonsterFromItemIdToMonsterList(int itemId)
	{
		Dictionary<int, DesignMonster> dataList = null;
		// A hit returns the map xmlLoadMonster filled from strike items, keyed by monster index. A
		// miss returns a fresh empty map that is not stored, so adding to it changes nothing.
		if (!_dicDesignMonsterFromItemIdToMonsterList.TryGetValue(itemId, out dataList))
		{
			dataList = new Dictionary<int, DesignMonster>();
		}
		return dataList;
	}

	public DesignMonsterCondition GetMonsterCondition(int index)
	{
		DesignMonsterCondition data = null;
		if (!_dicDesignMonsterCondition.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	public DesignMonsterConditionPenalty GetMonsterConditionPenalty(int index)
	{
		DesignMonsterConditionPenalty data = null;
		if (!_dicDesignMonsterConditionPenalty.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	/// <summary>
	/// The feedback row of a relation score (its _range); every reachable score has a row.
	/// </summary>
	public DesignMonsterConditionFeedback GetMonsterConditionFeedback(int value)
	{
		// A linear search for the first row whose _range equals value exactly. A score that falls
		// between two _range values finds no row.
		DesignMonsterConditionFeedback data = _dicDesignMonsterConditionFeedback.Find(row => row._range == value);
		if (data == null)
		{
			NoData(MethodBase.GetCurrentMethod().Name, value);
		}
		return data;
	}

	public DesignMonsterNature GetMonsterNature(int index)
	{
		DesignMonsterNature data = null;
		if (!_dicDesignMonsterNature.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	public DesignMonsterSize GetMonsterSize(int index)
	{
		DesignMonsterSize data = null;
		if (!_dicDesignMonsterSize.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	public DesignMonsterType GetMonsterType(int index)
	{
		DesignMonsterType data = null;
		if (!_dicDesignMonsterType.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	public DesignMonsterGrade GetMonsterGrade(int index)
	{
		DesignMonsterGrade data = null;
		if (!_dicDesignMonsterGrade.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	public DesignMonsterEnchant GetMonsterEnchant(int monsterId, int grade)
	{
		Dictionary<byte, DesignMonsterEnchant> dataList = null;
		DesignMonsterEnchant data = null;
		// The (byte) cast keeps only the low 8 bits, so a grade must lie in 0..255 to reach the
		// byte keys. NoData receives the monster id, not the grade.
		if (!_dicDesignMonsterEnchant.TryGetValue(monsterId, out dataList) || !dataList.TryGetValue((byte)grade, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, monsterId);
		}
		return data;
	}

	/// <summary>
	/// Highest enchant step of a monster; 0 when it has none.
	/// </summary>
	public int GetDesignMonsterMaxEnchant(int monsterId)
	{
		Dictionary<byte, DesignMonsterEnchant> dataList = null;
		int max = 0;
		if (_dicDesignMonsterEnchant.TryGetValue(monsterId, out dataList))
		{
			// Takes the largest grade key: grades 0, 1 and 5 give 5. A monster with no rows and a
			// monster with only grade 0 both give 0.
			foreach (byte grade in dataList.Keys) { max = Math.Max(max, grade); }
		}
		return max;
	}
	#endregion

	#region 캐릭터
	public DesignCharacter GetDesignCharacter(int index)
	{
		DesignCharacter data = null;
		if (!_dicDesignCharacter.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	/// <summary>
	/// This overload returns the live map of every character, not a copy.
	/// </summary>
	public Dictionary<int, DesignCharacter> GetDesignCharacter()
	{
		return _dicDesignCharacter;
	}

	public DesignCharacterGrade GetDesignCharacterGrade(int grade)
	{
		DesignCharacterGrade data = null;
		if (!_dicDesignCharacterGrade.TryGetValue(grade, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, grade);
		}
		return data;
	}

	public int GetDesignCharacterMaxGrade()
	{
		// Returns _lastCharacterGrade as stored, without scanning the grade rows.
		return _lastCharacterGrade;
	}

	/// <summary>
	/// Level cap of the highest character grade.
	/// </summary>
	public int GetDesignCharacterMaxLevel()
	{
		int max = 0;
		// Takes the largest _maxLevel over every grade row, whichever grade holds it. An empty
		// table gives 0.
		foreach (DesignCharacterGrade data in _dicDesignCharacterGrade.Values) { max = Math.Max(max, data._maxLevel); }
		return max;
	}

	public DesignCharacterJob GetDesignCharacterJob(int index)
	{
		DesignCharacterJob data = null;
		if (!_dicDesignCharacterJob.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	/// <summary>
	/// First row (lowest character grade) of a job grade.
	/// </summary>
	public DesignCharacterJobGrade GetDesignCharacterJobGrade(int jobGrade)
	{
		// Walks the list in file order, so the row returned is the first one loaded for that job
		// grade.
		foreach (DesignCharacterJobGrade data in _dicDesignCharacterJobGrade)
		{
			if (data._jobGrade == jobGrade) { return data; }
		}
		NoData(MethodBase.GetCurrentMethod().Name, jobGrade);
		return null;
	}

	public DesignCharacterJobGrade GetDesignCharacterJobGrade(int jobGrade, int characterGrade)
	{
		Dictionary<int, DesignCharacterJobGrade> dataList = null;
		DesignCharacterJobGrade data = null;
		// Both keys must match. The inner map was filled by AddToMap, so a repeated job and
		// character grade pair gives the later row.
		if (!_dicDesignCharacterJobGradeByJobGrade.TryGetValue(jobGrade, out dataList) || !dataList.TryGetValue(characterGrade, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, jobGrade);
		}
		return data;
	}

	/// <summary>
	/// Returns the live nested map: job grade, then character grade.
	/// </summary>
	public Dictionary<int, Dictionary<int, DesignCharacterJobGrade>> GetDesignCharacterJobGrade()
	{
		return _dicDesignCharacterJobGradeByJobGrade;
	}

	/// <summary>
	/// Promotion row of a promotion type for the grade reached.
	/// </summary>
	public DesignCharacterPromotion GetGradePromotion(int type, int grade)
	{
		// A linear scan of every promotion row. The first row whose type and grade both match
		// wins, in dictionary enumeration order; the row index plays no part.
		foreach (DesignCharacterPromotion data in _dicDesignCharacterPromotion.Values)
		{
			if (data._type == type && data._grade == grade) { return data; }
		}
		NoData(MethodBase.GetCurrentMethod().Name, grade);
		return null;
	}

	/// <summary>
	/// Gold to raise a character of a job grade to the given level; 0 when no row.
	/// </summary>
	public int GetUpgradePrice(int jobGrade, int level)
	{
		// A missing row and a row priced 0 both give 0. Only the NoData report tells the two
		// apart.
		foreach (DesignCharacterUpgradePrice data in _dicDesignCharacterUpgradePrice.Values)
		{
			if (data._jobGrade == jobGrade && data._level == level) { return data._upgradePrice; }
		}
		NoData(MethodBase.GetCurrentMethod().Name, level);
		return 0;
	}

	public DesignCharacterEnchant GetCharacterEnchant(int characterId, int grade)
	{
		Dictionary<byte, DesignCharacterEnchant> dataList = null;
		DesignCharacterEnchant data = null;
		// Same byte cast rule as GetMonsterEnchant: grades outside 0..255 wrap before the lookup.
		if (!_dicDesignCharacterEnchant.TryGetValue(characterId, out dataList) || !dataList.TryGetValue((byte)grade, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, characterId);
		}
		return data;
	}

	public int GetDesignCharacterMaxEnchant(int characterId)
	{
		Dictionary<byte, DesignCharacterEnchant> dataList = null;
		int max = 0;
		if (_dicDesignCharacterEnchant.TryGetValue(characterId, out dataList))
		{
			// Largest enchant grade key for the character; a character without rows gives 0.
			foreach (byte grade in dataList.Keys) { max = Math.Max(max, grade); }
		}
		return max;
	}

	public DesignCharacterFunction GetDesignCharacterFunction(int index)
	{
		DesignCharacterFunction data = null;
		if (!_dicDesignCharacterFunction.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	public DesignCharacterRecruit GetCharacterRecruit(int characterId, int grade)
	{
		// A linear scan on both the character id and the grade; the first match in enumeration
		// order wins.
		foreach (DesignCharacterRecruit data in _dicDesignCharacterRecruit.Values)
		{
			if (data._charId == characterId && data._grade == grade) { return data; }
		}
		NoData(MethodBase.GetCurrentMethod().Name, characterId);
		return null;
	}

	public DesignCamp GetCamp(int index)
	{
		DesignCamp data = null;
		if (!_dicDesignCamp.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	public DesignCountry getCountry(int id)
	{
		DesignCountry data = null;
		if (!_country.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
	}

	public DesignCharacterGacha GetDesignGatcha(int index)
	{
		DesignCharacterGacha data = null;
		if (!_dicDesignCharacterGacha.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	public List<DesignCharacterGachaGroup> getDesignGachaGroup(int groupId)
	{
		List<DesignCharacterGachaGroup> dataList = null;
		// A hit returns the stored list, in file order within the group. A miss returns a new
		// empty list that is not stored; the monster and item group getters below work the same
		// way.
		if (!_dicDesignCharacterGachaGroup.TryGetValue(groupId, out dataList))
		{
			dataList = new List<DesignCharacterGachaGroup>();
		}
		return dataList;
	}

	public List<DesignMonsterGachaGroup> getDesignMonsterGachaGroup(int groupId)
	{
		List<DesignMonsterGachaGroup> dataList = null;
		if (!_dicDesignMonsterGachaGroup.TryGetValue(groupId, out dataList))
		{
			dataList = new List<DesignMonsterGachaGroup>();
		}
		return dataList;
	}

	public List<DesignItemGachaGroup> getDesignItemGachaGroup(int groupId)
	{
		List<DesignItemGachaGroup> dataList = null;
		if (!_dicDesignItemGachaGroup.TryGetValue(groupId, out dataList))
		{
			dataList = new List<DesignItemGachaGroup>();
		}
		return dataList;
	}
	#endregion

	#region 아이템
	public DesignItem GetDesignItem(int index)
	{
		DesignItem data = null;
		if (!_dicDesignItem.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	public DesignItem GetDesignItemByName(string name)
	{
		DesignItem data = null;
		// A miss only gives null, with no NoData report. The key is the text that String produced
		// for the item's name id at load time. A name shared by several items finds only the first
		// one loaded.
		_dicDesignItemByName.TryGetValue(name, out data);
		return data;
	}

	/// <summary>
	/// Ids of the items whose name holds the search text.
	/// </summary>
	public List<int> GetDesignItemListByName(string name)
	{
		// An ordinal, case-sensitive Contains over every stored name. An empty search text matches
		// every name, and a null one throws. Result order follows dictionary enumeration.
		List<int> result = new List<int>();
		foreach (KeyValuePair<string, DesignItem> pair in _dicDesignItemByName)
		{
			if (pair.Key.Contains(name)) { result.Add(pair.Value._index); }
		}
		return result;
	}

	/// <summary>
	/// Items shown in the book, in table order.
	/// </summary>
	public List<DesignItem> GetItemList()
	{
		// FindAll returns a new list of the album items in _lstDesignItem file order.
		return _lstDesignItem.FindAll(data => data._isAlbum);
	}

	public List<DesignItem> GetItemListFromDetailType(int type, int detailType)
	{
		Dictionary<int, List<DesignItem>> byDetail = null;
		List<DesignItem> dataList = null;
		// Walks type, then detail type, in the map filled by AddToMapList. A hit returns the
		// stored list; a miss returns a new, unstored empty list.
		if (!_dicDesignItemFromDetailType.TryGetValue(type, out byDetail) || !byDetail.TryGetValue(detailType, out dataList))
		{
			dataList = new List<DesignItem>();
		}
		return dataList;
	}

	public DesignItemGrade GetDesignItemGrade(int index)
	{
		DesignItemGrade data = null;
		if (!_dicDesignItemGrade.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	public DesignItemType GetDesignItemType(int mainType, int subType)
	{
		Dictionary<int, DesignItemType> dataList = null;
		DesignItemType data = null;
		if (!_dicDesignItemTypeByType.TryGetValue(mainType, out dataList) || !dataList.TryGetValue(subType, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, mainType);
		}
		return data;
	}

	public Dictionary<int, Dictionary<int, DesignItemType>> GetItemTypeByType()
	{
		return _dicDesignItemTypeByType;
	}

	public DesignItemEnchant GetItemEnchant(int itemId, byte enchantLevel)
	{
		Dictionary<byte, DesignItemEnchant> dataList = null;
		DesignItemEnchant data = null;
		if (!_dicDesignItemEnchant.TryGetValue(itemId, out dataList) || !dataList.TryGetValue(enchantLevel, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, itemId);
		}
		return data;
	}

	public byte GetMaxItemEnchantLevel(int itemId)
	{
		byte max = 0;
		// TryGetValue leaves max at 0 on a miss. A hit gives the highest enchantLevel that
		// xmlLoadItemEnchant saw for the item.
		_maxItemEnchantLevel.TryGetValue(itemId, out max);
		return max;
	}

	public DesignItemMagic GetItemMagic(int id)
	{
		DesignItemMagic data = null;
		if (!_dicDesignItemMagic.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
	}
	#endregion

	#region 월드
	public DesignWorld GetWorld(int index)
	{
		DesignWorld data = null;
		if (!_dicDesignWorld.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	public int GetWorldCount()
	{
		return _dicDesignWorld.Count;
	}

	public DesignWorldType GetWorldType(int type)
	{
		DesignWorldType data = null;
		if (!_dicDesignWorldType.TryGetValue(type, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, type);
		}
		return data;
	}

	public DesignWorldGroup GetWorldGroup(int group)
	{
		DesignWorldGroup data = null;
		if (!_dicDesignWorldGroup.TryGetValue(group, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, group);
		}
		return data;
	}

	public DesignWorldTile GetWorldTile(int id)
	{
		DesignWorldTile data = null;
		if (!_dicDesignWorldTile.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
	}

	/// <summary>
	/// Explore type of a world's random explore, given as its digits: index 1 is the last digit.
	/// E.g. _randomExploreType 31245 with index 5 gives 3.
	/// </summary>
	public int GetWorldRandomExploreTypeByIndex(int worldId, int index)
	{
		DesignWorld world = GetWorld(worldId);
		// GetWorld has already reported a missing world. An index of 0 would make Math.Pow give
		// 0.1, which casts to 0, and the division would then fail; both cases return 0 instead. An
		// index past the last digit also gives 0: 31245 with index 7 divides by 1000000 to 0.
		if (world == null || index < 1)
		{
			return 0;
		}
		// Trace for the summary's example: 31245 / 10^4 = 3, and 3 % 10 = 3. Index 2 gives 31245 /
		// 10 = 3124, and 3124 % 10 = 4.
		return (world._randomExploreType / (int)Math.Pow(10, index - 1)) % 10;
	}

	public DesignIntimacy GetIntimacy(int id)
	{
		DesignIntimacy data = null;
		if (!_dicDesignIntimacy.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
	}

	/// <summary>
	/// Intimacy step of a world: 1, plus one for each of its thresholds the intimacy reaches.
	/// </summary>
	public int GetIntimacyID(int worldId, int intimacy)
	{
		DesignWorld world = GetWorld(worldId);
		if (world == null)
		{
			return 1;
		}
		// Example: thresholds 10, 30, 0 and 0 with intimacy 35 give 1 + 2 = 3. Zero thresholds
		// never count, and a missing world gives 1.
		int[] points = { world._needIntimacyPoint1, world._needIntimacyPoint2, world._needIntimacyPoint3, world._needIntimacyPoint4 };
		int id = 1;
		foreach (int point in points)
		{
			if (point > 0 && intimacy >= point) { id++; }
		}
		return id;
	}

	public string GetIntimacyString(int id)
	{
		DesignIntimacy data = GetIntimacy(id);
		// A missing intimacy row gives an empty string. Otherwise the name id goes through String.
		return data == null ? string.Empty : String(data._name);
	}

	/// <summary>
	/// Shows a world's intimacy against the next threshold: "12/50" and the bar at 12/50; at the
	/// last step the bar is full.
	/// </summary>
	public void ChangeIntimacyValue(int worldId, int intimacy, UILabel label, UISlider slider)
	{
		// Thresholds are tried in slot order 1..4 and the first one above the intimacy is taken.
		// For thresholds 10, 50 and 120 with intimacy 12, next is 50, the label reads "12/50" and
		// the bar is at 0.24. With no higher threshold or no world, next stays 0.
		DesignWorld world = GetWorld(worldId);
		int next = 0;
		if (world != null)
		{
			int[] points = { world._needIntimacyPoint1, world._needIntimacyPoint2, world._needIntimacyPoint3, world._needIntimacyPoint4 };
			foreach (int point in points)
			{
				if (point > intimacy) { next = point; break; }
			}
		}
		// The check next > 0 also keeps the division below from dividing by zero. label and slider
		// must both be non-null, since both are written in each branch.
		if (next > 0)
		{
			label.text = string.Format("{0}/{1}", intimacy, next);
			slider.value = (float)intimacy / next;
		}
		else
		{
			label.text = intimacy.ToString();
			slider.value = 1f;
		}
	}

	public DesignScheduleSeason GetDesignSeason(int index)
	{
		DesignScheduleSeason data = null;
		if (!_dicDesignScheduleSeason.TryGetValue(index, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}
	#endregion

	#region 탐색
	private List<DesignExplore> FindExplore(List<DesignExplore> list, int type, int eventType)
	{
		// FindAll returns a new list each call, holding every row with both type and event type
		// equal, in file order.
		return list.FindAll(data => data._type == type && data._eventType == eventType);
	}

	public List<DesignExplore> GetExploreItemSameType(int type, int eventType)
	{
		return FindExplore(_dicDesignExploreItem, type, eventType);
	}

	public List<DesignExplore> GetExploreMonsterSameType(int type, int eventType)
	{
		return FindExplore(_dicDesignExploreMonster, type, eventType);
	}

	public List<DesignExplore> GetExploreDungeonSameType(int type, int eventType)
	{
		return FindExplore(_dicDesignExploreDungeon, type, eventType);
	}

	private Dictionary<int, DesignWorld> FindWorldList(Dictionary<int, Dictionary<int, DesignWorld>> map, int id)
	{
		Dictionary<int, DesignWorld> dataList = null;
		// A hit returns the loader's own map, keyed by world index. A miss returns a new, unstored
		// empty map.
		if (!map.TryGetValue(id, out dataList))
		{
			dataList = new Dictionary<int, DesignWorld>();
		}
		return dataList;
	}

	public Dictionary<int, DesignWorld> GetExploreItemFromItemIdToWorldList(int itemId)
	{
		return FindWorldList(_dicDesignExploreItemFromItemIdToWorldList, itemId);
	}

	public Dictionary<int, DesignWorld> GetExploreMonsterFromMonsterIdToWorldList(int monsterId)
	{
		return FindWorldList(_dicDesignExploreMonsterFromMonsterIdToWorldList, monsterId);
	}

	public Dictionary<int, DesignWorld> GetExploreDungeonFromDungeonIdToWorldList(int dungeonId)
	{
		Dictionary<int, DesignWorld> dataList = FindWorldList(_dicDesignExploreDungeonFromDungeonIdToWorldList, dungeonId);
		// An id with no worlds in the normal dungeon map falls back to the special dungeon map.
		// AddToMap only creates an inner map when it adds a world, so an empty result here means
		// the id has no normal entry.
		if (dataList.Count == 0)
		{
			dataList = FindWorldList(_dicDesignExploreSpecialDungeonFromDungeonIdToWorldList, dungeonId);
		}
		return dataList;
	}

	/// <summary>
	/// True when the monster is found by a fallen (event) explore.
	/// </summary>
	public bool CheckMonsterFallenEvent(int monsterId)
	{
		// A linear Contains over the ids that xmlLoadExploreMonster collected; each id is held at
		// most once.
		return _dicDesignExploreMonsterFallenEventList.Contains(monsterId);
	}

	public bool CheckDungeonFallenEvent(int dungeonId)
	{
		// Same test over the fallen dungeon ids from xmlLoadExploreDungeon.
		return _dicDesignExploreDungeonFallenEventList.Contains(dungeonId);
	}
	#endregion
}
