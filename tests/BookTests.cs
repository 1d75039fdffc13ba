using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main menu's books, the developer test panel and the popup test bench.</summary>
public class BookTests
{
	static Transform Find(string path)
	{
		return GameObject.Find("Root").transform.Find(path);
	}

	static void Click(string name)
	{
		Play.Click(name, 0.5f);
	}

	/// <summary>The names on the active cards of the character book, in list order.</summary>
	static string BookNames()
	{
		Transform col = Find("PopupRoot/Popup_BookCharacter_Parent/BookCharacter/CharacterList/ScrollView/Col");
		return string.Join(",", Enumerable.Range(0, col.childCount).SelectMany(r => Enumerable.Range(0, col.GetChild(r).childCount).Select(i => col.GetChild(r).GetChild(i)))
			.Where(c => c.gameObject.activeSelf).Select(c => c.Find("On/Name").GetComponent<UILabel>().text));
	}

	/// <summary>
	/// The character book from the main menu lists every album character, six to a row; the job
	/// filters narrow it, and a card opens its details.
	/// </summary>
	[Fact]
	public void CharacterBookFiltersByJobAndOpensDetails()
	{
		Play.Serve();
		Play.StartGame();
		Click("Menus/Menu");
		Click("Grid_Bottom/CharacterBook");
		Assert.Equal(9, BookNames().Split(',').Length);
		Click("Filter/Search");
		Assert.Equal("Scout[-],Character 1[-]", BookNames());
		Click("Filter/Management");
		Assert.Equal(2, BookNames().Split(',').Length);
		Click("Col/0/0");
		const string detail = "PopupRoot/Popup_BookCharacterDetail_Parent/BookCharacterDetail/";
		Assert.Equal("LV1. Character 1[-]", Find(detail + "Info/Name").GetComponent<UILabel>().text);
		Assert.Equal("Country 1", Find(detail + "Country/Name").GetComponent<UILabel>().text);
		Assert.Equal(7, Find(detail + "Info/PromotionGrid").childCount);
		Click("BookCharacterDetail/Back");
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupBookCharacterDetail>(PopupManager.PopupType.BookCharacterDetail));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The main menu's Help opens the help page in the web view over the menu; Option opens the options in its place.</summary>
	[Theory]
	[InlineData("Grid_Top/Help", PopupManager.PopupType.WebView, true)]
	[InlineData("Grid_Top/Option", PopupManager.PopupType.Option, false)]
	public void MainMenuOpensHelpOverItAndOptionsInstead(string button, PopupManager.PopupType opened, bool menuStays)
	{
		Play.Serve();
		Play.StartGame();
		Click("Menus/Menu");
		Click(button);
		Assert.NotNull(PopupManager.Instance.GetPopup(opened));
		Assert.Equal(menuStays, PopupManager.Instance.GetPopup(PopupManager.PopupType.Menu) != null);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The character inventory's BookCharacter opens the book's details of the shown character.</summary>
	[Fact]
	public void CharacterInfoOpensTheCharactersBookPage()
	{
		Play.Serve();
		Play.StartGame();
		Host.Click("Control");
		Host.Click("Inventory");
		EngineLoop.RunSeconds(1);
		string shown = Find("PopupRoot/Popup_CharacterInfo_Parent/CharacterInfo/Info/TopLabel/Name").GetComponent<UILabel>().text; // "LV.5. Name"
		Click("CharacterInfo/BookCharacter");
		Assert.Equal("LV1. " + shown.Substring(shown.IndexOf(". ") + 2) + "[-]", Find("PopupRoot/Popup_BookCharacterDetail_Parent/BookCharacterDetail/Info/Name").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The active cards under a book list's wrap content.</summary>
	static int Cards(string list)
	{
		Transform col = Find(list + "/ScrollView/Col");
		return Enumerable.Range(0, col.childCount).Sum(r => Enumerable.Range(0, col.GetChild(r).childCount).Count(i => col.GetChild(r).GetChild(i).gameObject.activeSelf));
	}

	/// <summary>The path of the first active card in a book list that shows the name.</summary>
	static string Card(string list, string name)
	{
		Transform col = Find(list + "/ScrollView/Col");
		Transform card = Enumerable.Range(0, col.childCount).SelectMany(r => Enumerable.Range(0, col.GetChild(r).childCount).Select(i => col.GetChild(r).GetChild(i)))
			.First(c => c.gameObject.activeSelf && c.Find("On/Name").GetComponent<UILabel>().text == name);
		return "Col/" + card.parent.name + "/" + card.name;
	}

	/// <summary>
	/// The monster book lists the album monsters of the selected fight type (another type shows
	/// none); a card opens the design's details and these lead to where it is found.
	/// </summary>
	[Fact]
	public void MonsterBookFiltersAndShowsDetailsAndDrops()
	{
		Play.Serve();
		Play.StartGame();
		Click("Menus/Menu");
		Click("Grid_Bottom/MonsterBook");
		const string list = "PopupRoot/Popup_BookMonster_Parent/BookMonster/PositionList/Prefab_BookMonsterList";
		Assert.Equal(TableManager.Instance.GetMonsterListFromAlbum().Count(m => m._fightType == 1), Cards(list));
		Click("Filter/5");
		Assert.Equal(0, Cards(list));
		Click("Filter/1");
		Click(Card(list, "Monster 1[-]"));
		const string detail = "PopupRoot/Popup_BookMonsterDetail_Parent/BookMonsterDetail/Info/";
		Assert.Equal("LV.1 Monster 1", Find(detail + "Name").GetComponent<UILabel>().text);
		Assert.Equal("HP", Find(detail + "Stat/StatName1").GetComponent<UILabel>().text);
		Click("BookMonsterDetail/DropInfoBtn");
		Assert.Equal("Found in every world\n", Find("PopupRoot/Popup_BookMonsterDrop_Parent/BookMonsterDrop/ScrollView/Label").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The item book opens on the equipment of the album with the first one described; a category tab shows its own items.</summary>
	[Fact]
	public void ItemBookShowsACategoryAndDescribesTheFirstItem()
	{
		Play.Serve();
		Play.StartGame();
		Click("Menus/Menu");
		Click("Grid_Bottom/ItemBook");
		const string popup = "PopupRoot/Popup_BookItem_Parent/BookItem/";
		Assert.Equal(TableManager.Instance.GetItemList().Count(i => i._type == 1), Cards(popup + "PositionList/Prefab_BookitemList"));
		Assert.StartsWith(Find(popup + "PositionList/Prefab_BookitemList/ScrollView/Col/0/0/On/NameLabel").GetComponent<UILabel>().text.Replace("[-]", "").TrimEnd('.'), Find(popup + "Info/TopLabel/Name").GetComponent<UILabel>().text);
		Click("Filter/Material");
		Assert.Equal(TableManager.Instance.GetItemList().Count(i => i._type == 5), Cards(popup + "PositionList/Prefab_BookitemList"));
		Assert.Equal("ItemGrade 1", Find(popup + "Info/TopLabel/Grade/Label").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The scenario book lists its tab's groups; a group lists its chapters, and a replayable one plays again.</summary>
	[Fact]
	public void ScenarioBookReplaysAChapter()
	{
		Play.Serve();
		Play.StartGame();
		Click("Menus/Menu");
		Click("Grid_Bottom/Scenario");
		Click("Grid/1/BG");
		Assert.Equal("scenario tabName", Find("PopupRoot/Popup_BookScenarioDetail_Parent/BookScenarioDetail/List/ScrollView/Grid/1/Label").GetComponent<UILabel>().text);
		Click("1/ViewBtn");
		Assert.Equal("Scenario 1", Play.Label("ScenarioObject/Left/Name"));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The dungeon book opens on the Fire tab (table attribute 1) with its first album dungeon
	/// described; FindInfo tells where it is explored.
	/// </summary>
	[Fact]
	public void DungeonBookShowsTheFireTabAndWhereToFindIt()
	{
		Play.Serve();
		Play.StartGame();
		Click("Menus/Menu");
		Click("Grid_Bottom/DungeonBook");
		const string popup = "PopupRoot/Popup_BookDungeon_Parent/BookDungeon/";
		Assert.Equal(TableManager.Instance.GetDungeonListFromAttribute(0, DesignDungeon.Type.Normal).Count(d => d._isAlbum && d._attribute == 1), Cards(popup + "PositionList/Prefab_BookDungeonList"));
		Assert.Equal(Find(popup + "PositionList/Prefab_BookDungeonList/ScrollView/Col/0/0/Name").GetComponent<UILabel>().text, Find(popup + "Info/TopLabel/Name").GetComponent<UILabel>().text);
		Click("BookDungeon/FindInfo");
		Assert.StartsWith("Found in", Find("PopupRoot/Popup_BookDungeonDrop_Parent/BookDungeonDrop/ScrollView/Label").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The dungeon book's Special tab lists the album's special dungeons and shows one's visitors instead of its stats.</summary>
	[Fact]
	public void DungeonBookSpecialTabShowsASpecialDungeonsVisitors()
	{
		Play.Serve();
		Play.StartGame();
		Click("Menus/Menu");
		Click("Grid_Bottom/DungeonBook");
		Click("Filter/Special");
		const string popup = "PopupRoot/Popup_BookDungeon_Parent/BookDungeon/";
		Assert.Equal("Moonlit Shrine", Find(popup + "Info/TopLabel/Name").GetComponent<UILabel>().text);
		Assert.Equal("Adventurer 1", Find(popup + "Info/VisitorInfo/Grid/1/Name/Label").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The dungeon book's LevelUpInfo lists every level of the shown dungeon with its stats grown by level and the
	/// items each level-up needs (a level with no extend row shows Nothing); RevolutionInfo opens the remodel tree in
	/// book mode (Back instead of Change).
	/// </summary>
	[Fact]
	public void DungeonBookShowsLevelUpAndRemodelInfo()
	{
		Play.Serve();
		Play.StartGame();
		Click("Menus/Menu");
		Click("Grid_Bottom/DungeonBook");
		const string cards = "PopupRoot/Popup_BookDungeon_Parent/BookDungeon/PositionList/Prefab_BookDungeonList/ScrollView/Col";
		System.Reflection.FieldInfo selected = typeof(PopupBookDungeon).GetField("_selectedDungeonId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		DesignDungeon shown = null;
		Func<DesignDungeon, bool> costs = d => Enumerable.Range(0, d.GetDesignDungeonGrade()._maxExtend + 1).Any(n => d.GetDesignDungeonExtend(n)?._needItemList.Count > 0);
		Transform col = Find(cards);
		foreach (Transform card in Enumerable.Range(0, col.childCount).SelectMany(r => Enumerable.Range(0, col.GetChild(r).childCount).Select(i => col.GetChild(r).GetChild(i))).ToArray())
		{
			if (shown != null && costs(shown)) break;
			card.gameObject.SendMessage("OnClick");
			shown = TableManager.Instance.GetDungeon((int)selected.GetValue(PopupManager.Instance.GetPopupScript<PopupBookDungeon>(PopupManager.PopupType.BookDungeon)));
		}
		Assert.True(costs(shown));
		Click("BookDungeon/LevelUpInfo");
		Transform grid = Find("PopupRoot/Popup_BookDungeonLevelUp_Parent/BookDungeonLevelUp/ScrollView/Grid");
		int max = shown.GetDesignDungeonGrade()._maxExtend;
		Assert.Equal(max + 1, grid.childCount);
		for (int n = 0; n <= max; n++)
		{
			Transform row = grid.GetChild(n);
			Assert.Equal("Lv. " + n + "/" + max, row.Find("DungeonStat/Level").GetComponent<UILabel>().text);
			Assert.Equal((shown._size + shown._growSize * n).ToString(), row.Find("DungeonStat/Size").GetComponent<UILabel>().text);
			DesignDungeonExtend extend = shown.GetDesignDungeonExtend(n);
			Assert.Equal(extend == null, row.Find("ConsumeCondition/Nothing").gameObject.activeSelf);
			if (extend != null)
				Assert.Equal(extend._needItemList.First().Value, (row.Find("ConsumeCondition/ItemSet/1/ItemCard").GetComponent<ItemCard>()._data as Item)._count);
		}
		Click("BookDungeonLevelUp/Close");
		Click("BookDungeon/RevolutionInfo");
		Transform remodel = Find("PopupRoot/Popup_DungeonRemodel_Parent/DungeonRemodel");
		Assert.True(remodel.Find("Back").gameObject.activeSelf);
		Assert.False(remodel.Find("Change").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The fortress book lists the album fortresses by element (no Special tab) and describes the first with its visitors.</summary>
	[Fact]
	public void FortressBookDescribesAFortressAndItsVisitors()
	{
		Play.Serve();
		Play.StartGame();
		Click("Menus/Menu");
		Click("Grid_Bottom/FortressBook");
		const string popup = "PopupRoot/Popup_BookFortress_Parent/BookFortress/";
		Assert.False(Find(popup + "PositionList/Prefab_BookDungeonList/TopButton/PositionSortSet/Prefab_BookDungeonSortSet/Filter/Special").gameObject.activeSelf);
		Assert.Equal(TableManager.Instance.GetDungeonListFromAttribute(0, DesignDungeon.Type.Fortress).Count(d => d._isAlbum), Cards(popup + "PositionList/Prefab_BookDungeonList"));
		Assert.Equal(Find(popup + "PositionList/Prefab_BookDungeonList/ScrollView/Col/0/0/Name").GetComponent<UILabel>().text, Find(popup + "Info/TopLabel/Name").GetComponent<UILabel>().text);
		Assert.Equal("6", Find(popup + "Info/VisitorInfo/Grid/1/Count/Label").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Opens the developer panel as the world menu does; the editor shows all its buttons.</summary>
	static string[] OpenPanel(bool isEditor)
	{
		PopupDevelopTest popup = PopupManager.Instance.Show<PopupDevelopTest>(PopupManager.PopupType.DevelopTest, Define.PopupAnimation.Open, true);
		popup.InitPopup();
		if (isEditor)
			foreach (Transform child in popup.transform) child.gameObject.SetActive(true);
		return Enumerable.Range(0, popup.transform.childCount).Select(i => popup.transform.GetChild(i)).Where(c => c.gameObject.activeSelf).Select(c => c.name).ToArray();
	}

	/// <summary>
	/// The developer panel offers its tools only in the editor: this player build hides the world menu's
	/// DevelopTest, an editor run shows it and it opens the panel with its tools. AddItem sends the typed
	/// item and count and adds the granted item, and Gold&amp;Cash takes the server's totals.
	/// </summary>
	[Fact]
	public void DeveloperPanelGrantsGoldAndItemsInTheEditor()
	{
		Play.Serve(("test/testGoldCash.json", "{\"_result\":0,\"_gold\":999999,\"_eventCash\":5000,\"_currency\":[1,2,3,4,5,6]}"),
			("test/testAddItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":88,\"_designId\":1,\"_count\":7}]}"));
		Play.StartGame();
		Assert.False(Find("GlobalMenu/DevelopTest").gameObject.activeSelf);
		Application.platform = RuntimePlatform.WindowsEditor;
		try
		{
			Play.StartGame();
			Click("GlobalMenu/DevelopTest");
			Click("DevelopTest/AddItem");
			Assert.True(Host.Type("InputSet/Input1", "1"));
			Assert.True(Host.Type("InputSet/Input2", "7"));
			Assert.True(Host.Type("InputSet/Input3", "0"));
			Assert.True(Host.Type("InputSet/Input4", "0"));
			Click("DevelopTestInput/OK");
			Assert.Equal(7, Global.Instance.GetInventory().GetItemData(88)._count);
			Click("GlobalMenu/DevelopTest");
			Click("DevelopTest/Gold&Cash");
			Assert.Equal(999999, Global.Instance._GameData._gold);
			Assert.Equal("999,999", Find("GlobalTop/Background/Money/Count").GetComponent<UILabel>().text);
			Assert.Empty(EngineLoop.Errors);
		}
		finally { Application.platform = RuntimePlatform.LinuxPlayer; }
	}

	/// <summary>
	/// The panel's force and reset tools: HonorChange sends the typed honor and takes the points the
	/// server sets, ResetCollection empties the collection progress, and ResetItem reloads the
	/// account through Title, dropping an item the server no longer has.
	/// </summary>
	[Fact]
	public void DeveloperPanelForcesHonorAndResetsCollectionsAndItems()
	{
		Play.Serve(("test/testHonorChange.json", "{\"_result\":0,\"_honorPoint\":100,\"_maxHonorPoint\":100}"));
		Play.StartGame();
		OpenPanel(true);
		Click("DevelopTest/HonorChange");
		Assert.True(Host.Type("DevelopTestInput/Input", "100"));
		Click("DevelopTestInput/OK");
		Assert.Equal(100, Global.Instance._GameData._honorPoint);

		Global.Instance._GameData.setCollection(new DesignCollection.DataCollection { _type = 1, _value = 1, _grade = 3 });
		OpenPanel(true);
		Click("DevelopTest/ResetCollection");
		Assert.Empty(Global.Instance._GameData._collections);

		Global.Instance.GetInventory().changeItemListData(new System.Collections.Generic.List<Item> { new Item { _idx = 88, _designId = 1, _count = 7 } });
		OpenPanel(true);
		Click("DevelopTest/ResetItem");
		EngineLoop.RunSeconds(20);
		Assert.IsType<WorldScene>(SceneDirector.GetCurScene());
		Assert.Null(Global.Instance.GetInventory().GetItemData(88));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>UnionTest sends the typed union and progress value; the server's union record replaces the local one.</summary>
	[Fact]
	public void DeveloperPanelSetsAUnionsProgress()
	{
		Play.Serve(("test/testUnion.json", "{\"_result\":0,\"_listData\":[{\"_unionId\":1,\"_curValue\":5}]}"));
		Play.StartGame();
		OpenPanel(true);
		Click("DevelopTest/UnionTest");
		Assert.True(Host.Type("InputSet/Input1", "1"));
		Assert.True(Host.Type("InputSet/Input2", "5"));
		string log = Play.Printed(() => Click("DevelopTestInput/OK"));
		Assert.Contains("\"_targetId\":1,\"_curValue\":5,\"_isReset\":false", log);
		Assert.Equal(5, UnionManager.Instance.GetUnion(1)._curValue);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// MissionComplete (and its no-reward twin) sends the typed mission group; the reply completes every mission of
	/// the group locally (progress at its goal), claimable only when a reward was asked for.
	/// </summary>
	[Theory]
	[InlineData("MissionComplete", true)]
	[InlineData("MissionCompleteNoReward", false)]
	public void DeveloperPanelCompletesAMissionGroup(string button, bool reward)
	{
		Play.Serve(("test/missionReset.json", "{\"_result\":0,\"_isTestComplete\":true,\"_missionID\":1}"));
		Play.StartGame();
		OpenPanel(true);
		Click("DevelopTest/" + button);
		Assert.True(Host.Type("DevelopTestInput/Input", "1"));
		Click("DevelopTestInput/OK");
		foreach (DesignMission design in TableManager.Instance.GetMissionGroup(1).GetAllMissionList().Values)
		{
			Mission mission = Global.Instance.GetInventory().GetMission(design._id);
			Assert.Equal(design._missionValue, mission._curValue);
			Assert.Equal(reward, mission._isReward);
		}
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The popup test bench loads the tables, says so, and then shows the popups it names: the PvP
	/// rank change (closing itself when its animation ends), the server notice ticker, and the
	/// receive-all summary of items 2 to 186 (2, 3 and 9 are counted, not carded; equipment first).
	/// </summary>
	[Fact]
	public void TestSceneShowsThePopupsItNames()
	{
		Play.Serve();
		EngineLoop.Reset();
		Host.RegisterScenes();
		EngineLoop.LoadScene("Test");
		EngineLoop.RunSeconds(10);
		Assert.Contains("Msg: Complete TestScene!!", Host.Show());
		Click("MsgBox_One/Yes");
		Assert.True(Host.Click("RankUp"));
		Assert.Equal("rankingMode rankName", Find("PopupRoot/Popup_RankUp_Parent/RankUp/text_line_mid/Label3").GetComponent<UILabel>().text);
		EngineLoop.RunSeconds(5);
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupRankUp>(PopupManager.PopupType.RankUp));
		Click("NoticeMsg");
		Assert.True(NoticeMsg.Instance.gameObject.activeSelf);
		Click("MailGetAll");
		Transform mail = Find("PopupRoot/Popup_MailGetAll_Parent/MailGetAll");
		Assert.Equal("1", mail.Find("Money/Count").GetComponent<UILabel>().text);
		int[] ids = mail.GetComponentsInChildren<ItemCard>().Select(c => ((Item)c._data)._designId).ToArray();
		Assert.Equal(182, ids.Length);
		Assert.Equal(new[] { 51, 52, 4, 5 }, ids.Take(4));
		Assert.Empty(EngineLoop.Errors);
	}
}
