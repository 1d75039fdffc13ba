/*
 * Tests the item bag popup that opens from the world's Control menu. OpenBag serves a default
 * getItem reply ahead of each test's own files, starts the game and returns the ItemInfo popup.
 * OpenUpgrade builds on it to open the upgrade popup on item 33. Each flow test clicks through the
 * popups, lets the served reply return and then checks inventory, gold and labels.
 * ItemCostChecksReportTheShortage skips the popups and runs the cost checks directly on an item
 * built by hand.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Items: the item bag from the world menu, selling a divided stack and using a ticket.
/// </summary>
public class ItemTests
{
	/// <summary>
	/// The default bag holds two stacks: idx 31 (design 1201) with 5 items and idx 32 (design 1202)
	/// with 1 item.
	/// </summary>
	const string Bag = "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_designId\":1201,\"_count\":5},{\"_idx\":32,\"_designId\":1202,\"_count\":1}]}";

	/// <summary>Starts the game on the test's data and opens Control → Item.</summary>
	static PopupItemInfo OpenBag(params (string, string)[] files)
	{
		// Prepend puts the default bag reply ahead of the test's own files, so a test may also
		// pass its own getItem.json.
		Play.Serve(files.Prepend(("content/item/getItem.json", Bag)).ToArray());
		Play.StartGame();
		Host.Click("Control");
		Host.Click("Item");
		// This one second of simulated frames lets the ItemInfo popup open before its script is
		// fetched.
		EngineLoop.RunSeconds(1f);
		return PopupManager.Instance.GetPopupScript<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
	}

	/// <summary>
	/// Transform.Find returns null for a wrong path, so a mistyped path fails here with a
	/// NullReferenceException.
	/// </summary>
	static string Text(Component root, string path) => root.transform.Find(path).GetComponent<UILabel>().text;

	[Fact]
	public void SellADividedStackSendsTheCountAndAppliesTheReply()
	{
		// The served reply leaves stack 31 with 1 item and sets gold to 10100; the asserts at the
		// end check exactly these values.
		OpenBag(("content/item/sellItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_designId\":1201,\"_count\":1}],\"_gold\":10100}"));

		Play.Click("Sell_Upgrade/Sell");
		Play.Click("ItemSell/PositionList/ItemList/ScrollView/Col/0/0");
		// The divide popup starts on the whole stack; Down takes one back.
		PopupItemDivide divide = PopupManager.Instance.GetPopupScript<PopupItemDivide>(PopupManager.PopupType.ItemDivide);
		Assert.Equal("5", Text(divide, "PositionAfter/Count"));
		Assert.True(Host.Click("Down"));
		// After Down the popup shows 4 to sell and 1 kept back, which matches the 1 left in the
		// reply.
		Assert.Equal("4", Text(divide, "PositionAfter/Count"));
		Assert.Equal("1", Text(divide, "PositionBefore/Count"));
		Play.Click("OK");

		PopupItemSell sell = PopupManager.Instance.GetPopupScript<PopupItemSell>(PopupManager.PopupType.ItemSell);
		// The sell list now holds one entry out of 60 slots, and its result label shows 100.
		Assert.Equal("1 / 60", Text(sell, "Info/TopLabel/ItemCount/Label"));
		Assert.Equal("100", Text(sell, "Info/TopLabel/Result/Label"));
		Play.Click("ItemSell/Sell");
		Play.Click("Ok", 2f);

		Assert.Equal(1, Global.Instance.GetInventory().GetItemData(31)._count);
		Assert.Equal(10100, Global.Instance._GameData._gold);
		// After the sale the list's result label drops back to 0.
		Assert.Equal("0", Text(sell, "Info/TopLabel/Result/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void UsingACharacterTicketAddsTheCharacterAndShowsIt()
	{
		// The reply sets ticket 32's count to 0 and adds character 13.
		OpenBag(("content/item/useItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":32,\"_designId\":1202,\"_count\":0}],\"_characterList\":[{\"_idx\":13,\"_characterId\":1201,\"_grade\":1,\"_level\":1}]}"));

		Play.Click("ItemInfo/PositionList/ItemList/ScrollView/Col/0/1");
		Play.Click("Sell_Use/Use", 3f);

		Assert.NotNull(Global.Instance.GetInventory().GetCharacterDataOnlyOwner(13));
		// A stack whose count drops to 0 leaves the inventory, so GetItemData returns null.
		Assert.Null(Global.Instance.GetInventory().GetItemData(32));
		PopupCharacterGet got = PopupManager.Instance.GetPopupScript<PopupCharacterGet>(PopupManager.PopupType.CharacterGet);
		Assert.Equal("Character 1[-]", Text(got, "Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Opens the bag with item 1201 ×5 and two of equipment 1203, then the upgrade popup on item 33.</summary>
	static PopupItemUpgrade OpenUpgrade(params (string, string)[] files)
	{
		PopupItemInfo popup = OpenBag(files.Prepend(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_designId\":1201,\"_count\":5},{\"_idx\":33,\"_designId\":1203,\"_count\":1},{\"_idx\":34,\"_designId\":1203,\"_count\":1}]}")).ToArray());
		// Card order isn't assumed. The first three cards are searched for the one holding item
		// 33, and First throws if none has it.
		int card = Enumerable.Range(0, 3).First(i => popup.transform.Find("PositionList/ItemList/ScrollView/Col/0/" + i).GetComponent<ItemCard>()._data._idx == 33);
		Host.Click("ItemInfo/PositionList/ItemList/ScrollView/Col/0/" + card);
		EngineLoop.RunSeconds(1f);
		Host.Click("Sell_Upgrade/Upgrade");
		EngineLoop.RunSeconds(1f);
		return PopupManager.Instance.GetPopupScript<PopupItemUpgrade>(PopupManager.PopupType.ItemUpgrade);
	}

	[Fact]
	public void EnchantWithAMaterialRaisesTheLevelAndUsesTheCost()
	{
		// The reply marks target 33 as enchanted, material 34 as used up (count 0) and stack 31 as
		// down from 5 to 3.
		PopupItemUpgrade upgrade = OpenUpgrade(("content/item/enchantItem.json", "{\"_result\":0,\"_targetItemIdx\":33,\"_targetItemId\":1203,\"_isSuccess\":true,\"_listData\":[{\"_idx\":34,\"_designId\":1203,\"_count\":0},{\"_idx\":31,\"_designId\":1201,\"_count\":3}]}"));

		// Before any material is chosen, the upgrade tab shows 25.
		Assert.Equal("25", Text(upgrade, "UpgradeRoot/Stat/Percent"));
		// The material picker lists only the other item of the same design.
		Play.Click("SubItem/ItemCard/Prefab_ItemCard");
		Play.Click("ItemUpgrade_Select/Select");
		Play.Click("UpgradeGo", 3f);

		Assert.Equal(1, Global.Instance.GetInventory().GetItemData(33)._enchantLevel);
		Assert.Null(Global.Instance.GetInventory().GetItemData(34));
		Assert.Equal(3, Global.Instance.GetInventory().GetItemData(31)._count);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AwakeningWritesTheMagicOnTheItem()
	{
		PopupItemUpgrade upgrade = OpenUpgrade(("content/item/magicItem.json", "{\"_result\":0,\"_targetItemIdx\":33,\"_magicId\":5,\"_magicClientId\":1,\"_listData\":[{\"_idx\":31,\"_designId\":1201,\"_count\":3}]}"));

		Play.Click("Tab/Enchant/Tab");
		// NoEnchantStat shows while item 33 has no magic; the assert after the reply expects it
		// hidden once magic 5 is written.
		Assert.True(upgrade.transform.Find("EnchantRoot/Stat/NoEnchantStat").gameObject.activeSelf);
		Play.Click("EnchantGo", 3f);

		Assert.Equal(5, Global.Instance.GetInventory().GetItemData(33)._magicId);
		Assert.Equal(3, Global.Instance.GetInventory().GetItemData(31)._count);
		Assert.False(upgrade.transform.Find("EnchantRoot/Stat/NoEnchantStat").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Traced rows for an upgrade at level 0: 100 gold with 2 materials completes, 99 gold gives a
	/// gold shortage and 1 material gives an item shortage. Enchant rows pass 0 gold, and only the
	/// material count decides their result.
	/// </summary>
	[Theory]
	[InlineData("upgrade", 0, 100, 2, CheckConsume.eResult.result_Completed)]	// level 1 asks 100 gold and two of item 1201
	[InlineData("upgrade", 0, 99, 2, CheckConsume.eResult.result_require_Gold)]
	[InlineData("upgrade", 0, 100, 1, CheckConsume.eResult.result_require_Item)]
	[InlineData("upgrade", 2, 0, 0, CheckConsume.eResult.result_Completed)]	// at the top level nothing is asked
	[InlineData("enchant", 0, 0, 2, CheckConsume.eResult.result_Completed)]
	[InlineData("enchant", 0, 0, 1, CheckConsume.eResult.result_require_Item)]
	public void ItemCostChecksReportTheShortage(string kind, byte level, long gold, long material, CheckConsume.eResult expected)
	{
		// No files are passed here, so the default replies serve the start-up.
		Play.Serve();
		Play.StartGame();
		Global.Instance._GameData._gold = gold;
		// Material stack 51 holds the row's count of design 1201, and it is the only item in the
		// inventory.
		Global.Instance.GetInventory().changeItemListData(new List<Item> { new Item { _idx = 51, _designId = 1201, _count = material } });
		// The base item is never added to the inventory; only its design and enchant level feed
		// the check.
		Item baseItem = new Item { _idx = 52, _designId = 1203, _count = 1, _enchantLevel = level };

		// The check classes are added with AddComponent, which needs a GameObject to hold them.
		GameObject go = new GameObject("Check");
		CheckConsume check;
		if (kind == "upgrade")
		{
			CheckConsumeItemUpgrade upgrade = go.AddComponent<CheckConsumeItemUpgrade>();
			upgrade.init(baseItem, null);
			check = upgrade;
		}
		else
		{
			CheckConsumeItemEnchant enchant = go.AddComponent<CheckConsumeItemEnchant>();
			enchant.init(baseItem, null);
			check = enchant;
		}

		Assert.Equal(expected, check.check());
	}

	[Theory]
	[InlineData("Filter/All", 3)]
	[InlineData("Filter/Equip", 1)]
	[InlineData("Filter/Material", 1)]
	[InlineData("Filter/Etc", 1)]
	[InlineData("Filter/Ore", 0)]
	public void TypeFiltersKeepTheirItemType(string filter, int shown)
	{
		// The bag holds three designs (1201, 1202, 1203), so All lists 3 and each type filter
		// keeps at most one of them.
		PopupItemInfo popup = OpenBag(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_designId\":1201,\"_count\":5},{\"_idx\":32,\"_designId\":1202,\"_count\":1},{\"_idx\":33,\"_designId\":1203,\"_count\":1}]}"));

		Play.Click(filter);

		Assert.Equal(shown, popup.getItemList().GetViewListCount());
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>Holding the shown item's card opens its drop tooltip (the item, how many are owned, where it is found); ShopBuy goes to the shop that sells it.</summary>
	[Fact]
	public void HoldingTheCardShowsWhereTheItemIsFound()
	{
		PopupItemInfo popup = OpenBag(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_designId\":1,\"_count\":2}]}"));
		// Sending OnPress with true simulates a press on the shown item's card, and 0.2 s of
		// frames lets the tooltip open.
		popup.transform.Find("Info/PositionCard/ItemCard").gameObject.SendMessage("OnPress", true);
		EngineLoop.RunSeconds(0.2f);

		Assert.Equal(TableManager.String(TableManager.Instance.GetDesignItem(1)._name), Play.Label("Prefab_ItemDropToolTip/Info/Name"));
		Assert.Equal("10000", Play.Label("Prefab_ItemDropToolTip/Info/InvenInfo"));
		// The drop list must contain the formatted shop line followed by a newline.
		Assert.Contains(string.Format(TableManager.String(62501), TableManager.String(62598)) + "\n", Play.Label("Prefab_ItemDropToolTip/Info/ScrollView/Label"));
		Play.Click("Prefab_ItemDropToolTip/Info/ShopBuy", 0.5f);
		// ShopBuy may open either a shop confirm popup or a quick shop list, so the test accepts
		// either.
		Assert.True(PopupManager.Instance.GetPopup(PopupManager.PopupType.ShopConfirm) != null || PopupManager.Instance.GetPopup(PopupManager.PopupType.QuickShopList) != null);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>The awakening picker's Equip tab lists the battle characters; a slot of the first one is picked and awakened in place.</summary>
	[Fact]
	public void AwakeningAnEquippedItemPicksItFromTheCharactersSlot()
	{
		// Character 11 holds design 1203 in slot 2 with no item idx, so the awakening targets the
		// character's slot.
		PopupItemUpgrade upgrade = OpenUpgrade(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1201,\"_grade\":1,\"_level\":1,\"_itemSlot2\":{\"_designId\":1203,\"_count\":1}}]}"),
			("content/item/magicItem.json", "{\"_result\":0,\"_targetCharacterIdx\":11,\"_targetCharacterEquipSlot\":2,\"_magicId\":5,\"_magicClientId\":1,\"_listData\":[{\"_idx\":31,\"_designId\":1201,\"_count\":3}]}"));
		Host.Click("Tab/Enchant/Tab");
		EngineLoop.RunSeconds(1f);
		Play.Click("EnchantRoot/MainItem/ItemCard/Prefab_ItemCard");
		Assert.True(Host.Click("Tab/Equip/Tab"));
		Assert.True(Host.Click("EquipRoot/Item/Grid/1"));
		Play.Click("ItemUpgrade_Select/Select");

		// Printed captures the log written during the click, including the request body sent for
		// magicItem.
		string log = Play.Printed(() => Play.Click("EnchantGo", 3f));

		// The request sends item idx 0 together with the character and slot, so the server writes
		// the magic into the slot.
		Assert.Contains("\"_targetItemIdx\":0,\"_targetItemId\":1203,", log);
		Assert.Contains("\"_targetCharacterIdx\":11,\"_targetCharacterId\":1201,\"_targetCharacterEquipSlot\":2", log);
		// The reply's magic id 5 lands on the item in character 11's second slot.
		Assert.Equal(5, Global.Instance.GetInventory().GetCharacterDataOnlyOwner(11)._itemSlot2._magicId);
		Assert.Empty(EngineLoop.Errors);
	}
}
