/*
 * Coroutines read one XML table each and refill the maps that the getters read. Every loader gets
 * its document from LoadXMLTableData, clears its maps, turns each child of Root into a Design row,
 * and files it under one or more keys through the static helpers. Each one yields a
 * WaitForEndOfFrame whenever the shared _waitFrameCount reaches FRAME_RATE, which spreads a long
 * load over frames. Some loaders read what others built: the explore loaders read
 * _dicDesignWorldFromExploreType, so xmlLoadWorld must finish before them. A row that throws stops
 * its loader and leaves that table partly rebuilt.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// Loaders of the design tables that the getters read: each rebuilds its maps from
/// Resources/XML/&lt;table&gt;.xml, one row a child of Root, the attribute named as the field
/// without its underscore. Registered in InitData.
/// </summary>
public partial class TableManager
{
	#region 읽기 도우미
	/// <summary>
	/// Adds each entry of a comma list to the list; "1,,2" gives 1 and 2.
	/// </summary>
	private static void ReadList<T>(List<T> list, string text, Func<string, T> parse)
	{
		// RemoveEmptyEntries drops entries that are empty before trimming, so an entry of only
		// spaces survives the split and reaches parse as an empty string. Exceptions from parse,
		// such as int.Parse on a non-number, go straight out to the loader. Null text throws at
		// Split.
		foreach (string value in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			list.Add(parse(value.Trim()));
		}
	}

	private static List<int> ToList(string text)
	{
		// Builds a new list on each call; an empty attribute gives an empty list.
		List<int> list = new List<int>();
		ReadList(list, text, int.Parse);
		return list;
	}

	private static float ParseFloat(string text)
	{
		// InvariantCulture reads "1.5" the same on every device. A culture that uses a comma as
		// the decimal mark would read the text differently.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Pairs a comma list of keys with one of values by position ("3,5" and "10,20" give 3→10
	/// and 5→20); a repeated key keeps the later value, extra entries on either side are dropped.
	/// </summary>
	private static void ReadPairs(Dictionary<int, int> dic, string keys, string values)
	{
		List<int> keyList = ToList(keys), valueList = ToList(values);
		// The loop stops at the shorter list. The indexer, not Add, lets a repeated key overwrite
		// the earlier value instead of throwing.
		for (int i = 0; i < keyList.Count && i < valueList.Count; i++)
		{
			dic[keyList[i]] = valueList[i];
		}
	}

	/// <summary>
	/// One row of the explore tables (exploreItem, exploreMonster, exploreDungeon, exploreSpecialDungeon).
	/// </summary>
	private static DesignExplore ReadExplore(XmlNode node)
	{
		// Shared by all four explore loaders, so a new explore column is read here once. ReadList
		// adds to _seedList without creating it, so DesignExplore must provide that list itself.
		DesignExplore Temp = new DesignExplore();
		Temp._type = UtilXml.GetAttrVal_I(node, "type");
		Temp._eventType = UtilXml.GetAttrVal_I(node, "eventType");
		Temp._id = UtilXml.GetAttrVal_I(node, "id");
		Temp._count = UtilXml.GetAttrVal_I(node, "count");
		Temp._timeLimit = UtilXml.GetAttrVal_I(node, "timeLimit");
		Temp._exploreIntimacyID = UtilXml.GetAttrVal_I(node, "exploreIntimacyID");
		ReadList(Temp._seedList, UtilXml.GetAttrVal_S(node, "seed"), int.Parse);
		Temp._seedCamp = UtilXml.GetAttrVal_I(node, "seedCamp");
		return Temp;
	}

	/// <summary>
	/// A cube's random rewards from the parallel lists randomRewardType, randomRewardValue and
	/// randomRewardSeed; returns the sum of their seeds.
	/// </summary>
	private static int ReadCubeRandomRewards(List<DesignCubeRandomReward> list, XmlNode node)
	{
		// Example: randomRewardType "1,2", randomRewardValue "5,6" and randomRewardSeed "10,30"
		// add two rewards and return 40. The shortest of the three lists sets how many rewards are
		// made; extra entries in the longer lists are ignored.
		int sumSeed = 0;
		List<int> randomIds = ToList(UtilXml.GetAttrVal_S(node, "randomRewardType")), randomCounts = ToList(UtilXml.GetAttrVal_S(node, "randomRewardValue")), randomSeeds = ToList(UtilXml.GetAttrVal_S(node, "randomRewardSeed"));
		for (int i = 0; i < randomIds.Count && i < randomCounts.Count && i < randomSeeds.Count; i++)
		{
			DesignCubeRandomReward reward = new DesignCubeRandomReward();
			reward._itemId = randomIds[i];
			reward._itemCount = randomCounts[i];
			reward._seed = randomSeeds[i];
			list.Add(reward);
			sumSeed += reward._seed;
		}
		return sumSeed;
	}

	/// <summary>
	/// Skill functions from the parallel lists functionType, functionCondition and functionValue.
	/// </summary>
	private static void ReadFunctionList(List<DesignSkillFunction> list, XmlNode node)
	{
		// Example: functionType "3,4", functionCondition "0,1" and functionValue "20" give one
		// function, (3, 0, 20), because the shortest list decides the count. Items, item enchants
		// and item magic all read their functions here.
		List<int> types = ToList(UtilXml.GetAttrVal_S(node, "functionType")), conditions = ToList(UtilXml.GetAttrVal_S(node, "functionCondition")), values = ToList(UtilXml.GetAttrVal_S(node, "functionValue"));
		for (int i = 0; i < types.Count && i < conditions.Count && i < values.Count; i++)
		{
			DesignSkillFunction function = new DesignSkillFunction();
			function._type = types[i];
			function._condition = conditions[i];
			function._value = values[i];
			list.Add(function);
		}
	}

	/// <summary>
	/// A date written "yyyy-MM-dd HH:mm"; an empty attribute gives DateTime.MinValue.
	/// </summary>
	private static DateTime ReadDate(XmlNode node, string name)
	{
		string text = UtilXml.GetAttrVal_S(node, name);
		// Any other layout, such as added seconds or a missing time, makes ParseExact throw
		// FormatException, which ends the calling loader. Hours use the 24-hour HH field.
		return text.Length == 0 ? DateTime.MinValue : DateTime.ParseExact(text, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
	}

	private static void AddToList<K, V>(Dictionary<K, List<V>> dic, K key, V value)
	{
		// The list for a key is created on its first use. Values keep the order they were added
		// in, which is file order in every loader here.
		List<V> list = null;
		if (!dic.TryGetValue(key, out list))
		{
			list = new List<V>();
			dic.Add(key, list);
		}
		list.Add(value);
	}

	/// <summary>
	/// Files value under key then subKey; a repeated pair keeps the later row.
	/// </summary>
	private static void AddToMap<K, S, V>(Dictionary<K, Dictionary<S, V>> dic, K key, S subKey, V value)
	{
		Dictionary<S, V> map = null;
		if (!dic.TryGetValue(key, out map))
		{
			map = new Dictionary<S, V>();
			dic.Add(key, map);
		}
		map[subKey] = value;
	}

	private static void AddToMapList<K, S, V>(Dictionary<K, Dictionary<S, List<V>>> dic, K key, S subKey, V value)
	{
		// The outer map is created on demand, then AddToList handles the inner list, so rows
		// sharing a key pair keep file order.
		Dictionary<S, List<V>> map = null;
		if (!dic.TryGetValue(key, out map))
		{
			map = new Dictionary<S, List<V>>();
			dic.Add(key, map);
		}
		AddToList(map, subKey, value);
	}
	#endregion

	/// <summary>
	/// Prohibited words, one a row (attribute word).
	/// </summary>
	private IEnumerator xmlLoadProhibitedWords()
	{
		// Words are stored exactly as read, with no trimming or case change. Case is ignored only
		// later, when the checks match. An empty word is kept here but skipped by both checks.
		XmlDocument doc = LoadXMLTableData("XML/", "prohibitedWords");
		// SelectSingleNode gives null when the document has no Root element, and the ChildNodes
		// loop would then throw. Every loader below depends on the same shape.
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignProhibitedWords.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			// Stored in a list, so repeated words are kept and scanned again by each check.
			_dicDesignProhibitedWords.Add(UtilXml.GetAttrVal_S(node, "word"));

			// _waitFrameCount is shared by every loader and is never reset at the start of one, so
			// the count carries across tables. The first yield of a table can come after fewer
			// than FRAME_RATE of its own rows.
			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				// Control goes back to Unity until the end of the frame. Any getter called
				// meanwhile sees maps that were cleared above and are only partly refilled.
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/language.
	/// </summary>
	private IEnumerator xmlLoadLanguage()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "language");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignLanguage.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignLanguage Temp = new DesignLanguage();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._string = UtilXml.GetAttrVal_S(node, "string");
			// The indexer lets a repeated index replace the earlier row. Tables filled with Add
			// throw on a repeat instead.
			_dicDesignLanguage[Temp._index] = Temp;

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/gameConfig.
	/// </summary>
	private IEnumerator xmlLoadGameConfig()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "gameConfig");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignGameConfig.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignGameConfig Temp = new DesignGameConfig();
			Temp._name = UtilXml.GetAttrVal_S(node, "name");
			Temp._value = UtilXml.GetAttrVal_S(node, "value");
			// The indexer lets a repeated name keep the later row. Names are case-sensitive keys,
			// so "Speed" and "speed" would be two settings.
			_dicDesignGameConfig[Temp._name] = Temp;

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/guildVote.
	/// </summary>
	private IEnumerator xmlLoadGuildVote()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "guildVote");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		// Kept as a keyless list in file order, so rows with the same day are all kept.
		_lstGuildVote.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignGuildVote Temp = new DesignGuildVote();
			Temp._day = UtilXml.GetAttrVal_I(node, "day");
			Temp._rate = UtilXml.GetAttrVal_I(node, "rate");
			_lstGuildVote.Add(Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Items by id, by type and detail type, by grade and by their shown name.
	/// </summary>
	private IEnumerator xmlLoadItem()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "item");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		// All five indexes are cleared together. After a full run they hold the same rows, filed
		// under different keys.
		_dicDesignItem.Clear();
		_lstDesignItem.Clear();
		_dicDesignItemFromDetailType.Clear();
		_dicDesignItemByName.Clear();
		_itemFromGrade.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignItem Temp = new DesignItem();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			// The name, like description below, is read with the integer reader as an id. Only the
			// by-name map below turns it into text, through String.
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			Temp._detailType = UtilXml.GetAttrVal_I(node, "detailType");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._salePrice = UtilXml.GetAttrVal_I(node, "salePrice");
			Temp._banAuction = UtilXml.GetAttrVal_I(node, "banAuction");
			Temp._auctionValue = UtilXml.GetAttrVal_I(node, "auctionValue");
			Temp._auctionValueMin = UtilXml.GetAttrVal_I(node, "auctionValueMin");
			Temp._auctionValueMax = UtilXml.GetAttrVal_I(node, "auctionValueMax");
			Temp._stackCount = UtilXml.GetAttrVal_I(node, "stackCount");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			// Enum casts do not check the value, so a number with no named member is stored as it
			// is.
			Temp._useFunctionType = (DesignItem.functionType)UtilXml.GetAttrVal_I(node, "useFunctionType");
			Temp._useFunctionValue = UtilXml.GetAttrVal_I(node, "useFunctionValue");
			Temp._useFunctionCondition = UtilXml.GetAttrVal_I(node, "useFunctionCondition");
			// Only the exact value 1 sets the album flag; 2 or -1 read as false. The same test is
			// used for every flag in these loaders.
			Temp._isAlbum = UtilXml.GetAttrVal_I(node, "isAlbum") == 1;
			Temp._automaticsStackCount = UtilXml.GetAttrVal_I(node, "automaticsStackCount");
			Temp._roundFolder = UtilXml.GetAttrVal_S(node, "roundFolder");
			Temp._roundAtlas = UtilXml.GetAttrVal_S(node, "roundAtlas");
			Temp._roundImage = UtilXml.GetAttrVal_S(node, "roundImage");
			Temp._apType = (DesignItem.APType)UtilXml.GetAttrVal_I(node, "apType");
			// Functions come from three parallel columns and are cut to the shortest list inside
			// ReadFunctionList.
			ReadFunctionList(Temp._functionList, node);
			// needOptionPlusItemType values become keys, so a repeated type keeps its later value.
			ReadPairs(Temp._needOptionPlusItemList, UtilXml.GetAttrVal_S(node, "needOptionPlusItemType"), UtilXml.GetAttrVal_S(node, "needOptionPlusItemValue"));
			ReadList(Temp._skillList, UtilXml.GetAttrVal_S(node, "skill"), int.Parse);
			// Add throws on a repeated index, which ends the whole item load. The list beside the
			// map keeps file order for GetItemList.
			_dicDesignItem.Add(Temp._index, Temp);
			_lstDesignItem.Add(Temp);
			// Filed under type, then detail type, as a list per pair, for
			// GetItemListFromDetailType.
			AddToMapList(_dicDesignItemFromDetailType, Temp._type, Temp._detailType, Temp);
			// _itemFromGrade groups items by grade in file order.
			AddToList(_itemFromGrade, Temp._grade, Temp);
			// Names come from the language table (loaded first); a repeated name keeps the first item.
			string itemName = String(Temp._name);
			if (!_dicDesignItemByName.ContainsKey(itemName)) { _dicDesignItemByName.Add(itemName, Temp); }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/itemGrade.
	/// </summary>
	private IEnumerator xmlLoadItemGrade()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "itemGrade");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignItemGrade.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignItemGrade Temp = new DesignItemGrade();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._nameLabel = UtilXml.GetAttrVal_S(node, "nameLabel");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._gradeImageFolder = UtilXml.GetAttrVal_S(node, "gradeImageFolder");
			Temp._gradeImageAtlas = UtilXml.GetAttrVal_S(node, "gradeImageAtlas");
			Temp._gradeImage = UtilXml.GetAttrVal_S(node, "gradeImage");
			// materialExchange is read as text and parsed as a long. Text that does not parse
			// leaves the field at 0 without stopping the load.
			long.TryParse(UtilXml.GetAttrVal_S(node, "materialExchange"), out Temp._materialExchange);
			Temp._materialPoint = UtilXml.GetAttrVal_I(node, "materialPoint");
			Temp._plusOptionGrade = UtilXml.GetAttrVal_I(node, "plusOptionGrade");
			// Add throws on a repeated grade index.
			_dicDesignItemGrade.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/itemType.
	/// </summary>
	private IEnumerator xmlLoadItemType()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "itemType");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignItemTypeByType.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignItemType Temp = new DesignItemType();
			Temp._mainType = UtilXml.GetAttrVal_I(node, "mainType");
			Temp._subType = UtilXml.GetAttrVal_I(node, "subType");
			Temp._gearType = UtilXml.GetAttrVal_I(node, "gearType");
			Temp._mainLanguageId = UtilXml.GetAttrVal_I(node, "mainLanguageId");
			Temp._subLanguageId = UtilXml.GetAttrVal_I(node, "subLanguageId");
			// Only this nested map is built, so item types are found by the main and sub type pair
			// and never by a single id.
			AddToMap(_dicDesignItemTypeByType, Temp._mainType, Temp._subType, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/itemEnchant.
	/// </summary>
	private IEnumerator xmlLoadItemEnchant()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "itemEnchant");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignItemEnchant.Clear();
		// Both maps are cleared, since the maximum level is rebuilt row by row below.
		_maxItemEnchantLevel.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignItemEnchant Temp = new DesignItemEnchant();
			Temp._itemId = UtilXml.GetAttrVal_I(node, "itemId");
			// The byte cast keeps the low 8 bits in the default unchecked context, so a level of
			// 256 would be filed as 0. successRate is narrowed to a short the same way.
			Temp._enchantLevel = (byte)UtilXml.GetAttrVal_I(node, "enchantLevel");
			Temp._successRate = (short)UtilXml.GetAttrVal_I(node, "successRate");
			// The three auction values are parsed as longs with TryParse. A value that does not
			// parse leaves 0.
			long.TryParse(UtilXml.GetAttrVal_S(node, "auctionValue"), out Temp._auctionValue);
			long.TryParse(UtilXml.GetAttrVal_S(node, "auctionMin"), out Temp._auctionMin);
			long.TryParse(UtilXml.GetAttrVal_S(node, "auctionMax"), out Temp._auctionMax);
			ReadFunctionList(Temp._functionList, node);
			ReadPairs(Temp._needItemList, UtilXml.GetAttrVal_S(node, "needItemType"), UtilXml.GetAttrVal_S(node, "needItemValue"));
			ReadList(Temp._skillList, UtilXml.GetAttrVal_S(node, "skill"), int.Parse);
			AddToMap(_dicDesignItemEnchant, Temp._itemId, Temp._enchantLevel, Temp);
			// A running maximum per item. TryGetValue leaves 0 for an item seen for the first
			// time, so levels 1, 3 and 2 for one item store 3, whatever their order.
			byte maxLevel = 0;
			_maxItemEnchantLevel.TryGetValue(Temp._itemId, out maxLevel);
			_maxItemEnchantLevel[Temp._itemId] = Math.Max(maxLevel, Temp._enchantLevel);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/itemMagic.
	/// </summary>
	private IEnumerator xmlLoadItemMagic()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "itemMagic");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignItemMagic.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignItemMagic Temp = new DesignItemMagic();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			ReadFunctionList(Temp._functionList, node);
			// Only the id and its functions are read. Add throws on a repeated id.
			_dicDesignItemMagic.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Monsters by id, by attribute and by the items they drop.
	/// </summary>
	private IEnumerator xmlLoadMonster()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monster");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMonster.Clear();
		_lstDesignMonster.Clear();
		// Together with the two maps above, these cover lookup by id, by attribute and by struck
		// item. All four are cleared so they stay in step.
		_dicDesignMonsterFromAttribute.Clear();
		_dicDesignMonsterFromItemIdToMonsterList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMonster Temp = new DesignMonster();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
			// fightType is narrowed to a byte; values above 255 wrap.
			Temp._fightType = (byte)UtilXml.GetAttrVal_I(node, "fightType");
			Temp._attribute = UtilXml.GetAttrVal_I(node, "attribute");
			Temp._attributeStat = UtilXml.GetAttrVal_I(node, "attributeStat");
			Temp._salePrice = UtilXml.GetAttrVal_I(node, "salePrice");
			Temp._level = UtilXml.GetAttrVal_I(node, "level");
			Temp._honorLevel = UtilXml.GetAttrVal_I(node, "honorLevel");
			Temp._invasionSeed = UtilXml.GetAttrVal_I(node, "invasionSeed");
			Temp._nature = UtilXml.GetAttrVal_I(node, "nature");
			Temp._size = UtilXml.GetAttrVal_I(node, "size");
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			Temp._camp = UtilXml.GetAttrVal_I(node, "camp");
			Temp._popularSeed = UtilXml.GetAttrVal_I(node, "popularSeed");
			Temp._intimacyPlus = UtilXml.GetAttrVal_I(node, "intimacyPlus");
			Temp._attackType = UtilXml.GetAttrVal_I(node, "attackType");
			Temp._hp = UtilXml.GetAttrVal_I(node, "hp");
			Temp._attack = UtilXml.GetAttrVal_I(node, "attack");
			Temp._attack_p = UtilXml.GetAttrVal_I(node, "attack_p");
			Temp._attack_m = UtilXml.GetAttrVal_I(node, "attack_m");
			Temp._defense = UtilXml.GetAttrVal_I(node, "defense");
			Temp._moveSpeed = UtilXml.GetAttrVal_I(node, "moveSpeed");
			// A value that does not parse leaves _attackSpeed at 0 with no error. InvariantCulture
			// keeps '.' as the decimal mark; effectSize below is read the same way.
			float.TryParse(UtilXml.GetAttrVal_S(node, "attackSpeed"), NumberStyles.Float, CultureInfo.InvariantCulture, out Temp._attackSpeed);
			Temp._attackDistance = UtilXml.GetAttrVal_I(node, "attackDistance");
			Temp._criticalChance = UtilXml.GetAttrVal_I(node, "criticalChance");
			Temp._criticalDamage = UtilXml.GetAttrVal_I(node, "criticalDamage");
			Temp._baseSkill = UtilXml.GetAttrVal_I(node, "baseSkill");
			Temp._skill1 = UtilXml.GetAttrVal_I(node, "skill1");
			Temp._skill2 = UtilXml.GetAttrVal_I(node, "skill2");
			Temp._skill3 = UtilXml.GetAttrVal_I(node, "skill3");
			Temp._skill4 = UtilXml.GetAttrVal_I(node, "skill4");
			Temp._skill5 = UtilXml.GetAttrVal_I(node, "skill5");
			// Each of these pair maps is keyed by its Type column, so a repeated type keeps the
			// later value, and surplus entries on either side are dropped.
			ReadPairs(Temp._likeList, UtilXml.GetAttrVal_S(node, "likeType"), UtilXml.GetAttrVal_S(node, "likeValue"));
			ReadPairs(Temp._dislikeList, UtilXml.GetAttrVal_S(node, "dislikeType"), UtilXml.GetAttrVal_S(node, "dislikeValue"));
			ReadPairs(Temp._adventurerList, UtilXml.GetAttrVal_S(node, "adventurerType"), UtilXml.GetAttrVal_S(node, "adventurerValue"));
			ReadPairs(Temp._strikeItemList, UtilXml.GetAttrVal_S(node, "strikeItemType"), UtilXml.GetAttrVal_S(node, "strikeItemValue"));
			ReadPairs(Temp._popularAdventurerList, UtilXml.GetAttrVal_S(node, "popularAdventurerType"), UtilXml.GetAttrVal_S(node, "popularAdventurerValue"));
			ReadList(Temp._friendMonsterList, UtilXml.GetAttrVal_S(node, "friendMonster"), int.Parse);
			Temp._spineFolder = UtilXml.GetAttrVal_S(node, "spineFolder");
			Temp._spineData = UtilXml.GetAttrVal_S(node, "spineData");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._monsterSize = UtilXml.GetAttrVal_I(node, "monsterSize");
			float.TryParse(UtilXml.GetAttrVal_S(node, "effectSize"), NumberStyles.Float, CultureInfo.InvariantCulture, out Temp._effectSize);
			Temp._capturePercentage = UtilXml.GetAttrVal_I(node, "capturePercentage");
			Temp._reCapturePercentage = UtilXml.GetAttrVal_I(node, "reCapturePercentage");
			// isBoss is cast to the enum without a range check.
			Temp._isBoss = (DesignMonster.BossType)UtilXml.GetAttrVal_I(node, "isBoss");
			Temp._presentItemType = UtilXml.GetAttrVal_I(node, "presentItemType");
			Temp._presentItemValue = UtilXml.GetAttrVal_I(node, "presentItemValue");
			Temp._maxAdventurerValue = UtilXml.GetAttrVal_I(node, "maxAdventurerValue");
			Temp._maxAdventurerPopularValue = UtilXml.GetAttrVal_I(node, "maxAdventurerPopularValue");
			Temp._enchantLevel = (byte)UtilXml.GetAttrVal_I(node, "enchantLevel");
			Temp._skillLevel = (byte)UtilXml.GetAttrVal_I(node, "skillLevel");
			Temp._rewardMonster = UtilXml.GetAttrVal_I(node, "rewardMonster");
			Temp._isAlbum = UtilXml.GetAttrVal_I(node, "isAlbum") == 1;
			Temp._skipBattle = (short)UtilXml.GetAttrVal_I(node, "skipBattle");
			Temp._winRewardType = UtilXml.GetAttrVal_I(node, "winRewardType");
			Temp._winRewardValue = UtilXml.GetAttrVal_I(node, "winRewardValue");
			Temp._needExploreSearch = UtilXml.GetAttrVal_I(node, "needExploreSearch");
			ReadPairs(Temp._needFightItemList, UtilXml.GetAttrVal_S(node, "needFightItemType"), UtilXml.GetAttrVal_S(node, "needFightItemValue"));
			// winRewardCharacter supplies the keys and winRewardBonusValue the values, paired by
			// position.
			ReadPairs(Temp._winRewardCharacter, UtilXml.GetAttrVal_S(node, "winRewardCharacter"), UtilXml.GetAttrVal_S(node, "winRewardBonusValue"));
			// captureBattleSkill is a plain id list. The skill list built next skips zero slots
			// and leaves baseSkill out, so a monster's _skillList position need not match its slot
			// number, unlike the character list.
			ReadList(Temp._captureBattleSkillList, UtilXml.GetAttrVal_S(node, "captureBattleSkill"), int.Parse);
			// The skill list is the base skill slots skill1..skill5 that are set.
			foreach (int skill in new int[] { Temp._skill1, Temp._skill2, Temp._skill3, Temp._skill4, Temp._skill5 }) { if (skill > 0) { Temp._skillList.Add(skill); } }
			// Add throws on a repeated monster index. The flat list keeps file order for
			// GetMonsterListFromAlbum.
			_dicDesignMonster.Add(Temp._index, Temp);
			_lstDesignMonster.Add(Temp);
			// Groups monsters by attribute in file order.
			AddToList(_dicDesignMonsterFromAttribute, Temp._attribute, Temp);
			// Each item key of _strikeItemList links back to this monster under its index, which
			// feeds GetMonsterFromItemIdToMonsterList. A monster is therefore listed once per
			// item.
			foreach (int itemId in Temp._strikeItemList.Keys) { AddToMap(_dicDesignMonsterFromItemIdToMonsterList, itemId, Temp._index, Temp); }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/monsterCondition.
	/// </summary>
	private IEnumerator xmlLoadMonsterCondition()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monsterCondition");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMonsterCondition.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMonsterCondition Temp = new DesignMonsterCondition();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._day1 = UtilXml.GetAttrVal_I(node, "day1");
			Temp._day2 = UtilXml.GetAttrVal_I(node, "day2");
			Temp._day3 = UtilXml.GetAttrVal_I(node, "day3");
			Temp._day4 = UtilXml.GetAttrVal_I(node, "day4");
			Temp._day5 = UtilXml.GetAttrVal_I(node, "day5");
			Temp._day6 = UtilXml.GetAttrVal_I(node, "day6");
			Temp._day7 = UtilXml.GetAttrVal_I(node, "day7");
			Temp._day8 = UtilXml.GetAttrVal_I(node, "day8");
			Temp._day9 = UtilXml.GetAttrVal_I(node, "day9");
			Temp._day10 = UtilXml.GetAttrVal_I(node, "day10");
			Temp._day11 = UtilXml.GetAttrVal_I(node, "day11");
			Temp._day12 = UtilXml.GetAttrVal_I(node, "day12");
			Temp._day13 = UtilXml.GetAttrVal_I(node, "day13");
			Temp._day14 = UtilXml.GetAttrVal_I(node, "day14");
			int[] days = { Temp._day1, Temp._day2, Temp._day3, Temp._day4, Temp._day5, Temp._day6, Temp._day7, Temp._day8, Temp._day9, Temp._day10, Temp._day11, Temp._day12, Temp._day13, Temp._day14 };
			// Copies the fourteen columns in order, so _day[0] is day1 and _day[13] is day14. _day
			// must already exist with room for fourteen values, or Array.Copy throws.
			Array.Copy(days, Temp._day, days.Length);
			_dicDesignMonsterCondition.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/monsterConditionPenalty.
	/// </summary>
	private IEnumerator xmlLoadMonsterConditionPenalty()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monsterConditionPenalty");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMonsterConditionPenalty.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMonsterConditionPenalty Temp = new DesignMonsterConditionPenalty();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._outlineFolder = UtilXml.GetAttrVal_S(node, "outlineFolder");
			Temp._outlineAtlas = UtilXml.GetAttrVal_S(node, "outlineAtlas");
			Temp._outlineImage = UtilXml.GetAttrVal_S(node, "outlineImage");
			Temp._tabFolder = UtilXml.GetAttrVal_S(node, "tabFolder");
			Temp._tabAtlas = UtilXml.GetAttrVal_S(node, "tabAtlas");
			Temp._tabImage = UtilXml.GetAttrVal_S(node, "tabImage");
			Temp._penalty = UtilXml.GetAttrVal_I(node, "penalty");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			// Add throws on a repeated penalty index.
			_dicDesignMonsterConditionPenalty.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/monsterConditionFeedback.
	/// </summary>
	private IEnumerator xmlLoadMonsterConditionFeedback()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monsterConditionFeedback");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMonsterConditionFeedback.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMonsterConditionFeedback Temp = new DesignMonsterConditionFeedback();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._range = UtilXml.GetAttrVal_I(node, "range");
			Temp._value = UtilXml.GetAttrVal_I(node, "value");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			// Stored as a keyless list, so repeated range values are all kept.
			// GetMonsterConditionFeedback returns the first of them in file order.
			_dicDesignMonsterConditionFeedback.Add(Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/monsterNature.
	/// </summary>
	private IEnumerator xmlLoadMonsterNature()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monsterNature");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMonsterNature.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMonsterNature Temp = new DesignMonsterNature();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			// The nature, size and type tables each hold an index and a name id; Add throws on a
			// repeat.
			_dicDesignMonsterNature.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/monsterSize.
	/// </summary>
	private IEnumerator xmlLoadMonsterSize()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monsterSize");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMonsterSize.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMonsterSize Temp = new DesignMonsterSize();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			_dicDesignMonsterSize.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/monsterType.
	/// </summary>
	private IEnumerator xmlLoadMonsterType()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monsterType");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMonsterType.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMonsterType Temp = new DesignMonsterType();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			_dicDesignMonsterType.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/monsterGrade.
	/// </summary>
	private IEnumerator xmlLoadMonsterGrade()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monsterGrade");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMonsterGrade.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMonsterGrade Temp = new DesignMonsterGrade();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._gradeImageFolder = UtilXml.GetAttrVal_S(node, "gradeImageFolder");
			Temp._gradeImageAtlas = UtilXml.GetAttrVal_S(node, "gradeImageAtlas");
			Temp._gradeImage = UtilXml.GetAttrVal_S(node, "gradeImage");
			Temp._levelLabel = UtilXml.GetAttrVal_S(node, "levelLabel");
			Temp._nameLabel = UtilXml.GetAttrVal_S(node, "nameLabel");
			Temp._battleStatBackgroundColor = UtilXml.GetAttrVal_S(node, "battleStatBackgroundColor");
			Temp._battleStatStatLabel = UtilXml.GetAttrVal_S(node, "battleStatStatLabel");
			Temp._battleStatStaticLabel = UtilXml.GetAttrVal_S(node, "battleStatStaticLabel");
			Temp._manageStatBackgroundColor = UtilXml.GetAttrVal_S(node, "manageStatBackgroundColor");
			Temp._manageStatStatLabel = UtilXml.GetAttrVal_S(node, "manageStatStatLabel");
			Temp._manageStatStaticLabel = UtilXml.GetAttrVal_S(node, "manageStatStaticLabel");
			// Keyed by index, which GetMonsterGrade looks up. The label and color columns are
			// stored as raw text.
			_dicDesignMonsterGrade.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/monsterEnchant.
	/// </summary>
	private IEnumerator xmlLoadMonsterEnchant()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monsterEnchant");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMonsterEnchant.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMonsterEnchant Temp = new DesignMonsterEnchant();
			Temp._monsterId = UtilXml.GetAttrVal_I(node, "monsterId");
			// The grade is narrowed to a byte and used as the inner key, matching the (byte) cast
			// in GetMonsterEnchant.
			Temp._grade = (byte)UtilXml.GetAttrVal_I(node, "grade");
			Temp._plusHp = UtilXml.GetAttrVal_I(node, "plusHp");
			Temp._plusAttack = UtilXml.GetAttrVal_I(node, "plusAttack");
			Temp._plusAttack_m = UtilXml.GetAttrVal_I(node, "plusAttack_m");
			Temp._plusDefense = UtilXml.GetAttrVal_I(node, "plusDefense");
			// The needed items are two separate lists, not a pair map. Repeats are kept, and the
			// lists may differ in length; pairing them by position is left to the code that reads
			// them.
			ReadList(Temp._needItemTypeList, UtilXml.GetAttrVal_S(node, "needItemType"), int.Parse);
			ReadList(Temp._needItemValueList, UtilXml.GetAttrVal_S(node, "needItemValue"), int.Parse);
			// Filed under monster id, then grade. A repeated pair keeps the later row, and
			// GetDesignMonsterMaxEnchant reads the grade keys.
			AddToMap(_dicDesignMonsterEnchant, Temp._monsterId, Temp._grade, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/monsterEvent.
	/// </summary>
	private IEnumerator xmlLoadMonsterEvent()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monsterEvent");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_designMonsterEventList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMonsterEvent Temp = new DesignMonsterEvent();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			// A malformed date throws out of ReadDate and ends this loader midway.
			Temp._startDate = ReadDate(node, "startDate");
			Temp._endDate = ReadDate(node, "endDate");
			Temp._eventGroup = UtilXml.GetAttrVal_I(node, "eventGroup");
			// A keyless list in file order; rows with the same id are all kept.
			_designMonsterEventList.Add(Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/monsterEventGroup.
	/// </summary>
	private IEnumerator xmlLoadMonsterEventGroup()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monsterEventGroup");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_designMonsterEventGroupList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMonsterEventGroup Temp = new DesignMonsterEventGroup();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._group = UtilXml.GetAttrVal_I(node, "group");
			// monsterGrade is narrowed to a short.
			Temp._monsterGrade = (short)UtilXml.GetAttrVal_I(node, "monsterGrade");
			Temp._seed = UtilXml.GetAttrVal_I(node, "seed");
			Temp._monsterId = UtilXml.GetAttrVal_I(node, "monsterId");
			// Group rows stay in one flat list; nothing here indexes them by group.
			_designMonsterEventGroupList.Add(Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/camp.
	/// </summary>
	private IEnumerator xmlLoadCamp()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "camp");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCamp.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCamp Temp = new DesignCamp();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			// Add throws on a repeated camp index.
			_dicDesignCamp.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/character.
	/// </summary>
	private IEnumerator xmlLoadCharacter()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "character");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCharacter.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCharacter Temp = new DesignCharacter();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._job = UtilXml.GetAttrVal_I(node, "job");
			Temp._fightType = (byte)UtilXml.GetAttrVal_I(node, "fightType");
			Temp._attackType = UtilXml.GetAttrVal_I(node, "attackType");
			Temp._hp = UtilXml.GetAttrVal_I(node, "hp");
			Temp._attack = UtilXml.GetAttrVal_I(node, "attack");
			Temp._attack_m = UtilXml.GetAttrVal_I(node, "attack_m");
			Temp._defense = UtilXml.GetAttrVal_I(node, "defense");
			Temp._mobility = UtilXml.GetAttrVal_I(node, "mobility");
			Temp._lucky = UtilXml.GetAttrVal_I(node, "lucky");
			Temp._search = UtilXml.GetAttrVal_I(node, "search");
			Temp._produce = UtilXml.GetAttrVal_I(node, "produce");
			Temp._excavate = UtilXml.GetAttrVal_I(node, "excavate");
			Temp._transport = UtilXml.GetAttrVal_I(node, "transport");
			Temp._growHp = UtilXml.GetAttrVal_I(node, "growHp");
			Temp._growAttack = UtilXml.GetAttrVal_I(node, "growAttack");
			Temp._growAttack_m = UtilXml.GetAttrVal_I(node, "growAttack_m");
			Temp._growDefense = UtilXml.GetAttrVal_I(node, "growDefense");
			Temp._growMobility = UtilXml.GetAttrVal_I(node, "growMobility");
			Temp._growLucky = UtilXml.GetAttrVal_I(node, "growLucky");
			Temp._growSearch = UtilXml.GetAttrVal_I(node, "growSearch");
			Temp._growProduce = UtilXml.GetAttrVal_I(node, "growProduce");
			Temp._growExcavate = UtilXml.GetAttrVal_I(node, "growExcavate");
			Temp._growTransport = UtilXml.GetAttrVal_I(node, "growTransport");
			Temp._moveSpeed = UtilXml.GetAttrVal_I(node, "moveSpeed");
			// attackSpeed and effectSize are parsed with InvariantCulture; text that does not
			// parse leaves 0.
			float.TryParse(UtilXml.GetAttrVal_S(node, "attackSpeed"), NumberStyles.Float, CultureInfo.InvariantCulture, out Temp._attackSpeed);
			Temp._attackDistance = UtilXml.GetAttrVal_I(node, "attackDistance");
			Temp._criticalChance = UtilXml.GetAttrVal_I(node, "criticalChance");
			Temp._criticalDamage = UtilXml.GetAttrVal_I(node, "criticalDamage");
			Temp._hair = UtilXml.GetAttrVal_I(node, "hair");
			Temp._face = UtilXml.GetAttrVal_I(node, "face");
			Temp._body = UtilXml.GetAttrVal_I(node, "body");
			Temp._weapon = UtilXml.GetAttrVal_I(node, "weapon");
			Temp._foot = UtilXml.GetAttrVal_I(node, "foot");
			Temp._promotionType = UtilXml.GetAttrVal_I(node, "promotionType");
			Temp._baseSkill = UtilXml.GetAttrVal_I(node, "baseSkill");
			Temp._skill1 = UtilXml.GetAttrVal_I(node, "skill1");
			Temp._skill2 = UtilXml.GetAttrVal_I(node, "skill2");
			Temp._skill3 = UtilXml.GetAttrVal_I(node, "skill3");
			Temp._skill4 = UtilXml.GetAttrVal_I(node, "skill4");
			Temp._skill5 = UtilXml.GetAttrVal_I(node, "skill5");
			Temp._skill6 = UtilXml.GetAttrVal_I(node, "skill6");
			Temp._skill7 = UtilXml.GetAttrVal_I(node, "skill7");
			Temp._skill8 = UtilXml.GetAttrVal_I(node, "skill8");
			Temp._skill9 = UtilXml.GetAttrVal_I(node, "skill9");
			Temp._skill10 = UtilXml.GetAttrVal_I(node, "skill10");
			Temp._characterSize = UtilXml.GetAttrVal_I(node, "characterSize");
			float.TryParse(UtilXml.GetAttrVal_S(node, "effectSize"), NumberStyles.Float, CultureInfo.InvariantCulture, out Temp._effectSize);
			Temp._spineFolder = UtilXml.GetAttrVal_S(node, "spineFolder");
			Temp._spineData = UtilXml.GetAttrVal_S(node, "spineData");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._characterAniOnce = UtilXml.GetAttrVal_S(node, "characterAniOnce");
			Temp._characterSkinOnce = UtilXml.GetAttrVal_S(node, "characterSkinOnce");
			Temp._characterAniLoop = UtilXml.GetAttrVal_S(node, "characterAniLoop");
			Temp._characterSkinLoop = UtilXml.GetAttrVal_S(node, "characterSkinLoop");
			Temp._order = UtilXml.GetAttrVal_I(node, "order");
			// Both flags need the exact value 1.
			Temp._isLord = UtilXml.GetAttrVal_I(node, "isLord") == 1;
			Temp._isAlbum = UtilXml.GetAttrVal_I(node, "isAlbum") == 1;
			// honorVestitureType is narrowed to a byte.
			Temp._honorVestitureType = (byte)UtilXml.GetAttrVal_I(node, "honorVestitureType");
			Temp._camp = UtilXml.GetAttrVal_I(node, "camp");
			Temp._country = UtilXml.GetAttrVal_I(node, "country");
			Temp._attributeStat = UtilXml.GetAttrVal_I(node, "attributeStat");
			Temp._backgroundFolder = UtilXml.GetAttrVal_S(node, "backgroundFolder");
			Temp._backgroundAtlas = UtilXml.GetAttrVal_S(node, "backgroundAtlas");
			Temp._backgroundImage = UtilXml.GetAttrVal_S(node, "backgroundImage");
			// The skill list is the base skill then the slots skill1..skill10 by position (the lord code reads slot i at index i).
			foreach (int skill in new int[] { Temp._baseSkill, Temp._skill1, Temp._skill2, Temp._skill3, Temp._skill4, Temp._skill5, Temp._skill6, Temp._skill7, Temp._skill8, Temp._skill9, Temp._skill10 }) { Temp._skillList.Add(skill); }
			// Add throws on a repeated index. The loop above appends eleven entries, zeros
			// included, so slot numbers stay usable as positions.
			_dicDesignCharacter.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/characterGrade.
	/// </summary>
	private IEnumerator xmlLoadCharacterGrade()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterGrade");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCharacterGrade.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCharacterGrade Temp = new DesignCharacterGrade();
			Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			// maxLevel is what GetDesignCharacterMaxLevel takes the largest of.
			Temp._maxLevel = UtilXml.GetAttrVal_I(node, "maxLevel");
			Temp._itemSlot = UtilXml.GetAttrVal_I(node, "itemSlot");
			Temp._skillSlot = UtilXml.GetAttrVal_I(node, "skillSlot");
			Temp._salePrice = UtilXml.GetAttrVal_I(node, "salePrice");
			Temp._gachaEffectProbability1 = UtilXml.GetAttrVal_I(node, "gachaEffectProbability1");
			Temp._gachaEffectProbability2 = UtilXml.GetAttrVal_I(node, "gachaEffectProbability2");
			Temp._gachaEffectProbability3 = UtilXml.GetAttrVal_I(node, "gachaEffectProbability3");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._levelLabel = UtilXml.GetAttrVal_S(node, "levelLabel");
			Temp._nameLabel = UtilXml.GetAttrVal_S(node, "nameLabel");
			Temp._battleStatBackgroundColor = UtilXml.GetAttrVal_S(node, "battleStatBackgroundColor");
			Temp._battleStatStatLabel = UtilXml.GetAttrVal_S(node, "battleStatStatLabel");
			Temp._battleStatStaticLabel = UtilXml.GetAttrVal_S(node, "battleStatStaticLabel");
			Temp._exploreStatBackgroundColor = UtilXml.GetAttrVal_S(node, "exploreStatBackgroundColor");
			Temp._exploreStatStatLabel = UtilXml.GetAttrVal_S(node, "exploreStatStatLabel");
			Temp._exploreStatStaticLabel = UtilXml.GetAttrVal_S(node, "exploreStatStaticLabel");
			Temp._manageStatBackgroundColor = UtilXml.GetAttrVal_S(node, "manageStatBackgroundColor");
			Temp._manageStatStatLabel = UtilXml.GetAttrVal_S(node, "manageStatStatLabel");
			Temp._manageStatStaticLabel = UtilXml.GetAttrVal_S(node, "manageStatStaticLabel");
			// Keyed by the grade value itself, which GetDesignCharacterGrade looks up. Add throws
			// on a repeated grade.
			_dicDesignCharacterGrade.Add(Temp._grade, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/characterJob.
	/// </summary>
	private IEnumerator xmlLoadCharacterJob()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterJob");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCharacterJob.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCharacterJob Temp = new DesignCharacterJob();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			// jobGrade ties a job to the job-grade rows loaded by xmlLoadCharacterJobGrade.
			Temp._jobGrade = UtilXml.GetAttrVal_I(node, "jobGrade");
			_dicDesignCharacterJob.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/characterJobGrade.
	/// </summary>
	private IEnumerator xmlLoadCharacterJobGrade()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterJobGrade");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCharacterJobGrade.Clear();
		_dicDesignCharacterJobGradeByJobGrade.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCharacterJobGrade Temp = new DesignCharacterJobGrade();
			Temp._jobGrade = UtilXml.GetAttrVal_I(node, "jobGrade");
			Temp._characterGrade = UtilXml.GetAttrVal_I(node, "characterGrade");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._jobGradeImageFolder = UtilXml.GetAttrVal_S(node, "jobGradeImageFolder");
			Temp._jobGradeImageAtlas = UtilXml.GetAttrVal_S(node, "jobGradeImageAtlas");
			Temp._jobGradeImage = UtilXml.GetAttrVal_S(node, "jobGradeImage");
			Temp._jobGradeBackgroundFolder = UtilXml.GetAttrVal_S(node, "jobGradeBackgroundFolder");
			Temp._jobGradeBackgroundAtlas = UtilXml.GetAttrVal_S(node, "jobGradeBackgroundAtlas");
			Temp._jobGradeBackground = UtilXml.GetAttrVal_S(node, "jobGradeBackground");
			Temp._jobGradeFrameFolder = UtilXml.GetAttrVal_S(node, "jobGradeFrameFolder");
			Temp._jobGradeFrameAtlas = UtilXml.GetAttrVal_S(node, "jobGradeFrameAtlas");
			Temp._jobGradeFrame = UtilXml.GetAttrVal_S(node, "jobGradeFrame");
			// The list keeps file order, which the one-argument GetDesignCharacterJobGrade relies
			// on for its first match.
			_dicDesignCharacterJobGrade.Add(Temp);
			// The nested map serves the two-argument overload and keeps the later row of a
			// repeated pair.
			AddToMap(_dicDesignCharacterJobGradeByJobGrade, Temp._jobGrade, Temp._characterGrade, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/characterPromotion.
	/// </summary>
	private IEnumerator xmlLoadCharacterPromotion()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterPromotion");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCharacterPromotion.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCharacterPromotion Temp = new DesignCharacterPromotion();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			// GetGradePromotion matches on type and grade by scanning the rows, so the index key
			// plays no part in that lookup.
			Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
			Temp._price = UtilXml.GetAttrVal_I(node, "price");
			// The six item slots and six counts are separate fields paired by number: item1 goes
			// with itemCount1.
			Temp._item1 = UtilXml.GetAttrVal_I(node, "item1");
			Temp._item2 = UtilXml.GetAttrVal_I(node, "item2");
			Temp._item3 = UtilXml.GetAttrVal_I(node, "item3");
			Temp._item4 = UtilXml.GetAttrVal_I(node, "item4");
			Temp._item5 = UtilXml.GetAttrVal_I(node, "item5");
			Temp._item6 = UtilXml.GetAttrVal_I(node, "item6");
			Temp._itemCount1 = UtilXml.GetAttrVal_I(node, "itemCount1");
			Temp._itemCount2 = UtilXml.GetAttrVal_I(node, "itemCount2");
			Temp._itemCount3 = UtilXml.GetAttrVal_I(node, "itemCount3");
			Temp._itemCount4 = UtilXml.GetAttrVal_I(node, "itemCount4");
			Temp._itemCount5 = UtilXml.GetAttrVal_I(node, "itemCount5");
			Temp._itemCount6 = UtilXml.GetAttrVal_I(node, "itemCount6");
			Temp._plusHp = UtilXml.GetAttrVal_I(node, "plusHp");
			Temp._plusAttack = UtilXml.GetAttrVal_I(node, "plusAttack");
			Temp._plusAttack_m = UtilXml.GetAttrVal_I(node, "plusAttack_m");
			Temp._plusDefense = UtilXml.GetAttrVal_I(node, "plusDefense");
			Temp._plusMobility = UtilXml.GetAttrVal_I(node, "plusMobility");
			Temp._plusLucky = UtilXml.GetAttrVal_I(node, "plusLucky");
			Temp._plusSearch = UtilXml.GetAttrVal_I(node, "plusSearch");
			Temp._plusProduce = UtilXml.GetAttrVal_I(node, "plusProduce");
			Temp._plusExcavate = UtilXml.GetAttrVal_I(node, "plusExcavate");
			Temp._plusTransport = UtilXml.GetAttrVal_I(node, "plusTransport");
			_dicDesignCharacterPromotion.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/characterUpgradePrice.
	/// </summary>
	private IEnumerator xmlLoadCharacterUpgradePrice()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterUpgradePrice");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCharacterUpgradePrice.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCharacterUpgradePrice Temp = new DesignCharacterUpgradePrice();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._jobGrade = UtilXml.GetAttrVal_I(node, "jobGrade");
			Temp._level = UtilXml.GetAttrVal_I(node, "level");
			Temp._upgradePrice = UtilXml.GetAttrVal_I(node, "upgradePrice");
			// Keyed by index, but GetUpgradePrice finds rows by scanning for jobGrade and level,
			// so two rows with the same pair leave the result to enumeration order.
			_dicDesignCharacterUpgradePrice.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/characterEnchant.
	/// </summary>
	private IEnumerator xmlLoadCharacterEnchant()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterEnchant");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCharacterEnchant.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCharacterEnchant Temp = new DesignCharacterEnchant();
			Temp._characterId = UtilXml.GetAttrVal_I(node, "characterId");
			// The grade is narrowed to a byte, matching the (byte) cast in GetCharacterEnchant.
			Temp._grade = (byte)UtilXml.GetAttrVal_I(node, "grade");
			Temp._needCharacterGrade = UtilXml.GetAttrVal_I(node, "needCharacterGrade");
			Temp._plusHp = UtilXml.GetAttrVal_I(node, "plusHp");
			Temp._plusAttack = UtilXml.GetAttrVal_I(node, "plusAttack");
			Temp._plusAttack_m = UtilXml.GetAttrVal_I(node, "plusAttack_m");
			Temp._plusDefense = UtilXml.GetAttrVal_I(node, "plusDefense");
			Temp._plusMobility = UtilXml.GetAttrVal_I(node, "plusMobility");
			Temp._plusLucky = UtilXml.GetAttrVal_I(node, "plusLucky");
			Temp._plusSearch = UtilXml.GetAttrVal_I(node, "plusSearch");
			Temp._plusProduce = UtilXml.GetAttrVal_I(node, "plusProduce");
			Temp._plusExcavate = UtilXml.GetAttrVal_I(node, "plusExcavate");
			Temp._plusTransport = UtilXml.GetAttrVal_I(node, "plusTransport");
			// As with monster enchants, these are two separate lists paired only by position.
			ReadList(Temp._needItemTypeList, UtilXml.GetAttrVal_S(node, "needItemType"), int.Parse);
			ReadList(Temp._needItemValueList, UtilXml.GetAttrVal_S(node, "needItemValue"), int.Parse);
			// Filed under character id, then grade; a repeated pair keeps the later row.
			AddToMap(_dicDesignCharacterEnchant, Temp._characterId, Temp._grade, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/characterFunction.
	/// </summary>
	private IEnumerator xmlLoadCharacterFunction()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterFunction");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCharacterFunction.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCharacterFunction Temp = new DesignCharacterFunction();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			// formatType is narrowed to a byte.
			Temp._formatType = (byte)UtilXml.GetAttrVal_I(node, "formatType");
			Temp._description = UtilXml.GetAttrVal_I(node, "description");
			_dicDesignCharacterFunction.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/characterRecruit.
	/// </summary>
	private IEnumerator xmlLoadCharacterRecruit()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterRecruit");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCharacterRecruit.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCharacterRecruit Temp = new DesignCharacterRecruit();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._charId = UtilXml.GetAttrVal_I(node, "charId");
			Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
			Temp._saleItemType = UtilXml.GetAttrVal_I(node, "saleItemType");
			// saleItemValue is parsed as a long with TryParse; text that does not parse leaves 0.
			long.TryParse(UtilXml.GetAttrVal_S(node, "saleItemValue"), out Temp._saleItemValue);
			// recruitItemType values become keys, so a repeated type keeps the later value.
			ReadPairs(Temp._recruitItemList, UtilXml.GetAttrVal_S(node, "recruitItemType"), UtilXml.GetAttrVal_S(node, "recruitItemValue"));
			_dicDesignCharacterRecruit.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/characterGacha.
	/// </summary>
	private IEnumerator xmlLoadCharacterGacha()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterGacha");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCharacterGacha.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCharacterGacha Temp = new DesignCharacterGacha();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			// Both times go through ReadDate, so an empty cell gives DateTime.MinValue and a
			// malformed one ends the load.
			Temp._startTime = ReadDate(node, "startTime");
			Temp._endTime = ReadDate(node, "endTime");
			Temp._order = UtilXml.GetAttrVal_I(node, "order");
			Temp._saleType = UtilXml.GetAttrVal_I(node, "saleType");
			Temp._price = UtilXml.GetAttrVal_I(node, "price");
			Temp._freeSaleCoolTime = UtilXml.GetAttrVal_I(node, "freeSaleCoolTime");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._longDescription = UtilXml.GetAttrVal_I(node, "longDescription");
			Temp._gachaGroupId = UtilXml.GetAttrVal_I(node, "gachaGroupId");
			Temp._gachaCount = UtilXml.GetAttrVal_I(node, "gachaCount");
			Temp._lastGachaGroupId = UtilXml.GetAttrVal_I(node, "lastGachaGroupId");
			Temp._buttonUrl = UtilXml.GetAttrVal_S(node, "buttonUrl");
			Temp._bannerUrl = UtilXml.GetAttrVal_S(node, "bannerUrl");
			Temp._stepGroup = UtilXml.GetAttrVal_I(node, "stepGroup");
			Temp._step = UtilXml.GetAttrVal_I(node, "step");
			Temp._stepCompleteValue = UtilXml.GetAttrVal_I(node, "stepCompleteValue");
			Temp._limitCount = UtilXml.GetAttrVal_I(node, "limitCount");
			Temp._groupId = UtilXml.GetAttrVal_I(node, "groupId");
			// Add throws on a repeated index.
			_dicDesignCharacterGacha.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/characterGachaGroup.
	/// </summary>
	private IEnumerator xmlLoadCharacterGachaGroup()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "characterGachaGroup");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCharacterGachaGroup.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignCharacterGachaGroup Temp = new DesignCharacterGachaGroup();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._groupId = UtilXml.GetAttrVal_I(node, "groupId");
			Temp._characterId = UtilXml.GetAttrVal_I(node, "characterId");
			Temp._characterSeed = UtilXml.GetAttrVal_I(node, "characterSeed");
			Temp._pickUp = UtilXml.GetAttrVal_I(node, "pickUp") == 1;
			// gradeType and gradeValue become a map on _grade: "3,4" with "70,30" gives grade 3 →
			// 70 and grade 4 → 30.
			ReadPairs(Temp._grade, UtilXml.GetAttrVal_S(node, "gradeType"), UtilXml.GetAttrVal_S(node, "gradeValue"));
			// Rows are grouped by groupId in file order for getDesignGachaGroup.
			AddToList(_dicDesignCharacterGachaGroup, Temp._groupId, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/monsterGachaGroup.
	/// </summary>
	private IEnumerator xmlLoadMonsterGachaGroup()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "monsterGachaGroup");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignMonsterGachaGroup.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignMonsterGachaGroup Temp = new DesignMonsterGachaGroup();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._groupId = UtilXml.GetAttrVal_I(node, "groupId");
			Temp._monsterId = UtilXml.GetAttrVal_I(node, "monsterId");
			Temp._monsterSeed = UtilXml.GetAttrVal_I(node, "monsterSeed");
			// Grouped by groupId in file order for getDesignMonsterGachaGroup.
			AddToList(_dicDesignMonsterGachaGroup, Temp._groupId, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/itemGachaGroup.
	/// </summary>
	private IEnumerator xmlLoadItemGachaGroup()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "itemGachaGroup");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignItemGachaGroup.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignItemGachaGroup Temp = new DesignItemGachaGroup();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._groupId = UtilXml.GetAttrVal_I(node, "groupId");
			Temp._itemId = UtilXml.GetAttrVal_I(node, "itemId");
			Temp._itemSeed = UtilXml.GetAttrVal_I(node, "itemSeed");
			// Grouped by groupId in file order for getDesignItemGachaGroup.
			AddToList(_dicDesignItemGachaGroup, Temp._groupId, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/scheduleSeason.
	/// </summary>
	private IEnumerator xmlLoadScheduleSeason()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "scheduleSeason");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignScheduleSeason.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignScheduleSeason Temp = new DesignScheduleSeason();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._iconFolder = UtilXml.GetAttrVal_S(node, "iconFolder");
			Temp._iconAtlas = UtilXml.GetAttrVal_S(node, "iconAtlas");
			Temp._icon = UtilXml.GetAttrVal_S(node, "icon");
			Temp._iconShadow = UtilXml.GetAttrVal_S(node, "iconShadow");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._turnGauge = UtilXml.GetAttrVal_S(node, "turnGauge");
			Temp._monthGauge = UtilXml.GetAttrVal_S(node, "monthGauge");
			// Add throws on a repeated season index.
			_dicDesignScheduleSeason.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/world.
	/// </summary>
	private IEnumerator xmlLoadWorld()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "world");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignWorld.Clear();
		// The by-group and by-explore-type maps are cleared with the main map. The explore loaders
		// read the explore-type map, so it must be rebuilt before they run.
		_dicDesignWorldSameGroup.Clear();
		_dicDesignWorldFromExploreType.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignWorld Temp = new DesignWorld();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
			// type and group are narrowed to shorts.
			Temp._type = (short)UtilXml.GetAttrVal_I(node, "type");
			Temp._group = (short)UtilXml.GetAttrVal_I(node, "group");
			Temp._imgae = UtilXml.GetAttrVal_S(node, "imgae");
			Temp._extent = UtilXml.GetAttrVal_I(node, "extent");
			Temp._rugged = UtilXml.GetAttrVal_I(node, "rugged");
			Temp._dangerous = UtilXml.GetAttrVal_I(node, "dangerous");
			Temp._extentValue = UtilXml.GetAttrVal_I(node, "extentValue");
			Temp._ruggedValue = UtilXml.GetAttrVal_I(node, "ruggedValue");
			Temp._dangerousValue = UtilXml.GetAttrVal_I(node, "dangerousValue");
			Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._needIntimacyType = UtilXml.GetAttrVal_I(node, "needIntimacyType");
			Temp._needIntimacyValue = UtilXml.GetAttrVal_I(node, "needIntimacyValue");
			Temp._needExplorePoint = UtilXml.GetAttrVal_I(node, "needExplorePoint");
			Temp._needIntimacyPoint1 = UtilXml.GetAttrVal_I(node, "needIntimacyPoint1");
			Temp._needIntimacyPoint2 = UtilXml.GetAttrVal_I(node, "needIntimacyPoint2");
			Temp._needIntimacyPoint3 = UtilXml.GetAttrVal_I(node, "needIntimacyPoint3");
			Temp._needIntimacyPoint4 = UtilXml.GetAttrVal_I(node, "needIntimacyPoint4");
			// One integer whose decimal digits each name an explore type;
			// GetWorldRandomExploreTypeByIndex reads it digit by digit.
			Temp._randomExploreType = UtilXml.GetAttrVal_I(node, "randomExploreType");
			Temp._exploreMinTurn = UtilXml.GetAttrVal_I(node, "exploreMinTurn");
			Temp._needMobilityStat = UtilXml.GetAttrVal_I(node, "needMobilityStat");
			Temp._needProduce = UtilXml.GetAttrVal_I(node, "needProduce");
			Temp._needTransport = UtilXml.GetAttrVal_I(node, "needTransport");
			Temp._needExcavate = UtilXml.GetAttrVal_I(node, "needExcavate");
			Temp._recommendItem = UtilXml.GetAttrVal_I(node, "recommendItem");
			Temp._suppressorBuildPrice = UtilXml.GetAttrVal_I(node, "suppressorBuildPrice");
			// openArea, defenseMonster and buffSkill are plain id lists.
			ReadList(Temp._openAreaList, UtilXml.GetAttrVal_S(node, "openArea"), int.Parse);
			ReadList(Temp._defenseMonsterList, UtilXml.GetAttrVal_S(node, "defenseMonster"), int.Parse);
			ReadList(Temp._buffSkillList, UtilXml.GetAttrVal_S(node, "buffSkill"), int.Parse);
			// These three pair maps are keyed by their Type column; a repeated type keeps its
			// later value.
			ReadPairs(Temp._needFightItemList, UtilXml.GetAttrVal_S(node, "needFightItemType"), UtilXml.GetAttrVal_S(node, "needFightItemValue"));
			ReadPairs(Temp._exploreNeedItemList, UtilXml.GetAttrVal_S(node, "exploreNeedItemType"), UtilXml.GetAttrVal_S(node, "exploreNeedItemValue"));
			ReadPairs(Temp._rewardItemList, UtilXml.GetAttrVal_S(node, "rewardItemType"), UtilXml.GetAttrVal_S(node, "rewardItemValue"));
			ReadList(Temp._needSuppressorValueList, UtilXml.GetAttrVal_S(node, "needSuppressorValue"), int.Parse);
			ReadList(Temp._suppressorBoostPriceList, UtilXml.GetAttrVal_S(node, "suppressorBoostPrice"), int.Parse);
			_dicDesignWorld.Add(Temp._index, Temp);
			// After this grouping by _group, the digits are filed from the right: 31245 files the
			// world under 5, 4, 2, 1 and 3. A 0 digit inside, as in 105, files it under 0, a
			// repeated digit files the same world again, and a value of 0 or less files it
			// nowhere.
			AddToList(_dicDesignWorldSameGroup, Temp._group, Temp);
			// Each digit of randomExploreType is one explore type the world offers (e.g. 31245).
			for (int value = Temp._randomExploreType; value > 0; value /= 10) { AddToMap(_dicDesignWorldFromExploreType, value % 10, Temp._index, Temp); }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/worldType.
	/// </summary>
	private IEnumerator xmlLoadWorldType()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "worldType");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignWorldType.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignWorldType Temp = new DesignWorldType();
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			// charJobs is a plain list of job values.
			ReadList(Temp._charJobs, UtilXml.GetAttrVal_S(node, "charJobs"), int.Parse);
			Temp._explorePenalty = UtilXml.GetAttrVal_I(node, "explorePenalty");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			_dicDesignWorldType.Add(Temp._type, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/worldGroup.
	/// </summary>
	private IEnumerator xmlLoadWorldGroup()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "worldGroup");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignWorldGroup.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignWorldGroup Temp = new DesignWorldGroup();
			// The group is narrowed to a short and used as the key.
			Temp._group = (short)UtilXml.GetAttrVal_I(node, "group");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			_dicDesignWorldGroup.Add(Temp._group, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/honor.
	/// </summary>
	private IEnumerator xmlLoadHonor()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "honor");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignHonor.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignHonor Temp = new DesignHonor();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			// _point is the value that GetDesignHonorByPoint and IsMaxHonor compare.
			Temp._point = UtilXml.GetAttrVal_I(node, "point");
			// honorLevel and subHonorLevel are narrowed to bytes.
			Temp._honorLevel = (byte)UtilXml.GetAttrVal_I(node, "honorLevel");
			Temp._subHonorLevel = (byte)UtilXml.GetAttrVal_I(node, "subHonorLevel");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._subName = UtilXml.GetAttrVal_I(node, "subName");
			// honorVestiture is the value FindNextHonorVestiturePossible filters on.
			Temp._honorVestiture = UtilXml.GetAttrVal_I(node, "honorVestiture");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._getIndustryPoint = UtilXml.GetAttrVal_I(node, "getIndustryPoint");
			Temp._worldExplorePrice = UtilXml.GetAttrVal_I(node, "worldExplorePrice");
			Temp._maxExplore = UtilXml.GetAttrVal_I(node, "maxExplore");
			Temp._maxDungeon = UtilXml.GetAttrVal_I(node, "maxDungeon");
			Temp._maxEssence = UtilXml.GetAttrVal_I(node, "maxEssence");
			Temp._maxFriend = UtilXml.GetAttrVal_I(node, "maxFriend");
			Temp._cardFolder = UtilXml.GetAttrVal_S(node, "cardFolder");
			Temp._cardAtlas = UtilXml.GetAttrVal_S(node, "cardAtlas");
			Temp._cardImage = UtilXml.GetAttrVal_S(node, "cardImage");
			Temp._backFolder = UtilXml.GetAttrVal_S(node, "backFolder");
			Temp._backAtlas = UtilXml.GetAttrVal_S(node, "backAtlas");
			Temp._backImage = UtilXml.GetAttrVal_S(node, "backImage");
			Temp._maxCamp = (short)UtilXml.GetAttrVal_I(node, "maxCamp");
			Temp._downFriendRecommend = UtilXml.GetAttrVal_I(node, "downFriendRecommend");
			Temp._upFriendRecommend = UtilXml.GetAttrVal_I(node, "upFriendRecommend");
			Temp._prevPoint = UtilXml.GetAttrVal_I(node, "prevPoint");
			// The reward pairs and the two point lists are parsed from their comma columns.
			ReadPairs(Temp._rewardItemList, UtilXml.GetAttrVal_S(node, "rewardItemType"), UtilXml.GetAttrVal_S(node, "rewardItemValue"));
			ReadList(Temp._worldExploreDownPoint, UtilXml.GetAttrVal_S(node, "worldExploreDownPoint"), int.Parse);
			ReadList(Temp._worldExploreUpPoint, UtilXml.GetAttrVal_S(node, "worldExploreUpPoint"), int.Parse);
			// Add throws on a repeated honor index.
			_dicDesignHonor.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/honorPoint.
	/// </summary>
	private IEnumerator xmlLoadHonorPoint()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "honorPoint");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignHonorPoint.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignHonorPoint Temp = new DesignHonorPoint();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			// GetHonorPoint treats pointGapMin and pointGapMax as inclusive bounds on the weight
			// gap, and compares type with the battle type cast to int.
			Temp._pointGapMin = UtilXml.GetAttrVal_I(node, "pointGapMin");
			Temp._pointGapMax = UtilXml.GetAttrVal_I(node, "pointGapMax");
			Temp._getPoint = UtilXml.GetAttrVal_I(node, "getPoint");
			_dicDesignHonorPoint.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/intimacy.
	/// </summary>
	private IEnumerator xmlLoadIntimacy()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "intimacy");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignIntimacy.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignIntimacy Temp = new DesignIntimacy();
			Temp._id = UtilXml.GetAttrVal_I(node, "id");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			// Add throws on a repeated intimacy id.
			_dicDesignIntimacy.Add(Temp._id, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/exploreItem.
	/// </summary>
	private IEnumerator xmlLoadExploreItem()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "exploreItem");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignExploreItem.Clear();
		_dicDesignExploreItemFromItemIdToWorldList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			// The row goes into the flat list that GetExploreItemSameType searches. Through the
			// world map it also goes into the index from item id to worlds.
			DesignExplore Temp = ReadExplore(node);
			_dicDesignExploreItem.Add(Temp);
			// A target is found in every world that offers the explore type.
			Dictionary<int, DesignWorld> worlds = null;
			// Only worlds already in _dicDesignWorldFromExploreType are linked, so an explore type
			// that no world offers links the item to nothing. The world index is the inner key, so
			// several rows for one item list each world once.
			if (_dicDesignWorldFromExploreType.TryGetValue(Temp._type, out worlds)) { foreach (DesignWorld world in worlds.Values) { AddToMap(_dicDesignExploreItemFromItemIdToWorldList, Temp._id, world._index, world); } }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/exploreMonster.
	/// </summary>
	private IEnumerator xmlLoadExploreMonster()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "exploreMonster");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignExploreMonster.Clear();
		_dicDesignExploreMonsterFromMonsterIdToWorldList.Clear();
		_dicDesignExploreMonsterFallenEventList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignExplore Temp = ReadExplore(node);
			// Besides the world links, the fallen list below keeps each id once through Contains,
			// a linear check per row.
			_dicDesignExploreMonster.Add(Temp);
			// A target is found in every world that offers the explore type.
			Dictionary<int, DesignWorld> worlds = null;
			// Same linking as the item table, from monster id to worlds.
			if (_dicDesignWorldFromExploreType.TryGetValue(Temp._type, out worlds)) { foreach (DesignWorld world in worlds.Values) { AddToMap(_dicDesignExploreMonsterFromMonsterIdToWorldList, Temp._id, world._index, world); } }
			// eventType 2 marks a fallen (event) find.
			if (Temp._eventType == 2 && !_dicDesignExploreMonsterFallenEventList.Contains(Temp._id)) { _dicDesignExploreMonsterFallenEventList.Add(Temp._id); }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/exploreDungeon.
	/// </summary>
	private IEnumerator xmlLoadExploreDungeon()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "exploreDungeon");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignExploreDungeon.Clear();
		_dicDesignExploreDungeonFromDungeonIdToWorldList.Clear();
		_dicDesignExploreDungeonFallenEventList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignExplore Temp = ReadExplore(node);
			// Same flat list and world linking as the monster table, from dungeon id to worlds,
			// plus its own fallen list.
			_dicDesignExploreDungeon.Add(Temp);
			// A target is found in every world that offers the explore type.
			Dictionary<int, DesignWorld> worlds = null;
			if (_dicDesignWorldFromExploreType.TryGetValue(Temp._type, out worlds)) { foreach (DesignWorld world in worlds.Values) { AddToMap(_dicDesignExploreDungeonFromDungeonIdToWorldList, Temp._id, world._index, world); } }
			// eventType 2 marks a fallen (event) find.
			if (Temp._eventType == 2 && !_dicDesignExploreDungeonFallenEventList.Contains(Temp._id)) { _dicDesignExploreDungeonFallenEventList.Add(Temp._id); }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/exploreSpecialDungeon.
	/// </summary>
	private IEnumerator xmlLoadExploreSpecialDungeon()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "exploreSpecialDungeon");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignExploreSpecialDungeon.Clear();
		_dicDesignExploreSpecialDungeonFromDungeonIdToWorldList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignExplore Temp = ReadExplore(node);
			// Unlike the other dungeon table, no fallen list is built here.
			// GetExploreDungeonFromDungeonIdToWorldList reads this map only when the normal
			// dungeon map has no worlds for the id.
			_dicDesignExploreSpecialDungeon.Add(Temp);
			// A target is found in every world that offers the explore type.
			Dictionary<int, DesignWorld> worlds = null;
			// Links each special dungeon id to every world that offers its explore type.
			if (_dicDesignWorldFromExploreType.TryGetValue(Temp._type, out worlds)) { foreach (DesignWorld world in worlds.Values) { AddToMap(_dicDesignExploreSpecialDungeonFromDungeonIdToWorldList, Temp._id, world._index, world); } }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/dungeon.
	/// </summary>
	private IEnumerator xmlLoadDungeon()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "dungeon");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignDungeon.Clear();
		_dicDesignDungeonFromAttribute.Clear();
		// Six maps are cleared together; each row below is filed into all of them that apply.
		_dicDesignDungeonFromResourceType.Clear();
		_dicDesignDungeonFromRelicType.Clear();
		_dicDesignDungeonCloseFromItemIdToDungeonList.Clear();
		_dicDesignDungeonExpeditionFromItemIdToDungeonList.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignDungeon Temp = new DesignDungeon();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._dungeonGrade = UtilXml.GetAttrVal_I(node, "dungeonGrade");
			Temp._dungeonType = UtilXml.GetAttrVal_I(node, "dungeonType");
			Temp._attribute = UtilXml.GetAttrVal_I(node, "attribute");
			Temp._honorLevel = UtilXml.GetAttrVal_I(node, "honorLevel");
			Temp._size = UtilXml.GetAttrVal_I(node, "size");
			Temp._style = UtilXml.GetAttrVal_I(node, "style");
			Temp._resource = UtilXml.GetAttrVal_I(node, "resource");
			Temp._relic = UtilXml.GetAttrVal_I(node, "relic");
			Temp._growSize = UtilXml.GetAttrVal_I(node, "growSize");
			Temp._growStyle = UtilXml.GetAttrVal_I(node, "growStyle");
			Temp._growResource = UtilXml.GetAttrVal_I(node, "growResource");
			Temp._growRelic = UtilXml.GetAttrVal_I(node, "growRelic");
			Temp._resourceType = UtilXml.GetAttrVal_I(node, "resourceType");
			Temp._relicType = UtilXml.GetAttrVal_I(node, "relicType");
			// needExtendItemType is a single value, unlike the pair columns around it.
			Temp._needExtendItemType = UtilXml.GetAttrVal_I(node, "needExtendItemType");
			ReadPairs(Temp._needFightItemList, UtilXml.GetAttrVal_S(node, "needFightItemType"), UtilXml.GetAttrVal_S(node, "needFightItemValue"));
			ReadList(Temp._defaultMonsterList, UtilXml.GetAttrVal_S(node, "defaultMonster"), int.Parse);
			Temp._remodelingPrevDungeonId = UtilXml.GetAttrVal_I(node, "remodelingPrevDungeonId");
			ReadList(Temp._canRemodelingDungeonIdList, UtilXml.GetAttrVal_S(node, "canRemodelingDungeonId"), int.Parse);
			ReadPairs(Temp._needRemodelingItemList, UtilXml.GetAttrVal_S(node, "needRemodelingItemType"), UtilXml.GetAttrVal_S(node, "needRemodelingItemValue"));
			Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
			Temp._needIndustryType = UtilXml.GetAttrVal_I(node, "needIndustryType");
			Temp._needIndustryValue = UtilXml.GetAttrVal_I(node, "needIndustryValue");
			Temp._visitSkipTurn = UtilXml.GetAttrVal_I(node, "visitSkipTurn");
			Temp._needCloseGold = UtilXml.GetAttrVal_I(node, "needCloseGold");
			Temp._closeAdsPercentage = UtilXml.GetAttrVal_I(node, "closeAdsPercentage");
			ReadPairs(Temp._getCloseItemList, UtilXml.GetAttrVal_S(node, "getCloseItemType"), UtilXml.GetAttrVal_S(node, "getCloseItemValue"));
			ReadPairs(Temp._adventurerList, UtilXml.GetAttrVal_S(node, "adventurerType"), UtilXml.GetAttrVal_S(node, "adventurerValue"));
			// Visit item type, value and seed are three separate lists paired only by position.
			// Their lengths are not checked against one another.
			ReadList(Temp._visitItemTypeList, UtilXml.GetAttrVal_S(node, "visitItemType"), int.Parse);
			ReadList(Temp._visitItemValue, UtilXml.GetAttrVal_S(node, "visitItemValue"), int.Parse);
			ReadList(Temp._visitItemSeed, UtilXml.GetAttrVal_S(node, "visitItemSeed"), int.Parse);
			ReadList(Temp._buffSkillList, UtilXml.GetAttrVal_S(node, "buffSkill"), int.Parse);
			// The type is cast to DesignDungeon.Type without a range check.
			Temp._type = (DesignDungeon.Type)UtilXml.GetAttrVal_I(node, "type");
			// The keys come from getCloseBonusItemTypeType and the values from
			// getCloseBonusItemTypeValue.
			ReadPairs(Temp._getCloseBonusItemType, UtilXml.GetAttrVal_S(node, "getCloseBonusItemTypeType"), UtilXml.GetAttrVal_S(node, "getCloseBonusItemTypeValue"));
			Temp._reserves = UtilXml.GetAttrVal_I(node, "reserves");
			Temp._resourcePenalty = UtilXml.GetAttrVal_I(node, "resourcePenalty");
			Temp._relicPenalty = UtilXml.GetAttrVal_I(node, "relicPenalty");
			Temp._isAlbum = UtilXml.GetAttrVal_I(node, "isAlbum") == 1;
			Temp._winRewardType = UtilXml.GetAttrVal_I(node, "winRewardType");
			Temp._winRewardValue = UtilXml.GetAttrVal_I(node, "winRewardValue");
			ReadPairs(Temp._winRewardCharacter, UtilXml.GetAttrVal_S(node, "winRewardCharacter"), UtilXml.GetAttrVal_S(node, "winRewardBonusValue"));
			Temp._needExploreSearch = UtilXml.GetAttrVal_I(node, "needExploreSearch");
			// Add throws on a repeated dungeon index.
			_dicDesignDungeon.Add(Temp._index, Temp);
			AddToList(_dicDesignDungeonFromAttribute, Temp._attribute, Temp);
			// Filed under resource type, then relic type, each keyed next by dungeon index. A type
			// of 0 is filed like any other.
			AddToMap(_dicDesignDungeonFromResourceType, Temp._resourceType, Temp._index, Temp);
			AddToMap(_dicDesignDungeonFromRelicType, Temp._relicType, Temp._index, Temp);
			// Every close item key links back to the dungeon. The expedition map just after is
			// filled only when _winRewardType is above 0, keyed by that value.
			foreach (int itemId in Temp._getCloseItemList.Keys) { AddToMap(_dicDesignDungeonCloseFromItemIdToDungeonList, itemId, Temp._index, Temp); }
			// The win reward is what an expedition into the dungeon gives.
			if (Temp._winRewardType > 0) { AddToMap(_dicDesignDungeonExpeditionFromItemIdToDungeonList, Temp._winRewardType, Temp._index, Temp); }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/dungeonTechTree.
	/// </summary>
	private IEnumerator xmlLoadDungeonTechTree()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "dungeonTechTree");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignDungeonTechTree.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignDungeonTechTree Temp = new DesignDungeonTechTree();
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			// positionType values become keys of _positionList; a repeated position keeps the
			// later value.
			ReadPairs(Temp._positionList, UtilXml.GetAttrVal_S(node, "positionType"), UtilXml.GetAttrVal_S(node, "positionValue"));
			// Add throws on a repeated tech tree type.
			_dicDesignDungeonTechTree.Add(Temp._type, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/dungeonGrade.
	/// </summary>
	private IEnumerator xmlLoadDungeonGrade()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "dungeonGrade");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignDungeonGrade.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignDungeonGrade Temp = new DesignDungeonGrade();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._maxExtend = UtilXml.GetAttrVal_I(node, "maxExtend");
			Temp._repairPriceMin = UtilXml.GetAttrVal_I(node, "repairPriceMin");
			Temp._repairPriceMax = UtilXml.GetAttrVal_I(node, "repairPriceMax");
			Temp._visitFee = UtilXml.GetAttrVal_I(node, "visitFee");
			Temp._nameLabel = UtilXml.GetAttrVal_S(node, "nameLabel");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			// Both invasion monster grades are narrowed to bytes.
			Temp._invasionMonsterGradeMin = (byte)UtilXml.GetAttrVal_I(node, "invasionMonsterGradeMin");
			Temp._invasionMonsterGradeMax = (byte)UtilXml.GetAttrVal_I(node, "invasionMonsterGradeMax");
			_dicDesignDungeonGrade.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/dungeonState.
	/// </summary>
	private IEnumerator xmlLoadDungeonState()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "dungeonState");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignDungeonState.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignDungeonState Temp = new DesignDungeonState();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			// minPercent and maxPercent are stored as read; nothing here checks that they form a
			// valid range.
			Temp._minPercent = UtilXml.GetAttrVal_I(node, "minPercent");
			Temp._maxPercent = UtilXml.GetAttrVal_I(node, "maxPercent");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._desctiption = UtilXml.GetAttrVal_I(node, "desctiption");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
			Temp._talk = UtilXml.GetAttrVal_I(node, "talk");
			Temp._visitItemCount = UtilXml.GetAttrVal_I(node, "visitItemCount");
			_dicDesignDungeonState.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/dungeonExtend.
	/// </summary>
	private IEnumerator xmlLoadDungeonExtend()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "dungeonExtend");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignDungeonExtend.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignDungeonExtend Temp = new DesignDungeonExtend();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._type = UtilXml.GetAttrVal_I(node, "type");
			Temp._level = UtilXml.GetAttrVal_I(node, "level");
			ReadPairs(Temp._needItemList, UtilXml.GetAttrVal_S(node, "needItemType"), UtilXml.GetAttrVal_S(node, "needItemValue"));
			// Filed under type, then level; a repeated pair keeps the later row.
			AddToMap(_dicDesignDungeonExtend, Temp._type, Temp._level, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Rebuilds the tables of XML/dungeonEvent.
	/// </summary>
	private IEnumerator xmlLoadDungeonEvent()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "dungeonEvent");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignDungeonEvent.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignDungeonEvent Temp = new DesignDungeonEvent();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			// type and dungeonState are narrowed to bytes.
			Temp._type = (byte)UtilXml.GetAttrVal_I(node, "type");
			Temp._dungeonState = (byte)UtilXml.GetAttrVal_I(node, "dungeonState");
			Temp._actionValue = UtilXml.GetAttrVal_I(node, "actionValue");
			Temp._time = UtilXml.GetAttrVal_I(node, "time");
			// Add throws on a repeated event index.
			_dicDesignDungeonEvent.Add(Temp._index, Temp);

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
