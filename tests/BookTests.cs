using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main menu's books (issue 21), the developer test panel and the popup test bench.</summary>
public class BookTests
{
	static Transform Find(string path)
	{
		return GameObject.Find("Root").transform.Find(path);
	}

	static void Click(string name)
	{
		Assert.True(Host.Click(name), name);
		EngineLoop.RunSeconds(0.5f);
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
	/// The developer panel offers its tools only in the editor: in this player build it opens with
	/// Close alone. With the editor's buttons shown, AddItem sends the typed item and count and adds
	/// the granted item, and Gold&amp;Cash takes the server's totals.
	/// </summary>
	[Fact]
	public void DeveloperPanelGrantsGoldAndItemsInTheEditor()
	{
		Play.Serve(("test/testGoldCash.json", "{\"_result\":0,\"_gold\":999999,\"_eventCash\":5000,\"_currency\":[1,2,3,4,5,6]}"),
			("test/testAddItem.json", "{\"_result\":0,\"_listData\":[{\"_idx\":88,\"_designId\":1,\"_count\":7}]}"));
		Play.StartGame();
		Assert.False(Find("GlobalMenu/DevelopTest").gameObject.activeSelf);
		PopupDevelopTest popup = PopupManager.Instance.Show<PopupDevelopTest>(PopupManager.PopupType.DevelopTest, Define.PopupAnimation.Open, true);
		popup.InitPopup();
		Assert.Equal(new[] { "Close" }, Enumerable.Range(0, popup.transform.childCount).Select(i => popup.transform.GetChild(i)).Where(c => c.gameObject.activeSelf).Select(c => c.name));

		foreach (Transform child in popup.transform) child.gameObject.SetActive(true);

		Click("DevelopTest/AddItem");
		Assert.True(Host.Type("InputSet/Input1", "1"));
		Assert.True(Host.Type("InputSet/Input2", "7"));
		Assert.True(Host.Type("InputSet/Input3", "0"));
		Assert.True(Host.Type("InputSet/Input4", "0"));
		Click("DevelopTestInput/OK");
		Assert.Equal(7, Global.Instance.GetInventory().GetItemData(88)._count);
		OpenPanel(true);
		Click("DevelopTest/Gold&Cash");
		Assert.Equal(999999, Global.Instance._GameData._gold);
		Assert.Equal("999,999", Find("GlobalTop/Background/Money/Count").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The popup test bench loads the tables, says so, and then shows the popups it names: the PvP
	/// rank change (closing itself when its animation ends) and the server notice ticker.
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
		Assert.Empty(EngineLoop.Errors);
	}
}
