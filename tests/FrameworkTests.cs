/*
 * Tests of the scene and UI framework, run on a simulated engine loop. Each test calls Fresh
 * first, drives the UI with clicks and frame or second steps, then checks the resulting state.
 * Most tests end by asserting that EngineLoop.Errors is empty.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Scene and UI framework: popups through PopupManager, scene changes through SceneDirector,
/// options over PlayerPrefs, message boxes.
/// </summary>
public class FrameworkTests
{
	/// <summary>
	/// Resets the shared engine loop, mutes Unity's logger and registers the scenes, so each test
	/// starts from the same state.
	/// </summary>
	static void Fresh()
	{
		EngineLoop.Reset();
		Debug.unityLogger.logEnabled = false;
		Host.RegisterScenes();
	}

	[Fact]
	public void PopupButtonsReachItsMessage()
	{
		Fresh();
		PopupLicenceAgreement popup = PopupManager.Instance.Show<PopupLicenceAgreement>(PopupManager.PopupType.LicenceAgreement, Define.PopupAnimation.Open);
		popup.InitPopup(1);
		// Gives the Open animation a second of engine time before the check marks are looked up
		// and clicked.
		EngineLoop.RunSeconds(1f);
		GameObject servicesCheck = popup.transform.Find("LeftButton/CheckBack/Check").gameObject;
		GameObject personalCheck = popup.transform.Find("RightButton/CheckBack/Check").gameObject;

		Play.Click("LeftButton");
		Assert.True(servicesCheck.activeSelf);
		Assert.False(personalCheck.activeSelf);

		// A second click on the same button clears its check again, and the popup stays open.
		Play.Click("LeftButton");
		Assert.False(servicesCheck.activeSelf);
		Assert.True(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.LicenceAgreement));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ChangeSceneReplacesTheSceneAndEntersIt()
	{
		Fresh();
		SceneDirector.ChangeScene("Title");
		// The scene change completes over frames; three steps let it finish, so IsChangeScene
		// reads false afterwards.
		EngineLoop.Step(3);
		Assert.Equal("Title", EngineLoop.ActiveScene);
		Assert.IsType<TitleScene>(SceneDirector.GetCurScene());
		Assert.False(SceneDirector.Instance.IsChangeScene());

		// Skip is wired by TitleScene.InitScene and changes to Login.
		Assert.True(Host.Click("Skip"));
		EngineLoop.Step(3);
		Assert.Equal("Login", EngineLoop.ActiveScene);
		Assert.IsType<LoginScene>(SceneDirector.GetCurScene());
		Assert.Null(GameObject.Find("Title"));
		Assert.False(SceneDirector.Instance.IsChangeScene());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void OptionValuesSurviveGetAndSet()
	{
		Fresh();
		// The caller's default, 7, comes back while no FullScreen value has been set.
		Assert.Equal(7, Option.GetOption(Option.OptionType.FullScreen, 7));
		Option.SetOption(Option.OptionType.FullScreen, 1);
		Option.SetOption(Option.OptionType.ServicesPolicy, "3");
		Option.SetOptionAuctionGrade(Option.OptionType.AuctionGrade, 2, 0);
		Option.SetLanguage(Option.Language.Korean);
		// Each call adds one to the report count, so the two calls read back as 2.
		Option.SetTutorialData(Option.TutorialData.ReportCount);
		Option.SetTutorialData(Option.TutorialData.ReportCount);

		Assert.Equal(1, Option.GetOption(Option.OptionType.FullScreen, 0));
		Assert.Equal("3", Option.GetOption(Option.OptionType.ServicesPolicy, "0"));
		// Grade 2 was set to 0; grade 3 was never set and returns the default, 1.
		Assert.Equal(0, Option.GetOptionAuctionGrade(Option.OptionType.AuctionGrade, 2, 1));
		Assert.Equal(1, Option.GetOptionAuctionGrade(Option.OptionType.AuctionGrade, 3, 1));
		Assert.Equal(Option.Language.Korean, Option.GetLanguage());
		Assert.Equal(2, Option.GetTutorialData(Option.TutorialData.ReportCount));
	}

	[Theory]
	[InlineData(MsgBox.MSGBOXTYPE.MsgBox_Two, "Yes")]
	[InlineData(MsgBox.MSGBOXTYPE.MsgBox_Two, "No")]
	[InlineData(MsgBox.MSGBOXTYPE.MsgBox_One, "Yes")]
	public void MsgBoxCallbackGetsTheChosenButton(MsgBox.MSGBOXTYPE type, string button)
	{
		Fresh();
		string pressed = null;
		// The callback records the pressed button's name and closes the box itself, which the
		// IsMsgBoxOpen check relies on.
		GameObject box = MsgBox.Instance.Show(type, "Sure?", (obj, btn) => { pressed = btn.name; MsgBox.Instance.Close(obj); });
		EngineLoop.Step(2);
		Assert.Equal("Sure?", box.transform.Find("Msg").GetComponent<UILabel>().text);

		Assert.True(Host.Click(button));
		EngineLoop.Step(2);
		Assert.Equal(button, pressed);
		Assert.False(MsgBox.Instance.IsMsgBoxOpen());
		Assert.Empty(EngineLoop.Errors);
	}
}
