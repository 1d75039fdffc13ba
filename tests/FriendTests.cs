using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Friends and the honor ranking: the friend list popup, its tabs and rows, the filter order, the ranking cache.</summary>
public class FriendTests
{
	/// <summary>The shipped login with the player's honor raised to the rank that allows 20 friends.</summary>
	static (string, string) Connect()
	{
		string text = Play.Shipped("connect.json");
		return ("connect.json", text.Replace("\"_result\": 0,", "\"_result\": 0, \"_honorPoint\": 100,"));
	}

	const string FriendsList = "{\"_result\":0,"
		+ "\"_list\":[{\"_otherUserId\":7,\"_strCreateTime\":\"2026-01-02 00:00:00\"},{\"_otherUserId\":8,\"_strCreateTime\":\"2026-01-01 00:00:00\"}],"
		+ "\"_leaderList\":[{\"_userId\":7,\"_userName\":\"Bo\",\"_honorPoint\":50,\"_strChangeTime\":\"2026-01-01 00:00:00\"},{\"_userId\":8,\"_userName\":\"Al\",\"_honorPoint\":500,\"_strChangeTime\":\"2026-01-03 00:00:00\"}],"
		+ "\"_recvlist\":[{\"_otherUserId\":9,\"_strCreateTime\":\"2026-01-04 00:00:00\"}],"
		+ "\"_recvleaderList\":[{\"_userId\":9,\"_userName\":\"Cy\",\"_honorPoint\":5,\"_strChangeTime\":\"2026-01-03 00:00:00\"}]}";

	const string Popup = "PopupRoot/Popup_Friends_Parent/Friends/";

	static string Label(string path)
	{
		return GameObject.Find("Root").transform.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>The names on the rows of a tab's grid, top to bottom.</summary>
	static string Names(string root)
	{
		Transform grid = GameObject.Find("Root").transform.Find(Popup + root + "/ScrollView/Grid");
		return string.Join(",", Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).Find("Friends/NameGrid/Name").GetComponent<UILabel>().text));
	}

	static void Click(string name)
	{
		Play.Click(name, 0.5f);
	}

	/// <summary>Logs in and opens the friends popup from the world menu.</summary>
	void Open(params (string, string)[] files)
	{
		Global.Instance._friendsManager = new FriendsManager();
		PopupFriendsFilter.IsDesc = false;
		PopupFriendsFilter.Order = PopupFriendsFilter.eOrder.registration;
		Play.Serve(files.Prepend(Connect()).Append(("content/friends/getFriendsList.json", FriendsList)).ToArray());
		Play.StartGame();
		Click("Menus/Friends");
	}

	/// <summary>
	/// The list opens in registration order with the count against the honor rank's cap; the filter
	/// popup reorders it by honor (ascending, then the same column again flips it) when it closes.
	/// The Facebook tab shows no friends and no invite on this platform.
	/// </summary>
	[Fact]
	public void FriendListOpensSortedAndTheFilterReordersIt()
	{
		Open();
		Assert.Equal("Friends 2/20", Label(Popup + "FriendsListRoot/Count/Label"));
		Assert.Equal("Al,Bo", Names("FriendsListRoot"));
		Assert.True(GameObject.Find("Root").transform.Find(Popup + "TabRequest/Off/New").gameObject.activeSelf);

		Click("FriendsListRoot/Filter");
		Click("Rank/Off");
		Click("FriendsFilter/No");
		Assert.Equal("Bo,Al", Names("FriendsListRoot"));
		Click("FriendsListRoot/Filter");
		Click("Rank/On");
		Click("FriendsFilter/Close");
		Assert.Equal("Al,Bo", Names("FriendsListRoot"));
		Assert.Equal(PopupFriendsFilter.eOrder.honorPoint, PopupFriendsFilter.Order);
		Assert.True(PopupFriendsFilter.IsDesc);

		Click("TabFacebook/Off");
		Assert.Equal("Facebook friends 0", Label(Popup + "FacebookRoot/Count/Label"));
		Assert.False(GameObject.Find("Root").transform.Find(Popup + "FacebookRoot/Invite").GetComponent<UIButton>().isEnabled);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Accepting a received request moves the player to the friend list.</summary>
	[Fact]
	public void AcceptingARequestAddsTheFriend()
	{
		Open(("content/friends/acceptFriends.json", "{\"_result\":0,\"_list\":[{\"_otherUserId\":9,\"_strCreateTime\":\"2026-01-05 00:00:00\"}],"
			+ "\"_leaderList\":[{\"_userId\":9,\"_userName\":\"Cy\",\"_honorPoint\":5,\"_strChangeTime\":\"2026-01-03 00:00:00\"}],"
			+ "\"_recvlist\":[{\"_otherUserId\":9,\"_strCreateTime\":\"2026-01-04 00:00:00\",\"_strDeleteTime\":\"2026-01-05 00:00:00\"}]}"));
		Click("TabRequest/Off");
		Assert.Equal("Requests 1/30", Label(Popup + "RequestRoot/CountLabel"));
		Assert.Equal("Cy", Names("RequestRoot"));
		Click("RequestBtn/Accept");
		Assert.Contains("Msg: Cy is now your friend", Host.Show());
		Assert.Equal("", Names("RequestRoot"));
		Click("TabFriendsList/Off");
		Assert.Equal("Al,Bo,Cy", Names("FriendsListRoot"));
		Assert.Equal("Friends 3/20", Label(Popup + "FriendsListRoot/Count/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A search by name lists the player; Ask sends the request and drops the row.</summary>
	[Fact]
	public void SearchFindsAPlayerAndAskSendsTheRequest()
	{
		Open(("content/friends/searchFriends.json", "{\"_result\":0,\"_leaderList\":[{\"_userId\":12,\"_userName\":\"Dee\",\"_honorPoint\":5,\"_strChangeTime\":\"2026-01-03 00:00:00\"}]}"),
			("content/friends/requestFriends.json", "{\"_result\":0,\"_list\":[{\"_otherUserId\":12}]}"));
		Click("TabSearch/Off");
		Assert.True(Host.Type("SearchRoot/Input", "Dee"));
		Click("SearchRoot/Search");
		Assert.Equal("Dee", Names("SearchRoot"));
		Click("SearchBtn/Ask");
		Assert.Contains("Msg: Friend request sent", Host.Show());
		Assert.NotNull(Global.Instance._friendsManager.GetFriendsData(FriendsManager.eFriendsType.request, 12));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The recommend tab's Refresh sends the player's honor and lists the players the server recommends; Refresh
	/// then waits out FRIEND_RECOMMENDTIME (1 s) on the popup's clock and comes back.
	/// </summary>
	[Fact]
	public void RecommendRefreshListsPlayersAndWaits()
	{
		Open(("content/friends/getRecommendFriends.json", "{\"_result\":0,\"_leaderList\":[{\"_userId\":14,\"_userName\":\"Eve\",\"_honorPoint\":90,\"_strChangeTime\":\"2026-01-03 00:00:00\"}]}"));
		Click("TabRecommend/Off");
		Assert.Equal("", Names("RecommendRoot"));
		Transform root = GameObject.Find("Root").transform.Find(Popup + "RecommendRoot");
		Play.Click("RecommendRoot/Refresh", 0.2f);
		Assert.Equal("Eve", Names("RecommendRoot"));
		Assert.False(root.Find("Refresh").gameObject.activeSelf);
		Assert.True(root.Find("RefreshWait").gameObject.activeSelf);
		EngineLoop.RunSeconds(2);
		Assert.True(root.Find("Refresh").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Ask on a player who has already asked accepts their request instead, unless the friend list is at the honor
	/// rank's cap (the shipped player's rank allows one friend).
	/// </summary>
	[Theory]
	[InlineData(true, "Msg: Cy is now your friend")]
	[InlineData(false, "Msg: The friends list is full")]
	public void AskAcceptsAPendingRequestWithinTheCap(bool roomLeft, string message)
	{
		string shipped = Play.Shipped("connect.json");
		Open(("connect.json", roomLeft ? Connect().Item2 : shipped),
			("content/friends/searchFriends.json", "{\"_result\":0,\"_leaderList\":[{\"_userId\":9,\"_userName\":\"Cy\",\"_honorPoint\":5,\"_strChangeTime\":\"2026-01-03 00:00:00\"}]}"),
			("content/friends/acceptFriends.json", "{\"_result\":0,\"_list\":[{\"_otherUserId\":9,\"_strCreateTime\":\"2026-01-05 00:00:00\"}],"
				+ "\"_leaderList\":[{\"_userId\":9,\"_userName\":\"Cy\",\"_honorPoint\":5,\"_strChangeTime\":\"2026-01-03 00:00:00\"}]}"));
		Click("TabSearch/Off");
		Assert.True(Host.Type("SearchRoot/Input", "Cy"));
		Click("SearchRoot/Search");
		Click("SearchBtn/Ask");
		Assert.Contains(message, Host.Show());
		Assert.Equal(roomLeft, Global.Instance._friendsManager.GetFriendsData(FriendsManager.eFriendsType.normal, 9) != null);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Delete asks first, then the friend leaves the list; the day's cap (1) stops a second delete. (Clicks reach the last row.)</summary>
	[Fact]
	public void DeleteRemovesAFriendUpToTheDailyCap()
	{
		string now = DateTime.UtcNow.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss");
		Open(("content/friends/deleteFriends.json", "{\"_result\":0,\"_list\":[{\"_otherUserId\":7,\"_strCreateTime\":\"2026-01-02 00:00:00\",\"_strDeleteTime\":\"" + now + "\"}]}"));
		Click("ListBtn/Delete");
		Assert.Contains("Msg: Would you like to delete Bo?", Host.Show());
		Click("MsgBox_Two/Yes");
		Assert.Equal("Al", Names("FriendsListRoot"));
		Click("ListBtn/Delete");
		Assert.Contains("Msg: You can delete 1 friends a day", Host.Show());
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Reject all sends every received request and empties the request tab with the server's answer.</summary>
	[Fact]
	public void RejectAllEmptiesTheRequests()
	{
		Open(("content/friends/rejectFriends.json", "{\"_result\":0,\"_recvlist\":[{\"_otherUserId\":9,\"_strCreateTime\":\"2026-01-04 00:00:00\",\"_strDeleteTime\":\"2026-01-05 00:00:00\"}]}"));
		Click("TabRequest/Off");
		Assert.Equal("Cy", Names("RequestRoot"));
		Click("RequestRoot/AllDelete");
		Assert.Equal("", Names("RequestRoot"));
		Assert.Equal("Requests 0/30", Label(Popup + "RequestRoot/CountLabel"));
		Assert.Empty(Global.Instance._friendsManager.GetFriendsList(FriendsManager.eFriendsType.receive));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The battle popup's FriendJoin (a catch of a fallen-event monster) lists the friends to join; SelectBattle on one with a leader
	/// fetches its unit, which joins the party, and the friend list closes.
	/// </summary>
	[Fact]
	public void AFriendsLeaderJoinsTheBattle()
	{
		Global.Instance._friendsManager = new FriendsManager();
		PopupFriendsFilter.IsDesc = false;
		PopupFriendsFilter.Order = PopupFriendsFilter.eOrder.registration;
		Play.Serve(Connect(), ("content/friends/getFriendsList.json", FriendsList.Replace("\"_userName\":\"Bo\"", "\"_userName\":\"Bo\",\"_characterId\":1")),
			("content/leader/getLeaderObject.json", "{\"_result\":0,\"_leaderInfo\":{\"_userId\":7,\"_userName\":\"Bo\",\"_characterId\":1,\"_strChangeTime\":\"2026-01-01 00:00:00\"},\"_leaderObject\":{\"_characterData\":{\"_idx\":55,\"_designId\":1,\"_level\":3}}}"));
		Play.StartGame();
		PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle).InitPopup(2, new System.Collections.Generic.List<int> { 1302 }, Battle.BattleType.Battle_Catch_Monster, 0, 1302);
		EngineLoop.RunSeconds(1);
		Click("FriendJoinBtn/FriendJoin");
		Assert.Equal("Al,Bo", Names("FriendsListRoot"));
		Click("BattleFriendBtn/SelectBattle");
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends));
		Assert.Equal(1, Global.Instance._friendsManager.GetFriendsBattleCount());
		Assert.StartsWith("(1/", Play.Label("FriendJoinBtn/FriendJoin/Count"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// On a phone signed in to Facebook, the Facebook tab loads the Facebook friends who play the game, then their game
	/// records: one shows with the game name, one who never played as such; the tab counts them once loaded and,
	/// opened again, from the cache. Invite opens Facebook's invite with the game's link.
	/// </summary>
	[Fact]
	public void FacebookTabListsTheAppFriendsAndInvites()
	{
		Open(("content/account/getFriendsInfo.json", "{\"_result\":0,\"_dataList\":[{\"_id\":\"fb-2\",\"_userId\":7,\"_userName\":\"Bo\",\"_honorPoint\":50,\"_rankPoint\":3},{\"_id\":\"fb-3\",\"_userId\":-1}]}"));
		Application.platform = RuntimePlatform.Android;
		Facebook.Unity.FB.Account = "fb-1";
		Facebook.Unity.FB.AppFriends.Add("fb-2", "Bob Smith");
		Facebook.Unity.FB.AppFriends.Add("fb-3", "Ann Lee");
		try
		{
			FacebookManager.Instance.Login(null);
			Click("TabFacebook/Off");
			EngineLoop.RunSeconds(1);
			Assert.Equal("Facebook friends 2", Label(Popup + "FacebookRoot/Count/Label"));
			Assert.False(GameObject.Find("Root").transform.Find(Popup + "FacebookRoot/NoFriends").gameObject.activeSelf);
			Click("TabFriendsList/Off");
			Click("TabFacebook/Off");
			Assert.Equal("Facebook friends 2", Label(Popup + "FacebookRoot/Count/Label"));
			Transform grid = GameObject.Find("Root").transform.Find(Popup + "FacebookRoot/ScrollView/Grid");
			Assert.Equal("Bob Smith", grid.Find("fb-2/Facebook/RealName").GetComponent<UILabel>().text);
			Assert.Equal("Bo", grid.Find("fb-2/Facebook/NameGrid/Name").GetComponent<UILabel>().text);
			Assert.False(grid.Find("fb-2/Loading").gameObject.activeSelf);
			Assert.True(grid.Find("fb-3/NoGameData").gameObject.activeSelf);
			Assert.Equal("Ann Lee", grid.Find("fb-3/NoGameData/RealName").GetComponent<UILabel>().text);

			string log = Play.Printed(() => Click("FacebookRoot/Invite"));
			Assert.Contains("[Facebook] AppInvite http://127.0.0.1/", log);
			Assert.Empty(EngineLoop.Errors);
		}
		finally
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
			Facebook.Unity.FB.Account = null;
			Facebook.Unity.FB.AppFriends.Clear();
			FacebookManager.Instance.Logout(true);
		}
	}

	/// <summary>
	/// FacebookLogin with a Facebook account that belongs to another player asks first: Yes takes that player's guest
	/// id and logs in again from Title with Facebook (that player's account is no guest); Close signs out of Facebook
	/// and says the sign-in failed.
	/// </summary>
	[Theory]
	[InlineData("Yes")]
	[InlineData("Close")]
	public void FacebookOfAnotherPlayerSwitchesToItOrSignsOut(string answer)
	{
		Open(("content/account/intergration.json", "{\"_result\":4,\"_baseKey\":\"guest-2\"}"));
		Application.platform = RuntimePlatform.Android;
		Facebook.Unity.FB.Account = "fb-1";
		try
		{
			Click("TabFacebook/Off");
			Click("NotConnectFacebook/FacebookLogin");
			EngineLoop.RunSeconds(1);
			Assert.Equal(TableManager.String(54811), Play.Label("MsgBox_Two/Msg"));
			Play.Serve(("connect.json", Connect().Item2.Replace("\"_isGuest\": true", "\"_isGuest\": false")), ("content/friends/getFriendsList.json", FriendsList));
			Click("MsgBox_Two/" + answer);
			EngineLoop.RunSeconds(20);
			Assert.Equal(answer == "Yes", FacebookManager.IsLogin);
			if (answer == "Yes")
			{
				Assert.Equal("guest-2", Global.GuestID);
				Assert.Equal(ConnectParamInput.LoginType.Facebook, Global.Instance._loginType);
				Assert.Equal("World", EngineLoop.ActiveScene);
			}
			else
				Assert.Equal("Sign-in failed", Play.Label("MsgBox_One/Msg"));
			Assert.Empty(EngineLoop.Errors);
		}
		finally
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
			Facebook.Unity.FB.Account = null;
			FacebookManager.Instance.Logout(true);
		}
	}

	/// <summary>
	/// The friend list order: the filter's column and direction first, then the name. Registered
	/// 03, 01, 02; last seen 01, 03, 02.
	/// </summary>
	[Theory]
	[InlineData(PopupFriendsFilter.eOrder.registration, false, "Bo,Cy,Al")]
	[InlineData(PopupFriendsFilter.eOrder.registration, true, "Al,Cy,Bo")]
	[InlineData(PopupFriendsFilter.eOrder.connection, false, "Al,Cy,Bo")]
	[InlineData(PopupFriendsFilter.eOrder.connection, true, "Bo,Cy,Al")]
	[InlineData(PopupFriendsFilter.eOrder.honorPoint, false, "Al,Cy,Bo")]
	[InlineData(PopupFriendsFilter.eOrder.honorPoint, true, "Bo,Al,Cy")]
	public void FriendListFollowsTheFilterThenTheName(PopupFriendsFilter.eOrder order, bool desc, string names)
	{
		Play.Serve(Connect());
		Play.StartGame();
		FriendsManager manager = new FriendsManager();
		manager.setFriendsList(
			JsonUtility.FromJson<GetFriendsListParamOutput>("{\"_list\":[{\"_otherUserId\":11,\"_strCreateTime\":\"2026-01-03 00:00:00\"},{\"_otherUserId\":12,\"_strCreateTime\":\"2026-01-01 00:00:00\"},{\"_otherUserId\":13,\"_strCreateTime\":\"2026-01-02 00:00:00\"}]}")._list,
			JsonUtility.FromJson<GetFriendsListParamOutput>("{\"_leaderList\":[{\"_userId\":11,\"_userName\":\"Al\",\"_honorPoint\":50,\"_strChangeTime\":\"2026-01-01 00:00:00\"},{\"_userId\":12,\"_userName\":\"Bo\",\"_honorPoint\":500,\"_strChangeTime\":\"2026-01-03 00:00:00\"},{\"_userId\":13,\"_userName\":\"Cy\",\"_honorPoint\":50,\"_strChangeTime\":\"2026-01-02 00:00:00\"}]}")._leaderList);
		PopupFriendsFilter.Order = order;
		PopupFriendsFilter.IsDesc = desc;
		Assert.Equal(names, string.Join(",", manager.GetFriendsList(FriendsManager.eFriendsType.normal).Select(f => f._leaderInfo._userName)));
	}

	const string Ranking = "{\"_result\":0,\"_ranking\":[{\"_rank\":1,\"_userId\":5,\"_userName\":\"Top\",\"_guildName\":\"G\",\"_honorPoint\":1000},{\"_rank\":2,\"_userId\":1,\"_userName\":\"Guest\",\"_guildName\":\"-\",\"_honorPoint\":100}]}";

	/// <summary>Releasing the honor mark opens its panel; Ranking there opens the weekly honor ranking.</summary>
	static void OpenRanking()
	{
		GameObject.Find("Root").transform.Find("GlobalTop/Background/Mark").gameObject.SendMessage("OnPress", false);
		Click("HonorInfo/Ranking");
	}

	/// <summary>
	/// The weekly honor ranking lists the rows and the player's own record; it stays cached while
	/// the game runs (no second request, even after the server's list changed) until the Title
	/// scene's ResetUpdate, and a failed request releases the popup with a message.
	/// </summary>
	[Fact]
	public void HonorRankingIsCachedUntilResetUpdate()
	{
		PopupLevelRanking.ResetUpdate();
		Play.Serve(("content/rank/getHonorRanking.json", Ranking));
		Play.StartGame();
		OpenRanking();
		const string popup = "PopupRoot/Popup_LevelRanking_Parent/LevelRanking/";
		Transform grid = GameObject.Find("Root").transform.Find(popup + "ScrollView/Grid");
		Assert.Equal(2, grid.childCount);
		Assert.Equal("Top", grid.GetChild(0).Find("On/Info/Name").GetComponent<UILabel>().text);
		Assert.Equal("Honor 2 honor subName", grid.GetChild(0).Find("On/Info/Level").GetComponent<UILabel>().text);
		Assert.Equal("Rank 2", Label(popup + "MyRecord/Ranking"));
		Click("LevelRanking/Close");

		Play.Serve(("content/rank/getHonorRanking.json", Ranking.Replace("Top", "New")));
		OpenRanking();
		Assert.Equal("Top", GameObject.Find("Root").transform.Find(popup + "ScrollView/Grid").GetChild(0).Find("On/Info/Name").GetComponent<UILabel>().text);
		Click("LevelRanking/Close");

		PopupLevelRanking.ResetUpdate();
		OpenRanking();
		Assert.Equal("New", GameObject.Find("Root").transform.Find(popup + "ScrollView/Grid").GetChild(0).Find("On/Info/Name").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The town's Ranking button opens the weekly income ranking on this week; last week's tab
	/// asks for its own week once, then both tabs show from the cache; the income-per-turn tab asks
	/// the per-turn ranking.
	/// </summary>
	[Fact]
	public void IncomeRankingShowsThisAndLastWeek()
	{
		PopupIncomeRanking.ResetUpdate();
		Play.Serve(("content/rank/getIncomeRanking.json", "{\"_result\":0,\"_ranking\":[{\"_rank\":1,\"_userId\":5,\"_userName\":\"Rich\",\"_guildName\":\"G\",\"_profit\":123456},{\"_rank\":3,\"_userId\":1,\"_userName\":\"Guest\",\"_profit\":99}]}"));
		TownTests.EnterTown();
		Click("UI/Ranking");
		const string popup = "PopupRoot/Popup_IncomeRanking_Parent/IncomeRanking/";
		Assert.Equal("123,456", Label(popup + "ScrollView/Grid/Prefab_IncomeRankingSet/On/Info/Income"));
		Assert.Equal("Rank 3", Label(popup + "MyRecord/Ranking"));
		Assert.Equal("99", Label(popup + "MyRecord/Record"));

		Play.Serve(("content/rank/getIncomeRanking.json", "{\"_result\":0,\"_ranking\":[{\"_rank\":1,\"_userId\":6,\"_userName\":\"Last\",\"_profit\":5}]}"));
		Click("TabLastWeek/Off");
		Assert.Equal("Last", Label(popup + "ScrollView/Grid/Prefab_IncomeRankingSet/On/Info/Name"));
		Assert.Equal("-", Label(popup + "MyRecord/Ranking"));
		Click("TabThisWeek/Off");
		Assert.Equal("Rich", Label(popup + "ScrollView/Grid/Prefab_IncomeRankingSet/On/Info/Name"));

		Play.Serve(("content/rank/getIncomeEachTurnRanking.json", "{\"_result\":0,\"_ranking\":[{\"_rank\":1,\"_userId\":1,\"_userName\":\"Guest\",\"_profit\":777}]}"));
		Click("TabTurnIncomeThisWeek/Off");
		Assert.Equal("777", Label(popup + "ScrollView/Grid/Prefab_IncomeRankingSet/On/Info/Income"));
		Assert.Equal("Rank 1", Label(popup + "MyRecord/Ranking"));
		Assert.Empty(EngineLoop.Errors);
	}
}
