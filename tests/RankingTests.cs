using UnityEngine;
using Xunit;

/// <summary>Rankings (issue 21, A46): searching a player from the weekly honor ranking.</summary>
public class RankingTests
{
	/// <summary>
	/// Search in the honor ranking opens the name input (USER_SEARCHTYPE 1: by name); a valid name is looked up
	/// and the found player's world is loaded step by step into an expedition visit; the player's own name and
	/// a name with a space are refused before any request.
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
		Assert.True(Host.Click("HonorInfo/Ranking"));
		EngineLoop.RunSeconds(0.5f);
		Assert.True(Host.Click("LevelRanking/Search"));
		EngineLoop.RunSeconds(0.5f);
		Assert.Equal(TableManager.String(63512), Play.Label("Input/Msg"));
		Assert.True(Host.Type("Input/Input", typed));
		Assert.True(Host.Click("Input/OK"));
		EngineLoop.RunSeconds(5);
		ExpeditionInfo visit = Global.Instance._GameData._expeditionInfo;
		Assert.Equal(visits, visit._isExpedition);
		Assert.Equal(visits ? ExpeditionInfo.eType.levelRanking : ExpeditionInfo.eType.none, visit._type);
		visit._isExpedition = false;
	}

	/// <summary>A player with no PvP rank yet (rank 0) sees the unranked text (strings 58201 and 8201) in the PvP lobby.</summary>
	[Fact]
	public void PvpLobbyShowsUnrankedWithoutARank()
	{
		Play.Serve(("content/Pvp/getPvpMyRank.json", "{\"_result\":0,\"_curPvpInfo\":{\"_strStartTime\":\"2026-01-01 00:00:00\",\"_strEndTime\":\"2030-01-01 00:00:00\",\"_strDailyGradeRewardTime\":\"2026-01-01 00:00:00\",\"_rankPoint\":1200},"
			+ "\"_prevPvpInfo\":{\"_strStartTime\":\"2025-01-01 00:00:00\",\"_strEndTime\":\"2026-01-01 00:00:00\"}}"));
		Play.StartGame();
		Assert.True(Host.Click("GlobalMenu/Background/Pvp"));
		EngineLoop.RunSeconds(1);
		Assert.Equal("Rank None", Play.Label("PvpInfo/BottomInfo/RankingLabel"));
		Assert.Empty(EngineLoop.Errors);
	}
}
