using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The town and its facilities, facility production, the pub, alchemy, industry and the general
/// store.
/// </summary>
public class TownTests
{
	static (string, string) TownList(string list) { return ("content/world/getTown.json", "{\"_result\":0,\"_listData\":[" + list + "]}"); }

	/// <summary>Starts the game and enters the town from the world's Domain menu.</summary>
	internal static void EnterTown()
	{
		TownScene._editorMode = TownScene.EditorMode.Off;
		Play.StartGame();
		Host.Click("Skip");
		Host.Click("Domain");
		Host.Click("Town");
		EngineLoop.RunSeconds(10);
	}

	/// <summary>
	/// Build opens the facility shop on its normal tab; Construct with a slot picked sends buildFacility,
	/// the reply's facility stands on slot 2 and the gold is the server's; the inn's info opens after the effect.
	/// </summary>
	[Fact]
	public void BuildAFacilityFromTheShop()
	{
		Play.Serve(("content/town/buildFacility.json", "{\"_result\":0,\"_gold\":9000,\"_cash\":100,\"_data\":{\"_idx\":11,\"_slot\":2,\"_facilityId\":1,\"_level\":1}}"));
		EnterTown();
		Play.Click("Build");
		Assert.Equal("Inn", Label("FacilityInfo/Name/Label"));
		Assert.Equal("1000", Label("FacilityInfo/Cost/Cost"));
		Assert.Equal("500", Label("FacilityInfo/Profit/Profit"));
		Play.Click("Construct");
		Play.Click("FacilityPosition/2/PosSelect/Base/Select", 5);
		Assert.Equal(1, Global.Instance.GetInventory().GetTownFacility((short)2)._facilityId);
		Assert.Equal(9000, Global.Instance._GameData._gold);
		Assert.Equal("Inn", Label("FacilityPosition/2/2/Name"));
		Assert.Equal("Lv.1 Inn", Label("FacilityInfo/Iconposition/icon/Name"));
		Assert.Equal("Supply 10", Label("FacilityInfo/Provide"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>ChangeName refuses an empty name; a typed one is sent and the name the reply gives back is shown.</summary>
	[Fact]
	public void RenameTheTown()
	{
		Play.Serve(("content/world/changeTownName.json", "{\"_result\":0,\"_townName\":\"Rivertown\"}"));
		EnterTown();
		Play.Click("TownInfo/ChangeName");
		Assert.Equal(TableManager.String(54864), Label("MsgBox_One/Msg"));
		Host.Click("MsgBox_One/Yes");
		Host.Type("TownInfo/Input", "River");
		Play.Click("TownInfo/ChangeName");
		Assert.Equal("Rivertown", Label("TownInfo/Name"));
		Assert.Empty(EngineLoop.Errors);
	}

	static string Ms(System.DateTime t) { return ((long)(t - new System.DateTime(1970, 1, 1)).TotalMilliseconds).ToString(); }

	/// <summary>The pub (facility 2) on slot 1, its roster refreshed now with one grade 2 candidate on slot 1.</summary>
	static (string, string)[] Pub()
	{
		return new[] { TownList("{\"_idx\":12,\"_slot\":1,\"_facilityId\":2,\"_level\":1}"),
			("content/world/getPub.json", "{\"_result\":0,\"_updateTimeDouble\":" + Ms(System.DateTime.UtcNow.AddHours(9)) + ",\"_charList\":[{\"_slot\":1,\"_charId\":1201,\"_charGrade\":2}]}") };
	}

	/// <summary>
	/// A tap on the pub opens its roster (the first candidate selected, its recruit price from
	/// characterRecruit); CharacterGetBtn, Yes hires it: the character joins, the slot empties, gold is the server's.
	/// </summary>
	[Fact]
	public void HireACandidateAtThePub()
	{
		Play.Serve(Pub()[0], Pub()[1],
			("content/character/gachaPubCharacter.json", "{\"_result\":0,\"_slot\":1,\"_gold\":8500,\"_listData\":[{\"_idx\":31,\"_characterId\":1201,\"_grade\":2,\"_level\":1}]}"));
		EnterTown();
		Play.Click("FacilityPosition/1/1");
		Assert.Equal("Character 1", Label("Infomation/On/Name/Label"));
		Assert.Equal("Next in 60 min", Label("TopInfo/RefrashLabel"));
		Play.Click("CharacterGetBtn");
		Play.Click("Yes", 3);
		Assert.NotNull(Global.Instance.GetInventory().GetCharacterData(31));
		Assert.Empty(Global.Instance.GetInventory().GetPubCharacterList());
		Assert.Equal(8500, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A facility whose period reached its reward turn shows Reward on its card; a tap sends ProfitFacility
	/// and the reply's items join the inventory and its town data (period restarted) replaces the old.
	/// </summary>
	[Fact]
	public void CollectAFacilitysReward()
	{
		Play.Serve(TownList("{\"_idx\":13,\"_slot\":1,\"_facilityId\":3,\"_level\":1,\"_period\":2}"),
			("content/town/ProfitFacility.json", "{\"_result\":0,\"_data\":{\"_idx\":13,\"_slot\":1,\"_facilityId\":3,\"_level\":1,\"_period\":0},\"_itemList\":[{\"_idx\":41,\"_designId\":1301,\"_count\":1}]}"));
		EnterTown();
		Play.Click("FacilityPosition/1/1/Reward", 3);
		Assert.Equal(1, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.Equal(0, Global.Instance.GetInventory().GetTownFacility((short)1)._period);
		Assert.False(Host.Click("FacilityPosition/1/1/Reward"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A tap on the inn opens its info; Upgrade shows the supply after the upgrade and its gold price
	/// (CheckConsumeFacilityUpgrade, 3000): with the gold the upgrade is sent and the reply's level 2
	/// stands, without it nothing is sent.
	/// </summary>
	[Theory]
	[InlineData(10000, 2)]
	[InlineData(2999, 1)]
	public void UpgradeAFacilityNeedsItsPrice(long gold, int level)
	{
		Play.Serve(TownList("{\"_idx\":11,\"_slot\":1,\"_facilityId\":1,\"_level\":1}"),
			("content/town/upgradeFacility.json", "{\"_result\":0,\"_gold\":7000,\"_data\":{\"_idx\":11,\"_slot\":1,\"_facilityId\":1,\"_level\":2}}"));
		EnterTown();
		Global.Instance._GameData._gold = gold;
		Play.Click("FacilityPosition/1/1");
		Play.Click("FacilityInfo/Upgrade");
		Assert.Equal("Supply 10 / demand 0", Label("UpgradeBenefit/Now"));
		Assert.Equal("Supply 20 / demand 0", Label("UpgradeBenefit/Then"));
		Play.Click("FacilityUpgrade/Upgrade", 3);
		Assert.Equal(level, Global.Instance.GetInventory().GetTownFacility((short)1)._level);
		Assert.Equal(level == 2 ? 7000 : gold, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A tap on the workshop (an invention facility) opens its production list; Plus raises the craft
	/// count and CheckConsumeFacility scales the price (4000 gold a craft) by it: 2 crafts are sent and the
	/// reply's items and gold apply, 3 are more than the 10000 gold held and nothing is sent.
	/// </summary>
	[Theory]
	[InlineData(1, 2)]
	[InlineData(2, 0)]
	public void CraftWithACount(int plus, int made)
	{
		Play.Serve(TownList("{\"_idx\":14,\"_slot\":1,\"_facilityId\":4,\"_level\":1}"),
			("content/world/productionTown.json", "{\"_result\":0,\"_productionId\":1,\"_gold\":2000,\"_itemList\":[{\"_idx\":51,\"_designId\":1301,\"_count\":2}]}"));
		EnterTown();
		Play.Click("FacilityPosition/1/1");
		for (int i = 0; i < plus; i++) { Assert.True(Host.Click("CountSlider/Plus")); EngineLoop.RunSeconds(1); }
		Assert.Equal(string.Format(TableManager.String(51268), plus + 1), Label("CountSlider/Label"));
		Play.Click("MakeItemBtn", 3);
		Assert.Equal(made, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.Equal(made > 0 ? 2000 : 10000, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Inventory.CalcIndustryValue over the learned industries of getIndustry: format 2 takes off the
	/// shortfall below 10000 (Pub_Time 9000 at level 3: -10%), format 1 adds the excess only for its
	/// condition (TownFacility 11500 for facility 1), format 0 adds the value (10 + 5 a level); an
	/// industry not enabled counts for nothing; halves round to even (0.5 to 0, 1.5 to 2).
	/// </summary>
	[Theory]
	[InlineData(DesignIndustry.FunctionType.Pub_Time, 0, 60, 54)]
	[InlineData(DesignIndustry.FunctionType.Pub_Time, 0, 5, 5)]
	[InlineData(DesignIndustry.FunctionType.Pub_Time, 0, 15, 13)]
	[InlineData(DesignIndustry.FunctionType.TownFacility, 1, 500, 575)]
	[InlineData(DesignIndustry.FunctionType.TownFacility, 2, 500, 500)]
	[InlineData(DesignIndustry.FunctionType.Inventory_Item, 0, 100, 115)]
	public void IndustryBonuses(DesignIndustry.FunctionType type, int condition, int value, int result)
	{
		Play.Serve(("content/industry/getIndustry.json", "{\"_result\":0,\"_listData\":[{\"_industryIdx\":2,\"_isEnable\":1,\"_level\":3},{\"_industryIdx\":3,\"_isEnable\":1,\"_level\":1},{\"_industryIdx\":4,\"_isEnable\":1,\"_level\":2},{\"_industryIdx\":5,\"_isEnable\":0,\"_level\":1}]}"));
		Play.StartGame();
		Assert.Equal(result, Global.Instance.GetInventory().CalcIndustryValue(value, type, condition));
	}

	/// <summary>
	/// AllGetBtn lists every candidate with the total recruit price (1500 gold each); a tapped card is
	/// dropped and the total falls; OK, Yes hires the rest: the server's characters join and their slots empty;
	/// their cards come face up, so no AllOpen is offered, and Close1btn closes them.
	/// </summary>
	[Fact]
	public void HireTheCandidatesAtOnce()
	{
		Play.Serve(Pub()[0],
			("content/world/getPub.json", "{\"_result\":0,\"_updateTimeDouble\":" + Ms(System.DateTime.UtcNow.AddHours(9)) + ",\"_charList\":[{\"_slot\":1,\"_charId\":1201,\"_charGrade\":2},{\"_slot\":2,\"_charId\":1201,\"_charGrade\":2},{\"_slot\":3,\"_charId\":1201,\"_charGrade\":2}]}"),
			("content/character/gachaPubCharacterAll.json", "{\"_result\":0,\"_gold\":7000,\"_slotList\":[1,3],\"_listData\":[{\"_idx\":31,\"_characterId\":1201,\"_grade\":2,\"_level\":1},{\"_idx\":32,\"_characterId\":1201,\"_grade\":2,\"_level\":1}]}"));
		EnterTown();
		Play.Click("FacilityPosition/1/1");
		Play.Click("AllGetBtn");
		Assert.Equal("4,500", Label("MoneyPosition/1/Count"));
		Play.Click("CharacterCardList/2");
		Assert.Equal("3,000", Label("MoneyPosition/1/Count"));
		Play.Click("PubAllGet/OK");
		Play.Click("Yes", 3);
		Assert.NotNull(Global.Instance.GetInventory().GetCharacterData(32));
		Assert.Equal(new[] { 2 }, Global.Instance.GetInventory().GetPubCharacterList().Keys);
		Assert.Equal(7000, Global.Instance._GameData._gold);
		Assert.False(Host.Click("Character10GachaResultPub/AllOpen"));
		Play.Click("Character10GachaResultPub/Close1btn");
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.Character10GachaResultPub));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// PopupTownStatInfo.Calculation: an owned dungeon (style 4) brings 4 of adventurer 1 (its list
	/// offers 6), each asking 5 of the inn: demand 20. Inns add their level's supply; the income is
	/// the matched amount, min(demand, supply), times the inn's getMoney 500.
	/// </summary>
	[Theory]
	[InlineData("{\"_idx\":11,\"_slot\":1,\"_facilityId\":1,\"_level\":1}", 10, 5000)]
	[InlineData("{\"_idx\":11,\"_slot\":1,\"_facilityId\":1,\"_level\":1},{\"_idx\":12,\"_slot\":2,\"_facilityId\":1,\"_level\":2}", 30, 10000)]
	public void SupplyAgainstDemand(string town, int supply, int profit)
	{
		Play.Serve(TownList(town),
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_dungeonIdx\":21}]}"),
			("content/world/getDungeon.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_dungeonId\":1390}]}"));
		Play.StartGame();
		PopupTownStatInfo.Calculation();
		FacilityReportTownPramOutPutData inn = PopupTownStatInfo._town._facility[1];
		Assert.Equal(4, PopupTownStatInfo._town._adventurer[1]._demand);
		Assert.Equal(20, inn._demand);
		Assert.Equal(supply, inn._supply);
		Assert.Equal(profit, inn._profit);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The merchant's stock (store rows 1 and 2) on sale from an hour ago for two hours; slot 1 sold when sold is true.</summary>
	static string Store(bool sold)
	{
		System.DateTime now = System.DateTime.UtcNow.AddHours(9);
		return "{\"_strStartTime\":\"" + now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"_strEndTime\":\"" + now.AddHours(2).ToString("yyyy-MM-dd HH:mm:ss")
			+ "\",\"_sellItem1\":1,\"_sellItem2\":2,\"_isGeneralStore1\":" + (sold ? "true" : "false") + "}";
	}

	/// <summary>
	/// With the merchant in town (getGeneralStore), GlobalMenu Seller shows the hours it stays and lists its
	/// slots with their prices; a tapped slot, Yes buys it: buyGeneralStore's items, gold and stock apply and the slot shows sold.
	/// </summary>
	[Fact]
	public void BuyFromTheWanderingMerchant()
	{
		Play.Serve(("content/item/getGeneralStore.json", "{\"_result\":0,\"_generalStoreData\":" + Store(false) + "}"),
			("content/item/buyGeneralStore.json", "{\"_result\":0,\"_gold\":8000,\"_listData\":[{\"_idx\":61,\"_designId\":1301,\"_count\":3}],\"_generalStoreData\":" + Store(true) + "}"));
		Play.StartGame();
		WebConnector.Instance.Add<WWWGetGeneralStore>().Req();
		EngineLoop.RunSeconds(1);
		Assert.Equal("1 h", Label("Seller/Label"));
		Play.Click("Seller");
		Assert.Equal("2,000", Label("Row/0/0/Cost/Label"));
		Assert.Equal("0", Label("Row/0/1/Cost/Label"));
		Play.Click("Row/0/0");
		Play.Click("Yes", 3);
		Assert.Equal(3, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.Equal(8000, Global.Instance._GameData._gold);
		Assert.True(Global.Instance.GetInventory()._generalStore._isGeneralStore1);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The next town level (town 2: 6 slots, the manor to build) needs 2 palace stones (CheckConsumeTownLevelUp); with them
	/// LevelUp is marked New and LevelUP sends extendTown: the reply's town stands and its slots show;
	/// with one stone nothing is sent.
	/// </summary>
	[Theory]
	[InlineData(2, 2)]
	[InlineData(1, 1)]
	public void LevelUpTheTown(int stones, int town)
	{
		Play.Serve(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_designId\":1301,\"_count\":" + stones + "}]}"),
			("content/world/extendTown.json", "{\"_result\":0,\"_townId\":2,\"_gold\":10000,\"_itemList\":[{\"_idx\":31,\"_designId\":1301,\"_count\":0}],\"_data\":{\"_townId\":2,\"_townName\":\"Guest Town\"}}"));
		EnterTown();
		Assert.Equal(stones == 2, System.Linq.Enumerable.Any(EngineLoop.AllObjects(), g => g.activeInHierarchy && PathOf(g.transform).EndsWith("UI/LevelUp/New")));
		Play.Click("UI/LevelUp");
		Assert.Equal("4", Label("Land/Before"));
		Assert.Equal("6", Label("Land/After"));
		Assert.Equal("Manor", Label("LevelUpInfo/Facility/IconPosition/Grid/Prefab_FacilityCard/Name"));
		Play.Click("LevelUP", 3);
		Assert.Equal(town, Global.Instance.GetInventory().GetTownState()._townId);
		Assert.Equal(town == 2, Host.Show().Contains("FacilityPosition/6/Empty"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Town 3 needs honor rank 2 and industry 3 besides 3 palace stones: the level-up lists both, LevelUP with
	/// either unmet says which and sends nothing; with both it sends extendTown and town 3 stands.
	/// </summary>
	[Theory]
	[InlineData(0, 1, 53556)]
	[InlineData(300, 0, 53557)]
	[InlineData(300, 1, 0)]
	public void LevelUpToTownThreeNeedsHonorAndIndustry(int honor, int learned, int message)
	{
		string connect = Play.Shipped("connect.json");
		Play.Serve(("connect.json", connect.Replace("\"_townId\": 1", "\"_townId\": 2")),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_designId\":1301,\"_count\":3}]}"),
			("content/industry/getIndustry.json", "{\"_result\":0,\"_listData\":[{\"_industryIdx\":3,\"_isEnable\":" + learned + ",\"_level\":1}]}"),
			("content/world/extendTown.json", "{\"_result\":0,\"_townId\":3,\"_gold\":10000,\"_itemList\":[{\"_idx\":31,\"_designId\":1301,\"_count\":0}],\"_data\":{\"_townId\":3,\"_townName\":\"Guest Town\"}}"));
		EnterTown();
		Global.Instance._GameData._honorPoint = honor;
		Play.Click("UI/LevelUp");
		Assert.Equal((honor == 0 ? "Honor: [FF0000FF]Honor 2 honor subName[-]" : "Honor: Honor 2 honor subName")
			+ (learned == 0 ? "\nIndustry: [FF0000FF]Industry 1[-]" : "\nIndustry: Industry 1"), Label("Condition/Condition"));
		Assert.True(Host.Click("LevelUP"));
		if (message != 0)
			Assert.Equal(TableManager.String(message), Label("Prefab_InstanceMsg/Msg"));
		EngineLoop.RunSeconds(3);
		Assert.Equal(message == 0 ? 3 : 2, Global.Instance.GetInventory().GetTownState()._townId);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The manor needs town 2 and industry 1: in town 1 Construct says the grade is too low, in town 2
	/// without the industry that it is not open; with both it offers a slot.
	/// </summary>
	[Theory]
	[InlineData(1, 1, 53549)]
	[InlineData(2, 0, 53550)]
	[InlineData(2, 1, 0)]
	public void ConstructNeedsTheTownGradeAndIndustry(int town, int learned, int message)
	{
		string connect = Play.Shipped("connect.json");
		Play.Serve(("connect.json", connect.Replace("\"_townId\": 1", "\"_townId\": " + town)),
			("content/industry/getIndustry.json", "{\"_result\":0,\"_listData\":[{\"_industryIdx\":1,\"_isEnable\":" + learned + ",\"_level\":1}]}"));
		EnterTown();
		Play.Click("Build");
		Play.Click("NormalList/ScrollView/Grid/8/IconPosition/Icon");
		Play.Click("Construct");
		Assert.Equal(message == 0, Host.Show().Contains("PosSelect"));
		if (message != 0)
			Assert.Equal(TableManager.String(message), Label("Prefab_InstanceMsg/Msg"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The pub's, the smithy's and the workshop's Upgrade open the upgrade with the gain of their kind (more
	/// guests; the next level's production, 1302; the next level); its Upgrade sends upgradeFacility and the reply's level 2 stands.
	/// </summary>
	[Theory]
	[InlineData(2, "Pub/Upgrade", "UpgradeBenefit/Pub: More guests visit the pub.")]
	[InlineData(6, "Facility/Upgrade", "ProductionFacilify/ItemPosition/1302")]
	[InlineData(4, "Facility2/Upgrade", "IconPosition2/icon/Name: Lv.2 Workshop")]
	public void UpgradeThePubOrTheSmithy(int facility, string button, string gain)
	{
		string data = "{\"_idx\":12,\"_slot\":1,\"_facilityId\":" + facility + ",\"_level\":";
		Play.Serve(TownList(data + "1}"), ("content/town/upgradeFacility.json", "{\"_result\":0,\"_gold\":8000,\"_data\":" + data + "2}}"));
		EnterTown();
		Play.Click("FacilityPosition/1/1");
		Play.Click(button);
		Assert.Contains(gain, Host.Show());
		Play.Click("FacilityUpgrade/Upgrade", 3);
		Assert.Equal(2, Global.Instance.GetInventory().GetTownFacility((short)1)._level);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The inn's info Demolish, Yes sends destoryFacility; the reply's facility leaves its slot empty.</summary>
	[Fact]
	public void DemolishAFacility()
	{
		Play.Serve(TownList("{\"_idx\":11,\"_slot\":1,\"_facilityId\":1,\"_level\":1}"),
			("content/town/destoryFacility.json", "{\"_result\":0,\"_data\":{\"_idx\":11,\"_slot\":1,\"_facilityId\":1,\"_level\":1}}"));
		EnterTown();
		Play.Click("FacilityPosition/1/1");
		Play.Click("FacilityInfo/Demolish");
		Play.Click("Yes", 3);
		Assert.Equal(0, Global.Instance.GetInventory().GetTownCount());
		Assert.Contains("FacilityPosition/1/Empty", Host.Show());
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>In editor mode a tap on a facility shows its menu; flip_circle sends rotateFacility and the reply's direction flips the card.</summary>
	[Fact]
	public void FlipAFacility()
	{
		Play.Serve(TownList("{\"_idx\":11,\"_slot\":1,\"_facilityId\":1,\"_level\":1}"),
			("content/town/rotateFacility.json", "{\"_result\":0,\"_slot\":1,\"_direction\":1}"));
		EnterTown();
		Assert.True(Host.Click("EditorMode/Off"));
		Play.Click("FacilityPosition/1/1");
		Play.Click("Menu/flip_circle", 3);
		Assert.Equal(1, Global.Instance.GetInventory().GetTownFacility((short)1)._direction);
		Assert.Equal(UIBasicSprite.Flip.Horizontally, System.Linq.Enumerable.First(EngineLoop.AllObjects(), g => PathOf(g.transform).EndsWith("FacilityPosition/1/1/Icon")).GetComponent<UISprite>().flip);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// StatInfo opens the town stats on the facility tab: the inn's supply against the visitors'
	/// demand and the expected income (the matched 10 times getMoney 500 over REPORT_GOLDBALANCE);
	/// VisitorTob lists the adventurers with their numbers and the facilities they use.
	/// </summary>
	[Fact]
	public void SeeTheTownStats()
	{
		Play.Serve(TownList("{\"_idx\":11,\"_slot\":1,\"_facilityId\":1,\"_level\":1}"),
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_dungeonIdx\":21}]}"),
			("content/world/getDungeon.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_dungeonId\":1390}]}"));
		EnterTown();
		Play.Click("UI/StatInfo");
		Assert.Equal("Inn", Label("ManageRoot/ScrollView/Grid/Prefab_FacilityProvideGraph/FacilityLabel"));
		Assert.Equal("Income 5000", Label("Income/NowProfit"));
		Play.Click("VisitorTob/Off");
		Assert.Equal("4", Label("VisitorInfoSet/Prefab_VisitorInfoSet/Count"));
		Assert.Equal("Inn", Label("VisitorInfoSet/Prefab_VisitorInfoSet/FacilitySet/1/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Character lists the characters for the town's places (town 1: one); a picked character fills
	/// the place and Close sends deployTown with it: the reply's slots stand. Closing unchanged sends nothing.
	/// </summary>
	[Fact]
	public void AssignTownCharacters()
	{
		Play.Serve(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_characterId\":1204,\"_grade\":2,\"_level\":1}]}"),
			("content/world/deployTown.json", "{\"_result\":0,\"_townId\":1,\"_charList\":[31],\"_data\":{\"_townId\":1,\"_charSlot1\":31}}"));
		EnterTown();
		Play.Click("UI/Character");
		Assert.Equal("0/1", Label("EffectDesc/CountLabel"));
		Play.Click("TownCharacter/CharaterRoot/Prefab_CharacterListBot/Prefab_ObjectListBottom/ScrollView/Grid/0");
		Assert.Equal("1/1", Label("EffectDesc/CountLabel"));
		Play.Click("TownCharacter/Close", 3);
		Assert.Equal(31, Global.Instance.GetInventory().GetTownState()._charSlot1);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A steward (character 1206, whose skill 6 raises facility income) picked for the town lists the bonus
	/// (5% at transport 100); unpicked, the list is empty.
	/// </summary>
	[Fact]
	public void TownCharactersShowTheirBonus()
	{
		Play.Serve(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_characterId\":1206,\"_grade\":1,\"_level\":1}]}"));
		EnterTown();
		Play.Click("UI/Character");
		Assert.Equal("", Label("EffectDesc/ScrollView/Effect"));
		Play.Click("TownCharacter/CharaterRoot/Prefab_CharacterListBot/Prefab_ObjectListBottom/ScrollView/Grid/0");
		Assert.Equal("Facility income +5%\n", Label("EffectDesc/ScrollView/Effect"));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// In editor mode the facility menu's move_circle offers every slot; a picked slot sends moveFacility
	/// and the reply's facility stands there, its old slot empty.
	/// </summary>
	[Fact]
	public void MoveAFacility()
	{
		Play.Serve(TownList("{\"_idx\":11,\"_slot\":1,\"_facilityId\":1,\"_level\":1}"),
			("content/town/moveFacility.json", "{\"_result\":0,\"_afterData\":{\"_idx\":11,\"_slot\":3,\"_facilityId\":1,\"_level\":1}}"));
		EnterTown();
		Assert.True(Host.Click("EditorMode/Off"));
		Play.Click("FacilityPosition/1/1");
		Play.Click("Menu/move_circle");
		Play.Click("FacilityPosition/3/PosSelect/Base/Select", 3);
		Assert.Equal(11, Global.Instance.GetInventory().GetTownFacility((short)3)._idx);
		Assert.Equal("Inn", Label("FacilityPosition/3/3/Name"));
		Assert.Contains("FacilityPosition/1/Empty", Host.Show());
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>Two new candidates (slots 1 and 2) with the roster's next refresh an hour on.</summary>
	static string NewRoster()
	{
		return "\"_updateTimeDouble\":" + Ms(System.DateTime.UtcNow.AddHours(9)) + ",\"_charList\":[{\"_slot\":1,\"_charId\":1201,\"_charGrade\":2},{\"_slot\":2,\"_charId\":1201,\"_charGrade\":2}]";
	}

	/// <summary>
	/// Refrash asks to pay PUB_RESETPRICE gems; Ok with the gems sends changePub and the reply's
	/// roster and gems stand; without them the not-enough box shows and the roster stays.
	/// </summary>
	[Theory]
	[InlineData(100, 2)]
	[InlineData(0, 1)]
	public void RefreshThePubForGems(int cash, int candidates)
	{
		Play.Serve(Pub()[0], Pub()[1], ("content/world/changePub.json", "{\"_result\":0,\"_useCash\":true,\"_cash\":99," + NewRoster() + "}"));
		EnterTown();
		Global.Instance._GameData._cash = cash;
		Global.Instance._GameData._eventCash = 0;
		Play.Click("FacilityPosition/1/1");
		Play.Click("Pub/Refrash");
		Play.Click("BuySell/Ok", 3);
		Assert.Equal(candidates, Global.Instance.GetInventory().GetPubCharacterList().Count);
		Assert.Equal(cash == 0 ? 0 : 99, Global.Instance._GameData._cash);
		Assert.Equal(cash == 0, Host.Show().Contains("MsgBox"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Within an hour of the next refresh Ads shows; a watched ad sends playAds (type 5) and the reply's roster stands.</summary>
	[Fact]
	public void RefreshThePubByAnAd()
	{
		Play.Serve(Pub()[0], Pub()[1], ("content/ads/playAds.json", "{\"_result\":0,\"_type\":5," + NewRoster() + "}"));
		EnterTown();
		Play.Click("FacilityPosition/1/1", 2);
		Play.Click("Pub/Ads", 3);
		Assert.Equal(2, Global.Instance.GetInventory().GetPubCharacterList().Count);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// With a slot bought, the merchant's Ads refreshes the stock: playAds (type 4) clears every sold
	/// mark. Leave, Yes sends the merchant away: its gone stock closes the store and hides Seller.
	/// </summary>
	[Fact]
	public void RefreshTheMerchantByAnAdThenSendItAway()
	{
		Play.Serve(("content/item/getGeneralStore.json", "{\"_result\":0,\"_generalStoreData\":" + Store(true) + "}"),
			("content/ads/playAds.json", "{\"_result\":0,\"_type\":4}"));
		Play.StartGame();
		WebConnector.Instance.Add<WWWGetGeneralStore>().Req();
		EngineLoop.RunSeconds(1);
		Play.Click("Seller");
		Play.Click("GeneralStore/Ads", 3);
		Assert.False(Global.Instance.GetInventory()._generalStore._isGeneralStore1);
		string gone = "{\"_strStartTime\":\"2000-01-01 00:00:00\",\"_strEndTime\":\"2000-01-01 00:00:00\"}";
		Play.Serve(("content/item/getGeneralStore.json", "{\"_result\":0,\"_generalStoreData\":" + gone + "}"));
		Play.Click("GeneralStore/Leave");
		Play.Click("Yes", 3);
		Assert.DoesNotContain("popup: ", Host.Show());
		Assert.False(Host.Click("Seller"));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// The smithy's scroll (production 6, an item of type 6 detail 3) picked, MakeItemBtn sends
	/// productionTown and the reply plays the scroll crafting effect, not the item one.
	/// </summary>
	[Fact]
	public void CraftAScroll()
	{
		Play.Serve(TownList("{\"_idx\":16,\"_slot\":1,\"_facilityId\":6,\"_level\":1}"),
			("content/world/productionTown.json", "{\"_result\":0,\"_productionId\":6,\"_gold\":9000,\"_itemList\":[{\"_idx\":51,\"_designId\":1210,\"_count\":1}]}"));
		EnterTown();
		Play.Click("FacilityPosition/1/1");
		Play.Click("Facility/ItemList/ScrollView/Grid/6");
		Assert.Equal("Scroll", Label("Facility/Infomation/On/Name/Label"));
		Assert.True(Host.Click("Facility/MakeItemBtn"));
		for (int i = 0; i < 60 && PopupManager.Instance.GetPopup(PopupManager.PopupType.FX_Scroll_Crafting) == null; i++) EngineLoop.Step();
		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.FX_Scroll_Crafting));
		EngineLoop.RunSeconds(3);
		Assert.Equal(1, Global.Instance.GetInventory().GetItemCount(1210));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A tap on the smithy (a production facility) opens its production list; the first production
	/// needs industry 2: learned, MakeItemBtn sends productionTown and the reply's items and gold
	/// apply; not learned, its name shows red and nothing is sent.
	/// </summary>
	[Theory]
	[InlineData(1, 1)]
	[InlineData(0, 0)]
	public void CraftNeedsItsIndustry(int learned, int made)
	{
		Play.Serve(TownList("{\"_idx\":16,\"_slot\":1,\"_facilityId\":6,\"_level\":1}"),
			("content/industry/getIndustry.json", "{\"_result\":0,\"_listData\":[{\"_industryIdx\":2,\"_isEnable\":" + learned + ",\"_level\":1}]}"),
			("content/world/productionTown.json", "{\"_result\":0,\"_productionId\":3,\"_gold\":9000,\"_itemList\":[{\"_idx\":51,\"_designId\":1301,\"_count\":1}]}"));
		EnterTown();
		Play.Click("FacilityPosition/1/1");
		Assert.Equal(learned == 1 ? "Industry 1" : "[ff0000]Industry 1[-]", Label("Facility/Infomation/On/Condition/Label"));
		Play.Click("Facility/MakeItemBtn", 3);
		Assert.Equal(made, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.Equal(made == 1 ? 9000 : 10000, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// A tap on the shrine (a special facility with a reward every 2 turns, 1 turn gone) opens its
	/// special info with the turns left; Demolish, Yes sends destoryFacility and its slot is empty.
	/// </summary>
	[Fact]
	public void SpecialFacilityInfoAndDemolish()
	{
		Play.Serve(TownList("{\"_idx\":13,\"_slot\":1,\"_facilityId\":3,\"_level\":1,\"_period\":1}"),
			("content/town/destoryFacility.json", "{\"_result\":0,\"_data\":{\"_idx\":13,\"_slot\":1,\"_facilityId\":3,\"_level\":1}}"));
		EnterTown();
		Play.Click("FacilityPosition/1/1");
		Assert.Equal("A reward every 2 turns", Label("RewardItemFacility/TurnLabel"));
		Assert.Equal("1 / 2 turns left", Label("RewardItemFacility/ProgressLabel"));
		Play.Click("FacilityInfo_Special/Demolish");
		Play.Click("Yes", 3);
		Assert.Equal(0, Global.Instance.GetInventory().GetTownCount());
		Assert.Contains("FacilityPosition/1/Empty", Host.Show());
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// The town marker on the world map totals the facility income with its bonuses (the inn's 5000,
	/// and with industry 3 learned, TownFacility 11500 for facility 1: +15%) and the visitors.
	/// </summary>
	[Theory]
	[InlineData(0, "5000")]
	[InlineData(1, "5750")]
	public void TownMarkerTotalsIncomeAndVisitors(int learned, string income)
	{
		Play.Serve(TownList("{\"_idx\":11,\"_slot\":1,\"_facilityId\":1,\"_level\":1}"),
			("content/industry/getIndustry.json", "{\"_result\":0,\"_listData\":[{\"_industryIdx\":3,\"_isEnable\":" + learned + ",\"_level\":1}]}"),
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_dungeonIdx\":21}]}"),
			("content/world/getDungeon.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_dungeonId\":1390}]}"));
		Play.StartGame();
		Assert.Equal(income, Label("World/Town/Income/Income/label"));
		Assert.Equal("4 visitors", Label("World/Town/Income/Visitor/Label"));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// The forge's production takes a sword; with an enchanted and a plain sword owned, MakeItemBtn
	/// asks which sword to use (PopupItemUpgradeSelect); the plain one picked, Select sends
	/// productionTown with its idx and the reply's items apply.
	/// </summary>
	[Fact]
	public void CraftAsksWhichEquipmentToUse()
	{
		Play.Serve(TownList("{\"_idx\":17,\"_slot\":1,\"_facilityId\":7,\"_level\":1}"),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":41,\"_designId\":20001,\"_count\":1,\"_enchantLevel\":1},{\"_idx\":42,\"_designId\":20001,\"_count\":1}]}"),
			("content/world/productionTown.json", "{\"_result\":0,\"_productionId\":4,\"_gold\":10000,\"_itemList\":[{\"_idx\":51,\"_designId\":1301,\"_count\":1},{\"_idx\":42,\"_designId\":20001,\"_count\":0}]}"));
		EnterTown();
		Play.Click("FacilityPosition/1/1");
		Play.Click("Facility/MakeItemBtn");
		Assert.Equal("+1", Label("ItemUpgrade_Select/InventoryRoot/PositionList/ItemList/ScrollView/Col/0/0/On/UpgradeCount"));
		Play.Click("ItemUpgrade_Select/InventoryRoot/PositionList/ItemList/ScrollView/Col/0/1");
		string log = Play.Printed(() => { Assert.True(Host.Click("ItemUpgrade_Select/Select")); EngineLoop.RunSeconds(3); });
		string body = System.Linq.Enumerable.First(log.Split('\n'), l => l.StartsWith("POST /content/world/productionTown/"));
		Assert.Contains("\"_materialEquipItemIdxList\":[42]", body);
		Assert.Equal(1, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// The facility shop's Construct checks before offering a slot: the price (1000 gold for the
	/// inn, CheckConsumeFacilityShop), the inn's build limit (2) and the town's room (4 facilities).
	/// </summary>
	[Theory]
	[InlineData(10000, 0, true)]
	[InlineData(999, 0, false)]
	[InlineData(10000, 2, false)]
	[InlineData(10000, 4, false)]
	public void ConstructChecksPriceLimitAndRoom(long gold, int built, bool offered)
	{
		string town = "";
		for (int slot = 1; slot <= built; slot++)
			town += (slot > 1 ? "," : "") + "{\"_idx\":" + (10 + slot) + ",\"_slot\":" + slot + ",\"_facilityId\":" + (slot <= 2 ? 1 : 5 + slot / 4) + ",\"_level\":1}";
		Play.Serve(TownList(town));
		EnterTown();
		Global.Instance._GameData._gold = gold;
		Play.Click("Build");
		Play.Click("Construct");
		Assert.Equal(offered, Host.Show().Contains("PosSelect"));
		Assert.Empty(EngineLoop.Errors);
	}
}
