using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The world map and its menus, the tutorial gating and the quick notices.
/// </summary>
public class WorldTests
{
	const string TutorialsDone = "{\"_result\":0,\"_tutorialData\":[1]}";

	static GameObject Find(string path)
	{
		return SceneDirector.GetCurScene()._root.transform.Find(path).gameObject;
	}

	/// <summary>Sets a game setting as the table would give it.</summary>
	static void SetConfig(string name, string value)
	{
		FieldInfo field = typeof(TableManager).GetField("_dicDesignGameConfig", BindingFlags.NonPublic | BindingFlags.Instance);
		((Dictionary<string, DesignGameConfig>)field.GetValue(TableManager.Instance))[name]._value = value;
	}

	[Fact]
	public void WorldShowsTheTopBarAndOneMenuGroupAtATime()
	{
		Play.Serve();
		Play.StartGame();

		Assert.Equal("10,000", Find("GlobalTop/Background/Money/Count").GetComponent<UILabel>().text);
		Assert.Equal("Guest", Find("GlobalTop/Background/Name").GetComponent<UILabel>().text);
		Assert.False(Find("GlobalMenu/Background/SubMenus/Domain").activeSelf);

		Assert.True(Host.Click("Menus/Domain"));
		Assert.True(Find("GlobalMenu/Background/SubMenus/Domain").activeSelf);
		Assert.True(Host.Click("Menus/Control"));
		Assert.False(Find("GlobalMenu/Background/SubMenus/Domain").activeSelf);
		Assert.True(Find("GlobalMenu/Background/SubMenus/Control").activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>PvP, Industry and Union open at the honor rank of GameConfig MENUOPEN_*.</summary>
	[Theory]
	[InlineData(0, true)]
	[InlineData(100, false)]
	public void MenusLockBelowTheirHonorRank(int honorPoint, bool locked)
	{
		Play.Serve();
		Play.StartGame();
		string[] menus = { "MENUOPEN_PVP", "MENUOPEN_INDUSTRY", "MENUOPEN_UNION" };
		string[] open = Array.ConvertAll(menus, TableManager.Instance.GetGameConfig);
		try
		{
			foreach (string menu in menus)
				SetConfig(menu, "2");
			Global.Instance._GameData._honorPoint = honorPoint;
			SceneDirector.ChangeScene("World");
			EngineLoop.RunSeconds(3);

			Assert.Equal(!locked, Find("GlobalMenu/Background/Pvp").GetComponent<UIButton>().isEnabled);
			Assert.Equal(locked, Find("GlobalMenu/Background/Pvp/Lock").activeSelf);
			Host.Click("Menus/Control");
			Assert.Equal(locked, Find("GlobalMenu/Background/SubMenus/Control/Industry/Lock").activeSelf);
			Assert.Equal(locked, Find("GlobalMenu/Background/SubMenus/Control/Union/Lock").activeSelf);
			Assert.Equal(!locked, Find("GlobalMenu/Background/SubMenus/Control/Union/Label").activeSelf);
			if (locked)
			{
				Assert.Equal("Opens at Honor 2 honor subName", Play.Label("Pvp/Lock/Label"));
				Assert.Equal("Opens at Honor 2 honor subName", Play.Label("Industry/Lock/Label"));
				Assert.Equal("Locked", Play.Label("Union/Lock/StaticLabel"));
			}
		}
		finally
		{
			for (int i = 0; i < menus.Length; i++)
				SetConfig(menus[i], open[i]);
		}
	}

	/// <summary>A turn lasts 60 s divided by the boost; then the next one is asked for and applied.</summary>
	[Theory]
	[InlineData(1f)]
	[InlineData(2f)]
	public void SchedulerAsksForTheNextTurnAfterSixtySecondsOverTheBoost(float boost)
	{
		Play.Serve();
		Play.StartGame();
		double now = (DateTime.UtcNow.AddHours(9) - new DateTime(1970, 1, 1)).TotalMilliseconds;
		Scheduler.Instance.init(new ScheduleParamOutput { _totalTurn = 2, _boost = boost, _lastChangeTime = DateTime.UtcNow.AddHours(9) });
		Play.Serve(("content/schedule/schedule.json", "{\"_result\":0,\"_year\":1,\"_cycle\":1,\"_month\":2,\"_turn\":3,\"_totalTurn\":3,\"_boost\":" + boost + ",\"_lastChangeTimeDouble\":" + now + "}"));

		EngineLoop.RunSeconds(60 / boost - 2);
		Assert.Equal(2, Scheduler.Instance._data._totalTurn);
		EngineLoop.RunSeconds(3);
		Assert.Equal(3, Scheduler.Instance._data._totalTurn);
		Assert.Equal(3, Scheduler.Instance._data._turn);
		Assert.Equal(2, Scheduler.Instance._data._month);
	}

	/// <summary>
	/// Results kept in GameData while away play on entering the world, one after another: the
	/// mission notice, then the honor change.
	/// </summary>
	[Fact]
	public void QueuedResultsPlayInOrderOnEnteringTheWorld()
	{
		Play.Serve(("content/account/getTutorial.json", TutorialsDone));
		Play.StartGame();
		GameData data = Global.Instance._GameData;
		data._missionQuickNoticeData.Add(new MissionQuickNoticeData { _missionID = 1 });
		data._isHonorChange = true;
		data._prevHonorPoint = 0;
		data._honorPoint = 100;

		SceneDirector.ChangeScene("World");
		for (int i = 0; i < 100 && SceneDirector.GetCurScene().transform.Find("QuickNotice") == null; i++)
			EngineLoop.Step();
		Assert.Equal(TableManager.Instance.GetMission(1).GetDesc(), Find("QuickNotice/Prefab_MissionQuickNotice/Root/Desc").GetComponent<UILabel>().text);
		Assert.Empty(data._missionQuickNoticeData);
		Assert.True(data._isHonorChange);
		EngineLoop.RunSeconds(3);
		Assert.False(data._isHonorChange);
		Assert.Empty(((WorldScene)SceneDirector.GetCurScene())._effectList);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void RumorOpensWithLinksToItsWorlds()
	{
		Play.Serve(("content/World/getRumor.json", "{\"_result\":0,\"_rumorScheduleId\":2,\"_strRumorOpenDate\":\"2026-01-01 00:00:00\"}"));
		Play.StartGame();

		Play.Click("Rumor");
		string world = TableManager.String(TableManager.Instance.GetWorld(2)._name), item = TableManager.String(TableManager.Instance.GetDesignItem(1)._name);
		Assert.Equal("Rumor: " + item + " in [u][url=2,2]" + world + "[/url][/u]\n\n", PopupManager.Instance.GetPopup(PopupManager.PopupType.Rumor).transform.Find("Label").GetComponent<UILabel>().text);
		Assert.True(Host.Tap("Rumor/Label"));
		EngineLoop.RunSeconds(1);
		Assert.Equal(world, Play.Label("AreaInfo/Normal/Name/Label"));
		Assert.True(Host.Click("Search/Close"));
		Play.Click("Rumor/Close");
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.Rumor));
	}

	/// <summary>A tutorial starts only outside an expedition, when none runs and its group is not complete.</summary>
	[Theory]
	[InlineData("free", DesignTutorial.Group.Dungeon, true)]
	[InlineData("free", DesignTutorial.Group.FirstWorld, false)]
	[InlineData("running", DesignTutorial.Group.Dungeon, false)]
	[InlineData("expedition", DesignTutorial.Group.Dungeon, false)]
	public void TutorialStartsOnlyWhenAllowed(string state, DesignTutorial.Group group, bool starts)
	{
		Play.Serve(("content/account/getTutorial.json", TutorialsDone));
		Play.StartGame();
		Tutorial.RemoveTutorial();
		if (state == "running")
			Tutorial.Instance.StartTutorial((int)DesignTutorial.Group.FirstWorld);
		Global.Instance._GameData._expeditionInfo._isExpedition = state == "expedition";

		Assert.Equal(starts, Tutorial.CheckTutorial(group));
		Global.Instance._GameData._expeditionInfo._isExpedition = false;
	}

	/// <summary>
	/// A mission notice raised outside the world waits in GameData and shows on entering it; its
	/// GotoMission claims the reward and closes it (the mission's title notice follows).
	/// </summary>
	[Fact]
	public void MissionNoticeWaitsForTheWorldAndClaimsTheReward()
	{
		Play.Serve(("content/mission/missionReward.json", "{\"_result\":0,\"_missionID\":1,\"_isGroup\":false}"));
		Play.StartGame(0);

		QuickNotice.AddMission(1, false);
		Assert.Single(Global.Instance._GameData._missionQuickNoticeData);
		for (int i = 0; i < 300 && Global.Instance._GameData._missionQuickNoticeData.Count > 0; i++)
			EngineLoop.RunSeconds(0.1f);
		EngineLoop.RunSeconds(0.2f);
		Play.Click("QuickNotice/Prefab_MissionQuickNotice/GotoMission");

		Assert.True(Global.Instance.GetInventory().GetMission(1, false)._isReward);
		// Only the title that mission 1 earns is announced now.
		Assert.Equal("Prefab_TitleNameQuickNotice", Find("QuickNotice").transform.GetChild(0).name);
		Assert.Equal(1, Find("QuickNotice").transform.childCount);
	}

	/// <summary>
	/// With a dungeon held and a turn gone by, the town shows its report; collecting it applies the
	/// gold (logged for analytics as the reply's currency change) and shows the profit per turn.
	/// </summary>
	[Fact]
	public void TownReportIsCollected()
	{
		Play.Serve(("content/world/reportTown.json", "{\"_result\":0,\"_getMoney\":500,\"_remainMoney\":10500,\"_calcTurn\":4,\"_cycle\":1,\"_month\":1,\"_turn\":1,\"_data\":{\"_townId\":1,\"_townName\":\"Guest Town\",\"_cycle\":1,\"_month\":1,\"_turn\":2,\"_totalTurn\":2}}"));
		Play.StartGame();
		Global.Instance.GetInventory().AddDungeon(new Dungeon { _idx = 1, _dungeonId = 1 });
		Scheduler.Instance.init(new ScheduleParamOutput { _totalTurn = 2, _boost = 1, _lastChangeTime = DateTime.UtcNow.AddHours(9) });
		EngineLoop.Step();

		string log = Play.Printed(() => Play.Click("Town/Report"));
		Assert.Equal(10500, Global.Instance._GameData._gold);
		Assert.Contains("Currency/gold_increase_quantity/WWWReportTown/500", log);
		Transform report = PopupManager.Instance.GetPopup(PopupManager.PopupType.Report).transform;
		Assert.Equal("125", report.Find("AllRoot/GoldProfit/Income/NowProfit").GetComponent<UILabel>().text);
		Assert.Equal(TableManager.String(TableManager.Instance.GetDesignSeason(1)._name) + " 1/2", report.Find("Season/End/Label").GetComponent<UILabel>().text);
		Assert.True(Host.Click("VillageDetailBtn/Off"));
		Assert.True(report.Find("VillageDetailRoot").gameObject.activeSelf);
		Assert.False(report.Find("AllRoot").gameObject.activeSelf);
		Play.Click("Report/OK");
		Assert.False(Find("World/WorldRoot/World/Town/Report").activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>A press on the honor mark opens the honor panel; Copy puts the user code on the
	/// clipboard and closes it; its essence guide opens the guide popup.</summary>
	[Fact]
	public void HonorPanelShowsRankAndCopiesTheUserCode()
	{
		Play.Serve();
		Play.StartGame();
		GameObject panel = Find("GlobalTop/HonorInfo");
		Assert.False(panel.activeSelf);

		Find("GlobalTop/Background/Mark").SendMessage("OnPress", false);
		Assert.True(panel.activeSelf);
		DesignHonor honor = TableManager.Instance.GetDesignHonor(1);
		Assert.Equal(TableManager.String(honor._name) + " " + TableManager.String(honor._subName), panel.transform.Find("MaxTitle/Label").GetComponent<UILabel>().text);
		Assert.Equal("1-010101", panel.transform.Find("UserCode").GetComponent<UILabel>().text);
		Assert.True(Host.Click("HonorInfo/Copy"));
		Assert.Equal("1-010101", UniClipboard.GetText());
		Assert.False(panel.activeSelf);

		Find("GlobalTop/Background/Mark").SendMessage("OnPress", false);
		Play.Click("HonorInfo/EssenceGuide", 0.5f);
		Assert.Equal("Suppliers on the map produce essences of five colours.", Find("PopupRoot/Popup_Guide_Parent/PopupGuide/Msg").GetComponent<UILabel>().text);
		Assert.True(Host.Click("PopupGuide/Close"));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// SearchReport with no report ticket left says when the next comes and offers the ticket shop:
	/// Yes opens its product (shop 8) and Buy gives the reply's tickets. With a full item inventory it says so instead.
	/// </summary>
	[Fact]
	public void SearchReportWithoutTicketsOffersTheTicketShop()
	{
		Play.Serve(("content/character/getCharacter.json", SearchTests.Chars), ("content/schedule/schedule.json", "{\"_result\":0,\"_totalTurn\":30}"),
			SearchTests.World2(",\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1"), ("content/account/getTutorial.json", "{\"_result\":0,\"_tutorialData\":[34]}"),
			("content/item/buyItem.json", "{\"_result\":0,\"_shopId\":8,\"_gold\":10000,\"_cash\":70,\"_itemList\":[{\"_designId\":6,\"_count\":5}]}"));
		Play.StartGame();
		Global.Instance._GameData._exploreActionPoint = 0;
		Global.Instance._GameData._exploreActionPointUpdateTime = DateTime.UtcNow.AddHours(9);
		Play.Click("Background/SearchReport");
		Assert.Equal("No report tickets left. The next comes in 0 min (one every 1 min). Buy tickets?", Play.Label("MsgBox_Two/Msg"));
		Play.Click("MsgBox_Two/Yes");
		Play.Click("ShopConfirm/Buy", 2);
		Assert.Equal(5, Global.Instance._GameData._exploreActionPoint);
		Assert.Equal(70, Global.Instance._GameData._cash);
		Host.Click("MsgBox_One/Yes");

		Global.Instance._GameData._itemStorageMax = (short)(-int.Parse(TableManager.Instance.GetGameConfig("ITEMINVENTORY_DEFAULT")));
		Play.Click("Background/SearchReport", 0.5f);
		Assert.Equal("The item inventory is full.", Play.Label("Msg_Top/Prefab_InstanceMsg/Msg"));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>A currency in the top bar opens its quick buy: the one shop that sells it, or the list of them.</summary>
	[Theory]
	[InlineData("Background/Money", 1)]
	[InlineData("Background/Ticket", 3)]
	public void TopBarCurrencyOpensItsQuickBuy(string button, int item)
	{
		Play.Serve();
		Play.StartGame();
		int shops = TableManager.Instance.getShopFromItemIdToShopList(item).Count;

		Play.Click(button, 0.5f);
		Assert.Equal(shops == 1, PopupManager.Instance.GetPopup(PopupManager.PopupType.ShopConfirm) != null);
		Assert.Equal(shops > 1, PopupManager.Instance.GetPopup(PopupManager.PopupType.QuickShopList) != null);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// The unlocked other-world entrance plays its opening once (reported as a tutorial), then opens
	/// the world map with the other worlds.
	/// </summary>
	[Fact]
	public void OtherWorldEntranceOpensTheWorldMap()
	{
		Play.Serve(("content/account/tutorial.json", "{\"_result\":0,\"_tutorialGroup\":44}"));
		Play.StartGame();

		Play.Click("OtherWorldMenu/OpenGoOtherWorld", 2);
		Assert.True(Tutorial.IsTutorialComplete(DesignTutorial.Group.GoOtherWorld_Open));
		Assert.False(Find("World/WorldRoot/World/OtherWorldMenu/OpenGoOtherWorld").activeSelf);
		Play.Click("OtherWorldMenu/GoOtherWorld", 0.5f);
		Transform map = PopupManager.Instance.GetPopup(PopupManager.PopupType.WorldMap).transform;
		Assert.Equal(TableManager.String(TableManager.Instance.getOtherWorld(1)._name), map.Find("WorldRoot/World/OtherWorld1/GoOtherWorld/Name").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>Server notices in their time window scroll by in the ticker, twice each; others are skipped.</summary>
	[Fact]
	public void ServerNoticesScrollInTheTicker()
	{
		Play.Serve(("content/Notice/getNoticeController.json", "{\"_result\":0,\"_listData\":[" +
			"{\"_idx\":1,\"_strStartTime\":\"2020-01-01 00:00\",\"_strEndTime\":\"2020-01-02 00:00\",\"_msg\":\"Old\"}," +
			"{\"_idx\":2,\"_strStartTime\":\"2020-01-01 00:00\",\"_strEndTime\":\"2099-01-01 00:00\",\"_msg\":\"Maintenance at 6\"}]}"));
		Play.StartGame(0);
		Global.Instance._GameData._getNoticeTime = DateTime.MinValue;
		UILabel ticker = null;
		for (int i = 0; i < 300 && (ticker == null || ticker.text == ""); i++)
		{
			EngineLoop.RunSeconds(0.1f);
			ticker = NoticeMsg._instance == null ? null : NoticeMsg._instance.transform.Find("Msg").GetComponent<UILabel>();
		}

		Assert.True(NoticeMsg.Instance.gameObject.activeSelf);
		Assert.Equal("Maintenance at 6", ticker.text);
		EngineLoop.RunSeconds(60);
		Assert.False(NoticeMsg.Instance.gameObject.activeSelf);
	}
	/// <summary>An other-world city 120 turns or more off the turn clock is recalculated by the server.</summary>
	[Theory]
	[InlineData(120, 200)]
	[InlineData(119, 81)]
	public void StaleOtherWorldCitiesAreRecalculated(int lag, long cityTurn)
	{
		Play.Serve(("content/otherworld/CalcSchedule.json", "{\"_result\":0,\"_isCalc\":true,\"_cityInfo\":{\"_worldId\":1,\"_cityId\":1,\"_totalTurn\":200}}"));
		Play.StartGame();
		Scheduler.Instance.init(new ScheduleParamOutput { _totalTurn = 200, _boost = 1, _lastChangeTime = DateTime.UtcNow.AddHours(9) });
		Global.Instance.GetInventory().SetCityInfo(new List<CityInfoData> { new CityInfoData { _worldIdx = 5, _worldId = 1, _cityId = 1, _totalTurn = 200 - lag } });

		Scheduler.Instance.CheckOtherWorldScheduler();
		EngineLoop.RunSeconds(1);
		Assert.Equal(cityTurn, Global.Instance.GetInventory().GetCityInfo(1)._totalTurn);
	}
	/// <summary>A boost change stops the clock until the server's boost comes back.</summary>
	[Fact]
	public void BoostChangeWaitsForTheServer()
	{
		Play.Serve(("content/schedule/scheduleBoost.json", "{\"_result\":0,\"_boost\":2}"));
		Play.StartGame();
		Scheduler.Instance.init(new ScheduleParamOutput { _totalTurn = 2, _boost = 1, _lastChangeTime = DateTime.UtcNow.AddHours(9) });

		Scheduler.Instance.chagneBoost();
		Assert.False(Scheduler.Instance.getActive());
		EngineLoop.RunSeconds(1);
		Assert.True(Scheduler.Instance.getActive());
		Assert.Equal(2f, Scheduler.Instance._data._boost);
	}
	/// <summary>A union notice raised outside the world waits in GameData and shows on entering it; GotoUnion opens the union popup.</summary>
	[Fact]
	public void UnionNoticeWaitsForTheWorldAndGoesToTheUnion()
	{
		Play.Serve(("content/account/getTutorial.json", TutorialsDone));
		Play.StartGame(0);
		QuickNotice.AddUnion(1, 1);
		Assert.Single(Global.Instance._GameData._unionNotiDataList);

		for (int i = 0; i < 300 && Play.Label("Prefab_UnionQuickNotice/Root/Desc") == null; i++)
			EngineLoop.RunSeconds(0.1f);
		Assert.Equal(TableManager.String(90308), Play.Label("Prefab_UnionQuickNotice/Root/Desc"));
		Assert.Empty(Global.Instance._GameData._unionNotiDataList);
		Play.Click("Prefab_UnionQuickNotice/GotoUnion");
		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.Union_New));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>LeaderView on a friend's row of the battle's friend list fetches the friend's showcase unit and shows it in the card tooltip.</summary>
	[Fact]
	public void LeaderViewShowsTheFriendsShowcaseUnit()
	{
		Global.Instance._friendsManager = new FriendsManager();
		Play.Serve(("content/friends/getFriendsList.json", "{\"_result\":0,\"_list\":[{\"_otherUserId\":7,\"_strCreateTime\":\"2026-01-02 00:00:00\"}],"
				+ "\"_leaderList\":[{\"_userId\":7,\"_userName\":\"Bo\",\"_characterIdx\":55,\"_characterId\":1,\"_strChangeTime\":\"2026-01-01 00:00:00\"}]}"),
			("content/leader/getLeaderObject.json", "{\"_result\":0,\"_leaderInfo\":{\"_userId\":7,\"_userName\":\"Bo\",\"_characterIdx\":55,\"_characterId\":1,\"_strChangeTime\":\"2026-01-01 00:00:00\"},\"_leaderObject\":{\"_characterData\":{\"_idx\":55,\"_designId\":1,\"_grade\":1,\"_level\":3}}}"));
		Play.StartGame();
		PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle).InitPopup(2, new List<int> { 1302 }, Battle.BattleType.Battle_Catch_Monster, 0, 1302);
		EngineLoop.RunSeconds(1);
		Host.Click("FriendJoinBtn/FriendJoin");
		EngineLoop.RunSeconds(1);

		Play.Click("LeaderView");

		Assert.Equal("LV.3 " + TableManager.String(TableManager.Instance.GetDesignCharacter(1)._name), Play.Label("Info/TopLabel/Name"));
		Assert.Equal(55, Global.Instance._friendsManager.getLeaderObjectByGettingTime(7)._characterData._idx);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>Above the Help rank the menu shows the banner: it slides closed by itself after 30 s, and the arrow slides it open again.</summary>
	[Fact]
	public void BannerClosesAfterThirtySecondsAndTheArrowReopensIt()
	{
		Play.Serve();
		Play.StartGame();
		Assert.False(Find("GlobalMenu/Background/Banner").activeSelf);
		Global.Instance._GameData._honorPoint = 100;
		SceneDirector.ChangeScene("World");
		EngineLoop.RunSeconds(3);
		Transform menu = Find("GlobalMenu/Background/Banner/BannerMenu").transform;
		Assert.True(menu.Find("Arrow1").gameObject.activeSelf);

		EngineLoop.RunSeconds(28);
		Assert.Equal(GameData.BannerState.Close, Global.Instance._GameData._isBannerShow);
		Assert.Equal(-230f, menu.localPosition.x);
		Play.Click("BannerMenu/Arrow2", 2);

		Assert.Equal(0f, menu.localPosition.x);
		Assert.True(menu.Find("Arrow1").gameObject.activeSelf);
		Assert.False(menu.Find("Arrow2").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}
}
