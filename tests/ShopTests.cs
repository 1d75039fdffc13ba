using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shops, their purchase confirmations and billing, the draw shop, the auction house and the
/// mailbox (issue 20), played from the world screen against the server stand-in.
/// </summary>
public class ShopTests
{
	const string Cell = "PromotionList/ScrollView/Row/";

	/// <summary>Logs in, then World's menu Shop → Normal: the Shop scene on the promotion tab.</summary>
	static void OpenShop()
	{
		Play.StartGame();
		Click("Menus/Shop");
		Click("SubMenus/Shop/Normal");
		EngineLoop.RunSeconds(3);
	}

	static void Click(string name)
	{
		Assert.True(Host.Click(name), name);
		EngineLoop.RunSeconds(1);
	}

	static string Label(string path)
	{
		return GameObject.Find("Root").transform.Find(path).GetComponent<UILabel>().text;
	}

	static PopupShop Shop()
	{
		return PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
	}

	[Fact]
	public void ShopBuysTicketsWithGemsForTheChosenCount()
	{
		Play.Serve(("content/item/buyItem.json", "{\"_result\":0,\"_shopId\":3,\"_buyCount\":3,\"_gold\":10000,\"_cash\":10,\"_actionPoint\":45,\"_dataShopBuyCount\":{\"_shopId\":3,\"_count\":3}}"));
		OpenShop();
		Assert.Equal("5 left", Label("PopupRoot/Popup_Shop_Parent/Shop/" + Cell + "1/2/Limit/Label"));

		Click(Cell + "1/2");
		// 100 gems pay for 3 at 30 each: Plus stops there.
		Click("CountSlider/Plus");
		Click("CountSlider/Plus");
		Click("CountSlider/Plus");
		Assert.Equal("3", Label("PopupRoot/Popup_ShopConfirm_Parent/ShopConfirm/CountSlider/Label"));
		Assert.Equal("90", Label("PopupRoot/Popup_ShopConfirm_Parent/ShopConfirm/PositionCard/2/Cost/Label"));
		Click("ShopConfirm/Buy");

		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(10, Global.Instance._GameData._cash);
		Assert.Equal(45, Global.Instance._GameData._actionPoint);
		Assert.Equal(3, Global.Instance.GetInventory().GetShopBuyCount(3)._count);
		Assert.Equal("10", Label("PopupRoot/Popup_Shop_Parent/Shop/Cash/Count"));
		Assert.Equal("2 left", Label("PopupRoot/Popup_Shop_Parent/Shop/" + Cell + "1/2/Limit/Label"));

		Click("MsgBox_One/Yes");
		Click("Shop/Close");
		EngineLoop.RunSeconds(5);
		Assert.Equal("World", EngineLoop.ActiveScene);
	}

	/// <summary>
	/// The confirmation refuses before any request: gems short for the count (two-button box whose
	/// Yes turns the shop to its gem tab), or the count limit already reached (the sold-out offer
	/// sorts last).
	/// </summary>
	[Theory]
	[InlineData(10, 0, "1/2", "Not enough gems. Go to the gem shop?")]
	[InlineData(100, 5, "2/4", "Purchase limit reached.")]
	public void ConfirmationRefusesWithoutBuying(int cash, int bought, string cell, string message)
	{
		Play.Serve(("content/account/getShopBuyCount.json", "{\"_result\":0,\"_dataList\":[{\"_shopId\":3,\"_count\":" + bought + "}]}"),
			("content/item/buyItem.json", "{\"_result\":0,\"_shopId\":3,\"_cash\":0,\"_actionPoint\":99}"));
		OpenShop();
		Global.Instance._GameData._cash = cash;

		Click(Cell + cell);
		Click("ShopConfirm/Buy");

		Assert.Contains("Msg: " + message, Host.Show());
		Click("MsgBox_" + (bought == 0 ? "Two" : "One") + "/Yes");
		Assert.Equal(cash, Global.Instance._GameData._cash);
		Assert.Equal(30, Global.Instance._GameData._actionPoint);
		Assert.Equal(bought == 0 ? PopupShop.Tab.TabCash : PopupShop.Tab.TabPromotion, Shop()._curTab);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A real-money product: the billing stand-in never pays, so Buy grants nothing; only the
	/// test's own call, the store answering paid, sends the receipt that the server grants.
	/// </summary>
	[Fact]
	public void RealMoneyPurchaseGrantsOnlyOnAPaidStoreAnswer()
	{
		Play.Serve(("content/item/buyItem.json", "{\"_result\":0,\"_error\":1,\"_shopId\":2,\"_gold\":10000,\"_cash\":200,\"_actionPoint\":30}"));
		OpenShop();

		Click(Cell + "0/1");
		Click("ShopConfirm/Buy");
		EngineLoop.RunSeconds(3);
		Assert.Equal(100, Global.Instance._GameData._cash);
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm));

		OneStoreBilling.GetInstance().PaymentResponse("{\"result\":{\"code\":\"0000\",\"txid\":\"T1\",\"receipt\":\"R1\"}}");
		EngineLoop.RunSeconds(2);

		Assert.Equal(200, Global.Instance._GameData._cash);
		Assert.Equal("200", Label("PopupRoot/Popup_Shop_Parent/Shop/Cash/Count"));
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void PackageConfirmShowsItsContentsAndBuys()
	{
		Play.Serve(("content/item/buyItem.json", "{\"_result\":0,\"_shopId\":5,\"_gold\":10000,\"_cash\":50,\"_actionPoint\":50}"));
		OpenShop();

		Click(Cell + "2/4");
		Assert.Equal("1 kinds of items", Label("PopupRoot/Popup_ShopPackageConfirm_Parent/ShopPackageConfirm/Count"));
		Click("ShopPackageConfirm/Buy");

		Assert.Equal(50, Global.Instance._GameData._cash);
		Assert.Equal(50, Global.Instance._GameData._actionPoint);
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupShopPackageConfirm>(PopupManager.PopupType.ShopPackageConfirm));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A monthly pass still running (bought today, 3 days) refuses a repurchase with the days to wait.</summary>
	[Fact]
	public void MonthlyPassWarnsWhileRunning()
	{
		double start = (System.DateTime.UtcNow.AddHours(9) - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		Play.Serve(("content/Monthly/getMonthly.json", "{\"_result\":0,\"_listData\":[{\"_shopID\":4,\"_startTimeDouble\":" + start.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}]}"));
		OpenShop();

		Click(Cell + "1/3");
		Assert.Equal("Day 1/3", Label("PopupRoot/Popup_ShopMonthlyConfirm_Parent/ShopMonthlyConfirm/DayCount"));
		Click("ShopMonthlyConfirm/Buy");

		Assert.Contains("Msg: The pass is active: it can be bought again in 3 days.", Host.Show());
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The top bar's ticket counter lists every offer that gives tickets (the single offer and the
	/// package holding them), and a chosen one is bought through its confirmation.
	/// </summary>
	[Fact]
	public void QuickShopListsTheOffersOfAnItemAndBuys()
	{
		Play.Serve(("content/item/buyItem.json", "{\"_result\":0,\"_shopId\":3,\"_gold\":10000,\"_cash\":70,\"_actionPoint\":35,\"_dataShopBuyCount\":{\"_shopId\":3,\"_count\":1}}"));
		Play.StartGame();

		Click("Background/Ticket");
		Assert.Equal("5 Tickets", Label("PopupRoot/Popup_QuickShopList_Parent/QuickShopList/ScrollView/Grid/3/Name"));
		Assert.Equal("Ticket Package", Label("PopupRoot/Popup_QuickShopList_Parent/QuickShopList/ScrollView/Grid/5/Name"));
		Click("Grid/3");
		Click("ShopConfirm/Buy");

		Assert.Equal(70, Global.Instance._GameData._cash);
		Assert.Equal(35, Global.Instance._GameData._actionPoint);
		Assert.Equal("70", Label("PopupRoot/Popup_QuickShopList_Parent/QuickShopList/Cash/Count"));
		Assert.Empty(EngineLoop.Errors);
	}

	const string Mail = "PopupRoot/Popup_Mail_Parent/Mail/";

	/// <summary>
	/// Logs in with three normal mails (500 gold, 20 gems, 5 tickets) and one auction mail (1,500
	/// gold) and opens the mailbox from the menu.
	/// </summary>
	static void OpenMail(params (string path, string text)[] replies)
	{
		string mails = "{\"_result\":0,\"_normalStorageCount\":3,\"_normalStorageLastIdx\":3,\"_listData\":["
			+ "{\"_idx\":1,\"_itemId\":1,\"_count\":500,\"_type\":0,\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_mailBoxId\":1},"
			+ "{\"_idx\":2,\"_itemId\":2,\"_count\":20,\"_type\":0,\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_mailBoxId\":1},"
			+ "{\"_idx\":3,\"_itemId\":3,\"_count\":5,\"_type\":0,\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_mailBoxId\":1},"
			+ "{\"_idx\":4,\"_itemId\":1,\"_count\":1500,\"_type\":1,\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_mailBoxId\":1}]}";
		var files = new System.Collections.Generic.List<(string, string)>(replies)
		{
			("content/Storage/getStorageCount.json", "{\"_result\":0,\"_normalStorageCount\":3,\"_normalStorageLastIdx\":3,\"_auctionStorageCount\":1,\"_auctionStorageLastIdx\":4}"),
			("content/Storage/getStorage.json", mails),
		};
		Play.Serve(files.ToArray());
		Play.StartGame();
		Click("Menus/Mail");
	}

	[Fact]
	public void MailReceivesAllAndCountsWhatCame()
	{
		OpenMail(("content/Storage/recvStorage.json", "{\"_result\":0,\"_gold\":10500,\"_cash\":120,\"_actionPoint\":35}"));
		Assert.Equal(3, Global.Instance.GetInventory().GetStorageCount(Storage.eType.eNormal));
		Assert.Equal("No expiry", Label(Mail + "ScrollView/Wrap/2/On/Period"));

		Click("Mail/OK");
		Click("MsgBox_Two/Yes");

		Assert.Equal(10500, Global.Instance._GameData._gold);
		Assert.Equal(120, Global.Instance._GameData._cash);
		Assert.Equal(35, Global.Instance._GameData._actionPoint);
		Assert.Equal("500", Label("PopupRoot/Popup_MailGetAll_Parent/MailGetAll/Money/Count"));
		Assert.Equal("20", Label("PopupRoot/Popup_MailGetAll_Parent/MailGetAll/Cash/Count"));
		Assert.Equal("5", Label("PopupRoot/Popup_MailGetAll_Parent/MailGetAll/Ticket/Count"));
		Assert.Equal(0, Global.Instance.GetInventory().GetStorageCount(Storage.eType.eNormal));
		Assert.True(GameObject.Find("Root").transform.Find(Mail + "NoMail").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Logs in holding 20 Iron Swords (item idx 5) and opens the auction house from the menu, on the buy-order tab.</summary>
	static PopupAuction OpenAuction(params (string path, string text)[] replies)
	{
		var files = new System.Collections.Generic.List<(string, string)>(replies)
		{
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":5,\"_designId\":20001,\"_count\":20}]}"),
		};
		Play.Serve(files.ToArray());
		Play.StartGame();
		Click("Menus/Shop");
		Click("SubMenus/Shop/Auction");
		return PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
	}

	/// <summary>
	/// Another player's buy order for 2 swords at 15,000 shows what the seller gets after the
	/// commission (AUCTION_COMMISSION 1 / 10000: 1.5 rounds to even, 2), and filling it applies the
	/// server's gold and inventory.
	/// </summary>
	[Fact]
	public void AuctionFillsABuyOrderForItsPriceLessCommission()
	{
		OpenAuction(("content/auction/getAuction.json", "{\"_result\":0,\"_page\":1,\"_maxPage\":1,\"_count\":1,\"_listData\":[{\"_idx\":7,\"_userId\":2,\"_itemId\":20001,\"_itemCount\":2,\"_itemPrice\":15000,\"_type\":2}]}"),
			("content/auction/buyAuction.json", "{\"_result\":0,\"_gold\":24998,\"_cash\":100,\"_itemList\":[{\"_idx\":5,\"_designId\":20001,\"_count\":18}]}"));
		Assert.Equal("14998", Label("PopupRoot/Popup_Auction_Parent/Auction/Info/Price/Label"));
		Assert.Equal("7499", Label("PopupRoot/Popup_Auction_Parent/Auction/PositionList/7,2/Info/UnitPrice"));

		Click("Info/Sell");
		Click("BuySell/Ok");

		Assert.Equal(24998, Global.Instance._GameData._gold);
		Assert.Equal(18, Global.Instance.GetInventory().GetItemCount(20001));
		Assert.Equal("24,998", Label("PopupRoot/Popup_Auction_Parent/Auction/Money/Count"));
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
		PopupAuction auction = OpenAuction(("content/auction/getAuctionPrice.json", "{\"_result\":0,\"_itemIdx\":5,\"_itemId\":20001,\"_priceEachCount\":12500}"));
		auction.SellItem(5, null);
		EngineLoop.RunSeconds(1);

		for (int i = 0; i < plus; i++)
			Click("AuctionSell/Count/Plus");

		const string Sell = "PopupRoot/Popup_AuctionSell_Parent/AuctionSell/";
		Assert.Equal(total, Label(Sell + "PriceSum/Label"));
		Assert.Equal(tax, Label(Sell + "Tex/Label"));
		Assert.Equal(profit, Label(Sell + "Profit/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The draw shop (menu Shop → Gatcha) lists the server's gacha groups; a paid draw goes to the
	/// Gatcha scene, which shows the one drawn character (or, for several, the cards that AllOpen
	/// turns), back to the draw shop and, closed, to the world.
	/// </summary>
	[Theory]
	[InlineData(1, "CharacterGachaResult", "Label", "Close1btn")]
	[InlineData(2, "Character10GachaResult", "card_axis02/Prefab_Fx_10gotcha_1/Info/CharacterName", "Close")]
	public void GachaDrawShowsTheDrawnCharacters(int drawn, string popup, string nameLabel, string close)
	{
		const string image = "http://127.0.0.1:47598/gacha/b.png";
		string characters = "{\"_idx\":100,\"_characterId\":1,\"_grade\":1,\"_level\":1}" + (drawn > 1 ? ",{\"_idx\":101,\"_characterId\":1,\"_grade\":1,\"_level\":1}" : "");
		Play.Serve(("content/Gacha/GetGachaList.json", "{\"_result\":0,\"_list\":[{\"_idx\":1,\"_name\":\"Hero Draw\",\"_nameEng\":\"Hero Draw\",\"_saleType\":2,\"_price\":30,\"_bannerGroupId\":1,"
				+ "\"_buttonUrl\":\"" + image + "\",\"_buttonUrlEng\":\"" + image + "\",\"_bannerUrl\":\"" + image + "\",\"_bannerUrlEng\":\"" + image + "\"}]}"),
			("gacha/b.png", "png"),
			("content/character/gachaCharacter.json", "{\"_result\":0,\"_gachaId\":1,\"_gold\":10000,\"_cash\":70,\"_listData\":[" + characters + "]}"));
		Play.StartGame();
		Click("Menus/Shop");
		Click("SubMenus/Shop/Gatcha");
		EngineLoop.RunSeconds(3);
		Assert.Equal("30", Label("PopupRoot/Popup_ShopGatcha_Parent/ShopGatcha/Buy1Btn/Buy/Cost/Label"));

		Click("Buy1Btn/Buy");
		Click("ShopGatchaConfirm/Buy");
		EngineLoop.RunSeconds(3);
		if (drawn > 1)
			Click("Character10GachaResult/AllOpen");

		Assert.Equal("Gatcha", EngineLoop.ActiveScene);
		Assert.Equal(70, Global.Instance._GameData._cash);
		Assert.NotNull(Global.Instance.GetInventory().GetCharacterData(100));
		Assert.Equal("Character 1[-]", Label("PopupRoot/Popup_" + popup + "_Parent/" + popup + "/" + nameLabel));
		Assert.Empty(EngineLoop.Errors);

		Click(popup + "/" + close);
		EngineLoop.RunSeconds(3);
		Assert.Equal("Shop", EngineLoop.ActiveScene);
		Click("ShopGatcha/Close");
		EngineLoop.RunSeconds(3);
		Assert.Equal("World", EngineLoop.ActiveScene);
	}

	/// <summary>The special shop (menu Shop → Special) lists the goods of its active event tab and buys through the same confirmation.</summary>
	[Fact]
	public void SpecialShopListsItsEventGoodsAndBuys()
	{
		Play.Serve(("content/item/buyItem.json", "{\"_result\":0,\"_shopId\":5,\"_gold\":10000,\"_cash\":50,\"_actionPoint\":50}"));
		Play.StartGame();
		Click("Menus/Shop");
		Click("SubMenus/Shop/Special");
		EngineLoop.RunSeconds(3);

		Assert.Equal("ShopSpecial", EngineLoop.ActiveScene);
		Assert.Equal("Ticket Package", Label("PopupRoot/Popup_ShopSpecial_Parent/ShopSpecial/List1/ScrollView/Row/1/3/Name"));
		Click("List1/ScrollView/Row/1/3");
		Click("ShopPackageConfirm/Buy");

		Assert.Equal(50, Global.Instance._GameData._actionPoint);
		Assert.Equal("50", Label("PopupRoot/Popup_ShopSpecial_Parent/ShopSpecial/Cash/Count"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The guild base shop sells its goods for guild coins, counted from the bag.</summary>
	[Fact]
	public void AgitShopBuysWithGuildCoins()
	{
		Play.Serve(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":9,\"_designId\":1433,\"_count\":50}]}"),
			("content/item/buyItem.json", "{\"_result\":0,\"_shopId\":6,\"_gold\":10000,\"_cash\":100,\"_actionPoint\":35,\"_itemList\":[{\"_idx\":9,\"_designId\":1433,\"_count\":40}]}"));
		Play.StartGame();
		SceneDirector.ChangeScene("ShopAgit");
		EngineLoop.RunSeconds(3);
		Assert.Equal("50", Label("PopupRoot/Popup_ShopAgit_Parent/ShopAgit/EventMoney/Count"));

		Click("List1/ScrollView/Row/0/0");
		Click("ShopConfirm/Buy");

		Assert.Equal(40, Global.Instance.GetInventory().GetItemCount(1433));
		Assert.Equal(35, Global.Instance._GameData._actionPoint);
		Assert.Equal("40", Label("PopupRoot/Popup_ShopAgit_Parent/ShopAgit/EventMoney/Count"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>One entry received from its row, on the normal tab or on the auction tab (auction proceeds).</summary>
	[Theory]
	[InlineData("eNormal", 1, Storage.eType.eNormal, 2)]
	[InlineData("eAuction", 0, Storage.eType.eAuction, 0)]
	public void MailReceivesOneEntry(string tab, int row, Storage.eType type, int left)
	{
		OpenMail(("content/Storage/recvStorage.json", "{\"_result\":0,\"_gold\":11500,\"_normalStorageCount\":2}"));

		Click("Mail/" + tab);
		Click(Mail + "ScrollView/Wrap/" + row + "/On/GetMailBtn");

		Assert.Equal(11500, Global.Instance._GameData._gold);
		Assert.Equal(left, Global.Instance.GetInventory().GetStorageCount(type));
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupMailGet>(PopupManager.PopupType.MailGet));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Listing two swords: OK, then the fee confirmation, sends the total and applies the server's bag and free listings.</summary>
	[Fact]
	public void AuctionListsAnItemForSale()
	{
		PopupAuction auction = OpenAuction(("content/auction/getAuctionPrice.json", "{\"_result\":0,\"_itemIdx\":5,\"_itemId\":20001,\"_priceEachCount\":12500}"),
			("content/auction/sellAuction.json", "{\"_result\":0,\"_itemIdx\":5,\"_itemId\":20001,\"_gold\":10000,\"_cash\":100,\"_auctionActionPoint\":4,\"_itemList\":[{\"_idx\":5,\"_designId\":20001,\"_count\":18}]}"));
		auction.SellItem(5, null);
		EngineLoop.RunSeconds(1);
		Click("AuctionSell/Count/Plus");

		Click("AuctionSell/OK");
		Click("BuySell/Ok");

		Assert.Equal(18, Global.Instance.GetInventory().GetItemCount(20001));
		Assert.Equal(4, Global.Instance._GameData._auctionActionPoint);
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupAuctionSell>(PopupManager.PopupType.AuctionSell));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The player's own listing, on the sale-state tab, is cancelled after a Yes.</summary>
	[Fact]
	public void AuctionCancelsOwnListing()
	{
		OpenAuction(("content/auction/getAuction.json", "{\"_result\":0,\"_page\":1,\"_maxPage\":1,\"_count\":1,\"_listData\":[{\"_idx\":8,\"_userId\":1,\"_itemId\":20001,\"_itemCount\":2,\"_itemPrice\":25000,\"_type\":1}]}"));
		Click("TabSell/Off");
		Assert.Equal("1/1", Label("PopupRoot/Popup_Auction_Parent/Auction/SortSet_Sell/CountLabel"));

		Click("Info/Cancel");
		Click("MsgBox_Two/Yes");

		Assert.Contains("Msg: Listing cancelled.", Host.Show());
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Selling 13 single items sends them in batches of 12 a request entry: 12 and 1.</summary>
	[Fact]
	public void ItemSellBatchesTwelveAnEntry()
	{
		string bag = string.Join(",", System.Linq.Enumerable.Range(41, 13).Select(i => "{\"_idx\":" + i + ",\"_designId\":20001,\"_count\":1}"));
		Play.Serve(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[" + bag + "]}"));
		Play.StartGame();
		Click("Control");
		Click("Item");
		Click("Sell_Upgrade/Sell");
		for (int i = 0; i < 13; i++)
			Click("ItemSell/PositionList/ItemList/ScrollView/Col/0/0");

		System.IO.StringWriter log = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		try
		{
			Click("ItemSell/Sell");
			Click("Ok");
		}
		finally { System.Console.SetOut(console); }

		string body = log.ToString().Split('\n').First(l => l.StartsWith("POST /content/item/sellItem/"));
		Newtonsoft.Json.Linq.JObject sent = Newtonsoft.Json.Linq.JObject.Parse(body.Substring(body.IndexOf('{')));
		Assert.Equal(new[] { 12, 1 }, sent["_SellDataList"].Select(batch => batch["_listData"].Count()));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The odds of a draw, from the group's character seeds: each job grade's and each character's
	/// share of the total, truncated (not rounded) to three decimals; a grade with none shows "-".
	/// </summary>
	[Fact]
	public void GachaOddsShowEachShareTruncated()
	{
		Play.Serve(("content/Gacha/GetGachaList.json", "{\"_result\":0,\"_list\":[{\"_idx\":1,\"_name\":\"Hero Draw\",\"_nameEng\":\"Hero Draw\",\"_saleType\":2,\"_price\":30,\"_bannerGroupId\":1,"
			+ "\"_gachaDataList\":[{\"_characterId\":1,\"_characterSeed\":1},{\"_characterId\":1301,\"_characterSeed\":1},{\"_characterId\":1401,\"_characterSeed\":1}]}]}"));
		Play.StartGame();
		Click("Menus/Shop");
		Click("SubMenus/Shop/Gatcha");
		Click("Buy1Btn/Buy/ProbabilityInfo");

		const string Odds = "PopupRoot/Popup_ShopGatchaProbability_Parent/ShopGatchaProbability/";
		Assert.Equal("66.666%", Label(Odds + "RankProbability/NormalSlot/NoviceNormal"));
		Assert.Equal("-", Label(Odds + "RankProbability/NormalSlot/EliteNormal"));
		Assert.Equal("33.333%", Label(Odds + "RankProbability/NormalSlot/MasterNormal"));
		Assert.Equal("33.333%", Label(Odds + "CharacterProbability/ScrollView/Grid/1401/NormalSlotLabel"));
		Assert.Equal("-", Label(Odds + "CharacterProbability/ScrollView/Grid/1401/LastSlotLabel"));
		Assert.Empty(EngineLoop.Errors);
		// Leaving the draw shop by its Close clears the flag that sends the shop menu to the draws.
		Click("ShopGatchaProbability/No");
		Click("ShopGatcha/Close");
	}

	/// <summary>With every grade turned off in the grade filter, the list empties without asking the server.</summary>
	[Fact]
	public void AuctionGradeFilterWithNoGradeEmptiesTheList()
	{
		OpenAuction(("content/auction/getAuction.json", "{\"_result\":0,\"_page\":1,\"_maxPage\":1,\"_count\":1,\"_listData\":[{\"_idx\":7,\"_userId\":2,\"_itemId\":20001,\"_itemCount\":2,\"_itemPrice\":15000,\"_type\":2}]}"));
		Transform auction = GameObject.Find("Root").transform.Find("PopupRoot/Popup_Auction_Parent/Auction");
		Assert.NotNull(auction.Find("PositionList/7,2"));

		Click("SortSet_Buy/Sort2");
		Click("AuctionGrade/Filter1/Button1");
		Click("AuctionGrade/OK");

		Assert.Equal(0, auction.Find("PositionList").childCount);
		Assert.True(auction.Find("NoList_Buy").gameObject.activeSelf);
		Assert.Equal(0, Option.GetOptionAuctionGrade(Option.OptionType.AuctionGrade, 1, 1));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A free offer on the etc tab is paid by watching an ad: the watched ad is reported and its buy count applied.</summary>
	[Fact]
	public void AdOfferIsClaimedByWatchingAnAd()
	{
		Play.Serve(("content/ads/playAds.json", "{\"_result\":0,\"_dataShopBuyCount\":{\"_shopId\":7,\"_count\":1}}"));
		OpenShop();
		Click("TabETC/Off");
		Assert.Equal("Free Gold", Label("PopupRoot/Popup_Shop_Parent/Shop/EtcList/ScrollView/Row/0/0/Name"));

		Click("EtcList/ScrollView/Row/0/0");
		Click("ShopConfirm/Buy");

		Assert.Equal(1, Global.Instance.GetInventory().GetShopBuyCount(7)._count);
		Assert.Equal("2 left", Label("PopupRoot/Popup_Shop_Parent/Shop/EtcList/ScrollView/Row/0/0/Limit/Label"));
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
		OpenAuction(("content/auction/getAuction.json", "{\"_result\":0,\"_page\":1,\"_maxPage\":1,\"_count\":1,\"_listData\":[{\"_idx\":9,\"_userId\":2,\"_itemId\":20001,\"_itemCount\":2,\"_itemPrice\":12000,\"_type\":1}]}"),
			("content/auction/buyAuction.json", "{\"_result\":0,\"_gold\":8000,\"_cash\":100,\"_itemList\":[{\"_idx\":5,\"_designId\":20001,\"_count\":22}]}"));
		Click("TabBuy/Off");
		Global.Instance._GameData._gold = gold;
		Click("Info/Buy");
		Assert.Equal(gold >= 12000, Host.Click("BuySell/Ok"));
		EngineLoop.RunSeconds(2);

		Assert.Equal(left, Global.Instance._GameData._gold);
		Assert.Equal(swords, Global.Instance.GetInventory().GetItemCount(20001));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// A rename ticket (item 70001) in the mailbox opens the name input: a valid name is sent with the
	/// entry through recvStorage and the server's name stands; a one-letter name is refused unsent.
	/// </summary>
	[Theory]
	[InlineData("Hero", "Hero")]
	[InlineData("H", "Guest")]
	public void MailRenameTicketRenamesThePlayer(string typed, string name)
	{
		Play.Serve(("content/Storage/getStorageCount.json", "{\"_result\":0,\"_normalStorageCount\":1,\"_normalStorageLastIdx\":1}"),
			("content/Storage/getStorage.json", "{\"_result\":0,\"_normalStorageCount\":1,\"_normalStorageLastIdx\":1,\"_listData\":[{\"_idx\":1,\"_itemId\":70001,\"_count\":1,\"_type\":0,\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_mailBoxId\":1}]}"),
			("content/Storage/recvStorage.json", "{\"_result\":0,\"_userName\":\"Hero\"}"));
		Play.StartGame();
		Global.Instance._GameData._userName = "Guest";
		Click("Menus/Mail");
		Click(Mail + "ScrollView/Wrap/0/On/GetMailBtn");
		Assert.True(Host.Type("NameInput/Input", typed));
		Click("NameInput/OK");
		EngineLoop.RunSeconds(2);

		Assert.Equal(name, Global.Instance._GameData._userName);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// A choose-one equipment box (item 70002, grade 5) in the mailbox lists only the grade 5
	/// equipment (the one Sabre), the first picked; ItemGet sends recvStorage with the chosen
	/// design and the server's item joins the bag.
	/// </summary>
	[Fact]
	public void MailChooseBoxGivesThePickedItem()
	{
		Play.Serve(("content/Storage/getStorageCount.json", "{\"_result\":0,\"_normalStorageCount\":1,\"_normalStorageLastIdx\":1}"),
			("content/Storage/getStorage.json", "{\"_result\":0,\"_normalStorageCount\":1,\"_normalStorageLastIdx\":1,\"_listData\":[{\"_idx\":1,\"_itemId\":70002,\"_count\":1,\"_type\":0,\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_mailBoxId\":1}]}"),
			("content/Storage/recvStorage.json", "{\"_result\":0,\"_listData\":[{\"_idx\":62,\"_designId\":70003,\"_count\":1}]}"));
		Play.StartGame();
		Click("Menus/Mail");
		Click(Mail + "ScrollView/Wrap/0/On/GetMailBtn");
		Assert.Equal("Sabre", Label("PopupRoot/Popup_ItemChooseGet_Parent/ItemChooseGet/Info/TopLabel/Name"));
		Assert.True(Host.Click("ItemChooseGet/PositionList/Prefab_BookitemList/ScrollView/Col/0/0"));
		Assert.False(Host.Click("ItemChooseGet/PositionList/Prefab_BookitemList/ScrollView/Col/0/1"));

		System.IO.StringWriter log = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		try { Click("ItemChooseGet/ItemGet"); EngineLoop.RunSeconds(2); }
		finally { System.Console.SetOut(console); }

		string body = log.ToString().Split('\n').First(l => l.StartsWith("POST /content/Storage/recvStorage/"));
		Assert.Contains("\"_chooseID\":70003", body);
		Assert.Equal(1, Global.Instance.GetInventory().GetItemCount(70003));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Choose-one character and monster boxes in the mailbox: the character box (70004, job type Search) lists only the
	/// Search characters and refuses another job filter; the monster box (70005) lists the album monsters of the
	/// first fight type. Choose sends recvStorage with the picked design and the unit the server gives joins the
	/// inventory.
	/// </summary>
	[Theory]
	[InlineData(70004, "CharacterChooseGet/CharacterList/ScrollView/Col/0/", "_characterList\":[{\"_idx\":77,\"_characterId\":{0},\"_grade\":1,\"_level\":1}]")]
	[InlineData(70005, "MonsterChooseGet/PositionList/Prefab_BookMonsterList/ScrollView/Col/0/", "_monsterList\":[{\"_idx\":77,\"_monsterId\":{0},\"_strFirstMetTime\":\"2026-01-01 00:00:00\"}]")]
	public void MailChooseBoxGivesThePickedUnit(int box, string cards, string given)
	{
		Play.Serve(("content/Storage/getStorageCount.json", "{\"_result\":0,\"_normalStorageCount\":1,\"_normalStorageLastIdx\":1}"),
			("content/Storage/getStorage.json", "{\"_result\":0,\"_normalStorageCount\":1,\"_normalStorageLastIdx\":1,\"_listData\":[{\"_idx\":1,\"_itemId\":" + box + ",\"_count\":1,\"_type\":0,\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_mailBoxId\":1}]}"));
		Play.StartGame();
		Click("Menus/Mail");
		Click(Mail + "ScrollView/Wrap/0/On/GetMailBtn");
		Transform row = UnityEngine.GameObject.Find("Root").transform.Find("PopupRoot/Popup_" + cards.Split('/')[0] + "_Parent/" + cards + "0").parent;
		int shown = Enumerable.Range(0, row.parent.childCount).Sum(r => Enumerable.Range(0, row.parent.GetChild(r).childCount).Count(i => row.parent.GetChild(r).GetChild(i).gameObject.activeSelf));
		if (box == 70004)
		{
			Assert.Equal(TableManager.Instance.GetDesignCharacter().Values.Count(c => c._isAlbum && TableManager.Instance.GetDesignCharacterJob(c._job)._type == (int)CharacterJob.Type.SEARCH), shown);
			Click("Filter/Battle");
			Assert.Equal(shown, Enumerable.Range(0, row.childCount).Count(i => row.GetChild(i).gameObject.activeSelf));
		}
		else
			Assert.Equal(TableManager.Instance.GetMonsterListFromAlbum().Count(m => m._fightType == 1), shown);
		Click(cards + "1");
		int picked = row.Find("1").GetComponent<BaseCard>()._data._designId;
		Play.Serve(("content/Storage/recvStorage.json", "{\"_result\":0,\"" + given.Replace("{0}", picked.ToString()) + "}"));

		System.IO.StringWriter log = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		try { Click(cards.Split('/')[0] + "/Choose"); EngineLoop.RunSeconds(2); }
		finally { System.Console.SetOut(console); }

		Assert.Contains("\"_chooseID\":" + picked + ",", log.ToString().Split('\n').First(l => l.StartsWith("POST /content/Storage/recvStorage/")));
		Assert.Equal(picked, box == 70004 ? Global.Instance.GetInventory().GetCharacterDataOnlyOwner(77)._designId : Global.Instance.GetInventory().GetMonsterDataOnlyOwner(77)._designId);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Entering the shop refetches the login event and the monthly passes (the last logout lies days back, so
	/// both checks ask) and the mail count: replies changed after the start reach the
	/// inventory.
	/// </summary>
	[Fact]
	public void ShopEntryRefreshesLoginEventMonthlyAndMailCount()
	{
		Play.Serve();
		Play.StartGame();
		Play.Serve(("content/loginEvent/getLoginEvent.json", "{\"_result\":0,\"_loginEventID\":2,\"_listData\":[{\"_day\":1,\"_checkDay\":true}]}"),
			("content/Monthly/getMonthly.json", "{\"_result\":0,\"_listData\":[{\"_shopID\":4,\"_startTimeDouble\":1}]}"),
			("content/Storage/getStorageCount.json", "{\"_result\":0,\"_normalStorageCount\":7,\"_normalStorageLastIdx\":7}"));
		Click("Menus/Shop");
		Click("SubMenus/Shop/Normal");
		EngineLoop.RunSeconds(3);
		Inventory inventory = Global.Instance.GetInventory();
		Assert.Equal(2, inventory._loginEventID);
		Assert.True(inventory._monthlyDataList.ContainsKey(4));
		inventory.getCurrentStorageCount(out int normal, out _, out _);
		Assert.Equal(7, normal);
		Assert.Empty(EngineLoop.Errors);
	}
}
