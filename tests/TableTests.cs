/*
 * Tests table loading and lookups. Most tests build the manager through Tables(), which runs every
 * load delegate to its end with no scene. One test instead drives the Test scene through the
 * engine loop until loading ends. The rest check honor ranks by points, config values by exact
 * name, reverse item lookups, and that the string ids written as literals in src/ have language
 * rows.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// TableManager: the load pass over Resources/XML and the getters the jobs rest on.
/// </summary>
public class TableTests
{
	/// <summary>Runs the load list over the shipped tables as the scenes do (other tests load their own rows).</summary>
	static TableManager Tables()
	{
		Debug.unityLogger.logEnabled = false;
		EngineLoop.ResourcesRoot = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources");
		EngineLoop.Reset();
		TableManager.Instance.InitData();
		// Each enumerator is drained in one go, so loads that would span frames in a scene finish
		// here. The list is copied first, so the loop does not walk the manager's own list.
		foreach (TableManager.TableLoadDelegate del in TableManager.Instance.GetTableLoadList().ToList())
			for (IEnumerator e = del(); e.MoveNext();) { }
		TableManager.Instance.TableLoadEnd();
		return TableManager.Instance;
	}

	[Fact]
	public void TestSceneLoadsEveryTable()
	{
		EngineLoop.Reset();
		Debug.unityLogger.logEnabled = false;
		Host.RegisterScenes();
		EngineLoop.LoadScene("Test");
		EngineLoop.Step();
		// After one step loading has started but not finished, so the flag is still false.
		Assert.False(TableManager.Instance._isLoaded);

		EngineLoop.RunSeconds(15f);
		Assert.Empty(EngineLoop.Errors);
		Assert.True(TableManager.Instance._isLoaded);
		Assert.Empty(TableManager.Instance.GetTableLoadList());
		Assert.Contains(EngineLoop.AllObjects(), g => g.GetComponent<UILabel>() != null && g.GetComponent<UILabel>().text == "Complete TestScene!!");
		Assert.NotNull(TableManager.Instance.GetDesignItem(1));
		Assert.NotNull(TableManager.Instance.GetMonster(1));
		Assert.NotNull(TableManager.Instance.GetWorld(1));
		Assert.NotEmpty(TableManager.String(300055));
	}

	[Theory]
	[InlineData(-5, 1, false)]
	[InlineData(0, 1, false)]
	[InlineData(99, 1, false)]
	[InlineData(100, 2, false)]
	[InlineData(300, 2, true)]
	public void HonorRankByPoints(int points, int rank, bool isMax)
	{
		// By these cases, points below 100, negatives included, give index 1; 100 gives 2, and 300
		// is also the max rank.
		Assert.Equal(rank, Tables().GetDesignHonorByPoint(points)._index);
		Assert.Equal(isMax, Tables().IsMaxHonor(points));
	}

	[Theory]
	[InlineData("AUCTION_MAXSALEGOLD", "1000000")]
	[InlineData("AGIT_FACILITYBUILDRATE", "0.5,0.3,0.2")]
	[InlineData("auction_maxsalegold", "")]
	[InlineData("NO_SUCH_CONFIG", "")]
	public void GameConfigByExactName(string name, string value)
	{
		Tables();
		// Names match exactly: a lowercase variant and an unknown name both give an empty string.
		Assert.Equal(value, TableManager.GameConfig(name));
	}

	[Theory]
	[InlineData(1, true)]
	[InlineData(999, false)]
	public void ItemReverseLookups(int itemId, bool found)
	{
		Assert.Equal(found, Tables().GetExploreItemFromItemIdToWorldList(itemId).ContainsKey(1));
		Assert.Equal(found, Tables().getShopFromItemIdToShopList(itemId).ContainsKey(1));
		Assert.Equal(found, Tables().CheckShopFromItemIdToShopList(itemId));
	}

	/// <summary>Every string id that src/ passes as a literal (TableManager.String, MsgBox.Show, InstanceMsg.AddMsg) has a language row.</summary>
	[Fact]
	public void EveryLiteralStringIdHasARow()
	{
		TableManager tables = Tables();
		string root = System.AppContext.BaseDirectory;
		// Climbs from the test binary's folder until a parent folder holds src.
		while (!System.IO.Directory.Exists(System.IO.Path.Combine(root, "src")))
			root = System.IO.Path.GetDirectoryName(root.TrimEnd('/', '\\'));
		// Takes an integer that is the first argument of String( or AddMsg(, or that follows an
		// MSGBOXTYPE member and a comma: String(300055) yields 300055.
		var ids = System.IO.Directory.GetFiles(System.IO.Path.Combine(root, "src"), "*.cs", System.IO.SearchOption.AllDirectories)
			.SelectMany(f => System.Text.RegularExpressions.Regex.Matches(System.IO.File.ReadAllText(f), @"(?:\bString\s*\(|AddMsg\s*\(|MSGBOXTYPE\.\w+\s*,)\s*(\d+)\s*[,)]"))
			.Select(m => int.Parse(m.Groups[1].Value)).Distinct().ToList();
		// Guards against the pattern matching nothing, which would make the next check pass
		// vacuously.
		Assert.NotEmpty(ids);
		Assert.Empty(ids.Where(id => tables.GetLanguage(id) == null));
	}
}
