using UnityEngine;
using Xunit;

/// <summary>
/// The guided tutorials: the first world tutorial of a new account, ended by Next or by a
/// confirmed Skip, is reported and its reward shown.
/// </summary>
public class TutorialTests
{
	[Theory]
	[InlineData("Next")]
	[InlineData("Skip", "Yes")]
	public void FirstWorldTutorialEndsAndGivesItsReward(params string[] buttons)
	{
		Play.Serve(("content/account/tutorial.json", "{\"_result\":0,\"_tutorialGroup\":1}"));
		Play.StartGame();
		Transform tutorial = SceneDirector.GetCurScene()._root.transform.Find("Tutorial/TutorialObject");
		Assert.Equal(TableManager.String(TableManager.Instance.getTutorialGroupList(1)[0]._languageID), tutorial.Find("Left/Message").GetComponent<UILabel>().text);

		foreach (string button in buttons)
		{
			Play.Click(button);
		}

		Assert.False(Tutorial.IsTutorial());
		Assert.True(Tutorial.IsTutorialComplete(DesignTutorial.Group.FirstWorld));
		GameObject reward = PopupManager.Instance.GetPopup(PopupManager.PopupType.TutorialRewardGet);
		Assert.Equal(TableManager.String(TableManager.Instance.GetDesignItem(1)._name) + "[-]", reward.transform.Find("ItemPosition/Prefab_ItemCard/On/NameLabel").GetComponent<UILabel>().text);
		Play.Click("TutorialRewardGet/Close");
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.TutorialRewardGet));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>The opening intro plays, then the intro tutorial (reported), then the second intro, and ends in the world.</summary>
	[Fact]
	public void IntroPlaysItsTutorialAndEndsInTheWorld()
	{
		Play.Serve(("content/account/tutorial.json", "{\"_result\":0,\"_tutorialGroup\":21}"));
		Play.StartGame();

		SceneDirector.ChangeScene("Intro");
		EngineLoop.RunSeconds(5);
		Assert.True(Tutorial.IsTutorialComplete(DesignTutorial.Group.Intro));
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>A story scenario shows its dialogue, is reported when it starts, and on a confirmed Skip (asked in words that fit a story, not only a tutorial) ends with its reward.</summary>
	[Fact]
	public void ScenarioPlaysAndEndsWithItsReward()
	{
		Play.Serve(("content/scenario/scenario.json", "{\"_result\":0,\"_scenarioID\":1}"));
		Play.StartGame();
		Tutorial.RemoveTutorial();

		Assert.True(Scenario.CheckScenario(1));
		EngineLoop.RunSeconds(1);
		Assert.True(Scenario.IsScenarioComplete(1));
		Transform dialogue = SceneDirector.GetCurScene()._root.GetComponentInChildren<Scenario>().transform.Find("ScenarioObject/Left");
		Assert.Equal(TableManager.String(300088), dialogue.Find("Message").GetComponent<UILabel>().text);

		Assert.True(Host.Click("ScenarioObject/Skip"));
		Assert.Equal("Skip this?", Play.Label("MsgBox_Two/Msg"));
		Play.Click("MsgBox_Two/Yes");
		Assert.False(Scenario.IsScenario());
		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.TutorialRewardGet));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>A tap on the dialogue moves the story on: past its last step (scenario 1 has one) it ends with its reward.</summary>
	[Fact]
	public void TapOnTheDialogueEndsTheLastStep()
	{
		Play.Serve(("content/scenario/scenario.json", "{\"_result\":0,\"_scenarioID\":1}"));
		Play.StartGame();
		Tutorial.RemoveTutorial();
		Scenario.CheckScenario(1);
		EngineLoop.RunSeconds(1);

		Assert.True(Host.Tap("ScenarioObject"));
		EngineLoop.RunSeconds(1);
		Assert.False(Scenario.IsScenario());
		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.TutorialRewardGet));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>On the shipped data, the first world tutorial once finished stays finished when the world is entered again.</summary>
	[Fact]
	public void FinishedFirstWorldTutorialDoesNotReplay()
	{
		Play.Serve();
		Play.StartGame();
		Play.Click("TutorialObject/Next");
		Host.Click("TutorialRewardGet/Close");

		SceneDirector.ChangeScene("World");
		EngineLoop.RunSeconds(3);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.True(Tutorial.IsTutorialComplete(DesignTutorial.Group.FirstWorld));
		Assert.False(Tutorial.IsTutorial());
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>A popup's guide button with its reward unclaimed shows the gem icon, opens the guide and claims the reward: the server's balances and the reward popup.</summary>
	[Fact]
	public void GuideButtonOpensTheGuideAndClaimsItsReward()
	{
		OtherWorldTests.OpenSanctum(OtherWorldTests.Users, ("content/account/guideReward.json", "{\"_result\":0,\"_guideID\":18,\"_gold\":5000,\"_cash\":60}"));
		Assert.Equal("resourceicon-gem", GameObject.Find("Guide").GetComponent<UIButton>().normalSprite);

		Play.Click("Sanctum/Title/Guide");

		Assert.Equal("Characters sent to a sanctum share each run's output.", Play.Label("PopupGuide/Msg"));
		Assert.True(Global.Instance.GetInventory().IsRewardGuide(18));
		Assert.Equal(5000, Global.Instance._GameData._gold);
		Assert.Equal(60, Global.Instance._GameData._cash);
		Assert.Equal(10, (PopupManager.Instance.GetPopup(PopupManager.PopupType.MailGet).GetComponentInChildren<ItemCard>()._data as Item)._count);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>The start loads the finished scenarios and the claimed guides; a finished scenario does not play again.</summary>
	[Fact]
	public void StartLoadsFinishedScenariosAndClaimedGuides()
	{
		Play.Serve(("content/scenario/getScenario.json", "{\"_result\":0,\"_scenarioList\":[1]}"), ("content/account/getGuide.json", "{\"_result\":0,\"_guideList\":[18]}"));
		Play.StartGame();
		Tutorial.RemoveTutorial();

		Assert.True(Scenario.IsScenarioComplete(1));
		Assert.False(Scenario.CheckScenario(1));
		Assert.True(Global.Instance.GetInventory().IsRewardGuide(18));
		Assert.Empty(EngineLoop.Errors);
	}
}
