/*
 * Answers read-only queries over design-table maps and lists that this class fills elsewhere, so
 * every method here depends on that loading having run first. Single-row getters mostly go through
 * Find, which returns null and reports the miss through NoData. Item-keyed and id-list indexes go
 * through FindList or FindIdList, which return an empty container on a miss. Threshold getters
 * scan a table and pick the nearest row, time-limited getters compare against UtcNow plus nine
 * hours, and the ability-text builders merge function lists into formatted lines. Several getters
 * return the stored maps or lists themselves, so callers share that state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Lookups on the loaded design tables (dungeon, town, facility, skill, shop, ranking, story,
/// dimension and the rest).
/// </summary>
public partial class TableManager
{
	/// <summary>
	/// Row of a map, or null with a NoData report.
	/// </summary>
	private T Find<T>(Dictionary<int, T> map, int id, string method) where T : class
	{
		// Starts null so a miss yields null; TryGetValue also resets its out value to default(T)
		// on a miss.
		T data = null;
		if (!map.TryGetValue(id, out data))
		{
			// The calling method's name is passed in as a literal rather than taken by reflection,
			// so it must be kept in step if a wrapper is renamed.
			NoData(method, id);
		}
		return data;
	}

	/// <summary>
	/// Inner map of an item-keyed index, or an empty one.
	/// </summary>
	private Dictionary<int, T> FindList<T>(Dictionary<int, Dictionary<int, T>> map, int id)
	{
		// On a hit this is the index's own inner dictionary, not a copy, so a caller that changes
		// it changes the index.
		Dictionary<int, T> dataList = null;
		if (!map.TryGetValue(id, out dataList))
		{
			// A fresh empty dictionary on each miss; it is not stored back in the map and no
			// NoData report is made, so a missing item id counts as ordinary.
			dataList = new Dictionary<int, T>();
		}
		return dataList;
	}

	#region 던전
	public DesignDungeon GetDungeon(int index) { return Find(_dicDesignDungeon, index, "GetDungeon"); }

	public int GetDungeonCount()
	{
		return _dicDesignDungeon.Count;
	}

	/// <summary>
	/// Dungeons of the type for a book's element tab: the tab index runs from 0 (Fire) while the
	/// table's attributes run from 1, as the books' own filter((listFilter)(_attribute - 1)) maps.
	/// </summary>
	public List<DesignDungeon> GetDungeonListFromAttribute(int attribute, DesignDungeon.Type type)
	{
		List<DesignDungeon> dataList = null;
		// The table's attribute key is one above the tab index: tab 0 reads key 1, tab 2 reads key
		// 3.
		if (!_dicDesignDungeonFromAttribute.TryGetValue(attribute + 1, out dataList))
		{
			// No attribute group gives a new empty list rather than null, and nothing is reported.
			return new List<DesignDungeon>();
		}
		// FindAll builds a new list, so the caller can change it without touching the cached
		// group.
		return dataList.FindAll(data => data._type == type);
	}

	public Dictionary<int, DesignDungeon> GetDungeonCloseFromItemIdToDungeonList(int itemId) { return FindList(_dicDesignDungeonCloseFromItemIdToDungeonList, itemId); }
	public Dictionary<int, DesignDungeon> GetDungeonExpeditionFromItemIdToDungeonList(int itemId) { return FindList(_dicDesignDungeonExpeditionFromItemIdToDungeonList, itemId); }
	public Dictionary<int, DesignDungeon> GetResourceTypeFromItemIdToDungeonList(int itemId) { return FindList(_dicDesignResourceTypeFromItemIdToDungeonList, itemId); }
	public Dictionary<int, DesignDungeon> GetRelicTypeFromItemIdToDungeonList(int itemId) { return FindList(_dicDesignRelicTypeFromItemIdToDungeonList, itemId); }

	public DesignDungeonGrade GetDungeonGrade(int index) { return Find(_dicDesignDungeonGrade, index, "GetDungeonGrade"); }
	public DesignDungeonTechTree GetDungeonTechTree(int type) { return Find(_dicDesignDungeonTechTree, type, "GetDungeonTechTree"); }

	/// <summary>
	/// State row whose percent range holds the percent; past the ranges, the nearest end row.
	/// </summary>
	public DesignDungeonState GetDungeonState(int percent)
	{
		DesignDungeonState first = null;
		DesignDungeonState last = null;
		foreach (DesignDungeonState data in _dicDesignDungeonState.Values)
		{
			// The first row, in enumeration order, whose inclusive range holds the percent wins,
			// so overlapping ranges resolve to whichever row comes first.
			if (data._minPercent <= percent && percent <= data._maxPercent) { return data; }
			// Alongside the match test, this tracks the row with the lowest minimum and the row
			// with the highest maximum, for use when nothing matches.
			if (first == null || data._minPercent < first._minPercent) { first = data; }
			if (last == null || data._maxPercent > last._maxPercent) { last = data; }
		}
		// With ranges 0-30, 31-70 and 71-100, a percent of -5 gives the 0-30 row and 150 gives the
		// 71-100 row. Any other miss, such as a value in a gap between ranges, also gives the last
		// row, and an empty table gives null.
		return (first != null && percent < first._minPercent) ? first : last;
	}

	public DesignDungeonExtend GetDungeonExtend(int type, int level)
	{
		Dictionary<int, DesignDungeonExtend> dataList = null;
		DesignDungeonExtend data = null;
		// Two-level lookup: first the type, then the level inside it. The short-circuit stops the
		// second TryGetValue from running on a null inner map.
		if (!_dicDesignDungeonExtend.TryGetValue(type, out dataList) || !dataList.TryGetValue(level, out data))
		{
			// The report carries only the type, not the level, even when the type exists and only
			// the level is missing.
			NoData(MethodBase.GetCurrentMethod().Name, type);
		}
		return data;
	}

	public DesignResourceType GetResourceType(int index) { return Find(_dicDesignResourceType, index, "GetResourceType"); }
	public DesignRelicType GetRelicType(int index) { return Find(_dicDesignRelicType, index, "GetRelicType"); }
	#endregion

	#region 마을 / 시설
	public DesignTown GetTown(int index) { return Find(_dicDesignTown, index, "GetTown"); }

	/// <summary>
	/// Pub row of a town level; the highest level not above it.
	/// </summary>
	public DesignPub GetPubByLevel(int level)
	{
		DesignPub result = null;
		foreach (DesignPub data in _dicDesignPub.Values)
		{
			// Keeps the row with the highest level not above the asked level. With pub levels 1, 5
			// and 10, level 7 gives the level-5 row; a level below 1 gives null.
			if (data._level <= level && (result == null || data._level > result._level)) { result = data; }
		}
		return result;
	}

	public DesignFacility GetFacility(int index) { return Find(_dicDesignFacility, index, "GetFacility"); }

	/// <summary>
	/// The pub: the facility of the Special build type.
	/// </summary>
	public DesignFacility GetFacilityPub()
	{
		Dictionary<int, DesignFacility> dataList = null;
		if (_dicDesignFacilityByBuildType.TryGetValue(DesignFacility.BuildType.Special, out dataList))
		{
			// Returns the first row enumerated in the Special group, so if that group holds more
			// than one facility, the others are never returned.
			foreach (DesignFacility data in dataList.Values) { return data; }
		}
		return null;
	}

	public Dictionary<int, DesignFacility> GetFacilityList()
	{
		// The stored dictionary itself is returned, not a copy.
		return _dicDesignFacility;
	}

	/// <summary>
	/// Facilities of one build type (the shop tab), in table order.
	/// </summary>
	public List<DesignFacility> GetFacilityList(DesignFacility.BuildType buildType)
	{
		Dictionary<int, DesignFacility> dataList = null;
		if (!_dicDesignFacilityByBuildType.TryGetValue(buildType, out dataList))
		{
			return new List<DesignFacility>();
		}
		// The copy keeps the group's enumeration order and can be changed freely by the caller.
		return new List<DesignFacility>(dataList.Values);
	}

	public Dictionary<int, DesignFacility> GetFacilityListByGrade(int grade) { return FindList(_dicDesignFacilityByGrade, grade); }
	public Dictionary<int, DesignFacility> GetFacilityFromItemIdToFacilityList(int itemId) { return FindList(_dicDesignFacilityFromItemIdToFacilityList, itemId); }

	public DesignFacilityLevel GetFacilityLevel(int facilityId, int level)
	{
		// A linear scan over every level row, matching both facility id and level; the first match
		// is taken.
		DesignFacilityLevel data = _dicDesignFacilityLevel.Find(row => row._facilityID == facilityId && row._level == level);
		if (data == null)
		{
			// Only the facility id is reported, not the missing level.
			NoData(MethodBase.GetCurrentMethod().Name, facilityId);
		}
		return data;
	}

	public int GetFacilityMaxLevel(int facilityId)
	{
		int max = 0;
		// A miss leaves max at 0, because TryGetValue writes default(int), so an unknown facility
		// reads as maximum level 0 with no report.
		_dicDesignFacilityLevelForMaxLevel.TryGetValue(facilityId, out max);
		return max;
	}

	/// <summary>
	/// State of a facility by its supply against demand in percent (100 when nothing is asked).
	/// </summary>
	public DesignFacilityState GetFacilityState(int demand, int supply)
	{
		// A demand of 40 with a supply of 30 gives 75.0. A demand of zero or below counts as fully
		// met (100) and avoids dividing by zero.
		double percent = demand > 0 ? supply * 100.0 / demand : 100.0;
		DesignFacilityState last = null;
		foreach (DesignFacilityState data in _dicDesignFacilityState.Values)
		{
			// The range is half-open, min inclusive and max exclusive, so a value on a boundary
			// belongs to the upper row.
			if (data._minPercentage <= percent && percent < data._maxPercentage) { return data; }
			last = data;
		}
		// With no matching range this returns the last row enumerated, not the one with the
		// highest bound; an empty table gives null.
		return last;
	}

	public DesignProduction GetProduction(int index) { return Find(_dicDesignProduction, index, "GetProduction"); }

	/// <summary>
	/// Productions of a type that open at the level.
	/// </summary>
	public List<DesignProduction> GetProduction(int productionType, short level)
	{
		// GetProductionByType never returns null, so FindAll is always safe here; the result is a
		// new list.
		return GetProductionByType(productionType).FindAll(data => data._level == level);
	}

	public List<DesignProduction> GetProductionByType(int type)
	{
		List<DesignProduction> dataList = null;
		if (!_dicDesignProductionByType.TryGetValue(type, out dataList))
		{
			// On a hit the cached list itself is returned, so the caller shares it; on a miss a
			// throwaway empty list is returned.
			dataList = new List<DesignProduction>();
		}
		return dataList;
	}

	public Dictionary<int, DesignFacility> GetProductionFromItemIdToFacilityList(int itemId) { return FindList(_dicDesignProductionFromItemIdToFacilityList, itemId); }

	public DesignAdventurer GetAdventurer(int index) { return Find(_dicDesignAdventurer, index, "GetAdventurer"); }

	public List<DesignAdventurer> GetAdventurerEachFacility(int facilityId)
	{
		List<DesignAdventurer> dataList = null;
		if (!_dicDesignAdventurerEachFacility.TryGetValue(facilityId, out dataList))
		{
			// Same sharing rule as GetProductionByType: the cached list on a hit, a new unstored
			// list on a miss.
			dataList = new List<DesignAdventurer>();
		}
		return dataList;
	}

	public DesignIndustry getIndustry(int index) { return Find(_dicDesignIndustry, index, "getIndustry"); }
	public DesignIndustryPromotion getIndustryPromotion(int type) { return Find(_dicDesignIndustryPromotion, type, "getIndustryPromotion"); }
	public DesignGeneralStore getDesignGeneralStore(int index) { return Find(_dicDesignGeneralStore, index, "getDesignGeneralStore"); }
	#endregion

	#region 속성
	public DesignAttribute GetAttribute(int index) { return Find(_dicDesignAttribute, index, "GetAttribute"); }

	public List<DesignAttribute> GetAttributeList()
	{
		// A new list each call, so callers may sort or change it freely.
		return new List<DesignAttribute>(_dicDesignAttribute.Values);
	}

	/// <summary>
	/// Attribute stat row of a stat group for one attribute.
	/// </summary>
	public DesignAttributeStat GetAttributeStat(int attributeType, int group)
	{
		List<DesignAttributeStat> dataList = null;
		// The outer key is the stat group; the attribute is then found by a linear scan of that
		// group's rows.
		if (_dicDesignAttributeStat.TryGetValue(group, out dataList))
		{
			DesignAttributeStat data = dataList.Find(row => row._attributeType == attributeType);
			if (data != null) { return data; }
		}
		// One report covers both misses, an unknown group and a group without the attribute, and
		// only the group is named.
		NoData(MethodBase.GetCurrentMethod().Name, group);
		return null;
	}
	#endregion

	#region 스킬 / 전투
	public DesignSkill GetSkill(int index, int level)
	{
		Dictionary<byte, DesignSkill> dataList = null;
		DesignSkill data = null;
		// The inner map is keyed by byte, so the level is cast before the lookup.
		if (!_dicDesignSkill.TryGetValue(index, out dataList) || !dataList.TryGetValue((byte)level, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, index);
		}
		return data;
	}

	public DesignSkill GetLevel1Skill(int index)
	{
		// Level 1 is the row that facility texts read through
		// GetEquipAbilityLanguage(DesignFacility).
		return GetSkill(index, 1);
	}

	public DesignSkillEffect getSkillEffect(int id) { return Find(_dicDesignSkillEffect, id, "getSkillEffect"); }

	public Dictionary<int, DesignSkillEffect> getSkillEffectList()
	{
		// The live dictionary is returned, so callers share it.
		return _dicDesignSkillEffect;
	}

	public DesignFightFunction GetDesignFightFunction(int index) { return Find(_dicDesignFightFunction, index, "GetDesignFightFunction"); }

	public DesignFightType GetFightType(byte id)
	{
		DesignFightType data = null;
		if (!_designFightType.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
	}

	/// <summary>
	/// Seed of a battle slot (0-9) in seed row index; 0 when the row is missing.
	/// </summary>
	public int GetFightRandomSeed(int index, byte slot)
	{
		DesignFightRandomSeed data = null;
		if (!_dicDesignFightRandomSeed.TryGetValue(index, out data))
		{
			// A missing row gives 0 with no NoData report, which differs from most getters here.
			return 0;
		}
		// The ten character columns map to slots 0-9 in order: slot 0 reads _character1 and slot 9
		// reads _character10.
		int[] seeds = { data._character1, data._character2, data._character3, data._character4, data._character5, data._character6, data._character7, data._character8, data._character9, data._character10 };
		// slot is a byte, so it is never negative; any slot from 10 up gives 0.
		return slot < seeds.Length ? seeds[slot] : 0;
	}

	public int GetFightRandomSeedTotalCount()
	{
		return _dicDesignFightRandomSeed.Count;
	}

	public DesignMatchAi GetMatchAi(int id) { return Find(_dicDesignMatchAi, id, "GetMatchAi"); }

	/// <summary>
	/// Bonus skill for a floor failed failCount times: the row of the highest count reached.
	/// </summary>
	public int GetDimensionAdvantageSkill(int failCount)
	{
		DesignDimensionAdvantage result = null;
		foreach (DesignDimensionAdvantage data in _dicDesignDimensionAdvantage.Values)
		{
			// Keeps the row with the highest count not above failCount. With rows at counts 3, 5
			// and 10, a failCount of 7 picks the count-5 row's skill.
			if (data._count <= failCount && (result == null || data._count > result._count)) { result = data; }
		}
		// Fewer failures than the lowest count, or an empty table, gives skill id 0.
		return result == null ? 0 : result._skillID;
	}
	#endregion

	#region 능력 설명
	/// <summary>
	/// Language id of a skill function type's line: ABILITY_LANGUAGE_BASE + type.
	/// </summary>
	private const int ABILITY_LANGUAGE_BASE = 70000;

	/// <summary>
	/// One line per function: the type's text with the value (and condition), e.g. "HP +{0}".
	/// Conditions listed in hideConditions are left out of the text.
	/// </summary>
	public string GetEquipAbilityLanguage(List<DesignSkillFunction> functionList, List<int> hideConditions)
	{
		List<string> lines = new List<string>();
		foreach (DesignSkillFunction function in functionList)
		{
			// A hidden condition becomes an empty string, so a {1} placeholder in the text prints
			// nothing. Otherwise the raw condition value is passed in.
			object condition = hideConditions.Contains(function._condition) ? string.Empty : function._condition;
			// The text fetched by String for the type serves as a format string: {0} takes
			// getValue() and {1} takes the condition. An empty function list gives an empty
			// result.
			lines.Add(string.Format(String(ABILITY_LANGUAGE_BASE + function._type), function.getValue(), condition));
		}
		// Lines are joined with a newline and no trailing separator.
		return string.Join("\n", lines.ToArray());
	}

	public string GetEquipAbilityLanguage(DesignSkill skill)
	{
		// A fresh empty hide list, so every condition is shown.
		return GetEquipAbilityLanguage(skill._functionList, new List<int>());
	}

	public string GetEquipAbilityLanguage(DesignItem item)
	{
		return GetEquipAbilityLanguage(item._functionList, new List<int>());
	}

	/// <summary>
	/// Functions of an item with its enchant level's functions; withMagic adds its magic seal.
	/// </summary>
	public string GetEquipAbilityLanguage(Item item, bool withMagic)
	{
		// An unknown design id gives an empty string; no enchant or magic lines are looked up.
		DesignItem design = GetDesignItem(item._designId);
		if (design == null)
		{
			return string.Empty;
		}
		// Copying the design's list keeps the AddRange calls below from growing the shared table
		// row.
		List<DesignSkillFunction> functionList = new List<DesignSkillFunction>(design._functionList);
		// Lines come in a fixed order: base functions, then enchant-level functions, then the
		// magic seal's functions. Each added part is skipped when its getter returns null.
		DesignItemEnchant enchant = GetItemEnchant(item._designId, item._enchantLevel);
		if (enchant != null) { functionList.AddRange(enchant._functionList); }
		if (withMagic)
		{
			DesignItemMagic magic = GetItemMagic(item._magicClientId);
			if (magic != null) { functionList.AddRange(magic._functionList); }
		}
		return GetEquipAbilityLanguage(functionList, new List<int>());
	}

	/// <summary>
	/// Abilities of the items a character wears.
	/// </summary>
	public string GetEquipAbilityLanguage(Character character)
	{
		List<string> lines = new List<string>();
		// Checks the five equipment slots in order and skips empty ones. Each worn item includes
		// its magic seal, since withMagic is true.
		foreach (Item item in new Item[] { character._itemSlot1, character._itemSlot2, character._itemSlot3, character._itemSlot4, character._itemSlot5 })
		{
			if (item != null) { lines.Add(GetEquipAbilityLanguage(item, true)); }
		}
		// Each item's text may itself span several lines, so the result has no marker showing
		// which item a line came from.
		return string.Join("\n", lines.ToArray());
	}

	/// <summary>
	/// The text of the facility's skill.
	/// </summary>
	public string GetEquipAbilityLanguage(DesignFacility facility)
	{
		DesignSkill skill = GetLevel1Skill(facility._skillId);
		// GetSkill reports a missing skill through NoData; this method then returns an empty
		// string.
		return skill == null ? string.Empty : GetEquipAbilityLanguage(skill);
	}

	/// <summary>
	/// Colours the magic seal lines in the magic colour (NGUI colour tag).
	/// </summary>
	public string ToAbilityLanguageColorMagic(string text)
	{
		// Wraps the text as [b469ff]text[-], using the colour constant below.
		return string.Format("[{0}]{1}[-]", COLOR_MAGIC, text);
	}

	private const string COLOR_MAGIC = "b469ff";
	#endregion

	#region 샵
	public DesignShop getShop(int id) { return Find(_dicDesignShop, id, "getShop"); }

	/// <summary>
	/// Shop row of one step in a step group.
	/// </summary>
	public DesignShop getShopForStep(int stepGroup, int step)
	{
		// A linear scan that returns the first row, in enumeration order, with both the step group
		// and the step. A miss gives null with no report.
		foreach (DesignShop data in _dicDesignShop.Values)
		{
			if (data._stepGroup == stepGroup && data._step == step) { return data; }
		}
		return null;
	}

	public Dictionary<int, DesignShop> getShopFromItemIdToShopList(int itemId) { return FindList(_dicDesignShopFromItemIdToShopList, itemId); }

	public bool CheckShopFromItemIdToShopList(int itemId)
	{
		// Only tests the key, so nothing is allocated, unlike the FindList getter above.
		return _dicDesignShopFromItemIdToShopList.ContainsKey(itemId);
	}

	/// <summary>
	/// Shop rows of a category on sale now (UTC+9), sorted by _order.
	/// </summary>
	public List<DesignShop> getShopListCategory(int category)
	{
		// Sale windows are compared against UTC shifted nine hours, so the table's start and end
		// times are taken in that offset.
		DateTime currentTime = DateTime.UtcNow.AddHours(9d);
		List<DesignShop> datas = new List<DesignShop>();
		foreach (DesignShop data in _dicDesignShop.Values)
		{
			// Both window ends are inclusive here, while the fragment and event-cube getters below
			// use strict bounds.
			if (data._category == category && data._startTime <= currentTime && currentTime <= data._endTime) { datas.Add(data); }
		}
		// List.Sort is not stable, so rows with equal _order can come back in any order between
		// calls.
		datas.Sort(delegate(DesignShop x, DesignShop y) { return x._order.CompareTo(y._order); });
		return datas;
	}

	public int getShopListCategoryCount(int category)
	{
		// Builds, filters and sorts the full list just to count it.
		return getShopListCategory(category).Count;
	}

	/// <summary>
	/// IAP row by product id.
	/// </summary>
	public DesignShopIAP getShopIAP(int productId) { return Find(_dicDesignShopIAP, productId, "getShopIAP"); }

	public Dictionary<byte, DesignShopMonthly> GetShopMonthly(int shopId)
	{
		Dictionary<byte, DesignShopMonthly> dataList = null;
		if (!_dicDesignShopMonthly.TryGetValue(shopId, out dataList))
		{
			// On a miss the report is made and null is returned, so callers must check for null,
			// unlike GetShopMonthlyCount.
			NoData(MethodBase.GetCurrentMethod().Name, shopId);
		}
		return dataList;
	}

	/// <summary>
	/// Number of reward days of a monthly package.
	/// </summary>
	public int GetShopMonthlyCount(int shopId)
	{
		Dictionary<byte, DesignShopMonthly> dataList = null;
		// One entry per reward day; an unknown shop gives 0 with no report.
		return _dicDesignShopMonthly.TryGetValue(shopId, out dataList) ? dataList.Count : 0;
	}

	/// <summary>
	/// True when a monthly package started at startTime has run all its days by now.
	/// </summary>
	public bool IsFinishShopMonthly(int shopId, DateTime startTime, DateTime now)
	{
		// Date drops the time of day. A 30-day package bought at 10:30 on day D counts as finished
		// from midnight at the start of D+30. now must use the same clock basis as startTime,
		// since it comes from the caller.
		return startTime.Date.AddDays(GetShopMonthlyCount(shopId)) <= now;
	}

	/// <summary>
	/// True when the shop row sells (or packs, or gives monthly) a gacha item, so it has odds to
	/// show.
	/// </summary>
	public bool isExistGacha(DesignShop shop)
	{
		List<int> itemIds = new List<int>();
		// Monthly packages gather the item ids of every day's rewards, packages gather each packed
		// item's id, and any other row uses _itemType as the item id.
		if (shop._functionType == DesignShop.FunctionType.Montyly)
		{
			Dictionary<byte, DesignShopMonthly> groupList = null;
			if (_dicDesignShopMonthly.TryGetValue(shop._id, out groupList))
			{
				foreach (DesignShopMonthly group in groupList.Values) { itemIds.AddRange(group._rewardList.Keys); }
			}
		}
		else if (shop._packageItem.Count > 0)
		{
			foreach (DesignShop.PackageData package in shop._packageItem) { itemIds.Add(package._id); }
		}
		else
		{
			itemIds.Add(shop._itemType);
		}
		foreach (int itemId in itemIds)
		{
			DesignItem item = null;
			// Ids with no item row are skipped. The first item whose use type is one of the three
			// gacha kinds ends the search with true.
			if (_dicDesignItem.TryGetValue(itemId, out item)
				&& (item._useFunctionType == DesignItem.functionType.gachaCharacter || item._useFunctionType == DesignItem.functionType.gachaMonster || item._useFunctionType == DesignItem.functionType.gachaItem))
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region 랭킹
	public DesignRankingMode getRankingMode(byte rank)
	{
		DesignRankingMode data = null;
		// The key is a byte, so the rank must fit 0-255.
		if (!_dicDesignRankingMode.TryGetValue(rank, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, rank);
		}
		return data;
	}

	public List<DesignRankingMode> getRankingModeList()
	{
		// A copy, in the map's enumeration order.
		return new List<DesignRankingMode>(_dicDesignRankingMode.Values);
	}

	/// <summary>
	/// The highest rank whose accumulated point the points reach (the first rank below all).
	/// </summary>
	public DesignRankingMode getRankByPoint(int point)
	{
		DesignRankingMode result = null;
		foreach (DesignRankingMode data in _dicDesignRankingMode.Values)
		{
			// Keeps the highest threshold not above the points. While the current pick is still
			// above the points, any lower threshold replaces it, so with no reachable threshold
			// the lowest one wins. With thresholds 0, 100 and 300, 150 points give 100 whatever
			// the order, and -5 points give 0. An empty table gives null.
			if (result == null || (data._rankAccumulatePoint <= point && data._rankAccumulatePoint > result._rankAccumulatePoint) || (result._rankAccumulatePoint > point && data._rankAccumulatePoint < result._rankAccumulatePoint))
			{
				result = data;
			}
		}
		return result;
	}

	/// <summary>
	/// The next rank up from the points' rank (the lowest accumulated point above it); none at the top.
	/// </summary>
	public DesignRankingMode getAfterRankByPoint(int point)
	{
		// When the points sit below every threshold, the current rank is the lowest one, so the
		// next rank is the second lowest.
		DesignRankingMode current = getRankByPoint(point);
		DesignRankingMode result = null;
		foreach (DesignRankingMode data in _dicDesignRankingMode.Values)
		{
			// Picks the smallest threshold strictly above the current rank's. With thresholds 0,
			// 100 and 300, 150 points give 300; at 300 or more the result is null, and an empty
			// table also gives null.
			if (current != null && data._rankAccumulatePoint > current._rankAccumulatePoint && (result == null || data._rankAccumulatePoint < result._rankAccumulatePoint))
			{
				result = data;
			}
		}
		return result;
	}

	public List<DesignRankingReward> getRankReward(DesignRankingReward.eType type)
	{
		List<DesignRankingReward> datas = new List<DesignRankingReward>();
		foreach (DesignRankingReward data in _dicDesignRankingReward.Values)
		{
			// The enum is cast to byte because _type is compared as a byte.
			if (data._type == (byte)type) { datas.Add(data); }
		}
		return datas;
	}

	/// <summary>
	/// Reward of a type whose condition the value reaches, the highest one; below them all, the
	/// lowest one (the reward played for).
	/// </summary>
	private DesignRankingReward FindRankReward(DesignRankingReward.eType type, int value)
	{
		DesignRankingReward reached = null;
		DesignRankingReward lowest = null;
		foreach (DesignRankingReward data in getRankReward(type))
		{
			// Keeps the highest condition the value reaches. With conditions 10, 20 and 50, a
			// value of 25 gives the 20 row.
			if (data._rewardCondition <= value && (reached == null || data._rewardCondition > reached._rewardCondition)) { reached = data; }
			// The lowest condition is tracked too, so a value of 5 in the same example gives the
			// 10 row; an empty type gives null.
			if (lowest == null || data._rewardCondition < lowest._rewardCondition) { lowest = data; }
		}
		return reached ?? lowest;
	}

	public DesignRankingReward getWeeklyGradeReward(int rankPoint) { return FindRankReward(DesignRankingReward.eType.weeklyGrade, rankPoint); }
	public DesignRankingReward getDailyGradeReward(int rankPoint) { return FindRankReward(DesignRankingReward.eType.dailyGrade, rankPoint); }
	public DesignRankingReward getWeeklyPlayReward(int playCount) { return FindRankReward(DesignRankingReward.eType.weeklyPlay, playCount); }

	/// <summary>
	/// Rank reward by place in percent of all players: the smallest condition (percent) that the
	/// player's place is within; unranked (rank 0) or beyond them all, the widest one.
	/// </summary>
	public DesignRankingReward getWeeklyRankReward(int rank, int totalCount)
	{
		// Rank 3 of 40 players is 7.5 percent, rounded up to 8. A rank or total below 1 becomes
		// int.MaxValue, so only the widest row can apply.
		int percent = (rank < 1 || totalCount < 1) ? int.MaxValue : (int)Math.Ceiling(rank * 100.0 / totalCount);
		DesignRankingReward within = null;
		DesignRankingReward widest = null;
		foreach (DesignRankingReward data in getRankReward(DesignRankingReward.eType.weeklyRank))
		{
			// Keeps the tightest condition the place still falls within. With conditions 1, 10, 30
			// and 100, 8 percent gives the 10 row.
			if (percent <= data._rewardCondition && (within == null || data._rewardCondition < within._rewardCondition)) { within = data; }
			if (widest == null || data._rewardCondition > widest._rewardCondition) { widest = data; }
		}
		// With no row within reach, the widest condition is returned; with no weekly-rank rows,
		// null.
		return within ?? widest;
	}

	public Dictionary<int, DesignRankingReward> getRankRewardFromItemIdToRankingRewardList(int itemId) { return FindList(_dicDesignRankingRewardFromItemIdToRankingRewardList, itemId); }
	#endregion

	#region 소문
	public DesignRumor getRumor(int id) { return Find(_dicDesignRumor, id, "getRumor"); }

	/// <summary>
	/// Rumors of a type in a rumor schedule, limited to those whose condition targets hold the
	/// world (or that have none).
	/// </summary>
	public List<DesignRumor> getRumor(DesignRumor.eType type, DesignRumorSchedule schedule, DesignWorld world)
	{
		List<DesignRumor> datas = new List<DesignRumor>();
		// A null schedule gives an empty list with no report.
		if (schedule == null)
		{
			return datas;
		}
		// Output follows the schedule's own order. Ids with no rumor row, or with another type,
		// are skipped silently.
		foreach (int rumorId in schedule._rumorList)
		{
			DesignRumor data = null;
			if (!_dicDesignRumor.TryGetValue(rumorId, out data) || data._type != (byte)type)
			{
				continue;
			}
			// A null world turns the filter off, and a rumor with no condition targets fits every
			// world; otherwise the world's _index must be listed.
			if (world == null || data._conditionTargetList.Count == 0 || data._conditionTargetList.Contains(world._index))
			{
				datas.Add(data);
			}
		}
		return datas;
	}

	public DesignRumorSchedule getRumorSchedule(byte id)
	{
		DesignRumorSchedule data = null;
		if (!_dicDesignRumorSchedule.TryGetValue(id, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, id);
		}
		return data;
	}
	#endregion

	#region 국가 / 보스 / 메일
	public DesignNation getNation(int index) { return Find(_dicDesignNation, index, "getNation"); }

	public Dictionary<int, DesignNation> getNationList()
	{
		// The live dictionary is returned, so callers share it.
		return _dicDesignNation;
	}

	public DesignBossMonster getBossMonster(int index) { return Find(_dicDesignBossMonster, index, "getBossMonster"); }
	public Dictionary<int, DesignBossMonster> getBossMonsterFromItemIdToBossList(int itemId) { return FindList(_dicDesignBossMonsterFromItemIdToBossList, itemId); }

	/// <summary>
	/// Fight money row of a try count; past the table, the last row, before it the first.
	/// </summary>
	public DesignBossMonsterFightMoney getBossMonsterFightMoney(int count)
	{
		DesignBossMonsterFightMoney data = null;
		// An exact count match comes first; the first and last rows are fields kept aside for the
		// fallbacks below.
		if (_dicDesignBossMonsterFightMoney.TryGetValue(count, out data))
		{
			return data;
		}
		// Counts past the last row's count keep paying the last row's cost.
		if (_lastDesignBossMonsterFightMoney != null && count > _lastDesignBossMonsterFightMoney._count)
		{
			return _lastDesignBossMonsterFightMoney;
		}
		// Any other miss, including a count below the first row or one between two rows, gives the
		// first row, or null if that field is unset.
		return _firstDesignBossMonsterFightMoney;
	}

	/// <summary>
	/// Bosses of the guild boss schedules still running whose rewards hold the item.
	/// </summary>
	public List<int> getCurrentGuildBossRewardFromItemIdToBossId(int itemId)
	{
		List<int> bossList = new List<int>();
		foreach (DesignGuildBossSchedule schedule in _guildBossSchedule.Values)
		{
			DesignGuildBossReward reward = null;
			// Finished schedules and schedules whose reward id has no row are skipped.
			if (schedule._isFinish || !_guildBossReward.TryGetValue(schedule._guildBossRewardId, out reward))
			{
				continue;
			}
			bool has = reward._guildRewards.ContainsKey(itemId) || reward._rageGainBonuss.ContainsKey(itemId) || reward._battleBonuss.ContainsKey(itemId);
			// Rank rewards are checked from index 1, so slot 0 of _rankRewards is never read; null
			// rank entries are skipped.
			for (int rank = 1; rank < reward._rankRewards.Length; rank++)
			{
				has |= reward._rankRewards[rank] != null && reward._rankRewards[rank].ContainsKey(itemId);
			}
			// A boss shared by several schedules is listed once.
			if (has && !bossList.Contains(schedule._bossId)) { bossList.Add(schedule._bossId); }
		}
		return bossList;
	}

	public DesignMailBox getDesignMailBox(int type) { return Find(_dicDesignMailBox, type, "getDesignMailBox"); }

	public DesignAchievement getAchievement(string identifier)
	{
		DesignAchievement data = null;
		// A miss gives null with no NoData report.
		_dicAchievement.TryGetValue(identifier, out data);
		return data;
	}

	/// <summary>
	/// Achievement of a type at a step (level), or null past its last step.
	/// </summary>
	public DesignAchievement getAchievement(DesignAchievement.eAchievementType type, short step)
	{
		// A linear scan; the first row enumerated with the type and level wins. A step past the
		// last defined one gives null.
		foreach (DesignAchievement data in _dicAchievement.Values)
		{
			if (data._type == type && data._level == step) { return data; }
		}
		return null;
	}
	#endregion

	#region 튜토리얼 / 가이드 / 미션
	public DesignGuide getGuide(int id) { return Find(_dicDesignGuide, id, "getGuide"); }

	public List<DesignTutorial> getTutorialGroupList(int group)
	{
		Dictionary<int, DesignTutorial> dataList = null;
		if (!_dicDesignTutorial.TryGetValue(group, out dataList))
		{
			// An unknown group gives an empty list; a hit gives a copy, so the caller can reorder
			// it.
			return new List<DesignTutorial>();
		}
		return new List<DesignTutorial>(dataList.Values);
	}

	public DesignTutorial getTutorialLastStep(int group)
	{
		DesignTutorial result = null;
		foreach (DesignTutorial data in getTutorialGroupList(group))
		{
			// Picks the highest _step in the group; an empty or unknown group gives null.
			if (result == null || data._step > result._step) { result = data; }
		}
		return result;
	}

	public DesignMissionGroup GetMissionGroup(int id) { return Find(_dicDesignMissionGroup, id, "GetMissionGroup"); }
	public DesignMission GetMission(int id) { return Find(_dicDesignMission, id, "GetMission"); }

	public Dictionary<int, DesignMissionGroup> GetMissionGroupList()
	{
		// The live dictionary is returned, so callers share it.
		return _dicDesignMissionGroup;
	}
	#endregion

	#region 스토리
	public Dictionary<int, DesignScenario> getScenario(int group)
	{
		Dictionary<int, DesignScenario> dataList = null;
		if (!_dicDesignScenario.TryGetValue(group, out dataList))
		{
			// On a miss the report is made and null is returned. A hit returns the stored group
			// itself.
			NoData(MethodBase.GetCurrentMethod().Name, group);
		}
		return dataList;
	}

	public DesignScenario getScenarioLastStep(int group)
	{
		Dictionary<int, DesignScenario> dataList = null;
		DesignScenario result = null;
		// Unlike getScenario, a missing group gives null here with no report.
		if (_dicDesignScenario.TryGetValue(group, out dataList))
		{
			foreach (DesignScenario data in dataList.Values)
			{
				// The highest _step wins, even if steps have gaps.
				if (result == null || data._step > result._step) { result = data; }
			}
		}
		return result;
	}

	private List<int> FindIdList(Dictionary<int, List<int>> map, int id)
	{
		List<int> dataList = null;
		// On a hit the stored list is shared with the caller; on a miss a new empty list is
		// returned and not stored.
		if (!map.TryGetValue(id, out dataList))
		{
			dataList = new List<int>();
		}
		return dataList;
	}

	/// <summary>
	/// Story groups opened in a world (type 0) or in an other world (type 1).
	/// </summary>
	public List<int> getScenarioListFromWorldID(int type, int worldId)
	{
		// Only type 0 selects the world map; every other value, not just 1, reads the other-world
		// map.
		return FindIdList(type == 0 ? _dicDesignScenarioWorld : _dicDesignScenarioOtherWorld, worldId);
	}

	public List<int> getScenarioListFromMonsterID(int monsterId) { return FindIdList(_dicDesignScenarioMonsterFind, monsterId); }
	public List<int> getScenarioListFromDungeonID(int dungeonId) { return FindIdList(_dicDesignScenarioDungeonFind, dungeonId); }
	public List<int> GetScenarioTabGroupList(int group) { return FindIdList(_scenarioGroupList, group); }

	public DesignScenarioTap GetScenarioTab(int group)
	{
		// The first tab, in list order, with the group; null if none.
		return _scenarioTab.Find(data => data._group == group);
	}

	/// <summary>
	/// Fills tabList with the story book's groups under each tab id.
	/// </summary>
	public void GetScenarioTabList(ref Dictionary<int, List<DesignScenarioTap>> tabList)
	{
		// Entries are appended to whatever lists tabList already holds, so calling twice with the
		// same dictionary lists every tab twice. tabList must not be null.
		foreach (DesignScenarioTap data in _scenarioTab)
		{
			List<DesignScenarioTap> dataList = null;
			// Rows are grouped by _id, and each group keeps the list's order.
			if (!tabList.TryGetValue(data._id, out dataList))
			{
				dataList = new List<DesignScenarioTap>();
				tabList.Add(data._id, dataList);
			}
			dataList.Add(data);
		}
	}
	#endregion

	#region 원소
	public DesignEssenceProduction getEssenceProduction(int id) { return Find(_dicDesignEssenceProduction, id, "getEssenceProduction"); }
	public Dictionary<int, DesignEssenceProduction> getEssenceProductionFromItemIdToEssenceProductionList(int itemId) { return FindList(_dicDesignEssenceProductionFromItemIdToEssenceProductionList, itemId); }
	public DesignEssenceProductionType GetDesignEssenceProductionType(int type) { return Find(_designEssenceProductionType, type, "GetDesignEssenceProductionType"); }

	public List<DesignEssenceProductionType> GetDesignEssenceProductionTypeList()
	{
		// A copy, in the map's enumeration order.
		return new List<DesignEssenceProductionType>(_designEssenceProductionType.Values);
	}
	#endregion

	#region 차원 / 조각 / 큐브
	public DesignDimension GetDimension(int id) { return Find(_dicDesignDimension, id, "GetDimension"); }

	/// <summary>
	/// Dimension row of an event's level and stage.
	/// </summary>
	public DesignDimension GetDimension(int eventId, byte level, short stage)
	{
		// A linear scan over every dimension row; the first match wins, and a miss gives null with
		// no report.
		foreach (DesignDimension data in _dicDesignDimension.Values)
		{
			if (data._eventID == eventId && data._level == level && data._stage == stage) { return data; }
		}
		return null;
	}

	/// <summary>
	/// Stages of an event's level, keyed by stage.
	/// </summary>
	public Dictionary<short, DesignDimension> GetDimensionList(int eventId, byte level)
	{
		Dictionary<short, DesignDimension> datas = new Dictionary<short, DesignDimension>();
		foreach (DesignDimension data in _dicDesignDimension.Values)
		{
			// Keyed by stage through the indexer, so a later row with the same stage replaces an
			// earlier one rather than throwing.
			if (data._eventID == eventId && data._level == level) { datas[data._stage] = data; }
		}
		return datas;
	}

	public Dictionary<int, DesignDimension> getDimensionFromItemIdToDimensionList(int itemId) { return FindList(_dicDesignDimensionFromItemIdToDimensionList, itemId); }

	public DesignFragment GetFragment(int id) { return Find(_dicDesignFragment, id, "GetFragment"); }

	public DesignFragment GetFragment(int eventId, short stage)
	{
		Dictionary<short, DesignFragment> dataList = null;
		DesignFragment data = null;
		// The event is looked up first, then the stage. The report names only the event id, even
		// when only the stage is missing.
		if (!_dicDesignFragmentFromEventID.TryGetValue(eventId, out dataList) || !dataList.TryGetValue(stage, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, eventId);
		}
		return data;
	}

	public List<DesignFragment> GetFragmentList(int eventId)
	{
		Dictionary<short, DesignFragment> dataList = null;
		if (!_dicDesignFragmentFromEventID.TryGetValue(eventId, out dataList))
		{
			return new List<DesignFragment>();
		}
		// A copy of the event's stage rows, in the inner map's order.
		return new List<DesignFragment>(dataList.Values);
	}

	/// <summary>
	/// Stages that clearing the stage opens.
	/// </summary>
	public List<short> FindFragmentNextOpenStage(int eventId, short stage)
	{
		Dictionary<short, List<short>> dataList = null;
		List<short> stages = null;
		// On a hit the stored list is shared with the caller; any miss gives a new empty list.
		if (!_dicDesignFragmentOpenList.TryGetValue(eventId, out dataList) || !dataList.TryGetValue(stage, out stages))
		{
			stages = new List<short>();
		}
		return stages;
	}

	/// <summary>
	/// The fragment event if it is running now (UTC+9), else null.
	/// </summary>
	public DesignFragmentEvent GetFragmentEvent(int id)
	{
		// Find already reports a missing id. A row outside its time window gives null without
		// another report.
		DesignFragmentEvent data = Find(_dicDesignFragmentEvent, id, "GetFragmentEvent");
		DateTime currentTime = DateTime.UtcNow.AddHours(9d);
		// Both window ends are exclusive, so the event is closed at exactly its start or end time.
		return (data != null && currentTime > data._startDate && currentTime < data._endDate) ? data : null;
	}

	public List<DesignFragmentEvent> GetFragmentEventList()
	{
		DateTime currentTime = DateTime.UtcNow.AddHours(9d);
		List<DesignFragmentEvent> datas = new List<DesignFragmentEvent>();
		foreach (DesignFragmentEvent data in _dicDesignFragmentEvent.Values)
		{
			// Same strict window and nine-hour offset as GetFragmentEvent.
			if (currentTime > data._startDate && currentTime < data._endDate) { datas.Add(data); }
		}
		return datas;
	}

	public DesignCube GetCube(int id) { return Find(_dicDesignCube, id, "GetCube"); }

	public DesignCube GetCube(DayOfWeek dayOfWeek, short level)
	{
		DesignCube data = null;
		// Builds the whole day's map on every call; a missing level gives null with no report.
		GetCubeList(dayOfWeek).TryGetValue(level, out data);
		return data;
	}

	public Dictionary<short, DesignCube> GetCubeList(DayOfWeek dayOfWeek)
	{
		Dictionary<short, DesignCube> datas = new Dictionary<short, DesignCube>();
		foreach (DesignCube data in _dicDesignCube.Values)
		{
			// Later rows with the same level replace earlier ones through the indexer.
			if (data._dayOfWeek == dayOfWeek) { datas[data._level] = data; }
		}
		return datas;
	}

	public Dictionary<int, DesignCube> getCubeFromItemIdToCubeList(int itemId) { return FindList(_dicDesignCubeFromItemIdToCubeList, itemId); }
	public Dictionary<int, DesignEventCube> getCubeFromItemIdToEventCubeList(int itemId) { return FindList(_dicDesignCubeFromItemIdToEventCubeList, itemId); }
	public DesignEventCube GetEventCube(int id) { return Find(_dicDesignEventCube, id, "GetEventCube"); }

	/// <summary>
	/// Event cube stages running now (UTC+9), keyed by level.
	/// </summary>
	public Dictionary<short, DesignEventCube> GetEventCubeList()
	{
		DateTime currentTime = DateTime.UtcNow.AddHours(9d);
		Dictionary<short, DesignEventCube> datas = new Dictionary<short, DesignEventCube>();
		foreach (DesignEventCube data in _dicDesignEventCube.Values)
		{
			// Strict bounds on both ends. Events with the same level overlapping in time resolve
			// to whichever is enumerated last.
			if (currentTime > data._startDate && currentTime < data._endDate) { datas[data._level] = data; }
		}
		return datas;
	}

	public DesignEventCube GetEventCubeLevel(short level)
	{
		DesignEventCube data = null;
		// Rebuilds the running-event map for a single lookup.
		GetEventCubeList().TryGetValue(level, out data);
		return data;
	}

	public bool CheckEventCube()
	{
		// True when at least one event cube is running right now.
		return GetEventCubeList().Count > 0;
	}
	#endregion

	#region 통합 / 캠프 / 로그인 이벤트
	public DesignUnion GetDesignUnion(int id) { return Find(_dicDesignUnion, id, "GetDesignUnion"); }

	/// <summary>
	/// The union opened by a condition on a target (0 = any target).
	/// </summary>
	public DesignUnion GetDesignUnion(DesignUnion.Condition condition, int conditionTarget = 0)
	{
		foreach (DesignUnion data in _dicDesignUnion.Values)
		{
			// A requested target of 0 matches any row, and a row with target 0 matches any
			// requested target. The first row enumerated that fits the condition is returned, or
			// null.
			if (data._needCondition == condition && (conditionTarget == 0 || data._needConditionTarget == 0 || data._needConditionTarget == conditionTarget)) { return data; }
		}
		return null;
	}
	public DesignUnionLevel GetDesignUnionLevel(int id) { return Find(_dicDesignUnionLevel, id, "GetDesignUnionLevel"); }
	public DesignWorldCamp GetDesignWorldCamp(int id) { return Find(_dicDesignWorldCamp, id, "GetDesignWorldCamp"); }

	public Dictionary<int, DesignWorldCamp> GetDesignWorldCampList()
	{
		return _dicDesignWorldCamp;
	}

	public DesignWorldCampLevel.Level GetDesignWorldCampLevel(int campId, int level)
	{
		DesignWorldCampLevel dataList = null;
		DesignWorldCampLevel.Level data = null;
		// The camp's level rows live in its _levelList. The report names only the camp id, even
		// when only the level is missing.
		if (!_dicDesignWorldCampLevel.TryGetValue(campId, out dataList) || !dataList._levelList.TryGetValue(level, out data))
		{
			NoData(MethodBase.GetCurrentMethod().Name, campId);
		}
		return data;
	}

	public DesignLoginEvent GetLoginEvent(int id) { return Find(_dicDesignLoginEvent, id, "GetLoginEvent"); }
	#endregion

	#region 칭호 / 도감
	public DesignTitle GetTitle(int id) { return Find(_dicDesignTitle, id, "GetTitle"); }

	public Dictionary<int, DesignTitle> GetTitleList()
	{
		// The live dictionary is returned, so callers share it.
		return _dicDesignTitle;
	}

	/// <summary>
	/// Title given for reaching value by this way (mission, union, collection), or 0.
	/// </summary>
	public int CheckTitleCondition(DesignTitle.GetType type, int value)
	{
		List<DesignTitle> dataList = null;
		if (_dicDesignTitleList.TryGetValue(type, out dataList))
		{
			// Needs an exact match: if a title sits at value 10, a value of 10 gives its id and 11
			// gives 0. The first row in the list wins.
			DesignTitle data = dataList.Find(row => row._getValue == value);
			if (data != null) { return data._id; }
		}
		return 0;
	}

	public DesignCollection GetCollection(int id) { return Find(_collection, id, "GetCollection"); }

	public List<DesignCollection> GetCollections()
	{
		// A copy, so the filtered overload below can use FindAll on it without touching the map.
		return new List<DesignCollection>(_collection.Values);
	}

	public List<DesignCollection> GetCollections(int type)
	{
		// Copies the whole table before filtering, so each call allocates two lists.
		return GetCollections().FindAll(data => data._type == type);
	}
	#endregion
}
