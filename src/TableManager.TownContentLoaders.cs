/*
 * Fills the design tables for towns, facilities, production, skills, fights, shops, rumors,
 * ranking, missions, scenarios, events, cubes, camps and titles from XML text assets. Each loader
 * is an iterator that the scene steps through as a coroutine after InitData registers it. A loader
 * first empties the maps it owns, then reads each child of Root into a new row object and stores
 * it under its key; many tables also file the row in lookup maps keyed by item id, group or type.
 * All loaders share _waitFrameCount, so the pause every FRAME_RATE rows counts rows across table
 * boundaries. Some loaders read maps filled by loaders registered earlier, and TableLoadEnd later
 * derives summary values from several of these maps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// More loaders of the design tables that the getters read: each rebuilds its maps from
/// Resources/XML/&lt;table&gt;.xml, one row a child of Root, the attribute named as the field
/// without its underscore. Registered in InitData.
/// </summary>
public partial class TableManager
{
	/// <summary>
	/// Rebuilds the tables of XML/town.
	/// </summary>
	private IEnumerator xmlLoadTown()
	{
		// This is an iterator, so none of the body runs when InitData adds it to the list. Loading
		// the asset, the Clear calls and the first rows all happen on the coroutine's first step,
		// and the rest of the table follows over later frames.
		XmlDocument doc = LoadXMLTableData("XML/", "town");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		// The id map and the by-grade lists are cleared together, so a second load pass keeps no
		// rows from the previous one in either map.
		_dicDesignTown.Clear();
		_dicDesignTownByGrade.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignTown Temp = new DesignTown();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			// The type attribute is cast to byte, so only 0 to 255 arrive as written. A larger
			// number keeps only its low 8 bits unless the build checks arithmetic overflow;
			// _maxFacility is cast the same way to short.
			Temp._type = (byte)UtilXml.GetAttrVal_I(node, "type");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
			Temp._maxFacility = (short)UtilXml.GetAttrVal_I(node, "maxFacility");
			Temp._characterEquipment = UtilXml.GetAttrVal_I(node, "characterEquipment");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._needIndustry = UtilXml.GetAttrVal_I(node, "needIndustry");
			Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._needUpgradePoint = UtilXml.GetAttrVal_I(node, "needUpgradePoint");
			// The needed items come as two attribute strings, one of types and one of values, and
			// ReadPairs fills _needChangeItemList from both.
			ReadPairs(Temp._needChangeItemList, UtilXml.GetAttrVal_S(node, "needChangeItemType"), UtilXml.GetAttrVal_S(node, "needChangeItemValue"));
			// Dictionary.Add throws on a key it already holds. Two town rows with the same index
			// stop this loader at the second one, and the maps keep only the rows read before it.
			_dicDesignTown.Add(Temp._index, Temp);
			// Besides the id map, each town goes into the list for its grade, so all towns of one
			// grade can be read together.
			AddToList(_dicDesignTownByGrade, Temp._grade, Temp);
			// _lastTownId keeps the largest index seen, whatever the row order. Indexes 3, 1, 5
			// leave it at 5.
			_lastTownId = Math.Max(_lastTownId, Temp._index);

			// The counter is a field shared by every loader and reset only here or in InitData. A
			// table that starts while the count is at FRAME_RATE - 1 therefore pauses after its
			// first row, and a short table may not pause at all.
			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				// WaitForEndOfFrame returns control to Unity until the current frame is drawn, and
				// the loop resumes with the next row. This splits a long table across frames so
				// the loading screen keeps drawing.
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/pub.
	/// </summary>
	private IEnumerator xmlLoadPub()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "pub");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		// Pub rows have only the id map; nothing here groups them by level or by gacha group.
		_dicDesignPub.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignPub Temp = new DesignPub();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._level = UtilXml.GetAttrVal_I(node, "level");
			Temp._slot = UtilXml.GetAttrVal_I(node, "slot");
			Temp._resetTime = UtilXml.GetAttrVal_I(node, "resetTime");
			Temp._gachaGroupId = UtilXml.GetAttrVal_I(node, "gachaGroupId");
			// As with every Add in these loaders, a repeated index throws at that row.
			_dicDesignPub.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/facility.
	/// </summary>
	private IEnumerator xmlLoadFacility()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "facility");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		// Four lookup maps are built from the same rows besides the id map. All of them are
		// emptied first so that none still lists facilities from an earlier pass.
		_dicDesignFacility.Clear();
		_dicDesignFacilityByBuildType.Clear();
		_dicDesignFacilityByGrade.Clear();
		_dicDesignFacilityByProductionType.Clear();
		_dicDesignFacilityFromItemIdToFacilityList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignFacility Temp = new DesignFacility();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			Temp._productionType = UtilXml.GetAttrVal_I(node, "productionType");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._getMoney = UtilXml.GetAttrVal_I(node, "getMoney");
			// buildType is cast straight to DesignFacility.BuildType with no range check, so a
			// number the enum does not name is stored unchanged.
			Temp._buildType = (DesignFacility.BuildType)UtilXml.GetAttrVal_I(node, "buildType");
			Temp._order = UtilXml.GetAttrVal_I(node, "order");
			Temp._canMaxBuild = UtilXml.GetAttrVal_I(node, "canMaxBuild");
			Temp._needTownGrade = UtilXml.GetAttrVal_I(node, "needTownGrade");
			Temp._needIndustry = UtilXml.GetAttrVal_I(node, "needIndustry");
			// canDemolish is true only when the attribute reads 1; 0, 2 or any other number gives
			// false. _isBackground, _isSkip and the other flags below follow the same rule.
			Temp._canDemolish = UtilXml.GetAttrVal_I(node, "canDemolish") == 1;
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			Temp._rewardTurn = UtilXml.GetAttrVal_I(node, "rewardTurn");
			Temp._rewardItemType = UtilXml.GetAttrVal_I(node, "rewardItemType");
			Temp._rewardItemValue = UtilXml.GetAttrVal_I(node, "rewardItemValue");
			// Build price and needed adventurers each come as a pair of parallel attribute strings
			// (type and value) that ReadPairs combines into one collection.
			ReadPairs(Temp._buildItemPrice, UtilXml.GetAttrVal_S(node, "buildItemPriceType"), UtilXml.GetAttrVal_S(node, "buildItemPriceValue"));
			ReadPairs(Temp._needAdventurer, UtilXml.GetAttrVal_S(node, "needAdventurerType"), UtilXml.GetAttrVal_S(node, "needAdventurerValue"));
			Temp._limitCount = UtilXml.GetAttrVal_I(node, "limitCount");
			Temp._skillId = UtilXml.GetAttrVal_I(node, "skillId");
			// TableLoadEnd later counts the rows of this map whose _getMoney is above 0 into
			// _cntProfitFacility. A facility with getMoney 0 is stored here but not counted.
			_dicDesignFacility.Add(Temp._index, Temp);
			// Each facility is filed three times: by build type, by the town grade it needs, and
			// by production type, each time keyed again by its own index. xmlLoadProduction reads
			// the production-type map, so facilities must finish loading first.
			AddToMap(_dicDesignFacilityByBuildType, Temp._buildType, Temp._index, Temp);
			AddToMap(_dicDesignFacilityByGrade, Temp._needTownGrade, Temp._index, Temp);
			AddToMap(_dicDesignFacilityByProductionType, Temp._productionType, Temp._index, Temp);
			// Only rows whose reward item type is above 0 join the item-to-facility map, so a row
			// with 0 there is left out of it.
			if (Temp._rewardItemType > 0) { AddToMap(_dicDesignFacilityFromItemIdToFacilityList, Temp._rewardItemType, Temp._index, Temp); }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/facilityLevel.
	/// </summary>
	private IEnumerator xmlLoadFacilityLevel()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "facilityLevel");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		// The level rows and the per-facility highest level are cleared together because the
		// second map is derived entirely from the first.
		_dicDesignFacilityLevel.Clear();
		_dicDesignFacilityLevelForMaxLevel.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignFacilityLevel Temp = new DesignFacilityLevel();
			Temp._facilityID = UtilXml.GetAttrVal_I(node, "facilityID");
			Temp._level = UtilXml.GetAttrVal_I(node, "level");
			ReadList(Temp._supply, UtilXml.GetAttrVal_S(node, "supply"), int.Parse);
			ReadPairs(Temp._needItemList, UtilXml.GetAttrVal_S(node, "needItemType"), UtilXml.GetAttrVal_S(node, "needItemValue"));
			// Add here takes the row alone, with no key, so a repeated facility and level pair
			// does not throw and both rows are kept.
			_dicDesignFacilityLevel.Add(Temp);
			int maxLevel = 0;
			// TryGetValue leaves maxLevel at 0 when the facility has no entry yet, which makes the
			// first row's level the starting maximum.
			_dicDesignFacilityLevelForMaxLevel.TryGetValue(Temp._facilityID, out maxLevel);
			// The entry keeps the highest level seen for the facility. Rows for one facility at
			// levels 1, 3, 2 store 1, then 3, then keep 3.
			_dicDesignFacilityLevelForMaxLevel[Temp._facilityID] = Math.Max(maxLevel, Temp._level);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/facilityState.
	/// </summary>
	private IEnumerator xmlLoadFacilityState()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "facilityState");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignFacilityState.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignFacilityState Temp = new DesignFacilityState();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			// Parsing with NumberStyles.Float and the invariant culture reads "0.5" the same on
			// every device, including locales that use a comma for decimals. Text it cannot parse
			// leaves the field at 0 instead of throwing.
			double.TryParse(UtilXml.GetAttrVal_S(node, "minPercentage"), NumberStyles.Float, CultureInfo.InvariantCulture, out Temp._minPercentage);
			double.TryParse(UtilXml.GetAttrVal_S(node, "maxPercentage"), NumberStyles.Float, CultureInfo.InvariantCulture, out Temp._maxPercentage);
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._stateFolder = UtilXml.GetAttrVal_S(node, "stateFolder");
			Temp._stateAtlas = UtilXml.GetAttrVal_S(node, "stateAtlas");
			Temp._stateImage = UtilXml.GetAttrVal_S(node, "stateImage");
			Temp._stateDescription = UtilXml.GetAttrVal_I(node, "stateDescription");
			// A state row is found only by its index; nothing here files it by percentage range.
			_dicDesignFacilityState.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/production.
	/// </summary>
	private IEnumerator xmlLoadProduction()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "production");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		// The id map, the per-type lists and the item-to-facility map are all rebuilt in this
		// loader, so all three are cleared first.
		_dicDesignProduction.Clear();
		_dicDesignProductionByType.Clear();
		_dicDesignProductionFromItemIdToFacilityList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignProduction Temp = new DesignProduction();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._level = UtilXml.GetAttrVal_I(node, "level");
			Temp._productionType = UtilXml.GetAttrVal_I(node, "productionType");
			Temp._productionItem = UtilXml.GetAttrVal_I(node, "productionItem");
			Temp._productionItemValue = UtilXml.GetAttrVal_I(node, "productionItemValue");
			Temp._needIndustry = UtilXml.GetAttrVal_I(node, "needIndustry");
			Temp._limitCount = UtilXml.GetAttrVal_I(node, "limitCount");
			Temp._fuelPenalty = UtilXml.GetAttrVal_I(node, "fuelPenalty");
			ReadPairs(Temp._needItemList, UtilXml.GetAttrVal_S(node, "needItemType"), UtilXml.GetAttrVal_S(node, "needItemValue"));
			_dicDesignProduction.Add(Temp._index, Temp);
			// Production rows are listed per production type, so every level of one production
			// line can be found from its type.
			AddToList(_dicDesignProductionByType, Temp._productionType, Temp);
			// The item is made in every facility of the production type (facilities load first).
			Dictionary<int, DesignFacility> facilities = null;
			// When no facility has this production type, the item gets no facility here. For
			// example, type 4 shared by facilities 10 and 12 files the produced item under both 10
			// and 12.
			if (_dicDesignFacilityByProductionType.TryGetValue(Temp._productionType, out facilities)) { foreach (DesignFacility facility in facilities.Values) { AddToMap(_dicDesignProductionFromItemIdToFacilityList, Temp._productionItem, facility._index, facility); } }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/adventurer.
	/// </summary>
	private IEnumerator xmlLoadAdventurer()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "adventurer");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignAdventurer.Clear();
		_dicDesignAdventurerEachFacility.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignAdventurer Temp = new DesignAdventurer();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			// The demanded facilities come as parallel type and value strings, combined by
			// ReadPairs.
			ReadPairs(Temp._demandFacilityList, UtilXml.GetAttrVal_S(node, "demandFacilityType"), UtilXml.GetAttrVal_S(node, "demandFacilityValue"));
			_dicDesignAdventurer.Add(Temp._index, Temp);
			// The adventurer is appended once for each facility id it demands. An adventurer
			// demanding three facilities appears in three lists.
			foreach (int facilityId in Temp._demandFacilityList.Keys) { AddToList(_dicDesignAdventurerEachFacility, facilityId, Temp); }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/attribute.
	/// </summary>
	private IEnumerator xmlLoadAttribute()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "attribute");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		// TableLoadEnd later scans the keys of this map and stores the largest one in
		// _lastAttributeIdx.
		_dicDesignAttribute.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignAttribute Temp = new DesignAttribute();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			// winAttribute and loseAttribute are stored as read. Nothing here checks that they
			// name attribute rows that exist.
			Temp._winAttribute = UtilXml.GetAttrVal_I(node, "winAttribute");
			Temp._loseAttribute = UtilXml.GetAttrVal_I(node, "loseAttribute");
			_dicDesignAttribute.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/attributeStat.
	/// </summary>
	private IEnumerator xmlLoadAttributeStat()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "attributeStat");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignAttributeStat.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignAttributeStat Temp = new DesignAttributeStat();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._group = UtilXml.GetAttrVal_I(node, "group");
			Temp._attributeType = UtilXml.GetAttrVal_I(node, "attributeType");
			Temp._attributeAttack = UtilXml.GetAttrVal_I(node, "attributeAttack");
			Temp._attributeDefense = UtilXml.GetAttrVal_I(node, "attributeDefense");
			// Stat rows get no map of their own; they can only be reached through the list of
			// their group.
			AddToList(_dicDesignAttributeStat, Temp._group, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/resourceType.
	/// </summary>
	private IEnumerator xmlLoadResourceType()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "resourceType");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignResourceType.Clear();
		// The type map and the item-to-dungeon map are rebuilt together, so both are cleared
		// before the first row.
		_dicDesignResourceTypeFromItemIdToDungeonList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignResourceType Temp = new DesignResourceType();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			// stat, item, count and seed are parallel comma lists, one entry each.
			List<int> stats = ToList(UtilXml.GetAttrVal_S(node, "stat")), items = ToList(UtilXml.GetAttrVal_S(node, "itemId")), counts = ToList(UtilXml.GetAttrVal_S(node, "itemCount")), seeds = ToList(UtilXml.GetAttrVal_S(node, "seed"));
			// The loop stops at the end of the shortest of the four lists, so entries beyond it
			// are dropped. Lists of 3, 3, 2 and 3 entries give two resources.
			for (int i = 0; i < items.Count && i < stats.Count && i < counts.Count && i < seeds.Count; i++)
			{
				DesignResource entry = new DesignResource();
				entry._stat = stats[i]; entry._itemId = items[i]; entry._itemCount = counts[i]; entry._seed = seeds[i];
				Temp._resourceList.Add(entry);
				Dictionary<int, DesignDungeon> dungeons = null;
				// Each item is linked to every dungeon already filed under this resource type. If
				// that map has no entry for the index, the entry is still kept in _resourceList
				// but no dungeon is linked to the item.
				if (_dicDesignDungeonFromResourceType.TryGetValue(Temp._index, out dungeons)) { foreach (DesignDungeon dungeon in dungeons.Values) { AddToMap(_dicDesignResourceTypeFromItemIdToDungeonList, entry._itemId, dungeon._index, dungeon); } }
			}
			// The row is stored after its items have been filed. A repeated index therefore throws
			// only after those item links were written.
			_dicDesignResourceType.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/relicType.
	/// </summary>
	private IEnumerator xmlLoadRelicType()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "relicType");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignRelicType.Clear();
		// Relic types mirror resource types: a type map plus item-to-dungeon links, both cleared
		// here.
		_dicDesignRelicTypeFromItemIdToDungeonList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignRelicType Temp = new DesignRelicType();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			// stat, item, count and seed are parallel comma lists, one entry each.
			List<int> stats = ToList(UtilXml.GetAttrVal_S(node, "stat")), items = ToList(UtilXml.GetAttrVal_S(node, "itemId")), counts = ToList(UtilXml.GetAttrVal_S(node, "itemCount")), seeds = ToList(UtilXml.GetAttrVal_S(node, "seed"));
			// The same shortest-list rule as for resource types applies: entries past the end of
			// the shortest list are dropped.
			for (int i = 0; i < items.Count && i < stats.Count && i < counts.Count && i < seeds.Count; i++)
			{
				DesignRelic entry = new DesignRelic();
				entry._stat = stats[i]; entry._itemId = items[i]; entry._itemCount = counts[i]; entry._seed = seeds[i];
				Temp._relicList.Add(entry);
				Dictionary<int, DesignDungeon> dungeons = null;
				// Relic items are linked through _dicDesignDungeonFromRelicType. If that map has
				// no entry for this type, no item of the row gets a dungeon.
				if (_dicDesignDungeonFromRelicType.TryGetValue(Temp._index, out dungeons)) { foreach (DesignDungeon dungeon in dungeons.Values) { AddToMap(_dicDesignRelicTypeFromItemIdToDungeonList, entry._itemId, dungeon._index, dungeon); } }
			}
			_dicDesignRelicType.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/skill.
	/// </summary>
	private IEnumerator xmlLoadSkill()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "skill");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignSkill.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignSkill Temp = new DesignSkill();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			// Level is cast to byte. One skill index may have many rows, one for each level.
			Temp._level = (byte)UtilXml.GetAttrVal_I(node, "level");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._backFolder = UtilXml.GetAttrVal_S(node, "backFolder");
			Temp._backAtlas = UtilXml.GetAttrVal_S(node, "backAtlas");
			Temp._backImage = UtilXml.GetAttrVal_S(node, "backImage");
			// attackSpeedOn is true only when the attribute reads 1; resetAttackSpeed below uses
			// the same rule.
			Temp._attackSpeedOn = UtilXml.GetAttrVal_I(node, "attackSpeedOn") == 1;
			Temp._attackCountUp = UtilXml.GetAttrVal_I(node, "attackCountUp");
			Temp._hitCount = UtilXml.GetAttrVal_I(node, "hitCount");
			Temp._fightFunctionDescription = UtilXml.GetAttrVal_I(node, "fightFunctionDescription");
			Temp._actionAnimation = UtilXml.GetAttrVal_S(node, "actionAnimation");
			Temp._hitShaking = (DesignSkill.HitShaking)UtilXml.GetAttrVal_I(node, "hitShaking");
			Temp._resetAttackSpeed = UtilXml.GetAttrVal_I(node, "resetAttackSpeed") == 1;
			// delay and coolTime are parsed with the invariant culture so decimal points read
			// alike on every device. Text that does not parse gives 0.
			float.TryParse(UtilXml.GetAttrVal_S(node, "delay"), NumberStyles.Float, CultureInfo.InvariantCulture, out Temp._delay);
			float.TryParse(UtilXml.GetAttrVal_S(node, "coolTime"), NumberStyles.Float, CultureInfo.InvariantCulture, out Temp._coolTime);
			Temp._activeCount = (short)UtilXml.GetAttrVal_I(node, "activeCount");
			Temp._changeFeature = UtilXml.GetAttrVal_S(node, "changeFeature");
			Temp._changeFeatureAnimation = UtilXml.GetAttrVal_S(node, "changeFeatureAnimation");
			Temp._changeTomb = (DesignSkill.TombType)UtilXml.GetAttrVal_I(node, "changeTomb");
			// ReadFunctionList is handed the whole node, since the function data spans several
			// attributes of the row.
			ReadFunctionList(Temp._functionList, node);
			ReadList(Temp._fightFunctionList, UtilXml.GetAttrVal_S(node, "fightFunction"), int.Parse);
			// Lists of values go through ParseFloat, while lists of ids use int, byte or short
			// parsing to match the field types.
			ReadList(Temp._fightFunctionDescriptionValueList, UtilXml.GetAttrVal_S(node, "fightFunctionDescriptionValue"), ParseFloat);
			ReadList(Temp._battleTypeList, UtilXml.GetAttrVal_S(node, "battleType"), byte.Parse);
			ReadList(Temp._conditionList, UtilXml.GetAttrVal_S(node, "condition"), short.Parse);
			ReadList(Temp._conditionValueList, UtilXml.GetAttrVal_S(node, "conditionValue"), ParseFloat);
			ReadList(Temp._activeConditionList, UtilXml.GetAttrVal_S(node, "activeCondition"), short.Parse);
			ReadList(Temp._activeConditionValueList, UtilXml.GetAttrVal_S(node, "activeConditionValue"), ParseFloat);
			ReadList(Temp._resetTargetList, UtilXml.GetAttrVal_S(node, "resetTarget"), int.Parse);
			ReadList(Temp._needItemTypeList, UtilXml.GetAttrVal_S(node, "needItemType"), int.Parse);
			ReadList(Temp._needItemValueList, UtilXml.GetAttrVal_S(node, "needItemValue"), int.Parse);
			// The map is keyed first by skill index, then by level, so rows that differ only in
			// level are stored side by side.
			AddToMap(_dicDesignSkill, Temp._index, Temp._level, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/skillEffect.
	/// </summary>
	private IEnumerator xmlLoadSkillEffect()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "skillEffect");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignSkillEffect.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignSkillEffect Temp = new DesignSkillEffect();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._effectFolder = UtilXml.GetAttrVal_S(node, "effectFolder");
			Temp._effectName = UtilXml.GetAttrVal_S(node, "effectName");
			// Timing and position are stored as enum values cast from the numbers, with no range
			// check.
			Temp._effectTimming = (DesignSkillEffect.EffectTimming)UtilXml.GetAttrVal_I(node, "effectTimming");
			Temp._position = (DesignSkillEffect.Position)UtilXml.GetAttrVal_I(node, "position");
			Temp._colorEffect = UtilXml.GetAttrVal_I(node, "colorEffect");
			Temp._isScale = UtilXml.GetAttrVal_I(node, "isScale") == 1;
			Temp._soundFolder = UtilXml.GetAttrVal_S(node, "soundFolder");
			Temp._soundName = UtilXml.GetAttrVal_S(node, "soundName");
			// ignoreOtherEffect holds the ids of other effects as integers.
			ReadList(Temp._ignoreOtherEffect, UtilXml.GetAttrVal_S(node, "ignoreOtherEffect"), int.Parse);
			// Effects are keyed by id; fight functions list these ids in their _skillEffectList.
			_dicDesignSkillEffect.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/fightFunction.
	/// </summary>
	private IEnumerator xmlLoadFightFunction()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "fightFunction");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignFightFunction.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignFightFunction Temp = new DesignFightFunction();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			// targetTeam, targetCount and rangeType are cast to byte, so values above 255 do not
			// arrive as written.
			Temp._targetTeam = (byte)UtilXml.GetAttrVal_I(node, "targetTeam");
			Temp._targetCount = (byte)UtilXml.GetAttrVal_I(node, "targetCount");
			Temp._targetArea = UtilXml.GetAttrVal_I(node, "targetArea");
			// Both priority lists are parsed entry by entry as bytes.
			ReadList(Temp._targetPriorityList, UtilXml.GetAttrVal_S(node, "targetPriority"), byte.Parse);
			ReadList(Temp._targetFightTypePriorityList, UtilXml.GetAttrVal_S(node, "targetFightTypePriority"), byte.Parse);
			Temp._isAttackDistance = UtilXml.GetAttrVal_I(node, "isAttackDistance") == 1;
			Temp._range = UtilXml.GetAttrVal_I(node, "range");
			Temp._rangeType = (byte)UtilXml.GetAttrVal_I(node, "rangeType");
			ReadList(Temp._skillEffectList, UtilXml.GetAttrVal_S(node, "skillEffect"), int.Parse);
			ReadList(Temp._valueList, UtilXml.GetAttrVal_S(node, "value"), ParseFloat);
			// isDivide is true only when the attribute reads 1.
			Temp._isDivide = UtilXml.GetAttrVal_I(node, "isDivide") == 1;
			_dicDesignFightFunction.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/fightRandomSeed.
	/// </summary>
	private IEnumerator xmlLoadFightRandomSeed()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "fightRandomSeed");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignFightRandomSeed.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignFightRandomSeed Temp = new DesignFightRandomSeed();
			// The ten character fields are read one by one, from character1 to character10, into
			// separate fields rather than a list.
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._character1 = UtilXml.GetAttrVal_I(node, "character1");
			Temp._character2 = UtilXml.GetAttrVal_I(node, "character2");
			Temp._character3 = UtilXml.GetAttrVal_I(node, "character3");
			Temp._character4 = UtilXml.GetAttrVal_I(node, "character4");
			Temp._character5 = UtilXml.GetAttrVal_I(node, "character5");
			Temp._character6 = UtilXml.GetAttrVal_I(node, "character6");
			Temp._character7 = UtilXml.GetAttrVal_I(node, "character7");
			Temp._character8 = UtilXml.GetAttrVal_I(node, "character8");
			Temp._character9 = UtilXml.GetAttrVal_I(node, "character9");
			Temp._character10 = UtilXml.GetAttrVal_I(node, "character10");
			_dicDesignFightRandomSeed.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/mailBox.
	/// </summary>
	private IEnumerator xmlLoadMailBox()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "mailBox");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMailBox.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMailBox Temp = new DesignMailBox();
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			Temp._addresser = UtilXml.GetAttrVal_I(node, "addresser");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._time = UtilXml.GetAttrVal_I(node, "time");
			// Mail rows are keyed by type, so there is one row for each mail type, and a second
			// row of the same type throws.
			_dicDesignMailBox.Add(Temp._type, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/rumor.
	/// </summary>
	private IEnumerator xmlLoadRumor()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "rumor");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignRumor.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignRumor Temp = new DesignRumor();
			Temp._idx = UtilXml.GetAttrVal_I(node, "idx");
			// type and condition are cast to byte; value, minCount and maxCount stay int.
			Temp._type = (byte)UtilXml.GetAttrVal_I(node, "type");
			Temp._condition = (byte)UtilXml.GetAttrVal_I(node, "condition");
			Temp._value = UtilXml.GetAttrVal_I(node, "value");
			Temp._minCount = UtilXml.GetAttrVal_I(node, "minCount");
			Temp._maxCount = UtilXml.GetAttrVal_I(node, "maxCount");
			Temp._languageId = UtilXml.GetAttrVal_I(node, "languageId");
			// The condition targets and the targets are separate lists, kept as read.
			ReadList(Temp._conditionTargetList, UtilXml.GetAttrVal_S(node, "conditionTarget"), int.Parse);
			ReadList(Temp._targetList, UtilXml.GetAttrVal_S(node, "target"), int.Parse);
			_dicDesignRumor.Add(Temp._idx, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/rumorSchedule.
	/// </summary>
	private IEnumerator xmlLoadRumorSchedule()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "rumorSchedule");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignRumorSchedule.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignRumorSchedule Temp = new DesignRumorSchedule();
			// date is cast to byte and becomes the key, so each date holds one row listing its
			// rumors.
			Temp._date = (byte)UtilXml.GetAttrVal_I(node, "date");
			ReadList(Temp._rumorList, UtilXml.GetAttrVal_S(node, "rumor"), int.Parse);
			_dicDesignRumorSchedule.Add(Temp._date, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/rankingMode.
	/// </summary>
	private IEnumerator xmlLoadRankingMode()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "rankingMode");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignRankingMode.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignRankingMode Temp = new DesignRankingMode();
			// The rank, cast to byte, is the key of this map.
			Temp._rank = (byte)UtilXml.GetAttrVal_I(node, "rank");
			Temp._rankName = UtilXml.GetAttrVal_I(node, "rankName");
			Temp._rankAccumulatePoint = UtilXml.GetAttrVal_I(node, "rankAccumulatePoint");
			Temp._rankResetPoint = UtilXml.GetAttrVal_I(node, "rankResetPoint");
			Temp._rankNoPlayerResetPoint = UtilXml.GetAttrVal_I(node, "rankNoPlayerResetPoint");
			Temp._rankNoPlayGameCount = UtilXml.GetAttrVal_I(node, "rankNoPlayGameCount");
			Temp._matchAiType = UtilXml.GetAttrVal_I(node, "matchAiType");
			Temp._matchingLevel = UtilXml.GetAttrVal_I(node, "matchingLevel");
			Temp._goldPlayPrice = UtilXml.GetAttrVal_I(node, "goldPlayPrice");
			// winValue and loseValue are parsed with the invariant culture; text that does not
			// parse gives 0.
			float.TryParse(UtilXml.GetAttrVal_S(node, "winValue"), NumberStyles.Float, CultureInfo.InvariantCulture, out Temp._winValue);
			float.TryParse(UtilXml.GetAttrVal_S(node, "loseValue"), NumberStyles.Float, CultureInfo.InvariantCulture, out Temp._loseValue);
			_dicDesignRankingMode.Add(Temp._rank, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/rankingReward.
	/// </summary>
	private IEnumerator xmlLoadRankingReward()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "rankingReward");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignRankingReward.Clear();
		// The reward map and the item-to-reward map are rebuilt together and cleared first.
		_dicDesignRankingRewardFromItemIdToRankingRewardList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignRankingReward Temp = new DesignRankingReward();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._type = (byte)UtilXml.GetAttrVal_I(node, "type");
			Temp._rewardType = (byte)UtilXml.GetAttrVal_I(node, "rewardType");
			Temp._rewardCondition = UtilXml.GetAttrVal_I(node, "rewardCondition");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			// Reward items and their values are read as two separate lists and kept in the row as
			// read, without pairing them here.
			ReadList(Temp._rewardItem, UtilXml.GetAttrVal_S(node, "rewardItem"), int.Parse);
			ReadList(Temp._rewardValue, UtilXml.GetAttrVal_S(node, "rewardValue"), int.Parse);
			_dicDesignRankingReward.Add(Temp._index, Temp);
			// Each item id in the reward list files this reward under that item. A reward with
			// items 5 and 9 appears under both.
			foreach (int itemId in Temp._rewardItem) { AddToMap(_dicDesignRankingRewardFromItemIdToRankingRewardList, itemId, Temp._index, Temp); }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/rankingMatching.
	/// </summary>
	private IEnumerator xmlLoadRankingMatching()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "rankingMatching");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignRankingMatching.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignRankingMatching Temp = new DesignRankingMatching();
			Temp._rankId = UtilXml.GetAttrVal_I(node, "rankId");
			Temp._minusValue = UtilXml.GetAttrVal_I(node, "minusValue");
			Temp._plusValue = UtilXml.GetAttrVal_I(node, "plusValue");
			Temp._tempMinusValue = UtilXml.GetAttrVal_I(node, "tempMinusValue");
			Temp._tempPlusValue = UtilXml.GetAttrVal_I(node, "tempPlusValue");
			// A rank may have several matching rows; they are collected in that rank's list.
			AddToList(_dicDesignRankingMatching, Temp._rankId, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/shop.
	/// </summary>
	private IEnumerator xmlLoadShop()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "shop");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignShop.Clear();
		// Shops and the item-to-shop map are rebuilt together, so both are cleared first.
		_dicDesignShopFromItemIdToShopList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignShop Temp = new DesignShop();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._category = UtilXml.GetAttrVal_I(node, "category");
			Temp._order = UtilXml.GetAttrVal_I(node, "order");
			Temp._promotionOrder = UtilXml.GetAttrVal_I(node, "promotionOrder");
			// ReadDate turns the start and end attributes into DateTime values.
			Temp._startTime = ReadDate(node, "startTime");
			Temp._endTime = ReadDate(node, "endTime");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			Temp._longDescription = UtilXml.GetAttrVal_I(node, "longDescription");
			Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._maxHonor = UtilXml.GetAttrVal_I(node, "maxHonor");
			// The limit kind, limit period and function kind are cast to their DesignShop enums
			// with no range check.
			Temp._limitedType = (DesignShop.LimitedType)UtilXml.GetAttrVal_I(node, "limitedType");
			Temp._limitedCount = UtilXml.GetAttrVal_I(node, "limitedCount");
			Temp._limitedTime = (DesignShop.LimitedTimeType)UtilXml.GetAttrVal_I(node, "limitedTime");
			Temp._refundNotice = UtilXml.GetAttrVal_I(node, "refundNotice");
			Temp._sellType = UtilXml.GetAttrVal_I(node, "sellType");
			Temp._price = UtilXml.GetAttrVal_I(node, "price");
			Temp._itemType = UtilXml.GetAttrVal_I(node, "itemType");
			Temp._itemValue = UtilXml.GetAttrVal_I(node, "itemValue");
			Temp._itemBonusValue = UtilXml.GetAttrVal_I(node, "itemBonusValue");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._label = UtilXml.GetAttrVal_S(node, "label");
			Temp._functionType = (DesignShop.FunctionType)UtilXml.GetAttrVal_I(node, "functionType");
			Temp._functionValue = UtilXml.GetAttrVal_I(node, "functionValue");
			Temp._iosProductId = UtilXml.GetAttrVal_I(node, "iosProductId");
			Temp._androidProductId = UtilXml.GetAttrVal_I(node, "androidProductId");
			Temp._oneStoreProductId = UtilXml.GetAttrVal_I(node, "oneStoreProductId");
			// informationType is stored as a flag that is true only when the attribute reads 1.
			Temp._informationType = UtilXml.GetAttrVal_I(node, "informationType") == 1;
			Temp._multiple = UtilXml.GetAttrVal_I(node, "multiple");
			Temp._imageType = UtilXml.GetAttrVal_I(node, "imageType");
			Temp._stepGroup = UtilXml.GetAttrVal_I(node, "stepGroup");
			Temp._step = UtilXml.GetAttrVal_I(node, "step");
			Temp._stepCompleteValue = UtilXml.GetAttrVal_I(node, "stepCompleteValue");
			Temp._mailboxId = UtilXml.GetAttrVal_I(node, "mailboxId");
			// A package lists its items as parallel comma lists of ids and counts.
			List<int> packageIds = ToList(UtilXml.GetAttrVal_S(node, "packageItemType")), packageValues = ToList(UtilXml.GetAttrVal_S(node, "packageItemValue"));
			// Package entries stop at the end of the shorter of the id and count lists.
			for (int i = 0; i < packageIds.Count && i < packageValues.Count; i++)
			{
				DesignShop.PackageData package = new DesignShop.PackageData();
				package._id = packageIds[i];
				package._value = packageValues[i];
				Temp._packageItem.Add(package);
				// Each package item files this shop under that item id, keyed again by shop id.
				AddToMap(_dicDesignShopFromItemIdToShopList, package._id, Temp._id, Temp);
			}
			// The shop is stored after its package items were filed, so a repeated id throws only
			// after those links were written.
			_dicDesignShop.Add(Temp._id, Temp);
			// The main item joins the map only when itemType is above 0. A shop row therefore
			// appears under its main item as well as under every package item.
			if (Temp._itemType > 0) { AddToMap(_dicDesignShopFromItemIdToShopList, Temp._itemType, Temp._id, Temp); }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/shopIAP.
	/// </summary>
	private IEnumerator xmlLoadShopIAP()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "shopIAP");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignShopIAP.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignShopIAP Temp = new DesignShopIAP();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			// The market type is cast to the eMarketType enum.
			Temp._type = (DesignShopIAP.eMarketType)UtilXml.GetAttrVal_I(node, "type");
			Temp._configName = UtilXml.GetAttrVal_S(node, "configName");
			Temp._productValue = UtilXml.GetAttrVal_S(node, "productValue");
			// Prices in each currency are kept as the raw attribute text; nothing here parses
			// them.
			Temp._KRW = UtilXml.GetAttrVal_S(node, "KRW");
			Temp._USD = UtilXml.GetAttrVal_S(node, "USD");
			Temp._JPY = UtilXml.GetAttrVal_S(node, "JPY");
			_dicDesignShopIAP.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/shopMonthly.
	/// </summary>
	private IEnumerator xmlLoadShopMonthly()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "shopMonthly");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignShopMonthly.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignShopMonthly Temp = new DesignShopMonthly();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._shopID = UtilXml.GetAttrVal_I(node, "shopID");
			// rewardDay is cast to byte.
			Temp._rewardDay = (byte)UtilXml.GetAttrVal_I(node, "rewardDay");
			Temp._mailID = UtilXml.GetAttrVal_I(node, "mailID");
			ReadPairs(Temp._rewardList, UtilXml.GetAttrVal_S(node, "rewardType"), UtilXml.GetAttrVal_S(node, "rewardValue"));
			// Monthly rows are keyed by shop id, then by reward day, so one shop holds one row for
			// each day.
			AddToMap(_dicDesignShopMonthly, Temp._shopID, Temp._rewardDay, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/randomboxEvent.
	/// </summary>
	private IEnumerator xmlLoadRandomboxEvent()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "randomboxEvent");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_randomboxEventList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignRandomboxEvent Temp = new DesignRandomboxEvent();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			// ReadDate converts saleDate to a DateTime.
			Temp._saleDate = ReadDate(node, "saleDate");
			Temp._coolTime = UtilXml.GetAttrVal_I(node, "coolTime");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._rewardCount = UtilXml.GetAttrVal_I(node, "rewardCount");
			Temp._openMoonstone = UtilXml.GetAttrVal_I(node, "openMoonstone");
			ReadPairs(Temp._needItemList, UtilXml.GetAttrVal_S(node, "needItemType"), UtilXml.GetAttrVal_S(node, "needItemValue"));
			List<int> randomIds = ToList(UtilXml.GetAttrVal_S(node, "randomItemType")), randomCounts = ToList(UtilXml.GetAttrVal_S(node, "randomItemValue")), randomSeeds = ToList(UtilXml.GetAttrVal_S(node, "randomItemSeed"));
			// Random items stop at the end of the shortest of the id, count and seed lists.
			for (int i = 0; i < randomIds.Count && i < randomCounts.Count && i < randomSeeds.Count; i++)
			{
				DesignRandomboxEvent.RandomItem item = new DesignRandomboxEvent.RandomItem();
				item._itemId = randomIds[i];
				item._itemCount = randomCounts[i];
				item._seed = randomSeeds[i];
				Temp._randomItemList.Add(item);
			}
			// Events are keyed by id, so a repeated id throws.
			_randomboxEventList.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/nation.
	/// </summary>
	private IEnumerator xmlLoadNation()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "nation");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignNation.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignNation Temp = new DesignNation();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			// Nations are keyed by index and carry only a name id and image fields.
			_dicDesignNation.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/bossMonster.
	/// </summary>
	private IEnumerator xmlLoadBossMonster()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "bossMonster");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignBossMonster.Clear();
		// The boss map and the item-to-boss map are rebuilt together, so both are cleared first.
		_dicDesignBossMonsterFromItemIdToBossList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignBossMonster Temp = new DesignBossMonster();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._level = UtilXml.GetAttrVal_I(node, "level");
			Temp._getMedal1 = UtilXml.GetAttrVal_I(node, "getMedal1");
			Temp._getMedal2 = UtilXml.GetAttrVal_I(node, "getMedal2");
			Temp._getMedal3 = UtilXml.GetAttrVal_I(node, "getMedal3");
			Temp._getMedal = UtilXml.GetAttrVal_I(node, "getMedal");
			Temp._rewardItemCount1 = UtilXml.GetAttrVal_I(node, "rewardItemCount1");
			Temp._rewardItemCount2 = UtilXml.GetAttrVal_I(node, "rewardItemCount2");
			Temp._rewardItemCount3 = UtilXml.GetAttrVal_I(node, "rewardItemCount3");
			Temp._rewardItemCount = UtilXml.GetAttrVal_I(node, "rewardItemCount");
			List<int> rewardIds = ToList(UtilXml.GetAttrVal_S(node, "rewardItemType")), rewardCounts = ToList(UtilXml.GetAttrVal_S(node, "rewardItemValue")), rewardSeeds = ToList(UtilXml.GetAttrVal_S(node, "rewardItemSeed"));
			// Rewards stop at the end of the shortest of the three lists.
			for (int i = 0; i < rewardIds.Count && i < rewardCounts.Count && i < rewardSeeds.Count; i++)
			{
				DesignBossReward reward = new DesignBossReward();
				reward._id = rewardIds[i];
				reward._count = rewardCounts[i];
				reward._seed = rewardSeeds[i];
				// The row's reward map is keyed by item id and assigned through the indexer. The
				// same id twice in one row keeps the later count and seed and does not throw.
				Temp._rewardItemList[reward._id] = reward;
				// Each reward item files the boss under that item, keyed again by boss index.
				AddToMap(_dicDesignBossMonsterFromItemIdToBossList, reward._id, Temp._index, Temp);
			}
			_dicDesignBossMonster.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/bossMonsterFightMoney.
	/// </summary>
	private IEnumerator xmlLoadBossMonsterFightMoney()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "bossMonsterFightMoney");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignBossMonsterFightMoney.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignBossMonsterFightMoney Temp = new DesignBossMonsterFightMoney();
			Temp._count = UtilXml.GetAttrVal_I(node, "count");
			Temp._multiply = UtilXml.GetAttrVal_I(node, "multiply");
			// Rows are keyed by count. TableLoadEnd picks the rows with the smallest and the
			// largest count as first and last: counts 1, 5, 3 give first 1 and last 5.
			_dicDesignBossMonsterFightMoney.Add(Temp._count, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/generalStore.
	/// </summary>
	private IEnumerator xmlLoadGeneralStore()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "generalStore");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignGeneralStore.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignGeneralStore Temp = new DesignGeneralStore();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			// honor is cast to short.
			Temp._honor = (short)UtilXml.GetAttrVal_I(node, "honor");
			Temp._seed = UtilXml.GetAttrVal_I(node, "seed");
			Temp._itemType = UtilXml.GetAttrVal_I(node, "itemType");
			Temp._itemValue = UtilXml.GetAttrVal_I(node, "itemValue");
			Temp._needItemType = UtilXml.GetAttrVal_I(node, "needItemType");
			Temp._needItemValue = UtilXml.GetAttrVal_I(node, "needItemValue");
			// Store rows are keyed by index, one item and one price each.
			_dicDesignGeneralStore.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/industry.
	/// </summary>
	private IEnumerator xmlLoadIndustry()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "industry");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignIndustry.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignIndustry Temp = new DesignIndustry();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._backFolder = UtilXml.GetAttrVal_S(node, "backFolder");
			Temp._backAtlas = UtilXml.GetAttrVal_S(node, "backAtlas");
			Temp._backImage = UtilXml.GetAttrVal_S(node, "backImage");
			Temp._needIndustryPoint = UtilXml.GetAttrVal_I(node, "needIndustryPoint");
			Temp._maxLevel = UtilXml.GetAttrVal_I(node, "maxLevel");
			Temp._promotionType = UtilXml.GetAttrVal_I(node, "promotionType");
			Temp._formatType = UtilXml.GetAttrVal_I(node, "formatType");
			// The function kind is cast to the DesignIndustry.FunctionType enum.
			Temp._functionType = (DesignIndustry.FunctionType)UtilXml.GetAttrVal_I(node, "functionType");
			Temp._functionValue = UtilXml.GetAttrVal_I(node, "functionValue");
			Temp._functionPlus = UtilXml.GetAttrVal_I(node, "functionPlus");
			Temp._desc = UtilXml.GetAttrVal_I(node, "desc");
			Temp._levelDesc = UtilXml.GetAttrVal_I(node, "levelDesc");
			// The industries that this one opens, and its function conditions, are int lists.
			ReadList(Temp._openIndustryList, UtilXml.GetAttrVal_S(node, "openIndustry"), int.Parse);
			ReadList(Temp._functionCondition, UtilXml.GetAttrVal_S(node, "functionCondition"), int.Parse);
			_dicDesignIndustry.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/industryPromotion.
	/// </summary>
	private IEnumerator xmlLoadIndustryPromotion()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "industryPromotion");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignIndustryPromotion.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignIndustryPromotion Temp = new DesignIndustryPromotion();
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			// One row a promotion level: the items (type/value lists) needed to reach level.
			DesignIndustryPromotion promotion = null;
			// The first row of a type becomes the stored object; later rows of that type only add
			// their level to it, and their own Temp is thrown away.
			if (!_dicDesignIndustryPromotion.TryGetValue(Temp._type, out promotion)) { promotion = Temp; _dicDesignIndustryPromotion.Add(Temp._type, Temp); }
			// Each row gets a new dictionary, so different levels never share one map of needed
			// items.
			Dictionary<int, int> needItems = new Dictionary<int, int>();
			ReadPairs(needItems, UtilXml.GetAttrVal_S(node, "needItemType"), UtilXml.GetAttrVal_S(node, "needItemValue"));
			// Entries are keyed by level through the indexer, so a repeated level replaces the
			// earlier row's items.
			promotion._promotionItemList[UtilXml.GetAttrVal_I(node, "level")] = needItems;

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/tutorial.
	/// </summary>
	private IEnumerator xmlLoadTutorial()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "tutorial");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignTutorial.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignTutorial Temp = new DesignTutorial();
			Temp._group = UtilXml.GetAttrVal_I(node, "group");
			Temp._step = UtilXml.GetAttrVal_I(node, "step");
			Temp._descLocation = (DesignTutorial.DescLocation)UtilXml.GetAttrVal_I(node, "descLocation");
			Temp._languageID = UtilXml.GetAttrVal_I(node, "languageID");
			Temp._characterPosition = (DesignTutorial.CharacterPosition)UtilXml.GetAttrVal_I(node, "characterPosition");
			// characterScale is parsed with the invariant culture; text that does not parse gives
			// 0.
			float.TryParse(UtilXml.GetAttrVal_S(node, "characterScale"), NumberStyles.Float, CultureInfo.InvariantCulture, out Temp._characterScale);
			Temp._spineFolder = UtilXml.GetAttrVal_S(node, "spineFolder");
			Temp._spineData = UtilXml.GetAttrVal_S(node, "spineData");
			Temp._spineAnimation = UtilXml.GetAttrVal_S(node, "spineAnimation");
			Temp._characterImage = UtilXml.GetAttrVal_S(node, "characterImage");
			Temp._animation = UtilXml.GetAttrVal_S(node, "animation");
			Temp._characterSkin = UtilXml.GetAttrVal_S(node, "characterSkin");
			Temp._prefab = UtilXml.GetAttrVal_S(node, "prefab");
			Temp._isBackground = UtilXml.GetAttrVal_I(node, "isBackground") == 1;
			Temp._isTouchScreen = UtilXml.GetAttrVal_I(node, "isTouchScreen") == 1;
			Temp._isSkip = UtilXml.GetAttrVal_I(node, "isSkip") == 1;
			Temp._rewardID = UtilXml.GetAttrVal_I(node, "rewardID");
			Temp._rewardValue = UtilXml.GetAttrVal_I(node, "rewardValue");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._tabOrder = UtilXml.GetAttrVal_I(node, "tabOrder");
			Temp._tabName = UtilXml.GetAttrVal_I(node, "tabName");
			Temp._webviewLink = UtilXml.GetAttrVal_S(node, "webviewLink");
			// Tutorial rows are keyed by group, then by step, so one group holds all of its steps.
			AddToMap(_dicDesignTutorial, Temp._group, Temp._step, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/guide.
	/// </summary>
	private IEnumerator xmlLoadGuide()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "guide");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignGuide.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignGuide Temp = new DesignGuide();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			// The guide type is cast to the DesignGuide.GuideType enum.
			Temp._type = (DesignGuide.GuideType)UtilXml.GetAttrVal_I(node, "type");
			Temp._title = UtilXml.GetAttrVal_I(node, "title");
			Temp._msg = UtilXml.GetAttrVal_I(node, "msg");
			Temp._popup = UtilXml.GetAttrVal_S(node, "popup");
			Temp._rewardType = UtilXml.GetAttrVal_I(node, "rewardType");
			Temp._rewardCount = UtilXml.GetAttrVal_I(node, "rewardCount");
			_dicDesignGuide.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/missionGroup.
	/// </summary>
	private IEnumerator xmlLoadMissionGroup()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "missionGroup");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMissionGroup.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMissionGroup Temp = new DesignMissionGroup();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._type = (DesignMissionGroup.MissionType)UtilXml.GetAttrVal_I(node, "type");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			// isDailyMission and isDateShow are true only when the attribute reads 1.
			Temp._isDailyMission = UtilXml.GetAttrVal_I(node, "isDailyMission") == 1;
			Temp._startTime = ReadDate(node, "startTime");
			Temp._endTime = ReadDate(node, "endTime");
			Temp._isDateShow = UtilXml.GetAttrVal_I(node, "isDateShow") == 1;
			Temp._title = UtilXml.GetAttrVal_I(node, "title");
			Temp._desc = UtilXml.GetAttrVal_I(node, "desc");
			Temp._rewardID = UtilXml.GetAttrVal_I(node, "rewardID");
			Temp._rewardValue = UtilXml.GetAttrVal_I(node, "rewardValue");
			Temp._buttonFolder = UtilXml.GetAttrVal_S(node, "buttonFolder");
			Temp._buttonAtlas = UtilXml.GetAttrVal_S(node, "buttonAtlas");
			Temp._buttonImage = UtilXml.GetAttrVal_S(node, "buttonImage");
			Temp._needMissionComplete = UtilXml.GetAttrVal_I(node, "needMissionComplete");
			// lastStep is read from the row here, and xmlLoadMission may raise it later.
			Temp._lastStep = UtilXml.GetAttrVal_I(node, "lastStep");
			// Groups must be stored before missions load, because xmlLoadMission looks each
			// mission's group up in this map.
			_dicDesignMissionGroup.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/mission.
	/// </summary>
	private IEnumerator xmlLoadMission()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "mission");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMission.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMission Temp = new DesignMission();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._missionGroupID = UtilXml.GetAttrVal_I(node, "missionGroupID");
			Temp._step = UtilXml.GetAttrVal_I(node, "step");
			Temp._desc = UtilXml.GetAttrVal_I(node, "desc");
			// The mission condition and the link kind are cast to DesignMission enums; linkValue
			// stays text.
			Temp._missionCondition = (DesignMission.Condition)UtilXml.GetAttrVal_I(node, "missionCondition");
			Temp._missionValue = UtilXml.GetAttrVal_I(node, "missionValue");
			Temp._rewardID = UtilXml.GetAttrVal_I(node, "rewardID");
			Temp._rewardValue = UtilXml.GetAttrVal_I(node, "rewardValue");
			Temp._linkType = (DesignMission.LinkType)UtilXml.GetAttrVal_I(node, "linkType");
			Temp._linkValue = UtilXml.GetAttrVal_S(node, "linkValue");
			// A mission goes into the id map even when its group is missing, so it can still be
			// found by id.
			_dicDesignMission.Add(Temp._id, Temp);
			// Missions join their group (groups load first) by id and by step.
			DesignMissionGroup group = null;
			// A mission whose group id is not in the group map is not linked to any group.
			if (_dicDesignMissionGroup.TryGetValue(Temp._missionGroupID, out group))
			{
				// Linking through the indexer means the same mission id linked twice replaces the
				// entry instead of throwing.
				group._designMissionList[Temp._id] = Temp;
				AddToList(group._designStepMissionList, Temp._step, Temp);
				// The group's last step ends as the larger of the file value and the highest
				// mission step. File 3 with missions up to step 5 gives 5; file 6 with missions up
				// to step 4 keeps 6.
				group._lastStep = Math.Max(group._lastStep, Temp._step);
			}

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/scenario.
	/// </summary>
	private IEnumerator xmlLoadScenario()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "scenario");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		// Six maps are filled from these rows, and all are emptied first so none lists groups from
		// an earlier pass.
		_dicDesignScenario.Clear();
		_dicDesignScenarioWorld.Clear();
		_dicDesignScenarioOtherWorld.Clear();
		_dicDesignScenarioMonsterFind.Clear();
		_dicDesignScenarioDungeonFind.Clear();
		_scenarioGroupList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignScenario Temp = new DesignScenario();
			Temp._group = UtilXml.GetAttrVal_I(node, "group");
			Temp._tabGroupID = UtilXml.GetAttrVal_I(node, "tabGroupID");
			Temp._tabGroupOrder = UtilXml.GetAttrVal_I(node, "tabGroupOrder");
			Temp._tabName = UtilXml.GetAttrVal_I(node, "tabName");
			Temp._type = (DesignScenario.Type)UtilXml.GetAttrVal_I(node, "type");
			Temp._worldNumber = UtilXml.GetAttrVal_I(node, "worldNumber");
			Temp._intimacyValue = UtilXml.GetAttrVal_I(node, "intimacyValue");
			Temp._step = UtilXml.GetAttrVal_I(node, "step");
			Temp._descLocation = (DesignScenario.DescLocation)UtilXml.GetAttrVal_I(node, "descLocation");
			Temp._languageID = UtilXml.GetAttrVal_I(node, "languageID");
			Temp._characterPosition = (DesignScenario.CharacterPosition)UtilXml.GetAttrVal_I(node, "characterPosition");
			float.TryParse(UtilXml.GetAttrVal_S(node, "characterScale"), NumberStyles.Float, CultureInfo.InvariantCulture, out Temp._characterScale);
			Temp._spineFolder = UtilXml.GetAttrVal_S(node, "spineFolder");
			Temp._spineData = UtilXml.GetAttrVal_S(node, "spineData");
			Temp._spineAnimation = UtilXml.GetAttrVal_S(node, "spineAnimation");
			Temp._characterImage = UtilXml.GetAttrVal_S(node, "characterImage");
			Temp._animation = UtilXml.GetAttrVal_S(node, "animation");
			Temp._characterSkin = UtilXml.GetAttrVal_S(node, "characterSkin");
			Temp._prefab = UtilXml.GetAttrVal_S(node, "prefab");
			Temp._isBackground = UtilXml.GetAttrVal_I(node, "isBackground") == 1;
			Temp._isTouchScreen = UtilXml.GetAttrVal_I(node, "isTouchScreen") == 1;
			Temp._isSkip = UtilXml.GetAttrVal_I(node, "isSkip") == 1;
			Temp._rewardID = UtilXml.GetAttrVal_I(node, "rewardID");
			Temp._rewardValue = UtilXml.GetAttrVal_I(node, "rewardValue");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._openReplay = UtilXml.GetAttrVal_I(node, "openReplay") == 1;
			ReadList(Temp._conditionList, UtilXml.GetAttrVal_S(node, "condition"), int.Parse);
			// Scenario rows are keyed by group, then by step.
			AddToMap(_dicDesignScenario, Temp._group, Temp._step, Temp);
			// Step 1 of a group files the group under what opens it; otherWorld (0 = the main world) picks the world map.
			if (Temp._step == 1)
			{
				// otherWorld is read only for step-1 rows, since only those file their group.
				int otherWorld = UtilXml.GetAttrVal_I(node, "otherWorld");
				// MonsterFind and DungeonFind groups are listed by world number whatever
				// otherWorld says. Other types go to the main-world or other-world lists.
				if (Temp._type == DesignScenario.Type.MonsterFind) { AddToList(_dicDesignScenarioMonsterFind, Temp._worldNumber, Temp._group); }
				else if (Temp._type == DesignScenario.Type.DungeonFind) { AddToList(_dicDesignScenarioDungeonFind, Temp._worldNumber, Temp._group); }
				else { AddToList(otherWorld == 0 ? _dicDesignScenarioWorld : _dicDesignScenarioOtherWorld, Temp._worldNumber, Temp._group); }
				// The group id is added to its tab group's list once for each step-1 row.
				AddToList(_scenarioGroupList, Temp._tabGroupID, Temp._group);
			}

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/essenceProductionType.
	/// </summary>
	private IEnumerator xmlLoadEssenceProductionType()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "essenceProductionType");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_designEssenceProductionType.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignEssenceProductionType Temp = new DesignEssenceProductionType();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._building_folder = UtilXml.GetAttrVal_S(node, "building_folder");
			Temp._building_atlas = UtilXml.GetAttrVal_S(node, "building_atlas");
			Temp._building_sprite = UtilXml.GetAttrVal_S(node, "building_sprite");
			Temp._material_folder = UtilXml.GetAttrVal_S(node, "material_folder");
			Temp._material_atlas = UtilXml.GetAttrVal_S(node, "material_atlas");
			Temp._material_image = UtilXml.GetAttrVal_S(node, "material_image");
			// Essence production types are keyed by id and carry only names and image fields.
			_designEssenceProductionType.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/essenceProduction.
	/// </summary>
	private IEnumerator xmlLoadEssenceProduction()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "essenceProduction");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignEssenceProduction.Clear();
		_dicDesignEssenceProductionFromItemIdToEssenceProductionList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignEssenceProduction Temp = new DesignEssenceProduction();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._essenceProductionType = UtilXml.GetAttrVal_I(node, "essenceProductionType");
			Temp._fuelPenalty = UtilXml.GetAttrVal_I(node, "fuelPenalty");
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			Temp._level = UtilXml.GetAttrVal_I(node, "level");
			Temp._maxShare = UtilXml.GetAttrVal_I(node, "maxShare");
			Temp._maxCurrentShare = UtilXml.GetAttrVal_I(node, "maxCurrentShare");
			Temp._lifeTime = UtilXml.GetAttrVal_I(node, "lifeTime");
			Temp._itemType = UtilXml.GetAttrVal_I(node, "itemType");
			// itemValue is parsed as a long, so it may exceed the int range. Text that does not
			// parse leaves 0.
			long.TryParse(UtilXml.GetAttrVal_S(node, "itemValue"), out Temp._itemValue);
			Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._maxHonor = UtilXml.GetAttrVal_I(node, "maxHonor");
			Temp._needSearch = UtilXml.GetAttrVal_I(node, "needSearch");
			Temp._seed = UtilXml.GetAttrVal_I(node, "seed");
			Temp._needItemType = UtilXml.GetAttrVal_I(node, "needItemType");
			Temp._needItemValue = UtilXml.GetAttrVal_I(node, "needItemValue");
			Temp._shareDescription = UtilXml.GetAttrVal_I(node, "shareDescription");
			Temp._shileTimeMinutes = UtilXml.GetAttrVal_I(node, "shileTimeMinutes");
			Temp._productionPenalty = UtilXml.GetAttrVal_I(node, "productionPenalty");
			ReadList(Temp._defenseMonsterList, UtilXml.GetAttrVal_S(node, "defenseMonster"), int.Parse);
			ReadList(Temp._buffSkillList, UtilXml.GetAttrVal_S(node, "buffSkill"), int.Parse);
			ReadList(Temp._hiddenExtendPrice, UtilXml.GetAttrVal_S(node, "hiddenExtendPrice"), int.Parse);
			_dicDesignEssenceProduction.Add(Temp._id, Temp);
			// Every row is filed under its item type with no check for a value above 0, so all
			// rows with item type 0 share the 0 key.
			AddToMap(_dicDesignEssenceProductionFromItemIdToEssenceProductionList, Temp._itemType, Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/achievement.
	/// </summary>
	private IEnumerator xmlLoadAchievement()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "achievement");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicAchievement.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignAchievement Temp = new DesignAchievement();
			Temp._type = (DesignAchievement.eAchievementType)UtilXml.GetAttrVal_I(node, "type");
			// level is cast to short.
			Temp._level = (short)UtilXml.GetAttrVal_I(node, "level");
			Temp._identifier = UtilXml.GetAttrVal_S(node, "identifier");
			Temp._goal = UtilXml.GetAttrVal_I(node, "goal");
			// Achievements are keyed by their identifier string, so a repeated identifier throws.
			_dicAchievement.Add(Temp._identifier, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/dimension.
	/// </summary>
	private IEnumerator xmlLoadDimension()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "dimension");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignDimension.Clear();
		_dicDesignDimensionFromItemIdToDimensionList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignDimension Temp = new DesignDimension();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._eventID = UtilXml.GetAttrVal_I(node, "eventID");
			// level and nextLevel are cast to byte, and stage to short.
			Temp._level = (byte)UtilXml.GetAttrVal_I(node, "level");
			Temp._nextLevel = (byte)UtilXml.GetAttrVal_I(node, "nextLevel");
			Temp._stage = (short)UtilXml.GetAttrVal_I(node, "stage");
			Temp._scenario = UtilXml.GetAttrVal_I(node, "scenario");
			Temp._desc = UtilXml.GetAttrVal_I(node, "desc");
			Temp._firstRewardType = UtilXml.GetAttrVal_I(node, "firstRewardType");
			Temp._firstRewardValue = UtilXml.GetAttrVal_I(node, "firstRewardValue");
			Temp._rewardType = UtilXml.GetAttrVal_I(node, "rewardType");
			Temp._rewardValue = UtilXml.GetAttrVal_I(node, "rewardValue");
			Temp._winRewardType = UtilXml.GetAttrVal_I(node, "winRewardType");
			Temp._winRewardValue = UtilXml.GetAttrVal_I(node, "winRewardValue");
			ReadList(Temp._monsterList, UtilXml.GetAttrVal_S(node, "monster"), int.Parse);
			ReadList(Temp._defenseSkillID, UtilXml.GetAttrVal_S(node, "skill"), int.Parse);
			// ReadPairs pairs winRewardCharacter with winRewardBonusValue.
			ReadPairs(Temp._winRewardCharacter, UtilXml.GetAttrVal_S(node, "winRewardCharacter"), UtilXml.GetAttrVal_S(node, "winRewardBonusValue"));
			_dicDesignDimension.Add(Temp._id, Temp);
			// The first-clear, regular and win reward types each file this dimension under that
			// item when above 0.
			foreach (int itemId in new int[] { Temp._firstRewardType, Temp._rewardType, Temp._winRewardType }) { if (itemId > 0) { AddToMap(_dicDesignDimensionFromItemIdToDimensionList, itemId, Temp._id, Temp); } }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/dimensionAdvantage.
	/// </summary>
	private IEnumerator xmlLoadDimensionAdvantage()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "dimensionAdvantage");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignDimensionAdvantage.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignDimensionAdvantage Temp = new DesignDimensionAdvantage();
			Temp._count = UtilXml.GetAttrVal_I(node, "count");
			Temp._skillID = UtilXml.GetAttrVal_I(node, "skillID");
			_dicDesignDimensionAdvantage.Add(Temp._count, Temp);
			// The field keeps the highest count seen, stored as a short. Counts 1, 2, 4 leave 4.
			_lastDiemnsionAdvantageFailCount = (short)Math.Max(_lastDiemnsionAdvantageFailCount, Temp._count);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/loginEvent.
	/// </summary>
	private IEnumerator xmlLoadLoginEvent()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "loginEvent");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignLoginEvent.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignLoginEvent Temp = new DesignLoginEvent();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._desc = UtilXml.GetAttrVal_I(node, "desc");
			Temp._buttonName = UtilXml.GetAttrVal_I(node, "buttonName");
			Temp._startTime = ReadDate(node, "startTime");
			Temp._endTime = ReadDate(node, "endTime");
			Temp._allEndDate = ReadDate(node, "allEndDate");
			Temp._eventType = (DesignLoginEvent.EVENT_TYPE)UtilXml.GetAttrVal_I(node, "eventType");
			Temp._eventDay = UtilXml.GetAttrVal_I(node, "eventDay");
			Temp._successCount = UtilXml.GetAttrVal_I(node, "successCount");
			Temp._successRewardType = UtilXml.GetAttrVal_I(node, "successRewardType");
			Temp._successRewardValue = UtilXml.GetAttrVal_I(node, "successRewardValue");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			// Day rewards are parallel comma lists, day i+1 getting entry i.
			List<int> dayTypes = ToList(UtilXml.GetAttrVal_S(node, "rewardType")), dayValues = ToList(UtilXml.GetAttrVal_S(node, "rewardValue"));
			// Days stop at the end of the shorter list. With 3 types and 2 values, only days 1 and
			// 2 are made.
			for (int i = 0; i < dayTypes.Count && i < dayValues.Count; i++)
			{
				LoginEventData day = new LoginEventData();
				day._day = (byte)(i + 1);
				day._rewardType = dayTypes[i];
				day._rewardValue = dayValues[i];
				// Days are keyed by day number starting from 1, so _rewardData[1] holds the first
				// list entry.
				Temp._rewardData[day._day] = day;
			}
			_dicDesignLoginEvent.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/union.
	/// </summary>
	private IEnumerator xmlLoadUnion()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "union");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignUnion.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignUnion Temp = new DesignUnion();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			// The need condition is cast to the DesignUnion.Condition enum.
			Temp._needCondition = (DesignUnion.Condition)UtilXml.GetAttrVal_I(node, "needCondition");
			Temp._needShowValue = UtilXml.GetAttrVal_I(node, "needShowValue");
			Temp._needValue = UtilXml.GetAttrVal_I(node, "needValue");
			Temp._needConditionDescription = UtilXml.GetAttrVal_I(node, "needConditionDescription");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			Temp._needConditionTarget = UtilXml.GetAttrVal_I(node, "needConditionTarget");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._folder2 = UtilXml.GetAttrVal_S(node, "folder2");
			Temp._atlas2 = UtilXml.GetAttrVal_S(node, "atlas2");
			Temp._image2 = UtilXml.GetAttrVal_S(node, "image2");
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			_dicDesignUnion.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/unionLevel.
	/// </summary>
	private IEnumerator xmlLoadUnionLevel()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "unionLevel");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignUnionLevel.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignUnionLevel Temp = new DesignUnionLevel();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._functionCondition = UtilXml.GetAttrVal_I(node, "functionCondition");
			Temp._functionType = (DesignUnionLevel.FunctionType)UtilXml.GetAttrVal_I(node, "functionType");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			Temp._formatType = UtilXml.GetAttrVal_I(node, "formatType");
			// One row a level; the rows of one id share one DesignUnionLevel.
			DesignUnionLevel unionLevel = null;
			// The first row of an id is kept as the shared object. Later rows only add their
			// level, so their functionCondition, functionType, description and formatType are
			// dropped.
			if (!_dicDesignUnionLevel.TryGetValue(Temp._id, out unionLevel)) { unionLevel = Temp; _dicDesignUnionLevel.Add(Temp._id, Temp); }
			DesignUnionLevel.DesignInvest invest = new DesignUnionLevel.DesignInvest();
			invest._level = UtilXml.GetAttrVal_I(node, "level");
			invest._functionValue = UtilXml.GetAttrVal_I(node, "functionValue");
			ReadPairs(invest._needItemList, UtilXml.GetAttrVal_S(node, "needItemType"), UtilXml.GetAttrVal_S(node, "needItemValue"));
			// Levels are stored through the indexer, so a repeated level replaces the earlier one.
			unionLevel._InvestList[invest._level] = invest;

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/cube.
	/// </summary>
	private IEnumerator xmlLoadCube()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "cube");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCube.Clear();
		_dicDesignCubeFromItemIdToCubeList.Clear();
		// The highest cube level is a static field, so it is reset before the loop; otherwise a
		// second load pass would start from the previous maximum.
		DesignCube._cubeMaxLevel = 0;
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCube Temp = new DesignCube();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			// dayOfWeek is cast to System.DayOfWeek, where 0 is Sunday and 6 is Saturday.
			Temp._dayOfWeek = (DayOfWeek)UtilXml.GetAttrVal_I(node, "dayOfWeek");
			Temp._level = (short)UtilXml.GetAttrVal_I(node, "level");
			Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._desc = UtilXml.GetAttrVal_I(node, "desc");
			Temp._monsterID = UtilXml.GetAttrVal_I(node, "monsterID");
			ReadPairs(Temp._rewardList, UtilXml.GetAttrVal_S(node, "rewardType"), UtilXml.GetAttrVal_S(node, "rewardValue"));
			// ReadCubeRandomRewards fills the random reward list from the node, and its return
			// value is added to _sumSeed.
			Temp._sumSeed += ReadCubeRandomRewards(Temp._randomRewardList, node);
			_dicDesignCube.Add(Temp._id, Temp);
			// The static maximum follows the highest level seen, e.g. levels 2, 5, 3 leave 5.
			DesignCube._cubeMaxLevel = Math.Max(DesignCube._cubeMaxLevel, Temp._level);
			// Fixed reward items and random reward items both file the cube under each item id.
			foreach (int itemId in Temp._rewardList.Keys) { AddToMap(_dicDesignCubeFromItemIdToCubeList, itemId, Temp._id, Temp); }
			foreach (DesignCubeRandomReward reward in Temp._randomRewardList) { AddToMap(_dicDesignCubeFromItemIdToCubeList, reward._itemId, Temp._id, Temp); }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/eventCube.
	/// </summary>
	private IEnumerator xmlLoadEventCube()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "eventCube");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignEventCube.Clear();
		_dicDesignCubeFromItemIdToEventCubeList.Clear();
		// Event cubes keep their own static maximum level, which is reset here for the same reason
		// as for cubes.
		DesignEventCube._cubeMaxLevel = 0;
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignEventCube Temp = new DesignEventCube();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._level = (short)UtilXml.GetAttrVal_I(node, "level");
			Temp._levelName = UtilXml.GetAttrVal_I(node, "levelName");
			// ReadDate converts the start and end dates.
			Temp._startDate = ReadDate(node, "startDate");
			Temp._endDate = ReadDate(node, "endDate");
			Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._desc = UtilXml.GetAttrVal_I(node, "desc");
			Temp._monsterID = UtilXml.GetAttrVal_I(node, "monsterID");
			Temp._scenarioBefore = UtilXml.GetAttrVal_I(node, "scenarioBefore");
			Temp._scenarioAfter = UtilXml.GetAttrVal_I(node, "scenarioAfter");
			Temp._winRewardType = UtilXml.GetAttrVal_I(node, "winRewardType");
			Temp._winRewardValue = UtilXml.GetAttrVal_I(node, "winRewardValue");
			ReadPairs(Temp._rewardList, UtilXml.GetAttrVal_S(node, "rewardType"), UtilXml.GetAttrVal_S(node, "rewardValue"));
			// ReadPairs pairs winRewardCharacter with winRewardBonusValue, as in dimensions.
			ReadPairs(Temp._winRewardCharacter, UtilXml.GetAttrVal_S(node, "winRewardCharacter"), UtilXml.GetAttrVal_S(node, "winRewardBonusValue"));
			// _sumSeed adds what ReadCubeRandomRewards returns after it fills the random list.
			Temp._sumSeed += ReadCubeRandomRewards(Temp._randomRewardList, node);
			_dicDesignEventCube.Add(Temp._id, Temp);
			DesignEventCube._cubeMaxLevel = Math.Max(DesignEventCube._cubeMaxLevel, Temp._level);
			// Event cubes go to their own item map, separate from the map for regular cubes.
			foreach (int itemId in Temp._rewardList.Keys) { AddToMap(_dicDesignCubeFromItemIdToEventCubeList, itemId, Temp._id, Temp); }
			foreach (DesignCubeRandomReward reward in Temp._randomRewardList) { AddToMap(_dicDesignCubeFromItemIdToEventCubeList, reward._itemId, Temp._id, Temp); }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/worldCamp.
	/// </summary>
	private IEnumerator xmlLoadWorldCamp()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "worldCamp");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignWorldCamp.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignWorldCamp Temp = new DesignWorldCamp();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			Temp._buildWorldGroup = UtilXml.GetAttrVal_I(node, "buildWorldGroup");
			Temp._buildPrice = UtilXml.GetAttrVal_I(node, "buildPrice");
			Temp._lifeTime = UtilXml.GetAttrVal_I(node, "lifeTime");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._needExploreStat = UtilXml.GetAttrVal_I(node, "needExploreStat");
			// Camps are keyed by id; their levels come from the worldCampLevel table.
			_dicDesignWorldCamp.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/worldCampLevel.
	/// </summary>
	private IEnumerator xmlLoadWorldCampLevel()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "worldCampLevel");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignWorldCampLevel.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignWorldCampLevel Temp = new DesignWorldCampLevel();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			DesignWorldCampLevel campLevel = null;
			// The first row of an id becomes the shared object, and later rows of that id only add
			// a level.
			if (!_dicDesignWorldCampLevel.TryGetValue(Temp._id, out campLevel)) { campLevel = Temp; _dicDesignWorldCampLevel.Add(Temp._id, Temp); }
			DesignWorldCampLevel.Level level = new DesignWorldCampLevel.Level();
			level._exploreTime = UtilXml.GetAttrVal_I(node, "exploreTime");
			level._exploreItemCount = UtilXml.GetAttrVal_I(node, "exploreItemCount");
			level._inventory = UtilXml.GetAttrVal_I(node, "inventory");
			ReadPairs(level._needItemList, UtilXml.GetAttrVal_S(node, "needItemType"), UtilXml.GetAttrVal_S(node, "needItemValue"));
			// Levels are keyed by the row's level through the indexer, so a repeated level
			// replaces the earlier one.
			campLevel._levelList[UtilXml.GetAttrVal_I(node, "level")] = level;

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/matchAi.
	/// </summary>
	private IEnumerator xmlLoadMatchAi()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "matchAi");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMatchAi.Clear();
		_dicDesignMatchAiTypeList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMatchAi Temp = new DesignMatchAi();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._matchAiType = UtilXml.GetAttrVal_I(node, "matchAiType");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._rankPoint = UtilXml.GetAttrVal_I(node, "rankPoint");
			Temp._honorPoint = UtilXml.GetAttrVal_I(node, "honorPoint");
			List<int> aiIds = ToList(UtilXml.GetAttrVal_S(node, "characterId")), aiGrades = ToList(UtilXml.GetAttrVal_S(node, "characterGrade")), aiLevels = ToList(UtilXml.GetAttrVal_S(node, "characterLevel"));
			// AI characters stop at the end of the shortest of the id, grade and level lists.
			for (int i = 0; i < aiIds.Count && i < aiGrades.Count && i < aiLevels.Count; i++)
			{
				DesignMatchAi.AIData ai = new DesignMatchAi.AIData();
				ai._characterId = aiIds[i];
				ai._characterGrade = aiGrades[i];
				ai._characterLevel = aiLevels[i];
				Temp._aiData.Add(ai);
			}
			_dicDesignMatchAi.Add(Temp._id, Temp);
			// Each AI row is also listed under its match AI type, which ranking mode rows store in
			// _matchAiType.
			AddToList(_dicDesignMatchAiTypeList, Temp._matchAiType, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/collection.
	/// </summary>
	private IEnumerator xmlLoadCollection()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "collection");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_collection.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCollection Temp = new DesignCollection();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._startTime = ReadDate(node, "startTime");
			Temp._endTime = ReadDate(node, "endTime");
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			Temp._order = UtilXml.GetAttrVal_I(node, "order");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			// Collect targets: parallel lists of type, value, grade, level and enchant; rewards: type and value.
			List<int> collectTypes = ToList(UtilXml.GetAttrVal_S(node, "collectType")), collectValues = ToList(UtilXml.GetAttrVal_S(node, "collectValue")), collectGrades = ToList(UtilXml.GetAttrVal_S(node, "collectGrade")), collectLevels = ToList(UtilXml.GetAttrVal_S(node, "collectLevel")), collectEnchants = ToList(UtilXml.GetAttrVal_S(node, "collectEnchant"));
			// Collect targets stop at the end of the shortest of the five lists.
			for (int i = 0; i < collectTypes.Count && i < collectValues.Count && i < collectGrades.Count && i < collectLevels.Count && i < collectEnchants.Count; i++)
			{
				DesignCollection.DataCollection collect = DesignCollection.DataCollection.getNewObject();
				// type and enchant are cast to byte, while value, grade and level stay int.
				collect._type = (byte)collectTypes[i];
				collect._value = collectValues[i];
				collect._grade = collectGrades[i];
				collect._level = collectLevels[i];
				collect._enchant = (byte)collectEnchants[i];
				Temp._collects.Add(collect);
			}
			List<int> rewardTypes = ToList(UtilXml.GetAttrVal_S(node, "rewardType")), rewardValues = ToList(UtilXml.GetAttrVal_S(node, "rewardValue"));
			// Rewards stop at the end of the shorter of the type and value lists.
			for (int i = 0; i < rewardTypes.Count && i < rewardValues.Count; i++)
			{
				DesignCollection.DataReward reward = new DesignCollection.DataReward();
				reward._type = rewardTypes[i];
				reward._value = rewardValues[i];
				Temp._rewards.Add(reward);
			}
			// The start time becomes seconds since 1970-01-01. DateTime subtraction ignores Kind,
			// so 1970-01-02 00:00 gives 86400 whatever clock ReadDate used.
			Temp._startTimeDouble = (Temp._startTime - new DateTime(1970, 1, 1)).TotalSeconds;
			Temp._endTimeDouble = (Temp._endTime - new DateTime(1970, 1, 1)).TotalSeconds;
			// Collections are keyed by id, so a repeated id throws.
			_collection.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/title.
	/// </summary>
	private IEnumerator xmlLoadTitle()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "title");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignTitle.Clear();
		_dicDesignTitleList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignTitle Temp = new DesignTitle();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._order = UtilXml.GetAttrVal_I(node, "order");
			// getType is cast to the DesignTitle.GetType enum and also serves as the list key
			// below.
			Temp._getType = (DesignTitle.GetType)UtilXml.GetAttrVal_I(node, "getType");
			Temp._getValue = UtilXml.GetAttrVal_I(node, "getValue");
			Temp._desc = UtilXml.GetAttrVal_I(node, "desc");
			_dicDesignTitle.Add(Temp._id, Temp);
			// Each title is also listed under its get type, so titles earned the same way can be
			// read together.
			AddToList(_dicDesignTitleList, Temp._getType, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
