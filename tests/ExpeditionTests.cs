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
		WebConnector.Instance.Add<WWWExpeditionQuickSettingGet>().Req();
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
}
