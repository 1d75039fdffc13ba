/*
 * Tests what happens after honor rises from 0 to 100 points while the player is away. Each test
 * serves a tutorial reply, starts the game, sets that rise on the game data and switches to the
 * World scene. It then steps frames until a popup shows. The first test checks the RankUp popup's
 * rank and friend-limit labels. The second test answers a two-step message box and checks that a
 * review option is stored.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Honor rank: a rise in honor earned while away shows the old and new rank and the limits it raised on entering the world.
/// </summary>
public class HonorTests
{
	[Fact]
	public void HonorRiseShowsBothRanksAndTheRaisedLimit()
	{
		Play.Serve(("content/account/getTutorial.json", "{\"_result\":0,\"_tutorialData\":[1]}"));
		Play.StartGame();
		GameData data = Global.Instance._GameData;
		data._isHonorChange = true;
		data._prevHonorPoint = 0;
		data._honorPoint = 100;

		SceneDirector.ChangeScene("World");
		// The 200-frame cap makes a popup that never appears fail at the asserts below instead of
		// looping forever.
		for (int i = 0; i < 200 && PopupManager.Instance.GetPopup(PopupManager.PopupType.RankUp) == null; i++)
			EngineLoop.Step();

		// The asserts expect design honor 1 for 0 points and honor 2 for 100 points, so each label
		// is built from the same table rows.
		DesignHonor from = TableManager.Instance.GetDesignHonor(1), to = TableManager.Instance.GetDesignHonor(2);
		Assert.Equal(TableManager.String(from._name) + " " + TableManager.String(from._subName), Play.Label("RankUp/text_line_mid/Label2"));
		Assert.Equal(TableManager.String(to._name) + " " + TableManager.String(to._subName), Play.Label("RankUp/text_line_mid/Label3"));
		Assert.Equal(string.Format(TableManager.String(62313), to._maxFriend - from._maxFriend), Play.Label("RankUp/text_line_mid/MaxFriends"));
		Assert.Null(Play.Label("RankUp/text_line_mid/MaxSearch"));
		// Showing the popup must clear the change flag, or the rise would show again on the next
		// entry to World.
		Assert.False(data._isHonorChange);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void FirstRiseIntoTheReviewRankAsksForAStoreReview()
	{
		Play.Serve(("content/account/getTutorial.json", "{\"_result\":0,\"_tutorialData\":[1]}"));
		Play.StartGame();
		GameData data = Global.Instance._GameData;
		data._isHonorChange = data._isFirstHonorUp = true;
		data._prevHonorPoint = 0;
		data._honorPoint = 100;

		SceneDirector.ChangeScene("World");
		// This loop waits up to 600 frames for the first review question (string 53748).
		for (int i = 0; i < 600 && Play.Label("MsgBox_Two/Msg") != TableManager.String(53748); i++)
			EngineLoop.Step();
		Play.Click("MsgBox_Two/Yes");
		Assert.Equal(TableManager.String(53749), Play.Label("MsgBox_Two/Msg"));
		Play.Click("MsgBox_Two/Yes");
		Assert.Equal(TableManager.String(53750), Play.Label("MsgBox_One/Msg"));
		Assert.NotEmpty(Option.GetOption(Option.OptionType.MarketReview, string.Empty));
		Assert.Empty(EngineLoop.Errors);
	}
}
