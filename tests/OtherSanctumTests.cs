using UnityEngine;
using Xunit;

/// <summary>
/// Other-world sanctums after they are opened: locked for gems, closed, recalculated on the
/// tile's timer and their production collected. Design 3's card turns its axis on a looping clip
/// that each tile refresh plays again.
/// </summary>
public class OtherSanctumTests
{
	const string Tile = "World/WorldRoot/World/Tile1/";

	static string Essence(string extra, string users = OtherWorldTests.Users)
	{
		return "{\"_idx\":41,\"_essenceId\":3,\"_makeCount\":1,\"_makeItemType\":1301" + extra + ",\"_userList\":" + users + "}";
	}

	static Transform Find(string path) { return GameObject.Find("Root").transform.Find(path); }

	/// <summary>A lock bought for gems closes the sanctum to others: the popup drops its Block button and the card keeps its turning axis.</summary>
	[Fact]
	public void LockedSanctumDropsItsBlockButton()
	{
		OtherWorldTests.OpenSanctum(3, OtherWorldTests.Users, ("content/newEssence/lockNewEssence.json", "{\"_result\":0,\"_itemList\":[{\"_designId\":9,\"_count\":99}],\"_essenceData\":" + Essence(",\"_isClosed\":true") + "}"));
		Global.Instance._GameData._cash = 100;
		Assert.True(Host.Click("Sanctum/Block"));
		Play.Click("BuySell/Ok", 2);
		Assert.True(Global.Instance.GetInventory().GetNewEssence(41)._isClosed);
		Assert.Equal(99, Global.Instance._GameData._cash);
		Assert.False(Find("PopupRoot/Popup_Sanctum_Parent/Sanctum/Block").gameObject.activeSelf);
		Assert.True(Find(Tile + "SanctumObj/Sanctum/axis").GetComponent<Animation>().IsPlaying("SanctumAxis"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Closing a sanctum removes it from the inventory and its tile, closes the popup and takes its card off the map.</summary>
	[Fact]
	public void ClosedSanctumLeavesItsTile()
	{
		OtherWorldTests.OpenSanctum(3, OtherWorldTests.Users, ("content/newEssence/closeNewEssence.json", "{\"_result\":0,\"_worldId\":1,\"_tileIdx\":11,\"_tileId\":1,\"_newEssenceIdx\":41,\"_newEssenceId\":3}"));
		Assert.True(Host.Click("Sanctum/Cancel"));
		Play.Click("MsgBox_Two/Yes", 2);
		Assert.Null(Global.Instance.GetInventory().GetNewEssence(41));
		Assert.Equal(0, Global.Instance.GetInventory().GetOtherWorldTile(1)._newEssenceIdx);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.Sanctum));
		Assert.Null(Find(Tile + "SanctumObj"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The tile recalculates its sanctum when the map opens (calcNewEssence): 30 made for the player
	/// shows the reward to touch; touching it collects the 30 into the inventory and shows "+30".
	/// </summary>
	[Fact]
	public void RecalculatedProductionIsCollectedFromTheTile()
	{
		string made = OtherWorldTests.Users.Replace("\"_remainCount\":2", "\"_remainCount\":2,\"_getEssence\":30");
		OtherWorldTests.Enter(("content/otherworld/GetTile.json", OtherWorldTests.Tiles(",\"_newEssenceIdx\":41,\"_newEssenceId\":3")),
			("content/newEssence/getNewEssence.json", "{\"_result\":0,\"_essenceDataList\":[" + Essence("") + "]}"),
			("content/newEssence/calcNewEssence.json", "{\"_result\":0,\"_essenceData\":" + Essence("", made) + "}"),
			("content/newEssence/getNewEssenceProduction.json", "{\"_result\":0,\"_getEssence\":30,\"_essenceData\":" + Essence("") + ",\"_itemList\":[{\"_idx\":901,\"_designId\":1301,\"_count\":30}]}"));
		Assert.Equal(30, Global.Instance.GetInventory().GetNewEssence(41).GetEventEssenceUser(1)._getEssence);
		Assert.True(Find(Tile + "SanctumObj/RewardTouch").gameObject.activeSelf);
		Assert.True(Host.Click("SanctumObj/RewardTouch"));
		EngineLoop.Step(3);
		Assert.Equal(30, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.False(Find(Tile + "SanctumObj/RewardTouch").gameObject.activeSelf);
		Assert.Equal("+30", Play.Label("Tile1/Prefab_ExpeditionVisitorReward/Reward/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The player's slot card opens PopupSacntumCharacter; character 13 (a manager) picked from the list can be equipped there (ItemEquipt), and Setting sends deployNewEssence, whose reply places it and closes the popup.</summary>
	[Fact]
	public void PlaceACharacterInTheSanctum()
	{
		string placed = OtherWorldTests.Users.Replace("\"_charIdx\":11", "\"_charIdx\":13");
		OtherWorldTests.OpenSanctum(2, OtherWorldTests.Users, ("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1},{\"_idx\":13,\"_characterId\":1302,\"_grade\":1,\"_level\":1}]}"),
			("content/newEssence/deployNewEssence.json", "{\"_result\":0,\"_essenceData\":" + Essence("", placed).Replace("\"_essenceId\":3", "\"_essenceId\":2") + ",\"_userList\":" + placed + "}"));
		Play.Click("Sanctum/BottomInfo/2/Player1/CharacterCardPosition/SelectedCard");
		CharacterCard card = System.Linq.Enumerable.First(GameObject.Find("PositionCharacterList").GetComponentsInChildren<CharacterCard>(), c => c._data != null && c._data._idx == 13);
		card.gameObject.SendMessage("OnClick");
		Play.Click("SacntumCharacter/ItemEquipt");
		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.ItemEquip));
		Play.Click("SacntumCharacter/Setting");
		Assert.Equal(13, Global.Instance.GetInventory().GetNewEssence(41).GetEventEssenceUser(1)._charIdx);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SacntumCharacter));
		Assert.Empty(EngineLoop.Errors);
	}
}
