using UnityEngine;
using Xunit;

/// <summary>
/// The start and login (issue 3) and LoginManager's login choices (issue 11).
/// </summary>
public class LoginTests
{
	/// <summary>
	/// An error result on the session or the connect reply: no account is loaded, PopupCheckNet
	/// tells the player, and its button goes back to Login (which logs in again).
	/// </summary>
	[Theory]
	[InlineData("getSession/blah.json")]
	[InlineData("connect.json")]
	public void FailedLoginGoesBackToLogin(string file)
	{
		Play.Serve((file, "{\"_result\":3}"));
		Play.StartGame();

		Assert.Equal(0, Global.Instance._GameData._userId);
		PopupCheckNet popup = PopupManager.Instance.GetPopupScript<PopupCheckNet>(PopupManager.PopupType.CheckNet);
		Assert.Equal(PopupCheckNet.eState.ChangeScene, popup.getState());
		Assert.True(Host.Click("ChangeScene"));
		EngineLoop.RunSeconds(1);
		Assert.Equal("Login", EngineLoop.ActiveScene);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// From Title to World with the shipped data; the stored login decides the login: a guest makes
	/// its id once and keeps it in the options; a Facebook login with no Facebook session falls back
	/// to the last login's id.
	/// </summary>
	[Theory]
	[InlineData(ConnectParamInput.LoginType.Guest, "", "", null)]
	[InlineData(ConnectParamInput.LoginType.Guest, "", "guest-1", "guest-1")]
	[InlineData(ConnectParamInput.LoginType.Facebook, "fb-1", "", "fb-1")]
	public void LoginChoiceFollowsTheStoredLogin(ConnectParamInput.LoginType type, string lastId, string guestId, string sentId)
	{
		Play.Serve();
		EngineLoop.Reset();
		Debug.unityLogger.logEnabled = false;
		Option.SetOption(Option.OptionType.ServicesPolicy, "1");
		Global.LastLoginType = type;
		Global.LastLoginID = lastId;
		Global.GuestID = guestId;
		Host.Start();
		EngineLoop.RunSeconds(20f);

		Assert.Equal(sentId ?? Global.GuestID, Global.LastLoginID);
		Assert.NotEqual("", Global.LastLoginID);
		Assert.Equal(type, Global.Instance._loginType);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Empty(EngineLoop.Errors);
	}
}
