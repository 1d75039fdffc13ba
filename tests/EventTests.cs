using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Events, attendance and rewarded ads (issue 21), played from the world screen.</summary>
public class EventTests
{
	static Transform Find(string path)
	{
		return GameObject.Find("Root").transform.Find(path);
	}

	static void Click(string name)
	{
		Assert.True(Host.Click(name), name);
		EngineLoop.RunSeconds(0.5f);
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
}
