using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using static Play;

/// <summary>
/// Essence sites, suppressors, camps, event sanctums and expeditions (issue 15: A18-A22).
/// </summary>
public class SupplierTests
{
	readonly ITestOutputHelper _out;
	public SupplierTests(ITestOutputHelper output) { _out = output; }

	void Dump()
	{
		foreach (var e in EngineLoop.Errors) _out.WriteLine(e.ToString());
		foreach (string l in Host.Show().Split('\n')) if (!l.Contains("/Col/") && !l.Contains("Global")) _out.WriteLine(l);
	}

	/// <summary>World 2 holding the owned essence site 31 (design 1, 40 of 100 produced).</summary>
	static readonly (string, string)[] Owned =
	{
		("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_findEssenceIdx\":31}]}"),
		("content/essence/getEssence.json", "{\"_result\":0,\"_idxList\":[31],\"_essenceList\":[{\"_idx\":31,\"_essenceId\":1,\"_essence\":40,\"_maxEssence\":100,\"_limitTimeDouble\":4102444800000,\"_owner\":{\"_userId\":1,\"_defSkill\":0}}]}"),
	};

	/// <summary>GlobalMenu Supplier lists the owned sites with the essence left; MoveSupplier fetches the chosen one (getEssence) and opens its management view.</summary>
	[Fact]
	public void ListOwnedSupplierSites()
	{
		Play.Serve(Owned);
		Play.StartGame();
		Assert.Single(Global.Instance.GetInventory().GetEssenceList());
		Host.Click("Domain");
		Assert.True(Host.Click("SubMenus/Domain/Supplier"));
		EngineLoop.RunSeconds(1);
		Dump();
		Assert.Equal("EssenceProduction 1", Label("Grid/31/Name"));
		Assert.Equal("Lv.1", Label("Grid/31/Lv"));
		Assert.Equal("60 left (60%)", Label("Grid/31/EssenceSum"));
		Assert.True(Host.Click("MoveSupplier"));
		EngineLoop.RunSeconds(1);
		Dump();
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier));
		Assert.Equal("60 left (60%)", Label("Supplier/SupplierInfo/EssenceSum/Label"));
		Assert.Equal("Hidden 0/0", Label("Supplier/CharacterInfo/HideCount/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>GlobalMenu Expedition shows the honor rank's price; Search pays it and applies the matched reply's currencies.</summary>
	[Fact]
	public void StartAnExpedition()
	{
		Play.Serve(("content/Expedition/ExpeditionMatching.json", "{\"_result\":0,\"_expeditionUserId\":7,\"_gold\":9999,\"_actionPoint\":4}"));
		Play.StartGame();
		Assert.True(Host.Click("Background/Expedition"));
		EngineLoop.RunSeconds(1);
		Assert.Equal("1", Label("Expedition/Search/Cost"));
		Assert.True(Host.Click("Expedition/Search"));
		EngineLoop.RunSeconds(2);
		Dump();
		Assert.Equal(9999, Global.Instance._GameData._gold);
		Assert.Equal(4, Global.Instance._GameData._actionPoint);
	}

	const string Camp = "{\"_campIdx\":5,\"_campId\":1,\"_worldId\":2,\"_level\":1,\"_endTimeDouble\":4102444800000}";

	/// <summary>A camp that getWorld names is fetched (getInfoCamp); its icon on the map opens PopupCampInfo with the level's finds and capacity; Demolish, Yes removes it (demolishCamp).</summary>
	[Fact]
	public void OpenACamp()
	{
		Play.Serve(
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_campId\":5}]}"),
			("content/camp/getInfoCamp.json", "{\"_result\":0,\"_camp\":" + Camp + "}"),
			("content/camp/demolishCamp.json", "{\"_result\":0,\"_camp\":" + Camp + "}"));
		Play.StartGame();
		Assert.True(Host.Click("Area2/EtcPosition/Etc/Camp/CampIcon"));
		EngineLoop.RunSeconds(1);
		Dump();
		Assert.Equal("WorldCamp 1", Label("CampInfo/CampIconPosition/Camp/CampIcon/Name"));
		Assert.Equal("Finds up to 1", Label("CampInfo/InfoLabels/Count"));
		Assert.Equal("Holds 1", Label("CampInfo/InfoLabels/MaxCount"));
		Assert.True(Host.Click("CampInfo/Demolish"));
		Assert.True(Host.Click("Yes"));
		EngineLoop.RunSeconds(2);
		Assert.Null(Global.Instance.GetInventory().GetWorldCamp(2));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.CampInfo));
		Assert.Empty(EngineLoop.Errors);
	}
}
