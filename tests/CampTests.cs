using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Camps and building on a region.
/// </summary>
public class CampTests
{
	const string Camp = "{\"_campIdx\":5,\"_campId\":1,\"_worldId\":2,\"_level\":1,\"_endTimeDouble\":4102444800000}";
	const string Suppressor = "{\"_idx\":9,\"_suppressorId\":1,\"_worldId\":2,\"_stabilityPoint\":0,\"_stabilityPointLimit\":3,\"_stabilityLevel\":0}";

	/// <summary>PopupSearch Camp (offering to set one up) opens PopupCampShop on region 2 (intimacy enough); Construct on the camp tab builds camp 1 (constructCamp) and shows PopupCampInfo after the effect; on the ETC tab it builds a suppressor (constructSuppressor) and shows PopupSuppressor. The reply's gold is applied; the map icon shows neither the camp's find stack nor the suppressor's level-up badge, which their own states raise.</summary>
	[Theory]
	[InlineData("TabCamp/On", "CampInfo/CampIconPosition/Camp/CampIcon/Name", "WorldCamp 1")]
	[InlineData("TabETC/Off", "Suppressor/AreaInfo/Stability/Label", "0 / 3")]
	public void BuildOnARegion(string tab, string label, string text)
	{
		Play.Serve(
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_intimacy\":40}]}"),
			("content/camp/constructCamp.json", "{\"_result\":0,\"_gold\":500,\"_camp\":" + Camp + "}"),
			("content/suppressor/constructSuppressor.json", "{\"_result\":0,\"_gold\":500,\"_data\":" + Suppressor + ",\"_worldData\":{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_intimacy\":40,\"_suppressorIdx\":9}}"));
		Play.StartGame();
		Host.Click("Domain");
		Host.Click("Search");
		Host.Click("Area2");
		Play.Click("Search/Camp");
		Assert.True(Host.Click("CampShop/" + tab));
		Play.Click("CampShop/Construct", 5);
		Assert.Equal(500, Global.Instance._GameData._gold);
		Assert.Equal(text, Label(label));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.CampShop));
		Assert.DoesNotContain("CampIcon/RewardStack", Host.Show());
		Assert.DoesNotContain("CampIcon/SuppressorState/SuppressorLVUP", Host.Show());
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Camp 3 is built in world group 2: on region 2 (group 1) its card is dimmed and Construct says the area is not open; nothing is built.</summary>
	[Fact]
	public void ACampOfAnotherAreaIsRefused()
	{
		Play.Serve(("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_intimacy\":40}]}"));
		Play.StartGame();
		Host.Click("Domain");
		Host.Click("Search");
		Host.Click("Area2");
		Play.Click("Search/Camp");
		Play.Click("CampShop/CampList/ScrollView/Grid/3");
		Assert.True(GameObject.Find("Root").transform.Find("PopupRoot/Popup_CampShop_Parent/CampShop/CampList/ScrollView/Grid/3/Disable").gameObject.activeSelf);
		Play.Click("CampShop/Construct");
		Assert.Equal(TableManager.String(53651), Label("Prefab_InstanceMsg/Msg"));
		Assert.Empty(Global.Instance.GetInventory().GetWorldCampList());
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>CheckConsumeCampLevelUp on level 2 of camp 1 (5 of item 51 and 100 gold; PopupCampUpgrade, its only user, has no opener): the first short slot decides.</summary>
	[Theory]
	[InlineData(5, 9999, CheckConsume.eResult.result_Completed)]
	[InlineData(4, 9999, CheckConsume.eResult.result_require_Item)]
	[InlineData(5, 50, CheckConsume.eResult.result_require_Gold)]
	public void CampLevelUpCost(int stock, long gold, CheckConsume.eResult result)
	{
		Play.Serve(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":51,\"_designId\":51,\"_count\":" + stock + "}]}"));
		Play.StartGame();
		Global.Instance._GameData._gold = gold;
		CheckConsumeCampLevelUp cost = new GameObject("Cost").AddComponent<CheckConsumeCampLevelUp>();
		cost.init(TableManager.Instance.GetDesignWorldCampLevel(1, 2), null);
		Assert.Equal(result, cost.check());
	}

	/// <summary>A camp past its end time holding 2 finds shows them on its RewardStack; tapping it collects the report (reportCamp2): the finds join the bag and PopupCampReport lists them, the count red as it fills the level's hold (1); OK removes the spent camp (demolishCamp).</summary>
	[Fact]
	public void CollectACampReport()
	{
		const string Ended = "{\"_campIdx\":5,\"_campId\":1,\"_worldId\":2,\"_level\":1,\"_itemCount\":2,\"_endTimeDouble\":1000}";
		Play.Serve(
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_campId\":5}]}"),
			("content/camp/getInfoCamp.json", "{\"_result\":0,\"_camp\":" + Ended + "}"),
			("content/camp/reportCamp2.json", "{\"_result\":0,\"_camp\":" + Ended.Replace("\"_itemCount\":2", "\"_itemCount\":0") + ",\"_resultCount\":2,\"_resultItemList\":[{\"_designId\":51,\"_count\":2}],\"_itemList\":[{\"_idx\":51,\"_designId\":51,\"_count\":2}],\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_campId\":5}}"),
			("content/camp/demolishCamp.json", "{\"_result\":0,\"_camp\":" + Ended + "}"));
		Play.StartGame();
		Assert.Equal("2", Label("Area2/EtcPosition/Etc/Camp/CampIcon/RewardStack/Label"));
		Play.Click("Area2/EtcPosition/Etc/Camp/CampIcon/RewardStack");
		Assert.Equal(2, Global.Instance.GetInventory().GetItemFromItemId(51)._count);
		Assert.Equal("[FF0000]2[-]", Label("CampReport/Count"));
		Assert.Single(PopupManager.Instance.GetPopup(PopupManager.PopupType.CampReport).transform.Find("Reward/ItemList/Grid").GetComponentsInChildren<ItemCard>());
		Play.Click("CampReport/OK", 2);
		Assert.Null(Global.Instance.GetInventory().GetWorldCamp(2));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>The camp's character card opens PopupCampCharacter; character 102 (Mobility+Lucky+Search 6 with its grade) picked and Setting send changeCharacterCamp for camp 1 (needs 1), the reply placing it and closing the view; camp 2 (needs 99) shows the sum red and sends nothing.</summary>
	[Theory]
	[InlineData(1, "6", 102)]
	[InlineData(2, "[FF0000]6", 0)]
	public void AssignACampCharacter(int campId, string sum, long placed)
	{
		string camp = Camp.Replace("\"_campId\":1", "\"_campId\":" + campId);
		string placedReply = "{\"_result\":0,\"_camp\":" + camp.Replace("\"_level\"", "\"_characterIdx\":102,\"_level\"") + ",\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_campId\":5}}";
		Play.Serve(
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_campId\":5}]}"),
			("content/camp/getInfoCamp.json", "{\"_result\":0,\"_camp\":" + camp + "}"),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":101,\"_characterId\":1101,\"_grade\":1,\"_level\":1},{\"_idx\":102,\"_characterId\":1301,\"_grade\":1,\"_level\":1}]}"),
			("content/camp/changeCharacterCamp.json", placedReply),
			("content/camp/calcCamp.json", placedReply));
		Play.StartGame();
		Assert.True(Host.Click("Area2/EtcPosition/Etc/Camp/CampIcon"));
		Assert.True(Host.Click("CampInfo/CharacterCard/Prefab_CharacterCard"));
		CharacterCard card = System.Linq.Enumerable.First(GameObject.Find("PositionCharacterList").GetComponentsInChildren<CharacterCard>(), c => c._data != null && c._data._idx == 102);
		card.gameObject.SendMessage("OnClick");
		Assert.Equal(sum, Label("CampCharacter/Character/StaticLabel4/Stat3"));
		Play.Click("CampCharacter/Setting");
		Assert.Equal(placed, Global.Instance.GetInventory().GetWorldCamp(2)._characterIdx);
		Assert.Equal(placed == 0, PopupManager.Instance.GetPopup(PopupManager.PopupType.CampCharacter) != null);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The etc tab's camp ticket (shop 21, AddCamp, 50 gems) bought through ShopConfirm (buyItem) sends getTicketCamp: its end time, 2 h ahead, sets the ticket's time left, which the entry then shows and which refuses a second purchase.</summary>
	[Fact]
	public void BuyACampTicket()
	{
		double end = (System.DateTime.UtcNow.AddHours(11) - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		Play.Serve(("content/item/buyItem.json", "{\"_result\":0,\"_shopId\":21,\"_gold\":10000,\"_cash\":50,\"_actionPoint\":30}"),
			("content/camp/getTicketCamp.json", "{\"_result\":0,\"_endTimeDouble\":" + (long)end + "}"));
		Play.StartGame();
		Host.Click("Menus/Shop");
		Host.Click("SubMenus/Shop/Normal");
		EngineLoop.RunSeconds(3);
		Host.Click("TabETC/Off");
		Assert.Equal("Camp Ticket", Label("EtcList/ScrollView/Row/0/1/Name"));
		Assert.True(Host.Click("EtcList/ScrollView/Row/0/1"));
		Play.Click("ShopConfirm/Buy");
		Assert.Equal(50, Global.Instance._GameData._cash);
		Assert.InRange(Global.Instance.GetInventory()._campTicketRemainSec, 7100, 7200);
		Assert.StartsWith("01:59:", Label("EtcList/ScrollView/Row/0/1/Limit/Label"));
		Host.Click("MsgBox_One/Yes");
		Assert.True(Host.Click("EtcList/ScrollView/Row/0/1"));
		Host.Click("ShopConfirm/Buy");
		Assert.Contains("Msg: 01:59:", Host.Show());
		Assert.Empty(EngineLoop.Errors);
	}
}
