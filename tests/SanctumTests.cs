using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Event sanctums (issue 15: A21).
/// </summary>
public class SanctumTests
{
	/// <summary>Sanctum 41 (design 2: 5 runs of 360 item 1, 2 of item 51 a run) on region 2, run once; the player (stat 50, 1 run booked) shares it with users 7 (30) and 8 (10).</summary>
	static string Essence(int myRuns, int myChar = 101)
	{
		return "{\"_idx\":41,\"_essenceId\":2,\"_makeCount\":1,\"_makeItemType\":1,\"_needStatType\":1,\"_materialItemType\":51,\"_materialItemValue\":2,\"_lastProduceTimeDouble\":4102444800000,\"_limitTimeDouble\":4102444800000,\"_essenceState\":1,\"_userList\":["
			+ "{\"_userId\":1,\"_slot\":0,\"_charIdx\":" + myChar + ",\"_charStat\":50,\"_remainCount\":" + myRuns + "},{\"_userId\":7,\"_slot\":1,\"_charIdx\":901,\"_charStat\":30,\"_remainCount\":1},{\"_userId\":8,\"_slot\":2,\"_charIdx\":902,\"_charStat\":10,\"_remainCount\":1}]}";
	}

	static string Detail(int myRuns, int myChar = 101)
	{
		return "{\"_result\":0,\"_eventEssenceIdx\":41,\"_essenceData\":" + Essence(myRuns, myChar) + ",\"_userList\":["
			+ "{\"_userId\":1,\"_slot\":0,\"_charIdx\":101,\"_character\":{\"_idx\":101,\"_designId\":1101,\"_grade\":1,\"_level\":1}},"
			+ "{\"_userId\":7,\"_slot\":1,\"_charIdx\":901,\"_character\":{\"_idx\":901,\"_designId\":1301,\"_grade\":1,\"_level\":1}},"
			+ "{\"_userId\":8,\"_slot\":2,\"_charIdx\":902,\"_character\":{\"_idx\":902,\"_designId\":1302,\"_grade\":1,\"_level\":1}}]}";
	}

	static void OpenSanctum(int stock, params (string, string)[] more)
	{
		Play.Serve(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(new[] {
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_eventEssenceIdx\":41}]}"),
			("content/eventEssence/getEventEssence.json", "{\"_result\":0,\"_eventEssenceDataList\":[" + Essence(1) + "]}"),
			("content/eventEssence/calcEventEssence.json", "{\"_result\":0,\"_essenceData\":" + Essence(1) + "}"),
			("content/eventEssence/getEventEssenceDetail.json", Detail(1)),
			("content/eventEssence/attendEventEssence.json", Detail(4).Replace("\"_result\":0,", "\"_result\":0,\"_itemList\":[{\"_idx\":51,\"_designId\":51,\"_count\":" + (stock - 6) + "}],")),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":51,\"_designId\":51,\"_count\":" + stock + "}]}"),
			("content/eventEssence/deployEventEssence.json", Detail(1, 103)),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":101,\"_characterId\":1101,\"_grade\":1,\"_level\":1},{\"_idx\":102,\"_characterId\":1301,\"_grade\":1,\"_level\":1},{\"_idx\":103,\"_characterId\":1302,\"_grade\":1,\"_level\":1}]}")}, more)));
		Play.StartGame();
		Assert.True(Host.Click("Area2/DungeonPosition/SanctumObj/Sanctum"));
		EngineLoop.RunSeconds(1);
	}

	/// <summary>The sanctum on the map opens PopupEventSanctum: runs left, yield a run, and each slot's share of it by stat (rank bonus 100 each: 140, 120, 100 of 360).</summary>
	[Fact]
	public void OpenASanctum()
	{
		OpenSanctum(10);
		Assert.Equal("4 of 5 runs left", Label("EventSanctum/BottomInfo/CountLabel"));
		Assert.Equal("360 a run", Label("EventSanctum/BottomInfo/AmountLabel"));
		Assert.Equal("140", Label("EventSanctum/BottomInfo/3/Player1/Amount"));
		Assert.Equal("120", Label("EventSanctum/BottomInfo/3/Player2/Amount"));
		Assert.Equal("100", Label("EventSanctum/BottomInfo/3/Player3/Amount"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>JoinBtn opens PopupEventSanctumJoin; Plus stops at the runs left (5 - 1 made - 1 booked = 3); OK checks 2 of item 51 a run against the stock (CheckConsumeSanctumAttend) and only then books them (attendEventEssence), applying the items.</summary>
	[Theory]
	[InlineData(10, 4)]
	[InlineData(5, 5)]
	public void JoinASanctum(int stock, int left)
	{
		OpenSanctum(stock);
		Assert.True(Host.Click("EventSanctum/JoinBtn"));
		for (int i = 0; i < 3; i++) { Assert.True(Host.Click("EventSanctumJoin/Plus")); EngineLoop.RunSeconds(1); }
		Assert.Equal("3", Label("EventSanctumJoin/Count/Label"));
		Assert.True(Host.Click("EventSanctumJoin/OK"));
		EngineLoop.RunSeconds(1);
		Assert.Equal(left, Global.Instance.GetInventory().GetItemFromItemId(51)._count);
		Assert.Equal(stock == left, PopupManager.Instance.GetPopup(PopupManager.PopupType.EventSanctumJoin) != null);
		Assert.Equal(stock == left ? 1 : 4, Global.Instance.GetInventory().GetEventEssence(41).GetEventEssenceUser(1)._remainCount);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The player's slot card opens PopupEventSanctumCharacter on the placed character 101 (produce 2); it previews the share against users 7 (30) and 8 (10) with the rank bonus (100 each): 100 of 336, so 29% and 107 of the 360 a run. Character 103 picked from the list and Setting send deployEventEssence; the reply places it.</summary>
	[Fact]
	public void PlaceASanctumCharacter()
	{
		OpenSanctum(10);
		Assert.True(Host.Click("EventSanctum/BottomInfo/3/Player1/CharacterCardPosition/SelectedCard"));
		EngineLoop.RunSeconds(1);
		Assert.Equal(2, Global.Instance.GetInventory().GetCharacterData(101).getProduce());
		Assert.Equal("29% share", Label("EventSanctumCharacter/EssenceInfo/ShareLabel"));
		Assert.Equal("107 for you a run", Label("EventSanctumCharacter/EssenceInfo/GainLabel"));
		CharacterCard card = System.Linq.Enumerable.First(GameObject.Find("PositionCharacterList").GetComponentsInChildren<CharacterCard>(), c => c._data != null && c._data._idx == 103);
		card.gameObject.SendMessage("OnClick");
		Assert.True(Host.Click("EventSanctumCharacter/Setting"));
		EngineLoop.RunSeconds(1);
		Assert.Equal(103, Global.Instance.GetInventory().GetEventEssence(41).GetEventEssenceUser(1)._charIdx);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.EventSanctumCharacter));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Block offers the lock for design 2's blockade (10 gems) in PopupBuySell; Ok refuses while the shares are taken (3 users; the check reads newEssenceProduction 2's maxCurrentShare, 2), else sends lockEventEssence and the closed site hides Block.</summary>
	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void LockASanctum(bool full, bool locked)
	{
		string others = ",{\"_userId\":7,\"_slot\":1,\"_charIdx\":901,\"_charStat\":30,\"_remainCount\":1},{\"_userId\":8,\"_slot\":2,\"_charIdx\":902,\"_charStat\":10,\"_remainCount\":1}";
		string one = Essence(1).Replace(others, "");
		string site = full ? Essence(1) : one;
		OpenSanctum(10, ("content/eventEssence/getEventEssenceDetail.json", full ? Detail(1) : Detail(1).Replace(others, "")),
			("content/eventEssence/getEventEssence.json", "{\"_result\":0,\"_eventEssenceDataList\":[" + site + "]}"),
			("content/eventEssence/calcEventEssence.json", "{\"_result\":0,\"_essenceData\":" + site + "}"),
			("content/eventEssence/lockEventEssence.json", "{\"_result\":0,\"_essenceData\":" + one.Replace("\"_essenceState\":1", "\"_essenceState\":1,\"_isClosed\":true") + "}"));
		Global.Instance._GameData._cash = 100;
		Assert.True(Host.Click("EventSanctum/Block"));
		Assert.True(Host.Click("BuySell/Ok"));
		EngineLoop.RunSeconds(1);
		Assert.Equal(locked, Global.Instance.GetInventory().GetEventEssence(41)._isClosed);
		Assert.Equal(!locked, Host.Click("EventSanctum/Block"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Cancel asks first; Yes closes the site (closeEventEssence): it leaves the inventory and region 2, and the view closes.</summary>
	[Fact]
	public void CloseASanctum()
	{
		OpenSanctum(10, ("content/eventEssence/closeEventEssence.json", "{\"_result\":0,\"_worldId\":2}"));
		Assert.True(Host.Click("EventSanctum/Cancel"));
		Assert.True(Host.Click("Yes"));
		EngineLoop.RunSeconds(1);
		Assert.Null(Global.Instance.GetInventory().GetEventEssence(41));
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._eventEssenceIdx);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.EventSanctum));
		Assert.Empty(EngineLoop.Errors);
	}
}
