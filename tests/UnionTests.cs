using System;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Unions: founding, investing, progress reports, the level bonus.</summary>
public class UnionTests
{
	const string New = "PopupRoot/Popup_Union_New_Parent/Union_New/";

	static string Unions(bool established, int level, int curValue)
	{
		return "{\"_result\":0,\"_listData\":[{\"_unionId\":1,\"_isEstablished\":" + (established ? "true" : "false") + ",\"_level\":" + level + ",\"_curValue\":" + curValue + "}]}";
	}

	/// <summary>Logs in with the user's unions served (the login loads them), then opens the Control menu's Union.</summary>
	void Open(string unions, params (string, string)[] files)
	{
		Play.Serve(Append(files, ("content/union/getUnion.json", unions)));
		Play.StartGame();
		Assert.True(Host.Click("Menus/Control"));
		Play.Click("Control/Union", 0.5f);
	}

	static (string, string)[] Append((string, string)[] files, (string, string) file)
	{
		(string, string)[] all = new (string, string)[files.Length + 1];
		files.CopyTo(all, 0);
		all[files.Length] = file;
		return all;
	}

	/// <summary>
	/// A union whose condition is met is offered under MakeUnion, its Info showing the condition
	/// and bonus (as an unmet one's Info does, under its own name); founding it puts its card in the union popup with its level out of the table's levels.
	/// </summary>
	[Fact]
	public void FoundAUnionWhoseConditionIsMet()
	{
		Open(Unions(false, 1, 1).Replace("}]}", "},{\"_unionId\":4,\"_curValue\":2}]}"), ("content/union/unionEstablish.json", "{\"_result\":0,\"_union\":{\"_unionId\":1,\"_isEstablished\":true,\"_level\":1,\"_curValue\":1}}"));
		Assert.True(GameObject.Find("Root").transform.Find(New + "MakeUnion/New").gameObject.activeSelf);
		Play.Click("Union_New/MakeUnion", 0.5f);
		Assert.Equal("1/1", Label("UnionMake/ScrollView/Grid/1/ProgressLabel"));
		Assert.Equal("Union 4", Label("UnionMake/ScrollView/Grid/4/NameLabel"));
		Play.Click("Grid/4/Info", 0.5f);
		Assert.Equal("Union 4", Label("UnionDetail/UnionInfo/Name"));
		Assert.Empty(EngineLoop.Errors);
		Play.Click("UnionDetail/Close", 0.5f);
		Play.Click("Grid/1/Info", 0.5f);
		Assert.Equal("Union 1", Label("UnionDetail/UnionInfo/Name"));
		Assert.Equal("union needConditionDescription", Label("UnionDetail/BeforeMake/Condition/ConditionLabel"));
		Play.Click("UnionDetail/Close", 0.5f);
		Play.Click("Grid/1/MakeUnion");
		Assert.Empty(EngineLoop.Errors);
		Assert.True(UnionManager.Instance.GetUnion(1)._isEstablished);
		Assert.Equal("1/2", Label("Union_New/ScrollView/Grid/1/LV"));
		// Union 1 earns title 1205: it is announced as new.
		Assert.Contains(1205, Global.Instance._GameData._newTitleList);
	}

	/// <summary>Investing pays the next level's items (500 gold) and raises the card to the last level.</summary>
	[Fact]
	public void InvestRaisesTheUnionLevel()
	{
		Open(Unions(true, 1, 1), ("content/union/unionInvest.json", "{\"_result\":0,\"_unionId\":1,\"_unionLevel\":2,\"_itemList\":[{\"_idx\":0,\"_designId\":1,\"_count\":9500}]}"));
		Assert.Equal("1/2", Label("Union_New/ScrollView/Grid/1/LV"));
		Play.Click("AfterMake/LevelUp");
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(9500, Global.Instance._GameData._gold);
		Assert.Equal(2, UnionManager.Instance.GetUnion(1)._level);
		Assert.Equal("2/2", Label("Union_New/ScrollView/Grid/1/LV"));
		Assert.True(GameObject.Find("Root").transform.Find(New + "AfterMake/MaxLevel").gameObject.activeSelf);
	}

	/// <summary>
	/// What SendProgress reports for union 3 (Battle_Monster, needs 10) standing at 4: an added or
	/// set value capped at 10, nothing when it does not rise, when the union is founded or before
	/// the list is loaded.
	/// </summary>
	[Theory]
	[InlineData(true, false, 3, false, 7L)]
	[InlineData(true, false, 20, false, 10L)]
	[InlineData(true, false, 8, true, 8L)]
	[InlineData(true, false, 2, true, null)]
	[InlineData(true, true, 3, false, null)]
	[InlineData(false, false, 3, false, null)]
	public void ProgressAddsOrSetsUpToTheNeed(bool loaded, bool established, long value, bool isFix, long? sent)
	{
		Play.Serve();
		Play.StartGame();
		UnionManager.Instance.clear();
		UnionDataParam union = new UnionDataParam { _unionId = 3, _curValue = 4, _isEstablished = established };
		if (loaded)
			UnionManager.Instance.setUnionListData(new System.Collections.Generic.List<UnionDataParam> { union });
		UnionDataParam data = UnionManager.Instance.BuildProgress(DesignUnion.Condition.Battle_Monster, 0, value, isFix);
		Assert.Equal(sent, data?._curValue);
	}

	/// <summary>A reported step is sent to the stand-in; its answer is stored and, the need being met, marks a union to found.</summary>
	[Fact]
	public void SendProgressStoresTheAnswer()
	{
		Play.Serve(("content/union/getUnion.json", "{\"_result\":0,\"_listData\":[{\"_unionId\":3,\"_curValue\":4}]}"),
			("content/union/unionProgressList.json", "{\"_result\":0,\"_dataParamList\":[{\"_unionId\":3,\"_curValue\":10}]}"));
		Play.StartGame();
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster, 0, 6);
		EngineLoop.RunSeconds(1f);
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(10, UnionManager.Instance.GetUnion(3)._curValue);
		Assert.True(UnionManager.Instance.CanEstablishUnion(UnionManager.Instance.GetUnion(3)));
	}

	/// <summary>
	/// The level's function value: format 1 is the percent above 10000, format 2 the percent below,
	/// others the raw value; without detail a percent is a rate; an unknown level is 0.
	/// </summary>
	[Theory]
	[InlineData(1, 10500, 1, true, "5")]
	[InlineData(1, 10500, 1, false, "0.05")]
	[InlineData(2, 9000, 1, true, "10")]
	[InlineData(2, 9000, 1, false, "0.1")]
	[InlineData(0, 30, 1, false, "30")]
	[InlineData(1, 10500, 2, true, "0")]
	public void FunctionValueByFormat(int formatType, int functionValue, int level, bool isDetailInfo, string expected)
	{
		DesignUnionLevel design = new DesignUnionLevel { _formatType = formatType };
		design._InvestList[1] = new DesignUnionLevel.DesignInvest { _level = 1, _functionValue = functionValue };
		Assert.Equal(decimal.Parse(expected, System.Globalization.CultureInfo.InvariantCulture), UnionManager.GetFunctionValue(design, level, isDetailInfo));
	}

	/// <summary>Union level 2 of union 1 costs 500 gold: the level-up check passes from 500 gold on.</summary>
	[Theory]
	[InlineData(499, CheckConsume.eResult.result_require_Gold)]
	[InlineData(500, CheckConsume.eResult.result_Completed)]
	public void LevelUpNeedsTheNextLevelsItems(long gold, CheckConsume.eResult result)
	{
		Play.Serve();
		Play.StartGame();
		Global.Instance._GameData._gold = gold;
		CheckConsumeUnionLevelUp check = new GameObject("ItemPosition").AddComponent<CheckConsumeUnionLevelUp>();
		check.init(TableManager.Instance.GetDesignUnionLevel(1), 2, null);
		Assert.Equal(result, check.check());
	}
}
