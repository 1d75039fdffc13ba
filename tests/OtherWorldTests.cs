using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

/// <summary>
/// The other world (A34–A37): entry from the world map, the other-world map with its tiles, and
/// a fortress on a tile.
/// </summary>
public class OtherWorldTests
{
	readonly ITestOutputHelper _out;
	public OtherWorldTests(ITestOutputHelper output) { _out = output; }

	/// <summary>Tutorial groups 1–60 and the other-world groups 500–506 done.</summary>
	static readonly string Tutorials = "{\"_result\":0,\"_tutorialData\":[" + string.Join(",", System.Linq.Enumerable.Range(1, 60)) + ",500,501,502,503,504,505,506]}";
	const string City = "{\"_worldIdx\":7,\"_worldId\":1,\"_cityId\":1,\"_lordIdx\":3}";

	void Dump()
	{
		_out.WriteLine(EngineLoop.ActiveScene + " errors " + EngineLoop.Errors.Count);
		foreach (var e in EngineLoop.Errors) _out.WriteLine(e.ToString());
		_out.WriteLine(Host.Show());
	}

	static string Label(string path)
	{
		return GameObject.Find("Root").transform.Find(path).GetComponent<UILabel>().text;
	}

	static string Tiles(string tile1)
	{
		return "{\"_result\":0,\"_cityInfo\":" + City + ",\"_list\":[{\"_idx\":11,\"_worldId\":1,\"_cityId\":1,\"_tileId\":1,\"_state\":1" + tile1 + "},{\"_idx\":12,\"_worldId\":1,\"_cityId\":1,\"_tileId\":2,\"_state\":1}]}";
	}

	/// <summary>Logs in with the test's replies and world 1's city, opens the world map popup as WorldManager does and taps the world.</summary>
	static void Enter(params (string, string)[] replies)
	{
		var files = new List<(string, string)> { ("content/account/getTutorial.json", Tutorials),
			("content/otherworld/getCityInfo.json", "{\"_result\":0,\"_cityInfoList\":[" + City + "]}") };
		files.AddRange(replies);
		Play.Serve(files.ToArray());
		Play.StartGame();
		PopupManager.Instance.Show<PopupWorldMap>(PopupManager.PopupType.WorldMap, Define.PopupAnimation.None).InitPopup();
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("OtherWorld1/GoOtherWorld"));
		EngineLoop.RunSeconds(5);
	}

	[Fact]
	public void GoOtherWorldLoadsTheOtherWorldSceneWithItsTiles()
	{
		Enter(("content/otherworld/GetTile.json", Tiles("")));
		Dump();
		Assert.Equal("OtherWorld", EngineLoop.ActiveScene);
		Assert.Equal(7, Global.Instance._GameData._otherWorldIdx);
		Assert.Equal(TableManager.String(300079), Label("World/WorldRoot/World/Tile1/TileInfo/Normal/Name"));
		Assert.Equal(TableManager.String(300077), Label("World/WorldRoot/World/Town/Info/Label"));
		Assert.True(Host.Click("GlobalMenu/Background/Close"));
		EngineLoop.RunSeconds(5);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Equal(0, Global.Instance._GameData._otherWorldIdx);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void FortressTileOpensPopupFortressWithItsTimeLeft()
	{
		string limit = ((long)(System.DateTime.UtcNow.AddHours(9).AddMinutes(150) - new System.DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
		Enter(("content/otherworld/GetTile.json", Tiles(",\"_fortIdx\":21,\"_fortId\":1,\"_fortLimitDouble\":" + limit)),
			("content/otherworld/getFortress.json", "{\"_result\":0,\"_fortressDataList\":[{\"_fortIdx\":21,\"_fortId\":1,\"_worldId\":1,\"_cityId\":1,\"_tileId\":1,\"_stageLevel\":2,\"_state\":1,\"_timeLimitDouble\":" + limit + "}]}"));
		Assert.Equal("Fort 1 Stage 2", Label("World/WorldRoot/World/Tile1/FortressObj/Name"));
		Assert.Equal("02:29", Label("World/WorldRoot/World/Tile1/FortressObj/LimitTime"));
		Assert.True(Host.Click("Tile1/FortressObj/Fortress"));
		EngineLoop.RunSeconds(1);
		Dump();
		Assert.Equal("2 h left", Label("PopupRoot/Popup_Fortress_Parent/Fortress/TimeLabel"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TownReportCollectsTheEarningsAndClearsTheReport()
	{
		Enter(("content/otherworld/GetTile.json", Tiles("").Replace("\"_lordIdx\":3", "\"_lordIdx\":3,\"_isReport\":true")),
			("content/otherworld/ReportOtherWorld.json", "{\"_result\":0,\"_cityInfo\":" + City + "}"));
		Assert.True(GameObject.Find("Root").transform.Find("World/WorldRoot/World/Town/Report").gameObject.activeSelf);
		Assert.True(Host.Click("Town/Report"));
		EngineLoop.RunSeconds(2);
		Dump();
		Assert.True(GameObject.Find("Root").transform.Find("PopupRoot/Popup_OtherWorldReport_Parent/OtherWorldReport/AllRoot/WatchHouseProfit/NoGain").gameObject.activeSelf);
		Assert.False(Global.Instance.GetInventory().GetCityInfo(1)._isReport);
		Assert.False(GameObject.Find("Root").transform.Find("World/WorldRoot/World/Town/Report").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void FirstVisitCreatesTheCityThenEntersTheOtherWorld()
	{
		Enter(("content/otherworld/getCityInfo.json", "{\"_result\":0,\"_cityInfoList\":[" + City.Replace("\"_lordIdx\":3", "\"_lordIdx\":0") + "]}"),
			("content/otherworld/createCity.json", "{\"_result\":0,\"_worldId\":1,\"_cityId\":1,\"_lordData\":{\"_lordIdx\":9},\"_tradeCenterData\":{\"_idx\":5}}"),
			("content/otherworld/GetTile.json", Tiles("")));
		Assert.Equal("OtherWorld", EngineLoop.ActiveScene);
		Assert.Equal(9, Global.Instance.GetInventory().GetCityInfo(1)._lordIdx);
		Assert.Equal(5, Global.Instance.GetInventory().GetCityInfo(1)._tradeCenterIdx);
		Assert.Empty(EngineLoop.Errors);
	}
}
