using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Essence sites, suppressors, camps, event sanctums and expeditions.
/// </summary>
public class SupplierTests
{
	/// <summary>World 2 holding the owned essence site 31 (design 1, 40 of 100 produced); characters 101-103.</summary>
	static readonly (string, string)[] Owned =
	{
		("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_findEssenceIdx\":31}]}"),
		("content/essence/getEssence.json", "{\"_result\":0,\"_idxList\":[31],\"_essenceList\":[{\"_idx\":31,\"_essenceId\":1,\"_essence\":40,\"_maxEssence\":100,\"_limitTimeDouble\":4102444800000,\"_owner\":{\"_userId\":1,\"_defSkill\":0}}]}"),
		("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":101,\"_characterId\":1101,\"_grade\":1,\"_level\":1},{\"_idx\":102,\"_characterId\":1301,\"_grade\":1,\"_level\":1},{\"_idx\":103,\"_characterId\":1302,\"_grade\":1,\"_level\":1}]}"),
	};

	/// <summary>Owned, with a manager on site 31 and the player its last owner, so the map asks calcEssence; the reply says 50 produced.</summary>
	internal static readonly (string, string)[] Managed =
	{
		Owned[2],
		(Owned[0].Item1, Owned[0].Item2.Replace("\"_findEssenceIdx\":31", "\"_findEssenceIdx\":31,\"_findEssenceLastOwner\":1")),
		("content/essence/getEssence.json", Owned[1].Item2.Replace("\"_defSkill\":0", "\"_defSkill\":0,\"_manager\":{\"_mngSlot1\":101,\"_setMaterial\":10}")),
		("content/essence/calcEssence.json", "{\"_result\":0,\"_essenceIdx\":31,\"_essence\":{\"_idx\":31,\"_essenceId\":1,\"_essence\":40,\"_maxEssence\":100,\"_limitTimeDouble\":4102444800000,\"_owner\":{\"_userId\":1,\"_manager\":{\"_mngSlot1\":101,\"_setMaterial\":10,\"_getEssence\":50}}}}"),
	};

	/// <summary>Opens the owned site's management view from GlobalMenu Supplier.</summary>
	static void OpenOwnedSite()
	{
		Host.Click("Domain");
		Host.Click("SubMenus/Domain/Supplier");
		EngineLoop.RunSeconds(1);
		Host.Click("MoveSupplier");
		EngineLoop.RunSeconds(1);
	}

	/// <summary>GlobalMenu Supplier lists the owned sites with the essence left; MoveSupplier fetches the chosen one (getEssence) and opens its management view.</summary>
	[Fact]
	public void ListOwnedSupplierSites()
	{
		Play.Serve(Owned);
		Play.StartGame();
		Assert.Single(Global.Instance.GetInventory().GetEssenceList());
		Host.Click("Domain");
		Play.Click("SubMenus/Domain/Supplier");
		Assert.Equal("EssenceProduction 1", Label("Grid/31/Name"));
		Assert.Equal("Lv.1", Label("Grid/31/Lv"));
		Assert.Equal("60 left (60%)", Label("Grid/31/EssenceSum"));
		Play.Click("MoveSupplier");
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier));
		Assert.Equal("60 left (60%)", Label("Supplier/SupplierInfo/EssenceSum/Label"));
		Assert.Equal("Hidden 0/0", Label("Supplier/CharacterInfo/HideCount/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>GlobalMenu Expedition shows the honor rank's price; Search pays it and applies the matched reply's currencies.</summary>
	[Fact]
	public void StartAnExpedition()
	{
		Play.Serve(("content/Expedition/ExpeditionMatching.json", "{\"_result\":0,\"_expeditionUserId\":7,\"_gold\":9999,\"_actionPoint\":4}"));
		Play.StartGame();
		Play.Click("Background/Expedition");
		Assert.Equal("1", Label("Expedition/Search/Cost"));
		Play.Click("Expedition/Search", 2);
		Assert.Equal(9999, Global.Instance._GameData._gold);
		Assert.Equal(4, Global.Instance._GameData._actionPoint);
	}

	const string Camp = "{\"_campIdx\":5,\"_campId\":1,\"_worldId\":2,\"_level\":1,\"_endTimeDouble\":4102444800000}";

	/// <summary>A camp that getWorld names is fetched (getInfoCamp); its icon on the map opens PopupCampInfo with the level's finds and capacity; Demolish, Yes removes it (demolishCamp).</summary>
	[Fact]
	public void OpenACamp()
	{
		Play.Serve(
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_campId\":5}]}"),
			("content/camp/getInfoCamp.json", "{\"_result\":0,\"_camp\":" + Camp + "}"),
			("content/camp/demolishCamp.json", "{\"_result\":0,\"_camp\":" + Camp + "}"));
		Play.StartGame();
		Play.Click("Area2/EtcPosition/Etc/Camp/CampIcon");
		Assert.Equal("WorldCamp 1", Label("CampInfo/CampIconPosition/Camp/CampIcon/Name"));
		Assert.Equal("Finds up to 1", Label("CampInfo/InfoLabels/Count"));
		Assert.Equal("Holds 1", Label("CampInfo/InfoLabels/MaxCount"));
		Assert.True(Host.Click("CampInfo/Demolish"));
		Play.Click("Yes", 2);
		Assert.Null(Global.Instance.GetInventory().GetWorldCamp(2));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.CampInfo));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The manager card opens PopupSupplierCharacter; a picked manager previews the site's production: every 10 s (the floor), 1000 + excavate a time, 1000 + transport held (configured balances 1, penalty 1); Setting sends deployEssence and the site is fetched again.</summary>
	[Fact]
	public void AssignTheSupplierManager()
	{
		Play.Serve(Owned[0], Owned[1], Owned[2], ("content/essence/deployEssence.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2,\"_isManager\":true,\"_mngSlot1\":102}"));
		Play.StartGame();
		OpenOwnedSite();
		Play.Click("Supplier/EssenceInfo/CharacterPosition/1");
		Assert.True(Host.Click("CharacterList/ScrollView/Col/0/0"));
		Character picked = (Character)GameObject.Find("CharacterList").transform.Find("ScrollView/Col/0/0").GetComponent<CharacterCard>()._data;
		Assert.Equal("Every 10 s", Label("SupplierCharacter/EssenceInfo/TimeLabel"));
		Assert.Equal((1000 + picked.getExcavate()) + " a time", Label("SupplierCharacter/EssenceInfo/AmountLabel"));
		Assert.Equal("Holds " + (1000 + picked.getTransport()), Label("SupplierCharacter/EssenceInfo/MaxLabel"));
		Play.Click("SupplierCharacter/Setting", 2);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SupplierCharacter));
		Assert.Equal(1, Global.Instance.GetInventory().GetEssence(31)._owner._userId);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>FuelBtn opens PopupSupplierFuel on site 31 with room for 5 more (95 of 100): item 51 adds 1, item 52 (grade 2) 5; the total (6) passes the room and shows red, so Fuel asks PopupSupplierFuelConfirm (5 room, 6 fuel) first; Ok sends addEssenceFuel and the reply's fuel and items are applied.</summary>
	[Fact]
	public void FuelASupplierSite()
	{
		Play.Serve(Owned[0], Owned[2],
			("content/essence/getEssence.json", Owned[1].Item2.Replace("\"_essence\":40", "\"_essence\":95")),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":51,\"_designId\":51,\"_count\":1},{\"_idx\":52,\"_designId\":52,\"_count\":1}]}"),
			("content/essence/addEssenceFuel.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2,\"_essenceId\":1,\"_setMaterial\":6,\"_listData\":[{\"_idx\":51,\"_designId\":51,\"_count\":0},{\"_idx\":52,\"_designId\":52,\"_count\":0}]}"));
		Play.StartGame();
		OpenOwnedSite();
		Play.Click("Supplier/FuelBtn");
		foreach (int item in new[] { 51, 52 })
		{
			ItemCard card = System.Linq.Enumerable.Last(GameObject.Find("ItemList").GetComponentsInChildren<ItemCard>(), c => c._data != null && ((Item)c._data)._designId == item);
			card.gameObject.SendMessage("OnClick");
		}
		Assert.Equal("2 / 12", Label("SupplierFuel/Info/TopLabel/ItemCount/Label"));
		Assert.Equal("[FF0000FF]6", Label("SupplierFuel/Info/TopLabel/Result/Label"));
		Assert.True(Host.Click("SupplierFuel/Fuel"));
		Assert.Equal("5", Label("SupplierFuelConfirm/Essence/Count"));
		Assert.Equal("6", Label("SupplierFuelConfirm/Fuel/Count"));
		Play.Click("SupplierFuelConfirm/Ok", 2);
		Assert.Equal(6, Global.Instance.GetInventory().GetEssence(31)._owner._manager._setMaterial);
		Assert.Null(Global.Instance.GetInventory().GetItemFromItemId(52));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A site its region no longer names when Fuel is pressed: the player is told it has changed, and OK closes the depot views.</summary>
	[Fact]
	public void FuelingASiteItsRegionLostSaysItChanged()
	{
		Play.Serve(Owned[0], Owned[1], Owned[2], ("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":51,\"_designId\":51,\"_count\":1}]}"));
		Play.StartGame();
		OpenOwnedSite();
		Play.Click("Supplier/FuelBtn");
		GameObject.Find("ItemList").GetComponentsInChildren<ItemCard>().Last(c => c._data != null && ((Item)c._data)._designId == 51).gameObject.SendMessage("OnClick");
		Global.Instance.GetInventory().GetWorld(2)._findEssenceIdx = 0;
		Play.Click("SupplierFuel/Fuel");
		Assert.Equal("This site has changed.", Label("MsgBox_One/Msg"));
		Play.Click("MsgBox_One/Yes");
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SupplierFuel));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A site with a manager and 50 produced shows GetEssence on the map; tapping it collects (getEssenceProduction): the reply's items are applied and the site's pending amount is cleared; a reply marking the site closed goes on to closeEssence, which drops the site from the inventory and region 2.</summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CollectSupplierProduction(bool close)
	{
		Play.Serve(Owned[0], Owned[2],
			("content/essence/getEssence.json", Owned[1].Item2.Replace("\"_defSkill\":0", "\"_defSkill\":0,\"_manager\":{\"_mngSlot1\":101,\"_getEssence\":50,\"_setMaterial\":10}")),
			("content/essence/getEssenceProduction.json", "{\"_result\":0,\"_essenceIdx\":31,\"_getEssence\":50,\"_isClose\":" + (close ? "true" : "false") + ",\"_itemList\":[{\"_idx\":0,\"_designId\":1,\"_count\":12345}]}"),
			("content/essence/closeEssence.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2}"));
		Play.StartGame();
		Play.Click("Area2/DungeonPosition/Essence/Supplier/GetEssence", 0.5f);
		Assert.Equal(12345, Global.Instance._GameData._gold);
		if (close)
		{
			Assert.Empty(Global.Instance.GetInventory().GetEssenceList());
			Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findEssenceIdx);
		}
		else
			Assert.Equal(0, Global.Instance.GetInventory().GetEssence(31)._owner._manager._getEssence);
		Assert.False(Host.Click("Area2/DungeonPosition/Essence/Supplier/GetEssence"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A collect whose reply closes the site while a lost offense is still unseen sees that result first (getEssenceOffense), then closes the site (closeEssence).</summary>
	[Fact]
	public void CollectingAClosingSiteWithALossClosesIt()
	{
		Play.Serve(Owned[0], Owned[2],
			("content/essence/getEssence.json", Owned[1].Item2.Replace("\"_defSkill\":0", "\"_defSkill\":0,\"_getOffense\":1,\"_manager\":{\"_mngSlot1\":101,\"_getEssence\":50,\"_setMaterial\":10}")),
			("content/essence/getEssenceProduction.json", "{\"_result\":0,\"_essenceIdx\":31,\"_getEssence\":50,\"_isClose\":true}"),
			("content/essence/getEssenceOffense.json", "{\"_result\":0,\"_essenceIdx\":31,\"_offenseCount\":1}"),
			("content/essence/closeEssence.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2}"));
		Play.StartGame();
		Play.Click("Area2/DungeonPosition/Essence/Supplier/GetEssence", 2);
		Assert.Empty(Global.Instance.GetInventory().GetEssenceList());
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findEssenceIdx);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>On the map, every 4 s a fuelled site of the player's with a manager and room left asks calcEssence; the reply's site (50 produced) replaces the held one and shows GetEssence.</summary>
	[Fact]
	public void RecalculateSupplierProduction()
	{
		Play.Serve(Managed);
		Play.StartGame();
		Assert.Equal(50, Global.Instance.GetInventory().GetEssence(31)._owner._manager._getEssence);
		Assert.True(Host.Click("Area2/DungeonPosition/Essence/Supplier/GetEssence"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Cancel in the management view asks first; Yes gives the site up (giveUpEssence): the reply removes it from the owned list and region 2, closing the view.</summary>
	[Fact]
	public void GiveUpASupplierSite()
	{
		Play.Serve(Owned[0], Owned[1], Owned[2], ("content/essence/giveUpEssence.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2}"));
		Play.StartGame();
		OpenOwnedSite();
		Assert.True(Host.Click("Supplier/Cancel"));
		Play.Click("Yes");
		Assert.Empty(Global.Instance.GetInventory().GetEssenceList());
		Assert.Null(Global.Instance.GetInventory().GetWorldByEssenceIdx(31));
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.Supplier));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A defender slot opens PopupSupplierDefenseParty; a character picked from the list fills its first card, then a monster from the monster list (its own picks) the second; BattleStart asks first (fewer than four) and Yes sends deployEssence, whose reply closes the views.</summary>
	[Fact]
	public void SetSupplierDefenders()
	{
		Play.Serve(Owned[0], Owned[1], Owned[2], ("content/essence/deployEssence.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2}"),
			("content/monster/getMonster.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_monsterId\":1101,\"_conditionId\":1}]}"));
		Play.StartGame();
		OpenOwnedSite();
		Play.Click("Supplier/CharacterInfo/CharacterPosition/Grid/1");
		Play.Click("SupplierDefenseParty/ObjectList/Prefab_ObjectListBottom/ScrollView/Grid/0");
		Transform party = GameObject.Find("SupplierDefenseParty").transform;
		Assert.IsType<Character>(party.Find("Character/Grid/0").GetComponent<CharacterCard>()._data);
		Play.Click("Button/Monster");
		Play.Click("SupplierDefenseParty/ObjectList/Prefab_ObjectListBottom/ScrollView/Grid/0");
		Assert.Equal(21, party.Find("Character/Grid").GetComponentInChildren<MonsterCard>()?._data._idx);
		Play.Click("SupplierDefenseParty/BattleStart");
		Play.Click("Yes", 2);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SupplierDefenseParty));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Buff's Change opens PopupSupplierBuff on site design 2's skills (1, 1201) with the current one (1) picked; card 1201 and OK send changeEssenceSkill: the reply's skill goes to the owned site and the view closes.</summary>
	[Fact]
	public void ChooseASupplierBuff()
	{
		Play.Serve(Owned[0], (Owned[1].Item1, Owned[1].Item2.Replace("\"_essenceId\":1", "\"_essenceId\":2").Replace("\"_defSkill\":0", "\"_defSkill\":1")), Owned[2],
			("content/essence/changeEssenceSkill.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2,\"_essenceId\":2,\"_defSkill\":1201}"));
		Play.StartGame();
		OpenOwnedSite();
		Assert.True(Host.Click("Supplier/CharacterInfo/Buff/Change"));
		Assert.Equal(2, PopupManager.Instance.GetPopup(PopupManager.PopupType.SupplierBuff).GetComponentsInChildren<SkillCard>().Length);
		Assert.True(Host.Click("SupplierBuff/IconPosition/Grid/1201"));
		Play.Click("SupplierBuff/OK");
		Assert.Equal(1201, Global.Instance.GetInventory().GetEssence(31)._owner._defSkill);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SupplierBuff));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Another player's site (owner 5, 100 kept) opens PopupSupplierOccupy from the map; Occupy opens PopupBattle on it (entry cost: 1 gold), character 101 is picked and Occupy sends battleOccupyEssence: the reply's gold and the won site's take are applied, the battle plays back and its result's Close returns to World, where PopupSupplierGet notes the capture and, its animation over, fetches the site, now the player's (getEssence).</summary>
	[Fact]
	public void CaptureASupplierSiteByBattle()
	{
		Play.Serve(Owned[0], Owned[2],
			("content/essence/getEssence.json", Owned[1].Item2.Replace("\"_userId\":1,\"_defSkill\":0", "\"_userId\":5,\"_userName\":\"Rival\",\"_defSkill\":0,\"_manager\":{\"_getEssence\":100}")),
			("content/battle/battleOccupyEssence.json", "{\"_result\":0,\"_battleType\":2,\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_worldIdx\":2,\"_worldId\":2,\"_gold\":10100,\"_getEssence\":30,\"_charIdxList\":[101],"
				+ "\"_essence\":{\"_idx\":31,\"_essenceId\":1},\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_findEssenceIdx\":31},"
				+ "\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":101,\"_designId\":1101,\"_grade\":1,\"_level\":1}}],"
				+ "\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":21,\"_designId\":1101}}]}"));
		Play.StartGame();
		Play.Click("Area2/DungeonPosition/Essence/Supplier");
		Assert.Equal("Owner Rival", Label("SupplierOccupy/SupplierInfo/Owner"));
		Assert.Equal("100", Label("SupplierOccupy/EssenceInfo/OccupyResource/Label"));
		Play.Click("SupplierOccupy/Occupy");
		Assert.True(Host.Click("ScrollView/Grid/0"));
		Play.Click("Battle/Occupy", 20);
		Assert.Equal("Battle", EngineLoop.ActiveScene);
		Assert.Equal(10100, Global.Instance._GameData._gold);
		Assert.Equal(30, Global.Instance._GameData._occupyEssenceCount);
		Play.Serve(Owned);
		Play.Click("BattleResult/Close", 5);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.SupplierGet));
		Assert.Equal(1, Global.Instance.GetInventory().GetEssence(31)._owner._userId);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The owned site's badges on the map: Win (2 defences won) collects the defence reward (getEssenceDefence: its gold applied), Lose (an offense lost) sees the result (getEssenceOffense); either clears the site's count and the badge. A loss found on entering the world also shows the site's quick notice.</summary>
	[Theory]
	[InlineData("Win", "_getDefence", "getEssenceDefence", ",\"_defenceCount\":2,\"_defenceGold\":2000,\"_gold\":12000")]
	[InlineData("Lose", "_getOffense", "getEssenceOffense", ",\"_offenseCount\":1")]
	public void SupplierDefenceAndOffenseResults(string badge, string field, string request, string reply)
	{
		Play.Serve(Owned[0], Owned[2],
			("content/essence/getEssence.json", Owned[1].Item2.Replace("\"_defSkill\":0", "\"_defSkill\":0,\"" + field + "\":2")),
			("content/essence/" + request + ".json", "{\"_result\":0,\"_essenceIdx\":31" + reply + "}"));
		Play.StartGame(0);
		string notice = null;
		for (int i = 0; i < 40 && notice == null; i++) { EngineLoop.RunSeconds(0.5f); notice = Label("Prefab_SupplierQuickNotice/Root/RewardLabel"); }
		Assert.Equal(badge == "Lose" ? "Reward: Lv.1 EssenceProduction 1" : null, notice);
		EngineLoop.RunSeconds(10);
		Play.Click("Area2/DungeonPosition/Essence/Supplier/" + badge);
		EssenceOwner owner = Global.Instance.GetInventory().GetEssence(31)._owner;
		Assert.Equal(0, owner._getDefence + owner._getOffense);
		Assert.Equal(badge == "Win" ? 12000 : 10000, Global.Instance._GameData._gold);
		Assert.False(Host.Click("Area2/DungeonPosition/Essence/Supplier/" + badge));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A site changed since the map last saw it (its update time is not the region's) is synced when opened: updateEssence is sent and its region replaces the map's (the site gone, its mark with it).</summary>
	[Fact]
	public void OpeningAChangedSiteSyncsItsRegion()
	{
		Play.Serve(Owned[0], Owned[2], ("content/essence/getEssence.json", Owned[1].Item2.Replace("\"_essenceId\":1,", "\"_essenceId\":1,\"_lastUpdateTimeDouble\":1000,")),
			("content/essence/updateEssence.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2,\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":4}}"));
		Play.StartGame();
		Play.Click("Area2/DungeonPosition/Essence/Supplier", 2);
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findEssenceIdx);
		Assert.False(Host.Click("Area2/DungeonPosition/Essence/Supplier"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A site of production type 2 (design 4) opens the legacy view PopupSupplierOld from the map: the player's own shows its manager's production and FuelBtn opens PopupSupplierFuel; another player's shows its defence and Occupy opens PopupBattle on it.</summary>
	[Theory]
	[InlineData(1, "EssenceInfo/FuelBtn", PopupManager.PopupType.SupplierFuel)]
	[InlineData(5, "OccupyInfo/Occupy", PopupManager.PopupType.Battle)]
	public void OpenALegacySupplierSite(int owner, string button, PopupManager.PopupType opens)
	{
		Play.Serve(Owned[0], Owned[2], ("content/essence/getEssence.json", Managed[2].Item2.Replace("\"_essenceId\":1", "\"_essenceId\":4").Replace("\"_userId\":1", "\"_userId\":" + owner)));
		Play.StartGame();
		Play.Click("Area2/DungeonPosition/Essence/Supplier");
		Assert.Equal("EssenceProduction 1", Label("SupplierOld/SupplierInfo/Name"));
		Assert.Equal(owner == 1 ? "Every 10 s" : null, Label("SupplierOld/EssenceInfo/TimeLabel"));
		Play.Click("SupplierOld/" + button);
		Assert.NotNull(PopupManager.Instance.GetPopup(opens));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A site opened with defences won since it was last seen shows PopupFXSupplierDefense with their count over its management view.</summary>
	[Fact]
	public void OpeningASiteShowsTheDefencesWon()
	{
		Play.Serve(Owned[0], Owned[2], ("content/essence/getEssence.json", Owned[1].Item2.Replace("\"_defSkill\":0", "\"_defSkill\":0,\"_getDefence\":2")));
		Play.StartGame();
		Host.Click("Domain");
		Play.Click("SubMenus/Domain/Supplier");
		Assert.True(Host.Click("MoveSupplier"));
		for (int i = 0; i < 60 && PopupManager.Instance.GetPopup(PopupManager.PopupType.FX_SupplierDefense) == null; i++) EngineLoop.Step();
		Assert.Equal("2 defenders placed!", Label("FX_SupplierDefense/text_line_mid/Label"));
		EngineLoop.RunSeconds(2);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.FX_SupplierDefense));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Site design 3 with 1 hide slot: Off on slot 1 hides it (hideEssenceDefencer), slot 2 then stays shown (slots full); HideCount's Plus offers a slot for the design's first price (100) and Ok buys it (extendEssenceHide): the reply's gold and slot count are applied.</summary>
	[Fact]
	public void HideSupplierDefenders()
	{
		Play.Serve(Owned[0], Owned[2], (Owned[1].Item1, Owned[1].Item2.Replace("\"_essenceId\":1", "\"_essenceId\":3").Replace("\"_defSkill\":0", "\"_defSkill\":0,\"_maxBlind\":1")),
			("content/essence/hideEssenceDefencer.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2,\"_slot\":1,\"_isBlind\":true}"),
			("content/essence/extendEssenceHide.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2,\"_essenceId\":3,\"_gold\":9900,\"_maxBlind\":2}"));
		Play.StartGame();
		OpenOwnedSite();
		Play.Click("HideBtn/1/Off");
		Assert.Equal("Hidden 1/1", Label("Supplier/CharacterInfo/HideCount/Label"));
		Assert.True(Host.Click("HideBtn/2/Off"));
		Assert.Equal("No more defenders can be hidden", Label("Prefab_InstanceMsg/Msg"));
		Assert.True(Host.Click("HideCount/Plus"));
		Assert.Equal("100", Label("BuySell/Price/Label2"));
		Play.Click("BuySell/Ok");
		Assert.Equal(9900, Global.Instance._GameData._gold);
		Assert.Equal("Hidden 1/2", Label("Supplier/CharacterInfo/HideCount/Label"));
		Assert.True(Global.Instance.GetInventory().GetEssence(31)._owner._defencer[0]._isBlind);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Shield opens PopupSupplierShieldShop with the five configured offers; the third (180 min, 30 gems) asks PopupBuySell, whose Ok sends buyEssenceShieldTime: the reply's gems and shield end (3.5 h on) are applied and both views show 3 h left.</summary>
	[Fact]
	public void BuySupplierShieldTime()
	{
		double end = (System.DateTime.UtcNow.AddHours(9 + 3.5) - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		Play.Serve(Owned[0], Owned[1], Owned[2],
			("content/essence/buyEssenceShieldTime.json", "{\"_result\":0,\"_worldIdx\":2,\"_worldId\":2,\"_protectionTimeDouble\":" + (long)end + ",\"_listData\":[{\"_idx\":0,\"_designId\":9,\"_count\":70}]}"));
		Play.StartGame();
		OpenOwnedSite();
		Assert.True(Host.Click("Supplier/SupplierInfo/Shield"));
		Assert.Equal("No shield", Label("SupplierShieldShop/TimeLabel"));
		Assert.Equal("30", Label("SupplierShieldShop/ItemPosition/Grid/2/Cost/Label"));
		Assert.Equal("180 min", Label("SupplierShieldShop/ItemPosition/Grid/2/TimeLabel"));
		Assert.True(Host.Click("SupplierShieldShop/ItemPosition/Grid/2"));
		Assert.Equal("30", Label("BuySell/Price/Label2"));
		Play.Click("BuySell/Ok");
		Assert.Equal(70, Global.Instance._GameData._cash);
		Assert.Equal("Shield 3 h left", Label("SupplierShieldShop/TimeLabel"));
		Assert.Equal("Shield 3 h", Label("Supplier/SupplierInfo/ShieldLabel/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Sets a game setting as the table would give it.</summary>
	static void SetConfig(string name, string value)
	{
		var field = typeof(TableManager).GetField("_dicDesignGameConfig", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		((System.Collections.Generic.Dictionary<string, DesignGameConfig>)field.GetValue(TableManager.Instance))[name]._value = value;
	}

	/// <summary>PopupSupplierCharacter's preview for a manager with produce, excavate and transport 2: time = base - produce / balance (floored at 10 s), amount = ((1000 + excavate) / balance) ^ exponent, cap = ((1000 + transport) / balance) ^ exponent, each truncated; a site penalty divides amount and cap.</summary>
	[Theory]
	[InlineData("ESSENCE_MAKETIMEVALUE=600 ESSENCE_MAKETIMESTATBALANCE=0.5", 1, "Every 596 s", "1002 a time", "Holds 1002")]
	[InlineData("ESSENCE_MAKESTATBALANCE=2 ESSENCE_MAKECHARACTERBALANCE=2 ESSENCE_MAKEMAXSTATBALANCE=4 ESSENCE_MAKEMAXCHARACTERBALANCE=0.5", 1, "Every 10 s", "251001 a time", "Holds 15")]
	[InlineData("", 3, "Every 10 s", "334 a time", "Holds 334")]
	public void SupplierManagerPreview(string config, int penalty, string time, string amount, string cap)
	{
		Play.Serve(Owned);
		Play.StartGame();
		foreach (string pair in config.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
			SetConfig(pair.Split('=')[0], pair.Split('=')[1]);
		TableManager.Instance.getEssenceProduction(1)._productionPenalty = penalty;
		OpenOwnedSite();
		Host.Click("Supplier/EssenceInfo/CharacterPosition/1");
		EngineLoop.RunSeconds(1);
		Assert.True(Host.Click("CharacterList/ScrollView/Col/0/0"));
		Assert.Equal("2", Label("SupplierCharacter/Character/StaticLabel1/Stat1"));
		Assert.Equal(time, Label("SupplierCharacter/EssenceInfo/TimeLabel"));
		Assert.Equal(amount, Label("SupplierCharacter/EssenceInfo/AmountLabel"));
		Assert.Equal(cap, Label("SupplierCharacter/EssenceInfo/MaxLabel"));
	}

	/// <summary>Fuel is capped by the site's room (100 - essence): a stack of item 52 (5 fuel each) whose one unit reaches the room goes in as one unit, after which item 51 is refused; a stack passing the room asks PopupItemDivide for at most the units the room takes, rounded up; item 51 then still fits.</summary>
	[Theory]
	[InlineData(95, "[FF0000FF]5", null)]
	[InlineData(88, "1", "3")]
	[InlineData(90, "1", "2")]
	public void SupplierFuelCaps(int essence, string total, string divideMax)
	{
		Play.Serve(Owned[0], Owned[2],
			("content/essence/getEssence.json", Owned[1].Item2.Replace("\"_essence\":40", "\"_essence\":" + essence)),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":51,\"_designId\":51,\"_count\":1},{\"_idx\":52,\"_designId\":52,\"_count\":5}]}"));
		Play.StartGame();
		OpenOwnedSite();
		Host.Click("Supplier/FuelBtn");
		EngineLoop.RunSeconds(1);
		foreach (int item in new[] { 52, 51 })
			System.Linq.Enumerable.Last(GameObject.Find("ItemList").GetComponentsInChildren<ItemCard>(), c => c._data != null && ((Item)c._data)._designId == item).gameObject.SendMessage("OnClick");
		Assert.Equal("1 / 12", Label("SupplierFuel/Info/TopLabel/ItemCount/Label"));
		Assert.Equal(total, Label("SupplierFuel/Info/TopLabel/Result/Label"));
		Assert.Equal(divideMax, Label("ItemDivide/PositionAfter/Count"));
	}
	/// <summary>A tap on a filled fuel slot takes its item back out of the twelve.</summary>
	[Fact]
	public void FuelSlotGivesItsItemBack()
	{
		Play.Serve(Owned[0], Owned[2], ("content/essence/getEssence.json", Owned[1].Item2.Replace("\"_maxEssence\":100", "\"_maxEssence\":1000")),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":["
			+ string.Join(",", System.Linq.Enumerable.Range(101, 12).Select(idx => "{\"_idx\":" + idx + ",\"_designId\":51,\"_count\":1}")) + "]}"));
		Play.StartGame();
		OpenOwnedSite();
		Host.Click("Supplier/FuelBtn");
		EngineLoop.RunSeconds(1);
		for (int n = 0; n < 12; n++)
		{
			GameObject.Find("ItemList").GetComponentsInChildren<ItemCard>().First(c => c._data != null).gameObject.SendMessage("OnClick");
			EngineLoop.RunSeconds(0.5f);
		}
		Assert.Equal("12 / 12", Label("SupplierFuel/Info/TopLabel/ItemCount/Label"));
		Assert.True(Host.Click("itemCard3"));
		Assert.Equal("11 / 12", Label("SupplierFuel/Info/TopLabel/ItemCount/Label"));
	}
}
