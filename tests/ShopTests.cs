using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shops, their purchase confirmations and billing, the draw shop and the mailbox (the
/// auction house is in AuctionTests), played from the world screen against the server stand-in.
/// </summary>
public class ShopTests
{
	const string Cell = "PromotionList/ScrollView/Row/";

	/// <summary>Logs in, then World's menu Shop → Normal: the Shop scene on the promotion tab.</summary>
	static void OpenShop()
	{
		Play.StartGame();
		Play.Click("Menus/Shop");
		Play.Click("SubMenus/Shop/Normal");
		EngineLoop.RunSeconds(3);
	}

	/// <summary>The body of the first request to PATH that the clicks send.</summary>
	static string Sent(string path, params string[] clicks)
	{
		string log = Play.Printed(() => { foreach (string name in clicks) Play.Click(name); EngineLoop.RunSeconds(1); });
		return log.Split('\n').First(l => l.StartsWith("POST /" + path));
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

		Play.Click(Cell + "1/2");
		// 100 gems pay for 3 at 30 each: Plus stops there.
		Play.Click("CountSlider/Plus");
		Play.Click("CountSlider/Plus");
		Play.Click("CountSlider/Plus");
		Assert.Equal("3", Label("PopupRoot/Popup_ShopConfirm_Parent/ShopConfirm/CountSlider/Label"));
		Assert.Equal("90", Label("PopupRoot/Popup_ShopConfirm_Parent/ShopConfirm/PositionCard/2/Cost/Label"));
		Play.Click("ShopConfirm/Buy");

		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(10, Global.Instance._GameData._cash);
		Assert.Equal(45, Global.Instance._GameData._actionPoint);
		Assert.Equal(3, Global.Instance.GetInventory().GetShopBuyCount(3)._count);
		Assert.Equal("10", Label("PopupRoot/Popup_Shop_Parent/Shop/Cash/Count"));
		Assert.Equal("2 left", Label("PopupRoot/Popup_Shop_Parent/Shop/" + Cell + "1/2/Limit/Label"));

		Play.Click("MsgBox_One/Yes");
		Play.Click("Shop/Close");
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

		Play.Click(Cell + cell);
		Play.Click("ShopConfirm/Buy");

		Assert.Contains("Msg: " + message, Host.Show());
		Play.Click("MsgBox_" + (bought == 0 ? "Two" : "One") + "/Yes");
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

		Play.Click(Cell + "0/1");
		Play.Click("ShopConfirm/Buy");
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

	/// <summary>
	/// On an Android phone or an iPhone, signed in, the real-money offer shows its store price and Buy
	/// asks the store; its unpaid answer grants nothing, releases the billing lock and removes the
	/// shop indicator, so the confirmation closes.
	/// </summary>
	[Theory]
	[InlineData(RuntimePlatform.Android)]
	[InlineData(RuntimePlatform.IPhonePlayer)]
	public void UnpaidStoreAnswerGrantsNothingAndLetsTheConfirmClose(RuntimePlatform platform)
	{
		Play.Serve();
		Play.StartGame();
		Application.platform = platform;
		Facebook.Unity.FB.Account = "fb-1";
		try
		{
			FacebookManager.Instance.Login(null);
			Play.Click("Menus/Shop");
			Play.Click("SubMenus/Shop/Normal", 3);
			Assert.Equal("$0.99", Label("PopupRoot/Popup_Shop_Parent/Shop/" + Cell + "0/1/Cost/Label"));
			Play.Click(Cell + "0/1");
			Play.Click("ShopConfirm/Buy");

			Assert.False(AndroidPluginManager._billingLock);
			Assert.False(WebConnector.Instance.transform.Find("ShopIndicator").gameObject.activeSelf);
			Play.Click("ShopConfirm/Close");
			Assert.Null(PopupManager.Instance.GetPopupScript<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm));
		}
		finally { AccountTests.BackToDesktop(); }
		Assert.Equal(100, Global.Instance._GameData._cash);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void PackageConfirmShowsItsContentsAndBuys()
	{
		Play.Serve(("content/item/buyItem.json", "{\"_result\":0,\"_shopId\":5,\"_gold\":10000,\"_cash\":50,\"_actionPoint\":50}"));
		OpenShop();

		Play.Click(Cell + "2/4");
		Assert.Equal("1 kinds of items", Label("PopupRoot/Popup_ShopPackageConfirm_Parent/ShopPackageConfirm/Count"));
		Play.Click("ShopPackageConfirm/Buy");

		Assert.Equal(50, Global.Instance._GameData._cash);
		Assert.Equal(50, Global.Instance._GameData._actionPoint);
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupShopPackageConfirm>(PopupManager.PopupType.ShopPackageConfirm));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A finger held on a package's content card in the Shop scene shows that item's tooltip.</summary>
	[Fact]
	public void PackageContentCardShowsItsTooltipWhenHeld()
	{
		Play.Serve();
		OpenShop();
		Play.Click(Cell + "2/4");
		GameObject card = GameObject.Find("Root").transform.Find("PopupRoot/Popup_ShopPackageConfirm_Parent/ShopPackageConfirm/ScrollView/Grid/Prefab_ItemCard").gameObject;
		Input.Touches.Add(new Touch { position = new Vector2(100, 100) });
		card.SendMessage("OnPress", true);
		EngineLoop.RunSeconds(1);
		Input.Touches.Clear();
		card.SendMessage("OnPress", false);

		Assert.Equal("Ticket", Play.Label("ShopPackageConfirm/Prefab_ItemToolTip/Info/Name"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A monthly pass still running (bought today, 3 days) refuses a repurchase with the days to wait.</summary>
	[Fact]
	public void MonthlyPassWarnsWhileRunning()
	{
		double start = (System.DateTime.UtcNow.AddHours(9) - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		Play.Serve(("content/Monthly/getMonthly.json", "{\"_result\":0,\"_listData\":[{\"_shopID\":4,\"_startTimeDouble\":" + start.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}]}"));
		OpenShop();

		Play.Click(Cell + "1/3");
		Assert.Equal("Day 1/3", Label("PopupRoot/Popup_ShopMonthlyConfirm_Parent/ShopMonthlyConfirm/DayCount"));
		Play.Click("ShopMonthlyConfirm/Buy");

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

		Play.Click("Background/Ticket");
		Assert.Equal("5 Tickets", Label("PopupRoot/Popup_QuickShopList_Parent/QuickShopList/ScrollView/Grid/3/Name"));
		Assert.Equal("Ticket Package", Label("PopupRoot/Popup_QuickShopList_Parent/QuickShopList/ScrollView/Grid/5/Name"));
		Play.Click("Grid/3");
		Play.Click("ShopConfirm/Buy");

		Assert.Equal(70, Global.Instance._GameData._cash);
		Assert.Equal(35, Global.Instance._GameData._actionPoint);
		Assert.Equal("70", Label("PopupRoot/Popup_QuickShopList_Parent/QuickShopList/Cash/Count"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The Event tab shows while the table has event goods, and sells them for the event money.</summary>
	[Fact]
	public void EventTabSellsItsGoods()
	{
		Play.Serve(("content/item/buyItem.json", "{\"_result\":0,\"_shopId\":9,\"_gold\":9500,\"_cash\":100,\"_actionPoint\":35}"));
		OpenShop();
		Play.Click("TabEvent/Off");
		Assert.Equal("5 Tickets", Label("PopupRoot/Popup_Shop_Parent/Shop/EventList/ScrollView/Row/0/0/Name"));
		Play.Click("EventList/ScrollView/Row/0/0");
		Assert.Contains("\"_shopId\":9,", Sent("content/item/buyItem/", "ShopConfirm/Buy"));

		Assert.Equal(35, Global.Instance._GameData._actionPoint);
		Assert.Empty(EngineLoop.Errors);
	}

	const string Mail = "PopupRoot/Popup_Mail_Parent/Mail/";

	/// <summary>
	/// Logs in with three normal mails (500 gold, 20 gems, 5 tickets) and one auction mail (1,500
	/// gold) and opens the mailbox from the menu.
	/// </summary>
	static void OpenMail(params (string path, string text)[] replies)
	{
		string mails = "{\"_result\":0,\"_normalStorageCount\":3,\"_normalStorageLastIdx\":3,\"_auctionStorageCount\":1,\"_auctionStorageLastIdx\":4,\"_listData\":["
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
		Play.Click("Menus/Mail");
	}

	[Fact]
	public void MailReceivesAllAndCountsWhatCame()
	{
		OpenMail(("content/Storage/recvStorage.json", "{\"_result\":0,\"_gold\":10500,\"_cash\":120,\"_actionPoint\":35}"));
		Assert.Equal(3, Global.Instance.GetInventory().GetStorageCount(Storage.eType.eNormal));
		Assert.Equal("No expiry", Label(Mail + "ScrollView/Wrap/2/On/Period"));

		Play.Click("Mail/OK");
		Play.Click("MsgBox_Two/Yes");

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
		Play.Click("Menus/Shop");
		Play.Click("SubMenus/Shop/Gatcha");
		EngineLoop.RunSeconds(3);
		Assert.Equal("30", Label("PopupRoot/Popup_ShopGatcha_Parent/ShopGatcha/Buy1Btn/Buy/Cost/Label"));

		Play.Click("Buy1Btn/Buy");
		Play.Click("ShopGatchaConfirm/Buy");
		EngineLoop.RunSeconds(3);
		if (drawn > 1)
			Play.Click("Character10GachaResult/AllOpen");

		Assert.Equal("Gatcha", EngineLoop.ActiveScene);
		Assert.Equal(70, Global.Instance._GameData._cash);
		Assert.NotNull(Global.Instance.GetInventory().GetCharacterData(100));
		Assert.Equal("Character 1[-]", Label("PopupRoot/Popup_" + popup + "_Parent/" + popup + "/" + nameLabel));
		Assert.Empty(EngineLoop.Errors);

		Play.Click(popup + "/" + close);
		EngineLoop.RunSeconds(3);
		Assert.Equal("Shop", EngineLoop.ActiveScene);
		Play.Click("ShopGatcha/Close");
		EngineLoop.RunSeconds(3);
		Assert.Equal("World", EngineLoop.ActiveScene);
	}

	/// <summary>The special shop (menu Shop → Special) lists the goods of its active event tab and buys through the same confirmation.</summary>
	[Fact]
	public void SpecialShopListsItsEventGoodsAndBuys()
	{
		Play.Serve(("content/item/buyItem.json", "{\"_result\":0,\"_shopId\":5,\"_gold\":10000,\"_cash\":50,\"_actionPoint\":50}"));
		Play.StartGame();
		Play.Click("Menus/Shop");
		Play.Click("SubMenus/Shop/Special");
		EngineLoop.RunSeconds(3);

		Assert.Equal("ShopSpecial", EngineLoop.ActiveScene);
		Assert.Equal("Ticket Package", Label("PopupRoot/Popup_ShopSpecial_Parent/ShopSpecial/List1/ScrollView/Row/1/3/Name"));
		Play.Click("List1/ScrollView/Row/1/3");
		Play.Click("ShopPackageConfirm/Buy");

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

		Play.Click("List1/ScrollView/Row/0/0");
		Play.Click("ShopConfirm/Buy");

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

		Play.Click("Mail/" + tab);
		Play.Click(Mail + "ScrollView/Wrap/" + row + "/On/GetMailBtn");

		Assert.Equal(11500, Global.Instance._GameData._gold);
		Assert.Equal(left, Global.Instance.GetInventory().GetStorageCount(type));
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupMailGet>(PopupManager.PopupType.MailGet));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Mails of the other boxes show their sender and text: an attendance reward (box 12), and an
	/// auction sale (box 3) that names the sold item (20001) in its text.
	/// </summary>
	[Fact]
	public void MailShowsEachBoxSenderAndText()
	{
		Play.Serve(("content/Storage/getStorageCount.json", "{\"_result\":0,\"_normalStorageCount\":1,\"_normalStorageLastIdx\":1,\"_auctionStorageCount\":1,\"_auctionStorageLastIdx\":2}"),
			("content/Storage/getStorage.json", "{\"_result\":0,\"_normalStorageCount\":1,\"_normalStorageLastIdx\":1,\"_auctionStorageCount\":1,\"_auctionStorageLastIdx\":2,\"_listData\":["
			+ "{\"_idx\":1,\"_itemId\":2,\"_count\":20,\"_type\":0,\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_mailBoxId\":12},"
			+ "{\"_idx\":2,\"_itemId\":1,\"_count\":1500,\"_type\":1,\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_mailBoxId\":3,\"_value1\":20001}]}"));
		Play.StartGame();
		Play.Click("Menus/Mail");
		Assert.Equal("System", Label(Mail + "ScrollView/Wrap/0/On/Name"));
		Assert.Equal("Attendance reward.", Label(Mail + "ScrollView/Wrap/0/On/Msg"));

		Play.Click("Mail/eAuction");
		Assert.Equal("Auction house", Label(Mail + "ScrollView/Wrap/0/On/Name"));
		Assert.Equal("Iron Sword was sold at the auction.", Label(Mail + "ScrollView/Wrap/0/On/Msg"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A character entry (item 1202) is not received while the character list (100) is full: the game says so and the entry stays.</summary>
	[Fact]
	public void MailCharacterEntryWaitsWhileTheListIsFull()
	{
		string characters = string.Join(",", Enumerable.Range(1, 100).Select(i => "{\"_idx\":" + i + ",\"_characterId\":1,\"_grade\":1,\"_level\":1}"));
		Play.Serve(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[" + characters + "]}"),
			("content/Storage/getStorageCount.json", "{\"_result\":0,\"_normalStorageCount\":1,\"_normalStorageLastIdx\":1}"),
			("content/Storage/getStorage.json", "{\"_result\":0,\"_normalStorageCount\":1,\"_normalStorageLastIdx\":1,\"_listData\":[{\"_idx\":1,\"_itemId\":1202,\"_count\":1,\"_type\":0,\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_mailBoxId\":1}]}"));
		Play.StartGame();
		Play.Click("Menus/Mail");
		Play.Click(Mail + "ScrollView/Wrap/0/On/GetMailBtn", 0.5f);

		Assert.Contains("Msg: The character list is full.", Host.Show());
		Assert.Equal(1, Global.Instance.GetInventory().GetStorageCount(Storage.eType.eNormal));
		Assert.Empty(EngineLoop.Errors);
	}


	/// <summary>Selling 13 single items sends them in batches of 12 a request entry: 12 and 1.</summary>
	[Fact]
	public void ItemSellBatchesTwelveAnEntry()
	{
		string bag = string.Join(",", System.Linq.Enumerable.Range(41, 13).Select(i => "{\"_idx\":" + i + ",\"_designId\":20001,\"_count\":1}"));
		Play.Serve(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[" + bag + "]}"));
		Play.StartGame();
		Play.Click("Control");
		Play.Click("Item");
		Play.Click("Sell_Upgrade/Sell");
		for (int i = 0; i < 13; i++)
			Play.Click("ItemSell/PositionList/ItemList/ScrollView/Col/0/0");

		string body = Sent("content/item/sellItem/", "ItemSell/Sell", "Ok");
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
		Play.Click("Menus/Shop");
		Play.Click("SubMenus/Shop/Gatcha");
		Play.Click("Buy1Btn/Buy/ProbabilityInfo");

		const string Odds = "PopupRoot/Popup_ShopGatchaProbability_Parent/ShopGatchaProbability/";
		Assert.Equal("66.666%", Label(Odds + "RankProbability/NormalSlot/NoviceNormal"));
		Assert.Equal("-", Label(Odds + "RankProbability/NormalSlot/EliteNormal"));
		Assert.Equal("33.333%", Label(Odds + "RankProbability/NormalSlot/MasterNormal"));
		Assert.Equal("33.333%", Label(Odds + "CharacterProbability/ScrollView/Grid/1401/NormalSlotLabel"));
		Assert.Equal("-", Label(Odds + "CharacterProbability/ScrollView/Grid/1401/LastSlotLabel"));
		Assert.Empty(EngineLoop.Errors);
		// Leaving the draw shop by its Close clears the flag that sends the shop menu to the draws.
		Play.Click("ShopGatchaProbability/No");
		Play.Click("ShopGatcha/Close");
	}


	/// <summary>A free offer on the etc tab is paid by watching an ad: the watched ad is reported and its buy count applied.</summary>
	[Fact]
	public void AdOfferIsClaimedByWatchingAnAd()
	{
		Play.Serve(("content/ads/playAds.json", "{\"_result\":0,\"_dataShopBuyCount\":{\"_shopId\":7,\"_count\":1}}"));
		OpenShop();
		Play.Click("TabETC/Off");
		Assert.Equal("Free Gold", Label("PopupRoot/Popup_Shop_Parent/Shop/EtcList/ScrollView/Row/0/0/Name"));

		Play.Click("EtcList/ScrollView/Row/0/0");
		Play.Click("ShopConfirm/Buy");

		Assert.Equal(1, Global.Instance.GetInventory().GetShopBuyCount(7)._count);
		Assert.Equal("2 left", Label("PopupRoot/Popup_Shop_Parent/Shop/EtcList/ScrollView/Row/0/0/Limit/Label"));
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
		Play.Click("Menus/Mail");
		Play.Click(Mail + "ScrollView/Wrap/0/On/GetMailBtn");
		Assert.True(Host.Type("NameInput/Input", typed));
		Play.Click("NameInput/OK");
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
		Play.Click("Menus/Mail");
		Play.Click(Mail + "ScrollView/Wrap/0/On/GetMailBtn");
		Assert.Equal("Sabre", Label("PopupRoot/Popup_ItemChooseGet_Parent/ItemChooseGet/Info/TopLabel/Name"));
		Assert.True(Host.Click("ItemChooseGet/PositionList/Prefab_BookitemList/ScrollView/Col/0/0"));
		Assert.False(Host.Click("ItemChooseGet/PositionList/Prefab_BookitemList/ScrollView/Col/0/1"));

		string body = Sent("content/Storage/recvStorage/", "ItemChooseGet/ItemGet");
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
		Play.Click("Menus/Mail");
		Play.Click(Mail + "ScrollView/Wrap/0/On/GetMailBtn");
		Transform row = UnityEngine.GameObject.Find("Root").transform.Find("PopupRoot/Popup_" + cards.Split('/')[0] + "_Parent/" + cards + "0").parent;
		int shown = Enumerable.Range(0, row.parent.childCount).Sum(r => Enumerable.Range(0, row.parent.GetChild(r).childCount).Count(i => row.parent.GetChild(r).GetChild(i).gameObject.activeSelf));
		if (box == 70004)
		{
			Assert.Equal(TableManager.Instance.GetDesignCharacter().Values.Count(c => c._isAlbum && TableManager.Instance.GetDesignCharacterJob(c._job)._type == (int)CharacterJob.Type.SEARCH), shown);
			Play.Click("Filter/Battle");
			Assert.Equal(shown, Enumerable.Range(0, row.childCount).Count(i => row.GetChild(i).gameObject.activeSelf));
		}
		else
			Assert.Equal(TableManager.Instance.GetMonsterListFromAlbum().Count(m => m._fightType == 1), shown);
		Play.Click(cards + "1");
		int picked = row.Find("1").GetComponent<BaseCard>()._data._designId;
		Play.Serve(("content/Storage/recvStorage.json", "{\"_result\":0,\"" + given.Replace("{0}", picked.ToString()) + "}"));

		Assert.Contains("\"_chooseID\":" + picked + ",", Sent("content/Storage/recvStorage/", cards.Split('/')[0] + "/Choose"));
		Assert.Equal(picked, box == 70004 ? Global.Instance.GetInventory().GetCharacterDataOnlyOwner(77)._designId : Global.Instance.GetInventory().GetMonsterDataOnlyOwner(77)._designId);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Entering the shop refetches the login event, the monthly passes and the dimension cube (the last
	/// fetch lies days back, so each check asks) and the mail count: replies changed after the start
	/// reach the inventory.
	/// </summary>
	[Fact]
	public void ShopEntryRefreshesLoginEventMonthlyAndMailCount()
	{
		Play.Serve();
		Play.StartGame();
		Play.Serve(("content/loginEvent/getLoginEvent.json", "{\"_result\":0,\"_loginEventID\":2,\"_listData\":[{\"_day\":1,\"_checkDay\":true}]}"),
			("content/Monthly/getMonthly.json", "{\"_result\":0,\"_listData\":[{\"_shopID\":4,\"_startTimeDouble\":1}]}"),
			("content/Storage/getStorageCount.json", "{\"_result\":0,\"_normalStorageCount\":7,\"_normalStorageLastIdx\":7}"),
			("content/dimensionCube/getDimensionCube.json", "{\"_result\":0,\"_cubeAP\":7}"));
		Play.Click("Menus/Shop");
		Play.Click("SubMenus/Shop/Normal");
		EngineLoop.RunSeconds(3);
		Inventory inventory = Global.Instance.GetInventory();
		Assert.Equal(2, inventory._loginEventID);
		Assert.True(inventory._monthlyDataList.ContainsKey(4));
		inventory.getCurrentStorageCount(out int normal, out _, out _);
		Assert.Equal(7, normal);
		Assert.Equal(7, Global.Instance._GameData._dimensionCubeAP);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The step offer (shop 1, step 1, complete after 1) leads the promotion list until the login's
	/// step buy counts show it bought once; then the list starts with the next offer.
	/// </summary>
	[Theory]
	[InlineData(0, "Shop 1")]
	[InlineData(1, "100 Gems")]
	public void StepOfferLeavesTheListOnceCompleted(int bought, string first)
	{
		Play.Serve(("content/account/getShopBuyCountForStep.json", "{\"_result\":0,\"_dataList\":[{\"_shopId\":1,\"_count\":" + bought + "}]}"));
		OpenShop();
		Assert.Equal(first, Label("PopupRoot/Popup_Shop_Parent/Shop/" + Cell + "0/0/Name"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A draw from the login's free-draw list (10 min free cooldown, 5 a player, 2 bought): with no
	/// free draw on record the button costs nothing and the banner is marked free; one drawn just
	/// now shows the price. Either way 3 draws are left.
	/// </summary>
	[Theory]
	[InlineData(false, "Free")]
	[InlineData(true, "30")]
	public void DrawShopShowsFreeDrawsAndDrawsLeft(bool drawnNow, string cost)
	{
		const string image = "http://127.0.0.1:47598/gacha/b.png";
		double now = (System.DateTime.UtcNow.AddHours(9) - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		Play.Serve(("content/Gacha/GetFreeGachaList.json", "{\"_result\":0,\"_list\":[{\"_idx\":1,\"_name\":\"Free Draw\",\"_nameEng\":\"Free Draw\",\"_saleType\":2,\"_price\":30,\"_bannerGroupId\":1,\"_freeSaleCoolTime\":600,\"_limitCount\":5,"
				+ "\"_buttonUrl\":\"" + image + "\",\"_buttonUrlEng\":\"" + image + "\",\"_bannerUrl\":\"" + image + "\",\"_bannerUrlEng\":\"" + image + "\"}]}"),
			("gacha/b.png", "png"),
			("content/account/getGatchaBuyCount.json", "{\"_result\":0,\"_dataList\":[{\"_gatchaId\":1,\"_buyCount\":2}]}"),
			("content/character/getGachaCharacterFreeTime.json", "{\"_result\":0,\"_listData\":[" + (drawnNow ? "{\"_gachaId\":1,\"_buyTime\":" + now.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}" : "") + "]}"));
		Play.StartGame();
		Play.Click("Menus/Shop");
		Play.Click("SubMenus/Shop/Gatcha");
		EngineLoop.RunSeconds(3);

		const string Draw = "PopupRoot/Popup_ShopGatcha_Parent/ShopGatcha/";
		Assert.Equal(cost, Label(Draw + "Buy1Btn/Buy/Cost/Label"));
		Assert.Equal("3 left", Label(Draw + "Buy1Btn/Buy/LimitLabel"));
		Assert.Equal(!drawnNow, GameObject.Find("Root").transform.Find(Draw + "ScrollView/Grid/1/Free").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
		Play.Click("ShopGatcha/Close");
	}

	/// <summary>
	/// A full first page of mail (20 of 25) ends in a More row: it loads the next page (5, so no
	/// More row after it); Reset asks for the first page again.
	/// </summary>
	[Fact]
	public void MailMoreLoadsTheNextPageAndResetStartsOver()
	{
		System.Func<int, int, string> mails = (from, n) => "{\"_result\":0,\"_normalStorageCount\":25,\"_normalStorageLastIdx\":25,\"_listData\":[" + string.Join(",", Enumerable.Range(from, n).Select(i => "{\"_idx\":" + i + ",\"_itemId\":1,\"_count\":10,\"_type\":0,\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_mailBoxId\":1}")) + "]}";
		Play.Serve(("content/Storage/getStorageCount.json", "{\"_result\":0,\"_normalStorageCount\":25,\"_normalStorageLastIdx\":25}"),
			("content/Storage/getStorage.json", mails(1, 20)));
		Play.StartGame();
		Play.Click("Menus/Mail");
		Play.Serve(("content/Storage/getStorage.json", mails(21, 5)));

		Play.Click(Mail + "ScrollView/Wrap/20/Off/MoreBtn");
		Assert.Equal(25, Global.Instance.GetInventory().GetStorageCount(Storage.eType.eNormal));
		Assert.False(Host.Click("MoreBtn"));

		Assert.Contains("\"loadedPageNumber\":[0,", Sent("content/Storage/getStorage/", "Mail/Label/Reset"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A promotion ticket (70006, to grade 2) or an upgrade-quest ticket (70007) in the mailbox opens
	/// its character picker on the one grade 1 character with its stat gain (promotion +1, the
	/// enchant row's +5 HP); Yes sends recvStorage with the character and the server's promotion
	/// grade, or one enchant level more, applies.
	/// </summary>
	[Theory]
	[InlineData(70006, "UsePromotionItem", "Promotion", "Info/PromotionInfo/StatLabel/Stat", "+1", 2, 0)]
	[InlineData(70007, "CharacterEnchantItem", "Enchant", "Info/MiddleInfo/StatLabel/Stat", "+5", 1, 1)]
	public void MailTicketRaisesTheChosenCharacter(int ticket, string popup, string button, string stat, string gain, int grade, int enchant)
	{
		Play.Serve(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1201,\"_grade\":1,\"_level\":1}]}"),
			("content/Storage/getStorageCount.json", "{\"_result\":0,\"_normalStorageCount\":1,\"_normalStorageLastIdx\":1}"),
			("content/Storage/getStorage.json", "{\"_result\":0,\"_normalStorageCount\":1,\"_normalStorageLastIdx\":1,\"_listData\":[{\"_idx\":1,\"_itemId\":" + ticket + ",\"_count\":1,\"_type\":0,\"_strCreateTime\":\"2026-01-01 00:00:00\",\"_mailBoxId\":1}]}"),
			("content/Storage/recvStorage.json", "{\"_result\":0,\"_chooseIdx\":11,\"_promotionGrade\":2}"));
		Play.StartGame();
		Play.Click("Menus/Mail");
		Play.Click(Mail + "ScrollView/Wrap/0/On/GetMailBtn");
		Assert.Equal(gain, Label("PopupRoot/Popup_" + popup + "_Parent/" + popup + "/" + stat));

		Play.Click(popup + "/" + button);
		Assert.Contains("\"_chooseIdx\":11", Sent("content/Storage/recvStorage/", "MsgBox_Two/Yes"));
		Character character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(11);
		Assert.Equal(grade, character._grade);
		Assert.Equal(enchant, character._enchantLevel);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Onemore on a single draw's result draws again from the same group; once the group's draw limit
	/// (1 a player) is reached by the first draw, it is refused and nothing is sent.
	/// </summary>
	[Theory]
	[InlineData(0, 40, true)]
	[InlineData(1, 70, false)]
	public void GachaOnemoreDrawsAgainWithinTheLimit(int limit, int cash, bool drawnAgain)
	{
		const string image = "http://127.0.0.1:47598/gacha/b.png";
		Play.Serve(("content/Gacha/GetGachaList.json", "{\"_result\":0,\"_list\":[{\"_idx\":1,\"_name\":\"Hero Draw\",\"_nameEng\":\"Hero Draw\",\"_saleType\":2,\"_price\":30,\"_bannerGroupId\":1,\"_limitCount\":" + limit + ","
				+ "\"_buttonUrl\":\"" + image + "\",\"_buttonUrlEng\":\"" + image + "\",\"_bannerUrl\":\"" + image + "\",\"_bannerUrlEng\":\"" + image + "\"}]}"),
			("gacha/b.png", "png"),
			("content/character/gachaCharacter.json", "{\"_result\":0,\"_gachaId\":1,\"_gold\":10000,\"_cash\":70,\"_getGatchaBuyCountData\":{\"_gatchaId\":1,\"_buyCount\":1},\"_listData\":[{\"_idx\":100,\"_characterId\":1,\"_grade\":1,\"_level\":1}]}"));
		Play.StartGame();
		Play.Click("Menus/Shop");
		Play.Click("SubMenus/Shop/Gatcha");
		EngineLoop.RunSeconds(3);
		Play.Click("Buy1Btn/Buy");
		Play.Click("ShopGatchaConfirm/Buy");
		EngineLoop.RunSeconds(3);
		Play.Serve(("content/character/gachaCharacter.json", "{\"_result\":0,\"_gachaId\":1,\"_gold\":10000,\"_cash\":40,\"_getGatchaBuyCountData\":{\"_gatchaId\":1,\"_buyCount\":2},\"_listData\":[{\"_idx\":102,\"_characterId\":1,\"_grade\":1,\"_level\":1}]}"));

		Play.Click("CharacterGachaResult/Onemore");
		EngineLoop.RunSeconds(3);

		Assert.Equal(cash, Global.Instance._GameData._cash);
		Assert.Equal(drawnAgain, Global.Instance.GetInventory().GetCharacterData(102) != null);
		Assert.Equal("Gatcha", EngineLoop.ActiveScene);
		Assert.Empty(EngineLoop.Errors);
		Play.Click("CharacterGachaResult/Close1btn");
		EngineLoop.RunSeconds(3);
		Play.Click("ShopGatcha/Close");
	}

	/// <summary>
	/// A package holding a draw box (item gacha group 2: Item 1 seed 1, Gem seed 2) shows, from its
	/// confirmation's ProbabilityInfo, each content's share of the seeds truncated to three decimals.
	/// </summary>
	[Fact]
	public void PackageOddsListTheBoxContents()
	{
		Play.Serve();
		OpenShop();
		Play.Click("TabPackage/Off");
		Play.Click("PackageList/ScrollView/Row/2/4");
		Play.Click("ShopPackageConfirm/StaticLabel/ProbabilityInfo");

		Transform grid = GameObject.Find("Root").transform.Find("PopupRoot/Popup_ShopProductProbability_Parent/ShopProductProbability/ProductProbability/ScrollView/Grid");
		Assert.Equal("Mystery Box contents", grid.Find("70008_1/NameLabel").GetComponent<UILabel>().text);
		string[] rows = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).Where(t => t.gameObject.activeSelf && t.name == "70008_3")
			.Select(t => t.Find("NameLabel").GetComponent<UILabel>().text + " " + t.Find("ProbabilityLabel").GetComponent<UILabel>().text).ToArray();
		Assert.Equal(new[] { "Gold 33.333%", "Gem 66.666%" }, rows);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The menu's Mail badge shows while a server's last mail index (normal 3, auction 4) is above the
	/// one last seen: the mailbox opened on its normal tab saves that one, the auction tab keeps its
	/// New mark and the badge stays until that tab is opened too.
	/// </summary>
	[Fact]
	public void MailBadgeClearsOnceEachTabIsSeen()
	{
		OpenMail();
		GameObject badge = EngineLoop.AllObjects().First(g => Play.PathOf(g.transform).EndsWith("Menus/Mail/New"));
		GameObject auctionNew = GameObject.Find("Root").transform.Find(Mail + "eAuction/New").gameObject;
		Assert.True(badge.activeSelf);
		Assert.True(auctionNew.activeSelf);

		Play.Click("Mail/eAuction");

		Assert.False(badge.activeSelf);
		Assert.False(auctionNew.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A real-money offer is refused before any store: off a phone the purchase fails at once; on an
	/// Android phone the downloaded environment's IAP_BLOCK_MSG stops it, or else a guest, not signed
	/// in, is sent to the options to sign in. No gems are granted.
	/// </summary>
	[Theory]
	[InlineData(RuntimePlatform.LinuxPlayer, "", "Prefab_InstanceMsg/Msg: Purchase failed.")]
	[InlineData(RuntimePlatform.Android, "Purchases are paused", "MsgBox_One/Msg: Purchases are paused")]
	[InlineData(RuntimePlatform.Android, "", "MsgBox_One/Msg: Sign in with Google or Facebook to buy.")]
	public void RealMoneyBuyIsRefusedWithoutAStore(RuntimePlatform platform, string block, string shown)
	{
		Play.Serve(("config/environment.xml", "<Root><Config Environment=\"IAP_BLOCK_MSG\" Value=\"" + block + "\"/><Config Environment=\"IOS_BUY_DEL\" Value=\"\"/></Root>"));
		OpenShop();
		Application.platform = platform;
		try
		{
			Play.Click(Cell + "0/1");
			Play.Click("ShopConfirm/Buy", 0.5f);
			Assert.Contains(shown, Host.Show());
			if (shown.EndsWith("to buy."))
			{
				Play.Click("MsgBox_One/Yes");
				Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.Option));
			}
		}
		finally { Application.platform = RuntimePlatform.LinuxPlayer; }
		Assert.Equal(100, Global.Instance._GameData._cash);
		Assert.Empty(EngineLoop.Errors);
	}
}
