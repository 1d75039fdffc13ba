using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's path through a battle, PvP and friendly matches, the developer battles and the
/// simulator. Character 1101 (1000 HP, 200 attack) fights monster 1101 (300 HP, 20 attack) on the shipped tables.
/// </summary>
public class BattlePlayTests
{
	const string Chars = "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}";
	/// <summary>The player's own monster 21 (design 1101), for the developer test battles.</summary>
	const string Monsters = "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_monsterId\":1101,\"_conditionId\":1}]}";

	/// <summary>A battle reply: type, the server's winner, seed 7, our character 11 against monster 1101.</summary>
	static string Reply(int type, int win, string extra = "")
	{
		return "{\"_result\":0,\"_battleType\":" + type + ",\"_win\":" + win + ",\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7" + extra + "," +
			"\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}]," +
			"\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":21,\"_designId\":1101}}]}";
	}

	static string Label(string path)
	{
		GameObject g = EngineLoop.AllObjects().LastOrDefault(o => o.activeInHierarchy && o.GetComponent<UILabel>() != null && PathOf(o.transform).EndsWith("/" + path));
		return g == null ? null : g.GetComponent<UILabel>().text;
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// <summary>The region battle as PopupSearch opens it: character 11 picked from the list, then Occupy.</summary>
	static void StartRegionBattle(string extra = "", params (string, string)[] files)
	{
		Play.Serve(new[] { ("content/character/getCharacter.json", Chars),
			("content/battle/battleOpenRegion.json", Reply(9, 1, ",\"_worldId\":2,\"_gold\":10100,\"_cash\":100,\"_charIdxList\":[11]" + extra)) }.Concat(files).ToArray());
		Play.StartGame();
		PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle).InitPopup(2, new List<int> { 1101 }, Battle.BattleType.Battle_Open_Region);
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Assert.True(Host.Click("Battle/Occupy"));
	}

	// The party is picked in PopupBattle and the battle started; the request's reply is replayed, played back in
	// BattleScene (the monster falls to the second blow), the result and damage meter shown, and Close returns to World.
	[Fact]
	public void BattleIsPreparedPlayedAndClosed()
	{
		StartRegionBattle();
		Assert.Equal(new List<long> { 11 }, ((WWWBattleOpenRegion)Global.Instance._battleWWWData)._inputParam._charIdxList);
		EngineLoop.RunSeconds(20);

		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Assert.Equal("0 / 300", Label("Player2/Hp/Label"));
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult));
		Assert.Equal(10100, Global.Instance._GameData._gold);
		Assert.Equal(2, Global.Instance._GameData._worldOpenRegionID);
		Assert.Equal("11", Option.GetOption(Option.OptionType.BattleCharList, ""));

		Assert.True(Host.Click("BattleResult/DamageMeter"));
		Assert.Equal("402", Label("LeftScrollView/Grid/11/Slider1/Thumb/Label"));
		Assert.Equal("44", Label("RightScrollView/Grid/21/Slider1/Thumb/Label"));
		Host.Click("BattleResult_DamageMeter/Close");

		Play.Click("BattleResult/Close", 3);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Empty(EngineLoop.Errors);
	}

	// The party save slots: the party picked in slot 1 is saved, slot 2 starts empty and keeps its own party,
	// and going back to slot 1 brings its party again.
	[Fact]
	public void PartySlotsKeepTheirOwnParties()
	{
		Play.Serve(("content/character/getCharacter.json", Chars.Replace("}]}", "},{\"_idx\":12,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}")));
		Play.StartGame();
		PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle).InitPopup(2, new List<int> { 1101 }, Battle.BattleType.Battle_Open_Region);
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Assert.True(Host.Click("PartySave/Save/Off"));
		Assert.True(Host.Click("PartySave/2/Off"));
		Assert.Null(Label("Character/Select/Slot1/0/On/Name"));
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("ScrollView/Grid/1"));
		Assert.True(Host.Click("PartySave/Save/Off"));
		Assert.True(Host.Click("PartySave/1/Off"));
		Assert.Equal("11", Option.GetOption("BattleBaseCharList_0", ""));
		Assert.Equal("12", Option.GetOption("BattleBaseCharList_1", ""));
		Assert.NotNull(Label("Character/Select/Slot1/0/On/Name"));
		Assert.Empty(EngineLoop.Errors);
	}

	// A unit with a skill for every battle (character 1102, skill 7: a pull and a double blow) fires it in the
	// playback: the pull draws its chain from the caster to the far monster, then the blow (twice the attack) fells it
	// at the first stroke.
	[Fact]
	public void ASkillFiresInThePlaybackWithItsChain()
	{
		StartRegionBattle("", ("content/battle/battleOpenRegion.json", Reply(9, 1, ",\"_worldId\":2").Replace("1101,\"_grade\"", "1102,\"_grade\"")));
		bool chain = false;
		for (int i = 0; i < 2000 && !chain; i++)
		{
			EngineLoop.Step();
			chain = EngineLoop.AllObjects().Any(o => o.activeInHierarchy && o.GetComponent<BattleChain>() != null);
		}
		Assert.True(chain);
		EngineLoop.RunSeconds(20);

		Assert.Equal("0 / 300", Label("Player2/Hp/Label"));
		Assert.True(Host.Click("BattleResult/DamageMeter"));
		Assert.Equal("400", Label("LeftScrollView/Grid/11/Slider1/Thumb/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	// A won battle with bonus characters: after the win, each bonus character's card in the result gets its
	// bonus reward (count from the reply) flown to it.
	[Fact]
	public void BonusCharactersGetTheirRewardOnTheResult()
	{
		StartRegionBattle(",\"_bonusType\":1,\"_bonusCharacterValue\":[{\"_designId\":1101,\"_count\":10}]");
		EngineLoop.RunSeconds(25);

		Assert.Equal("x10", Label("MyTeam/CharacterCard/Prefab_CharacterCard/BonusReward/RewardCount"));
		Assert.Empty(EngineLoop.Errors);
	}

	// During playback the speed cycles x1 -> x2 -> x1 and is kept as an option; the skip button ends the
	// playback at once, so the result shows seconds before the fight would have ended.
	[Fact]
	public void BoostCyclesTheSpeedAndSkipEndsThePlayback()
	{
		StartRegionBattle();
		EngineLoop.RunSeconds(2);

		Assert.True(Host.Click("Menu/Boost"));
		Assert.Equal("x 2", Label("Menu/Boost/Label"));
		Assert.Equal(2, Option.GetOption(Option.OptionType.BattleBoost, 1));
		EngineLoop.RunSeconds(0.5f);
		Assert.True(Host.Click("Menu/Boost"));
		Assert.Equal("x 1", Label("Menu/Boost/Label"));
		EngineLoop.RunSeconds(0.5f);
		Play.Click("Menu/BattleSkipBtn", 2);

		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult));
		Assert.Equal("01 : 28", Label("Time/Label"));
		Assert.Equal("300 / 300", Label("Player2/Hp/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	// Leaving the app mid-battle pauses it (the pause popup over a stopped clock); the popup's Close resumes at
	// the battle's speed. (The Pause and Slow buttons show only in the editor.)
	[Fact]
	public void LeavingTheAppPausesTheBattleUntilClosed()
	{
		StartRegionBattle();
		EngineLoop.RunSeconds(2);

		((MonoBehaviour)SceneDirector.GetCurScene()).SendMessage("OnApplicationPause", true);
		EngineLoop.RunSeconds(0.5f);
		string time = Label("Time/Label");
		EngineLoop.RunSeconds(3);
		Assert.Equal(time, Label("Time/Label"));
		Play.Click("GamePause/Close");

		Assert.NotEqual(time, Label("Time/Label"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(EngineLoop.Errors);
	}

	// In the editor: the battle menu's Pause button, shown only there, stops the battle's clock;
	// pressed again, it gives the speed back.
	[Fact]
	public void EditorPauseButtonStopsTheBattle()
	{
		Application.platform = RuntimePlatform.WindowsEditor;
		try
		{
			StartRegionBattle();
			EngineLoop.RunSeconds(2);
			Play.Click("Menu/Pause");
			string time = Label("Time/Label");
			EngineLoop.RunSeconds(3);
			Assert.Equal(time, Label("Time/Label"));
			Assert.Equal(0f, Time.timeScale);
			Play.Click("Menu/Pause");
			EngineLoop.RunSeconds(3);
			Assert.NotEqual(time, Label("Time/Label"));
			Assert.Empty(EngineLoop.Errors);
		}
		finally { Application.platform = RuntimePlatform.LinuxPlayer; }
	}

	// A battle that cost the world's intimacy (and honor, shown with its minus once) offers an ad; watching it
	// wins the loss back (the server's intimacy is kept, the loss struck through) and the offer goes.
	[Fact]
	public void AnAdWinsBackTheIntimacyLost()
	{
		StartRegionBattle(",\"_battleReward\":{\"_getIntimacy\":-5,\"_intimacyWorldId\":1,\"_getHonorPoint\":-3}",
			("content/ads/playAds.json", "{\"_result\":0,\"_type\":7,\"_intimacyWorld\":1,\"_intimacy\":50}"));
		EngineLoop.RunSeconds(20);
		Assert.Equal("Intimacy -5", Label("Reward/RewardScore1"));
		Assert.Equal("-3", Label("Exp/ExpScore"));

		Play.Click("BattleResult/Ads");

		Assert.Equal("[s]Intimacy -5[-]", Label("Reward/RewardScore1"));
		Assert.Equal(50, Global.Instance.GetInventory().GetWorld(1)._intimacy);
		Assert.False(Host.Click("BattleResult/Ads"));
		Assert.Empty(EngineLoop.Errors);
	}

	// The search polls the matching until a rival is found; the ready popup shows both sides' rank points; the
	// battle starts after the fewer-than-five warning, and the result shows the rank points won.
	[Fact]
	public void PvpSearchFindsARivalAndTheBattleGrantsRankPoints()
	{
		const string Season = "\"_strStartTime\":\"2026-01-01 00:00:00\",\"_strEndTime\":\"2030-01-01 00:00:00\",\"_strDailyGradeRewardTime\":\"2026-01-01 00:00:00\"";
		Play.Serve(("content/character/getCharacter.json", Chars),
			("content/Pvp/pvpMatching.json", "{\"_result\":0,\"_gold\":10000,\"_cash\":100,\"_pvpActionPoint\":4,\"_strPvpActionPointUpdateTime\":\"2026-01-01 00:00:00\"," +
				"\"_matchInfo\":{\"_state\":1,\"_otherUserId\":2,\"_otherUserName\":\"Rival\",\"_otherRankPoint\":1200,\"_otherCharSlot1\":{\"_idx\":31,\"_designId\":1101,\"_grade\":1,\"_level\":1}}}"),
			("content/battle/battlePvp.json", Reply(1, 1, ",\"_gold\":10000,\"_cash\":100,\"_isRank\":true,\"_battleReward\":{\"_getRankPoint\":16},\"_curSeasonInfo\":{\"_rankPoint\":1016," + Season + "}")));
		Play.StartGame();
		PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open, true)
			.InitPopup(PopupPvpReady.eMatchType.pvp, PvpMatchingInput.eConsumeType.ap, 0, 0);
		EngineLoop.RunSeconds(1);

		Assert.Equal("Rival", Label("EnemyInfo/Name"));
		Assert.Equal("1200 RP", Label("EnemyInfo/RankingPoint"));
		Assert.Equal("1000 RP", Label("MyTeamInfo/RankingPoint"));
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Assert.True(Host.Click("PvpReady/BattleStart"));
		Play.Click("Yes", 20);

		Assert.IsType<WWWBattlePvp>(Global.Instance._battleWWWData);
		Assert.Equal(1016, Global.Instance._GameData._curPvpInfo._rankPoint);
		Assert.Equal("Rank points", Label("Reward/RewardTxt1"));
		Assert.Equal("1016 (+16)", Label("Reward/RewardScore1"));
		Assert.Empty(EngineLoop.Errors);
	}

	// A friendly match (as CompFriend's VS starts it): the friend is matched by id, the ready popup hides the rank
	// points and shows Close, and the friendship battle grants no rank points and no honor row.
	[Fact]
	public void FriendlyMatchIsFoughtWithoutRankPoints()
	{
		Play.Serve(("content/character/getCharacter.json", Chars),
			("content/Pvp/FriendShipMatching.json", "{\"_result\":0,\"_matchInfo\":{\"_state\":1,\"_otherUserId\":7,\"_otherUserName\":\"Friend\",\"_otherCharSlot1\":{\"_idx\":31,\"_designId\":1101,\"_grade\":1,\"_level\":1}}}"),
			("content/battle/battlePvpFriendShip.json", Reply(4, 1)));
		Play.StartGame();
		PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open, true)
			.InitPopup(PopupPvpReady.eMatchType.friend, PvpMatchingInput.eConsumeType.none, 0, 7);
		EngineLoop.RunSeconds(1);

		Assert.Equal("Friend", Label("EnemyInfo/Name"));
		Assert.Null(Label("EnemyInfo/RankingPoint"));
		Assert.Contains(EngineLoop.AllObjects(), g => g.activeInHierarchy && PathOf(g.transform).EndsWith("PvpReady/Close"));
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Assert.True(Host.Click("PvpReady/BattleStart"));
		Play.Click("Yes", 20);

		Assert.IsType<WWWBattlePvpFriendShip>(Global.Instance._battleWWWData);
		Assert.Equal(7, ((WWWBattlePvpFriendShip)Global.Instance._battleWWWData)._inputParam._matchInfo._otherUserId);
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult));
		Assert.Null(Label("Reward/RewardTxt1"));
		Assert.Null(Label("BattleResult/Exp/ExpTxt"));

		// A second match in the session: its ready list picks the tapped unit afresh.
		Play.Click("BattleResult/Close", 5);
		Assert.Equal("World", EngineLoop.ActiveScene);
		PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open, true)
			.InitPopup(PopupPvpReady.eMatchType.friend, PvpMatchingInput.eConsumeType.none, 0, 7);
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Assert.True(Host.Click("PvpReady/BattleStart"));
		Play.Click("Yes", 20);
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult));
		Assert.Empty(EngineLoop.Errors);
	}

	// The rank points of a result against a rival's points (shipped ranking row: win and lose value 1): an even
	// match gives 10000 / (0.4 x 1000) x 0.5 = 12.5, kept whole; a stronger rival gives more for a win, less for a loss.
	[Theory]
	[InlineData(1, 1000, 1000, 12)]
	[InlineData(2, 1000, 1000, -12)]
	[InlineData(0, 1000, 1000, 0)]
	[InlineData(1, 1000, 1200, 16)]
	[InlineData(2, 1000, 1200, -8)]
	[InlineData(1, 2000, 1600, 2)]
	public void RankPointsFollowTheRivalsRank(byte result, int mine, int rival, int expected)
	{
		Play.Serve();
		Play.StartGame();
		int points = 0;

		BattlePlayer.getRankPoint(result, mine, rival, ref points);

		Assert.Equal(expected, points);
	}

	// The simulator loads the game's and its own tables (Resources/party.xml and the rest; ReLoad reads its own
	// again), fights each pair of teams the number of times typed in, and writes each match's tally and each party's
	// win rate as XML.
	[Fact]
	public void SimulatorFightsEveryPairAndWritesTheTally()
	{
		string folder = Application.dataPath + "/Simulator/Result/";
		if (System.IO.Directory.Exists(folder)) System.IO.Directory.Delete(folder, true);
		EngineLoop.Reset();
		Host.RegisterScenes();
		Debug.unityLogger.logEnabled = false;
		EngineLoop.LoadScene("Simulator");
		EngineLoop.RunSeconds(20);
		Play.Click("ReLoad");

		Assert.True(Host.Click("Simulator"));
		Assert.True(Host.Type("PlayCount", "3"));
		Play.Click("SimulatorInput/OK", 2);

		// Party 1 (the character) beats 2 (a monster) and 3 (two monsters); 3 beats 2: three fights each.
		Assert.Equal(new[] { "1-2 3:0:0", "1-3 3:0:0", "2-3 0:3:0" }, Xml(folder + "SimulatorResult.xml",
			e => e.GetAttribute("Home") + "-" + e.GetAttribute("Target") + " " + e.GetAttribute("HomeWin") + ":" + e.GetAttribute("HomeLose") + ":" + e.GetAttribute("HomeDraw")));
		Assert.Equal(new[] { "1 1 1.00 6", "2 3 0.50 3", "3 2 0.00 0" }, Xml(folder + "SimulatorResultStatistics.xml",
			e => e.GetAttribute("Rank") + " " + e.GetAttribute("Party") + " " + e.GetAttribute("WinRate") + " " + e.GetAttribute("Win")));
		Assert.Equal("Character 1 (c1)", Xml(folder + "SimulatorResult.xml", e => e.GetAttribute("HomeSLOT1"))[0]);
		Assert.Empty(EngineLoop.Errors);
	}

	static string[] Xml(string file, Func<System.Xml.XmlElement, string> row)
	{
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.Load(file);
		return doc.DocumentElement.ChildNodes.Cast<System.Xml.XmlElement>().Select(row).ToArray();
	}

	// A developer test battle between two parties of the player's own, fought 100 times on the device (the
	// monster of party 1 loses every time to the character of party 2), then the last one played back.
	[Fact]
	public void DeveloperBattleIsFoughtAHundredTimesOnTheDevice()
	{
		Play.Serve(("content/character/getCharacter.json", Chars),
			("content/monster/getMonster.json", Monsters));
		Play.StartGame();
		WWWBattleTest._isOnlyServerData = false;
		WWWBattleTest._isBattle100 = true;
		try
		{
			PopupManager.Instance.Show<PopupDevelopBattle>(PopupManager.PopupType.DevelopBattle, Define.PopupAnimation.Open, true).InitPopup();
			EngineLoop.RunSeconds(1);
			Play.Click("ObjectListPlayer1/Prefab_ObjectListBottom/Button/Monster");
			Assert.True(Host.Click("ObjectListPlayer1/Prefab_ObjectListBottom/ScrollView/Grid/0"));
			Play.Click("DevelopBattle/Change");
			Assert.True(Host.Click("ObjectListPlayer2/Prefab_ObjectListBottom/ScrollView/Grid/0"));
			Play.Click("DevelopBattle/Start", 20);

			Assert.Equal("승리 0회 / 패배 100회 / 무승부 0회", Label("Prefab_InstanceMsg/Msg"));
			Assert.Equal((0, 100, 0), (WWWBattleTest._isBattle100WinCount, WWWBattleTest._isBattle100LoseCount, WWWBattleTest._isBattle100DrawCount));
			Assert.Equal(2, Global.Instance._battleData._win);
			Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult));
			Assert.Empty(EngineLoop.Errors);
		}
		finally
		{
			WWWBattleTest._isBattle100 = false;
		}
	}

	// The 8-a-side test battle: character 11 on both sides (each side's list keeps its own picks), monster 21
	// with it on side 1; the battle is fought on the device, sent as test/battleTest/ and its answer played back.
	[Fact]
	public void EightASideTestBattleIsPlayedAndSent()
	{
		Play.Serve(("content/character/getCharacter.json", Chars),
			("content/monster/getMonster.json", Monsters));
		Play.StartGame();
		PopupManager.Instance.Show<PopupDevelopBattle8>(PopupManager.PopupType.DevelopBattle8, Define.PopupAnimation.Open, true).InitPopup();
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("ObjectListPlayer1/Prefab_ObjectListBottom/ScrollView/Grid/0"));
		Play.Click("ObjectListPlayer1/Prefab_ObjectListBottom/Button/Monster");
		Assert.True(Host.Click("ObjectListPlayer1/Prefab_ObjectListBottom/ScrollView/Grid/0"));
		Play.Click("DevelopBattle8/Change");
		Assert.True(Host.Click("ObjectListPlayer2/Prefab_ObjectListBottom/ScrollView/Grid/0"));
		Play.Click("DevelopBattle8/Start", 20);

		BattleTestParamInput sent = ((WWWBattleTest)Global.Instance._battleWWWData)._inputParam;
		Assert.Equal(("11", "21", "11", ""), (string.Join(",", sent._charIdxList), string.Join(",", sent._monIdxList), string.Join(",", sent._charIdxList2), string.Join(",", sent._monIdxList2)));
		Assert.IsType<BattleTestParamOutput>(Global.Instance._battleData);
		Assert.Equal(1, Global.Instance._battleData._win);
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult));
		Assert.Empty(EngineLoop.Errors);
	}

	// An other-world test battle: a party each side, and player 1's lord (slot 5) typed in by hand; the battle
	// is fought on the device (the character of side 1 with its lord beats the monster of side 2) and played back.
	[Fact]
	public void OtherWorldTestBattleTakesALordTypedInByHand()
	{
		Play.Serve(("content/character/getCharacter.json", Chars),
			("content/monster/getMonster.json", Monsters));
		Play.StartGame();
		PopupManager.Instance.Show<PopupDevelopOtherWorldBattle>(PopupManager.PopupType.DevelopBattle, Define.PopupAnimation.Open, true).InitPopup();
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("ObjectListPlayer1/Prefab_ObjectListBottom/ScrollView/Grid/0"));
		Assert.True(Host.Click("Player1/Select/Slot5/Prefab_CharacterCard"));
		Assert.True(Host.Type("DevelopLordTestInput/ID", "1101"));
		Assert.True(Host.Click("DevelopLordTestInput/Set"));
		Assert.True(Host.Type("DevelopLordTestInput/LordLevel", "3"));
		Assert.True(Host.Click("DevelopLordTestInput/OK"));
		Play.Click("DevelopBattle/Change");
		Play.Click("ObjectListPlayer2/Prefab_ObjectListBottom/Button/Monster");
		Assert.True(Host.Click("ObjectListPlayer2/Prefab_ObjectListBottom/ScrollView/Grid/0"));
		Play.Click("DevelopBattle/Start", 20);

		BattleOtherWorldTestParamInput sent = ((WWWBattleOtherWorldTest)Global.Instance._battleWWWData)._inputParam;
		Assert.Equal((1101, 3), (sent._lordData._lordId, (int)sent._lordData._level));
		Assert.Equal(1, Global.Instance._battleData._win);
		Assert.Equal(2, Global.Instance._battleData._initPlayer1ObjectList.Count);
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult));
		Assert.Empty(EngineLoop.Errors);
	}
}
