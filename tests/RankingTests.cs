using UnityEngine;
using Xunit;

/// <summary>Rankings: searching a player from the weekly honor ranking.</summary>
public class RankingTests
{
	/// <summary>
	/// Search in the honor ranking opens the name input (USER_SEARCHTYPE 1: by name); a valid name is looked up
	/// and the found player's world is loaded step by step into an expedition visit, whose Back returns to the
	/// player's world with the ranking open again; the player's own name and a name with a space are refused
	/// before any request.
	/// </summary>
	[Theory]
	[InlineData("Top", true)]
	[InlineData("guest", false)]
	[InlineData("To p", false)]
	public void HonorRankingSearchVisitsTheFoundPlayer(string typed, bool visits)
	{
		PopupLevelRanking.ResetUpdate();
		Play.Serve(("content/rank/getHonorRanking.json", "{\"_result\":0,\"_ranking\":[]}"),
			("content/world/getUser.json", "{\"_result\":0,\"_OtherUserId\":5}"),
			("content/world/getWorldUser.json", "{\"_result\":0,\"_otherUserId\":5,\"_step\":8,\"_type\":5}"));
		Play.StartGame();
		GameObject.Find("Root").transform.Find("GlobalTop/Background/Mark").gameObject.SendMessage("OnPress", false);
		Play.Click("HonorInfo/Ranking", 0.5f);
		Play.Click("LevelRanking/Search", 0.5f);
		Assert.Equal(TableManager.String(63512), Play.Label("Input/Msg"));
		Assert.True(Host.Type("Input/Input", typed));
		ExpeditionInfo visit = Global.Instance._GameData._expeditionInfo;
		visit._townState._townId = 1; // the town step, which one served file can't give in turn
		Play.Click("Input/OK", 5);
		Assert.Equal(visits, visit._isExpedition);
		Assert.Equal(visits ? ExpeditionInfo.eType.levelRanking : ExpeditionInfo.eType.none, visit._type);
		if (visits)
		{
			Play.Click("GlobalFriendMenu/Back", 10);
			Assert.False(visit._isExpedition);
			Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.LevelRanking));
		}
		Assert.Empty(EngineLoop.Errors);
		visit._isExpedition = false;
	}

	/// <summary>
	/// Search in the town's income ranking looks the name up and asks for the player's world as an income-ranking
	/// visit (type 4); the visit opens on the World scene and its Back ends it in the Town scene, the ranking open again.
	/// </summary>
	[Fact]
	public void IncomeRankingSearchVisitsThePlayerAndBackReturnsToTown()
	{
		PopupIncomeRanking.ResetUpdate();
		Play.Serve(("content/rank/getIncomeRanking.json", "{\"_result\":0,\"_ranking\":[]}"),
			("content/world/getUser.json", "{\"_result\":0,\"_OtherUserId\":5}"),
			("content/world/getWorldUser.json", "{\"_result\":0,\"_otherUserId\":5,\"_step\":8,\"_type\":4}"));
		TownTests.EnterTown();
		Play.Click("UI/Ranking", 0.5f);
		Play.Click("IncomeRanking/Search", 0.5f);
		Assert.True(Host.Type("Input/Input", "Top"));
		Global.Instance._GameData._expeditionInfo._townState._townId = 1; // the town step, which one served file can't give in turn
		string log = Play.Printed(() => Play.Click("Input/OK", 5));
		Assert.Contains("/content/world/getWorldUser/ {\"_otherUserId\":5,\"_step\":1,\"_type\":4", log);
		ExpeditionInfo visit = Global.Instance._GameData._expeditionInfo;
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.True(visit._isExpedition);
		Assert.Equal(ExpeditionInfo.eType.incomeRanking, visit._type);
		Play.Click("GlobalFriendMenu/Back", 10);
		Assert.Equal("Town", EngineLoop.ActiveScene);
		Assert.False(visit._isExpedition);
		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.IncomeRanking));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A player with no PvP rank yet (rank 0) sees the unranked text (strings 58201 and 8201) in the PvP lobby.</summary>
	[Fact]
	public void PvpLobbyShowsUnrankedWithoutARank()
	{
		Play.Serve(("content/Pvp/getPvpMyRank.json", "{\"_result\":0,\"_curPvpInfo\":{\"_strStartTime\":\"2026-01-01 00:00:00\",\"_strEndTime\":\"2030-01-01 00:00:00\",\"_strDailyGradeRewardTime\":\"2026-01-01 00:00:00\",\"_rankPoint\":1200},"
			+ "\"_prevPvpInfo\":{\"_strStartTime\":\"2025-01-01 00:00:00\",\"_strEndTime\":\"2026-01-01 00:00:00\"}}"));
		Play.StartGame();
		Play.Click("GlobalMenu/Background/Pvp");
		Assert.Equal("Rank None", Play.Label("PvpInfo/BottomInfo/RankingLabel"));
		Assert.Empty(EngineLoop.Errors);
	}
}
