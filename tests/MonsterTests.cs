/*
 * Each test serves JSON replies by request path, starts the game, drives the UI by clicks and
 * timed engine steps, then checks the inventory, GameData and the popup labels. OpenMonsters is
 * the common entry, serving two monsters of design 1201 by default. Tests that serve their own
 * getMonster.json expect that list, not the default two. Server-side changes (lock, sell, enchant,
 * deploy) are checked through the inventory after the reply, or through the request body captured
 * by Play.Printed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Monsters: the monster popup from the world menu, its lock and its sell mode.
/// </summary>
public class MonsterTests
{
	/// <summary>
	/// Monster 22 carries enchant 2, which is why the info panel opens showing "+2". The sell tests
	/// price exactly these two.
	/// </summary>
	const string TwoMonsters = "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_monsterId\":1201,\"_conditionId\":1},{\"_idx\":22,\"_monsterId\":1201,\"_conditionId\":1,\"_enchantLevel\":2}]}";

	/// <summary>Starts the game on the test's data and opens Control → Monster.</summary>
	static PopupMonster OpenMonsters(params (string, string)[] files)
	{
		// Prepend puts the default list first and the test's files after it.
		Play.Serve(files.Prepend(("content/monster/getMonster.json", TwoMonsters)).ToArray());
		Play.StartGame();
		Host.Click("Control");
		Host.Click("Monster");
		// One second lets the Control → Monster popup finish opening before its script is looked
		// up.
		EngineLoop.RunSeconds(1f);
		return PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
	}

	/// <summary>
	/// transform.Find returns null for a missing path, so a wrong path fails here with a null
	/// reference rather than a label mismatch.
	/// </summary>
	static string Text(Component root, string path) => root.transform.Find(path).GetComponent<UILabel>().text;

	[Fact]
	public void MonsterPopupListsAndLocksTheShownMonster()
	{
		// The lock reply names idx 22, the monster the popup shows first, so the click and the
		// reply refer to the same monster.
		PopupMonster popup = OpenMonsters(("content/monster/lockMonster.json", "{\"_result\":0,\"_Idx\":22,\"_isLock\":true}"));
		Assert.Equal("2 / 100", Text(popup, "PositionList/prefab_List/TopButton/ListCount/Label"));
		Assert.Equal("+2", Text(popup, "Prefab_Info/TopLabel/Enchant2Label"));

		Play.Click("TopLabel/Lock");

		// The lock state is read from the inventory, so this proves the reply was applied and not
		// only that the button toggled.
		Assert.True(Global.Instance.GetInventory().GetMonsterDataOnlyOwner(22)._isLock);
		Assert.True(popup.transform.Find("Prefab_Info/TopLabel/Lock/On").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void SellModeSumsThePriceAndRemovesTheSoldMonsters()
	{
		PopupMonster popup = OpenMonsters(("content/monster/sellMonster.json", "{\"_result\":0,\"_listData\":[21,22]}"));

		Play.Click("Monster/Sell");
		// Host.Click returns whether something was clicked, which confirms the first card is
		// selectable in sell mode.
		Assert.True(Host.Click("prefab_List/ScrollView/Col/0/0"));
		Play.Click("prefab_List/ScrollView/Col/0/1");
		Assert.Equal("2/60", Text(popup, "Prefab_SellList/TopLabel/ListCount/Label"));
		// 80 is the summed price of both selected monsters.
		Assert.Equal("80", Text(popup, "Prefab_SellList/TopLabel/Price/Label"));

		Play.Click("SellNow");
		PopupBuySell confirm = PopupManager.Instance.GetPopupScript<PopupBuySell>(PopupManager.PopupType.BuySell);
		Assert.Equal("80", Text(confirm, "Price/Label2"));
		// The two seconds cover the sellMonster reply, whose list names both indices; afterwards
		// the bag is empty.
		Play.Click("Ok", 2f);

		Assert.Equal(0, Global.Instance.GetInventory().GetMonsterCount());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void EnchantFeedsTheSameKindAndRaisesTheLevel()
	{
		PopupMonster popup = OpenMonsters(("content/monster/getMonster.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_monsterId\":1201,\"_conditionId\":1},{\"_idx\":22,\"_monsterId\":1202,\"_conditionId\":1},{\"_idx\":24,\"_monsterId\":1202,\"_conditionId\":1}]}"),
			("content/monster/enchantMonsterAll.json", "{\"_result\":0,\"_gold\":9950}"));
		// Card order depends on the bag sort, so the card holding idx 22 is searched for among the
		// three rather than assumed.
		int card = Enumerable.Range(0, 3).First(i => popup.transform.Find("PositionList/prefab_List/ScrollView/Col/0/" + i).GetComponent<MonsterCard>()._data._idx == 22);
		Play.Click("Monster/PositionList/prefab_List/ScrollView/Col/0/" + card);

		Play.Click("Monster/Enchant");
		PopupEnchant enchant = PopupManager.Instance.GetPopupScript<PopupEnchant>(PopupManager.PopupType.Enchant);
		// Only the other monster of the same kind can be fed.
		Assert.Equal(1, enchant.transform.Find("PositionList").GetComponentInChildren<MonsterList>().GetViewListCount());
		Play.Click("Enchant/PositionList/Prefab_ObjectList/ScrollView/Col/0/0");
		// The reply's gold of 9950 replaces GameData's gold. Monster 24 is consumed, 22 reaches
		// enchant 1, and the enchant popup closes.
		Play.Click("Enchant/Enchant", 5f);

		Assert.Equal(1, Global.Instance.GetInventory().GetMonsterDataOnlyOwner(22)._enchantLevel);
		Assert.Null(Global.Instance.GetInventory().GetMonsterDataOnlyOwner(24));
		Assert.Equal(9950, Global.Instance._GameData._gold);
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Enchant));
		Assert.Equal("+1", Text(popup, "Prefab_Info/TopLabel/Enchant2Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void SkillEnchantSpendsTheMaterialAndRaisesTheSkill()
	{
		// The skill-enchant reply lists item 31 with count 3, and the inventory takes that count
		// in place of the 5 it had.
		OpenMonsters(("content/monster/getMonster.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_monsterId\":1204,\"_conditionId\":1}]}"),
			("content/item/getItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":31,\"_designId\":1201,\"_count\":5}]}"),
			("content/monster/enchantMonsterSkill.json", "{\"_result\":0,\"_skillId\":1201,\"_itemList\":[{\"_idx\":31,\"_designId\":1201,\"_count\":3}]}"));

		Play.Click("Monster/SkillEnchant");
		Play.Click("EnchantSkill/SkillEnchant");

		Assert.Equal(1, Global.Instance.GetInventory().GetMonsterDataOnlyOwner(21)._skill1EnchantLevel);
		// The design skill at level 2 follows from the skill's enchant level of 1.
		Assert.Equal(2, Global.Instance.GetInventory().GetMonsterDataOnlyOwner(21).getDesignSkill(1)._level);
		Assert.Equal(3, Global.Instance.GetInventory().GetItemData(31)._count);
		Assert.Empty(EngineLoop.Errors);
	}

	[Theory]
	[InlineData(0, 300, 300)]
	[InlineData(2, 340, 300)]	// the enchant row adds to the total, not to the base
	public void MonsterHpAddsTheEnchantRow(byte enchant, int hp, int hpBase)
	{
		Play.Serve();
		Play.StartGame();
		// The monster is built in code, not served, so only design 1202 and the enchant level
		// decide the values.
		Monster monster = new Monster { _idx = 91, _designId = 1202, _conditionId = 1, _enchantLevel = enchant };

		Assert.Equal(hp, monster.getHp());
		Assert.Equal(hpBase, monster.getHpBase());
	}

	[Theory]
	[InlineData("Filter/All", 3)]
	[InlineData("Filter/Fire", 2)]
	[InlineData("Filter/Water", 1)]
	[InlineData("Filter/Moon", 0)]
	public void AttributeFiltersKeepTheirAttribute(string filter, int shown)
	{
		// With designs 1201, 1202 and 1203, the expected counts mean two of them are Fire, one is
		// Water and none is Moon.
		PopupMonster popup = OpenMonsters(("content/monster/getMonster.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_monsterId\":1201,\"_conditionId\":1},{\"_idx\":22,\"_monsterId\":1202,\"_conditionId\":1},{\"_idx\":23,\"_monsterId\":1203,\"_conditionId\":1}]}"));

		Play.Click(filter);

		Assert.Equal(shown, popup.getMonsterList().GetViewListCount());
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>Monsters caught while away are shown on entering the world; Sell asks for their summed price and sells them.</summary>
	[Fact]
	public void CaughtMonstersAreShownThenSold()
	{
		OpenMonsters(("content/monster/sellMonster.json", "{\"_result\":0,\"_listData\":[21,22]}"));
		GameData data = Global.Instance._GameData;
		// The caught lists are filled by hand so that entering the World scene finds monsters to
		// announce.
		data._getMonsterIdxs.AddRange(new long[] { 21, 22 });
		data._getMonsterIDList.AddRange(new[] { 1201, 1201 });
		SceneDirector.ChangeScene("World");
		// Three seconds let the scene change and the MonsterGet popup appear.
		EngineLoop.RunSeconds(3f);

		Play.Click("MonsterGet/Sell", 0.5f);
		// The confirm price matches sell mode because the caught monsters are the same two, idx 21
		// and 22.
		Assert.Equal("80", Text(PopupManager.Instance.GetPopupScript<PopupBuySell>(PopupManager.PopupType.BuySell), "Price/Label2"));
		Play.Click("BuySell/Ok");

		// Selling empties the caught list as well as the bag, and the MonsterGet popup closes.
		Assert.Empty(data._getMonsterIDList);
		Assert.Equal(0, Global.Instance.GetInventory().GetMonsterCount());
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.MonsterGet));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>Clear takes the shown monster out of its dungeon: the dungeon's other units are sent back and the server's dungeon kept.</summary>
	[Fact]
	public void ClearSendsTheDungeonWithoutTheMonster()
	{
		// The deploy reply keeps only 21 in slot 2, which is the dungeon the client should send.
		Play.Serve(("content/monster/getMonster.json", TwoMonsters), ("content/world/deployDungeon.json", "{\"_result\":0,\"_data\":{\"_idx\":1,\"_dungeonId\":1,\"_monSlot2\":21}}"));
		Play.StartGame();
		// The dungeon is added locally with 22 in slot 1, and world 1 points at it, so the shown
		// monster is deployed there.
		Global.Instance.GetInventory().AddDungeon(new Dungeon { _idx = 1, _dungeonId = 1, _monSlot1 = 22, _monSlot2 = 21 });
		Global.Instance.GetInventory().GetWorld(1)._dungeonIdx = 1;
		Host.Click("Control");
		Host.Click("Monster");
		EngineLoop.RunSeconds(1f);

		// Play.Printed captures the log written during the click, including the request body
		// checked below.
		string log = Play.Printed(() => Play.Click("TopLabel/Clear"));

		// Slot 1 is zeroed and slot 2 keeps 21. After the reply, 22 belongs to no dungeon while 21
		// stays in dungeon 1.
		Assert.Contains("\"_monSlot1\":0,\"_monSlot2\":21,", log);
		Assert.Null(Global.Instance.GetInventory().getMonsterDungeon(22));
		Assert.Equal(1, Global.Instance.GetInventory().getMonsterDungeon(21)._idx);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>Clear takes the shown monster off the supplier it defends: the essence's other defenders are sent back.</summary>
	[Fact]
	public void ClearSendsTheEssenceWithoutTheMonster()
	{
		Play.Serve(("content/monster/getMonster.json", TwoMonsters));
		Play.StartGame();
		Essence essence = new Essence { _idx = 31, _essenceId = 1 };
		// Monster 22 defends slot 0 and 21 defends slot 1 of the essence, which world 1's
		// _findEssenceIdx points at.
		essence._owner._defencer[0] = new EssenceDefencer { _isMon = true, _defSlot = 22 };
		essence._owner._defencer[1] = new EssenceDefencer { _isMon = true, _defSlot = 21 };
		Global.Instance.GetInventory().SetEssence(essence);
		Global.Instance.GetInventory().GetWorld(1)._findEssenceIdx = 31;
		Host.Click("Control");
		Host.Click("Monster");
		EngineLoop.RunSeconds(1f);

		string log = Play.Printed(() => Play.Click("TopLabel/Clear"));

		Assert.Contains("/content/essence/deployEssence/", log);
		// The five-slot arrays show slot 0 cleared and only slot 1 kept, with 21 still flagged as
		// a monster.
		Assert.Contains("\"_isMon\":[false,true,false,false,false],\"_defSlot\":[0,21,0,0,0]", log);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>BookInfo opens the book entry of the shown monster's design.</summary>
	[Fact]
	public void BookInfoOpensTheMonstersBookEntry()
	{
		OpenMonsters();
		Play.Click("Monster/BookInfo");

		// The expected name comes from the design table's string, prefixed with level 1.
		string name = TableManager.String(TableManager.Instance.GetMonster(1201)._name);
		Assert.Equal("LV.1 " + name, Play.Label("BookMonsterDetail/Info/Name"));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>The monster bag orders by grade, then enchant, both highest first.</summary>
	[Fact]
	public void BagOrderPutsTheHigherEnchantFirst()
	{
		Play.Serve(("content/monster/getMonster.json", "{\"_result\":0,\"_listData\":[{\"_idx\":41,\"_monsterId\":1201,\"_conditionId\":1},{\"_idx\":42,\"_monsterId\":1201,\"_conditionId\":1,\"_enchantLevel\":2},{\"_idx\":43,\"_monsterId\":1201,\"_conditionId\":1,\"_enchantLevel\":1}]}"));
		Play.StartGame();

		// All three share design 1201, so only enchant level (2, 1, 0) decides the order here.
		Assert.Equal(new long[] { 42, 43, 41 }, Global.Instance.GetInventory().getMonsterList().Select(m => m._idx));
	}
	/// <summary>The turn reply asks for the week's popular monsters when the stored week is not this one, and keeps the list.</summary>
	[Fact]
	public void TurnOfANewWeekLoadsThePopularMonsters()
	{
		// Only the popular-monster reply is served; the game's start reaches it through the turn
		// reply, and the stored week is set to 7.
		Play.Serve(("content/monster/getPopularMonster.json", "{\"_result\":0,\"_woy\":7,\"_listData\":[1201]}"));
		Play.StartGame();

		Assert.True(Global.Instance.GetInventory().isPopularMonster(1201));
		Assert.False(Global.Instance.GetInventory().isPopularMonster(1202));
		Assert.Equal(7, Global.Instance.GetInventory()._woy);
		Assert.Empty(EngineLoop.Errors);
	}
}
