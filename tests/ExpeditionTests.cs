using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Expedition rules (issue 15: A22).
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
		Assert.True(Host.Click("Background/Expedition"));
		EngineLoop.RunSeconds(1);
		Assert.Equal(cost, Label("Expedition/Search/Cost"));
	}

	/// <summary>ExpeditionChange switches the menu to quick expeditions; its Setting opens PopupExpeditionQuickSetting (its tutorial seen) on the stored targets (ExpeditionQuickSettingGet: 1301, 1302, none); Cancel empties slot 2 and Upgrade saves (ExpeditionQuickSettingChange), the reply's list replacing GameData's.</summary>
	[Fact]
	public void QuickExpeditionSettings()
	{
		Play.Serve(("content/account/getTutorial.json", "{\"_result\":0,\"_tutorialData\":[43]}"),
			("content/Expedition/ExpeditionQuickSettingGet.json", "{\"_result\":0,\"_dungeonId\":[1301,1302]}"),
			("content/Expedition/ExpeditionQuickSettingChange.json", "{\"_result\":0,\"_dungeonId\":[1301,0,0]}"));
		Play.StartGame();
		Assert.True(Host.Click("Background/ExpeditionChange"));
		EngineLoop.RunSeconds(5);
		Assert.True(Global.Instance._GameData._isQuickExpedition);
		Assert.True(Host.Click("Background/QuickExpedition/Setting"));
		EngineLoop.RunSeconds(1);
		string name = Label("DungeonCard/1/Dungeon_1/Name");
		Assert.False(string.IsNullOrEmpty(name));
		Assert.NotNull(Label("DungeonCard/2/Dungeon_2/Name"));
		Assert.NotNull(Label("DungeonCard/3/StaticLabel"));
		Assert.True(Host.Click("DungeonCard/2/Cancel"));
		Assert.Null(Label("DungeonCard/2/Dungeon_2/Name"));
		Assert.NotNull(Label("DungeonCard/2/StaticLabel"));
		Assert.True(Host.Click("ExpeditionQuickSetting/Upgrade"));
		EngineLoop.RunSeconds(1);
		Assert.Equal(new[] { 1301, 0, 0 }, Global.Instance._GameData._lstExpeditionQuickDungeonId);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionQuickSetting));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>In quick mode QuickExpedition warns first; Check stores the "don't warn" option and Yes runs it (ExpeditionQuick): action points and items applied, then the schedule's 2 new turns end in the effect that opens PopupExpeditionReport on the reply's reward, dungeon and opponent.</summary>
	[Fact]
	public void RunAQuickExpedition()
	{
		var tutorial = ("content/account/getTutorial.json", "{\"_result\":0,\"_tutorialData\":[43]}");
		Play.Serve(tutorial);
		Play.StartGame();
		Global.Instance._GameData._actionPoint = 5;
		Host.Click("Background/ExpeditionChange");
		EngineLoop.RunSeconds(5);
		Assert.True(Host.Click("Background/QuickExpedition"));
		Assert.True(Host.Click("ExpeditionQuickWarning/Check"));
		Play.Serve(tutorial, ("content/Expedition/ExpeditionQuick.json", "{\"_result\":0,\"_actionPoint\":4,\"_dungeonId\":1301,\"_userName\":\"Rival\",\"_honorPoint\":150,\"_rewardList\":[{\"_itemId\":51,\"_itemCount\":3}],\"_itemList\":[{\"_idx\":51,\"_designId\":51,\"_count\":3}]}"),
			("content/schedule/schedule.json", "{\"_result\":0,\"_year\":1,\"_cycle\":1,\"_month\":1,\"_turn\":2,\"_totalTurn\":3,\"_boost\":1,\"_addTurn\":2}"));
		Assert.True(Host.Click("ExpeditionQuickWarning/Yes"));
		EngineLoop.RunSeconds(3);
		Assert.Equal(1, Option.GetOption(Option.OptionType.ExpeditionQuickWarning, 0));
		Assert.Equal(4, Global.Instance._GameData._actionPoint);
		Assert.Equal(3, Global.Instance.GetInventory().GetItemFromItemId(51)._count);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionQuickWarning));
		Assert.Equal("2 turns passed", Label("ExpeditionReport/Info/TurnLabel"));
		Assert.Equal("World of Rival", Label("ExpeditionReport/Info/VisitDungeon/Name/Label"));
		Assert.Equal("Honor 2 honor subName", Label("ExpeditionReport/Info/VisitDungeon/Level/Label"));
		Assert.Single(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionReport).GetComponentsInChildren<ItemCard>());
		Assert.True(Host.Click("ExpeditionReport/OK"));
		EngineLoop.RunSeconds(1);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.ExpeditionReport));
		Assert.Empty(EngineLoop.Errors);
	}
}
