using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Suppressors (issue 15: A19).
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
		Assert.True(Host.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon"));
		EngineLoop.RunSeconds(1);
		Assert.Equal("Stage 0", Label("Suppressor/AreaInfo/Stability/Desc"));
		Assert.Equal("2 / 3", Label("Suppressor/AreaInfo/Stability/Label"));
		Assert.Equal("10 fuel a cycle", Label("Suppressor/BottomInfo/UseResourceLabel"));
		Assert.Equal("0 cycles ready", Label("Suppressor/BottomInfo/AmountLabel"));
		Assert.True(Host.Click("Suppressor/Ready"));
		EngineLoop.RunSeconds(1);
		Assert.Equal("1 cycles to go", Label("SuppressorFuel/Info/TopLabel/RemainCountLabel"));
		Assert.Equal("0 / 1", Label("SuppressorFuel/Info/TopLabel/AmountLabel"));
		ClickCard("SuppressorFuel/ResourceList", 51);
		ClickCard("SuppressorFuel/ResourceList", 52);
		Assert.Equal("1 / 1", Label("SuppressorFuel/Info/TopLabel/AmountLabel"));
		Assert.Equal("1 cycles", Label("SuppressorFuel/Info/TopLabel/CountLabel"));
		Assert.True(Host.Click("SuppressorFuel/Fuel"));
		EngineLoop.RunSeconds(2);
		Assert.Equal(10, Global.Instance.GetInventory().GetSuppressor(9)._setMaterial);
		Assert.Equal("1 cycles ready", Label("Suppressor/BottomInfo/AmountLabel"));
		Assert.Equal(1, Global.Instance.GetInventory().GetItemFromItemId(52)._count);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>With no character the suppressor idles; its card opens PopupSuppressorCharacter, where a picked character previews its cycle (60 min, 10 fuel); Setting sends deploySuppressor and PopupSuppressor shows the reply's character at work.</summary>
	[Fact]
	public void AssignASuppressorCharacter()
	{
		Play.Serve(World(Stored(0, 0), ("content/suppressor/deploySuppressor.json", "{\"_result\":0,\"_data\":" + Data(0, 103) + "}")));
		Play.StartGame();
		Assert.True(Host.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon"));
		EngineLoop.RunSeconds(1);
		Assert.Equal("Idle", Label("Suppressor/BottomInfo/NextTimeLabel"));
		Assert.True(Host.Click("Suppressor/BottomInfo/CharacterCardPosition/Prefab_CharacterCard"));
		EngineLoop.RunSeconds(1);
		CharacterCard card = System.Linq.Enumerable.First(GameObject.Find("PositionCharacterList").GetComponentsInChildren<CharacterCard>(), c => c._data != null && c._data._idx == 103);
		card.gameObject.SendMessage("OnClick");
		Assert.Equal("60 min a cycle", Label("SuppressorCharacter/EssenceInfo/TimeLabel"));
		Assert.Equal("10 fuel a cycle", Label("SuppressorCharacter/EssenceInfo/UseResourceLabel"));
		Assert.True(Host.Click("SuppressorCharacter/Setting"));
		EngineLoop.RunSeconds(1);
		Assert.Equal(103, Global.Instance.GetInventory().GetSuppressor(9)._characterIdx);
		Assert.Equal("60 min a cycle", Label("Suppressor/BottomInfo/TimeLabel"));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SuppressorCharacter));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Cancel asks first; Yes sends destroySuppressor, and the reply removes the suppressor from region 2 and its mark from the map, closing the popup behind the demolish effect.</summary>
	[Fact]
	public void DismantleASuppressor()
	{
		Play.Serve(World(Stored(9), ("content/suppressor/destroySuppressor.json", "{\"_result\":0,\"_idx\":9}")));
		Play.StartGame();
		Assert.True(Host.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon"));
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("Suppressor/Cancel"));
		Assert.True(Host.Click("Yes"));
		EngineLoop.RunSeconds(3);
		Assert.Null(Global.Instance.GetInventory().GetSuppressor(9));
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._suppressorIdx);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.Suppressor));
		Assert.False(Host.Click("Area2/EtcPosition/Etc/SuppressorRoot/CampIcon"));
		Assert.Empty(EngineLoop.Errors);
	}
}
