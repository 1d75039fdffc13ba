using System;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>
/// The account: a new account without a name picks its first nickname before the world; a guest
/// on a phone links its account to Facebook, Google or Game Center.
/// </summary>
public class AccountTests
{
	/// <summary>
	/// The client refuses a name with a prohibited word, of the wrong length or with characters
	/// outside INPUTFILTER; a name it accepts is sent, and the server's name is kept before World.
	/// </summary>
	[Theory]
	[InlineData("badword", 54863)]
	[InlineData("a", 54864)]
	[InlineData("a b", 54865)]
	[InlineData("Hero", 0)]
	public void FirstNicknameIsCheckedThenSent(string name, int refusal)
	{
		string connect = Play.Shipped("connect.json").Replace("\"_userName\": \"Guest\"", "\"_userName\": \"\"");
		Play.Serve(("connect.json", connect), ("content/account/changeName.json", "{\"_result\":0,\"_userName\":\"Hero\"}"));
		Play.StartGame();
		Assert.Equal("Login", EngineLoop.ActiveScene);

		Assert.True(Host.Type("NameInput/Input", name));
		Play.Click("NameInput/OK", 3);

		if (refusal == 0)
		{
			Assert.Equal("Hero", Global.Instance._GameData._userName);
			Assert.Equal("World", EngineLoop.ActiveScene);
		}
		else
		{
			Assert.Equal("", Global.Instance._GameData._userName);
			Assert.Equal(TableManager.String(refusal), PopupManager.Instance.transform.Find("MsgBox_One/Msg").GetComponent<UILabel>().text);
		}
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A login on a platform the account is not tied to asks for the account password; once the
	/// server has moved the account here (its next connect answers it), the login goes on and reaches World with it.
	/// </summary>
	[Fact]
	public void MovedAccountLogsIn()
	{
		Play.Serve(("connect.1.json", "{\"_result\":2,\"_userInfo\":{\"_userCode\":\"1-010101\"}}"));
		Play.StartGame();
		Host.Type("AccountMovePWInput/BottomInfo/PWConfirm/Input", "abcd1234");
		Play.Click("AccountMovePWInput/AccountMoveBtn", 10);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Equal("GUEST0001", Global.Instance._GameData._userInfo._userCode);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The account password must be 8 letters or digits (upper-cased), else the popup stays; a new
	/// guest account is offered instead.
	/// </summary>
	[Theory]
	[InlineData("abc", "AccountMoveBtn", true, false)]
	[InlineData("", "GuestBtn", false, true)]
	public void InvalidPlatformAsksToMoveTheAccount(string password, string button, bool stays, bool newGuest)
	{
		Play.Serve(("connect.json", "{\"_result\":2,\"_userInfo\":{\"_userCode\":\"1-010101\"}}"));
		Play.StartGame();
		Assert.Equal("1-010101", Global.Instance._GameData._userInfo._userCode);
		string guest = Global.GuestID;

		Host.Type("AccountMovePWInput/BottomInfo/PWConfirm/Input", password);
		Play.Click("AccountMovePWInput/" + button);
		Host.Click("MsgBox_Two/Yes");
		EngineLoop.RunSeconds(1);

		Assert.Equal(stays, PopupManager.Instance.GetPopup(PopupManager.PopupType.AccountMovePWInput) != null);
		Assert.Equal(newGuest, guest != Global.GuestID);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Runs body on a phone whose sign-in dialogs pick the given account, then puts the desktop player back.</summary>
	static void OnPhone(RuntimePlatform platform, string account, Action body)
	{
		Application.platform = platform;
		LocalUser.Account = account;
		FB.Account = account;
		try
		{
			body();
		}
		finally
		{
			BackToDesktop();
		}
	}

	/// <summary>Puts the desktop player back, with no sign-in account and nobody signed in.</summary>
	internal static void BackToDesktop()
	{
		Application.platform = RuntimePlatform.LinuxPlayer;
		LocalUser.Account = null;
		FB.Account = null;
		NPBinding.GameServices.LocalUser.SignOut((success, error) => { });
		FacebookManager.Instance.Logout(true);
	}

	/// <summary>The start, then the first world tutorial ended; on Android a guest is then warned to link the account.</summary>
	static void StartAndEndTheTutorial()
	{
		Play.StartGame();
		Host.Click("TutorialObject/Next");
		EngineLoop.RunSeconds(1);
		Host.Click("TutorialRewardGet/Close");
		EngineLoop.RunSeconds(1);
	}

	static string Message(string box)
	{
		return PopupManager.Instance.transform.Find(box + "/Msg").GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Android warns a guest and opens the options; there (or on iPhone) a platform button signs in and
	/// links the account on the server; the button then offers the logout, or on iPhone is gone.
	/// </summary>
	[Theory]
	[InlineData(RuntimePlatform.Android, "GoogleLogin", ConnectParamInput.LoginType.GooglePlay, "Google log out")]
	[InlineData(RuntimePlatform.Android, "FacebookLogin", ConnectParamInput.LoginType.Facebook, "Facebook log out")]
	[InlineData(RuntimePlatform.IPhonePlayer, "AppleLogin", ConnectParamInput.LoginType.GameCenter, null)]
	public void GuestLinksItsAccountOnAPhone(RuntimePlatform platform, string button, ConnectParamInput.LoginType type, string label)
	{
		OnPhone(platform, "acc-1", () =>
		{
			Play.Serve();
			StartAndEndTheTutorial();
			if (platform == RuntimePlatform.Android)
			{
				Assert.Equal("You are playing as a guest. Link an account in the options?", Play.Label("GuestLogin/Msg"));
				Play.Click("GuestLogin/Yes", 0.5f);
			}
			else
				OptionTests.OpenOption();
			Play.Click("Option/" + button, 2);

			Assert.Equal(type, Global.Instance._intergrationType);
			Assert.Equal("acc-1", Global.Instance._intergrationID);
			Assert.Equal("Account linked", Message("MsgBox_One"));
			Assert.Equal(type == ConnectParamInput.LoginType.Facebook ? "" : "acc-1", GameServicesManager.LoginID);
			Assert.Equal(label, Play.Label("Option/" + button + "/Label"));
			Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.PlatformLogin));
			Assert.Empty(EngineLoop.Errors);
		});
	}

	/// <summary>
	/// A Google account already tied to another player: Yes takes that player's guest id and logs in
	/// again from Title with the Google account.
	/// </summary>
	[Fact]
	public void LinkingAnAccountOfAnotherPlayerSwitchesToIt()
	{
		OnPhone(RuntimePlatform.Android, "acc-1", () =>
		{
			Play.Serve(("content/account/intergration.json", "{\"_result\":4,\"_baseKey\":\"guest-2\"}"));
			StartAndEndTheTutorial();
			Host.Click("GuestLogin/Yes");
			EngineLoop.RunSeconds(0.5f);
			Play.Click("Option/GoogleLogin", 2);
			Assert.Equal(TableManager.String(54811), Message("MsgBox_Two"));

			Play.Click("MsgBox_Two/Yes", 20);
			Assert.Equal("guest-2", Global.GuestID);
			Assert.Equal("acc-1", Global.LastLoginID);
			Assert.Equal(ConnectParamInput.LoginType.GooglePlay, Global.Instance._loginType);
			Assert.Equal("World", EngineLoop.ActiveScene);
			Assert.Empty(EngineLoop.Errors);
		});
	}

	/// <summary>The world menu's Google button signs in on Android and links the account; its menu then shows the achievements and offers the sign-out.</summary>
	[Fact]
	public void WorldMenuGoogleSignsInAndOut()
	{
		OnPhone(RuntimePlatform.Android, "acc-1", () =>
		{
			Play.Serve();
			StartAndEndTheTutorial();
			Assert.True(Host.Click("GuestLogin/Close"));
			GameObject.Find("Google").SendMessage("OnPress", false);
			Play.Click("Google/Menu/Sign", 2);

			Assert.Equal("acc-1", GameServicesManager.LoginID);
			Assert.Equal("Account linked", Message("MsgBox_One"));
			Assert.Null(GameObject.Find("Sign"));
			string log = Play.Printed(() => Assert.True(Host.Click("Google/Menu/Achievement")));
			Assert.Equal("[GameServices] ShowAchievementsUI", log.Trim());

			Play.Click("Google/Menu/SignOut");
			Assert.Equal("", GameServicesManager.LoginID);
			Assert.False(NPBinding.GameServices.LocalUser.IsAuthenticated);
			Assert.NotNull(GameObject.Find("Sign"));
			Assert.Empty(EngineLoop.Errors);
		});
	}

	/// <summary>A cancelled sign-in closes the wait, links nothing and says so.</summary>
	[Fact]
	public void CancelledSignInLinksNothing()
	{
		OnPhone(RuntimePlatform.IPhonePlayer, null, () =>
		{
			Play.Serve();
			Play.StartGame();
			OptionTests.OpenOption();
			Play.Click("Option/AppleLogin", 2);

			Assert.Equal("Sign-in failed", Message("MsgBox_One"));
			Assert.Null(Global.Instance._intergrationID);
			Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.PlatformLogin));
			Assert.Empty(EngineLoop.Errors);
		});
	}

	/// <summary>On a phone the friends' Facebook tab logs in to Facebook and links the account; the tab then offers the invite.</summary>
	[Fact]
	public void FriendsFacebookTabLinksTheAccount()
	{
		OnPhone(RuntimePlatform.IPhonePlayer, "acc-1", () =>
		{
			Play.Serve();
			Play.StartGame();
			Play.Click("Menus/Friends");
			Assert.True(Host.Click("TabFacebook/Off"));
			Play.Click("NotConnectFacebook/FacebookLogin", 2);

			Assert.Equal("acc-1", Global.Instance._intergrationID);
			Assert.Equal("Account linked", Message("MsgBox_One"));
			Assert.Null(GameObject.Find("NotConnectFacebook"));
			Assert.True(GameObject.Find("Invite").GetComponent<UIButton>().isEnabled);
			Assert.Empty(EngineLoop.Errors);
		});
	}

	/// <summary>
	/// Export: a transfer password of 8 letters or digits, typed twice, is set on the server and shown
	/// with the user code, which Copy puts on the clipboard; a mistyped confirmation sends nothing.
	/// </summary>
	[Theory]
	[InlineData("abcd1234", "Password: ABCD1234")]
	[InlineData("abcd1235", "No password set")]
	public void AccountPasswordIsSetForTheMove(string confirm, string shown)
	{
		Play.Serve();
		Play.StartGame();
		PopupManager.Instance.Show<PopupAccountMove>(PopupManager.PopupType.AccountMove).InitPopup();

		Host.Type("AccountMove/BottomInfo/PWSetup/Input", "abcd1234");
		Host.Type("AccountMove/BottomInfo/PWConfirm/Input", confirm);
		Play.Click("AccountMove/SetupBtn");
		Assert.Equal(shown, Play.Label("AccountMove/TopInfo/PWLabel"));
		Host.Click("MsgBox_One/Yes");
		Assert.True(Host.Click("AccountMove/Copy"));
		Assert.Equal("User code: " + Global.Instance._GameData._userInfo._userCode + "\n" + shown, UniClipboard.GetText());
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Import: a user code and password the server accepts give its account's key, which the game starts again with as the guest.</summary>
	[Fact]
	public void AccountIsImportedWithCodeAndPassword()
	{
		Play.Serve(("content/account/AccountMove.json", "{\"_result\":0,\"_baseKey\":\"guest-9\"}"));
		Play.StartGame();
		PopupManager.Instance.Show<PopupAccountMoveInput>(PopupManager.PopupType.AccountMoveInput).InitPopup();

		Host.Type("AccountMoveInput/BottomInfo/PWSetup/Input", "ab12cd34");
		Host.Type("AccountMoveInput/BottomInfo/PWConfirm/Input", "pass1234");
		Play.Click("AccountMoveInput/AccountMoveBtn");
		Play.Click("MsgBox_One/Yes", 20);

		Assert.Equal("guest-9", Global.GuestID);
		Assert.Equal("guest-9", Global.LastLoginID);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Empty(EngineLoop.Errors);
	}
}
