using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The auction house: browsing, buying, filling buy orders, listing, buy orders and cancels, played from the world screen against the server stand-in.</summary>
public class AuctionTests
{
	/// <summary>The body of the first request to PATH that the clicks ("INPUT=text" types) send, or null.</summary>
	static string Sent(string path, params string[] clicks)
	{
		string log = Play.Printed(() =>
		{
			foreach (string name in clicks)
				if (name.Contains('=')) Assert.True(Host.Type(name.Split('=')[0], name.Split('=')[1]));
				else Play.Click(name);
		});
		return log.Split('\n').FirstOrDefault(l => l.StartsWith("POST /" + path));
	}

	/// <summary>Logs in holding 20 Iron Swords and opens the auction house on the server's listing (the replies override).</summary>
	static void OpenAuction(string listing, params (string path, string text)[] replies)
	{
		Play.Serve(new[] { ("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":5,\"_designId\":20001,\"_count\":20}]}"),
			("content/auction/getAuction.json", "{\"_result\":0,\"_page\":1,\"_maxPage\":1,\"_count\":1,\"_listData\":[" + listing + "]}") }.Concat(replies).ToArray());
		Play.StartGame();
		Play.Click("Menus/Shop");
		Play.Click("SubMenus/Shop/Auction");
	}

	/// <summary>
	/// Holding an item card (a finger on it) opens its tooltip: the auction's listing card its drop
	/// tooltip, the sell screen's card its item tooltip. AuctionBuy asks the price of the design and opens
	/// the buy-order form, whose OK and the fee confirmation send sellAuction as a buy order for the total;
	/// the server's gold applies.
	/// </summary>
	[Theory]
	[InlineData("Menus/Shop SubMenus/Shop/Auction", "Auction/Info/PositionCard/ItemCard", "Prefab_ItemDropToolTip", "InvenInfo", "20")]
	[InlineData("Control Item Sell_Upgrade/Sell", "ItemSell/PositionList/ItemList/ScrollView/Col/0/0", "Prefab_ItemToolTip", "Count", "Owned: 20")]
	public void TooltipAuctionBuyPostsABuyOrder(string opener, string cardPath, string tip, string count, string owned)
	{
		Play.Serve(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":5,\"_designId\":20001,\"_count\":20}]}"),
			("content/auction/getAuction.json", "{\"_result\":0,\"_page\":1,\"_maxPage\":1,\"_count\":1,\"_listData\":[{\"_idx\":9,\"_userId\":2,\"_itemId\":20001,\"_itemCount\":2,\"_itemPrice\":12000,\"_type\":1}]}"),
			("content/auction/getAuctionPrice.json", "{\"_result\":0,\"_BUY\":true,\"_itemIdx\":0,\"_itemId\":20001,\"_priceEachCount\":4000}"),
			("content/auction/sellAuction.json", "{\"_result\":0,\"_BUY\":true,\"_itemId\":20001,\"_gold\":2000,\"_cash\":100,\"_auctionActionPoint\":4}"));
		Play.StartGame();
		foreach (string name in opener.Split(' '))
			Play.Click(name);
		GameObject card = EngineLoop.AllObjects().First(g => Play.PathOf(g.transform).EndsWith("/" + cardPath));
		Input.Touches.Add(new Touch { position = new Vector2(100, 100) });
		card.SendMessage("OnPress", true);
		EngineLoop.RunSeconds(1);
		Input.Touches.Clear();
		card.SendMessage("OnPress", false);
		Assert.Equal(owned, Play.Label(tip + "/Info/" + count));

		Assert.Contains("\"_BUY\":true,\"_itemIdx\":0,\"_itemId\":20001,", Sent("content/auction/getAuctionPrice/", tip + "/Info/AuctionBuy"));
		Assert.Equal("4000", Play.Label("AuctionSell/ItemInfo/Price"));
		Play.Click("AuctionSell/Count/Plus");
		Assert.Equal("8000", Play.Label("AuctionSell/PriceSum/Label"));
		string body = Sent("content/auction/sellAuction/", "AuctionSell/OK", "BuySell/Ok");

		Assert.Contains("\"_BUY\":true,\"_itemIdx\":0,\"_itemId\":20001,\"_itemCount\":2,", body);
		Assert.Contains("\"_price\":8000", body);
		Assert.Equal(2000, Global.Instance._GameData._gold);
		Assert.Equal(4, Global.Instance._GameData._auctionActionPoint);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.AuctionSell));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// On the sale-state tab the player's own listing (type 1) or buy order (type 2) is cancelled after a Yes:
	/// cancelAuction goes to its side; an entry already sold is refused with the server's reason.
	/// </summary>
	[Theory]
	[InlineData(1, 0, "false", "Msg: Listing cancelled.")]
	[InlineData(2, 0, "true", "Msg: Listing cancelled.")]
	[InlineData(1, 13, "false", "Prefab_InstanceMsg/Msg: Already sold to another player.")]
	public void CancelsOwnListingOrBuyOrder(int type, int result, string buy, string shown)
	{
		OpenAuction("{\"_idx\":8,\"_userId\":1,\"_itemId\":20001,\"_itemCount\":2,\"_itemPrice\":25000,\"_type\":" + type + "}",
			("content/auction/cancelAuction.json", "{\"_result\":" + result + "}"));
		Play.Click("TabSell/Off");
		Assert.Equal("1/1", Play.Label("SortSet_Sell/CountLabel"));

		Play.Click("Info/Cancel");
		Assert.Contains("\"_BUY\":" + buy + ",\"_auctionIdx\":8,", Sent("content/auction/cancelAuction/", "MsgBox_Two/Yes"));

		Assert.Contains(shown, Host.Show());
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The list controls ask the server again with their setting: Next the following page (none past
	/// the last), a price sort its column, a partial name search the ids of the items it matches, the
	/// category filter the chosen type (another category drops it), the equipment filter its price range (an inverted one closed
	/// up to the minimum) and enchant choice.
	/// </summary>
	[Theory]
	[InlineData(2, "Page/Next/Button", "\"_page\":2,")]
	[InlineData(1, "Page/Next/Button", null)]
	[InlineData(1, "SortSet_Buy/Price2", "\"_sort\":2,\"_isAscend\":false,")]
	[InlineData(1, "SortSet_Buy/NameInput=Iron SortSet_Buy/Search", "\"_search\":\"Iron\", \"_searchItemIdList\":[20001]")]
	[InlineData(1, "SortSet_Buy/Sort1 Filter1/Button2 Tab2/Position/1,1/Button AuctionFilter/OK", "\"_mainType\":1,\"_type\":1,\"_subType\":1,")]
	[InlineData(1, "SortSet_Buy/Sort1 Filter1/Button2 Tab2/Position/1,1/Button Filter1/Button3 AuctionFilter/OK", "\"_mainType\":2,\"_type\":0,\"_subType\":0,")]
	[InlineData(1, "SortSet_Buy/Sort3 MinimumPrice=1000 MaximumPrice=500 EnchantOnly AuctionEquipFilter/OK", "\"_priceMin\":1000,\"_priceMax\":1000,\"_enchantMin\":-1,\"_enchantMax\":-1,\"_magicType\":1,")]
	public void ListControlsRequestTheirSetting(int pages, string controls, string sent)
	{
		const string listing = "{\"_idx\":9,\"_userId\":2,\"_itemId\":20001,\"_itemCount\":2,\"_itemPrice\":12000,\"_type\":2}";
		OpenAuction(listing, ("content/auction/getAuction.json", "{\"_result\":0,\"_page\":1,\"_maxPage\":" + pages + ",\"_count\":1,\"_listData\":[" + listing + "]}"));

		string body = Sent("content/auction/getAuction/", controls.Split(' '));

		if (sent == null)
			Assert.Null(body);
		else
			foreach (string part in sent.Split(' '))
				Assert.Contains(part, body);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Another player's buy order for 2 swords at 15,000 shows what the seller gets after the
	/// commission (AUCTION_COMMISSION 1 / 10000: 1.5 rounds to even, 2), and filling it applies the
	/// server's gold and inventory.
	/// </summary>
	[Fact]
	public void AuctionFillsABuyOrderForItsPriceLessCommission()
	{
		OpenAuction("{\"_idx\":7,\"_userId\":2,\"_itemId\":20001,\"_itemCount\":2,\"_itemPrice\":15000,\"_type\":2}",
			("content/auction/buyAuction.json", "{\"_result\":0,\"_gold\":24998,\"_cash\":100,\"_itemList\":[{\"_idx\":5,\"_designId\":20001,\"_count\":18}]}"));
		Assert.Equal("14998", Play.Label("PopupRoot/Popup_Auction_Parent/Auction/Info/Price/Label"));
		Assert.Equal("7499", Play.Label("PopupRoot/Popup_Auction_Parent/Auction/PositionList/7,2/Info/UnitPrice"));

		Play.Click("Info/Sell");
		Play.Click("BuySell/Ok");

		Assert.Equal(24998, Global.Instance._GameData._gold);
		Assert.Equal(18, Global.Instance.GetInventory().GetItemCount(20001));
		Assert.Equal("24,998", Play.Label("PopupRoot/Popup_Auction_Parent/Auction/Money/Count"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Listing swords at the server's price of 12,500 each: the total, the commission
	/// (total x AUCTION_COMMISSION / 10000, halves to even) and the profit follow the count.
	/// </summary>
	[Theory]
	[InlineData(0, "12500", "1", "12499")]
	[InlineData(1, "25000", "2", "24998")]
	[InlineData(2, "37500", "4", "37496")]
	public void AuctionSellPreviewsTotalCommissionAndProfit(int plus, string total, string tax, string profit)
	{
		OpenAuction("", ("content/auction/getAuctionPrice.json", "{\"_result\":0,\"_itemIdx\":5,\"_itemId\":20001,\"_priceEachCount\":12500}"));
		PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction).SellItem(5, null);
		EngineLoop.RunSeconds(1);

		for (int i = 0; i < plus; i++)
			Play.Click("AuctionSell/Count/Plus");

		const string Sell = "PopupRoot/Popup_AuctionSell_Parent/AuctionSell/";
		Assert.Equal(total, Play.Label(Sell + "PriceSum/Label"));
		Assert.Equal(tax, Play.Label(Sell + "Tex/Label"));
		Assert.Equal(profit, Play.Label(Sell + "Profit/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Listing two swords picked from the bag (ItemSellect, Sell_Auction): the form shows the free listings held (5) beside the daily allowance (AUCTION_DEFAULTTICKET 1); OK, then the fee confirmation, sends the total and applies the server's bag and free listings.</summary>
	[Fact]
	public void AuctionListsAnItemForSale()
	{
		OpenAuction("", ("content/auction/getAuctionPrice.json", "{\"_result\":0,\"_itemIdx\":5,\"_itemId\":20001,\"_priceEachCount\":12500}"),
			("content/auction/sellAuction.json", "{\"_result\":0,\"_itemIdx\":5,\"_itemId\":20001,\"_gold\":10000,\"_cash\":100,\"_auctionActionPoint\":4,\"_itemList\":[{\"_idx\":5,\"_designId\":20001,\"_count\":18}]}"));
		Play.Click("Auction/ItemSellect");
		Play.Click("ItemInfo/Sell_Auction");
		Assert.Equal("5 free", Play.Label("AuctionSell/Charge/Label"));
		Assert.Equal("Free listings a day: 1", Play.Label("AuctionSell/ChargeFreeLabel"));
		Play.Click("AuctionSell/Count/Plus");

		Play.Click("AuctionSell/OK");
		Play.Click("BuySell/Ok");

		Assert.Equal(18, Global.Instance.GetInventory().GetItemCount(20001));
		Assert.Equal(4, Global.Instance._GameData._auctionActionPoint);
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupAuctionSell>(PopupManager.PopupType.AuctionSell));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>With every grade turned off in the grade filter, the list empties without asking the server.</summary>
	[Fact]
	public void AuctionGradeFilterWithNoGradeEmptiesTheList()
	{
		OpenAuction("{\"_idx\":7,\"_userId\":2,\"_itemId\":20001,\"_itemCount\":2,\"_itemPrice\":15000,\"_type\":2}");
		Transform auction = GameObject.Find("Root").transform.Find("PopupRoot/Popup_Auction_Parent/Auction");
		Assert.NotNull(auction.Find("PositionList/7,2"));

		Play.Click("SortSet_Buy/Sort2");
		Play.Click("AuctionGrade/Filter1/Button1");
		Play.Click("AuctionGrade/OK");

		Assert.Equal(0, auction.Find("PositionList").childCount);
		Assert.True(auction.Find("NoList_Buy").gameObject.activeSelf);
		Assert.Equal(0, Option.GetOptionAuctionGrade(Option.OptionType.AuctionGrade, 1, 1));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// On the buy tab another player's listing of 2 swords for 12,000: with the gold, Buy, Ok sends
	/// buyAuction and the server's gold and bag apply; short of gold nothing is asked or sent.
	/// </summary>
	[Theory]
	[InlineData(20000, 8000, 22)]
	[InlineData(11999, 11999, 20)]
	public void AuctionBuysAListedItem(long gold, long left, int swords)
	{
		OpenAuction("{\"_idx\":9,\"_userId\":2,\"_itemId\":20001,\"_itemCount\":2,\"_itemPrice\":12000,\"_type\":1}",
			("content/auction/buyAuction.json", "{\"_result\":0,\"_gold\":8000,\"_cash\":100,\"_itemList\":[{\"_idx\":5,\"_designId\":20001,\"_count\":22}]}"));
		Play.Click("TabBuy/Off");
		Global.Instance._GameData._gold = gold;
		Play.Click("Info/Buy");
		Assert.Equal(gold >= 12000, Host.Click("BuySell/Ok"));
		EngineLoop.RunSeconds(2);

		Assert.Equal(left, Global.Instance._GameData._gold);
		Assert.Equal(swords, Global.Instance.GetInventory().GetItemCount(20001));
		Assert.Empty(EngineLoop.Errors);
	}
}
