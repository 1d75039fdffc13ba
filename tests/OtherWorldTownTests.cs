using UnityEngine;
using Xunit;

/// <summary>
/// The other-world town: its overview, lord, registration hall and trade center, and the
/// guard posts on the map.
/// </summary>
public class OtherWorldTownTests
{
	const string Town = "{\"_result\":0,\"_worldId\":1,\"_cityId\":1,\"_lordData\":{\"_lordIdx\":3,\"_lordId\":1,\"_level\":2},"
		+ "\"_registrationData\":{\"_registrationIdx\":4,\"_registrationId\":1,\"_level\":1,\"_characterList\":[11]},\"_tradeCenterData\":{\"_idx\":5,\"_id\":51,\"_level\":1,\"_remainTradeCount\":3,\"_remainTradeUpdateTimeDouble\":%NOW%}}";

	static string Ms(System.DateTime t) { return ((long)(t - new System.DateTime(1970, 1, 1)).TotalMilliseconds).ToString(); }

	/// <summary>Enters world 1 with the test's town reply and opens the town from its marker.</summary>
	static void OpenTown(string town, params (string, string)[] replies)
	{
		var files = new System.Collections.Generic.List<(string, string)> { ("content/otherworld/GetTile.json", OtherWorldTests.Tiles("")),
			("content/otherworld/getOtherTown.json", town.Replace("%NOW%", Ms(System.DateTime.UtcNow.AddHours(9)))) };
		files.AddRange(replies);
		OtherWorldTests.Enter(files.ToArray());
		Play.Click("World/Town");
	}

	/// <summary>The town shows its lord, registration use and trades left; trades last fetched before today (UTC+9) are refilled to the trade center's daily count.</summary>
	[Theory]
	[InlineData(0, "Trades 3")]
	[InlineData(1, "Trades 5")]
	public void TownShowsLordLevelRegistrationUseAndTradesLeft(int daysAgo, string trades)
	{
		OpenTown(Town.Replace("%NOW%", Ms(System.DateTime.UtcNow.AddHours(9).AddDays(-daysAgo))));
		Assert.Equal(2, Global.Instance.GetInventory().GetOtherTownParam()._lordData._level);
		Assert.Equal("Lv.2", Play.Label("OtherWorldTown_Keibeon/Menu/Lord/Lv"));
		Assert.Equal("1/10", Play.Label("OtherWorldTown_Keibeon/Menu/Registration/Count"));
		Assert.Equal(trades, Play.Label("OtherWorldTown_Keibeon/Menu/TradeCenter/Count"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>GetTile with one guard post of world 1 on tile 2.</summary>
	static readonly string TilesWithPost = OtherWorldTests.Tiles("").Replace("\"_list\"", "\"_guardpost\":{\"_idx\":31,\"_worldId\":1,\"_cityId\":1,\"_tileId\":2,\"_guardpostId\":1,\"_guardpostLevel\":1},\"_list\"");

	/// <summary>The lord is levelled up from its info popup for 500 gold; the town shows the new level.</summary>
	[Fact]
	public void LordLevelsUpFromItsInfoPopup()
	{
		OpenTown(Town.Replace("\"_lordId\":1,\"_level\":2", "\"_lordId\":1,\"_level\":1"), ("content/otherworld/GetTile.json", TilesWithPost),
			("content/otherworld/upgradeLordLevel.json", "{\"_result\":0,\"_worldId\":1,\"_cityId\":1,\"_lordId\":1,\"_data\":{\"_lordIdx\":3,\"_lordId\":1,\"_level\":2},\"_itemList\":[{\"_designId\":1,\"_count\":9500}]}"));
		Assert.True(Host.Click("OtherWorldTown_Keibeon/Menu/Lord"));
		Assert.Equal("1", Play.Label("LordInfo/Info/Stat/LV/LVLabel"));
		Assert.True(Host.Click("LordInfo/Info/Stat/Upgrade"));
		Play.Click("LordLVUP/LVUP", 2);
		Assert.Equal(2, Global.Instance.GetInventory().GetOtherTownParam()._lordData._level);
		Assert.Equal("2", Play.Label("LordInfo/Info/Stat/LV/LVLabel"));
		Assert.Equal("Lv.2", Play.Label("OtherWorldTown_Keibeon/Menu/Lord/Lv"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The lord's next level needs its table row, as many guard posts in the world as the row asks
	/// (level 3: two) and its items (500 gold, CheckConsumeLordLevelUp); else a notice and no request.
	/// </summary>
	[Theory]
	[InlineData(2, 10000, "More guard posts needed")]
	[InlineData(3, 10000, "No further level up")]
	[InlineData(1, 499, "Not enough to pay the cost.")]
	public void LordLevelUpIsRefused(int level, long gold, string notice)
	{
		OpenTown(Town.Replace("\"_lordId\":1,\"_level\":2", "\"_lordId\":1,\"_level\":" + level), ("content/otherworld/GetTile.json", TilesWithPost));
		Global.Instance._GameData._gold = gold;
		Host.Click("OtherWorldTown_Keibeon/Menu/Lord");
		Host.Click("LordInfo/Info/Stat/Upgrade");
		Host.Click("LordLVUP/LVUP");
		EngineLoop.Step();
		Assert.Equal(notice, Play.Label("Prefab_InstanceMsg/Msg"));
		Assert.Equal(level, Global.Instance.GetInventory().GetOtherTownParam()._lordData._level);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Opens the trade center from the town with the test's trade-center state.</summary>
	static void OpenTradeCenter(string tradeCenter, params (string, string)[] replies)
	{
		OpenTown(Town.Replace("\"_remainTradeCount\":3", tradeCenter), replies);
		Assert.True(Host.Click("OtherWorldTown_Keibeon/Menu/TradeCenter"));
	}

	/// <summary>Taps Plus N times, a second apart (a tapped button stays locked for a moment).</summary>
	static void Plus(int times)
	{
		for (int i = 0; i < times; i++) { Host.Click("CountSlider/Plus"); EngineLoop.RunSeconds(1); }
	}

	/// <summary>Three of the first good are bought (1,000 gold each); the reply's goods, gold and trades left are applied.</summary>
	[Fact]
	public void TradeCenterBuysTheChosenCount()
	{
		OpenTradeCenter("\"_remainTradeCount\":3", ("content/otherworld/buyTradeCenter.json", "{\"_result\":0,\"_worldId\":1,\"_gold\":7000,\"_remainTradeCount\":0,\"_remainTradeUpdateTimeDouble\":" + Ms(System.DateTime.UtcNow.AddHours(9)) + ","
			+ "\"_strItemTypeList\":\"51\",\"_strItemCountList\":\"1\",\"_itemList\":[{\"_idx\":901,\"_designId\":1301,\"_count\":3}],\"_tradeItem\":{\"_designId\":1301,\"_count\":3}}"));
		Assert.Equal("Trades left 3", Play.Label("OtherWorldTradeCenter/ItemList/Count"));
		Plus(2);
		Assert.Equal("x3", Play.Label("CountSlider/Label"));
		Play.Click("OtherWorldTradeCenter/MakeItemBtn", 2);
		Assert.Equal(7000, Global.Instance._GameData._gold);
		Assert.Equal(3, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.Equal("Trades 0", Play.Label("OtherWorldTown_Keibeon/Menu/TradeCenter/Count"));
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupMailGet>(PopupManager.PopupType.MailGet));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The count is capped by the trades left, the good's limit (4) and its stock in the trade
	/// history; the price of the whole count must be held (CheckConsumeTradeCenter), else no request.
	/// </summary>
	[Theory]
	[InlineData("\"_remainTradeCount\":5", 10000, "x4", true)]
	[InlineData("\"_remainTradeCount\":2", 10000, "x2", true)]
	[InlineData("\"_remainTradeCount\":5,\"_strItemTypeList\":\"51\",\"_strItemCountList\":\"1\"", 10000, "x1", true)]
	[InlineData("\"_remainTradeCount\":5", 3999, "x4", false)]
	public void TradeCountIsCappedAndPaidInFull(string tradeCenter, long gold, string count, bool bought)
	{
		OpenTradeCenter(tradeCenter, ("content/otherworld/buyTradeCenter.json", "{\"_result\":0,\"_gold\":1,\"_remainTradeCount\":1}"));
		Global.Instance._GameData._gold = gold;
		Plus(5);
		Assert.Equal(count, Play.Label("CountSlider/Label"));
		Host.Click("OtherWorldTradeCenter/MakeItemBtn");
		EngineLoop.RunSeconds(2);
		Assert.Equal(bought, Global.Instance._GameData._gold == 1);
		Assert.Equal(bought ? null : "Not enough resources.", Play.Label("MsgBox_One/Msg"));
		Assert.Empty(EngineLoop.Errors);
	}

	const string Post = "{\"_idx\":31,\"_worldId\":1,\"_cityId\":1,\"_tileId\":3,\"_guardpostId\":2,\"_guardpostLevel\":1,\"_explorePoint\":40}";

	/// <summary>Enters world 1 with guard post 31 on tile 3 and opens it from its tile.</summary>
	static void OpenWatchHouse(params (string, string)[] replies)
	{
		var files = new System.Collections.Generic.List<(string, string)> { ("content/otherworld/GetTile.json", OtherWorldTests.Tiles("").Replace("\"_list\":[", "\"_guardpost\":" + Post
			+ ",\"_list\":[{\"_idx\":13,\"_worldId\":1,\"_cityId\":1,\"_tileId\":3,\"_state\":1,\"_guardpostIdx\":31},")) };
		files.AddRange(replies);
		OtherWorldTests.Enter(files.ToArray());
		Play.Click("Tile3/GuardPostObj/Watchhouse");
	}

	/// <summary>The guard post shows its level, its area's tiles and its exploration; an upgrade for 2,000 gold raises its level.</summary>
	[Fact]
	public void WatchHouseShowsItsAreaAndUpgrades()
	{
		OpenWatchHouse(("content/otherworld/UpgradeGuardpost.json", "{\"_result\":0,\"_data\":" + Post.Replace("\"_guardpostLevel\":1", "\"_guardpostLevel\":2") + ",\"_itemList\":[{\"_designId\":1,\"_count\":8000}]}"));
		Assert.Equal("Lv1. GuardPost 1", Play.Label("WatchHouse/WatchHouseCardPosition/WatchHouse/Name"));
		Assert.Equal("OtherWorldTile 1", Play.Label("AreaPosition/1/Area1/On/Name"));
		Assert.Equal("40/100", Play.Label("Search/GuageLabel"));
		Assert.True(Host.Click("WatchHouse/Upgrade"));
		Assert.Equal("Explore 15", Play.Label("WatchHouseUpgrade/Normal/UpgradeBenefit/After/Label1"));
		Play.Click("WatchHouseUpgrade/Upgrade", 2);
		Assert.Equal(2, Global.Instance.GetInventory().GetGuardPost(31)._guardpostLevel);
		Assert.Equal("Lv2. GuardPost 1", Play.Label("WatchHouse/WatchHouseCardPosition/WatchHouse/Name"));
		Assert.True(GameObject.Find("Root").transform.Find("PopupRoot/Popup_WatchHouseUpgrade_Parent/WatchHouseUpgrade/MaxLevel").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A guard post upgrade needs the next level's row (else "max level") and its 2,000 gold (CheckConsumeWatchHouseUpgrade).</summary>
	[Theory]
	[InlineData(1, 1999, "Not enough to pay the cost.")]
	[InlineData(2, 10000, "Already at the maximum.")]
	public void WatchHouseUpgradeIsRefused(int level, long gold, string notice)
	{
		OpenWatchHouse(("content/otherworld/GetTile.json", OtherWorldTests.Tiles("").Replace("\"_list\":[", "\"_guardpost\":" + Post.Replace("\"_guardpostLevel\":1", "\"_guardpostLevel\":" + level)
			+ ",\"_list\":[{\"_idx\":13,\"_worldId\":1,\"_cityId\":1,\"_tileId\":3,\"_state\":1,\"_guardpostIdx\":31},")));
		Global.Instance._GameData._gold = gold;
		Host.Click("WatchHouse/Upgrade");
		Host.Click("WatchHouseUpgrade/Upgrade");
		EngineLoop.Step();
		Assert.Equal(notice, Play.Label("Prefab_InstanceMsg/Msg"));
		Assert.Equal(level, Global.Instance.GetInventory().GetGuardPost(31)._guardpostLevel);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Post design 1 lists no area tiles: its area slots show Off and its exploration is shown.</summary>
	[Fact]
	public void WatchHouseWithoutAreaTilesShowsItsSlotsOff()
	{
		OpenWatchHouse(("content/otherworld/GetTile.json", OtherWorldTests.Tiles("").Replace("\"_list\":[", "\"_guardpost\":" + Post.Replace("\"_guardpostId\":2", "\"_guardpostId\":1")
			+ ",\"_list\":[{\"_idx\":13,\"_worldId\":1,\"_cityId\":1,\"_tileId\":3,\"_state\":1,\"_guardpostIdx\":31},")));
		Assert.Equal("Lv1. GuardPost 1", Play.Label("WatchHouse/WatchHouseCardPosition/WatchHouse/Name"));
		Assert.True(GameObject.Find("Root").transform.Find("PopupRoot/Popup_WatchHouse_Parent/WatchHouse/AreaPosition/2/Area2/Off").gameObject.activeSelf);
		Assert.NotNull(Play.Label("Search/GuageLabel"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The guard post's character card opens PopupWatchHouseCharacter; character 13 (a searcher,
	/// stats summing 6) picked, or the one placed tapped again to clear it, and Setting send
	/// DeployGuardpost, whose reply sets the post's character and closes the picker. Post design 3
	/// needs a sum of 99: the sum shows red and nothing is sent.
	/// </summary>
	[Theory]
	[InlineData(2, 0, 13, "6", null)]
	[InlineData(2, 13, 0, null, null)]
	[InlineData(3, 0, 0, "[FF0000]6", "Stats too low")]
	public void GuardPostCharacterIsAssignedOrCleared(int design, long placed, long after, string sum, string notice)
	{
		string post = Post.Replace("\"_guardpostId\":2,\"_guardpostLevel\"", "\"_guardpostId\":" + design + ",\"_charIdx\":" + placed + ",\"_guardpostLevel\"");
		OpenWatchHouse(("content/otherworld/GetTile.json", OtherWorldTests.Tiles("").Replace("\"_list\":[", "\"_guardpost\":" + post
			+ ",\"_list\":[{\"_idx\":13,\"_worldId\":1,\"_cityId\":1,\"_tileId\":3,\"_state\":1,\"_guardpostIdx\":31},")),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":13,\"_characterId\":1301,\"_grade\":1,\"_level\":1}]}"),
			("content/otherworld/DeployGuardpost.json", "{\"_result\":0,\"_data\":" + Post.Replace("\"_guardpostLevel\"", "\"_charIdx\":" + after + ",\"_charId\":1301,\"_guardpostLevel\"") + "}"));
		Play.Click("WatchHouse/BottomInfo/Character/CardPosition/SelectedCard");
		System.Linq.Enumerable.First(GameObject.Find("PositionCharacterList").GetComponentsInChildren<CharacterCard>(), c => c._data != null && c._data._idx == 13).gameObject.SendMessage("OnClick");
		Assert.Equal(sum, Play.Label("WatchHouseCharacter/Character/StaticLabel4/Stat3"));
		Assert.True(Host.Click("WatchHouseCharacter/Setting"));
		EngineLoop.Step();
		Assert.Equal(notice, Play.Label("Prefab_InstanceMsg/Msg"));
		EngineLoop.RunSeconds(1);
		Assert.Equal(after, Global.Instance.GetInventory().GetGuardPost(31)._charIdx);
		Assert.Equal(after != 0 ? "2" : "", Play.Label("WatchHouse/BottomInfo/Character/Stat1"));
		Assert.Equal(notice != null, PopupManager.Instance.GetPopup(PopupManager.PopupType.WatchHouseCharacter) != null);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Characters picked in the registration hall are sent when it closes; the reply's list becomes the city's registration.</summary>
	[Fact]
	public void RegistrationIsSentOnClose()
	{
		OpenTown(Town.Replace("\"_characterList\":[11]", "\"_characterList\":[]"),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/otherworld/deployRegistration.json", "{\"_result\":0,\"_worldId\":1,\"_cityId\":1,\"_characterList\":[11]}"));
		Play.Click("OtherWorldTown_Keibeon/Menu/Registration");
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("OtherWorldRegistration/Close", 2);
		Assert.Equal(new long[] { 11 }, Global.Instance.GetInventory().GetOtherTownParam()._registrationData._characterList);
		Assert.Equal(new long[] { 11 }, Global.Instance.GetInventory().GetRegistration(1)._registrationData._characterList);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.OtherWorldRegistration));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The trade count is reset to the level's daily count for gems; a full count needs no reset.</summary>
	[Theory]
	[InlineData(0, "Trades left 5", null)]
	[InlineData(5, "Trades left 5", "Trades are already full")]
	public void TradeCountIsResetForGems(int left, string shown, string notice)
	{
		OpenTradeCenter("\"_remainTradeCount\":" + left, ("content/otherworld/InitTradeCenter.json", "{\"_result\":0,\"_remainTradeCount\":5,\"_remainTradeUpdateTimeDouble\":" + Ms(System.DateTime.UtcNow.AddHours(9)) + "}"));
		Assert.True(Host.Click("OtherWorldTradeCenter/Reset"));
		EngineLoop.Step();
		Assert.Equal(notice, Play.Label("Prefab_InstanceMsg/Msg"));
		Host.Click("BuySell/Ok");
		EngineLoop.RunSeconds(2);
		Assert.Equal(shown, Play.Label("OtherWorldTradeCenter/ItemList/Count"));
		Assert.Equal(5, Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData._remainTradeCount);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The trade center is upgraded for 2,000 gold: level 2 shows its daily count and unlocks its goods.</summary>
	[Fact]
	public void TradeCenterUpgrades()
	{
		OpenTradeCenter("\"_remainTradeCount\":3", ("content/otherworld/upgradeTradeCenter.json", "{\"_result\":0,\"_worldId\":1,\"_cityId\":1,\"_level\":2,\"_remainTradeCount\":6,\"_itemList\":[{\"_designId\":1,\"_count\":8000}]}"));
		Assert.True(Host.Click("OtherWorldTradeCenter/Upgrade"));
		Assert.Equal("6 trades a day", Play.Label("OtherWorldTradeCenterUpgrade/Normal/UpgradeBenefit/StaticLabel1"));
		Assert.Equal(1, GameObject.Find("Root").transform.Find("PopupRoot/Popup_OtherWorldTradeCenterUpgrade_Parent/OtherWorldTradeCenterUpgrade/Normal/UpgradeBenefit/ItemPosition").childCount);
		Play.Click("OtherWorldTradeCenterUpgrade/Upgrade", 2);
		Assert.Equal(2, Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData._level);
		Assert.Equal("2", Play.Label("OtherWorldTradeCenter/TopInfo/Level/Label"));
		Assert.Equal("Trades 6", Play.Label("OtherWorldTown_Keibeon/Menu/TradeCenter/Count"));
		Assert.True(GameObject.Find("Root").transform.Find("PopupRoot/Popup_OtherWorldTradeCenterUpgrade_Parent/OtherWorldTradeCenterUpgrade/MaxLevel").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Picking the lord's skill card 6 takes active slot 1 (cards n and n+5 share a slot); the pick
	/// is sent when the lord popup closes and the reply's lord kept. Closing without a change sends nothing.
	/// </summary>
	[Theory]
	[InlineData(true, 0)]
	[InlineData(false, 1)]
	public void LordActiveSkillsAreSentOnClose(bool pick, int active1)
	{
		OpenTown(Town.Replace("\"_level\":2}", "\"_level\":2,\"_activeSkillId1\":1}"),
			("content/otherworld/changeActiveSkillLord.json", "{\"_result\":0,\"_worldId\":1,\"_cityId\":1,\"_data\":{\"_lordIdx\":3,\"_lordId\":1,\"_level\":2,\"_activeSkillId1\":0}}"));
		Assert.True(Host.Click("OtherWorldTown_Keibeon/Menu/Lord"));
		if (pick) Assert.True(Host.Click("LordInfo/Info/Skill/Grid/6"));
		Play.Click("LordInfo/Close", 2);
		Assert.Equal(active1, Global.Instance.GetInventory().GetOtherTownParam()._lordData._activeSkillId1);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.LordInfo));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Registered characters that fell in this world (wait times loaded with the map) are revived
	/// for gems: their wait times are cleared. With none waiting, no purchase is offered.
	/// </summary>
	[Theory]
	[InlineData(30, null)]
	[InlineData(-30, "No character to revive")]
	public void FallenRegisteredCharactersAreRevivedForGems(int minutesLeft, string notice)
	{
		OpenTown(Town, ("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/otherworld/getWaitBattleTIme.json", "{\"_result\":0,\"_waitBattleTimeList\":[{\"_characterIdx\":11,\"_limitTimeDouble\":" + Ms(System.DateTime.UtcNow.AddHours(9).AddMinutes(minutesLeft)) + "}]}"),
			("content/otherworld/InitWaitBattleTIme.json", "{\"_result\":0,\"_itemList\":[{\"_designId\":9,\"_count\":99}]}"));
		Global.Instance._GameData._cash = 100;
		Play.Click("OtherWorldTown_Keibeon/Menu/Registration");
		Assert.True(Host.Click("OtherWorldRegistration/Revive"));
		EngineLoop.Step();
		Assert.Equal(notice, Play.Label("Prefab_InstanceMsg/Msg"));
		Host.Click("BuySell/Ok");
		EngineLoop.RunSeconds(2);
		Assert.False(Global.Instance.GetInventory().ExistwWaitBattleTime());
		Assert.Equal(notice == null ? 99 : 100, Global.Instance._GameData._cash);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The registration hall is upgraded for 2,000 gold (CheckConsumeFacilityUpgrade): level 2 holds 12 characters and revives sooner.</summary>
	[Fact]
	public void RegistrationHallUpgrades()
	{
		OpenTown(Town.Replace("\"_registrationId\":1", "\"_registrationId\":61"), ("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/otherworld/upgradeRegistration.json", "{\"_result\":0,\"_worldId\":1,\"_cityId\":1,\"_level\":2,\"_itemList\":[{\"_designId\":1,\"_count\":8000}]}"));
		Play.Click("OtherWorldTown_Keibeon/Menu/Registration");
		Assert.True(Host.Click("OtherWorldRegistration/Upgrade"));
		Assert.Equal("Revive in 1.5 h", Play.Label("OtherWorldRegistrationUpgrade/Normal/UpgradeBenefit/Now/Label2"));
		Assert.Equal("12 slots", Play.Label("OtherWorldRegistrationUpgrade/Normal/UpgradeBenefit/After/Label1"));
		Play.Click("OtherWorldRegistrationUpgrade/Upgrade", 2);
		Assert.Equal(2, Global.Instance.GetInventory().GetOtherTownParam()._registrationData._level);
		Assert.Equal(8000, Global.Instance._GameData._gold);
		Assert.Equal("1/12", Play.Label("OtherWorldTown_Keibeon/Menu/Registration/Count"));
		Assert.True(GameObject.Find("Root").transform.Find("PopupRoot/Popup_OtherWorldRegistrationUpgrade_Parent/OtherWorldRegistrationUpgrade/MaxLevel").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>Opens the lord's skill enchant from the lord info popup of the town.</summary>
	static void OpenLordSkillEnchant(string town, params (string, string)[] replies)
	{
		OpenTown(town, replies);
		Assert.True(Host.Click("OtherWorldTown_Keibeon/Menu/Lord"));
		Assert.True(Host.Click("LordInfo/Info/Skill/Upgrade"));
	}

	/// <summary>The lord's first skill is raised for 300 gold; the reply's lord and gold are applied, the raised skill shown at max level.</summary>
	[Fact]
	public void LordSkillLevelsUp()
	{
		OpenLordSkillEnchant(Town, ("content/otherworld/upgradeLordSkill.json", "{\"_result\":0,\"_worldId\":1,\"_cityId\":1,\"_lordIdx\":3,\"_lordId\":1,"
			+ "\"_data\":{\"_lordIdx\":3,\"_lordId\":1,\"_level\":2,\"_skillLevel1\":1},\"_itemList\":[{\"_designId\":1,\"_count\":9700}]}"));
		Assert.Equal("Lv.1", Play.Label("LordSkillEnchant/SkillEnchantInfo/BottomInfo/SkillLevel"));
		Play.Click("LordSkillEnchant/SkillEnchant", 2);
		Assert.Equal(1, Global.Instance.GetInventory().GetOtherTownParam()._lordData._skillLevel1);
		Assert.Equal(9700, Global.Instance._GameData._gold);
		Assert.Equal("Lv.2", Play.Label("LordSkillEnchant/SkillEnchantInfo/BottomInfo/SkillLevel"));
		Assert.True(GameObject.Find("Root").transform.Find("PopupRoot/Popup_LordSkillEnchant_Parent/LordSkillEnchant/SkillEnchantInfo/BottomInfo/MaxLevel").gameObject.activeSelf);
		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.FX_SkillEnchant));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A lord skill at its last table level, or short of the next level's items (CheckConsumeEnchantSkill), is not raised.</summary>
	[Theory]
	[InlineData(1, 10000, "Already at max level")]
	[InlineData(0, 299, "Not enough resources.")]
	public void LordSkillLevelUpIsRefused(int skillLevel, long gold, string notice)
	{
		OpenLordSkillEnchant(Town.Replace("\"_level\":2}", "\"_level\":2,\"_skillLevel1\":" + skillLevel + "}"));
		Global.Instance._GameData._gold = gold;
		Host.Click("LordSkillEnchant/SkillEnchant");
		EngineLoop.Step();
		Assert.Equal(notice, Play.Label("Prefab_InstanceMsg/Msg"));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.FX_SkillEnchant));
		Assert.Empty(EngineLoop.Errors);
	}
}
