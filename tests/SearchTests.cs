using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using static Play;

/// <summary>
/// Exploration of world regions and found monsters (issue 13: A07, A08).
/// </summary>
public class SearchTests
{
	readonly ITestOutputHelper _out;
	public SearchTests(ITestOutputHelper output) { _out = output; }

	void Dump()
	{
		foreach (var e in EngineLoop.Errors) _out.WriteLine(e.ToString());
		foreach (string l in Host.Show().Split('\n')) if (!l.Contains("/Col/") && !l.Contains("Global")) _out.WriteLine(l);
	}

	const string Chars = "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1301,\"_grade\":1,\"_level\":1}]}";
	const string Exploring = "{\"_idx\":2,\"_worldId\":2,\"_state\":3,\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1}";

	/// <summary>Search map, region 2 picked, Search → PopupSearchCharacter with the first card chosen, Searching.</summary>
	[Fact]
	public void SendCharacterToExplore()
	{
		Play.Serve(("content/character/getCharacter.json", Chars),
			("content/world/exploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_charId\":1301,\"_gold\":9900,\"_cash\":100,\"_data\":" + Exploring + "}"));
		Play.StartGame();
		Host.Click("Domain");
		Host.Click("Search");
		Host.Click("Area2");
		Assert.True(Host.Click("Search/Search"));
		EngineLoop.RunSeconds(1);
		Dump();
		Assert.Equal("20", Label("SearchInfo/SearchTurn"));
		Assert.True(Host.Click("Searching"));
		EngineLoop.RunSeconds(2);
		Dump();
		Assert.Equal(11, Global.Instance.GetInventory().GetWorld(2)._charIdx);
		Assert.Equal(9900, Global.Instance._GameData._gold);
		Assert.Equal("Scout: 20 turns left", Label("Normal/Searching/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// PopupSearchCharacter previews the exploration from the character's stats and the region's table values:
	/// turns = needExplorePoint / trunc(mobility² × (1 − size penalty) × type factor), at least exploreMinTurn (10);
	/// monster and dungeon odds = search^EXPLORE_*BALANCE / dangerousValue, shown in hundredths.
	/// </summary>
	[Theory]
	[InlineData(1, "20", "0.02%", "0.02%")]
	[InlineData(31, "10", "0.11%", "0.06%")]
	public void SearchPreviewFollowsTheCharacterStats(int level, string turns, string monsterOdds, string dungeonOdds)
	{
		Play.Serve(("content/character/getCharacter.json", Chars.Replace("\"_level\":1", "\"_level\":" + level)));
		Play.StartGame();
		Host.Click("Domain");
		Host.Click("Search");
		Host.Click("Area2");
		Assert.True(Host.Click("Search/Search"));
		EngineLoop.RunSeconds(1);
		Assert.Equal(turns, Label("SearchInfo/SearchTurn"));
		Assert.Equal(monsterOdds, Label("SearchInfo/SearchChance"));
		Assert.Equal(dungeonOdds, Label("SearchInfo/SearchDangerous"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A find limit a day ahead, in the server's milliseconds (KST, since 1970).</summary>
	static double Later() { return (System.DateTime.UtcNow.AddHours(33) - new System.DateTime(1970, 1, 1)).TotalMilliseconds; }

	/// <summary>World 2 as getWorld lists it (state 4, explored), with the given extra fields.</summary>
	static (string, string) World2(string fields)
	{
		return ("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4" + fields + "}]}");
	}

	/// <summary>
	/// A finished exploration: SearchComplete on the map collects it, PopupSearchResult shows the finds and
	/// its Close opens the monster found (PopupFindMonster); Greeting raises the region's intimacy.
	/// </summary>
	[Fact]
	public void CollectResultThenGreetTheFoundMonster()
	{
		string found = "{\"_idx\":2,\"_worldId\":2,\"_state\":3,\"_intimacy\":0,\"_findMonsterId\":1301,\"_findMonsterLimitDouble\":" + Later() + "}";
		Play.Serve(("content/character/getCharacter.json", Chars), ("content/schedule/schedule.json", "{\"_result\":0,\"_totalTurn\":30}"),
			World2(",\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1"),
			("content/world/resultExploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_charId\":1301,\"_cash\":100,\"_itemList\":[{\"_designId\":1,\"_count\":10500}],"
				+ "\"_resultItemList\":[{\"_designId\":1,\"_count\":500}],\"_data\":" + found + "}"),
			("content/world/greetingExploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_presentBook\":{\"_isResult\":true,\"_rewardItem\":{\"_designId\":1,\"_count\":1}},\"_data\":" + found.Replace("\"_intimacy\":0", "\"_intimacy\":12") + "}"));
		Play.StartGame();
		Host.Click("Domain");
		Host.Click("Search");
		Host.Click("Area2");
		Assert.Equal("Finished", Label("Normal/Searching/Label"));
		Assert.True(Host.Click("SearchComplete"));
		EngineLoop.RunSeconds(2);
		Dump();
		Assert.Equal(10500, Global.Instance._GameData._gold);
		Assert.Equal("20", Label("SearchResult/SearchTurn"));
		Assert.True(Host.Click("SearchResult/Close"));
		EngineLoop.RunSeconds(1);
		Assert.Equal("Slime", Label("FindMonster/Name"));
		Assert.Equal("0/10", Label("FindMonster/Intimacy/Label"));
		Assert.True(Host.Click("FindMonster/Greeting"));
		EngineLoop.RunSeconds(2);
		Dump();
		Assert.Equal(12, Global.Instance.GetInventory().GetWorld(2)._intimacy);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.FindMonster));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A fallen monster shown on the map (Etc/Monster) offers only Flee, which clears it from the region.</summary>
	[Fact]
	public void FleeFromAFallenMonster()
	{
		Play.Serve(World2(",\"_findMonsterId\":1302,\"_findMonsterLimitDouble\":" + Later()),
			("content/world/fleeExploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3}}"));
		Play.StartGame();
		Assert.True(Host.Click("Area2/EtcPosition/Etc/Monster"));
		EngineLoop.RunSeconds(1);
		Dump();
		Assert.Equal("Fallen Wolf", Label("FindMonster/Name"));
		Assert.False(Host.Click("FindMonster/Greeting"));
		Assert.True(Host.Click("FindMonster/Flee"));
		EngineLoop.RunSeconds(2);
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findMonsterId);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.FindMonster));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Tapping a running exploration on the map opens PopupSearchInfo: turns left and the gem cost to finish
	/// (one gem per EXPLORE_COMPLETEPRICE turns, rounded up); Cancel, confirmed, frees the character.
	/// </summary>
	[Fact]
	public void InspectAndCancelARunningExploration()
	{
		Play.Serve(("content/character/getCharacter.json", Chars), ("content/schedule/schedule.json", "{\"_result\":0,\"_totalTurn\":6}"),
			World2(",\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1"),
			("content/world/cancelExploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3}}"));
		Play.StartGame();
		Assert.True(Host.Click("Area2/EtcPosition/Etc/SearchCharacter/Searching"));
		EngineLoop.RunSeconds(1);
		Dump();
		Assert.Equal("15 turns left of 20", Label("SearchInfo/SearchTurn"));
		Assert.Equal("15", Label("SearchInfo/Finish/Cost"));
		Assert.True(Host.Click("SearchInfo/Cancel"));
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("Yes"));
		EngineLoop.RunSeconds(2);
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._charIdx);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SearchInfo));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Catch by battle: PopupFindMonster Catch opens PopupBattle (Battle_Catch_Monster); the party fights, the
	/// reply's replay plays in BattleScene and a won catch adds the monster and clears it from the region.
	/// </summary>
	[Fact]
	public void CatchAFoundMonsterByBattle()
	{
		string reply = "{\"_result\":0,\"_battleType\":7,\"_win\":1,\"_player1\":1,\"_player2\":1301,\"_startFightRandomSeed\":7,\"_worldId\":2,\"_gold\":10000,\"_cash\":100,\"_charIdxList\":[11],"
			+ "\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3},\"_listMonData\":[{\"_idx\":41,\"_monsterId\":1301}],"
			+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
			+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":0,\"_designId\":1301}}]}";
		Play.Serve(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			World2(",\"_findMonsterId\":1301,\"_findMonsterLimitDouble\":" + Later()), ("content/battle/battleCatchMonster.json", reply));
		Play.StartGame();
		Assert.True(Host.Click("Area2/EtcPosition/Etc/Monster"));
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("FindMonster/Catch"));
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Assert.True(Host.Click("Battle/Occupy"));
		EngineLoop.RunSeconds(10);
		Dump();
		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Assert.NotNull(Global.Instance.GetInventory().GetMonsterData(41));
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findMonsterId);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// GlobalMenu MonsterReport lists the found monsters; GreetingAll greets those the greeting filter picks
	/// (0: none set, 1: all, else one bit per grade; the Slime is grade 1) in one greetingAll request.
	/// </summary>
	[Theory]
	[InlineData(1, 12)]
	[InlineData(2, 12)]
	[InlineData(4, 0)]
	[InlineData(0, 0)]
	public void GreetAllFoundMonsters(int filter, int intimacy)
	{
		Play.Serve(World2(",\"_findMonsterId\":1301,\"_findMonsterLimitDouble\":" + Later()),
			("content/world/greetingAll.json", "{\"_result\":0,\"_list\":[{\"_worldId\":2,\"_presentBook\":{\"_isResult\":true,\"_rewardItem\":{\"_designId\":1301,\"_count\":1}},"
				+ "\"_itemList\":[{\"_idx\":31,\"_designId\":1301,\"_count\":1}],\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3,\"_intimacy\":12}}]}"));
		Play.StartGame();
		Option.SetOption(Option.OptionType.GreetingFilter, filter);
		Assert.True(Host.Click("Background/MonsterReport"));
		EngineLoop.RunSeconds(1);
		Assert.Equal("Slime[-]", Label("MonsterReport/ScrollView/Grid/2/On/Name"));
		Assert.True(Host.Click("MonsterReport/GreetingAll"));
		EngineLoop.RunSeconds(2);
		Dump();
		Assert.Equal(intimacy, Global.Instance.GetInventory().GetWorld(2)._intimacy);
		Assert.Equal(intimacy > 0, PopupManager.Instance.GetPopup(PopupManager.PopupType.SearchReportGreeting) != null);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A monster whose skipBattle rank the player's honor reaches (monster 1101: 1) shows SkipBattle instead of Catch;
	/// quickCatchMonster catches it without a battle.
	/// </summary>
	[Fact]
	public void QuickCatchWithoutABattle()
	{
		Play.Serve(World2(",\"_findMonsterId\":1101,\"_findMonsterLimitDouble\":" + Later()),
			("content/world/quickCatchMonster.json", "{\"_result\":0,\"_cash\":100,\"_maxHonorPoint\":100,\"_listMonData\":[{\"_idx\":42,\"_monsterId\":1101}],"
				+ "\"_dataList\":[{\"_idx\":2,\"_worldId\":2,\"_state\":3}]}"));
		Play.StartGame();
		Assert.True(Host.Click("Area2/EtcPosition/Etc/Monster"));
		EngineLoop.RunSeconds(1);
		Assert.False(Host.Click("FindMonster/Catch"));
		Assert.True(Host.Click("AfterSkipButtons/SkipBattle"));
		EngineLoop.RunSeconds(3);
		Dump();
		Assert.NotNull(Global.Instance.GetInventory().GetMonsterData(42));
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findMonsterId);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// GlobalMenu SearchReport (its tutorial done) collects every finished exploration with an exploration AP (resultExploreWorld,
	/// _useExploreAP), lists the finds in PopupSearchReport and sends the character out again (exploreWorld).
	/// </summary>
	[Fact]
	public void CollectAllFinishedExplorationsAndReExplore()
	{
		Play.Serve(("content/character/getCharacter.json", Chars), ("content/schedule/schedule.json", "{\"_result\":0,\"_totalTurn\":30}"),
			World2(",\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1"), ("content/account/getTutorial.json", "{\"_result\":0,\"_tutorialData\":[34]}"),
			("content/world/resultExploreWorld.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2,\"_charIdx\":11,\"_charId\":1301,\"_cash\":100,\"_exploreAP\":9,"
				+ "\"_itemList\":[{\"_idx\":31,\"_designId\":1301,\"_count\":2}],\"_resultItemList\":[{\"_designId\":1301,\"_count\":2}],\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3}}"),
			("content/world/exploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_gold\":10000,\"_cash\":100,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3,\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":30}}"));
		Play.StartGame();
		Assert.True(Host.Click("Background/SearchReport"));
		EngineLoop.RunSeconds(3);
		Dump();
		Assert.Equal(9, Global.Instance._GameData._exploreActionPoint);
		Assert.Equal("Reports left: 9", Label("SearchReport/LimitCount"));
		Assert.Equal(2, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.StartsWith("Palace", Label("ItemScrollView/Grid/Prefab_ItemCard/On/NameLabel"));
		Assert.Equal(30, Global.Instance.GetInventory().GetWorld(2)._totalTurn);
		Assert.Equal(11, Global.Instance.GetInventory().GetWorld(2)._charIdx);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A search report that found a dungeon: MoveDungeon abandons the found dungeons the cancel filter picks
	/// (0: none set, 1: all) in one cancelOccupyDungeonAll request.
	/// </summary>
	[Theory]
	[InlineData(1, 0)]
	[InlineData(0, 1301)]
	public void AbandonTheFoundDungeonsOfAReport(int filter, int found)
	{
		string world = "{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_findDungeonId\":1301,\"_findDungeonLimitDouble\":" + Later();
		Play.Serve(("content/character/getCharacter.json", Chars), ("content/schedule/schedule.json", "{\"_result\":0,\"_totalTurn\":30}"),
			World2(",\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1"), ("content/account/getTutorial.json", "{\"_result\":0,\"_tutorialData\":[34]}"),
			("content/world/resultExploreWorld.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2,\"_charIdx\":11,\"_charId\":1301,\"_cash\":100,\"_exploreAP\":9,\"_data\":" + world + "}}"),
			("content/world/exploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_gold\":10000,\"_cash\":100,\"_data\":" + world + ",\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":30}}"),
			("content/world/cancelOccupyDungeonAll.json", "{\"_result\":0,\"_list\":[{\"_worldId\":2,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":30}}]}"));
		Play.StartGame();
		Option.SetOption(Option.OptionType.DungeonOccupyCancelFilter, filter);
		Assert.True(Host.Click("Background/SearchReport"));
		EngineLoop.RunSeconds(3);
		Assert.Equal("Dungeons 1", Label("AllRoot/Labels/DungeonLabel"));
		Assert.True(Host.Click("SearchReport/MoveDungeon"));
		EngineLoop.RunSeconds(2);
		Dump();
		Assert.Equal(found, Global.Instance.GetInventory().GetWorld(2)._findDungeonId);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// PopupSearchInfo Speed → PopupSearchSpeedUp: each hourglass saves its useFunctionValue (5) turns, the count is
	/// capped by the turns left (15 → 3) and by the stock (2); Speed sends shortenExploreWorld with that count.
	/// </summary>
	[Fact]
	public void ShortenAnExplorationWithItems()
	{
		Play.Serve(("content/character/getCharacter.json", Chars), ("content/schedule/schedule.json", "{\"_result\":0,\"_totalTurn\":6}"),
			World2(",\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1"),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":32,\"_designId\":1302,\"_count\":2}]}"),
			("content/world/shortenExploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_itemList\":[{\"_idx\":32,\"_designId\":1302,\"_count\":0}],"
				+ "\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1,\"_shortenTurn\":10}}"));
		Play.StartGame();
		Assert.True(Host.Click("Area2/EtcPosition/Etc/SearchCharacter/Searching"));
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("SearchInfo/Speed"));
		EngineLoop.RunSeconds(1);
		Dump();
		Assert.Equal("15 turns", Label("TurnLeft/Before"));
		Assert.Equal("5 turns", Label("TurnLeft/After"));
		Assert.Equal("x2", Label("SearchSpeedUp/Count/Label"));
		Assert.True(Host.Click("SearchSpeedUp/Speed"));
		EngineLoop.RunSeconds(2);
		Assert.Equal(10, Global.Instance.GetInventory().GetWorld(2)._shortenTurn);
		Assert.Equal(0, Global.Instance.GetInventory().GetItemCount(1302));
		Assert.Empty(EngineLoop.Errors);
	}
}
