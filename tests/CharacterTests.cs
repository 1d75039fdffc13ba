/*
 * Drives the character screens end to end: a UI test serves canned JSON replies keyed by request
 * path through Play.Serve, starts the game, taps through the popups by object path, then checks
 * the inventory, GameData and the labels on screen, ending with an empty EngineLoop.Errors.
 * OpenInventory and World hold the shared setup. OpenInventory opens the character bag on two
 * characters of design 1201: idx 11 at level 3 and idx 12 at level 5. World starts with no
 * characters, so the rule tests can build their own. Those rule tests call stat getters,
 * CheckConsume components and the bag order directly instead of going through popups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Characters (mercenaries): the inventory popup from the world menu, its sort, lock and sell.
/// </summary>
public class CharacterTests
{
	/// <summary>
	/// Same design and grade, differing only in idx and level; a test that needs another design
	/// rewrites this string with Replace, as the sell test does with its characterId.
	/// </summary>
	const string TwoCharacters = "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1201,\"_grade\":1,\"_level\":3},{\"_idx\":12,\"_characterId\":1201,\"_grade\":1,\"_level\":5}]}";

	/// <summary>Starts the game on the test's data and opens Control → Inventory.</summary>
	static PopupCharacterInfo OpenInventory(params (string, string)[] files)
	{
		// Prepend puts the default two-character list ahead of the test's own files, so a test
		// that serves its own getCharacter.json has it after the default in the array; the tests
		// below that do so expect their own list, not the default.
		Play.Serve(files.Prepend(("content/character/getCharacter.json", TwoCharacters)).ToArray());
		Play.StartGame();
		// The bag is reached through the Control menu's Inventory entry; the same two taps recur
		// in the tests that set up state before opening it.
		Host.Click("Control");
		Host.Click("Inventory");
		// Gives the popup a second of engine time before GetPopupScript looks it up.
		EngineLoop.RunSeconds(1f);
		return PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
	}

	/// <summary>
	/// Transform.Find returns null on a wrong path, so a mistyped path throws a
	/// NullReferenceException here instead of failing an assertion with a message.
	/// </summary>
	static string Text(Component root, string path) => root.transform.Find(path).GetComponent<UILabel>().text;

	// A tap on the stat detail shows the character's battle stats beside the finger.
	[Fact]
	public void StatDetailShowsTheBattleStats()
	{
		OpenInventory();
		Play.Click("Info/Stat/StatDetail/On");

		// The label is read off the tooltip prefab, so the check also proves that the tooltip
		// opened.
		Assert.Equal("Melee attack", Play.Label("Prefab_BattleStatToolTip/Info/Stat/StatName2"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void InventoryListsCharactersAndSortsByLevel()
	{
		PopupCharacterInfo popup = OpenInventory();

		// Two served characters against the bag maximum of 100; the test never sets the maximum.
		Assert.Equal("2 / 100", Text(popup, "PositionList/CharacterList/TopButton/ListCount/Label"));
		// Before any sort the level 5 character, idx 12, is the one shown.
		Assert.Equal("LV.5. Character 1", Text(popup, "Info/TopLabel/Name"));

		// Level sorts ascending on the first press: the level 3 character comes first and is shown.
		Play.Click("Level");
		Assert.Equal("LV.3. Character 1", Text(popup, "Info/TopLabel/Name"));
		// The first cell of the grid now holds level 3, so the list itself was reordered, not only
		// the shown card.
		Assert.Equal("3", Text(popup, "PositionList/CharacterList/ScrollView/Col/0/0/On/Lv"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void LockMarksTheShownCharacter()
	{
		// The lock reply names idx 12, the character shown when the bag opens, and sets _isLock
		// true.
		PopupCharacterInfo popup = OpenInventory(("content/character/lockCharacter.json", "{\"_result\":0,\"_Idx\":12,\"_isLock\":true}"));

		Play.Click("TopLabel/Lock");

		// Both the stored flag and the popup's Lock/On mark are checked, so the reply must reach
		// the data and the view.
		Assert.True(Global.Instance.GetInventory().GetCharacterDataOnlyOwner(12)._isLock);
		Assert.True(popup.transform.Find("Info/TopLabel/Lock/On").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Every shipped character has its sale row: 1202 sells as 1201 does.</summary>
	[Theory]
	[InlineData(1201)]
	[InlineData(1202)]
	public void SellSumsTheGemsAndRemovesTheSoldCharacters(int characterId)
	{
		// Replace turns both rows into the given design, so 1202 is sold through the same two-card
		// path as 1201.
		OpenInventory(("content/character/getCharacter.json", TwoCharacters.Replace("1201", characterId.ToString())),
			("content/character/sellCharacter.json", "{\"_result\":0,\"_idxList\":[11,12]}"));

		Play.Click("Sell");
		// The first pick is asserted through Host.Click so that a missing card fails here rather
		// than at the price check.
		Assert.True(Host.Click("CharacterSell/PositionList/CharacterList/ScrollView/Col/0/0"));
		Play.Click("CharacterSell/PositionList/CharacterList/ScrollView/Col/0/1");
		PopupCharacterSell sell = PopupManager.Instance.GetPopupScript<PopupCharacterSell>(PopupManager.PopupType.CharacterSell);
		// 60 is the price of both picked cards together; the same total is expected for 1201 and
		// 1202.
		Assert.Equal("60", Text(sell, "SellList/Price/Red/Count"));

		Play.Click("SellNow");
		PopupCharacterSellConfirm confirm = PopupManager.Instance.GetPopupScript<PopupCharacterSellConfirm>(PopupManager.PopupType.CharacterSellConfirm);
		// The confirm popup repeats the list's total, so the two views must agree on the sum.
		Assert.Equal("60", Text(confirm, "Price/Red/Count"));
		Play.Click("Ok", 2f);

		// The sell reply lists both 11 and 12, which leaves the bag with no characters.
		Assert.Equal(0, Global.Instance.GetInventory().GetCharacterCount());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void EnchantFeedsADuplicateAndRaisesTheEnchantLevel()
	{
		// The reply carries only _gold, so the raised enchant level and the removal of idx 11
		// asserted below come from the client's own bookkeeping.
		OpenInventory(("content/character/enchantCharacter.json", "{\"_result\":0,\"_gold\":9970}"));

		Play.Click("CharacterInfo/Enchant");
		// The first card of the material list is the other character, idx 11, which is fed to the
		// shown idx 12.
		Play.Click("Enchant/PositionList/Prefab_ObjectList/ScrollView/Col/0/0");
		Play.Click("Enchant/Enchant", 3f);

		Assert.Equal(1, Global.Instance.GetInventory().GetCharacterDataOnlyOwner(12)._enchantLevel);
		Assert.Null(Global.Instance.GetInventory().GetCharacterDataOnlyOwner(11));
		Assert.Equal(9970, Global.Instance._GameData._gold);
		// The Enchant popup is expected to close by itself within the three seconds given to the
		// click.
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Enchant));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void CombineTurnsTwoOfAGradeIntoANewCharacter()
	{
		// One combine row for grade 1 needing 2 slots, with a start and end time around any
		// current date so it is always open.
		OpenInventory(("content/Gacha/GetCombineList.json", "{\"_result\":0,\"_list\":[{\"_idx\":1,\"_grade\":1,\"_needSlot\":2,\"_changeId\":7,\"_desc\":\"\",\"_descJpn\":\"\",\"_descEng\":\"\",\"_descChn\":\"\",\"_strStartTime\":\"2000-01-01\",\"_strEndTime\":\"2999-01-01\"}]}"),
			("content/character/combineCharacter.json", "{\"_result\":0,\"_idx\":18,\"_characterId\":1201,\"_level\":1,\"_grade\":1,\"_gold\":10000}"));

		// The combine table is fetched on the first pick; the popup closes meanwhile and is opened again.
		Play.Click("CharacterInfo/Combine");
		// This first pick fetches the combine list, and the popup closes while it loads; the
		// assertion below pins that step.
		Play.Click("CharacterCombine/PositionList/CharacterList/ScrollView/Col/0/0");
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CharacterCombine));
		Play.Click("CharacterInfo/Combine");
		// Asserted through Host.Click because the list is rebuilt on reopening and the card must
		// exist again.
		Assert.True(Host.Click("CharacterCombine/PositionList/CharacterList/ScrollView/Col/0/0"));
		Play.Click("CharacterCombine/PositionList/CharacterList/ScrollView/Col/0/1");
		Play.Click("CharacterCombine/Combine");
		Play.Click("Yes", 2f);

		// Only 18 remains: both inputs, 11 and 12, are spent and the reply's new character is
		// added.
		Assert.Equal(new long[] { 18 }, Global.Instance.GetInventory().getCharacterList().Select(c => c._idx));
		Assert.True(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CharacterGet));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void EquipPutsTheBagItemInTheSlotAndSendsTheChange()
	{
		// One item of design 51 in the bag; the equip reply returns it with count 0.
		OpenInventory(("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":41,\"_designId\":51,\"_count\":1}]}"),
			("content/item/equipCharacterItem.json", "{\"_result\":0,\"_characterIdx\":12,\"_listData\":[{\"_idx\":41,\"_designId\":51,\"_count\":0}]}"));

		// itemCard1 is the shown character's first equipment slot, which _itemSlot1 holds below.
		Play.Click("Item/Grid/itemCard1");
		Play.Click("ItemEquip/PositionList/ItemList/ScrollView/Col/0/0");
		Play.Click("ItemEquip/Ok", 2f);

		Assert.Equal(51, Global.Instance.GetInventory().GetCharacterDataOnlyOwner(12)._itemSlot1._designId);
		// A count of 0 in the reply removes item 41 from the bag, while its design lands in the
		// slot.
		Assert.Null(Global.Instance.GetInventory().GetItemData(41));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>An explorer's (job type 2) or a steward's (job type 3) equipment list opens on its own gear (itemType gearType 2 or 3), which it equips.</summary>
	[Theory]
	[InlineData(1301, 1305)]
	[InlineData(1302, 1306)]
	public void ExplorersAndStewardsEquipTheirOwnGear(int characterId, int gear)
	{
		// The only character is the explorer or steward design; the bag holds the generic item 51
		// and the job's gear.
		OpenInventory(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":12,\"_characterId\":" + characterId + ",\"_grade\":1,\"_level\":1}]}"),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":41,\"_designId\":51,\"_count\":1},{\"_idx\":42,\"_designId\":" + gear + ",\"_count\":1}]}"),
			("content/item/equipCharacterItem.json", "{\"_result\":0,\"_characterIdx\":12,\"_listData\":[{\"_idx\":42,\"_designId\":" + gear + ",\"_count\":0}]}"));

		Play.Click("Item/Grid/itemCard1");
		// The first entry of the list is picked, so the test passes only if the list opens on the
		// job's own gear rather than item 51.
		Play.Click("ItemEquip/PositionList/ItemList/ScrollView/Col/0/0");
		Play.Click("ItemEquip/Ok", 2f);

		// The null-conditional turns an empty slot into a failed comparison instead of an
		// exception.
		Assert.Equal(gear, Global.Instance.GetInventory().GetCharacterDataOnlyOwner(12)._itemSlot1?._designId);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void UpgradeRaisesTheLevelAndTakesTheGold()
	{
		// The reply moves idx 12 from level 5 to 6 and leaves 9980 gold.
		PopupCharacterInfo popup = OpenInventory(("content/character/upgradeCharacter.json", "{\"_result\":0,\"_idx\":12,\"_level\":6,\"_grade\":1,\"_gold\":9980}"));

		Play.Click("CharacterInfo/Upgrade");
		PopupCharacterUpgrade upgrade = PopupManager.Instance.GetPopupScript<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade);
		// The after-level label shows 6 before any request is sent, computed from the current
		// level 5 plus one.
		Assert.Equal("6", Text(upgrade, "AfterInfo/TopLabel/Level"));
		Play.Click("CharacterUpgrade/Upgrade", 2f);

		Assert.Equal(6, Global.Instance.GetInventory().GetCharacterDataOnlyOwner(12)._level);
		Assert.Equal(9980, Global.Instance._GameData._gold);
		// The bag's top label is refreshed from the reply once the upgrade popup is done.
		Assert.Equal("LV.6. Character 1", Text(popup, "Info/TopLabel/Name"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>UpgradeMulti raises up to ten levels at once, capped at the grade's top level (level 5 of 10: +5), in one upgradeCharacter with that count.</summary>
	[Fact]
	public void UpgradeMultiRaisesSeveralLevelsAtOnce()
	{
		// The reply's level 10 is grade 1's top level; the request side is checked through the
		// log.
		OpenInventory(("content/character/upgradeCharacter.json", "{\"_result\":0,\"_idx\":12,\"_level\":10,\"_grade\":1,\"_gold\":9900}"));

		Play.Click("CharacterInfo/Upgrade");
		// From level 5 the cap of 10 leaves five levels, fewer than the ten allowed at once, so
		// the button reads +5.
		Assert.Equal("Upgrade +5", Play.Label("CharacterUpgrade/UpgradeMulti/Label"));
		// Printed captures the output written during the click, which includes the request body.
		string log = Play.Printed(() => Play.Click("CharacterUpgrade/UpgradeMulti", 2f));

		// The request carries the current level 5 and the count 5, not the target level.
		Assert.Contains("\"_level\":5,\"_grade\":1,\"_upgradeCount\":5", log);
		Assert.Equal(10, Global.Instance.GetInventory().GetCharacterDataOnlyOwner(12)._level);
		Assert.Equal(9900, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void HonorVestitureShowsTheRankPerWorld()
	{
		// The served _honorVestiture1 of 2 is expected to show as rank 2 on the Akeatalos row.
		OpenInventory(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":12,\"_characterId\":1201,\"_grade\":1,\"_level\":5,\"_honorVestiture1\":2}]}"));

		Play.Click("CharacterInfo/HonorVestiture");

		PopupHonorVestiture popup = PopupManager.Instance.GetPopupScript<PopupHonorVestiture>(PopupManager.PopupType.HonorVestiture);
		// The Default world's row is named Guest Town from the tables, while Akeatalos takes the
		// other-world name string.
		Assert.Equal("Guest Town", Text(popup, "ScrollView/Grid/Default/Name"));
		Assert.Equal("otherWorld nationName", Text(popup, "ScrollView/Grid/Akeatalos/Name"));
		Assert.Equal("Honor 2 honor subName", Text(popup, "ScrollView/Grid/Akeatalos/LV"));
		// No row for the next rank: the world shows its top mark and offers no promotion.
		Assert.True(popup.transform.Find("ScrollView/Grid/Akeatalos/Max").gameObject.activeSelf);
		Assert.False(popup.transform.Find("ScrollView/Grid/Akeatalos/LevelUp").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void HonorVestiturePromotionSpendsTheMaterialCharacter()
	{
		// Idx 12 is the character being promoted; idx 17 of design 1 is the only candidate
		// material.
		OpenInventory(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":12,\"_characterId\":1201,\"_grade\":1,\"_level\":5},{\"_idx\":17,\"_characterId\":1,\"_grade\":1,\"_level\":1}]}"),
			("content/character/honorVestiture.json", "{\"_result\":0,\"_afterLevel\":1}"));
		// Making the material the showcase leader is what brings up the DeleteObjectConfirm
		// warning below.
		Global.Instance._GameData._myLeaderInfo._characterIdx = 17;
		Play.Click("CharacterInfo/HonorVestiture");

		Play.Click("ScrollView/Grid/Akeatalos");
		// The first rank asks for a character of design 1: the picker offers the other character.
		Play.Click("NoSelect");
		Play.Click("HonorVestitureStuffCharacter/OK");
		// The material is the showcase leader: a warning asks first.
		Play.Click("HonorVestiturePromotion/Promotion");
		// The warning text is string 63305 from the tables; any other confirm message fails here.
		Assert.Equal(TableManager.String(63305), Play.Label("DeleteObjectConfirm/Grid/MsgClone"));
		Play.Click("DeleteObjectConfirm/Yes", 2f);

		// The material is gone and the rank reported by the reply's _afterLevel of 1 is stored on
		// idx 12 for Akeatalos.
		Assert.Null(Global.Instance.GetInventory().GetCharacterDataOnlyOwner(17));
		Assert.Equal(1, Global.Instance.GetInventory().GetCharacterDataOnlyOwner(12).GetHonorVestitureLevel(DesignOtherWorld.WorldID.Akeatalos));
		PopupHonorVestiture popup = PopupManager.Instance.GetPopupScript<PopupHonorVestiture>(PopupManager.PopupType.HonorVestiture);
		Assert.Equal("Honor 1 honor subName", Text(popup, "ScrollView/Grid/Akeatalos/LV"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void HonorVestitureMaterialPickerWithoutACardClosesOnOK()
	{
		// Only the character being promoted is served, so the picker has no design 1 character to
		// offer.
		OpenInventory(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":12,\"_characterId\":1201,\"_grade\":1,\"_level\":5}]}"));
		Play.Click("CharacterInfo/HonorVestiture");

		Play.Click("ScrollView/Grid/Akeatalos");
		// No other character of design 1: the picker shows NoCharacter, and OK closes it.
		Play.Click("NoSelect");
		Play.Click("HonorVestitureStuffCharacter/OK");

		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.HonorVestitureStuffCharacter));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TitleSettingListsEarnedTitlesFirstAndEquipsTheChosenOne()
	{
		// The title change reply names 1203, which becomes the equipped title.
		Play.Serve(("content/title/titleChange.json", "{\"_result\":0,\"_titleId\":1203}"));
		Play.StartGame();
		// A tap on the honor mark opens the honor panel.
		EngineLoop.AllObjects().First(g => g.GetComponent<HonorInfo>() != null).SendMessage("OnPress", false);
		Play.Click("HonorInfo/TitleNameSetting");
		PopupTitleNameSetting popup = PopupManager.Instance.GetPopupScript<PopupTitleNameSetting>(PopupManager.PopupType.TitleNameSetting);

		Assert.Equal("No title", Text(popup, "NowTitleName/Label"));
		// Earned titles, 1 and 1203, come before the locked 1202; the grid's child names are the
		// title ids.
		Assert.Equal(new[] { "1", "1203", "1202" }, Enumerable.Range(0, 3).Select(i => popup.transform.Find("Grid").GetChild(i).name));
		// A locked title keeps its name but gains the locked prefix.
		Assert.Equal("(locked) Collector", Text(popup, "Grid/1202/Label"));

		Assert.True(Host.Click("Grid/1203"));
		Play.Click("TitleNameSetting/OK");

		// The stored title id comes from the reply, and the now-title label is refreshed from it.
		Assert.Equal(1203, Global.Instance._GameData._titleId);
		Assert.Equal("Title: Lord of Tests", Text(popup, "NowTitleName/Label"));
		// A locked title's Info tells how to earn it.
		Play.Click("Grid/1202/Info");
		// The condition text names the collection that the locked 1202 needs.
		Assert.Equal("Complete the collection Collection 1.", Play.Label("TitleNameGetInfo/Condition"));
		Play.Click("TitleNameGetInfo/Close");
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.TitleNameGetInfo));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A mission title is earned once its mission's reward is taken, a union title once its union is founded:
	/// both are listed among the earned titles, before the locked collection title.
	/// </summary>
	[Fact]
	public void MissionAndUnionTitlesAreEarnedByTheirMissionAndUnion()
	{
		// Mission 1 is complete with its reward taken, and union 1 is founded, which earns titles
		// 1204 and 1205.
		Play.Serve(("content/mission/getMission.json", "{\"_result\":0,\"_listData\":[{\"_missionID\":1,\"_curValue\":3,\"_maxValue\":3,\"_isReward\":true}]}"),
			("content/union/getUnion.json", "{\"_result\":0,\"_listData\":[{\"_unionId\":1,\"_isEstablished\":true,\"_level\":1}]}"));
		Play.StartGame();
		EngineLoop.AllObjects().First(g => g.GetComponent<HonorInfo>() != null).SendMessage("OnPress", false);
		Play.Click("HonorInfo/TitleNameSetting");
		PopupTitleNameSetting popup = PopupManager.Instance.GetPopupScript<PopupTitleNameSetting>(PopupManager.PopupType.TitleNameSetting);
		// The two newly earned titles sit between 1203 and the locked 1202, keeping earned before
		// locked.
		Assert.Equal(new[] { "1", "1203", "1204", "1205", "1202" }, Enumerable.Range(0, 5).Select(i => popup.transform.Find("Grid").GetChild(i).name));
		Assert.Equal("Monster Hunter", Text(popup, "Grid/1204/Label"));
		Assert.Equal("Union Founder", Text(popup, "Grid/1205/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void PromotionRaisesTheGradeAndShowsTheLevelUp()
	{
		// Idx 16 at grade 1 and level 10; the reply raises only the grade to 2.
		PopupCharacterInfo popup = OpenInventory(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":16,\"_characterId\":1202,\"_grade\":1,\"_level\":10}]}"),
			("content/character/promotionCharacter.json", "{\"_result\":0,\"_idx\":16,\"_characterId\":1202,\"_level\":10,\"_grade\":2,\"_gold\":10000}"));

		Play.Click("CharacterInfo/Promotion");
		PopupCharacterPromotion promotion = PopupManager.Instance.GetPopupScript<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion);
		// The popup opens aimed at grade 2, whose top level is 20.
		Assert.Equal("20", Text(promotion, "Info/PromotionInfo/MaxLevel/Label2"));
		Assert.Equal("CharacterGrade 2", Text(promotion, "Condition/GradeSellect/ConditionLabel"));
		// LevelUp aims at the next grade, named by its own row; LevelDown goes back.
		Play.Click("LevelUp");
		// After LevelUp the target is grade 3, top level 30, named from grade 3's own row.
		Assert.Equal("30", Text(promotion, "Info/PromotionInfo/MaxLevel/Label2"));
		Assert.Equal("CharacterGrade 3", Text(promotion, "Info/PromotionInfo/AfterJobLabel"));
		// LevelDown brings the target back to grade 2, so the promotion sent matches the reply's
		// grade.
		Play.Click("LevelDown");
		Play.Click("CharacterPromotion/Promotion", 3f);

		Assert.Equal(2, Global.Instance.GetInventory().GetCharacterDataOnlyOwner(16)._grade);
		Assert.Equal("CharacterGrade 2", Text(popup, "Info/TopLabel/Grade"));
		// The level-up effect closes the promotion popup when it ends.
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CharacterPromotion));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The game started on the shipped world without its starting party, for the rules below.</summary>
	static Inventory World()
	{
		// A reply with _result 0 and no _listData leaves the bag without characters.
		Play.Serve(("content/character/getCharacter.json", "{\"_result\":0}"));
		Play.StartGame();
		return Global.Instance.GetInventory();
	}

	[Theory]
	[InlineData(1, 1, 0, false, 100, 100)]
	[InlineData(1, 6, 0, false, 110, 110)]	// growHp 20 is 2 a level above the first
	[InlineData(2, 1, 0, false, 107, 107)]	// the grade's promotion row
	[InlineData(1, 1, 1, false, 115, 100)]	// the enchant row, not in the base
	[InlineData(1, 1, 0, true, 109, 100)]	// the equipped item's stat_hp function, not in the base
	public void CharacterHpAddsGradeLevelEnchantAndEquipment(int grade, int level, byte enchant, bool equipped, int hp, int hpBase)
	{
		World();
		// Built directly, not added to the inventory, so only its own fields and the tables feed
		// the stats.
		Character character = new Character { _idx = 61, _designId = 1202, _grade = grade, _level = level, _enchantLevel = enchant };
		if (equipped)
			character._itemSlot1 = new Item { _designId = 1204, _count = 1 };

		// getHp includes enchant and equipment, getHpBase leaves them out, which is why the last
		// two rows differ only in the first figure.
		Assert.Equal(hp, character.getHp());
		Assert.Equal(hpBase, character.getHpBase());
	}

	[Theory]
	[InlineData("upgrade", 50, 0, 0, CheckConsume.eResult.result_Completed)]	// levels 3 and 4 cost 20 + 30
	[InlineData("upgrade", 49, 0, 0, CheckConsume.eResult.result_require_Gold)]
	[InlineData("promotion", 0, 30, 0, CheckConsume.eResult.result_Completed)]	// cash and event cash are pooled
	[InlineData("promotion", 0, 29, 0, CheckConsume.eResult.result_require_Cash)]
	[InlineData("skill", 0, 0, 3, CheckConsume.eResult.result_Completed)]
	[InlineData("skill", 0, 0, 2, CheckConsume.eResult.result_require_Item)]
	[InlineData("honor", 0, 0, 5, CheckConsume.eResult.result_Completed)]	// red gems are a currency
	[InlineData("honor", 0, 0, 4, CheckConsume.eResult.result_require_Item)]
	public void CostChecksReportTheShortage(string kind, long gold, int cash, long have, CheckConsume.eResult expected)
	{
		Inventory inventory = World();
		GameData data = Global.Instance._GameData;
		data._gold = gold;
		data._cash = cash;
		// Event cash is fixed at 10, so the promotion rows total 30 + 10 = 40, meeting the 40
		// asked, and 29 + 10 = 39, one short.
		data._eventCash = 10;
		// Item 1201 and the essence1 currency are both set to have, so whichever a check counts
		// sees the same number.
		inventory.changeItemListData(new List<Item> { new Item { _idx = 71, _designId = 1201, _count = have } });
		data._currency.SetCurrency(Currency.eCurrency.essence1, have);

		GameObject go = new GameObject("Check");
		CheckConsume check;
		if (kind == "upgrade")
		{
			CheckConsumeCharacterUpgrade upgrade = go.AddComponent<CheckConsumeCharacterUpgrade>();
			// Upgrading 2 levels from level 3 costs levels 3 and 4, 50 gold in all; 49 gold is one
			// short.
			upgrade.init(new Character { _designId = 1201, _grade = 1, _level = 3 }, null, 2);
			check = upgrade;
		}
		else if (kind == "promotion")
		{
			CheckConsumeCharacterPromotion promotion = go.AddComponent<CheckConsumeCharacterPromotion>();
			// Item type 2 with count 40 is the cash cost that the pooled cash and event cash must
			// meet.
			promotion.init(new DesignCharacterPromotion { _item1 = 2, _itemCount1 = 40 }, null);
			check = promotion;
		}
		else if (kind == "skill")
		{
			CheckConsumeEnchantSkill skill = go.AddComponent<CheckConsumeEnchantSkill>();
			DesignSkill design = new DesignSkill();
			// One need of 3 of item 1201: a stock of 3 passes, 2 reports the missing item.
			design._needItemTypeList.Add(1201);
			design._needItemValueList.Add(3);
			skill.init(design, null);
			check = skill;
		}
		else
		{
			CheckConsumeHonorVestiturePromotion honor = go.AddComponent<CheckConsumeHonorVestiturePromotion>();
			DesignHonorVestiture design = new DesignHonorVestiture();
			// Six need slots with only the first set: 5 of type 201, so a holding of 5 passes and
			// 4 does not.
			design._needItemTypeList.AddRange(new[] { 201, 0, 0, 0, 0, 0 });
			design._needItemValueList.AddRange(new[] { 5, 0, 0, 0, 0, 0 });
			honor.init(design);
			check = honor;
		}

		Assert.Equal(expected, check.check());
	}

	[Fact]
	public void BagOrderPutsTheLeaderFirstThenGradeEnchantLevel()
	{
		Inventory inventory = World();
		// Four characters added after World() empties the bag, each differing in one sort key.
		inventory.AddCharacter(new Character { _idx = 81, _designId = 1201, _grade = 1, _level = 3 });
		inventory.AddCharacter(new Character { _idx = 82, _designId = 1201, _grade = 1, _level = 5 });
		inventory.AddCharacter(new Character { _idx = 83, _designId = 1201, _grade = 2, _level = 1 });
		inventory.AddCharacter(new Character { _idx = 84, _designId = 1201, _grade = 1, _level = 1, _enchantLevel = 1 });
		Global.Instance._GameData._myLeaderInfo._characterIdx = 81;

		// Leader 81 first despite its level 3; then grade 2 (83); then enchant 1 (84) ahead of
		// level 5 (82), since enchant outranks level.
		Assert.Equal(new long[] { 81, 83, 84, 82 }, inventory.getCharacterList().Select(c => c._idx));
	}

	[Theory]
	[InlineData("Filter/All", 3)]
	[InlineData("Filter/Battle", 1)]
	[InlineData("Filter/Search", 1)]
	[InlineData("Filter/Management", 1)]
	public void JobFiltersKeepTheirJobType(string filter, int shown)
	{
		// Three characters of designs 1201, 1203 and 1204; each job filter is expected to keep
		// exactly one of them.
		Play.Serve(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1201,\"_grade\":1,\"_level\":1},{\"_idx\":12,\"_characterId\":1203,\"_grade\":1,\"_level\":1},{\"_idx\":13,\"_characterId\":1204,\"_grade\":1,\"_level\":1}]}"));
		Play.StartGame();
		Host.Click("Control");
		Host.Click("Inventory");
		EngineLoop.RunSeconds(1f);

		Play.Click(filter);

		// Counts the view list after filtering, not the bag, which still holds all three.
		Assert.Equal(shown, PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo).getCharacterList().GetViewListCount());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void NewCharacterSortsFirstUntilTheInventoryCloses()
	{
		PopupCharacterInfo popup = OpenInventory();
		// Closed without animation so the bag can be opened again at once after the new character
		// is added.
		PopupManager.Instance.Close(popup.gameObject, Define.PopupAnimation.None);
		// A level 1 character flagged _isNew, the lowest level in the bag.
		Global.Instance.GetInventory().AddCharacter(new Character { _idx = 15, _designId = 1201, _grade = 1, _level = 1, _isNew = true });
		Host.Click("Inventory");
		EngineLoop.RunSeconds(1f);
		popup = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);

		// The new character is shown first despite its level, and its card carries the New mark.
		Assert.Equal("LV.1. Character 1", Text(popup, "Info/TopLabel/Name"));
		Assert.True(popup.transform.Find("PositionList/CharacterList/ScrollView/Col/0/0/On/New").gameObject.activeSelf);

		Play.Click("CharacterInfo/Close");
		// Closing the inventory clears the flag, so the next opening sorts it by the usual keys.
		Assert.False(Global.Instance.GetInventory().GetCharacterDataOnlyOwner(15)._isNew);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>Extend in a bag's list asks to pay its cash price; Ok sends the extension and keeps the server's new maximum and cash.</summary>
	[Theory]
	[InlineData("Inventory", "character/extendCharacterStorage", 0)]
	[InlineData("Monster", "monster/extendMonsterStorage", 1)]
	[InlineData("Item", "item/extendItemStorage", 2)]
	public void ExtendingABagKeepsTheNewMaximum(string menu, string request, int bag)
	{
		// Each case serves only its own extend request; the reply sets the maximum to 60 and cash
		// to 99.
		Play.Serve(("content/" + request + ".json", "{\"_result\":0,\"_extendStorageCount\":60,\"_cash\":99}"));
		Play.StartGame();
		Host.Click("Control");
		Host.Click(menu);
		EngineLoop.RunSeconds(1f);

		// Half a second lets the BuySell confirm open before Ok is pressed.
		Play.Click("ListCount/Extend", 0.5f);
		Play.Click("BuySell/Ok");

		GameData data = Global.Instance._GameData;
		// The bag index picks which maximum to check: 0 characters, 1 monsters, 2 items.
		Assert.Equal(60, new[] { data._characterStorageMax, data._monsterStorageMax, data._itemStorageMax }[bag]);
		Assert.Equal(99, data._cash);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>A skill card of the shown character opens its skill enchant; the reply takes the material and raises the skill.</summary>
	[Fact]
	public void SkillEnchantRaisesTheCharacterSkill()
	{
		// One character of design 1205, five of material item 1201, and a reply that leaves three
		// of them.
		OpenInventory(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1205,\"_grade\":1,\"_level\":1}]}"),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_designId\":1201,\"_count\":5}]}"),
			("content/character/enchantCharacterSkill.json", "{\"_result\":0,\"_skillId\":1201,\"_itemList\":[{\"_idx\":31,\"_designId\":1201,\"_count\":3}]}"));

		Play.Click("Skill/Grid/skillCard1");
		Play.Click("EnchantSkill/SkillEnchant");

		// The skill's enchant level rises to 1 on the client, while the material count of 3 comes
		// from the reply's item list.
		Assert.Equal(1, Global.Instance.GetInventory().GetCharacterDataOnlyOwner(11)._skill1EnchantLevel);
		Assert.Equal(3, Global.Instance.GetInventory().GetItemData(31)._count);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>The friends list's LeaderChange opens the bag to pick the showcase leader; LeaderSetting sends it and keeps the server's leader.</summary>
	[Fact]
	public void LeaderSettingShowcasesTheShownCharacter()
	{
		// The leader reply names idx 12, the character shown when the bag opens.
		Play.Serve(("content/character/getCharacter.json", TwoCharacters),
			("content/leader/setLeader.json", "{\"_result\":0,\"_leaderInfo\":{\"_userId\":1,\"_characterIdx\":12,\"_characterId\":1201}}"));
		Play.StartGame();
		Host.Click("Menus/Friends");
		EngineLoop.RunSeconds(1f);
		// LeaderChange opens the character bag in a mode that offers LeaderSetting.
		Play.Click("FriendsListRoot/LeaderChange");

		Play.Click("CharacterInfo/LeaderSetting");

		Assert.Equal(12, Global.Instance._GameData._myLeaderInfo._characterIdx);
		// Setting the leader closes the bag.
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.CharacterInfo));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>CancelBtn recalls the shown character from the town: the town's roster is sent without it and the server's roster kept.</summary>
	[Fact]
	public void RecallSendsTheTownRosterWithoutTheCharacter()
	{
		// The server's roster keeps only 11, placed in slot 1.
		Play.Serve(("content/character/getCharacter.json", TwoCharacters),
			("content/world/deployTown.json", "{\"_result\":0,\"_townId\":1,\"_charList\":[11],\"_data\":{\"_townId\":1,\"_charSlot1\":11}}"));
		Play.StartGame();
		TownState town = Global.Instance.GetInventory()._townState;
		// Slot 1 holds 12, the character shown when the bag opens, and slot 2 holds 11.
		town._charSlot1 = 12;
		town._charSlot2 = 11;
		Host.Click("Control");
		Host.Click("Inventory");
		EngineLoop.RunSeconds(1f);

		string log = Play.Printed(() => Play.Click("TopLabel/CancelBtn"));

		// The request carries the town's roster with 12 left out.
		Assert.Contains("/content/world/deployTown/ {\"_townId\":1,\"_charList\":[11]", log);
		// Slots are taken from the reply's _data: 11 moves to slot 1 and slot 2 is emptied.
		Assert.Equal(11, town._charSlot1);
		Assert.Equal(0, town._charSlot2);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>Tapping the location link of a working character goes where it works: the town scene or its dungeon's popup.</summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void LocationLinkGoesWhereTheCharacterWorks(bool inTown)
	{
		// World 2 has dungeon 21, whose first slot holds idx 12 only in the dungeon case.
		Play.Serve(("content/character/getCharacter.json", TwoCharacters),
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4,\"_dungeonIdx\":21}]}"),
			("content/world/getDungeon.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_dungeonId\":1301,\"_charSlot1\":" + (inTown ? 0 : 12) + "}]}"));
		Play.StartGame();
		if (inTown)
			Global.Instance.GetInventory()._townState._charSlot1 = 12;
		Host.Click("Control");
		Host.Click("Inventory");
		EngineLoop.RunSeconds(1f);

		// OnClick is sent straight to the Location link rather than through a tap path.
		PopupManager.Instance.GetPopup(PopupManager.PopupType.CharacterInfo).transform.Find("Info/TopLabel/Location").SendMessage("OnClick");
		// Three seconds leave time for the scene change to Town before it is checked.
		EngineLoop.RunSeconds(3f);

		if (inTown)
			Assert.Equal("Town", EngineLoop.ActiveScene);
		else
			Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupDungeon>(PopupManager.PopupType.Dungeon));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>A rank that asks for a monster opens the monster picker; the picked monster is spent on the promotion.</summary>
	[Fact]
	public void HonorVestiturePromotionSpendsTheMaterialMonster()
	{
		// One character, one monster of design 1201 as material, and a reply raising the rank to
		// 1.
		OpenInventory(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":12,\"_characterId\":1201,\"_grade\":1,\"_level\":5}]}"),
			("content/monster/getMonster.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_monsterId\":1201,\"_conditionId\":1}]}"),
			("content/character/honorVestiture.json", "{\"_result\":0,\"_afterLevel\":1}"));
		Play.Click("CharacterInfo/HonorVestiture");

		// The Default row's first rank asks for a monster, so NoSelect opens the monster picker.
		Play.Click("ScrollView/Grid/Default");
		Play.Click("NoSelect");
		string name = TableManager.String(TableManager.Instance.GetMonster(1201)._name);
		// The picker shows the monster's level and its name from the tables.
		Assert.Equal("LV.1 " + name, Play.Label("HonorVestitureStuffMonster/Info/TopLabel/Name"));
		Play.Click("HonorVestitureStuffMonster/OK");
		Play.Click("HonorVestiturePromotion/Promotion", 2f);

		// The spent monster leaves the bag and the rank on the Default world becomes 1.
		Assert.Null(Global.Instance.GetInventory().GetMonsterData(21));
		Assert.Equal(1, Global.Instance.GetInventory().GetCharacterDataOnlyOwner(12).GetHonorVestitureLevel(DesignOtherWorld.WorldID.Default));
		Assert.Empty(EngineLoop.Errors);
	}
}
