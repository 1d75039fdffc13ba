using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Events, attendance and rewarded ads, played from the world screen.</summary>
public class EventTests
{
	static Transform Find(string path)
	{
		return GameObject.Find("Root").transform.Find(path);
	}

	static void Click(string name)
	{
		Play.Click(name, 0.5f);
	}

	/// <summary>
	/// The attendance book (accrued days: day 1 claimed, day 2 checked) opens from the world menu;
	/// day 2's reward is claimed, shown, and stamped when its popup closes.
	/// </summary>
	[Fact]
	public void AttendanceBookClaimsTheDaysReward()
	{
		Play.Serve(("content/loginEvent/getLoginEvent.json", "{\"_result\":0,\"_loginEventID\":2,\"_listData\":[{\"_day\":1,\"_checkDay\":true,\"_checkDayReward\":true},{\"_day\":2,\"_checkDay\":true}]}"),
			("content/loginEvent/loginEventReward.json", "{\"_result\":0,\"_loginEventID\":2,\"_day\":2,\"_rewardType\":1,\"_rewardValue\":200}"));
		Play.StartGame();
		Assert.True(Find("GlobalMenu/Background/DailyLoginEvent/New").gameObject.activeSelf);
		Click("DailyLoginEvent");
		const string popup = "PopupRoot/Popup_DailyLoginEvent_Parent/DailyLoginEvent/";
		Transform grid = Find(popup + "RewardList/ScrollView/Grid");
		Assert.Equal(3, grid.childCount);
		Assert.True(grid.Find("Day2/Today").gameObject.activeSelf);
		Assert.True(grid.Find("Day1/CompleteMark").gameObject.activeSelf);
		Assert.False(grid.Find("Day3/GetRewardBtn").gameObject.activeSelf);

		Click("Day2/GetRewardBtn");
		Click("DailyLoginEventGetReward/Close");
		Assert.True(grid.Find("Day2/CompleteMark").gameObject.activeSelf);
		Assert.True(grid.Find("Day2/AfterRewardBtn").gameObject.activeSelf);
		Assert.True(Global.Instance.GetInventory().GetLoginEventReward(2)._checkDayReward);
		Assert.False(Find("GlobalMenu/Background/DailyLoginEvent/New").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// With the book's three days claimed, its streak reward is claimed: the stamp shows and the menu's badge goes.
	/// </summary>
	[Fact]
	public void AttendanceBookClaimsTheStreakReward()
	{
		Play.Serve(("content/loginEvent/getLoginEvent.json", "{\"_result\":0,\"_loginEventID\":2,\"_listData\":[{\"_day\":1,\"_checkDay\":true,\"_checkDayReward\":true},{\"_day\":2,\"_checkDay\":true,\"_checkDayReward\":true},{\"_day\":3,\"_checkDay\":true,\"_checkDayReward\":true}]}"),
			("content/loginEvent/loginEventReward.json", "{\"_result\":0,\"_loginEventID\":2,\"_day\":0,\"_rewardType\":1,\"_rewardValue\":500}"));
		Play.StartGame();
		Click("DailyLoginEvent");
		Click("FinalReward/GetRewardBtn");
		Click("DailyLoginEventGetReward/Close");
		Assert.True(Find("PopupRoot/Popup_DailyLoginEvent_Parent/DailyLoginEvent/FinalReward/CompleteMark").gameObject.activeSelf);
		Assert.True(Global.Instance.GetInventory().GetLoginEventReward(0)._checkDayReward);
		Assert.False(Find("GlobalMenu/Background/DailyLoginEvent/New").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The attendance book and the monthly pass are fetched again on a scene change when the day
	/// (UTC+9 calendar day, not 24 hours) has turned since the last fetch or since the last logout.
	/// </summary>
	[Theory]
	[InlineData("2026-03-10 08:00", "2026-03-10 23:00", "2026-03-10 09:00", false)]
	[InlineData("2026-03-09 23:59", "2026-03-10 00:01", "2026-03-10 00:00", true)]
	[InlineData("2026-03-10 00:00", "2026-03-10 00:01", "2026-03-09 23:00", true)]
	[InlineData("2026-03-11 00:00", "2026-03-10 12:00", "2026-03-10 09:00", false)]
	public void LoginEventAndMonthlyAreFetchedOnANewDay(string lastFetch, string now, string lastLogout, bool fetch)
	{
		Inventory inventory = new Inventory();
		inventory._loginEventCheckTime = DateTime.Parse(lastFetch);
		inventory._monthlyCheckTime = DateTime.Parse(lastFetch);
		Global.Instance._GameData._lastLogoutTime = DateTime.Parse(lastLogout);
		Assert.Equal(fetch, inventory.CheckGetLoginEvent(DateTime.Parse(now)));
		Assert.Equal(fetch, inventory.CheckGetMonthly(DateTime.Parse(now)));
	}

	/// <summary>
	/// A monster that got away after a battle offers an ad on the return to the world; the ad
	/// watched to the end asks the server, and the monster it grants joins the inventory.
	/// </summary>
	[Fact]
	public void AdWatchedToTheEndGrantsTheMissedMonster()
	{
		Play.Serve(("content/ads/playAds.json", "{\"_result\":0,\"_type\":6,\"_listMonData\":[{\"_idx\":900,\"_monsterId\":1,\"_conditionId\":1}]}"));
		Play.StartGame();
		Global.Instance._GameData._missMonster = true;
		Global.Instance._GameData._missMonsterId = 1;
		SceneDirector.ChangeScene("World");
		EngineLoop.RunSeconds(10);
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads));
		Click("MonsterGet_Ads/GetRoot/OK");
		EngineLoop.RunSeconds(1);
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupMonsterGet>(PopupManager.PopupType.MonsterGet));
		Assert.Equal(1, Global.Instance.GetInventory().GetMonsterData(900)._designId);
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The event list has a tab per event (banner first, then login promotion); the banner's button
	/// leads to the login promotion's tab, whose checked day is claimed and stamped when the reward
	/// popup closes.
	/// </summary>
	[Fact]
	public void EventListClaimsALoginPromotionDay()
	{
		const string login = "{\"_eventIdx\":31,\"_eventType\":1,\"_tabName\":\"Login week\",\"_type\":2,\"_name\":\"Seven days\",\"_desc\":\"Log in\",\"_strStartTime\":\"2026-01-01 00:00:00\",\"_strEndTime\":\"2099-01-01 00:00:00\",\"_eventDay\":7,\"_successCount\":7,"
			+ "\"_rewardData\":[{\"_day\":1,\"_rewardType\":1,\"_rewardValue\":10},{\"_day\":2,\"_rewardType\":1,\"_rewardValue\":20}],\"_successRewardData\":[{\"_day\":0,\"_rewardType\":1,\"_rewardValue\":100}]}";
		const string user = "{\"_eventIdx\":31,\"_strLoginEventStartTime\":\"2026-01-01 00:00:00\",\"_listData\":[{\"_day\":1,\"_checkDay\":true,\"_checkDayReward\":%1},{\"_day\":2,\"_checkDay\":%2}],\"_successRewardData\":[{\"_day\":0}]}";
		Play.Serve(("content/Event/getEventList.json", "{\"_result\":0,\"_listEventLogin\":[" + login + "],\"_listEventLoginUserData\":[" + user.Replace("%1", "false").Replace("%2", "false") + "],"
				+ "\"_listEventBanner\":[{\"_eventIdx\":32,\"_eventType\":5,\"_tabName\":\"News\",\"_imageUrl\":\"\",\"_imageUrlEng\":\"\","
				+ "\"_buttonList\":[{\"_linkType\":\"4\",\"_linkValue\":\"31\",\"_buttonName\":\"To the week\",\"_buttonNameEng\":\"To the week\"}]}]}"),
			("content/Event/eventLoginReward.json", "{\"_result\":0,\"_eventData\":" + login + ",\"_eventUserData\":" + user.Replace("%1", "true").Replace("%2", "false") + ",\"_rewardType\":[1],\"_rewardValue\":[10]}"));
		WWWGetEventList._lastGetTime = new DateTime(); // the app's first fetch
		Play.StartGame();
		Click("EventList/Icon");
		const string popup = "PopupRoot/Popup_EventList_Parent/EventList/";
		Transform tabs = Find(popup + "ScrollView/Grid");
		Assert.Equal("News,Login week", string.Join(",", Enumerable.Range(0, tabs.childCount).Select(i => tabs.GetChild(i).Find("Label").GetComponent<UILabel>().text)));
		Assert.True(tabs.Find("32/Select").gameObject.activeSelf);
		Assert.Equal("To the week", Find(popup + "EventPosition/32").GetComponentInChildren<UILabel>().text);
		Click("1Button/1");
		Assert.True(tabs.Find("31/Select").gameObject.activeSelf);
		Assert.False(Find(popup + "EventPosition/32").gameObject.activeSelf);
		Transform days = Find(popup + "EventPosition/31").GetComponentInChildren<UIGrid>().transform;
		Assert.True(days.Find("Day1/Today").gameObject.activeSelf);

		Click("Day1/GetRewardBtn");
		Click("DailyLoginEventGetReward/Close");
		Assert.True(days.Find("Day1/CompleteMark").gameObject.activeSelf);
		Assert.True(((EventLoginUserData)Global.Instance._eventManager.GetEvent(31)._userData)._listData[0]._checkDayReward);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A banner's button follows its link: "Gacha" (move_scene) goes to the Shop on its gacha, another scene name to
	/// that scene, and a web link (open_webView) opens the web view over the list.
	/// </summary>
	[Theory]
	[InlineData("2", "Gacha", "Shop")]
	[InlineData("2", "Town", "Town")]
	[InlineData("6", "http://127.0.0.1/", "World")]
	public void EventBannerFollowsItsLink(string linkType, string linkValue, string scene)
	{
		Play.Serve(("content/Event/getEventList.json", "{\"_result\":0,\"_listEventBanner\":[{\"_eventIdx\":32,\"_eventType\":5,\"_tabName\":\"News\",\"_imageUrl\":\"\",\"_imageUrlEng\":\"\","
			+ "\"_buttonList\":[{\"_linkType\":\"" + linkType + "\",\"_linkValue\":\"" + linkValue + "\",\"_buttonName\":\"Go\",\"_buttonNameEng\":\"Go\"}]}]}"));
		WWWGetEventList._lastGetTime = new DateTime();
		TownScene._editorMode = TownScene.EditorMode.Off;
		Play.StartGame();
		Click("EventList/Icon");
		Click("1Button/1");
		EngineLoop.RunSeconds(10);
		Assert.Equal(scene, EngineLoop.ActiveScene);
		Assert.Equal(linkValue == "Gacha", Global.Instance._GameData._isGotoGatcha);
		Assert.Equal(linkType == "6", PopupManager.Instance.GetPopup(PopupManager.PopupType.WebView) != null);
		Assert.Empty(EngineLoop.Errors);
		WWWGetEventList._lastGetTime = new DateTime();
	}

	/// <summary>
	/// A login within the event list's five minutes (here a reload through Title) keeps the list it has; the login
	/// refresh (eventLoginRefresh) brings the login promotion's newly checked day, which becomes today's card.
	/// </summary>
	[Fact]
	public void LoginRefreshBringsTheNewlyCheckedDay()
	{
		const string login = "{\"_eventIdx\":31,\"_eventType\":1,\"_tabName\":\"Login week\",\"_type\":2,\"_strStartTime\":\"2026-01-01 00:00:00\",\"_strEndTime\":\"2099-01-01 00:00:00\",\"_eventDay\":7,\"_successCount\":7,"
			+ "\"_rewardData\":[{\"_day\":1,\"_rewardType\":1,\"_rewardValue\":10},{\"_day\":2,\"_rewardType\":1,\"_rewardValue\":20}],\"_successRewardData\":[{\"_day\":0,\"_rewardType\":1,\"_rewardValue\":100}]}";
		const string user = "{\"_eventIdx\":31,\"_strLoginEventStartTime\":\"2026-01-01 00:00:00\",\"_listData\":[{\"_day\":1,\"_checkDay\":true,\"_checkDayReward\":true},{\"_day\":2,\"_checkDay\":%2}],\"_successRewardData\":[{\"_day\":0}]}";
		(string, string) list = ("content/Event/getEventList.json", "{\"_result\":0,\"_listEventLogin\":[" + login + "],\"_listEventLoginUserData\":[" + user.Replace("%2", "false") + "]}");
		Play.Serve(list);
		WWWGetEventList._lastGetTime = new DateTime();
		Play.StartGame();
		Play.Serve(list, ("content/Event/eventLoginRefresh.json", "{\"_result\":0,\"_list\":[" + login + "],\"_listUserData\":[" + user.Replace("%2", "true") + "]}"));
		SceneDirector.ChangeScene("Title");
		EngineLoop.RunSeconds(20);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Click("EventList/Icon");
		Transform days = Find("PopupRoot/Popup_EventList_Parent/EventList/EventPosition/31").GetComponentInChildren<UIGrid>().transform;
		Assert.True(days.Find("Day2/Today").gameObject.activeSelf);
		Assert.True(days.Find("Day2/GetRewardBtn").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A timed-login event lists its reward windows: the one the player is in is claimed, and the
	/// server's updated record stamps it; a later window stays pending.
	/// </summary>
	[Fact]
	public void TimedLoginEventClaimsTheCurrentWindow()
	{
		const string access = "{\"_eventIdx\":41,\"_eventType\":6,\"_tabName\":\"Log in\",\"_eventStartTimeDouble\":1,\"_eventEndTimeDouble\":4102444800000,"
			+ "\"_list\":[{\"_id\":1,\"_itemId\":1,\"_itemValue\":5,\"_startTimeDouble\":1,\"_endTimeDouble\":4102444800000},{\"_id\":2,\"_itemId\":1,\"_itemValue\":9,\"_startTimeDouble\":4000000000000,\"_endTimeDouble\":4102444800000}]}";
		Play.Serve(("content/Event/getEventList.json", "{\"_result\":0,\"_listEventAccess\":[" + access + "],\"_listEventAccessUserData\":[{\"_eventIdx\":41}]}"),
			("content/Event/eventAccessReward.json", "{\"_result\":0,\"_eventData\":" + access + ",\"_eventUserData\":{\"_eventIdx\":41,\"_list\":[{\"rewardId\":1,\"_rewardTimeDouble\":1700000000000}]},\"_rewardType\":[1],\"_rewardValue\":[5]}"));
		WWWGetEventList._lastGetTime = new DateTime();
		Play.StartGame();
		Click("EventList/Icon");
		const string grid = "PopupRoot/Popup_EventList_Parent/EventList/EventPosition/41/Prefab_EventList_TimeLogin/RewardList/ScrollView/Grid/";
		Assert.True(Find(grid + "2/StaticLabel").gameObject.activeSelf);
		Assert.Matches(@": \d+ days$", Play.Label("Prefab_EventList_TimeLogin/Labels/TimeLabel"));
		Click("1/GetRewardBtn");
		Assert.Contains("Msg: Reward received", Host.Show());
		Assert.True(Find(grid + "1/AfterRewardBtn").gameObject.activeSelf);
		Assert.False(Find(grid + "1/GetRewardBtn").gameObject.activeSelf);
		Assert.True(Find(grid + "2/StaticLabel").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A repeat-playtime event's first reward (due at once) is claimed from its slot; the server's record stamps it,
	/// and the second reward then counts down its ten minutes (whole minutes shown).
	/// </summary>
	[Fact]
	public void RepeatPlaytimeEventClaimsTheDueReward()
	{
		const string keep = "{\"_eventIdx\":42,\"_eventType\":7,\"_tabName\":\"Stay\",\"_eventStartTimeDouble\":1,\"_eventEndTimeDouble\":4102444800000,"
			+ "\"_list\":[{\"_id\":1,\"_itemId\":1,\"_itemValue\":5,\"_keepMinute\":0},{\"_id\":2,\"_itemId\":1,\"_itemValue\":9,\"_keepMinute\":10}]}";
		Play.Serve(("content/Event/getEventList.json", "{\"_result\":0,\"_listEventAccess\":[" + keep + "],\"_listEventAccessUserData\":[{\"_eventIdx\":42}]}"),
			("content/Event/eventAccessKeepReward.json", "{\"_result\":0,\"_eventData\":" + keep + ",\"_eventUserData\":{\"_eventIdx\":42,\"_list\":[{\"rewardId\":1,\"_rewardTimeDouble\":" + Util.gettimeof64bit(DateTime.UtcNow.AddHours(9).AddSeconds(-30)) + "}]}}"));
		WWWGetEventList._lastGetTime = new DateTime();
		Play.StartGame();
		Click("EventList/Icon");
		const string grid = "PopupRoot/Popup_EventList_Parent/EventList/EventPosition/42/Prefab_EventList_RepeatTimeReward/RewardList/Grid/";
		Assert.False(Find(grid + "2/GetRewardBtn").gameObject.activeSelf);
		Click("1/GetRewardBtn");
		Assert.Contains("Msg: Reward received", Host.Show());
		Assert.True(Find(grid + "1/AfterRewardBtn").gameObject.activeSelf);
		Assert.False(Find(grid + "1/GetRewardBtn").gameObject.activeSelf);
		Assert.Equal("9 min left", Find(grid + "2/RemainTimeLabel").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
		WWWGetEventList._lastGetTime = new DateTime();
	}

	/// <summary>
	/// An honor-rank event offers each reward whose rank the player has reached: the reached one
	/// is claimed and stamped, the higher one stays closed.
	/// </summary>
	[Fact]
	public void HonorEventClaimsAReachedRank()
	{
		const string honor = "{\"_eventIdx\":51,\"_eventType\":4,\"_tabName\":\"Ranks\",\"_strStartTime\":\"2026-01-01 00:00:00\",\"_strEndTime\":\"2099-01-01 00:00:00\",\"_strJoinEndTime\":\"2099-01-01 00:00:00\",\"_honorMin\":0,\"_honorMax\":100,"
			+ "\"_honorRewardList\":[{\"_rewardHonor\":1,\"_rewardType\":1,\"_rewardValue\":10},{\"_rewardHonor\":2,\"_rewardType\":1,\"_rewardValue\":20}]}";
		const string user = "{\"_eventIdx\":51,\"_strStartTime\":\"2026-01-01 00:00:00\",\"_rewardList\":[{\"_result\":%1},{\"_result\":false}]}";
		Play.Serve(("content/Event/getEventList.json", "{\"_result\":0,\"_listEventHonor\":[" + honor + "],\"_listEventHonorUserData\":[" + user.Replace("%1", "false") + "]}"),
			("content/Event/eventHonorReward.json", "{\"_result\":0,\"_eventData\":" + honor + ",\"_eventUserData\":" + user.Replace("%1", "true") + "}"));
		WWWGetEventList._lastGetTime = new DateTime();
		Play.StartGame();
		Click("EventList/Icon");
		const string grid = "PopupRoot/Popup_EventList_Parent/EventList/EventPosition/51/Prefab_EventList_LevelUp/RewardList/ScrollView/Grid/";
		Assert.False(Find(grid + "2/GetRewardBtn").gameObject.activeSelf);
		Click("1/GetRewardBtn");
		Assert.Contains("Msg: Reward received", Host.Show());
		Assert.True(Find(grid + "1/CompleteMark").gameObject.activeSelf);
		Assert.True(Find(grid + "1/AfterRewardBtn").gameObject.activeSelf);
		Assert.False(Find(grid + "1/GetRewardBtn").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The running hot-time buffs show as a count on the top bar; its popup lists each group with
	/// its buffs, highest order first. A group not yet started is left out.
	/// </summary>
	[Fact]
	public void HotTimeListShowsTheRunningBuffs()
	{
		Play.Serve(("content/Event/GetEventBuff.json", "{\"_result\":0,\"_buffGroupList\":["
			+ "{\"_name\":\"Weekend\",\"_startTimeDouble\":1,\"_endTimeDouble\":4102444800000,\"_clientBuffList\":[{\"_name\":\"More gold\",\"_orderNumber\":1,\"_type\":5,\"_valueList\":[10]},{\"_name\":\"More honor\",\"_orderNumber\":2,\"_type\":1,\"_valueList\":[5]}]},"
			+ "{\"_name\":\"Later\",\"_startTimeDouble\":4000000000000,\"_endTimeDouble\":4102444800000,\"_clientBuffList\":[{\"_name\":\"Soon\",\"_type\":5}]}]}"));
		Play.StartGame();
		EngineLoop.RunSeconds(61);
		Assert.Equal("1", Play.Label("HotTime/CountLabel"));
		Click("Background/HotTime");
		Transform list = Find("PopupRoot/Popup_HotTimeList_Parent/HotTimeList/ScrollView");
		Assert.Equal(1, list.childCount);
		Assert.Equal("Weekend", list.GetChild(0).Find("NameLabel").GetComponent<UILabel>().text);
		Transform grid = list.GetChild(0).Find("BuffGrid");
		Assert.Equal("More honor,More gold", string.Join(",", Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).Find("BuffLabel").GetComponent<UILabel>().text)));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// On a box event's day the world menu offers the boxes; a free box past its cool time opens,
	/// its cost comes back in the server's item list and its reward is shown; the box then counts
	/// as opened and cannot be opened again.
	/// </summary>
	[Fact]
	public void EventBoxOpensOnceOnItsDay()
	{
		Play.Serve(("content/Event/EventRandomboxOpen.json", "{\"_result\":0,\"_itemList\":[{\"_idx\":77,\"_designId\":1,\"_count\":4}],\"_rewardList\":[{\"_designId\":1,\"_count\":3}],\"_openData\":{\"_boxId\":1,\"_openTimeDouble\":1700000000000}}"));
		Play.StartGame();
		DesignRandomboxEvent box = TableManager.Instance.getBoxEvent(1);
		box._saleDate = DateTime.UtcNow.AddHours(9);
		box._openMoonstone = 0;
		SceneDirector.ChangeScene("World");
		EngineLoop.RunSeconds(10);
		Click("Background/BoxEvent");
		const string popup = "PopupRoot/Popup_EventBox_Parent/EventBox/";
		Assert.Equal("1/1 boxes left", Find(popup + "BoxCountLabel").GetComponent<UILabel>().text);
		Assert.Equal("Ready", Find(popup + "BoxScrollView/Grid/1/Label").GetComponent<UILabel>().text);
		Click("EventBox/BoxOpen");
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupEventBoxReward>(PopupManager.PopupType.EventBoxReward));
		Assert.Equal(4, Global.Instance.GetInventory().GetItemData(77)._count);
		Click("EventBoxReward/Close");
		Assert.Equal("0/1 boxes left", Find(popup + "BoxCountLabel").GetComponent<UILabel>().text);
		Assert.True(Find(popup + "BoxScrollView/Grid/1/AfterIcon").gameObject.activeSelf);
		Click("EventBox/BoxOpen");
		Assert.Contains("Msg: This box is already open", Host.Show());
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A moonstone box asks to pay first: with moonstones enough it opens as a paid open and the server's balance
	/// stands; short of them the game says so and sends nothing.
	/// </summary>
	[Theory]
	[InlineData(100, true)]
	[InlineData(10, false)]
	public void MoonstoneBoxOpensWhenPaid(int cash, bool opens)
	{
		Play.Serve(("content/Event/EventRandomboxOpen.json", "{\"_result\":0,\"_cash\":50,\"_eventCash\":0,\"_itemList\":[],\"_rewardList\":[{\"_designId\":1,\"_count\":3}],\"_openData\":{\"_boxId\":1,\"_openTimeDouble\":1700000000000}}"));
		Play.StartGame();
		DesignRandomboxEvent box = TableManager.Instance.getBoxEvent(1);
		box._saleDate = DateTime.UtcNow.AddHours(9);
		box._openMoonstone = 50;
		Global.Instance._GameData._cash = cash;
		Global.Instance._GameData._eventCash = 0;
		SceneDirector.ChangeScene("World");
		EngineLoop.RunSeconds(10);
		Click("Background/BoxEvent");
		Click("NoResource/MoonstoneOpen");
		Assert.Equal("Open the box with moonstones?", Play.Label("BuySell/Label"));
		Click("BuySell/Ok");
		Assert.Equal(opens, PopupManager.Instance.GetPopupScript<PopupEventBoxReward>(PopupManager.PopupType.EventBoxReward) != null);
		Assert.Equal(opens ? 50 : cash, Global.Instance._GameData._cash);
		Assert.Equal(opens, Global.Instance._GameData._randomboxEventOpenList.ContainsKey(1));
		if (!opens)
			Assert.Contains("Msg: Not enough to pay", Host.Show());
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The boxes already opened, loaded at login (EventRandomboxOpenList), show opened on the box event's day.</summary>
	[Fact]
	public void EventBoxesOpenedBeforeShowOpened()
	{
		Play.Serve(("content/Event/EventRandomboxOpenList.json", "{\"_result\":0,\"_list\":[{\"_boxId\":1,\"_openTimeDouble\":" + Util.gettimeof64bit(DateTime.UtcNow.AddHours(8)) + "}]}"));
		Play.StartGame();
		TableManager.Instance.getBoxEvent(1)._saleDate = DateTime.UtcNow.AddHours(9);
		SceneDirector.ChangeScene("World");
		EngineLoop.RunSeconds(10);
		Click("Background/BoxEvent");
		const string popup = "PopupRoot/Popup_EventBox_Parent/EventBox/";
		Assert.Equal("0/1 boxes left", Find(popup + "BoxCountLabel").GetComponent<UILabel>().text);
		Assert.True(Find(popup + "BoxScrollView/Grid/1/AfterIcon").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Every ten minutes of play the connect reward is asked for; a granted one lands in the
	/// mailbox, whose count is fetched again.
	/// </summary>
	[Fact]
	public void PlayTimeGrantsTheConnectRewardEveryTenMinutes()
	{
		Play.Serve(("content/Event/GetConnectReward.json", "{\"_result\":0,\"isRecv\":true}"));
		Play.StartGame();
		Play.Serve(("content/Event/GetConnectReward.json", "{\"_result\":0,\"isRecv\":true}"),
			("content/Storage/getStorageCount.json", "{\"_result\":0,\"_normalStorageCount\":3}"));
		EngineLoop.RunSeconds(570);
		Assert.Equal(0, eventScheduler.Instance._reqCount);
		Global.Instance.GetInventory().getCurrentStorageCount(out int mails, out _, out _);
		Assert.NotEqual(3, mails);
		EngineLoop.RunSeconds(60);
		Assert.Equal(1, eventScheduler.Instance._reqCount);
		Global.Instance.GetInventory().getCurrentStorageCount(out mails, out _, out _);
		Assert.Equal(3, mails);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Repeat-playtime rewards come in order: each is due its minutes after the previous claim (the
	/// first after the event list arrived); one still waiting holds back those after it at their
	/// full wait.
	/// </summary>
	[Theory]
	[InlineData(5, -1, "False:300,False:1200")]
	[InlineData(11, -1, "True:0,False:1200")]
	[InlineData(30, 5, "True:0,False:900")]
	[InlineData(30, 21, "True:0,True:0")]
	public void RepeatPlaytimeRewardsAreDueInTurn(int minutesSinceList, int minutesSinceFirstClaim, string states)
	{
		DateTime now = DateTime.UtcNow.AddHours(9);
		WWWGetEventList._lastGetTime = now.AddMinutes(-minutesSinceList);
		EventAccess data = new EventAccess { _eventType = EventList.eventType.accessKeep };
		data._list.Add(new EventAccess.EventAccessData { _id = 1, _keepMinute = 10 });
		data._list.Add(new EventAccess.EventAccessData { _id = 2, _keepMinute = 20 });
		EventAccessUserData user = new EventAccessUserData();
		if (minutesSinceFirstClaim >= 0)
			user._list.Add(new EventAccessUserData.Reward { rewardId = 1, _rewardTimeDouble = Util.gettimeof64bit(now.AddMinutes(-minutesSinceFirstClaim)) });
		bool updated = false;
		EventAccess.CalcAccessKeep(data, user, ref updated);
		Assert.Equal(states, string.Join(",", data._list.Select(r => r._isComplete + ":" + (r._remainSeconds + 30) / 60 * 60)));
		WWWGetEventList._lastGetTime = new DateTime();
	}
}
