using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Quick-send of idle explorers by dragging them onto regions.</summary>
public class FastSearchTests
{
	static void Finger(float x, float y)
	{
		Input.Touches.Clear();
		Input.Touches.Add(new Touch { position = new Vector2(x, y) });
		EngineLoop.Step(2);
	}

	/// <summary>
	/// In PopupFastSearch a card pressed and swiped up becomes the dragged figure; over region 2 (FastPoint at x 300)
	/// the tooltip shows its turns, and lifting the finger there sends exploreWorld. Over the town (x 0) the region is
	/// only marked red and the drop sends nothing.
	/// </summary>
	[Theory]
	[InlineData(300, "A reward every 20 turns", 11, 9900)]
	[InlineData(0, null, 0, 10000)]
	public void DragAnExplorerOntoARegion(float x, string turns, long charIdx, long gold)
	{
		Play.Serve(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1301,\"_grade\":1,\"_level\":1}]}"),
			("content/world/getWorld.json", "{\"_result\":0,\"_listData\":[{\"_idx\":1,\"_worldId\":1,\"_state\":4},{\"_idx\":2,\"_worldId\":2,\"_state\":4}]}"),
			("content/world/exploreWorld.json", "{\"_result\":0,\"_worldId\":2,\"_charIdx\":11,\"_charId\":1301,\"_gold\":9900,\"_cash\":100,"
				+ "\"_data\":{\"_idx\":2,\"_worldId\":2,\"_state\":3,\"_charIdx\":11,\"_charId\":1301,\"_totalTurn\":1}}"));
		Play.StartGame();
		Global.Instance._GameData._gold = 10000;
		Play.Click("Background/FastSearch");
		GameObject card = PopupManager.Instance.GetPopup(PopupManager.PopupType.FastSearch).transform.Find("Info/ScrollView/Grid/Slot1/Card_11").gameObject;
		card.SendMessage("OnPress", true);
		Finger(100, 100);
		Finger(100, 200);
		Assert.NotNull(CompFastSearch._characterCardObj);
		Finger(x, 0);
		Assert.Equal(turns, turns == null ? null : Label("ToolTip/Normal/SearchTurn"));
		Input.Touches.Clear();
		card.SendMessage("OnPress", false);
		EngineLoop.RunSeconds(2);
		Assert.Null(CompFastSearch._characterCardObj);
		Assert.Equal(charIdx, Global.Instance.GetInventory().GetWorld(2)._charIdx);
		Assert.Equal(gold, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Each explorer's card in PopupFastSearch shows its explore stat: character 1301 at level 1 has mobility, search and luck 2 (base 1, growth 1), average 2.</summary>
	[Fact]
	public void ExplorerCardShowsItsExploreStat()
	{
		Play.Serve(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[{\"_idx\":11,\"_characterId\":1301,\"_grade\":1,\"_level\":1}]}"));
		Play.StartGame();
		Play.Click("Background/FastSearch");
		Transform stat = PopupManager.Instance.GetPopup(PopupManager.PopupType.FastSearch).transform.Find("Info/ScrollView/Grid/Slot1/Card_11/On/ExploreStat");
		Assert.True(stat.gameObject.activeSelf);
		Assert.Equal("2", stat.GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>The first fourteen idle explorers get their cards at once, the rest one per frame: a fifteenth gets one too.</summary>
	[Fact]
	public void EveryIdleExplorerGetsACard()
	{
		string chars = string.Join(",", Enumerable.Range(11, 15).Select(i => "{\"_idx\":" + i + ",\"_characterId\":1301,\"_grade\":1,\"_level\":1}"));
		Play.Serve(("content/character/getCharacter.json", "{\"_result\":0,\"_listData\":[" + chars + "]}"));
		Play.StartGame();
		Play.Click("Background/FastSearch", 2);
		Transform grid = PopupManager.Instance.GetPopup(PopupManager.PopupType.FastSearch).transform.Find("Info/ScrollView/Grid");
		Assert.Equal(15, grid.GetComponentsInChildren<CharacterCard>(true).Length);
		Assert.Empty(EngineLoop.Errors);
	}
}
