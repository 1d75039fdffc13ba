using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Exploration of world regions and found monsters.
/// </summary>
public class SearchTests
{
	internal const string Chars = "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1301,\"_grade\":1,\"_level\":1}]}";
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
		Play.Click("Search/Search");
		Assert.Equal("20", Label("SearchInfo/SearchTurn"));
		Play.Click("Searching", 2);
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
		Play.Click("Search/Search");
		Assert.Equal(turns, Label("SearchInfo/SearchTurn"));
		Assert.Equal(monsterOdds, Label("SearchInfo/SearchChance"));
		Assert.Equal(dungeonOdds, Label("SearchInfo/SearchDangerous"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A find limit a day ahead, in the server's milliseconds (KST, since 1970).</summary>
	static double Later() { return (System.DateTime.UtcNow.AddHours(33) - new System.DateTime(1970, 1, 1)).TotalMilliseconds; }

	/// <summary>World 2 as getWorld lists it (state 4, explored), with the given extra fields.</summary>
	internal static (string, string) World2(string fields)
	{
		return ("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4" + fields + "}]}");
	}

	/// <summary>The search map with region 2 picked, its exploration by character 11 finished (a turn ago, 30 turns gone by); resultExploreWorld answers with RESULT, the given files the rest.</summary>
	static void OpenFinished(string result, params (string, string)[] files)
	{
		Play.Serve(new[] { ("content/character/getCharacter.json", Chars), ("content/schedule/schedule.json", "{\"_result\":0,\"_totalTurn\":30}"),
			World2(",\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1"), ("content/world/resultExploreWorld.json", result) }.Concat(files).ToArray());
		Play.StartGame();
		Host.Click("Domain");
		Host.Click("Search");
		Host.Click("Area2");
	}

	/// <summary>
	/// A finished exploration: SearchComplete on the map collects it, PopupSearchResult shows the finds and
	/// its Close opens the monster found (PopupFindMonster); Greeting raises the region's intimacy.
	/// </summary>
	[Fact]
	public void CollectResultThenGreetTheFoundMonster()
	{
		string found = "{\"_idx\":2,\"_worldId\":2,\"_state\":3,\"_intimacy\":0,\"_findMonsterId\":1301,\"_findMonsterLimitDouble\":" + Later() + "}";
		OpenFinished("{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_charId\":1301,\"_cash\":100,\"_itemList\":[{\"_designId\":1,\"_count\":10500}],"
				+ "\"_resultItemList\":[{\"_designId\":1,\"_count\":500}],\"_data\":" + found + "}",
			("content/world/greetingExploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_presentBook\":{\"_isResult\":true,\"_rewardItem\":{\"_designId\":1,\"_count\":1}},\"_data\":" + found.Replace("\"_intimacy\":0", "\"_intimacy\":12") + "}"));
		Assert.Equal("Finished", Label("Normal/Searching/Label"));
		Play.Click("SearchComplete", 2);
		Assert.Equal(10500, Global.Instance._GameData._gold);
		Assert.Equal("20", Label("SearchResult/SearchTurn"));
		Play.Click("SearchResult/Close");
		Assert.Equal("Slime", Label("FindMonster/Name"));
		Assert.Equal("0/10", Label("FindMonster/Intimacy/Label"));
		Play.Click("FindMonster/Greeting", 2);
		Assert.Equal(12, Global.Instance.GetInventory().GetWorld(2)._intimacy);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.FindMonster));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The result's Retry sends the same character out to the same region again (exploreWorld) and closes the result.</summary>
	[Fact]
	public void RetryExploresTheRegionAgain()
	{
		OpenFinished("{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_charId\":1301,\"_cash\":100,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3}}",
			("content/world/exploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_charId\":1301,\"_gold\":9900,\"_cash\":100,\"_data\":" + Exploring + "}"));
		Play.Click("SearchComplete", 2);
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._charIdx);
		Play.Click("SearchResult/Retry", 2);
		Assert.Equal(11, Global.Instance.GetInventory().GetWorld(2)._charIdx);
		Assert.Equal(9900, Global.Instance._GameData._gold);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SearchResult));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A finished exploration that found a special dungeon (type 3): the result's Close opens PopupDungeonOccupy with
	/// its visitors and plays the special notice, or the fallen one (with the Fallen mark) for a fallen-event dungeon.
	/// </summary>
	[Theory]
	[InlineData(1501, "Moonlit Shrine", false)]
	[InlineData(1502, "Fallen Shrine", true)]
	public void CollectASpecialDungeonFind(int dungeonId, string name, bool fallen)
	{
		OpenFinished("{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_charId\":1301,\"_cash\":100,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3,\"_findDungeonId\":" + dungeonId + ",\"_findDungeonLimitDouble\":" + Later() + "}}");
		Play.Click("SearchComplete", 2);
		Play.Click("SearchResult/Close", 2);
		Assert.Equal(name, Label("DungeonOccupy/Name"));
		Assert.Equal("6", Label("DungeonOccupy/VisitorInfo/Grid/1/Count/Label"));
		Assert.Equal(fallen, PopupManager.Instance.GetPopup(PopupManager.PopupType.DungeonOccupy).transform.Find("Fallen").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A fallen monster shown on the map (Etc/Monster) offers only Flee, which clears it from the region.</summary>
	[Fact]
	public void FleeFromAFallenMonster()
	{
		Play.Serve(World2(",\"_findMonsterId\":1302,\"_findMonsterLimitDouble\":" + Later()),
			("content/world/fleeExploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3}}"));
		Play.StartGame();
		Play.Click("Area2/EtcPosition/Etc/Monster");
		Assert.Equal("Fallen Wolf", Label("FindMonster/Name"));
		Assert.False(Host.Click("FindMonster/Greeting"));
		Play.Click("FindMonster/Flee", 2);
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findMonsterId);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.FindMonster));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// PopupSearch DropInfoBtn → PopupSearchDropInfo: the region's details and, per tab, what its explore type
	/// (randomExploreType's 5th digit) drops, marking finds that need more intimacy or explorations; Search
	/// goes on to PopupSearchCharacter.
	/// </summary>
	[Fact]
	public void RegionDropInfoListsItsFindsByTab()
	{
		Play.Serve(("content/character/getCharacter.json", Chars));
		Play.StartGame();
		Host.Click("Domain");
		Host.Click("Search");
		Host.Click("Area2");
		Play.Click("Search/DropInfoBtn");
		Assert.Equal("World 2", Label("SearchDropInfo/AreaInfo/Normal/Name/Label"));
		Assert.Equal("★", Label("SearchDropInfo/AreaInfo/Normal/Info/Mobility"));
		Assert.Equal("Intimacy 2", Label("ItemList/ScrollView/Grid/Prefab_ItemCard/On/DropIntimacy/Label"));
		Assert.True(Host.Click("SearchDropInfo/Tab/Dungeon/Off"));
		Assert.Equal("Fire Palace", Label("DungeonList/ScrollView/Grid/Prefab_DungeonCard/Name"));
		Assert.Equal("Found after 1 explorations", Label("DungeonList/ScrollView/Grid/Prefab_DungeonCard/DropIntimacy/Label"));
		Assert.True(Host.Click("SearchDropInfo/Tab/Monster/Off"));
		Assert.Equal("Slime[-]", Label("MonsterList/ScrollView/Grid/Prefab_MonsterCard/On/Name"));
		Assert.True(Host.Click("SearchDropInfo/Tab/Fortress/Off"));
		Assert.Equal("Stone Fortress", Label("FortressList/ScrollView/Grid/Prefab_FortressCard/Name"));
		Play.Click("SearchDropInfo/Search");
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SearchDropInfo));
		Assert.Equal("20", Label("SearchInfo/SearchTurn"));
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
		Play.Click("Area2/EtcPosition/Etc/SearchCharacter/Searching");
		Assert.Equal("15 turns left of 20", Label("SearchInfo/SearchTurn"));
		Assert.Equal("15", Label("SearchInfo/Finish/Cost"));
		Play.Click("SearchInfo/Cancel");
		Play.Click("Yes", 2);
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._charIdx);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SearchInfo));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// PopupSearchInfo Finish asks the gem cost (15 for 15 turns left) in PopupBuySell; Ok collects the exploration
	/// at once (resultExploreWorld with _useCash) only when the gems cover it, else offers the gem shop.
	/// </summary>
	[Theory]
	[InlineData(100, 85, 0)]
	[InlineData(10, 10, 11)]
	public void FinishAnExplorationWithGems(int cash, int cashAfter, long charIdx)
	{
		Play.Serve(("content/character/getCharacter.json", Chars), ("content/schedule/schedule.json", "{\"_result\":0,\"_totalTurn\":6}"),
			World2(",\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1"),
			("content/world/resultExploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_charId\":1301,\"_cash\":85,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4}}"));
		Play.StartGame();
		Global.Instance._GameData._cash = cash;
		Global.Instance._GameData._eventCash = 0;
		Assert.True(Host.Click("Area2/EtcPosition/Etc/SearchCharacter/Searching"));
		Assert.True(Host.Click("SearchInfo/Finish"));
		Assert.Equal("15", Label("BuySell/Price/Label2"));
		Play.Click("BuySell/Ok", 2);
		Assert.Equal(charIdx, Global.Instance.GetInventory().GetWorld(2)._charIdx);
		Assert.Equal(cashAfter, Global.Instance._GameData._cash);
		Assert.Equal(charIdx != 0, Host.Click("No"));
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
		Play.Click("Area2/EtcPosition/Etc/Monster");
		Play.Click("FindMonster/Catch");
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("Battle/Occupy", 10);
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
		Play.Click("Background/MonsterReport");
		Assert.Equal("Slime[-]", Label("MonsterReport/ScrollView/Grid/2/On/Name"));
		Play.Click("MonsterReport/GreetingAll", 2);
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
		Play.Click("Area2/EtcPosition/Etc/Monster");
		Assert.False(Host.Click("FindMonster/Catch"));
		Play.Click("AfterSkipButtons/SkipBattle", 3);
		Assert.NotNull(Global.Instance.GetInventory().GetMonsterData(42));
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findMonsterId);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// GlobalMenu SearchReport (its tutorial done) collects every finished exploration with an exploration AP (resultExploreWorld,
	/// _useExploreAP), lists the finds in PopupSearchReport and sends the character out again (exploreWorld); then the ended
	/// camp's report (reportCamp2), whose AP left (8) is applied and whose finds the camp tab lists.
	/// </summary>
	[Fact]
	public void CollectAllFinishedExplorationsAndReExplore()
	{
		const string Camp = "{\"_campIdx\":5,\"_campId\":1,\"_worldId\":2,\"_level\":1,\"_itemCount\":2,\"_endTimeDouble\":1000}";
		Play.Serve(("content/character/getCharacter.json", Chars), ("content/schedule/schedule.json", "{\"_result\":0,\"_totalTurn\":30}"),
			World2(",\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1,\"_campId\":5"), ("content/account/getTutorial.json", "{\"_result\":0,\"_tutorialData\":[34]}"),
			("content/camp/getInfoCamp.json", "{\"_result\":0,\"_camp\":" + Camp + "}"),
			("content/camp/reportCamp2.json", "{\"_result\":0,\"_camp\":" + Camp + ",\"_resultCount\":2,\"_exploreAP\":8,\"_resultItemList\":[{\"_designId\":1301,\"_count\":2}],\"_itemList\":[{\"_idx\":31,\"_designId\":1301,\"_count\":4}],\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3,\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":30,\"_campId\":5}}"),
			("content/world/resultExploreWorld.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2,\"_charIdx\":11,\"_charId\":1301,\"_cash\":100,\"_exploreAP\":9,"
				+ "\"_itemList\":[{\"_idx\":31,\"_designId\":1301,\"_count\":2}],\"_resultItemList\":[{\"_designId\":1301,\"_count\":2}],\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3}}"),
			("content/world/exploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_gold\":10000,\"_cash\":100,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3,\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":30}}"));
		Play.StartGame();
		Play.Click("Background/SearchReport", 3);
		Assert.Equal(8, Global.Instance._GameData._exploreActionPoint);
		Assert.Equal("Reports left: 8", Label("SearchReport/LimitCount"));
		Assert.Equal(4, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.StartsWith("Palace", Label("ItemScrollView/Grid/Prefab_ItemCard/On/NameLabel"));
		Assert.Equal(30, Global.Instance.GetInventory().GetWorld(2)._totalTurn);
		Assert.Equal(11, Global.Instance.GetInventory().GetWorld(2)._charIdx);
		Play.Click("CampDetailBtn/Off");
		Assert.Equal("World 2 - WorldCamp 1x2", Label("CampRoot/ScrollView/Grid/World 2 Report/LocationLabel"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A search report that found a dungeon: MoveDungeon abandons the found dungeons the cancel filter picks
	/// (0: none set, 1: all, the bit of its grade 3) in one cancelOccupyDungeonAll request.
	/// </summary>
	[Theory]
	[InlineData(1, 0)]
	[InlineData(0, 1301)]
	[InlineData(1 << 3, 0)]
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
		Play.Click("Background/SearchReport", 3);
		Assert.Equal("Dungeons 1", Label("AllRoot/Labels/DungeonLabel"));
		Play.Click("SearchReport/MoveDungeon", 2);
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
		Play.Click("Area2/EtcPosition/Etc/SearchCharacter/Searching");
		Play.Click("SearchInfo/Speed");
		Assert.Equal("15 turns", Label("TurnLeft/Before"));
		Assert.Equal("5 turns", Label("TurnLeft/After"));
		Assert.Equal("x2", Label("SearchSpeedUp/Count/Label"));
		Play.Click("SearchSpeedUp/Speed", 2);
		Assert.Equal(10, Global.Instance.GetInventory().GetWorld(2)._shortenTurn);
		Assert.Equal(0, Global.Instance.GetInventory().GetItemCount(1302));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>World 2 holding the world boss 1390 (boss 5) at 600 of its 1000 hp.</summary>
	static string Boss(int hp) { return "\"_findMonsterId\":1390,\"_findBossMonsterIdx\":5,\"_findMonsterHp\":" + hp + ",\"_findMonsterLimitDouble\":" + Later(); }

	/// <summary>
	/// An exploration that found a world boss: PopupSearchResult's Close plays PopupBossEncounter, which opens
	/// PopupFindMonster in its boss form (hp left, Fight and GiveUp only); Fight, once the battle fee (needFightItem
	/// gold × bossMonsterFightMoney) is paid, starts the Battle_Catch_Monster battle and the reply keeps the boss's hp.
	/// </summary>
	[Fact]
	public void MeetAndFightAWorldBoss()
	{
		string reply = "{\"_result\":0,\"_battleType\":7,\"_win\":1,\"_player1\":1,\"_player2\":1390,\"_startFightRandomSeed\":7,\"_worldId\":2,\"_gold\":10000,\"_cash\":100,\"_charIdxList\":[12],"
			+ "\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4," + Boss(200) + "},"
			+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":12,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
			+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":600,\"_maxHp\":1000,\"_monsterData\":{\"_idx\":0,\"_designId\":1390}}]}";
		Play.Serve(("content/character/getCharacter.json", Chars.Replace("}]", "},{\"_idx\":12,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]")),
			("content/schedule/schedule.json", "{\"_result\":0,\"_totalTurn\":30}"), World2(",\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1"),
			("content/world/resultExploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_charId\":1301,\"_cash\":100,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4," + Boss(600) + "}}"),
			("content/battle/battleCatchMonster.json", reply));
		Play.StartGame();
		Host.Click("Domain");
		Host.Click("Search");
		Host.Click("Area2");
		Play.Click("SearchComplete", 2);
		Assert.True(Host.Click("SearchResult/Close"));
		Assert.Equal("Flame Tyrant blocks the way!", Label("BossEncounter/NameLabel"));
		EngineLoop.RunSeconds(1);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.BossEncounter));
		Assert.Equal("600 / 1,000", Label("FindMonster/Boss/Hp/Label"));
		Assert.False(Host.Click("FindMonster/Catch"));
		Play.Click("FindMonster/Boss/Fight");
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("Battle/Occupy");
		Assert.Equal("4", Label("BuySell/Price/Label2"));
		Play.Click("BuySell/Ok", 10);
		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Assert.Equal(200, Global.Instance.GetInventory().GetWorld(2)._findMonsterHp);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// GiveUp asks the calm-down fee (needFightItem gold 4 × BOSS_CALMDOWNVALUE 1); confirmed, CalmdownWorldBoss is
	/// sent only when the gold covers it, and the reply frees the region and sets the gold.
	/// </summary>
	[Theory]
	[InlineData(10000, 0, 9996)]
	[InlineData(3, 1390, 3)]
	public void CalmDownAWorldBossForGold(long gold, int monster, long goldAfter)
	{
		Play.Serve(World2("," + Boss(600)),
			("content/world/CalmdownWorldBoss.json", "{\"_result\":0,\"_gold\":9996,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4}}"));
		Play.StartGame();
		Global.Instance._GameData._gold = gold;
		Play.Click("Area2/EtcPosition/Etc/Monster");
		Play.Click("FindMonster/Boss/GiveUp");
		Assert.Equal("Pay to calm the boss down?", Label("BuySell/Label"));
		Assert.Equal("4", Label("BuySell/Price/Label2"));
		Play.Click("BuySell/Ok", 2);
		Assert.Equal(monster, Global.Instance.GetInventory().GetWorld(2)._findMonsterId);
		Assert.Equal(goldAfter, Global.Instance._GameData._gold);
		Assert.Equal(monster != 0, PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.FindMonster));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// PopupMonsterReport Option → PopupSearchReportOption: the greeting grade buttons edit a local mask (Button1 all
	/// on or off, Button2.. one grade each, all grades on turn the all bit back on), kept only on OK; Close drops the edit.
	/// </summary>
	[Theory]
	[InlineData("Button1", "OK", 255)]
	[InlineData("Button1,Button1", "OK", 0)]
	[InlineData("Button1,Button2", "OK", 252)]
	[InlineData("Button2,Button4,Button5,Button6,Button7,Button8", "OK", 255)]
	[InlineData("Button2", "Close", 4)]
	public void ReportFiltersAreEditedAndKeptOnOk(string clicks, string close, int filter)
	{
		Play.Serve(World2(",\"_findMonsterId\":1301,\"_findMonsterLimitDouble\":" + Later()));
		Play.StartGame();
		Option.SetOption(Option.OptionType.GreetingFilter, 4);
		Play.Click("Background/MonsterReport");
		Play.Click("MonsterReport/Option");
		foreach (string button in clicks.Split(','))
		{
			Play.Click("GreetingOption/Filter1/" + button, 0.5f);
		}
		Play.Click("SearchReportOption/" + close);
		Assert.Equal(filter, Option.GetOption(Option.OptionType.GreetingFilter));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SearchReportOption));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The monster events getMonsterEvent lists at login go with the greeting of the region's found monster; an event
	/// whose monster (monsterEventGroup) is no longer the find is dropped.
	/// </summary>
	[Theory]
	[InlineData(2, 61)]
	[InlineData(1, 0)]
	public void MonsterEventsLoadedAtLoginGoWithTheGreeting(int eventId, long sentIdx)
	{
		Play.Serve(World2(",\"_findMonsterId\":1301,\"_findMonsterLimitDouble\":" + Later()),
			("content/world/getMonsterEvent.json", "{\"_result\":0,\"_monsterEventList\":[{\"_idx\":61,\"_worldId\":2,\"_eventId\":" + eventId + "}]}"));
		Play.StartGame();
		Play.Click("Area2/EtcPosition/Etc/Monster");
		Assert.True(Host.Click("FindMonster/Greeting"));
		Assert.Equal(sentIdx, WebConnector.Instance.GetComponent<WWWGreetingExploreWorld>()._inputParam._monsterEventIdx);
		Assert.Equal(sentIdx != 0, Global.Instance._GameData._monsterEventList.ContainsKey(2));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// GlobalMenu FastSearch opens PopupFastSearch over the map with a card for each idle explorer (a Profession job,
	/// neither deployed nor exploring) and the exploring count; Close brings the menu back (the drag: FastSearchTests).
	/// </summary>
	[Fact]
	public void FastSearchListsIdleExplorers()
	{
		Play.Serve(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1301,\"_grade\":1,\"_level\":1},"
				+ "{\"_idx\":12,\"_characterId\":1101,\"_grade\":1,\"_level\":1},{\"_idx\":13,\"_characterId\":1301,\"_grade\":1,\"_level\":1}]}"),
			World2(",\"_charIdx\":13,\"_charId\":1301,\"_totalTurn\":1"));
		Play.StartGame();
		Play.Click("Background/FastSearch");
		Transform grid = PopupManager.Instance.GetPopup(PopupManager.PopupType.FastSearch).transform.Find("Info/ScrollView/Grid");
		Assert.NotNull(grid.Find("Slot1/Card_11"));
		Assert.Null(grid.Find("Slot2/Card_12") ?? grid.Find("Slot2/Card_13"));
		Assert.Equal("Exploring 1/1 (full)", Label("FastSearch/Info/SearchCountLabel"));
		Play.Click("FastSearch/Close");
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.FastSearch));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// PopupMonsterReport Skip quick-catches the found monsters the catch filter picks (1: all within the honor rank)
	/// in one quickCatchMonster request; PopupSearchReportSkipResult lists the catches and the honor gained (none here:
	/// SetExpGaugeEffect does not end for a gain under the shipped honor rows), and Sell,
	/// confirmed, sells the caught monsters (sellMonster).
	/// </summary>
	[Fact]
	public void QuickCatchAllFromTheReportAndSellTheCatch()
	{
		Play.Serve(World2(",\"_findMonsterId\":1101,\"_findMonsterLimitDouble\":" + Later()),
			("content/world/quickCatchMonster.json", "{\"_result\":0,\"_cash\":100,\"_listMonData\":[{\"_idx\":42,\"_monsterId\":1101}],"
				+ "\"_catchMonsterDataList\":[{\"_worldId\":2,\"_monsterId\":1101}],\"_dataList\":[{\"_idx\":2,\"_worldId\":2,\"_state\":3}]}"),
			("content/monster/sellMonster.json", "{\"_result\":0,\"_listData\":[42]}"));
		Play.StartGame();
		Option.SetOption(Option.OptionType.CatchMonsterFilter, 1);
		Play.Click("Background/MonsterReport");
		Play.Click("MonsterReport/Skip", 2);
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findMonsterId);
		Assert.Equal("1 monsters caught", Label("SearchReportSkipResult/Monster/CountLabel"));
		Assert.Equal("+0", Label("SearchReportSkipResult/Exp/ExpScore"));
		Assert.True(Host.Click("SearchReportSkipResult/Sell"));
		Play.Click("BuySell/Ok", 2);
		Assert.Null(Global.Instance.GetInventory().GetMonsterData(42));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SearchReportSkipResult));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A locked region that an explored one opens (world 3 opens 4) shows its gate monsters on the search map;
	/// SelectCharacter starts the Battle_Open_Region battle and the won battle's reply opens the region.
	/// </summary>
	[Fact]
	public void UnlockARegionByItsGateBattle()
	{
		ServeGateBattle();
		Assert.Equal("Slime[-]", Label("Monster/Grid/Monster1/CardObj/On/Name"));
		Play.Click("Search/SelectCharacter");
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("Battle/Occupy", 10);
		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Assert.Equal(4, Global.Instance.GetInventory().GetWorld(4)._state);
		Assert.Equal(10500, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The search map with the gate region 4 picked (world 3 explored opens it); its won battle's reply, with the given fields.</summary>
	static void ServeGateBattle(string extra = "")
	{
		string reply = "{\"_result\":0,\"_battleType\":9,\"_win\":1,\"_player1\":1,\"_player2\":1301,\"_startFightRandomSeed\":7,\"_worldId\":4,\"_gold\":10500,\"_cash\":100,\"_charIdxList\":[11]" + extra + ","
			+ "\"_data\":{\"_idx\":4,\"_worldId\":4,\"_state\":4},"
			+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
			+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":0,\"_designId\":1301}}]}";
		Play.Serve(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":3,\"_worldId\":3,\"_state\":4}]}"),
			("content/battle/battleOpenRegion.json", reply));
		Play.StartGame();
		Host.Click("Domain");
		Host.Click("Search");
		Assert.True(Host.Click("Area4"));
	}

	/// <summary>Name on the tooltip that a press on the buff card of the given DungeonBuff panel shows.</summary>
	internal static string BuffName(string panel)
	{
		Assert.True(Host.Press(panel + "/DungeonBuff/SkillCardPosition/Grid/Prefab_SkillCard"), panel);
		EngineLoop.RunSeconds(0.5f);
		string name = Label("Prefab_SkillToolTip/Info/Name");
		Host.Release();
		return name;
	}

	/// <summary>
	/// The gate region's buff (world 4: skill 3) shows on the enemy side of the gate battle's preparation, and on
	/// the battle's when the reply names it.
	/// </summary>
	[Fact]
	public void GateBattleShowsTheRegionsBuff()
	{
		ServeGateBattle(",\"_player2AdditionSkillList\":[3]");
		Play.Click("Search/SelectCharacter");
		Assert.Equal("LV.1 Region Guard Buff", BuffName("Battle/Monster"));
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("Battle/Occupy", 3);
		Assert.Equal("LV.1 Region Guard Buff", BuffName("BattleTopInfo/Player2"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The found monster's capture buff (monster 1301: skill 5) shows on the enemy side of the catch battle's preparation.</summary>
	[Fact]
	public void CatchBattleShowsTheMonstersBuff()
	{
		Play.Serve(("content/character/getCharacter.json", Chars), World2(",\"_findMonsterId\":1301,\"_findMonsterLimitDouble\":" + Later()));
		Play.StartGame();
		Play.Click("Area2/EtcPosition/Etc/Monster");
		Play.Click("FindMonster/Catch");
		Assert.Equal("LV.1 Capture Battle Buff", BuffName("Battle/Monster"));
		Assert.Empty(EngineLoop.Errors);
	}
}
