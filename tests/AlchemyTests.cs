using UnityEngine;
using Xunit;
using static Play;

/// <summary>The alchemy lab: what it makes, its fuel, its upgrade and demolition.</summary>
public class AlchemyTests
{
	/// <summary>The lab (facility 5) on slot 1 making production period (0: nothing yet) with value fuel.</summary>
	static string Lab(int period, int value, int level = 1)
	{
		return "{\"_idx\":15,\"_slot\":1,\"_facilityId\":5,\"_level\":" + level + ",\"_period\":" + period + ",\"_value\":" + value + "}";
	}

	/// <summary>Serves the files, enters the town and taps the lab.</summary>
	static void OpenLab(string lab, params (string, string)[] files)
	{
		Play.Serve(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Append(files, ("content/world/getTown.json", "{\"_result\":0,\"_listData\":[" + lab + "]}"))));
		TownTests.EnterTown();
		Play.Click("FacilityPosition/1/1");
	}

	/// <summary>
	/// SellectItemBtn lists the lab's productions with the first picked; SellectItem checks its price
	/// (1000 gold, CheckConsumeFacility), then the warning's Check, Yes turns the warning off and sends
	/// ChangeItemAlchemyFacility: the reply's production stands and the lab shows its fuel per item.
	/// Short of gold, nothing is sent.
	/// </summary>
	[Theory]
	[InlineData(10000, 2)]
	[InlineData(999, 0)]
	public void PickWhatTheLabMakes(long gold, int period)
	{
		OpenLab(Lab(0, 0), ("content/town/ChangeItemAlchemyFacility.json", "{\"_result\":0,\"_data\":" + Lab(2, 0) + ",\"_itemList\":[]}"));
		Option.SetOption(Option.OptionType.AlchemyWarning, 0);
		Global.Instance._GameData._gold = gold;
		Play.Click("SellectItemBtn");
		Play.Click("AlchemySelectItem/SellectItem");
		Assert.Equal(period != 0, Host.Click("AlchemyWarning/Check"));
		Host.Click("AlchemyWarning/Yes");
		EngineLoop.RunSeconds(3);
		Assert.Equal(period, Global.Instance.GetInventory().GetTownFacility((short)1)._period);
		Assert.Equal(period != 0 ? "2 fuel an item" : null, Label("AlchemyInfo/AmountLabel"));
		Assert.Equal(period != 0 ? 1 : 0, Option.GetOption(Option.OptionType.AlchemyWarning));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A tapped stack of 6 (1 fuel each) against the production's limit of 4: with room for several the
	/// split popup offers what fits (4, 3); with room for one the one unit is slotted at once (count
	/// in red, the limit reached); at the limit nothing is slotted.
	/// </summary>
	[Theory]
	[InlineData(0, "4", "0 / 12", "0")]
	[InlineData(1, "3", "0 / 12", "0")]
	[InlineData(3, null, "1 / 12", "[FF0000FF]1")]
	[InlineData(4, null, "0 / 12", "[FF0000FF]0")]
	public void FuelIsCappedByTheLimit(int value, string offered, string slots, string fuel)
	{
		OpenLab(Lab(2, value), ("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":41,\"_designId\":20001,\"_count\":6}]}"));
		Play.Click("FuelBtn");
		Play.Click("AlchemyFuel/PositionList/ItemList/ScrollView/Col/0/0");
		Assert.Equal(offered, Label("ItemDivide/PositionAfter/Count"));
		Assert.Equal(slots, Label("TopLabel/ItemCount/Label"));
		Assert.Equal(fuel, Label("TopLabel/Result/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A slotted item, Fuel sends AddFuelAlchemyFacility: the reply's fuel and items stand and the slots empty.</summary>
	[Fact]
	public void FeedFuel()
	{
		OpenLab(Lab(2, 0), ("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":41,\"_designId\":20001,\"_count\":1}]}"),
			("content/town/AddFuelAlchemyFacility.json", "{\"_result\":0,\"_data\":" + Lab(2, 1) + ",\"_itemList\":[{\"_idx\":41,\"_designId\":20001,\"_count\":0}]}"));
		Play.Click("FuelBtn");
		Play.Click("AlchemyFuel/PositionList/ItemList/ScrollView/Col/0/0");
		Assert.Equal("1 / 12", Label("TopLabel/ItemCount/Label"));
		Play.Click("AlchemyFuel/Fuel", 3);
		Assert.Equal(1, Global.Instance.GetInventory().GetTownFacility((short)1)._value);
		Assert.Equal(0, Global.Instance.GetInventory().GetItemCount(20001));
		Assert.Equal("0 / 12", Label("TopLabel/ItemCount/Label"));
		Assert.Equal("1", Label("FuelBtn/FuelLabel"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Upgrade shows the work time now and after (60, 50 min); its Upgrade sends upgradeFacility and the lab shows the reply's level.
	/// At the top level (2) the lab's Upgrade only says so.
	/// </summary>
	[Fact]
	public void UpgradeTheLab()
	{
		OpenLab(Lab(2, 0), ("content/town/upgradeFacility.json", "{\"_result\":0,\"_gold\":8000,\"_data\":" + Lab(2, 0, 2) + "}"));
		Play.Click("Alchemy/Upgrade");
		Assert.Equal("60 min", Label("UpgradeBenefit/Now/Label"));
		Assert.Equal("50 min", Label("UpgradeBenefit/After/Label"));
		Play.Click("AlchemyUpgrade/Upgrade", 3);
		Assert.Equal(2, Global.Instance.GetInventory().GetTownFacility((short)1)._level);
		Assert.Equal("2", Label("TopInfo/Level/Label"));
		Play.Click("AlchemyUpgrade/Close");
		Play.Click("Alchemy/Upgrade");
		Assert.Equal("This facility is at its top level", Label("Prefab_InstanceMsg/Msg"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Demolish, Yes sends destoryFacility: the lab closes and its slot is empty.</summary>
	[Fact]
	public void DemolishTheLab()
	{
		OpenLab(Lab(2, 0), ("content/town/destoryFacility.json", "{\"_result\":0,\"_data\":" + Lab(2, 0) + "}"));
		Play.Click("Alchemy/Demolish");
		Play.Click("Yes", 3);
		Assert.Equal(0, Global.Instance.GetInventory().GetTownCount());
		Assert.DoesNotContain("popup: ", Host.Show());
		Assert.Contains("FacilityPosition/1/Empty", Host.Show());
		Assert.Empty(EngineLoop.Errors);
	}
}
