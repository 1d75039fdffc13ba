using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The other world: entry from the world map, the other-world map with its tiles, and
/// a fortress on a tile.
/// </summary>
public class OtherWorldTests
{
	/// <summary>Tutorial groups 1–60 and the other-world groups 500–506 done.</summary>
	internal static readonly string Tutorials = "{\"_result\":0,\"_tutorialData\":[" + string.Join(",", System.Linq.Enumerable.Range(1, 60)) + ",500,501,502,503,504,505,506]}";
	const string City = "{\"_worldIdx\":7,\"_worldId\":1,\"_cityId\":1,\"_lordIdx\":3}";

	static string Label(string path)
	{
		return GameObject.Find("Root").transform.Find(path).GetComponent<UILabel>().text;
	}

	internal static string Tiles(string tile1)
	{
		return "{\"_result\":0,\"_cityInfo\":" + City + ",\"_list\":[{\"_idx\":11,\"_worldId\":1,\"_cityId\":1,\"_tileId\":1,\"_state\":1" + tile1 + "},{\"_idx\":12,\"_worldId\":1,\"_cityId\":1,\"_tileId\":2,\"_state\":1}]}";
	}

	/// <summary>Logs in with the test's replies and world 1's city, opens the world map popup as WorldManager does and taps the world.</summary>
	internal static void Enter(params (string, string)[] replies)
	{
		var files = new List<(string, string)> { ("content/account/getTutorial.json", Tutorials),
			("content/otherworld/getCityInfo.json", "{\"_result\":0,\"_cityInfoList\":[" + City + "]}") };
		files.AddRange(replies);
		Play.Serve(files.ToArray());
		Play.StartGame();
		PopupManager.Instance.Show<PopupWorldMap>(PopupManager.PopupType.WorldMap, Define.PopupAnimation.None).InitPopup();
		EngineLoop.RunSeconds(1);
		Play.Click("OtherWorld1/GoOtherWorld", 5);
	}

	[Fact]
	public void GoOtherWorldLoadsTheOtherWorldSceneWithItsTiles()
	{
		Enter(("content/otherworld/GetTile.json", Tiles("")));
		Assert.Equal("OtherWorld", EngineLoop.ActiveScene);
		Assert.Equal(7, Global.Instance._GameData._otherWorldIdx);
		Assert.Equal(TableManager.String(300079), Label("World/WorldRoot/World/Tile1/TileInfo/Normal/Name"));
		Assert.Equal(TableManager.String(300077), Label("World/WorldRoot/World/Town/Info/Label"));
		// The menus show no button of the world map's that their handlers ignore.
		Assert.DoesNotContain("GlobalMenu/Background/Seller", Host.Show());
		Assert.DoesNotContain("GlobalTop/Background/EventList", Host.Show());
		Play.Click("GlobalMenu/Background/Close", 5);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Equal(0, Global.Instance._GameData._otherWorldIdx);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void FortressTileOpensPopupFortressWithItsTimeLeft()
	{
		string limit = ((long)(System.DateTime.UtcNow.AddHours(9).AddMinutes(150) - new System.DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
		Enter(("content/otherworld/GetTile.json", Tiles(",\"_fortIdx\":21,\"_fortId\":1,\"_fortLimitDouble\":" + limit)),
			("content/otherworld/getFortress.json", "{\"_result\":0,\"_fortressDataList\":[{\"_fortIdx\":21,\"_fortId\":1,\"_worldId\":1,\"_cityId\":1,\"_tileId\":1,\"_stageLevel\":2,\"_state\":1,\"_timeLimitDouble\":" + limit + "}]}"));
		Assert.Equal("Fort 1 Stage 2", Label("World/WorldRoot/World/Tile1/FortressObj/Name"));
		Assert.Equal("02:29", Label("World/WorldRoot/World/Tile1/FortressObj/LimitTime"));
		Play.Click("Tile1/FortressObj/Fortress");
		Assert.Equal("2 h left", Label("PopupRoot/Popup_Fortress_Parent/Fortress/TimeLabel"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TownReportCollectsTheEarningsAndClearsTheReport()
	{
		Enter(("content/otherworld/GetTile.json", Tiles("").Replace("\"_lordIdx\":3", "\"_lordIdx\":3,\"_isReport\":true")),
			("content/otherworld/ReportOtherWorld.json", "{\"_result\":0,\"_cityInfo\":" + City + ",\"_list\":[{\"_idx\":41,\"_worldId\":1,\"_cityId\":1,\"_guardpostId\":1,\"_exploreCount\":2,\"_exploreProfit\":50}]}"));
		Assert.True(GameObject.Find("Root").transform.Find("World/WorldRoot/World/Town/Report").gameObject.activeSelf);
		Play.Click("Town/Report", 2);
		Assert.Equal("GuardPost 1", Play.Label("WatchHouseProfit/ItemList/Grid/Prefab_OtherWorldReportItem/Name"));
		Assert.Equal(0, Global.Instance.GetInventory().GetGuardPost(41)._exploreProfit);
		Assert.False(Global.Instance.GetInventory().GetCityInfo(1)._isReport);
		Assert.False(GameObject.Find("Root").transform.Find("World/WorldRoot/World/Town/Report").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The world map's report badge of a world whose city has a report collects its guard posts' earnings, then turns off.</summary>
	[Fact]
	public void WorldMapReportBadgeCollectsTheEarnings()
	{
		Play.Serve(("content/account/getTutorial.json", Tutorials),
			("content/otherworld/getCityInfo.json", "{\"_result\":0,\"_cityInfoList\":[" + City.Replace("\"_lordIdx\":3", "\"_lordIdx\":3,\"_isReport\":true") + "]}"),
			("content/otherworld/ReportOtherWorld.json", "{\"_result\":0,\"_cityInfo\":" + City + ",\"_list\":[{\"_idx\":41,\"_worldId\":1,\"_cityId\":1,\"_guardpostId\":1,\"_exploreCount\":2,\"_exploreProfit\":50}]}"));
		Play.StartGame();
		PopupManager.Instance.Show<PopupWorldMap>(PopupManager.PopupType.WorldMap, Define.PopupAnimation.None).InitPopup();
		Play.Click("UI/Report1/On", 2);
		Assert.Equal("GuardPost 1", Play.Label("WatchHouseProfit/ItemList/Grid/Prefab_OtherWorldReportItem/Name"));
		Assert.False(Global.Instance.GetInventory().GetCityInfo(1)._isReport);
		Assert.True(PopupManager.Instance.GetPopup(PopupManager.PopupType.WorldMap).transform.Find("UI/Report1/Off").gameObject.activeSelf);
		Assert.False(Host.Click("UI/Report1/On"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// On the world map the route to the other worlds opens once its tutorial (44) is done: the
	/// worlds without a city are then created (createWorld) and the route shown; before, only the
	/// unlock effect shows and nothing is created.
	/// </summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void OpenedRouteCreatesTheMissingWorlds(bool opened)
	{
		Play.Serve(("content/account/getTutorial.json", opened ? Tutorials : Tutorials.Replace(",44,", ",")),
			("content/otherworld/createWorld.json", "{\"_result\":0,\"_cityDataList\":[" + City + "]}"));
		Play.StartGame();
		Transform menu = GameObject.Find("Root").transform.Find("World/WorldRoot/World/OtherWorldMenu");
		Assert.Equal(opened, menu.Find("GoOtherWorld").gameObject.activeSelf);
		Assert.Equal(!opened, menu.Find("OpenGoOtherWorld").gameObject.activeSelf);
		Assert.Equal(opened ? 7 : -1, Global.Instance.GetInventory().GetCityInfo(1)?._worldIdx ?? -1);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void FirstVisitCreatesTheCityThenEntersTheOtherWorld()
	{
		Enter(("content/otherworld/getCityInfo.json", "{\"_result\":0,\"_cityInfoList\":[" + City.Replace("\"_lordIdx\":3", "\"_lordIdx\":0") + "]}"),
			("content/otherworld/createCity.json", "{\"_result\":0,\"_worldId\":1,\"_cityId\":1,\"_lordData\":{\"_lordIdx\":9},\"_tradeCenterData\":{\"_idx\":5}}"),
			("content/otherworld/GetTile.json", Tiles("")));
		Assert.Equal("OtherWorld", EngineLoop.ActiveScene);
		Assert.Equal(9, Global.Instance.GetInventory().GetCityInfo(1)._lordIdx);
		Assert.Equal(5, Global.Instance.GetInventory().GetCityInfo(1)._tradeCenterIdx);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// On the world map a city whose turns lag (or lead) the clock by 120 or more is recalculated
	/// (Scheduler.CheckOtherWorldScheduler) and the server's city info applied; a smaller gap is left.
	/// </summary>
	[Theory]
	[InlineData(119, false)]
	[InlineData(120, true)]
	[InlineData(-120, true)]
	public void CitiesFarFromTheClockAreRecalculated(int behind, bool calculated)
	{
		Play.Serve(("content/otherworld/getCityInfo.json", "{\"_result\":0,\"_cityInfoList\":[" + City.Replace("}", ",\"_totalTurn\":" + (1000 - behind) + "}") + "]}"),
			("content/otherworld/CalcSchedule.json", "{\"_result\":0,\"_isCalc\":true,\"_cityInfo\":" + City.Replace("}", ",\"_totalTurn\":1000,\"_isReport\":true}") + "}"));
		Play.StartGame();
		Scheduler.Instance._data._totalTurn = 1000;
		WebConnector.Instance.SendCalcSchedule();
		EngineLoop.RunSeconds(2);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Equal(calculated, Global.Instance.GetInventory().GetCityInfo(1)._isReport);
		Assert.Empty(EngineLoop.Errors);
	}

	internal const string Users = "[{\"_userId\":1,\"_slot\":0,\"_charIdx\":11,\"_charStat\":50,\"_remainCount\":2},{\"_userId\":2,\"_slot\":1,\"_charIdx\":12,\"_charStat\":30,\"_remainCount\":1}]";

	/// <summary>Sanctum 41 (1 of 5 runs made, 100 gold a run; design 2, or 3 with its turning axis and room for 3) on tile 1 with the player in slot 0, opened from its card.</summary>
	internal static void OpenSanctum(string users, params (string, string)[] replies) { OpenSanctum(2, users, replies); }

	internal static void OpenSanctum(int design, string users, params (string, string)[] replies)
	{
		var files = new List<(string, string)> { ("content/otherworld/GetTile.json", Tiles(",\"_newEssenceIdx\":41,\"_newEssenceId\":" + design)),
			("content/newEssence/getNewEssence.json", "{\"_result\":0,\"_essenceDataList\":[{\"_idx\":41,\"_essenceId\":" + design + ",\"_makeCount\":1,\"_needStatType\":1,\"_materialItemType\":1,\"_materialItemValue\":100,\"_makeItemType\":1301,"
				+ "\"_lastProduceTimeDouble\":" + ((long)(System.DateTime.UtcNow.AddHours(9).AddMinutes(-20) - new System.DateTime(1970, 1, 1)).TotalMilliseconds) + ",\"_userList\":" + users + "}]}"),
			("content/newEssence/getNewEssenceDetail.json", "{\"_result\":0,\"_newEssenceIdx\":41,\"_newEssenceId\":" + design + ",\"_userList\":" + users.Replace("\"_charIdx\":12,", "\"_charIdx\":12,\"_userName\":\"B\",\"_character\":{\"_idx\":12,\"_designId\":1101},") + "}") };
		files.AddRange(replies);
		Enter(files.ToArray());
		Play.Click("Tile1/SanctumObj/Sanctum", 2);
	}

	/// <summary>
	/// A sanctum shows its runs and each slot's share: the run's output (100) is split by
	/// character stat above the lowest plus the rank values (100 each): 50 and 30 give 120:100,
	/// i.e. 54 and 45.
	/// </summary>
	[Fact]
	public void SanctumShowsItsRunsAndEachSlotsShare()
	{
		OpenSanctum(Users);
		Assert.Equal("4 of 5 runs left", Play.Label("Sanctum/BottomInfo/CountLabel"));
		Assert.Equal("Next run in 39 min", Play.Label("Sanctum/BottomInfo/TimeLabel"));
		Assert.Equal("54", Play.Label("Sanctum/BottomInfo/2/Player1/Amount"));
		Assert.Equal("45", Play.Label("Sanctum/BottomInfo/2/Player2/Amount"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Joining books as many runs as are left to the player (5 − 1 made − 2 booked = 2) and needs
	/// the material for all of them (CheckConsumeSanctumAttend: 2 × 100 gold).
	/// </summary>
	[Theory]
	[InlineData(10000, true)]
	[InlineData(150, false)]
	public void SanctumJoinBooksTheChosenRuns(long gold, bool joined)
	{
		OpenSanctum(Users, ("content/newEssence/attendNewEssence.json", "{\"_result\":0,\"_itemList\":[{\"_designId\":1,\"_count\":9800}],\"_essenceData\":{\"_idx\":41,\"_essenceId\":2,\"_makeCount\":1,\"_makeItemType\":1301,\"_userList\":"
			+ Users.Replace("\"_remainCount\":2", "\"_remainCount\":4") + "},\"_userList\":" + Users + "}"));
		Global.Instance._GameData._gold = gold;
		Assert.True(Host.Click("Sanctum/JoinBtn"));
		Host.Click("SanctumJoin/Plus");
		EngineLoop.RunSeconds(1);
		Host.Click("SanctumJoin/Plus");
		Assert.Equal("2", Play.Label("SanctumJoin/Count/Label"));
		Host.Click("SanctumJoin/OK");
		EngineLoop.Step();
		Assert.Equal(joined ? null : "Not enough resources.", Play.Label("Prefab_InstanceMsg/Msg"));
		EngineLoop.RunSeconds(2);
		Assert.Equal(joined ? 4 : 2, Global.Instance.GetInventory().GetNewEssence(41).GetEventEssenceUser(1)._remainCount);
		Assert.Equal(joined, PopupManager.Instance.GetPopup(PopupManager.PopupType.SanctumJoin) == null);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A sanctum whose shares are all taken cannot be locked: the gem purchase is refused before any request.</summary>
	[Fact]
	public void FullSanctumIsNotLocked()
	{
		OpenSanctum(Users);
		Assert.True(Host.Click("Sanctum/Block"));
		Assert.True(Host.Click("BuySell/Ok"));
		EngineLoop.Step();
		Assert.Equal("Sanctum is full", Play.Label("Prefab_InstanceMsg/Msg"));
		Assert.False(Global.Instance.GetInventory().GetNewEssence(41)._isClosed);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A monster tile (tile 4, guarded by monster 1301) is opened by a won battle with a picked
	/// character: the reply's tile replaces it and the team is kept for the world's next battle.
	/// </summary>
	[Fact]
	public void MonsterTileIsOpenedByAWonBattle()
	{
		Enter(("content/otherworld/GetTile.json", Tiles("").Replace("\"_list\":[", "\"_list\":[{\"_idx\":14,\"_worldId\":1,\"_cityId\":1,\"_tileId\":4,\"_state\":2},")),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/otherworld/getOtherTown.json", "{\"_result\":0,\"_worldId\":1,\"_cityId\":1,\"_lordData\":{\"_lordIdx\":3,\"_lordId\":1,\"_level\":1},\"_registrationData\":{\"_registrationIdx\":4,\"_registrationId\":1,\"_level\":1,\"_characterList\":[11]}}"),
			("content/otherworld/getRegistration.json", "{\"_result\":0,\"_registrationParam\":[{\"_worldId\":1,\"_cityId\":1,\"_registrationData\":{\"_registrationIdx\":4,\"_registrationId\":1,\"_level\":1,\"_characterList\":[11]}}]}"),
			("content/otherbattle/battleOtherOpenRegion.json", "{\"_result\":0,\"_battleType\":15,\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_worldId\":1,\"_cityId\":1,\"_tileIdx\":14,\"_tileId\":4,\"_gold\":11000,"
				+ "\"_tileResultParam\":{\"_idx\":14,\"_worldId\":1,\"_cityId\":1,\"_tileId\":4,\"_state\":1},\"_charIdxList\":[11],"
				+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
				+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":0,\"_designId\":1301}}]}"));
		Play.Click("Tile4/MonsterObj/Monster");
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("OtherWorldBattle/BattleStart", 20);
		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Assert.Equal(1, Global.Instance.GetInventory().GetOtherWorldTile(4)._state);
		Assert.Equal(4, Global.Instance._GameData._worldOpenRegionID);
		Play.Click("BattleResult/Close", 5);
		Assert.Equal("OtherWorld", EngineLoop.ActiveScene);
		Assert.Equal(11000, Global.Instance._GameData._gold);
		Assert.Equal("11", Option.GetOption("BattleOtherWorldCharList1", ""));
		Assert.Empty(EngineLoop.Errors);
	}
}
