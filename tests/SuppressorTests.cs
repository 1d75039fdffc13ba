using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Suppressors.
/// </summary>
public class SuppressorTests
{
	/// <summary>World 2 holding suppressor 9 (character 101, 1 of 3 points, 9 fuel in; a cycle takes 10), items 51 and 52 one each.</summary>
	static (string, string)[] World(params (string, string)[] more)
	{
		return new[]
		{
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_suppressorIdx\":9}]}"),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":51,\"_designId\":51,\"_count\":1},{\"_idx\":52,\"_designId\":52,\"_count\":1}]}"),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":101,\"_characterId\":1101,\"_grade\":1,\"_level\":1},{\"_idx\":102,\"_characterId\":1301,\"_grade\":1,\"_level\":1},{\"_idx\":103,\"_characterId\":1302,\"_grade\":1,\"_level\":1}]}"),
		}.Concat(more).ToArray();
	}

	static (string, string) Stored(int material, int character = 101)
	{
		return ("content/suppressor/getSuppressor.json", "{\"_result\":0,\"_suppressorDataList\":[" + Data(material, character) + "]}");
	}

	static string Data(int material, int character = 101) { return "{\"_idx\":9,\"_suppressorId\":1,\"_worldId\":2,\"_characterIdx\":" + character + ",\"_stabilityPoint\":2,\"_stabilityPointLimit\":3,\"_stabilityLevel\":0,\"_setMaterial\":" + material + ",\"_state\":2}"; }

	static void ClickCard(string grid, int designId)
	{
		ItemCard card = EngineLoop.AllObjects().Select(g => g.GetComponent<ItemCard>()).Last(c => c != null && c.gameObject.activeInHierarchy && PathOf(c.transform).Contains(grid) && c._data._designId == designId);
		card.gameObject.SendMessage("OnClick");
	}

	/// <summary>The suppressor on the map opens PopupSuppressor (stage, points, fuel a cycle); Ready opens the fuel list capped at what the missing points need (1 more): item 51 fills it, item 52 is refused; Fuel sends 51 (addFuelSuppressor) and the reply's data and items are applied.</summary>
	[Fact]
	public void OpenAndFuelASuppressor()
	{
		Play.Serve(World(Stored(9), ("content/suppressor/addFuelSuppressor.json", "{\"_result\":0,\"_data\":" + Data(10) + ",\"_itemList\":[{\"_idx\":51,\"_designId\":51,\"_count\":0}]}")));
		Play.StartGame();
		Play.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon");
		Assert.Equal("Stage 0", Label("Suppressor/AreaInfo/Stability/Desc"));
		Assert.Equal("2 / 3", Label("Suppressor/AreaInfo/Stability/Label"));
		Assert.Equal("10 fuel a cycle", Label("Suppressor/BottomInfo/UseResourceLabel"));
		Assert.Equal("0 cycles ready", Label("Suppressor/BottomInfo/AmountLabel"));
		Play.Click("Suppressor/Ready");
		Assert.Equal("1 cycles to go", Label("SuppressorFuel/Info/TopLabel/RemainCountLabel"));
		Assert.Equal("0 / 1", Label("SuppressorFuel/Info/TopLabel/AmountLabel"));
		ClickCard("SuppressorFuel/ResourceList", 51);
		ClickCard("SuppressorFuel/ResourceList", 52);
		Assert.Equal("1 / 1", Label("SuppressorFuel/Info/TopLabel/AmountLabel"));
		Assert.Equal("1 cycles", Label("SuppressorFuel/Info/TopLabel/CountLabel"));
		Play.Click("SuppressorFuel/Fuel", 2);
		Assert.Equal(10, Global.Instance.GetInventory().GetSuppressor(9)._setMaterial);
		Assert.Equal("1 cycles ready", Label("Suppressor/BottomInfo/AmountLabel"));
		Assert.Equal(1, Global.Instance.GetInventory().GetItemFromItemId(52)._count);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Fuel past the cap (30 for 3 missing points): 1 of the recommended item 52 (worth 3), all 26 of item 51, then the last 52 make 32; Fuel shows PopupSuppressorFuelRefund (32 in, 30 used, 2 back: 2 of item 51, the last entry that is not the recommended item) and sends addFuelSuppressor.</summary>
	[Fact]
	public void FuelPastTheCapShowsTheRefund()
	{
		Play.Serve(World(("content/suppressor/getSuppressor.json", Stored(0).Item2.Replace("\"_stabilityPoint\":2", "\"_stabilityPoint\":0")),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":51,\"_designId\":51,\"_count\":26},{\"_idx\":52,\"_designId\":52,\"_count\":2}]}"),
			("content/suppressor/addFuelSuppressor.json", "{\"_result\":0,\"_data\":" + Data(30) + "}")));
		Play.StartGame();
		Play.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon");
		Play.Click("Suppressor/Ready");
		ClickCard("SuppressorFuel/ResourceList", 52);
		Play.Click("ItemDivide/Down");
		Play.Click("ItemDivide/OK");
		ClickCard("SuppressorFuel/ResourceList", 51);
		Play.Click("ItemDivide/OK");
		ClickCard("SuppressorFuel/ResourceList", 52);
		Assert.Equal("32 / 30", Label("SuppressorFuel/Info/TopLabel/AmountLabel"));
		Play.Click("SuppressorFuel/Fuel", 2);
		Assert.Equal("Total 32, used 30, refunded 2", Label("SuppressorFuelRefund/Value"));
		Item back = (Item)GameObject.Find("SuppressorFuelRefund").GetComponentInChildren<ItemCard>()._data;
		Assert.Equal((51, 2L), (back._designId, back._count));
		Assert.Equal(30, Global.Instance.GetInventory().GetSuppressor(9)._setMaterial);
		Play.Click("SuppressorFuelRefund/OK");
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SuppressorFuelRefund));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>With no character the suppressor idles; its card opens PopupSuppressorCharacter, where a picked character previews its cycle (60 min, 10 fuel); Setting sends deploySuppressor and PopupSuppressor shows the reply's character at work.</summary>
	[Fact]
	public void AssignASuppressorCharacter()
	{
		Play.Serve(World(Stored(0, 0), ("content/suppressor/deploySuppressor.json", "{\"_result\":0,\"_data\":" + Data(0, 103) + "}")));
		Play.StartGame();
		Play.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon");
		Assert.Equal("Idle", Label("Suppressor/BottomInfo/NextTimeLabel"));
		Play.Click("Suppressor/BottomInfo/CharacterCardPosition/Prefab_CharacterCard");
		CharacterCard card = System.Linq.Enumerable.First(GameObject.Find("PositionCharacterList").GetComponentsInChildren<CharacterCard>(), c => c._data != null && c._data._idx == 103);
		card.gameObject.SendMessage("OnClick");
		Assert.Equal("60 min a cycle", Label("SuppressorCharacter/EssenceInfo/TimeLabel"));
		Assert.Equal("10 fuel a cycle", Label("SuppressorCharacter/EssenceInfo/UseResourceLabel"));
		Play.Click("SuppressorCharacter/Setting");
		Assert.Equal(103, Global.Instance.GetInventory().GetSuppressor(9)._characterIdx);
		Assert.Equal("60 min a cycle", Label("Suppressor/BottomInfo/TimeLabel"));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SuppressorCharacter));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>With 9 fuel in, the placed character 101 picked off in PopupSuppressorCharacter, Setting asks first and Yes sends deploySuppressor with no character; the reply's suppressor, fuel kept and no one to use it, shows idle with no cycle ready.</summary>
	[Fact]
	public void RemoveASuppressorCharacter()
	{
		Play.Serve(World(Stored(9), ("content/suppressor/deploySuppressor.json", "{\"_result\":0,\"_data\":" + Data(9, 0) + "}")));
		Play.StartGame();
		Play.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon");
		Play.Click("Suppressor/BottomInfo/CharacterCardPosition/Prefab_CharacterCard");
		CharacterCard card = System.Linq.Enumerable.First(GameObject.Find("PositionCharacterList").GetComponentsInChildren<CharacterCard>(), c => c._data != null && c._data._idx == 103);
		card.gameObject.SendMessage("OnClick");
		card.gameObject.SendMessage("OnClick");
		Play.Click("SuppressorCharacter/Setting");
		Play.Click("Yes");
		Assert.Equal(0, Global.Instance.GetInventory().GetSuppressor(9)._characterIdx);
		Assert.Equal("Idle", Label("Suppressor/BottomInfo/NextTimeLabel"));
		Assert.Equal("0 cycles ready", Label("Suppressor/BottomInfo/AmountLabel"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Cancel asks first; Yes sends destroySuppressor, and the reply removes the suppressor from region 2 and its mark from the map, closing the popup behind the demolish effect.</summary>
	[Fact]
	public void DismantleASuppressor()
	{
		Play.Serve(World(Stored(9), ("content/suppressor/destroySuppressor.json", "{\"_result\":0,\"_idx\":9}")));
		Play.StartGame();
		Play.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon");
		Assert.True(Host.Click("Suppressor/Cancel"));
		Play.Click("Yes", 3);
		Assert.Null(Global.Instance.GetInventory().GetSuppressor(9));
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._suppressorIdx);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.Suppressor));
		Assert.False(Host.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>SpeedUp (no boost, points short of the limit) prices world 2's level 0 at 30 gems in PopupBuySell; Ok with enough gems sends boostSuppressor and the boosted reply halves the cycle, hides SpeedUp and marks the map icon; one gem short offers the gem shop and sends nothing.</summary>
	[Theory]
	[InlineData(30, true)]
	[InlineData(29, false)]
	public void SpeedUpASuppressor(int cash, bool boosted)
	{
		Play.Serve(World(Stored(9), ("content/suppressor/boostSuppressor.json", "{\"_result\":0,\"_data\":" + Data(9).Replace("\"_state\"", "\"_isBoost\":true,\"_state\"") + "}")));
		Play.StartGame();
		Global.Instance._GameData._cash = cash;
		Play.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon");
		Assert.True(Host.Click("Suppressor/SpeedUp"));
		Assert.Equal("30", Label("BuySell/Price/Label2"));
		Play.Click("BuySell/Ok");
		Assert.Equal(boosted, Global.Instance.GetInventory().GetSuppressor(9)._isBoost);
		Assert.Equal(boosted ? "30 min a cycle" : "60 min a cycle", Label("Suppressor/BottomInfo/TimeLabel"));
		Assert.Equal(!boosted, Host.Click("Suppressor/SpeedUp"));
		Assert.Equal(boosted, GameObject.Find("SuppressorRoot").transform.Find("CampIcon/SuppressorSpeedUp").gameObject.activeSelf);
		Assert.Equal(!boosted, Host.Show().Contains("Msg"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A suppressor at its limit (state 1) shows SuppressorLVUP on the map; tapping it sends upgradeSuppressor, and the reply (level 1, the world's last) opens PopupSuppressor on it with PopupSuppressorUpgrade above, which closes when its effect ends.</summary>
	[Fact]
	public void LevelUpASuppressor()
	{
		string full = Data(0).Replace("\"_stabilityPoint\":2", "\"_stabilityPoint\":3").Replace("\"_state\":2", "\"_state\":1");
		Play.Serve(World(("content/suppressor/getSuppressor.json", "{\"_result\":0,\"_suppressorDataList\":[" + full + "]}"),
			("content/suppressor/upgradeSuppressor.json", "{\"_result\":0,\"_data\":" + Data(0).Replace("\"_stabilityLevel\":0", "\"_stabilityLevel\":1").Replace("\"_stabilityPoint\":2,\"_stabilityPointLimit\":3", "\"_stabilityPoint\":0,\"_stabilityPointLimit\":0")
				+ ",\"_worldData\":{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_suppressorIdx\":9,\"_stabilityLevel\":1}}")));
		Play.StartGame();
		Assert.True(Host.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon/SuppressorState/SuppressorLVUP"));
		for (int i = 0; i < 30 && PopupManager.Instance.GetPopup(PopupManager.PopupType.SuppressorUpgrade) == null; i++) EngineLoop.Step();
		Assert.Equal(1, Global.Instance.GetInventory().GetSuppressor(9)._stabilityLevel);
		Assert.Equal("Level 1 reached", Label("SuppressorUpgrade/text_line_mid/Label2"));
		Assert.Equal("Stage 1", Label("Suppressor/AreaInfo/Stability/Desc"));
		Assert.Equal("Max", Label("Suppressor/AreaInfo/Stability/Label"));
		Assert.True(GameObject.Find("SuppressorRoot").transform.Find("CampIcon/SuppressorState/SuppressorMaxLV").gameObject.activeSelf);
		EngineLoop.RunSeconds(2);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SuppressorUpgrade));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>On the world map calcSuppressor is sent at once and then every 60 s: each reply updates the suppressor, its region's stability and the points on the map.</summary>
	[Fact]
	public void RecalculateSuppressorsEveryMinute()
	{
		Play.Serve(World(Stored(9), ("content/suppressor/calcSuppressor.json", "{\"_result\":0,\"_suppressorDataList\":[" + Data(9).Replace("\"_stabilityPoint\":2", "\"_stabilityPoint\":3") + "]}")));
		Play.StartGame();
		Assert.Equal(3, Global.Instance.GetInventory().GetWorld(2)._stabilityPoint);
		Assert.Equal("3", Label("SuppressorRoot/CampIcon/SuppressorState/SuppressorComplete/Label"));
		Play.Serve(World(Stored(9), ("content/suppressor/calcSuppressor.json", "{\"_result\":0,\"_suppressorDataList\":[" + Data(9).Replace("\"_stabilityPoint\":2", "\"_stabilityPoint\":1") + "]}")));
		EngineLoop.RunSeconds(40);
		Assert.Equal(3, Global.Instance.GetInventory().GetSuppressor(9)._stabilityPoint);
		EngineLoop.RunSeconds(45);
		Assert.Equal(1, Global.Instance.GetInventory().GetSuppressor(9)._stabilityPoint);
		Assert.Equal(1, Global.Instance.GetInventory().GetWorld(2)._stabilityPoint);
		Assert.Equal("1", Label("SuppressorRoot/CampIcon/SuppressorState/SuppressorComplete/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Region 2 recommends material 52 (the fuel list's icon): a piece of it counts 3 toward the cap (SUPPRESSOR_RECOMMENDMATERIALVALANCE), another material 1.</summary>
	[Fact]
	public void TheRecommendedMaterialCountsMore()
	{
		Play.Serve(World(Stored(0)));
		Play.StartGame();
		Play.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon");
		Play.Click("Suppressor/Ready");
		Assert.Equal(52, GameObject.Find("Root").GetComponentsInChildren<ItemCard>().Single(c => PathOf(c.transform).Contains("ResourceInfo/ItemIconPosition"))._data._designId);
		ClickCard("SuppressorFuel/ResourceList", 52);
		Assert.Equal("3 / 10", Label("SuppressorFuel/Info/TopLabel/AmountLabel"));
		ClickCard("SuppressorFuel/ResourceList", 51);
		Assert.Equal("4 / 10", Label("SuppressorFuel/Info/TopLabel/AmountLabel"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The fuel cap (10 fuel a cycle): the cycles the missing points need, less the whole cycles loaded, less the loaded remainder; none left refuses Ready.</summary>
	[Theory]
	[InlineData(0, 2, "0 / 10")]
	[InlineData(13, 1, "0 / 7")]
	[InlineData(10, 2, null)]
	public void SuppressorFuelCap(int material, int points, string amount)
	{
		Play.Serve(World(("content/suppressor/getSuppressor.json", "{\"_result\":0,\"_suppressorDataList\":[" + Data(material).Replace("\"_stabilityPoint\":2", "\"_stabilityPoint\":" + points) + "]}")));
		Play.StartGame();
		Host.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon");
		EngineLoop.RunSeconds(1);
		Play.Click("Suppressor/Ready");
		Assert.Equal(amount, Label("SuppressorFuel/Info/TopLabel/AmountLabel"));
	}
}
