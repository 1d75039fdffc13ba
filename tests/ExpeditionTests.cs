using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Expedition rules.
/// </summary>
public class ExpeditionTests
{
	/// <summary>The honor rank's price (1) goes through an established Expedition_Cost union (+999), then a running event discount (25%, truncated: none off 1).</summary>
	[Theory]
	[InlineData(false, false, "1")]
	[InlineData(true, false, "1,000")]
	[InlineData(false, true, "1")]
	[InlineData(true, true, "750")]
	public void ExpeditionPrice(bool union, bool discount, string cost)
	{
		Play.Serve(
			("content/union/getUnion.json", "{\"_result\":0,\"_listData\":[{\"_unionId\":2,\"_isEstablished\":" + (union ? "true" : "false") + ",\"_level\":1}]}"),
			("content/Event/GetEventBuff.json", "{\"_result\":0,\"_buffGroupList\":[{\"_startTimeDouble\":0,\"_endTimeDouble\":4102444800000,\"_clientBuffList\":[{\"_type\":50,\"_valueList\":[" + (discount ? 2500 : 0) + "]}]}]}"));
		Play.StartGame();
		WebConnector.Instance.Add<WWWGetUnion>().Req();
		EngineLoop.RunSeconds(1);
		Play.Click("Background/Expedition");
		Assert.Equal(cost, Label("Expedition/Search/Cost"));
	}

	/// <summary>Search checks the gold against the price it shows and asks for (750 with the union and the discount), so 800 gold is enough.</summary>
	[Fact]
	public void SearchTakesTheDiscountedPrice()
	{
		Play.Serve(
			("content/union/getUnion.json", "{\"_result\":0,\"_listData\":[{\"_unionId\":2,\"_isEstablished\":true,\"_level\":1}]}"),
			("content/Event/GetEventBuff.json", "{\"_result\":0,\"_buffGroupList\":[{\"_startTimeDouble\":0,\"_endTimeDouble\":4102444800000,\"_clientBuffList\":[{\"_type\":50,\"_valueList\":[2500]}]}]}"));
		Play.StartGame();
		WebConnector.Instance.Add<WWWGetUnion>().Req();
		EngineLoop.RunSeconds(1);
		Global.Instance._GameData._gold = 800;
		Play.Click("Background/Expedition");
		Assert.True(Host.Click("Expedition/Search"));
		Assert.Equal(750, WebConnector.Instance.GetComponent<WWWExpeditionMatching>()?._inputParam._reqGold);
	}

	/// <summary>ExpeditionChange switches the menu to quick expeditions; its Setting opens PopupExpeditionQuickSetting (its tutorial seen) on the stored targets (ExpeditionQuickSettingGet: 1301, 1302, none); Cancel empties slot 2 and Upgrade saves (ExpeditionQuickSettingChange), the reply's list replacing GameData's.</summary>
	[Fact]
	public void QuickExpeditionSettings()
	{
		Play.Serve(("content/account/getTutorial.json", "{\"_result\":0,\"_tutorialData\":[43]}"),
			("content/Expedition/ExpeditionQuickSettingGet.json", "{\"_result\":0,\"_dungeonId\":[1301,1302]}"),
			("content/Expedition/ExpeditionQuickSettingChange.json", "{\"_result\":0,\"_dungeonId\":[1301,0,0]}"));
		Play.StartGame();
		Play.Click("Background/ExpeditionChange", 5);
		Assert.True(Global.Instance._GameData._isQuickExpedition);
		Play.Click("Background/QuickExpedition/Setting");
		string name = Label("DungeonCard/1/Dungeon_1/Name");
		Assert.False(string.IsNullOrEmpty(name));
		Assert.NotNull(Label("DungeonCard/2/Dungeon_2/Name"));
		Assert.NotNull(Label("DungeonCard/3/StaticLabel"));
		Assert.True(Host.Click("DungeonCard/2/Cancel"));
		Assert.Null(Label("DungeonCard/2/Dungeon_2/Name"));
		Assert.NotNull(Label("DungeonCard/2/StaticLabel"));
		Play.Click("ExpeditionQuickSetting/Upgrade");
		Assert.Equal(new[] { 1301, 0, 0 }, Global.Instance._GameData._lstExpeditionQuickDungeonId);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionQuickSetting));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>In quick mode QuickExpedition warns first; Check stores the "don't warn" option and Yes runs it (ExpeditionQuick): action points and items applied, then the next schedule's 2 new turns (its 6th call) end in the effect that opens PopupExpeditionReport on the reply's reward, dungeon and opponent.</summary>
	[Fact]
	public void RunAQuickExpedition()
	{
		Play.Serve(("content/account/getTutorial.json", "{\"_result\":0,\"_tutorialData\":[43]}"), ("content/Expedition/ExpeditionQuick.json", "{\"_result\":0,\"_actionPoint\":4,\"_dungeonId\":1301,\"_userName\":\"Rival\",\"_honorPoint\":150,\"_rewardList\":[{\"_itemId\":51,\"_itemCount\":3}],\"_itemList\":[{\"_idx\":51,\"_designId\":51,\"_count\":3}]}"),
			("content/schedule/schedule.6.json", "{\"_result\":0,\"_year\":1,\"_cycle\":1,\"_month\":1,\"_turn\":2,\"_totalTurn\":3,\"_boost\":1,\"_addTurn\":2}"));
		Play.StartGame();
		Global.Instance._GameData._actionPoint = 5;
		Host.Click("Background/ExpeditionChange");
		EngineLoop.RunSeconds(5);
		Assert.True(Host.Click("Background/QuickExpedition"));
		Assert.True(Host.Click("ExpeditionQuickWarning/Check"));
		Play.Click("ExpeditionQuickWarning/Yes", 3);
		Assert.Equal(1, Option.GetOption(Option.OptionType.ExpeditionQuickWarning, 0));
		Assert.Equal(4, Global.Instance._GameData._actionPoint);
		Assert.Equal(3, Global.Instance.GetInventory().GetItemFromItemId(51)._count);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionQuickWarning));
		Assert.Equal("2 turns passed", Label("ExpeditionReport/Info/TurnLabel"));
		Assert.Equal("World of Rival", Label("ExpeditionReport/Info/VisitDungeon/Name/Label"));
		Assert.Equal("Honor 2 honor subName", Label("ExpeditionReport/Info/VisitDungeon/Level/Label"));
		Assert.Single(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionReport).GetComponentsInChildren<ItemCard>());
		Play.Click("ExpeditionReport/OK");
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionReport));
		Assert.Empty(EngineLoop.Errors);
	}
	static readonly string[] Steps = { ",\"_userName\":\"Rival\"", "", "", ",\"_worldList\":[{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_dungeonIdx\":7}]", ",\"_dungeonList\":[{\"_idx\":7,\"_dungeonId\":1301}]", "", ",\"_townState\":{\"_townId\":1}", "" };
	/// <summary>Expedition and Search match user 7 (ExpeditionMatching: gold 9000), whose world comes in getWorldUser's eight steps, a file a call: the user Rival, world 2 holding dungeon 7 (design 1301), the town; the given files answer the rest.</summary>
	static void StartExpedition(params (string, string)[] files)
	{
		var served = new List<(string, string)>(files) { ("content/Expedition/ExpeditionMatching.json", "{\"_result\":0,\"_expeditionUserId\":7,\"_gold\":9000,\"_actionPoint\":5}") };
		for (int step = 1; step <= 8; step++)
			served.Add(("content/world/getWorldUser." + step + ".json", "{\"_result\":0,\"_otherUserId\":7,\"_step\":" + step + ",\"_type\":2" + Steps[step - 1] + "}"));
		Play.Serve(served.ToArray());
		Play.StartGame();
		Play.Click("Background/Expedition");
		Play.Click("Expedition/Search", 10);
	}

	/// <summary>Search matches user 7 and the chain's eight replies arrive a step a call: the World scene opens visiting Rival's world, which holds dungeon 7 in world 2.</summary>
	[Fact]
	public void StartAnExpedition()
	{
		StartExpedition();
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("World of Rival", Label("GlobalFriendMenu/Background/Name"));
		Assert.True(Global.Instance._GameData._expeditionInfo._isExpedition);
		Assert.Equal(2, Global.Instance._GameData._expeditionInfo.GetDungeon(7)._worldId);
		Assert.Equal(9000, Global.Instance._GameData._gold);
	}

	/// <summary>While visiting Rival, the menu's AgainSearch matches again past the visited user (ExpeditionMatching's 2nd call: user 8, gold 8000) and the chain's next eight replies bring the World scene visiting Other's world.</summary>
	[Fact]
	public void AgainSearchVisitsAnotherWorld()
	{
		var files = new List<(string, string)> { ("content/Expedition/ExpeditionMatching.2.json", "{\"_result\":0,\"_expeditionUserId\":8,\"_gold\":8000,\"_actionPoint\":5}") };
		for (int step = 1; step <= 8; step++)
			files.Add(("content/world/getWorldUser." + (step + 8) + ".json", "{\"_result\":0,\"_otherUserId\":8,\"_step\":" + step + ",\"_type\":2" + Steps[step - 1].Replace("Rival", "Other") + "}"));
		StartExpedition(files.ToArray());

		Click("GlobalFriendMenu/AgainSearch", 10);

		Assert.Empty(EngineLoop.Errors);
		Assert.Equal("World of Other", Label("GlobalFriendMenu/Background/Name"));
		Assert.True(Global.Instance._GameData._expeditionInfo._isExpedition);
		Assert.Equal(8000, Global.Instance._GameData._gold);
	}

	/// <summary>In the expedition the visited world's DungeonList (dungeon 7: design 1301, style 4 of size 10) picks the first card; MoveDungeon fetches it (ExpeditionGetDungeon: monster 31 in slot 1) and opens PopupExpeditionDungeon; Ready opens PopupBattle for it, character 11 is picked and ExpeditionStart sends battleExpedition; the battle plays back, its result's Close returns to World, which leaves visit mode with a schedule (its 5th call) whose reply opens PopupExpeditionBattleResult on the battle's rewards (a win).</summary>
	[Fact]
	public void ExpeditionDungeonBattleAndItsResult()
	{
		var files = new List<(string, string)> { ("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/battle/battleExpedition.json", "{\"_result\":0,\"_battleType\":11,\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_dungeonIdx\":7,\"_actionPoint\":4,\"_charIdxList\":[11],"
				+ "\"_rewardList\":[{\"_itemId\":51,\"_itemCount\":3}],\"_itemList\":[{\"_idx\":51,\"_designId\":51,\"_count\":3}],"
				+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
				+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":31,\"_designId\":1101}}]}"),
			("content/Expedition/ExpeditionGetDungeon.json", "{\"_result\":0,\"_isExists\":true,\"_dungeonIdx\":7,\"_dungeonId\":1301,\"_monster1\":{\"_idx\":31,\"_monsterId\":1101,\"_conditionId\":1}}"),
			("content/schedule/schedule.5.json", "{\"_result\":0,\"_year\":1,\"_cycle\":1,\"_month\":1,\"_turn\":2,\"_totalTurn\":3,\"_boost\":1,\"_addTurn\":2}") };
		StartExpedition(files.ToArray());
		ExpeditionInfo visit = Global.Instance._GameData._expeditionInfo;
		Play.Click("GlobalFriendMenu/DungeonList");
		Assert.Equal("4/10 DungeonState 1", Label("ExpeditionDungeonList/ScrollView/Grid/7/Demand"));
		Play.Click("ExpeditionDungeonList/MoveDungeon");
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionDungeonList));
		Assert.Equal("Difficulty DungeonState 1", Label("ExpeditionDungeon/State/State/State"));
		Play.Click("ExpeditionDungeon/Ready");
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("Battle/ExpeditionStart", 20);
		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Assert.Equal(new List<long> { 31 }, ((WWWBattleExpedition)Global.Instance._battleWWWData)._inputParam._enemyMonsterIDList);
		Play.Click("BattleResult/Close", 5);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.False(visit._isExpedition);
		Assert.Equal(4, Global.Instance._GameData._actionPoint);
		Assert.Equal(3, Global.Instance.GetInventory().GetItemFromItemId(51)._count);
		Assert.Equal("2 turns passed", Label("ExpeditionBattleResult/TurnLabel"));
		Assert.NotNull(Label("ExpeditionBattleResult/WinLabel"));
		Assert.Single(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionBattleResult).GetComponentsInChildren<ItemCard>());
		Assert.True(Host.Click("ExpeditionBattleResult/Close"));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionBattleResult));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The visited dungeon's buff (dungeon 1301: skill 4) shows on PopupExpeditionDungeon and on the enemy side of its battle's preparation.</summary>
	[Fact]
	public void ExpeditionDungeonShowsItsBuff()
	{
		StartExpedition(("content/Expedition/ExpeditionGetDungeon.json", "{\"_result\":0,\"_isExists\":true,\"_dungeonIdx\":7,\"_dungeonId\":1301,\"_monster1\":{\"_idx\":31,\"_monsterId\":1101,\"_conditionId\":1}}"));
		Play.Click("GlobalFriendMenu/DungeonList");
		Play.Click("ExpeditionDungeonList/MoveDungeon");
		Assert.Equal("LV.1 Dungeon Guard Buff", SearchTests.BuffName("ExpeditionDungeon/State/MonsterState"));
		Play.Click("ExpeditionDungeon/Ready");
		Assert.Equal("LV.1 Dungeon Guard Buff", SearchTests.BuffName("Battle/Monster"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>After the game: the schedule (2 turns) opens PopupExpeditionBattleResult on the battle's stored rewards, the ad offered; playAds and ExpeditionAgain answer with the given files.</summary>
	static GameObject ShowResult(bool win, params (string, string)[] files)
	{
		Play.Serve();
		Play.StartGame();
		Play.Serve([("content/schedule/schedule.json", "{\"_result\":0,\"_year\":1,\"_cycle\":1,\"_month\":1,\"_turn\":2,\"_totalTurn\":3,\"_boost\":1,\"_addTurn\":2}"),
			("content/Expedition/ExpeditionAgain.json", "{\"_result\":0,\"_actionPoint\":3,\"_rewardList\":[{\"_itemId\":51,\"_itemCount\":2}],\"_itemList\":[{\"_idx\":51,\"_designId\":51,\"_count\":2}]}"), .. files]);
		Global.Instance._GameData._actionPoint = 5;
		Global.Instance._GameData._isExepdition = true;
		if (win) Global.Instance.GetInventory()._expeditionRewardList = new List<ExpeditionReward> { new ExpeditionReward { _itemId = 51, _itemCount = 3 } };
		Global.Instance.GetInventory()._expeditionIsAds = true;
		WebConnector.Instance.SendSchedule();
		EngineLoop.RunSeconds(1);
		return PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionBattleResult);
	}

	/// <summary>A won expedition's result offers the ad: Ads sends playAds (type 8) and its bonus joins the cards under RewardPlus; Again warns, Check and Yes store the option and send ExpeditionAgain behind PopupFXQuickExpedition: the reply's action points and items are applied, its rewards replace the cards and the warning closes.</summary>
	[Fact]
	public void ExpeditionResultAdsAndAgain()
	{
		GameObject popup = ShowResult(true, ("content/ads/playAds.json", "{\"_result\":0,\"_type\":8,\"_rewardList\":[{\"_itemId\":52,\"_itemCount\":1}],\"_itemList\":[{\"_idx\":52,\"_designId\":52,\"_count\":1}]}"));
		Play.Click("ExpeditionBattleResult/Ads");
		Assert.Equal(1, Global.Instance.GetInventory().GetItemFromItemId(52)._count);
		Assert.Equal(2, popup.GetComponentsInChildren<ItemCard>().Length);
		Assert.True(popup.transform.Find("RewardPlus").gameObject.activeSelf);
		Assert.False(popup.transform.Find("Ads").gameObject.activeSelf);
		Assert.True(Host.Click("ExpeditionBattleResult/Again"));
		Assert.True(Host.Click("ExpeditionAgainWarning/Check"));
		Assert.True(Host.Click("ExpeditionAgainWarning/Yes"));
		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.FX_QuickExpedition));
		EngineLoop.RunSeconds(2);
		Assert.Equal(1, Option.GetOption(Option.OptionType.ExpeditionAgainWarning, 0));
		Assert.Equal(3, Global.Instance._GameData._actionPoint);
		Assert.Equal(2, Global.Instance.GetInventory().GetItemFromItemId(51)._count);
		Assert.Equal(51, popup.GetComponentInChildren<ItemCard>()._data._designId);
		Assert.Single(popup.GetComponentsInChildren<ItemCard>());
		Assert.False(popup.transform.Find("RewardPlus").gameObject.activeSelf);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionAgainWarning));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.FX_QuickExpedition));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>With the warning turned off Again reruns at once, but only with the action points for it; a lost run (no rewards) shows LoseLabel and offers no rerun.</summary>
	[Theory]
	[InlineData(true, 5, 3)]
	[InlineData(true, 0, 0)]
	[InlineData(false, 5, 5)]
	public void ExpeditionRerunNeeds(bool win, short actionPoint, short left)
	{
		GameObject popup = ShowResult(win);
		Option.SetOption(Option.OptionType.ExpeditionAgainWarning, 1);
		Global.Instance._GameData._actionPoint = actionPoint;
		Assert.Equal(!win, popup.transform.Find("LoseLabel").gameObject.activeSelf);
		Assert.Equal(win, Host.Click("ExpeditionBattleResult/Again"));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionAgainWarning));
		Assert.Equal(left != actionPoint, PopupManager.Instance.GetPopup(PopupManager.PopupType.FX_QuickExpedition) != null);
		EngineLoop.RunSeconds(1);
		Assert.Equal(left, Global.Instance._GameData._actionPoint);
	}
}
