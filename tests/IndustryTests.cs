using UnityEngine;
using Xunit;
using static Play;

/// <summary>The industry tree: learning, level-up and reset.</summary>
public class IndustryTests
{
	/// <summary>Starts the game and opens the industry tree from the world's Control menu.</summary>
	static void OpenIndustry(params (string, string)[] files)
	{
		Play.Serve(files);
		Play.StartGame();
		Host.Click("Skip");
		Host.Click("Control");
		Play.Click("Industry");
	}

	/// <summary>
	/// A tapped node opens its detail; Learn takes its point off the held points (100 to 99) and the
	/// node shows learned; Close asks to save, Yes sends industryChange and the reply's points and
	/// learned industries stand.
	/// </summary>
	[Fact]
	public void LearnAnIndustryAndSave()
	{
		OpenIndustry(("content/industry/industryChange.json", "{\"_result\":0,\"_industryPoint\":99,\"_listData\":[{\"_industryIdx\":2,\"_isEnable\":1,\"_level\":1}]}"));
		Assert.Equal("100 / 100", Label("PointLabel"));
		Play.Click("IndustrSet0/2");
		Assert.Equal("Lv.1/5", Label("Level"));
		Play.Click("Learn");
		Assert.Equal("99 / 100", Label("PointLabel"));
		Play.Click("IndustryDetail/Close");
		Assert.False(System.Linq.Enumerable.Any(EngineLoop.AllObjects(), g => g.activeInHierarchy && PathOf(g.transform).EndsWith("IndustrSet0/2/Lock")));
		Play.Click("Industry/Close");
		Play.Click("Yes", 3);
		Assert.Equal(99, Global.Instance._GameData._industryPoint);
		Assert.True(Global.Instance.GetInventory().GetIndustry(2)._isEnable);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The Trade tab (IndustrSet4) lists its node, industry 6 (monster sale price); its detail opens and Learn takes
	/// its point.
	/// </summary>
	[Fact]
	public void LearnATradeIndustry()
	{
		OpenIndustry();
		Play.Click("Industry/Tab4");
		Play.Click("IndustrSet4/6");
		Assert.Equal("Monster Trade", Label("IndustryDetail/Industry/Name"));
		Play.Click("Learn");
		Assert.Equal("99 / 100", Label("PointLabel"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// LevelUp checks the next level's price (industryPromotion: 5000 gold, CheckConsumeIndustryLevelUp):
	/// with the gold industryLevelUp is sent and the reply's level shows in the detail, and again when the
	/// node is opened anew; without it nothing is sent.
	/// </summary>
	[Theory]
	[InlineData(10000, 2)]
	[InlineData(4999, 0)]
	public void LevelUpAnIndustryNeedsItsPrice(long gold, int level)
	{
		OpenIndustry(("content/industry/industryLevelUp.json", "{\"_result\":0,\"_industryIdx\":2,\"_level\":2,\"_itemList\":[]}"));
		Global.Instance._GameData._gold = gold;
		Play.Click("IndustrSet0/2");
		Play.Click("IndustryDetail/LevelUp", 3);
		Assert.Equal(level, (int?)Global.Instance.GetInventory().GetIndustry(2)?._level ?? 0);
		Assert.Equal(level == 2 ? "Lv.2/5" : "Lv.1/5", Label("IndustryDetail/Level"));
		Play.Click("IndustryDetail/Close");
		Play.Click("IndustrSet0/2");
		Assert.Equal(level == 2 ? "Lv.2/5" : "Lv.1/5", Label("IndustryDetail/Level"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Reset shows the reset price (INDUSTRY_RESETPRICE); Ok with the gold sends industryReset and the
	/// reply's points, gold and unlearned industries stand; without the gold nothing is sent.
	/// </summary>
	[Theory]
	[InlineData(10000, 0)]
	[InlineData(0, 1)]
	public void ResetTheTreeNeedsItsPrice(long gold, int points)
	{
		OpenIndustry(("content/industry/getIndustry.json", "{\"_result\":0,\"_listData\":[{\"_industryIdx\":2,\"_isEnable\":1,\"_level\":3}]}"),
			("content/industry/industryReset.json", "{\"_result\":0,\"_gold\":9999,\"_industryPoint\":100,\"_maxIndustryPoint\":100,\"_industryActionPoint\":1,\"_listData\":[{\"_industryIdx\":2,\"_level\":3}]}"));
		Global.Instance._GameData._gold = gold;
		Assert.Equal("99 / 100", Label("PointLabel"));
		Play.Click("Industry/Reset");
		Assert.Equal("1", Label("Price/Label2"));
		Play.Click("Ok", 3);
		Assert.Equal(points == 0, !Global.Instance.GetInventory().GetIndustry(2)._isEnable);
		Assert.Equal(points == 0 ? "100 / 100" : "99 / 100", Label("PointLabel"));
		Assert.Equal(points == 0 ? 9999 : 0, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}
}
