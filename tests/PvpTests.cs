using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The PvP lobby as GlobalMenu's Pvp button opens it: the player's season (1200 points, rank 7, 3 wins and
/// a loss), the defense party of character 11 and monster 21, then the lobby's own screens.
/// </summary>
public class PvpTests
{
	const string Season = "\"_strStartTime\":\"2026-01-01 00:00:00\",\"_strEndTime\":\"2030-01-01 00:00:00\",\"_strDailyGradeRewardTime\":\"2026-01-01 00:00:00\"";

	static void OpenLobby(params (string path, string text)[] files)
	{
		List<(string, string)> all = new List<(string, string)>
		{
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1},{\"_idx\":12,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/monster/getMonster.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_monsterId\":1101,\"_conditionId\":1}]}"),
			("content/Pvp/getPvpMyRank.json", "{\"_result\":0,\"_curPvpInfo\":{" + Season + ",\"_rank\":7,\"_rankTotalCount\":100,\"_rankPoint\":1200,\"_winCount\":3,\"_loseCount\":1,\"_attackCount\":4,\"_lastRecordIdx\":5}," +
				"\"_prevPvpInfo\":{\"_strStartTime\":\"2025-01-01 00:00:00\",\"_strEndTime\":\"2026-01-01 00:00:00\"},\"_pvpParty\":{\"_characterIdx1\":11,\"_monsterIdx1\":21}}"),
		};
		all.AddRange(files);
		Play.Serve(all.ToArray());
		Play.StartGame();
		Play.Click("GlobalMenu/Background/Pvp");
	}

	/// <summary>Cards of the defense party being picked (an empty slot shows its Off side).</summary>
	static int Picked()
	{
		return EngineLoop.AllObjects().Count(g => g.activeInHierarchy && g.name == "On" && Play.PathOf(g.transform).Contains("PvpPartyChange/Character/Grid/"));
	}

	static int Cards(string grid)
	{
		GameObject g = EngineLoop.AllObjects().Last(o => o.activeInHierarchy && Play.PathOf(o.transform).EndsWith(grid));
		return Enumerable.Range(0, g.transform.childCount).Count(i => g.transform.GetChild(i).gameObject.activeSelf);
	}

	// The lobby shows the season's standing (points toward the next grade at 1500, rank, record), the tickets
	// and the defense party (the character and the monster, five slots); a record newer than the last seen is marked.
	[Fact]
	public void LobbyShowsTheSeasonTicketsAndDefenseParty()
	{
		OpenLobby();

		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupPvp>(PopupManager.PopupType.Pvp));
		Assert.Equal("1200 / 1500", Play.Label("PvpInfo/TopInfo/Label"));
		Assert.Equal("Rank 7", Play.Label("PvpInfo/BottomInfo/RankingLabel"));
		Assert.Equal("1200 RP  3W 1L 0D", Play.Label("PvpInfo/BottomInfo/HistoryLabel"));
		Assert.Equal("[519BFFFF] 5 / 5", Play.Label("Ticket/Count"));
		Assert.Equal(5, Cards("PvpInfo/DefenseParty/Grid"));
		Assert.Contains(EngineLoop.AllObjects(), g => g.activeInHierarchy && Play.PathOf(g.transform).EndsWith("RecordButton/New"));
		Assert.Empty(EngineLoop.Errors);
	}

	// The defense party opens with the saved party picked (the character and the monster); the second character
	// is added and, after the fewer-than-five warning, saved: the server's party replaces the saved one.
	[Fact]
	public void DefensePartyIsPickedAndSaved()
	{
		OpenLobby(("content/Pvp/pvpChangeParty.json", "{\"_result\":0,\"_pvpParty\":{\"_characterIdx1\":11,\"_characterIdx2\":12,\"_monsterIdx1\":21}}"));
		Play.Click("Pvp/PartyChange");
		Assert.Equal(2, Picked());

		Assert.True(Host.Click("ScrollView/Grid/1"));
		Assert.Equal(3, Picked());
		Assert.True(Host.Click("PvpPartyChange/BattleStart"));
		Play.Click("Yes");

		Assert.Equal(new long[] { 11, 12, 21 }, new[] { Global.Instance._GameData._pvpParty._characterIdx1, Global.Instance._GameData._pvpParty._characterIdx2, Global.Instance._GameData._pvpParty._monsterIdx1 });
		Assert.Empty(EngineLoop.Errors);
	}

	// The ranking list (its first page) opens over the lobby; rows are ranked on the client by points, then wins,
	// then losses, equal rows sharing a place; the player's own record heads the list.
	[Fact]
	public void RankingListRanksTiedPlayersAlike()
	{
		OpenLobby(("content/Pvp/getPvpRank.json", "{\"_result\":0,\"_listData\":[" +
			"{\"_name\":\"C\",\"_rankPoint\":1200,\"_winCount\":2}," +
			"{\"_name\":\"A\",\"_rankPoint\":1500,\"_winCount\":5,\"_loseCount\":1}," +
			"{\"_name\":\"B\",\"_rankPoint\":1500,\"_winCount\":5,\"_loseCount\":1}]}"));
		Play.Click("Pvp/RankingButton");

		Assert.Equal(new[] { "#1 A", "#1 B", "#3 C" }, Enumerable.Range(0, 3)
			.Select(i => Play.Label("Grid/" + i + "/On/Info/Ranking") + " " + Play.Label("Grid/" + i + "/On/Info/Name")).ToArray());
		Assert.Equal("#7", Play.Label("MyRecord/Ranking"));
		Assert.Equal("3W 1L 0D", Play.Label("MyRecord/Record"));
		Assert.Empty(EngineLoop.Errors);
	}

	// The battle records open from the lobby (its new-record mark then goes), show each fight's rival, result
	// and rank points, and a record's parties open in their own popup.
	[Fact]
	public void RecordsShowEachFightAndItsParties()
	{
		OpenLobby(("content/Pvp/getPvpRecord.json", "{\"_result\":0,\"_updateRecordIdx\":5,\"_listData\":[{\"_idx\":5,\"_strEventTime\":\"2026-01-01 00:00:00\"," +
			"\"_otherName\":\"Rival\",\"_otherRankPoint\":1190,\"_result\":1,\"_rankPoint\":1200,\"_getRankPoint\":16,\"_myCharacter1Id\":1101,\"_myCharacter1Grade\":1,\"_otherCharacter1Id\":1101,\"_otherCharacter1Grade\":1}]}"));
		Play.Click("PvpInfo/RecordButton");

		Assert.Equal("Rival", Play.Label("Grid/0/On/Info/Name"));
		Assert.Equal("Win", Play.Label("Grid/0/On/Info/Result"));
		Assert.Equal("1,200 ( +16 )", Play.Label("Grid/0/On/Info/RankPoint"));
		Assert.DoesNotContain(EngineLoop.AllObjects(), g => g.activeInHierarchy && Play.PathOf(g.transform).EndsWith("RecordButton/New"));

		Play.Click("Grid/0/On/Info/GetParty");
		Assert.Equal("1190 RP", Play.Label("PvpRecordParty/EnemyInfo/RankingPoint"));
		Assert.Contains(EngineLoop.AllObjects(), g => g.activeInHierarchy && Play.PathOf(g.transform).EndsWith("PvpRecordParty/Win1"));
		Assert.True(Host.Click("PvpRecordParty/Back"));
		Assert.Empty(EngineLoop.Errors);
	}

	// Last season's grade reward (1600 points: Silver) is claimed once: the claim's items are shown, the claim
	// is kept and the row turns to this season's grade with no claim left.
	[Fact]
	public void LastSeasonsGradeRewardIsClaimedOnce()
	{
		OpenLobby(("content/Pvp/getPvpMyRank.json", "{\"_result\":0,\"_curPvpInfo\":{" + Season + ",\"_rankPoint\":1200}," +
				"\"_prevPvpInfo\":{\"_strStartTime\":\"2025-01-01 00:00:00\",\"_strEndTime\":\"2026-01-01 00:00:00\",\"_rank\":3,\"_rankTotalCount\":100,\"_rankPoint\":1600}}"),
			("content/Pvp/getPvpReward.json", "{\"_result\":0,\"_recvlistData\":[{\"_designId\":1201,\"_count\":2}]}"));
		Assert.Equal("Silver", Play.Label("RewardInfo/WeeklyGrade/RankingLabel"));

		Play.Click("WeeklyGrade/RecvButton");

		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupPvpGetReward>(PopupManager.PopupType.PvpGetReward));
		Assert.True(Global.Instance._GameData._prevPvpInfo._isWeeklyGradeReward);
		Assert.Equal("rankingMode rankName", Play.Label("RewardInfo/WeeklyGrade/RankingLabel"));
		Assert.False(Host.Click("WeeklyGrade/RecvButton"));
		Assert.Empty(EngineLoop.Errors);
	}

	// Event gems (item 9) in a claim are added to the gems' card, the only card shown.
	[Fact]
	public void ClaimedEventGemsAreShownAsGems()
	{
		OpenLobby(("content/Pvp/getPvpMyRank.json", "{\"_result\":0,\"_curPvpInfo\":{" + Season + ",\"_rankPoint\":1200}," +
				"\"_prevPvpInfo\":{\"_strStartTime\":\"2025-01-01 00:00:00\",\"_strEndTime\":\"2026-01-01 00:00:00\",\"_rank\":3,\"_rankTotalCount\":100,\"_rankPoint\":1600}}"),
			("content/Pvp/getPvpReward.json", "{\"_result\":0,\"_recvlistData\":[{\"_designId\":9,\"_count\":50}]}"));

		Play.Click("WeeklyGrade/RecvButton");

		PopupPvpGetReward popup = PopupManager.Instance.GetPopupScript<PopupPvpGetReward>(PopupManager.PopupType.PvpGetReward);
		Item shown = (Item)Assert.Single(popup.transform.Find("RewardList/Grid").GetComponentsInChildren<ItemCard>())._data;
		Assert.Equal(2, shown._designId);
		Assert.Equal(50, shown._count);
		Assert.Empty(EngineLoop.Errors);
	}

	// A reward type's table lists each of its rows, and the grade list each grade from the highest.
	[Fact]
	public void RewardTableAndGradeListShowTheirRows()
	{
		OpenLobby();

		Assert.True(Host.Click("WeeklyGrade/InfoButton"));
		Assert.Equal(2, Cards("PvpReward/RewardList/ScrollView/Grid"));
		Host.Click("PvpReward/Close");
		Assert.True(Host.Click("Pvp/GradeButton"));
		Assert.Equal(new[] { "Silver 1,500", "rankingMode rankName 1" }, new[] { "Grade2", "Grade1" }.Select(g => Play.Label(g + "/Grade") + " " + Play.Label(g + "/Point")).ToArray());
		Assert.Empty(EngineLoop.Errors);
	}

	// The lobby's top ranks tab loads the first page of 20 (ranked on the client); More appends the next page.
	[Fact]
	public void TopRanksTabPagesThroughTheRanking()
	{
		string page = "{\"_result\":0,\"_listData\":[" + string.Join(",", Enumerable.Range(1, 20).Select(i => "{\"_userId\":" + (100 + i) + ",\"_name\":\"P" + i + "\",\"_rankPoint\":" + (3000 - i) + "}")) + "]}";
		OpenLobby(("content/Pvp/getPvpRank2.json", page));
		Play.Click("TabTopRank/Off");
		Assert.Equal("No. 20", Play.Label("TopRankInfo/ScrollView/Grid/19/On/RankingLabel"));

		Play.Serve(("content/Pvp/getPvpRank2.json", "{\"_result\":0,\"_listData\":[{\"_userId\":1,\"_name\":\"Guest\",\"_rankPoint\":100}]}"));
		Play.Click("TopRankInfo/ScrollView/Grid/20/Off/MoreBtn");

		Assert.Equal("No. 21", Play.Label("TopRankInfo/ScrollView/Grid/20/On/RankingLabel"));
		Assert.Equal(2, Global.Instance._loadedPageNumberPvp);
		Assert.Empty(EngineLoop.Errors);
	}

	// With auto PvP checked, Ready (after its confirmation) searches, readies the party of five picked and fights
	// on its own; back in the lobby the next round waits, and Close stops the run with its tally.
	[Fact]
	public void AutoPvpFightsUntilStoppedAndTalliesTheRun()
	{
		string five = "{\"_result\":0,\"_listData\":[" + string.Join(",", Enumerable.Range(11, 5).Select(i => "{\"_idx\":" + i + ",\"_characterId\":1101,\"_grade\":1,\"_level\":1}")) + "]}";
		OpenLobby(("content/character/getCharacter.json", five),
			("content/Pvp/pvpMatching.json", "{\"_result\":0,\"_pvpActionPoint\":4,\"_strPvpActionPointUpdateTime\":\"2026-01-01 00:00:00\",\"_matchInfo\":{\"_state\":1,\"_otherUserId\":2,\"_otherUserName\":\"Rival\",\"_otherRankPoint\":1200,\"_otherCharSlot1\":{\"_idx\":31,\"_designId\":1101,\"_grade\":1,\"_level\":1}}}"),
			("content/battle/battlePvp.json", "{\"_result\":0,\"_battleType\":1,\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_isRank\":true,\"_curSeasonInfo\":{\"_rankPoint\":1212," + Season + "}," +
				"\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}]," +
				"\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":21,\"_designId\":1101}}]}"));
		Assert.True(Host.Click("BottomInfo/AutoPVP"));
		Assert.True(Host.Click("Pvp/Ready"));
		Assert.Equal("Start auto battle? It fights on until you stop it.", Play.Label("MsgBox_Two/Msg"));
		Play.Click("Yes", 3);
		for (int i = 0; i < 5; i++) Assert.True(Host.Click("ScrollView/Grid/" + i));
		for (int t = 0; t < 400 && (Global.Instance._GameData._autoPVPCount == 0 || PopupManager.Instance.GetPopupScript<PopupPvp>(PopupManager.PopupType.Pvp) == null); t++) EngineLoop.RunSeconds(0.25f);

		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Equal((1, 1), (Global.Instance._GameData._autoPVPCount, Global.Instance._GameData._autoPVPWinCount));
		Assert.True(Host.Click("PvpAuto/Normal/Close"));
		Assert.Equal("1 battles: 1W 0L 0D", Play.Label("Msg"));
		Assert.False(Global.Instance._GameData._isAutoPVP);
		Assert.Empty(EngineLoop.Errors);
	}

	// The developer's reset of the friend battle times fetches them again; a friend fought a while ago waits out
	// the reuse time (the shipped FRIEND_REUSEMINUTE: 1) less the whole minutes gone by, never below none nor above all.
	[Theory]
	[InlineData(0, 1)]
	[InlineData(5, 0)]
	[InlineData(-30, 1)]
	public void FriendBattleWaitsOutTheReuseTime(int minutesAgo, int remaining)
	{
		string time = System.DateTime.UtcNow.AddHours(9).AddMinutes(-minutesAgo).ToString("yyyy-MM-dd HH:mm:ss");
		Play.Serve(("content/friends/getFriendsBattleTime.json", "{\"_result\":0,\"_list\":[{\"_otherUserId\":7,\"_strActionTime\":\"" + time + "\"}]}"));
		Play.StartGame();

		WebConnector.Instance.Add<WWWTestResetFriendBattleTime>().Req();
		EngineLoop.RunSeconds(1);

		Assert.Equal(remaining, Global.Instance._friendsManager.GetBattleRemainMinutes(7));
		Assert.Equal(remaining == 0, Global.Instance._friendsManager.isFriendsBattle(7));
		Assert.Equal(0, Global.Instance._friendsManager.GetBattleRemainMinutes(8));
	}

	// A search paid with a ticket leaves one free re-roll of the rival (Renewal); after it the rival is re-rolled
	// for gems (RenewalCash), the server's gem count kept.
	[Fact]
	public void RivalIsReRolledFreeOnceThenForGems()
	{
		string match = "{\"_result\":0,\"_cash\":CASH,\"_pvpActionPoint\":4,\"_strPvpActionPointUpdateTime\":\"2026-01-01 00:00:00\",\"_matchInfo\":{\"_state\":1,\"_otherUserId\":2,\"_otherUserName\":\"NAME\",\"_otherCharSlot1\":{\"_idx\":31,\"_designId\":1101,\"_grade\":1,\"_level\":1}}}";
		OpenLobby(("content/Pvp/pvpMatching.json", match.Replace("NAME", "Rival").Replace("CASH", "100")));
		Assert.True(Host.Click("Pvp/Ready"));
		Play.Click("Yes");
		Assert.False(Host.Click("PvpReady/RenewalCash"));

		Play.Serve(("content/Pvp/pvpMatching.json", match.Replace("NAME", "Rival2").Replace("CASH", "100")));
		Play.Click("PvpReady/Renewal");
		Assert.Equal("Rival2", Play.Label("EnemyInfo/Name"));
		Assert.False(Host.Click("PvpReady/Renewal"));

		Play.Serve(("content/Pvp/pvpMatching.json", match.Replace("NAME", "Rival3").Replace("CASH", "99")));
		Play.Click("PvpReady/RenewalCash");

		Assert.Equal("Rival3", Play.Label("EnemyInfo/Name"));
		Assert.Equal(99, Global.Instance._GameData._cash);
		Assert.Empty(EngineLoop.Errors);
	}

	// With no tickets left (none refilled since the last use) Ready offers one match for gold at the grade's price (Silver: 500); paying it searches
	// and the match's reply keeps the gold left.
	[Fact]
	public void WithoutTicketsAMatchIsBoughtForGold()
	{
		string login = Play.Shipped("connect.json").Replace("\"_pvpActionPoint\": 5", "\"_pvpActionPoint\": 0")
			.Replace("\"_strPvpActionPointUpdateTime\": \"2026-01-01 00:00:00\"", "\"_strPvpActionPointUpdateTime\": \"" + System.DateTime.UtcNow.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss") + "\"");
		OpenLobby(("connect.json", login),
			("content/Pvp/getPvpMyRank.json", "{\"_result\":0,\"_curPvpInfo\":{" + Season + ",\"_rankPoint\":1600},\"_prevPvpInfo\":{\"_strStartTime\":\"2025-01-01 00:00:00\",\"_strEndTime\":\"2026-01-01 00:00:00\"}}"),
			("content/Pvp/pvpMatching.json", "{\"_result\":0,\"_gold\":9500,\"_strPvpActionPointUpdateTime\":\"2026-01-01 00:00:00\",\"_matchInfo\":{\"_state\":1,\"_otherUserId\":2,\"_otherUserName\":\"Rival\",\"_otherCharSlot1\":{\"_idx\":31,\"_designId\":1101,\"_grade\":1,\"_level\":1}}}"));
		Assert.True(Host.Click("Pvp/Ready"));
		Assert.True(Host.Click("Yes"));
		Assert.Equal("500", Play.Label("BuySell/Price/Label2"));

		Play.Click("BuySell/Ok");

		Assert.Equal("Rival", Play.Label("EnemyInfo/Name"));
		Assert.Equal(9500, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}
}
