using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Dungeons: occupation, management and dungeon events.
/// </summary>
public class DungeonTests
{
	/// <summary>World 2 holding the owned dungeon 21 (design 1301, extended once).</summary>
	static readonly (string, string)[] Owned =
	{
		("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_dungeonIdx\":21}]}"),
		("content/world/getDungeon.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_dungeonId\":1301,\"_extend\":1}]}"),
	};

	/// <summary>GlobalMenu Dungeon lists the owned dungeons; MoveDungeon opens the first one's detail (PopupDungeon).</summary>
	[Fact]
	public void ListOwnedDungeonsAndOpenOne()
	{
		Play.Serve(Owned);
		Start();
		Host.Click("Domain");
		Play.Click("SubMenus/Domain/Dungeon");
		Assert.Equal("Fire Palace", Label("Grid/21/Name"));
		Assert.Equal("12", Label("Grid/21/Size"));
		Assert.Equal("Dungeons 1/1 (full)", Label("DungeonManage/MaxDungeonCount"));
		Play.Click("MoveDungeon");
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupDungeon>(PopupManager.PopupType.Dungeon));
		Assert.Equal("Fire Palace", Label("Dungeon/Name"));
		Assert.Equal("5 / 12", Label("State/State/Demand"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>An owned fortress on the map opens its detail, PopupDungeonFortress, with the guardians' demand against its size.</summary>
	[Fact]
	public void OpenAnOwnedFortress()
	{
		Play.Serve(Owned[0], ("content/world/getDungeon.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_dungeonId\":1401,\"_extend\":1}]}"));
		Start();
		Play.Click("Area2/DungeonPosition/Fortress/Dungeon");
		Assert.Equal("Stone Fortress", Label("DungeonFortress/Name"));
		Assert.Equal("5 / 12", Label("DungeonFortress/State/State/Demand"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// PopupDungeon LevelUp → PopupDungeonLevelUp lists the stones the next level needs (CheckConsumeDungeonLevelUp);
	/// with enough stones LevelUp sends extendDungeon and the reply takes the stones, with too few nothing is sent.
	/// </summary>
	[Theory]
	[InlineData(5, 1)]
	[InlineData(2, 2)]
	public void LevelUpNeedsTheExtendItems(int stones, int left)
	{
		Play.Serve(Owned[0], Owned[1],
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_designId\":1301,\"_count\":" + stones + "}]}"),
			("content/world/extendDungeon.json", "{\"_result\":0,\"_gold\":10000,\"_cash\":100,\"_itemList\":[{\"_idx\":31,\"_designId\":1301,\"_count\":1}],\"_data\":{\"_idx\":21,\"_dungeonId\":1301,\"_extend\":2}}"));
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Play.Click("Dungeon/LevelUp");
		Assert.Equal("12", Label("LevelUPInfo/Cur/Size"));
		Assert.Equal("+2", Label("LevelUPInfo/Glow/Size"));
		Play.Click("DungeonLevelUp/LevelUp", 3);
		Assert.Equal(left, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>PopupDungeon Delete → PopupDungeonDelete shows the close rewards; Delete closes the dungeon for them.</summary>
	[Fact]
	public void CloseADungeonForItsRewards()
	{
		Play.Serve(Owned[0], Owned[1],
			("content/world/closeDungeon.json", "{\"_result\":0,\"_dungeonIdx\":21,\"_dungeonId\":1301,\"_gold\":10000,\"_cash\":100,\"_itemList\":[{\"_idx\":31,\"_designId\":1301,\"_count\":2}]}"));
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Play.Click("Dungeon/Delete");
		Assert.StartsWith("Palace", Label("Reward/Grid/Item1/Prefab_ItemCard/On/NameLabel"));
		Play.Click("DungeonDelete/Delete", 2);
		Assert.Null(Global.Instance.GetInventory().GetDungeon(21));
		Assert.Equal(2, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.Dungeon));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The dungeon events getDungeonEvent lists, running now (KST) for dungeon 21.</summary>
	static (string, string) Event(string list, string fields)
	{
		string start = System.DateTime.UtcNow.AddHours(8).ToString("yyyy-MM-dd HH:mm:ss"), end = System.DateTime.UtcNow.AddHours(14.5).ToString("yyyy-MM-dd HH:mm:ss");
		return ("content/world/getDungeonEvent.json", "{\"_result\":0,\"" + list + "\":[{\"_strStartTime\":\"" + start + "\",\"_strEndTime\":\"" + end + "\",\"_dungeonIdx\":21,\"_dungeonId\":1301" + fields + "}]}");
	}

	/// <summary>
	/// A collapsed dungeon: the list's MoveDungeon opens PopupDungeonEventCollapse with the repair cost; Repair is
	/// sent (completeDungeonEvent) only when the gold covers it, and the reply ends the event.
	/// </summary>
	[Theory]
	[InlineData(300, true)]
	[InlineData(20000, false)]
	public void RepairACollapsedDungeonWithGold(int cost, bool repaired)
	{
		Play.Serve(Owned[0], Owned[1], Event("_collapseList", ",\"_repaireCost\":" + cost),
			("content/world/completeDungeonEvent.json", "{\"_result\":0,\"_dungeonIdx\":21,\"_gold\":9700,\"_cash\":100}"));
		Start();
		Host.Click("Domain");
		Host.Click("SubMenus/Domain/Dungeon");
		EngineLoop.RunSeconds(1);
		Play.Click("MoveDungeon");
		Assert.Equal("5 hours left", Label("DungeonEvent_Collapse/Info/Time"));
		Assert.Equal(cost.ToString(), Label("DungeonEvent_Collapse/Info/Cost"));
		Play.Click("Repair", 3);
		Assert.Equal(repaired, !Global.Instance.GetInventory()._dicDungeonEvent.ContainsKey(21));
		Assert.Equal(repaired ? 9700 : 10000, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Striking monsters: PopupDungeonEventStrike asks each monster's strike items, summed when they match
	/// (CheckConsumeDungeonEventStrike: 2 + 1 stones); Negotiation is sent only with that many.
	/// </summary>
	[Theory]
	[InlineData(3, 1)]
	[InlineData(2, 2)]
	public void NegotiateWithStrikingMonsters(int stones, int left)
	{
		Play.Serve(Owned[0], Owned[1], Event("_strikeList", ",\"_monster1Id\":1301,\"_monster2Id\":1302"),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_designId\":1301,\"_count\":" + stones + "}]}"),
			("content/world/completeDungeonEvent.json", "{\"_result\":0,\"_dungeonIdx\":21,\"_gold\":10000,\"_cash\":100,\"_itemList\":[{\"_idx\":31,\"_designId\":1301,\"_count\":1}]}"));
		Start();
		Host.Click("Domain");
		Host.Click("SubMenus/Domain/Dungeon");
		EngineLoop.RunSeconds(1);
		Play.Click("MoveDungeon");
		Play.Click("Negotiation", 3);
		Assert.Equal(left, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.Equal(stones == 3, !Global.Instance.GetInventory()._dicDungeonEvent.ContainsKey(21));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// World 2 with the found dungeon 1301, character 11 and the won occupation battle's reply (adds dungeon 21 to
	/// world 2), beside the given files.
	/// </summary>
	static void ServeFoundDungeon(params (string, string)[] files)
	{
		string reply = "{\"_result\":0,\"_battleType\":8,\"_win\":1,\"_player1\":1,\"_player2\":1301,\"_startFightRandomSeed\":7,\"_worldId\":2,\"_gold\":10000,\"_cash\":100,\"_charIdxList\":[11],"
			+ "\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_dungeonIdx\":21},\"_dataDungeon\":{\"_idx\":21,\"_dungeonId\":1301},"
			+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
			+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":0,\"_designId\":1301}}]}";
		Play.Serve(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(files, new[] { ("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_findDungeonId\":1301,\"_findDungeonLimitDouble\":" + Later() + "}]}"),
			("content/battle/battleOccupyDungeon.json", reply) })));
	}

	/// <summary>
	/// Occupy a found dungeon: PopupDungeonOccupy Occupy opens PopupBattle (Battle_Occupy_Dungeon) against its default
	/// monsters; the won battle's reply adds the dungeon to the world.
	/// </summary>
	[Fact]
	public void OccupyAFoundDungeonByBattle()
	{
		ServeFoundDungeon();
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Play.Click("DungeonOccupy/Occupy");
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("Battle/Occupy", 10);
		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Assert.Equal(2, Global.Instance.GetInventory().GetDungeon(21)._worldId);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A found special dungeon's DungeonBook opens the book on its own page (the Special tab lists it).</summary>
	[Fact]
	public void FoundSpecialDungeonsBookShowsItsPage()
	{
		Play.Serve(("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_findDungeonId\":1501,\"_findDungeonLimitDouble\":" + Later() + "}]}"));
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Play.Click("DungeonOccupy/DungeonBook");
		Assert.Equal("Moonlit Shrine", Label("BookDungeon/Info/TopLabel/Name"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The guild base's active facility (its skill serves every battle type) shows in the occupation's preparation:
	/// AgitBuff counts it and lists it; the battle shows its buff card too.
	/// </summary>
	[Fact]
	public void BattlePreparationShowsTheBasesBuff()
	{
		string connect = Play.Shipped("connect.json");
		ServeFoundDungeon(("connect.json", connect.Replace("\"_result\": 0,", "\"_result\": 0, \"_guildId\": 8,")), ("content/guild/AgitFacilityActiveGet.json", "{\"_result\":0,\"_data\":[{\"_idx\":31,\"_guildId\":8,\"_facilityId\":1,\"_slot\":1,\"_isActive\":true,\"_timeActiveDouble\":" + Later() + "}]}"));
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Play.Click("DungeonOccupy/Occupy");
		Assert.Equal("1", Label("Battle/AgitBuff/Count"));
		Play.Click("Battle/AgitBuff", 0.5f);
		Transform list = GameObject.Find("Root").transform.Find("PopupRoot/Popup_GuildAgitBuffList_Parent/GuildAgitBuffList/Info/SkillList/Grid");
		Assert.Equal(1, list.childCount);
		Assert.Equal("Guild Base Buff", TableManager.String(list.GetChild(0).GetComponent<SkillCard>()._designSkill._name));
		Play.Click("GuildAgitBuffList/Close", 0.5f);
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("Battle/Occupy", 10);
		Assert.Equal("1", Label("Grid/AgitBuff/Count"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A raided dungeon: the list's MoveDungeon opens PopupDungeonEventAttacked with the raiders; Fight starts the
	/// Battle_DungeonEventAttacked battle and a won defence ends the event.
	/// </summary>
	[Fact]
	public void DefendARaidedDungeonByBattle()
	{
		string reply = "{\"_result\":0,\"_battleType\":10,\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_dungeonIdx\":21,\"_cash\":100,\"_charIdxList\":[11],"
			+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
			+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":0,\"_designId\":1301}}]}";
		Play.Serve(Owned[0], Owned[1], Event("_attackedList", ",\"_monster1Id\":1301"),
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/battle/battleDungeonEventAttacked.json", reply));
		Start();
		Host.Click("Domain");
		Host.Click("SubMenus/Domain/Dungeon");
		EngineLoop.RunSeconds(1);
		Play.Click("MoveDungeon");
		Assert.Equal("Slime[-]", Label("DungeonEvent_Attacked/Info/Grid/Prefab_MonsterCard/On/Name"));
		Play.Click("DungeonEvent_Attacked/Fight");
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("Battle/Occupy", 10);
		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Assert.False(Global.Instance.GetInventory()._dicDungeonEvent.ContainsKey(21));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// PopupDungeon production tab → the manager card opens PopupDungeonCharacter listing the managers (job type 3);
	/// Setting sends deployDungeon with the chosen one and the reply sets the dungeon's manager.
	/// </summary>
	[Fact]
	public void AssignTheDungeonManager()
	{
		Play.Serve(Owned[0], Owned[1],
			("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1301,\"_grade\":1,\"_level\":1},{\"_idx\":12,\"_characterId\":1302,\"_grade\":1,\"_level\":1}]}"),
			("content/world/deployDungeon.json", "{\"_result\":0,\"_data\":{\"_idx\":21,\"_dungeonId\":1301,\"_extend\":1,\"_charSlot1\":12}}"));
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Assert.True(Host.Click("TabProduction/Off"));
		Play.Click("Production/Character/Card/Prefab_CharacterCard");
		Assert.True(Host.Click("CharacterList/ScrollView/Col/0/0"));
		Assert.Equal("Manager", Label("DungeonCharacter/Character/Job"));
		Play.Click("DungeonCharacter/Setting", 2);
		Assert.Equal(12, Global.Instance.GetInventory().GetDungeon(21)._charSlot1);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Other players' expeditions paid into the dungeon: the map's Visitor mark collects the gold (ExpeditionReward).</summary>
	[Fact]
	public void CollectExpeditionVisitorGold()
	{
		Play.Serve(Owned[0], ("content/world/getDungeon.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_dungeonId\":1301,\"_extend\":1,\"_expeditionCount\":3}]}"),
			("content/Expedition/ExpeditionReward.json", "{\"_result\":0,\"_dungeonIdx\":21,\"_expeditionCount\":3,\"_expeditionGold\":300,\"_gold\":10300,\"_cash\":100}"));
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon/Visitor", 2);
		Assert.Equal(10300, Global.Instance._GameData._gold);
		Assert.Equal(0, Global.Instance.GetInventory().GetDungeon(21)._expeditionCount);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// PopupDungeon Evolution → PopupDungeonRemodel shows the type tree (dungeonTechTree); picking the Ice Palace
	/// lists its remodel items (CheckConsumeDungeonRemodel: 4 stones) and Change sends changeDungeon only with them.
	/// </summary>
	[Theory]
	[InlineData(4, 1302)]
	[InlineData(3, 1301)]
	public void RemodelNeedsTheRemodelItems(int stones, int dungeonId)
	{
		Play.Serve(Owned[0], Owned[1],
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_designId\":1301,\"_count\":" + stones + "}]}"),
			("content/world/changeDungeon.json", "{\"_result\":0,\"_gold\":10000,\"_cash\":100,\"_itemList\":[{\"_idx\":31,\"_designId\":1301,\"_count\":0}],\"_data\":{\"_idx\":21,\"_dungeonId\":1302,\"_extend\":1}}"));
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Play.Click("Dungeon/Evolution");
		Assert.True(Host.Click("ScrollView/Grid/1302"));
		Assert.Equal("Ice Palace", Label("SelectRoot/Infomation/Name"));
		Play.Click("DungeonRemodel/Change", 2);
		Assert.Equal(dungeonId, Global.Instance.GetInventory().GetDungeon(21)._dungeonId);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// PopupDungeon state tab → a guardian card opens PopupDungeonMonster: picking a monster from the list fills a
	/// slot locally, Setting sends deployDungeon with the three slots and the reply keeps them.
	/// </summary>
	[Fact]
	public void AssignGuardianMonsters()
	{
		Play.Serve(Owned[0], Owned[1],
			("content/monster/getMonster.json", "{\"_result\":0,\"_listData\":[{\"_idx\":51,\"_monsterId\":1301,\"_conditionId\":1}]}"),
			("content/world/deployDungeon.json", "{\"_result\":0,\"_data\":{\"_idx\":21,\"_dungeonId\":1301,\"_extend\":1,\"_monSlot1\":51}}"));
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Play.Click("State/MonsterState/Monster1/Card/Prefab_MonsterCard");
		Assert.True(Host.Click("ObjectList/Prefab_ObjectListBottom/ScrollView/Grid/0"));
		Assert.Equal(51, Global.Instance.GetInventory().GetDungeon(21)._monSlot1);
		Play.Click("DungeonMonster/Setting", 2);
		Assert.Equal(51, Global.Instance.GetInventory().GetDungeon(21)._monSlot1);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The guardian pick list's card shows the monster's management stat (design 1301: maxAdventurerValue 1).</summary>
	[Fact]
	public void GuardianPickListShowsTheManagementStat()
	{
		Play.Serve(Owned[0], Owned[1],
			("content/monster/getMonster.json", "{\"_result\":0,\"_listData\":[{\"_idx\":51,\"_monsterId\":1301,\"_conditionId\":1}]}"));
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Play.Click("State/MonsterState/Monster1/Card/Prefab_MonsterCard");
		Assert.Equal("1", Label("ObjectList/Prefab_ObjectListBottom/ScrollView/Grid/0/On/ManageStat"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// PopupDungeonMonster Detail → PopupDungeonVisitorInfo: the visitors the dungeon asks for (its adventurer list,
	/// capped by style + growStyle × extend: 6 → 4) with the town facilities each needs; the guardians' demand
	/// (maxAdventurerValue × condition penalty) is added to the dungeon style against its size.
	/// </summary>
	[Fact]
	public void VisitorDemandOfADungeon()
	{
		Play.Serve(Owned[0], ("content/world/getDungeon.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_dungeonId\":1390,\"_monSlot1\":51}]}"),
			("content/monster/getMonster.json", "{\"_result\":0,\"_listData\":[{\"_idx\":51,\"_monsterId\":1301,\"_conditionId\":1}]}"));
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Assert.Equal("6", Label("Dungeon/VisitorInfo/Grid/1/Count/Label"));
		Play.Click("State/MonsterState/Monster1/Card/Prefab_MonsterCard");
		Play.Click("DungeonMonster/Detail");
		Assert.True(Host.Click("DungeonVisitorInfo/TopInfo/BasicVisitor"));
		Assert.Equal("4 / 10", Label("DungeonVisitorInfo/TopInfo/Demand"));
		Assert.Equal("4", Label("VisitorInfoSet/Prefab_VisitorInfoSet/Count"));
		Assert.Equal("Inn", Label("VisitorInfoSet/Prefab_VisitorInfoSet/FacilitySet/1/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A find limit a day ahead, in the server's milliseconds (KST, since 1970).</summary>
	static double Later() { return (System.DateTime.UtcNow.AddHours(33) - new System.DateTime(1970, 1, 1)).TotalMilliseconds; }

	/// <summary>A found dungeon on the map opens PopupDungeonOccupy (its base stats); Cancel, confirmed, gives it up.</summary>
	[Fact]
	public void InspectAndGiveUpAFoundDungeon()
	{
		Play.Serve(("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_findDungeonId\":1301,\"_findDungeonLimitDouble\":" + Later() + "}]}"),
			("content/world/cancelOccupyDungeon.json", "{\"_result\":0,\"_worldId\":2,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4}}"));
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Assert.Equal("Fire Palace", Label("DungeonOccupy/Name"));
		Assert.Equal("10", Label("Graph/Size/Gauge/Label"));
		Play.Click("DungeonOccupy/Cancel");
		Play.Click("Yes", 2);
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findDungeonId);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.DungeonOccupy));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>World 2 with the found dungeon 1301 (another occupant to clear), and the world's close-ad entry when asked.</summary>
	static (string, string)[] Found(bool ads)
	{
		return new[] { ("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_findDungeonId\":1301,\"_findDungeonLimitDouble\":" + Later() + "}]}"),
			("content/world/getDungeonCloseAds.json", ads ? "{\"_result\":0,\"_closeAdsList\":[{\"_worldId\":2,\"_closeAdsIdx\":77}]}" : "{\"_result\":0}") };
	}

	/// <summary>A cleared find: world 2 without it, the close items (2 palace stones) and the gold left.</summary>
	const string Cleared = "\"_worldId\":2,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4},\"_itemList\":[{\"_designId\":1,\"_count\":9999},{\"_idx\":31,\"_designId\":1301,\"_count\":2}]";

	/// <summary>
	/// PopupDungeonOccupy Destroy → PopupDungeonDestroy shows the gold asked (needCloseGold) and the close items;
	/// Nagotiate, confirmed, sends negotiationCancelOccupyDungeon only when the gold covers it, and the reply
	/// clears the find and shows PopupDungeonDestroyReward.
	/// </summary>
	[Theory]
	[InlineData(10000, true)]
	[InlineData(0, false)]
	public void NegotiateAnOccupantAway(long gold, bool cleared)
	{
		Play.Serve([.. Found(false), ("content/world/negotiationCancelOccupyDungeon.json", "{\"_result\":0," + Cleared + "}")]);
		Start();
		Global.Instance._GameData._gold = gold;
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Play.Click("DungeonOccupy/Destroy");
		Assert.Equal("1", Label("DungeonDestroy/GiftInfo/Cost"));
		Transform destroy = PopupManager.Instance.GetPopup(PopupManager.PopupType.DungeonDestroy).transform;
		Assert.Equal(1, destroy.Find("ItemInfo1/Grid").childCount);
		Assert.False(destroy.Find("Ads").gameObject.activeSelf);
		Play.Click("DungeonDestroy/Nagotiate");
		Host.Click("BuySell/Ok");
		EngineLoop.RunSeconds(2);
		Assert.Equal(cleared ? 0 : 1301, Global.Instance.GetInventory().GetWorld(2)._findDungeonId);
		Assert.Equal(cleared ? 2 : 0, Global.Instance.GetInventory().GetItemCount(1301));
		Assert.Equal(cleared ? "The dungeon is cleared. Rewards received:" : null, Label("DungeonDestroyReward/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A world with a close-ad entry (getDungeonCloseAds) shows Ads; the watched ad sends playAds (type 9) for it and clears the find.</summary>
	[Fact]
	public void ClearAnOccupantByAnAd()
	{
		Play.Serve([.. Found(true), ("content/ads/playAds.json", "{\"_result\":0,\"_type\":9," + Cleared + "}")]);
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Play.Click("DungeonOccupy/Destroy");
		Assert.True(Host.Click("DungeonDestroy/Ads"));
		Assert.Equal(77, WebConnector.Instance.GetComponent<WWWPlayAds>()._inputParam._dungeonIdx);
		EngineLoop.RunSeconds(2);
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findDungeonId);
		Assert.False(Global.Instance._GameData._dungeonAdsList.ContainsKey(2));
		Assert.Equal("The dungeon is cleared thanks to the ad. Rewards received:", Label("DungeonDestroyReward/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Destroy by battle: PopupBattle (Battle_CoercionCancelOccupyDungeon) against the default monsters; after the
	/// won battle the world shows PopupDungeonDestroyReward with the close items, a lost one keeps the find.
	/// </summary>
	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void ClearAnOccupantByBattle(int win)
	{
		string reply = "{\"_result\":0,\"_battleType\":14,\"_win\":" + win + ",\"_player1\":1,\"_player2\":1301,\"_startFightRandomSeed\":7,\"_gold\":9999,\"_cash\":100,\"_charIdxList\":[11]," + Cleared + ","
			+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":11,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
			+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":0,\"_designId\":1301}}]}";
		Play.Serve([.. Found(false), ("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1101,\"_grade\":1,\"_level\":1}]}"),
			("content/battle/battleCoercionCancelOccupyDungeon.json", reply)]);
		Start();
		Play.Click("Area2/DungeonPosition/Dungeon/Dungeon");
		Play.Click("DungeonOccupy/Destroy");
		Play.Click("DungeonDestroy/Destroy");
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("Battle/Occupy", 20);
		Play.Click("BattleResult/Close", 5);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Equal(win == 1 ? 0 : 1301, Global.Instance.GetInventory().GetWorld(2)._findDungeonId);
		Assert.Equal(win == 1 ? "The dungeon is cleared. Rewards received:" : null, Label("DungeonDestroyReward/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Each dungeon event popup's Ads: the watched ad sends playAds (type 3) for the dungeon and the reply ends the
	/// event through that popup (OnAdsResolve), closing it.
	/// </summary>
	[Theory]
	[InlineData("_attackedList", ",\"_monster1Id\":1301", "DungeonEvent_Attacked")]
	[InlineData("_collapseList", ",\"_repaireCost\":300", "DungeonEvent_Collapse")]
	[InlineData("_strikeList", ",\"_monster1Id\":1301", "DungeonEvent_Strike")]
	public void EndADungeonEventByAnAd(string list, string fields, string popup)
	{
		Play.Serve(Owned[0], Owned[1], Event(list, fields), ("content/ads/playAds.json", "{\"_result\":0,\"_type\":3,\"_dungeonIdx\":21}"));
		Start();
		Host.Click("Domain");
		Host.Click("SubMenus/Domain/Dungeon");
		EngineLoop.RunSeconds(1);
		Play.Click("MoveDungeon");
		Assert.True(Host.Click(popup + "/Ads"));
		Assert.Equal(21, WebConnector.Instance.GetComponent<WWWPlayAds>()._inputParam._dungeonIdx);
		EngineLoop.RunSeconds(3);
		Assert.False(Global.Instance.GetInventory()._dicDungeonEvent.ContainsKey(21));
		Assert.Null(PopupManager.Instance.GetPopup((PopupManager.PopupType)System.Enum.Parse(typeof(PopupManager.PopupType), popup)));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A found fortress (dungeon type 2) opens PopupDungeonFortressOccupy with its visitors and guardians; Cancel, confirmed, gives it up.</summary>
	[Fact]
	public void InspectAndGiveUpAFoundFortress()
	{
		Play.Serve(("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_findDungeonId\":1401,\"_findDungeonLimitDouble\":" + Later() + "}]}"),
			("content/world/cancelOccupyDungeon.json", "{\"_result\":0,\"_worldId\":2,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4}}"));
		Start();
		Play.Click("Area2/DungeonPosition/Fortress/Dungeon");
		Assert.Equal("Stone Fortress", Label("DungeonFortressOccupy/Name"));
		Assert.Equal("6", Label("DungeonFortressOccupy/VisitorInfo/Grid/1/Count/Label"));
		Assert.Equal("Slime[-]", Label("DungeonFortressOccupy/MonsterInfo/Monster/Prefab_MonsterCard/On/Name"));
		Play.Click("DungeonFortressOccupy/Cancel");
		Play.Click("Yes", 2);
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findDungeonId);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Play.StartGame with no dungeon event left from an earlier test (the login merges events into the inventory).</summary>
	static void Start()
	{
		Global.Instance.GetInventory()._dicDungeonEvent.Clear();
		Play.StartGame();
	}
}
