using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Entry points of the design tables: the shared instance, string and config lookups, and the
/// table load pass driven by the scenes (InitData, GetTableLoadList, TableLoadEnd).
/// </summary>
public partial class TableManager
{
	/// <summary>
	/// One table loader; the scene runs each as a coroutine in list order.
	/// </summary>
	public delegate IEnumerator TableLoadDelegate();

	private static TableManager _instance = null;

	public static TableManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TableManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Text of a string id from the language table; an id not there gives an empty string (the
	/// common phrases answer through CommonString). type 0 is the only kind the code passes.
	/// </summary>
	public static string String(int index, int type = 0)
	{
		DesignLanguage data = null;
		if (Instance._dicDesignLanguage.TryGetValue(index, out data))
		{
			return data._string;
		}
		Instance.NoData("String", index);
		return string.Empty;
	}

	/// <summary>
	/// Text of a common phrase, loaded by LoadCommonLanguage before the other tables.
	/// </summary>
	public static string CommonString(int index)
	{
		DesignLanguage data = null;
		if (!Instance._dicDesignCommonLanguage.TryGetValue(index, out data))
		{
			Instance.NoData("CommonString", index);
			return string.Empty;
		}
		return data._string;
	}

	public static string GameConfig(string name)
	{
		return Instance.GetGameConfig(name);
	}

	/// <summary>
	/// The code a player shows to friends: the user id in base 36 and the account's creation
	/// time, e.g. user 1000 made on 2024-01-05 gives "RS-240105".
	/// </summary>
	public static string GetUserCode(int userId, DateTime createTime)
	{
		const string digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		string code = string.Empty;
		long value = Math.Abs((long)userId);
		do
		{
			code = digits[(int)(value % 36)] + code;
			value /= 36;
		} while (value > 0);
		return code + "-" + createTime.ToString("yyMMdd");
	}

	/// <summary>
	/// Reports a lookup that found no row; the getter then returns null.
	/// </summary>
	public void NoData(string method, int id)
	{
		Log.Warning(string.Format("TableManager.{0} : no data {1}", method, id));
	}

	/// <summary>
	/// Reads Resources/&lt;folder&gt;&lt;name&gt;.xml into a document.
	/// </summary>
	public XmlDocument LoadXMLTableData(string folder, string name)
	{
		XmlDocument doc = new XmlDocument();
		TextAsset textAsset = Resources.Load<TextAsset>(folder + name);
		doc.LoadXml(textAsset.text);
		return doc;
	}

	/// <summary>
	/// Loads the common phrases at once (not as a coroutine), so the title screen can show text
	/// before the table load pass.
	/// </summary>
	public void LoadCommonLanguage()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "commonLanguage");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		_dicDesignCommonLanguage.Clear();
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			DesignLanguage Temp = new DesignLanguage();
			Temp._index = UtilXml.GetAttrVal_I(node, "index");
			Temp._string = UtilXml.GetAttrVal_S(node, "string");
			_dicDesignCommonLanguage[Temp._index] = Temp;
		}
	}

	/// <summary>
	/// Registers every table loader; tables whose indexes read other tables come after them
	/// (language before item names, world and dungeon before explore, dungeon before resource and
	/// relic types, facility before production, mission group before mission, other world before
	/// its tiles).
	/// </summary>
	public void InitData()
	{
		_isLoaded = false;
		_waitFrameCount = 0;

		_tableLoadList.Clear();
		_tableLoadList.Add(xmlLoadLanguage);
		_tableLoadList.Add(xmlLoadGameConfig);
		_tableLoadList.Add(xmlLoadGuildVote);
		_tableLoadList.Add(xmlLoadItem);
		_tableLoadList.Add(xmlLoadItemGrade);
		_tableLoadList.Add(xmlLoadItemType);
		_tableLoadList.Add(xmlLoadItemEnchant);
		_tableLoadList.Add(xmlLoadItemMagic);
		_tableLoadList.Add(xmlLoadMonster);
		_tableLoadList.Add(xmlLoadMonsterCondition);
		_tableLoadList.Add(xmlLoadMonsterConditionPenalty);
		_tableLoadList.Add(xmlLoadMonsterConditionFeedback);
		_tableLoadList.Add(xmlLoadMonsterNature);
		_tableLoadList.Add(xmlLoadMonsterSize);
		_tableLoadList.Add(xmlLoadMonsterType);
		_tableLoadList.Add(xmlLoadMonsterGrade);
		_tableLoadList.Add(xmlLoadMonsterEnchant);
		_tableLoadList.Add(xmlLoadMonsterEvent);
		_tableLoadList.Add(xmlLoadMonsterEventGroup);
		_tableLoadList.Add(xmlLoadCamp);
		_tableLoadList.Add(xmlLoadCharacter);
		_tableLoadList.Add(xmlLoadCharacterGrade);
		_tableLoadList.Add(xmlLoadCharacterJob);
		_tableLoadList.Add(xmlLoadCharacterJobGrade);
		_tableLoadList.Add(xmlLoadCharacterPromotion);
		_tableLoadList.Add(xmlLoadCharacterUpgradePrice);
		_tableLoadList.Add(xmlLoadCharacterEnchant);
		_tableLoadList.Add(xmlLoadCharacterFunction);
		_tableLoadList.Add(xmlLoadCharacterRecruit);
		_tableLoadList.Add(xmlLoadCharacterGacha);
		_tableLoadList.Add(xmlLoadCharacterGachaGroup);
		_tableLoadList.Add(xmlLoadMonsterGachaGroup);
		_tableLoadList.Add(xmlLoadItemGachaGroup);
		_tableLoadList.Add(xmlLoadScheduleSeason);
		_tableLoadList.Add(xmlLoadWorld);
		_tableLoadList.Add(xmlLoadWorldType);
		_tableLoadList.Add(xmlLoadWorldGroup);
		_tableLoadList.Add(xmlLoadHonor);
		_tableLoadList.Add(xmlLoadHonorPoint);
		_tableLoadList.Add(xmlLoadIntimacy);
		_tableLoadList.Add(xmlLoadDungeon);
		_tableLoadList.Add(xmlLoadExploreItem);
		_tableLoadList.Add(xmlLoadExploreMonster);
		_tableLoadList.Add(xmlLoadExploreDungeon);
		_tableLoadList.Add(xmlLoadExploreSpecialDungeon);
		_tableLoadList.Add(xmlLoadDungeonTechTree);
		_tableLoadList.Add(xmlLoadDungeonGrade);
		_tableLoadList.Add(xmlLoadDungeonState);
		_tableLoadList.Add(xmlLoadDungeonExtend);
		_tableLoadList.Add(xmlLoadDungeonEvent);
		_tableLoadList.Add(xmlLoadTown);
		_tableLoadList.Add(xmlLoadPub);
		_tableLoadList.Add(xmlLoadFacility);
		_tableLoadList.Add(xmlLoadFacilityLevel);
		_tableLoadList.Add(xmlLoadFacilityState);
		_tableLoadList.Add(xmlLoadProduction);
		_tableLoadList.Add(xmlLoadAdventurer);
		_tableLoadList.Add(xmlLoadAttribute);
		_tableLoadList.Add(xmlLoadAttributeStat);
		_tableLoadList.Add(xmlLoadResourceType);
		_tableLoadList.Add(xmlLoadRelicType);
		_tableLoadList.Add(xmlLoadSkill);
		_tableLoadList.Add(xmlLoadSkillEffect);
		_tableLoadList.Add(xmlLoadFightFunction);
		_tableLoadList.Add(xmlLoadFightRandomSeed);
		_tableLoadList.Add(xmlLoadFightType);
		_tableLoadList.Add(xmlLoadProhibitedWords);
		_tableLoadList.Add(xmlLoadMailBox);
		_tableLoadList.Add(xmlLoadRumor);
		_tableLoadList.Add(xmlLoadRumorSchedule);
		_tableLoadList.Add(xmlLoadRankingMode);
		_tableLoadList.Add(xmlLoadRankingReward);
		_tableLoadList.Add(xmlLoadRankingMatching);
		_tableLoadList.Add(xmlLoadShop);
		_tableLoadList.Add(xmlLoadShopIAP);
		_tableLoadList.Add(xmlLoadShopMonthly);
		_tableLoadList.Add(xmlLoadShopEventList);
		_tableLoadList.Add(xmlLoadRandomboxEvent);
		_tableLoadList.Add(xmlLoadNation);
		_tableLoadList.Add(xmlLoadCountry);
		_tableLoadList.Add(xmlLoadBossMonster);
		_tableLoadList.Add(xmlLoadBossMonsterFightMoney);
		_tableLoadList.Add(xmlLoadGeneralStore);
		_tableLoadList.Add(xmlLoadIndustry);
		_tableLoadList.Add(xmlLoadIndustryPromotion);
		_tableLoadList.Add(xmlLoadTutorial);
		_tableLoadList.Add(xmlLoadGuide);
		_tableLoadList.Add(xmlLoadMissionGroup);
		_tableLoadList.Add(xmlLoadMission);
		_tableLoadList.Add(xmlLoadScenarioTab);
		_tableLoadList.Add(xmlLoadScenario);
		_tableLoadList.Add(xmlLoadEssenceProductionType);
		_tableLoadList.Add(xmlLoadEssenceProduction);
		_tableLoadList.Add(xmlLoadNewEssenceProduction);
		_tableLoadList.Add(xmlLoadEventEssenceProduction);
		_tableLoadList.Add(xmlLoadEventEssenceInvite);
		_tableLoadList.Add(xmlLoadAchievement);
		_tableLoadList.Add(xmlLoadDimension);
		_tableLoadList.Add(xmlLoadDimensionAdvantage);
		_tableLoadList.Add(xmlLoadDimensionEvent);
		_tableLoadList.Add(xmlLoadDimensionSeason);
		_tableLoadList.Add(xmlLoadFragmentEvent);
		_tableLoadList.Add(xmlLoadFragment);
		_tableLoadList.Add(xmlLoadWorldTile);
		_tableLoadList.Add(xmlLoadLoginEvent);
		_tableLoadList.Add(xmlLoadUnion);
		_tableLoadList.Add(xmlLoadUnionLevel);
		_tableLoadList.Add(xmlLoadCube);
		_tableLoadList.Add(xmlLoadEventCube);
		_tableLoadList.Add(xmlLoadWorldCamp);
		_tableLoadList.Add(xmlLoadWorldCampLevel);
		_tableLoadList.Add(xmlLoadOtherWorld);
		_tableLoadList.Add(xmlLoadOtherWorldTile);
		_tableLoadList.Add(xmlLoadDesignCity);
		_tableLoadList.Add(xmlLoadDesignLordLevel);
		_tableLoadList.Add(xmlLoadDesignGuardPost);
		_tableLoadList.Add(xmlLoadDesignGuardPostLevel);
		_tableLoadList.Add(xmlLoadDesignGuardPostType);
		_tableLoadList.Add(xmlLoadDesignFort);
		_tableLoadList.Add(xmlLoadDesignMonsterParty);
		_tableLoadList.Add(xmlLoadHonorVestiture);
		_tableLoadList.Add(xmlLoadAdvantage);
		_tableLoadList.Add(xmlLoadAgitColors);
		_tableLoadList.Add(xmlLoadAgitFacility);
		_tableLoadList.Add(xmlLoadAdjustFirstTimeExperience);
		_tableLoadList.Add(xmlLoadAdjustRetention);
		_tableLoadList.Add(xmlLoadGuildBossSchedule);
		_tableLoadList.Add(xmlLoadGuildBossReward);
		_tableLoadList.Add(xmlLoadMatchAi);
		_tableLoadList.Add(xmlLoadCollection);
		_tableLoadList.Add(xmlLoadTitle);
	}

	public List<TableLoadDelegate> GetTableLoadList()
	{
		return _tableLoadList;
	}

	/// <summary>
	/// Marks the tables loaded and works out the summary values kept in TableManager.cs.
	/// </summary>
	public void TableLoadEnd()
	{
		_minGuildVote = int.MaxValue;
		foreach (DesignGuildVote vote in _lstGuildVote)
		{
			_minGuildVote = Math.Min(_minGuildVote, vote._day);
		}
		if (_minGuildVote == int.MaxValue) { _minGuildVote = 0; }

		_lastCharacterGrade = 0;
		foreach (int grade in _dicDesignCharacterGrade.Keys) { _lastCharacterGrade = Math.Max(_lastCharacterGrade, grade); }
		_lastCharacterJobGrade = 0;
		foreach (DesignCharacterJobGrade data in _dicDesignCharacterJobGrade) { _lastCharacterJobGrade = Math.Max(_lastCharacterJobGrade, data._jobGrade); }
		_lastAttributeIdx = 0;
		foreach (int index in _dicDesignAttribute.Keys) { _lastAttributeIdx = Math.Max(_lastAttributeIdx, index); }
		_cntProfitFacility = 0;
		foreach (DesignFacility data in _dicDesignFacility.Values)
		{
			if (data._getMoney > 0) { _cntProfitFacility++; }
		}
		_existSpecialDungeon = false;
		foreach (DesignDungeon data in _dicDesignDungeon.Values)
		{
			if (data._type == DesignDungeon.Type.Special) { _existSpecialDungeon = true; }
		}
		_firstDesignBossMonsterFightMoney = null;
		_lastDesignBossMonsterFightMoney = null;
		foreach (DesignBossMonsterFightMoney data in _dicDesignBossMonsterFightMoney.Values)
		{
			if (_firstDesignBossMonsterFightMoney == null || data._count < _firstDesignBossMonsterFightMoney._count) { _firstDesignBossMonsterFightMoney = data; }
			if (_lastDesignBossMonsterFightMoney == null || data._count > _lastDesignBossMonsterFightMoney._count) { _lastDesignBossMonsterFightMoney = data; }
		}

		_isLoaded = true;
		_tableLoadList.Clear();
	}
}
