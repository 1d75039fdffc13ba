using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The dimension: the entrance from the world map, the tower, the weekday and event
/// cubes and the fragment map, each entered through its card and its scene loader.
/// </summary>
public class DimensionTests
{
	/// <summary>Every tutorial group 1–60 done, so no dimension card waits on its open effect.</summary>
	static readonly string Tutorials = "{\"_result\":0,\"_tutorialData\":[" + string.Join(",", System.Linq.Enumerable.Range(1, 60)) + "]}";
	const string Entrance = "PopupRoot/Popup_DimensionEntrance_Parent/DimensionEntrance/";
	const string Tower = "DimensionTowerScene/";

	static string Ms(System.DateTime time)
	{
		return ((long)(time - new System.DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
	}

	/// <summary>Season tower data: 2 of 5 keys, floor reached, floor 1 failed 3 times.</summary>
	static (string, string)[] TowerData()
	{
		return new[]
		{
			("content/dimension/getDimension.json", "{\"_result\":0,\"_dimensionEventID\":1,\"_data\":{\"_dimensionEventId\":1,\"_floor\":1,\"_level\":1,\"_updateTimeDouble\":" + Ms(System.DateTime.UtcNow.AddHours(9)) + ",\"_APInfo\":{\"_apDesignId\":1801,\"_apCount\":2,\"_apTimeDouble\":" + Ms(System.DateTime.UtcNow.AddHours(9)) + "}}}"),
			("content/dimension/getDimensionFloorList.json", "{\"_result\":0,\"_list\":[{\"_floor\":1,\"_fail\":3}]}"),
		};
	}

	static Transform Root()
	{
		return GameObject.Find("Root").transform;
	}

	static string Label(string path)
	{
		return Root().Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>Confirms the start, plays the battle and closes its result.</summary>
	static void FightTheFloor()
	{
		Play.Click("MsgBox_Two/Yes");
		EngineLoop.RunSeconds(20);
		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Play.Click("BattleResult/Close");
		EngineLoop.RunSeconds(5);
	}

	/// <summary>Logs in with the dimension tutorials done and the test's replies, then taps the world map's Dimension.</summary>
	static void OpenEntrance(params (string, string)[] replies)
	{
		var files = new List<(string, string)>(replies) { ("content/account/getTutorial.json", Tutorials) };
		Play.Serve(files.ToArray());
		Play.StartGame();
		Play.Click("DimensionMenu/Dimension");
	}

	[Fact]
	public void EntranceListsTheTowerFragmentAndCubeCards()
	{
		OpenEntrance();
		Assert.Equal("Season Tower", Label(Entrance + "ScrollView/Grid/SeasonDimensionTower/Name"));
		Assert.Equal("Shattered Realm", Label(Entrance + "ScrollView/Grid/DimensionFragment/Name"));
		Assert.NotNull(Root().Find(Entrance + "ScrollView/Grid/Cube"));
		Assert.NotNull(Root().Find(Entrance + "ScrollView/Grid/EventCube"));
		Assert.False(Root().Find(Entrance + "ScrollView/Grid/Cube/Close").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A new player at the opening rank sees the unopened dimension; its tap completes the open
	/// tutorial, plays the open effect and shows the entrance; the map keeps the open mark while the
	/// cube (open at the same rank) waits for its own.
	/// </summary>
	[Fact]
	public void NewPlayerOpensTheDimensionThroughItsTutorial()
	{
		Play.Serve(("content/account/tutorial.json", "{\"_result\":0,\"_tutorialGroup\":32}"));
		Play.StartGame();
		Play.Click("DimensionMenu/OpenDimension");
		EngineLoop.RunSeconds(3);

		Assert.True(Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionTower_Open));
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupDimensionEntrance>(PopupManager.PopupType.DimensionEntrance));
		Assert.True(Root().Find(Entrance + "ScrollView/Grid/SeasonDimensionTower/Close").gameObject.activeSelf);
		Assert.True(Root().Find("World/WorldRoot/World/DimensionMenu/OpenDimension").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The tower opens on the floor after the one reached, with the keys held; InfoBtn lists the seasons.</summary>
	[Fact]
	public void TowerCardEntersTheTowerOnTheNextFloor()
	{
		OpenEntrance(TowerData());
		Play.Click("Grid/SeasonDimensionTower");
		EngineLoop.RunSeconds(3);

		Assert.Equal("DimensionTower", EngineLoop.ActiveScene);
		Assert.Equal(1, Global.Instance._GameData._dimensionLastFloor);
		Assert.Equal(2, Global.Instance._GameData._lastDimensionFloor);
		Assert.Equal("Season 1 floor 2", Label(Tower + "RightInfo/FloorLabel"));
		Assert.Equal("First clear reward", Label(Tower + "RightInfo/Reward/Label"));
		Assert.Equal("2 [519BFFFF]/ 5", Label(Tower + "TopInfo/Ticket/Count"));

		Play.Click("RightInfo/InfoBtn");
		const string Info = "PopupRoot/Popup_DimensionTowerSeasonInfo_Parent/DimensionTowerSeasonInfo/ScrollView/Grid/";
		Assert.Equal("Season 2", Label(Info + "2/Label"));
		Play.Click("DimensionTowerSeasonInfo/OK");
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupDimensionTowerSeasonInfo>(PopupManager.PopupType.DimensionTowerSeasonInfo));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The event tower has its own entrance card and floors; its top bar's buttons switch to the
	/// fallen-event tower (and back to the season's), each with its own effect.
	/// </summary>
	[Fact]
	public void EventTowerCardEntersItAndItsButtonsSwitchToTheFallenTower()
	{
		OpenEntrance(TowerData());
		Assert.Equal("Fallen Tower", Label(Entrance + "ScrollView/Grid/FallenEventDimensionTower/Name"));
		Play.Click("Grid/EventDimensionTower");
		EngineLoop.RunSeconds(3);
		Assert.Equal("Event Tower floor 2", Label(Tower + "RightInfo/FloorLabel"));
		Assert.True(Root().Find(Tower + "Effect/Event_effect").gameObject.activeSelf);

		Play.Click("TowerBtns/Grid/3/Off");
		EngineLoop.RunSeconds(3);
		Assert.Equal(3, Global.Instance._GameData._curDimensionEventID);
		Assert.Equal("Fallen Tower floor 2", Label(Tower + "RightInfo/FloorLabel"));
		Assert.True(Root().Find(Tower + "Effect/FallenEvent_effect").gameObject.activeSelf);
		Assert.True(Root().Find(Tower + "TopInfo/TowerBtns/Grid/1/Off").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The next floor is fought with the picked party: the server's win and first-clear reward come
	/// back to the tower, which records the floor, opens the next and shows the reward.
	/// </summary>
	[Fact]
	public void NextFloorIsFoughtAndItsFirstClearRewardShown()
	{
		var files = new List<(string, string)>(TowerData())
		{
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/battle/battleDimension.json", "{\"_result\":0,\"_battleType\":12,\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_dimensionId\":2,\"_gold\":10500,\"_leftAP\":1,"
				+ "\"_rewardList\":[{\"_designId\":2,\"_count\":40}],\"_charIdxList\":[11],"
				+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
				+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":21,\"_designId\":1302}}]}"),
		};
		OpenEntrance(files.ToArray());
		Play.Click("Grid/SeasonDimensionTower");
		EngineLoop.RunSeconds(3);
		Play.Click("RightInfo/StartBtn");
		Play.Click("ScrollView/Grid/0");
		Play.Click("DimensionTower/DimensionTowerStart");
		FightTheFloor();

		Assert.Equal("DimensionTower", EngineLoop.ActiveScene);
		Assert.Equal(10500, Global.Instance._GameData._gold);
		Assert.Equal("First clear!", Label("PopupRoot/Popup_DimensionRewardGet_Parent/DimensionRewardGet/Label"));
		Assert.Equal("40", Label("PopupRoot/Popup_DimensionRewardGet_Parent/DimensionRewardGet/ItemPosition/Prefab_ItemCard/On/StackLabel"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Auto-climb: with AutoPlay checked the start asks for a count (the keys held, 2), then the
	/// saved party of five fights floor after floor until the count is reached and the summary shows.
	/// </summary>
	[Fact]
	public void AutoClimbFightsTheChosenNumberOfTimes()
	{
		var chars = new List<string>();
		for (int i = 11; i <= 15; i++)
			chars.Add("{\"_idx\":" + i + ",\"_characterId\":1101,\"_grade\":1,\"_level\":1}");
		var files = new List<(string, string)>(TowerData())
		{
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[" + string.Join(",", chars) + "]}"),
			("content/battle/battleDimension.json", "{\"_result\":0,\"_battleType\":12,\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_dimensionId\":2,\"_gold\":10500,"
				+ "\"_rewardList\":[{\"_designId\":2,\"_count\":40}],\"_charIdxList\":[11,12,13,14,15],"
				+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
				+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":21,\"_designId\":1302}}]}"),
		};
		OpenEntrance(files.ToArray());
		Play.Click("Grid/SeasonDimensionTower");
		EngineLoop.RunSeconds(3);
		Play.Click("RightInfo/StartBtn");
		for (int i = 0; i < 5; i++)
			Play.Click("ScrollView/Grid/" + i);
		Play.Click("DimensionTower/AutoPlay");
		Play.Click("DimensionTower/DimensionTowerStart");
		Assert.Equal("2 times", Label("PopupRoot/Popup_DimensionTower_AutoCount_Parent/DimensionTower_AutoCount/Background/Count/Label"));
		Play.Click("DimensionTower_AutoCount/Yes");
		EngineLoop.RunSeconds(120);

		Assert.Equal("DimensionTower", EngineLoop.ActiveScene);
		Assert.Equal("Auto climb finished after 2 battles.", Label("PopupRoot/Popup_DimensionTower_AutoEnd_Parent/DimensionTower_AutoEnd/Label"));
		Assert.False(Global.Instance._GameData._isAutoDimensionPlay);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A reached floor shows its clear reward (rewardValue 10) beside the skip button.</summary>
	[Fact]
	public void ReachedFloorShowsItsClearReward()
	{
		OpenEntrance(TowerData());
		Play.Click("Grid/SeasonDimensionTower");
		EngineLoop.RunSeconds(3);
		Play.Click("Grid/Floor1");

		Assert.True(Root().Find(Tower + "RightInfo/SkipBtn").gameObject.activeSelf);
		Assert.True(Root().Find(Tower + "RightInfo/Reward").gameObject.activeInHierarchy);
		Assert.Equal("10", Label(Tower + "RightInfo/Reward/ItemCard/Prefab_ItemCard/On/StackLabel"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A reached floor is swept: SkipBtn asks how many times (the keys held), the server's rewards,
	/// gold and keys left are applied, and the sweep's reward popup follows the skip effect.
	/// </summary>
	[Fact]
	public void ReachedFloorIsSweptForItsRewards()
	{
		var files = new List<(string, string)>(TowerData())
		{
			("content/battle/battleDimensionSkip.json", "{\"_result\":0,\"_dimensionId\":1,\"_skipCount\":1,\"_gold\":12000,\"_leftAP\":1,\"_apTimeDouble\":" + Ms(System.DateTime.UtcNow.AddHours(9)) + ",\"_getHonorPoint\":20,\"_curHonorPoint\":20,\"_maxHonorPoint\":20,\"_rewardList\":[{\"_designId\":2,\"_count\":10}]}"),
		};
		OpenEntrance(files.ToArray());
		Play.Click("Grid/SeasonDimensionTower");
		EngineLoop.RunSeconds(3);
		Play.Click("Grid/Floor1");
		Assert.Equal("3", Label(Tower + "RightInfo/FailInfo/Count"));
		Assert.Equal("Clear reward", Label(Tower + "RightInfo/Reward/Label"));

		Play.Click("RightInfo/SkipBtn");
		Assert.Equal("2 times", Label("PopupRoot/Popup_DimensionTower_AutoCount_Parent/DimensionTower_AutoCount/Background/Count/Label"));
		Play.Click("Count/Minus");
		Play.Click("DimensionTower_AutoCount/Yes");
		EngineLoop.RunSeconds(3);

		Assert.Equal(12000, Global.Instance._GameData._gold);
		Assert.Equal(1, Global.Instance._GameData._dimensionAP);
		Assert.Equal(20, Global.Instance._GameData._honorPoint);
		Assert.Equal("1 [519BFFFF]/ 5", Label(Tower + "TopInfo/Ticket/Count"));
		Assert.Equal("x1", Label("PopupRoot/Popup_DimensionTower_SkipReward_Parent/DimensionTower_SkipReward/Count"));
		Assert.Equal("+20", Label("PopupRoot/Popup_DimensionTower_SkipReward_Parent/DimensionTower_SkipReward/Honor"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The count to climb or sweep starts at the keys held (at most 100), Plus and Minus stay
	/// within 0..that, and Yes at 0 sends nothing.
	/// </summary>
	[Theory]
	[InlineData(2, "Minus,Minus,Minus", 0)]
	[InlineData(150, "Plus", 100)]
	[InlineData(150, "Minus", 99)]
	[InlineData(3, "Minus,Plus,Plus", 3)]
	public void SweepCountStaysWithinTheKeysHeld(int keys, string clicks, int count)
	{
		Play.Serve(("content/account/getTutorial.json", Tutorials));
		Play.StartGame();
		Global.Instance._GameData._dimensionAPMax = 200;
		Global.Instance._GameData._dimensionAPUpdateTime = System.DateTime.UtcNow.AddHours(9);
		Global.Instance._GameData._dimensionAP = (short)keys;
		PopupManager.Instance.Show<PopupDimensionTowerAutoCount>(PopupManager.PopupType.DimensionTower_AutoCount).InitPopup(1, PopupDimensionTowerAutoCount.Type.Skip);
		foreach (string name in clicks.Split(','))
			Play.Click("Count/" + name);

		Assert.Equal(count + " times", Label("PopupRoot/Popup_DimensionTower_AutoCount_Parent/DimensionTower_AutoCount/Background/Count/Label"));
		Host.Click("DimensionTower_AutoCount/Yes");
		Assert.Equal(count > 0, WebConnector.Instance.GetComponent<WWWBattleDimensionSkip>() != null);
	}

	const string Cube = "DimensionCubeScene/";

	/// <summary>
	/// The weekday cube opens on Monday's cube at level 1 with the day's tries; LevelUp pages the
	/// difficulty, Right turns the next weekday's cube to the front, DropInfoBtn lists the random drops.
	/// </summary>
	[Fact]
	public void CubeSceneBrowsesLevelsAndWeekdays()
	{
		OpenEntrance(("content/dimensionCube/getDimensionCube.json", "{\"_result\":0,\"_cubeAP\":2,\"_lastUpdateTimeDouble\":" + Ms(System.DateTime.UtcNow.AddHours(9)) + "}"));
		Play.Click("Grid/Cube");
		EngineLoop.RunSeconds(3);

		Assert.Equal("DimensionCube", EngineLoop.ActiveScene);
		Assert.Equal("Level 1", Label(Cube + "RightInfo/RightTopInfo/Condition/DifficultyLabel"));
		Assert.Equal("Tries 2/3", Label(Cube + "RightInfo/RightTopInfo/Condition/CountLabel"));
		Assert.Equal("Gem", Label(Cube + "RightInfo/Reward/ItemCard/Prefab_ItemCard/On/NameLabel").Replace("[-]", ""));

		Play.Click("Condition/LevelUp");
		Assert.Equal("Level 2", Label(Cube + "RightInfo/RightTopInfo/Condition/DifficultyLabel"));
		Assert.Equal("20", Label(Cube + "RightInfo/Reward/ItemCard/Prefab_ItemCard/On/StackLabel"));

		Play.Click("LeftInfo/Right");
		EngineLoop.RunSeconds(2);
		Assert.Equal("Level 1", Label(Cube + "RightInfo/RightTopInfo/Condition/DifficultyLabel"));
		Assert.True(Root().Find(Cube + "LeftInfo/SelectInfo").gameObject.activeSelf);

		Play.Click("Reward/DropInfoBtn");
		Assert.Equal(2, Root().Find("PopupRoot/Popup_DimensionCubeDropInfo_Parent/DimensionCubeDropInfo/ScrollView/Grid").childCount);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The cube's boss is fought with a picked party (kept as the day's lineup); the rewards come
	/// back to the cube, which shows them.
	/// </summary>
	[Fact]
	public void CubeBossIsFoughtAndItsRewardsShown()
	{
		OpenEntrance(("content/dimensionCube/getDimensionCube.json", "{\"_result\":0,\"_cubeAP\":2,\"_lastUpdateTimeDouble\":" + Ms(System.DateTime.UtcNow.AddHours(9)) + "}"),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/battle/battleDimensionCube.json", "{\"_result\":0,\"_battleType\":13,\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_dayOfWeek\":1,\"_level\":1,\"_dimensionCubeAP\":1,\"_completeDimensionCubeDay\":1,"
				+ "\"_rewardList\":[{\"_designId\":2,\"_count\":10}],\"_randomRewardList\":[{\"_designId\":1803,\"_count\":2}],\"_charIdxList\":[11],"
				+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
				+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":21,\"_designId\":1301}}]}"));
		Play.Click("Grid/Cube");
		EngineLoop.RunSeconds(3);
		Play.Click("RightInfo/StartBtn");
		Play.Click("ScrollView/Grid/0");
		Play.Click("DimensionCubeBattle/Occupy");
		FightTheFloor();

		Assert.Equal("DimensionCube", EngineLoop.ActiveScene);
		Assert.Equal(2, Root().Find("PopupRoot/Popup_DimensionCubeReward_Parent/DimensionCubeReward/Reward/Grid").childCount);
		Assert.True(Root().Find("PopupRoot/Popup_DimensionCubeReward_Parent/DimensionCubeReward/WinLabel").gameObject.activeSelf);
		Assert.Equal("11", Option.GetOption(Option.OptionType.BattleLastCharList, ""));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A scene change fetches the cube data again only on a new day (UTC+9) since the last fetch
	/// (GameData.CheckGetDimentionCube); a never-fetched time counts as a new day.
	/// </summary>
	[Theory]
	[InlineData(-1, true)]
	[InlineData(0, false)]
	[InlineData(null, true)]
	public void CubeDataIsFetchedOncePerDay(int? daysAgo, bool fetched)
	{
		Play.Serve(("content/dimensionCube/getDimensionCube.json", "{\"_result\":0,\"_cubeAP\":3}"));
		Play.StartGame();
		GameData data = Global.Instance._GameData;
		System.DateTime now = System.DateTime.UtcNow.AddHours(9);
		data._dimensionCubeAP = 0;
		data._dimensionCubeCheckTime = daysAgo == null ? System.DateTime.MinValue : now.AddDays(daysAgo.Value);

		Assert.Equal(fetched, data.CheckGetDimentionCube(now));
		SceneDirector.ChangeScene("World");
		EngineLoop.RunSeconds(3);
		Assert.Equal(fetched ? 3 : 0, data._dimensionCubeAP);
	}

	/// <summary>The event cube opens on level 1; level 2 stays closed until level 1 is beaten (last level 0);
	/// the top shows the event cube's tickets held (item 702). Back on level 1, DropInfoBtn lists its random drops.</summary>
	[Fact]
	public void EventCubeLocksLevelsAboveTheNextToBeat()
	{
		OpenEntrance(("content/dimensionCube/getDimensionEventCube.json", "{\"_result\":0,\"_lastLevel\":0,\"_APInfo\":{\"_apDesignId\":1802,\"_apCount\":1}}"));
		Play.Click("Grid/EventCube");
		EngineLoop.RunSeconds(3);

		Assert.Equal("DimensionEventCube", EngineLoop.ActiveScene);
		Assert.Equal("1", Label("DimensionCubeScene/TopInfo/MoneyPosition/702/Count"));
		Assert.Equal("Normal", Label("DimensionCubeScene/RightInfo/RightTopInfo/Condition/DifficultyLabel"));
		Assert.True(Root().Find("DimensionCubeScene/RightInfo/StartBtn").gameObject.activeSelf);

		Play.Click("Condition/LevelUp");
		Assert.Equal("Hard", Label("DimensionCubeScene/RightInfo/RightTopInfo/Condition/DifficultyLabel"));
		Assert.False(Root().Find("DimensionCubeScene/RightInfo/StartBtn").gameObject.activeSelf);
		Assert.Equal("Fallen Wolf awaits once Normal is cleared", Label("DimensionCubeScene/RightInfo/CloseLabel"));

		Play.Click("Condition/LevelDown");
		Assert.Equal("Normal", Label("DimensionCubeScene/RightInfo/RightTopInfo/Condition/DifficultyLabel"));
		Play.Click("Reward/DropInfoBtn");
		Assert.Equal(2, Root().Find("PopupRoot/Popup_DimensionCubeDropInfo_Parent/DimensionCubeDropInfo/ScrollView/Grid").childCount);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The event cube's boss is fought with a picked party (kept as the event cube's lineup); the
	/// rewards come back to the event cube, which shows them.
	/// </summary>
	[Fact]
	public void EventCubeBossIsFoughtAndItsRewardsShown()
	{
		string day = ",\"_lastUpdateTimeDouble\":" + Ms(System.DateTime.UtcNow.AddHours(9));
		OpenEntrance(("content/dimensionCube/getDimensionEventCube.json", "{\"_result\":0,\"_lastLevel\":0" + day + ",\"_APInfo\":{\"_apDesignId\":1802,\"_apCount\":1}}"),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/battle/battleDimensionEventCube.json", "{\"_result\":0,\"_battleType\":13,\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_level\":1,\"_lastLevel\":1" + day + ","
				+ "\"_rewardList\":[{\"_designId\":2,\"_count\":30}],\"_randomRewardList\":[{\"_designId\":1803,\"_count\":2}],\"_charIdxList\":[11],"
				+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
				+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":21,\"_designId\":1301}}]}"));
		Play.Click("Grid/EventCube");
		EngineLoop.RunSeconds(3);
		Play.Click("RightInfo/StartBtn");
		Play.Click("ScrollView/Grid/0");
		Play.Click("DimensionCubeBattle/Occupy");
		FightTheFloor();

		Assert.Equal("DimensionEventCube", EngineLoop.ActiveScene);
		Assert.Equal(2, Root().Find("PopupRoot/Popup_DimensionCubeReward_Parent/DimensionCubeReward/Reward/Grid").childCount);
		Assert.Equal("11", Option.GetOption(Option.OptionType.BattleDemensionEventCubeCharList, ""));
		Assert.Empty(EngineLoop.Errors);
	}

	const string FragmentInfo = "PopupRoot/Popup_DimensionFragmentInfo_Parent/DimensionFragmentInfo/";

	/// <summary>Enters the fragment map (stage 1 cleared, 3 of 3 tickets) from its entrance card.</summary>
	static void OpenFragment(params (string, string)[] replies)
	{
		OpenEntrance(new List<(string, string)>(replies) { ("content/dimension/getDimensionFragment.json", "{\"_result\":0,\"_fragmentEventID\":1,\"_APInfo\":{\"_apDesignId\":1802,\"_apCount\":3},\"_stageList\":[{\"_stage\":1}]}") }.ToArray());
		Play.Click("Grid/DimensionFragment");
		EngineLoop.RunSeconds(3);
	}

	/// <summary>The fragment map's ticket counter offers the event's ticket and buys it with gems.</summary>
	[Fact]
	public void FragmentTicketIsBoughtFromTheTopBar()
	{
		OpenFragment(("content/item/buyItem.json", "{\"_result\":0,\"_shopId\":10,\"_gold\":10000,\"_cash\":80,\"_actionPoint\":30,\"_itemList\":[{\"_idx\":30,\"_designId\":1802,\"_count\":1}]}"));
		Play.Click("GlobalTop/Background/Ticket");
		Assert.Equal("Dimension Key", Play.Label("ShopConfirm/PositionCard/Prefab_ShopItem(Clone)/Name"));
		Play.Click("ShopConfirm/Buy");

		Assert.Equal(80, Global.Instance._GameData._cash);
		Assert.Equal(1, Global.Instance.GetInventory().GetItemCount(1802));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The fragment map lays out the event's stages: stage 1 is cleared, stage 2 (opened by it)
	/// shows its monster, whose tap opens the stage's info with its entry cost (the cost icons show
	/// their items; a tapped icon tells its cost). Its menu's DevelopTest,
	/// left out of a player build, opens the developer panel in an editor run.
	/// </summary>
	[Fact]
	public void FragmentMapShowsTheOpenStageAndItsInfo()
	{
		OpenFragment();
		Assert.Null(Root().Find("GlobalMenu/DevelopTest"));

		Assert.Equal("DimensionFragment", EngineLoop.ActiveScene);
		Assert.Equal("3 / 3", Label("GlobalTop/Background/Ticket/Count"));
		Assert.True(Root().Find("World/WorldRoot/World/TileParent/1/Clear").gameObject.activeSelf);
		Assert.False(Root().Find("World/WorldRoot/World/TileParent/2/Off").gameObject.activeSelf);

		Play.Click("TileParent/2/MonsterObj/Monster");
		Assert.Equal("Shattered Realm", Label(FragmentInfo + "FloorLabel"));
		Assert.Equal("100", Play.Label("IconGrid/Prefab_DimensionProhibitionIcon/CostItem/Prefab_ItemCard/On/StackLabel"));
		Assert.True(Root().Find(FragmentInfo + "StartBtn").gameObject.activeSelf);
		Play.Click("IconGrid/Prefab_DimensionProhibitionIcon");
		Assert.Equal("Costs Item 1 x100 to enter", Play.Label("DimensionProhibitionToolTip/Condition"));
		Assert.Empty(EngineLoop.Errors);

		Application.platform = RuntimePlatform.WindowsEditor;
		try
		{
			OpenFragment();
			Play.Click("GlobalMenu/DevelopTest");
			Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupDevelopTest>(PopupManager.PopupType.DevelopTest));
		}
		finally { Application.platform = RuntimePlatform.LinuxPlayer; }
	}

	/// <summary>
	/// Stage 2 is fought: its entry cost is confirmed, the party fights, and the map comes back with
	/// the stage's reward shown.
	/// </summary>
	[Fact]
	public void FragmentStageIsFoughtAfterPayingItsCost()
	{
		var files = new List<(string, string)>
		{
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/battle/battleDimensionFragment.json", "{\"_result\":0,\"_battleType\":19,\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_fragmentEventID\":1,\"_stage\":2,\"_gold\":10300,"
				+ "\"_rewardList\":[{\"_designId\":2,\"_count\":30}],\"_charIdxList\":[11],"
				+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
				+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":21,\"_designId\":1302}}]}"),
		};
		OpenFragment(files.ToArray());
		Hold((1803, 5), (1201, 100));
		Play.Click("TileParent/2/MonsterObj/Monster");
		Play.Click("DimensionFragmentInfo/StartBtn");
		Play.Click("ScrollView/Grid/0");
		Play.Click("DimensionTower/DimensionTowerStart");
		Play.Click("DimensionFragmentCost/Ok");
		FightTheFloor();

		Assert.Equal("DimensionFragment", EngineLoop.ActiveScene);
		Assert.Equal(10300, Global.Instance._GameData._gold);
		Assert.Equal("30", Label("PopupRoot/Popup_DimensionRewardGet_Parent/DimensionRewardGet/ItemPosition/Prefab_ItemCard/On/StackLabel"));
		Assert.Empty(EngineLoop.Errors);
	}

	static void Hold(params (int id, int count)[] items)
	{
		var list = new List<Item>();
		foreach ((int id, int count) in items)
			list.Add(new Item { _idx = 900 + id, _designId = id, _count = count });
		Global.Instance.GetInventory().changeItemListData(list);
	}

	/// <summary>
	/// Buffs picked on the stage info are bought together: the price is the sum of the picked
	/// buffs' costs (10 and 15 shards), and Ok refuses while fewer shards are held.
	/// </summary>
	[Theory]
	[InlineData("0", "10")]
	[InlineData("1", "15")]
	[InlineData("0,1", "25")]
	public void BuffPriceIsTheSumOfThePickedBuffs(string picked, string price)
	{
		OpenFragment();
		Hold((1803, 9));
		Play.Click("TileParent/2/MonsterObj/Monster");
		foreach (string buff in picked.Split(','))
			Play.Click("PurchaseBuff/" + buff);
		Play.Click("DimensionFragmentInfo/StartBtn");

		Assert.Equal(price, Label("PopupRoot/Popup_DimensionFragmentBuffBuy_Parent/DimensionFragmentBuffBuy/Price/Label"));
		Play.Click("DimensionFragmentBuffBuy/Ok");
		Assert.Contains("Msg: Not enough resources.", Host.Show());
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupDimensionFragmentBuffBuy>(PopupManager.PopupType.DimensionFragmentBuffBuy));
	}

	/// <summary>The stage's entry cost (5 shards and 100 of item 1201) passes only when every item is held in full.</summary>
	[Theory]
	[InlineData(5, 100, true)]
	[InlineData(5, 99, false)]
	[InlineData(4, 100, false)]
	public void EntryCostNeedsEveryItemInFull(int shards, int items, bool pays)
	{
		OpenFragment();
		Hold((1803, shards), (1201, items));
		DesignFragment stage = TableManager.Instance.GetFragment(1, 2);
		var cost = new Dictionary<int, int>();
		List<int> values = stage._startCondition[DesignDimensionEvent.StartConditionType.CostItem];
		for (int i = 0; i < values.Count; i += 2)
			cost.Add(values[i], values[i + 1]);
		PopupManager.Instance.Show<PopupDimensionFragmentCost>(PopupManager.PopupType.DimensionFragmentCost).InitPopup(cost);
		Assert.Equal(2, Root().Find("PopupRoot/Popup_DimensionFragmentCost_Parent/DimensionFragmentCost/ItemPosition").childCount);

		Play.Click("DimensionFragmentCost/Ok");
		Assert.Equal(!pays, Host.Show().Contains("Msg: Not enough resources."));
		Assert.Equal(!pays, PopupManager.Instance.GetPopupScript<PopupDimensionFragmentCost>(PopupManager.PopupType.DimensionFragmentCost) != null);
		Assert.Empty(EngineLoop.Errors);
	}
}
