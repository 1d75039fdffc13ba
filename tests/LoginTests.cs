using System.Linq;
using Facebook.Unity;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>
/// The start and login and LoginManager's login choices.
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
		Play.Click("ChangeScene");
		Assert.Equal("Login", EngineLoop.ActiveScene);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// A request answered as from an expired session (invalid request key) sends the player back to
	/// Login through PopupCheckNet; logged in again, the world runs its timers again: the owned site's
	/// production is recalculated.
	/// </summary>
	[Fact]
	public void ExpiredSessionLogsInAgainAndTheWorldGoesOn()
	{
		Play.Serve(SupplierTests.Managed.Append(("content/essence/calcEssence.1.json", "{\"_result\":1}")).ToArray());
		Play.StartGame();
		Assert.Equal(PopupCheckNet.eState.ChangeScene, PopupManager.Instance.GetPopupScript<PopupCheckNet>(PopupManager.PopupType.CheckNet).getState());

		Play.Click("ChangeScene", 20);
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Equal(50, Global.Instance.GetInventory().GetEssence(31)._owner._manager._getEssence);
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
	/// <summary>
	/// Login first reads the environment config from the server (here a store notice); one that cannot be
	/// read is tried again 20 times, then PopupCheckNet sends the player back to Login without logging in.
	/// </summary>
	[Theory]
	[InlineData("<Root><Config Environment=\"IAP_BLOCK_MSG\" Value=\"Closed\"/></Root>", "Closed", 1)]
	[InlineData("<Root>", "", 0)]
	public void EnvironmentConfigIsReadBeforeTheLogin(string xml, string notice, int userId)
	{
		Play.Serve(("config/environment.xml", xml));
		Play.StartGame();

		Assert.Equal(notice, Global.Instance.GetEnvironmentConfig("IAP_BLOCK_MSG"));
		Assert.Equal(userId, Global.Instance._GameData._userId);
		Assert.Equal(userId == 0, PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CheckNet));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// The network lost mid-play: a request that keeps failing pauses the queue under PopupCheckNet, which
	/// asks the server every 2 s (CheckNet); once it answers again the popup closes and the request goes on.
	/// </summary>
	[Fact]
	public void LostNetworkWaitsForTheServerThenGoesOn()
	{
		var files = new[] { ("content/monster/getMonster.json", "{\"_result\":0,\"_listData\":[{\"_idx\":21,\"_monsterId\":1201,\"_conditionId\":1}]}"),
			("content/monster/lockMonster.json", "{\"_result\":0,\"_Idx\":21,\"_isLock\":true}") };
		Play.Serve(files);
		Play.StartGame();
		Host.Click("Control");
		Play.Click("Monster");
		Play.StopServer();
		Play.Click("TopLabel/Lock", 5);
		Assert.Equal(PopupCheckNet.eState.CheckNet, PopupManager.Instance.GetPopupScript<PopupCheckNet>(PopupManager.PopupType.CheckNet).getState());

		Play.Serve(files);
		// The check's answer comes in real time, frames in simulated time.
		for (int i = 0; i < 50 && !Global.Instance.GetInventory().GetMonsterDataOnlyOwner(21)._isLock; i++)
		{
			System.Threading.Thread.Sleep(50);
			EngineLoop.RunSeconds(0.5f);
		}
		Assert.True(Global.Instance.GetInventory().GetMonsterDataOnlyOwner(21)._isLock);
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CheckNet));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>A first run stops at the terms popup; ticking both terms stores them and logs in to World.</summary>
	[Fact]
	public void FirstRunAcceptsTheTermsThenLogsIn()
	{
		Play.Serve();
		Play.DropSingletons();
		EngineLoop.Reset();
		Debug.unityLogger.logEnabled = false;
		Option.SetOption(Option.OptionType.ServicesPolicy, "0");
		Host.Start();
		EngineLoop.RunSeconds(10);
		Assert.True(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.LicenceAgreement));
		Assert.Equal(0, Global.Instance._GameData._userId);

		Assert.True(Host.Click("LeftButton"));
		Play.Click("RightButton", 15);
		Assert.Equal("1", Option.GetOption(Option.OptionType.ServicesPolicy, "0"));
		Assert.Equal("World", EngineLoop.ActiveScene);
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>Going to the background during a battle pauses it under PopupGamePause; Close resumes it.</summary>
	[Fact]
	public void BattlePausesInTheBackgroundUntilClosed()
	{
		Play.Serve(("content/battle/battleOpenRegion.json", "{\"_result\":0,\"_battleType\":9,\"_win\":1,\"_player1\":1,\"_player2\":2,\"_startFightRandomSeed\":7,\"_worldId\":2,\"_charIdxList\":[9001]," +
			"\"_initPlayer1ObjectList\":[{\"_slot\":0,\"_isPlayer1\":true,\"_curHp\":1000,\"_maxHp\":1000,\"_characterData\":{\"_idx\":9001,\"_designId\":1101,\"_grade\":1,\"_level\":1}}]," +
			"\"_initPlayer2ObjectList\":[{\"_slot\":0,\"_isPlayer1\":false,\"_curHp\":300,\"_maxHp\":300,\"_monsterData\":{\"_idx\":21,\"_designId\":1101}}]}"));
		Play.StartGame();
		PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle).InitPopup(2, new System.Collections.Generic.List<int> { 1101 }, Battle.BattleType.Battle_Open_Region);
		EngineLoop.RunSeconds(1);
		Host.Click("ScrollView/Grid/0");
		Assert.True(Host.Click("Battle/Occupy"));
		for (int i = 0; i < 600 && PopupManager.Instance.GetPopup(PopupManager.PopupType.GamePause) == null; i++)
		{
			EngineLoop.Step();
			if (EngineLoop.ActiveScene == "Battle")
				SceneDirector.GetCurScene().SendMessage("OnApplicationPause", true);
		}

		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.GamePause));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Host.Click("GamePause/Close"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.GamePause));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>
	/// On Android a first platform login signs in to Google Play and logs in with its account; a
	/// cancelled sign-in asks to play as a guest; a saved Facebook token logs in with Facebook.
	/// </summary>
	[Theory]
	[InlineData("acc-1", null, ConnectParamInput.LoginType.GooglePlay)]
	[InlineData(null, null, ConnectParamInput.LoginType.Guest)]
	[InlineData(null, "fb-1", ConnectParamInput.LoginType.Facebook)]
	public void PhoneLoginSignsInToItsServices(string google, string facebook, ConnectParamInput.LoginType type)
	{
		Play.Serve();
		EngineLoop.Reset();
		Debug.unityLogger.logEnabled = false;
		Option.SetOption(Option.OptionType.ServicesPolicy, "1");
		Global.LastLoginType = ConnectParamInput.LoginType.GooglePlay;
		Application.platform = RuntimePlatform.Android;
		LocalUser.Account = google;
		FB.Account = facebook;
		try
		{
			FB.LogInWithReadPermissions(new string[0], result => { });
			Host.Start();
			EngineLoop.RunSeconds(20f);
			if (type == ConnectParamInput.LoginType.Guest)
			{
				Assert.Equal("Logging in...", PopupManager.Instance.transform.Find("MsgBox_One/Msg").GetComponent<UILabel>().text);
				Play.Click("MsgBox_One/Yes", 5f);
			}

			Assert.Equal(type, Global.Instance._loginType);
			Assert.Equal(google ?? facebook ?? Global.GuestID, Global.LastLoginID);
			Assert.Equal("World", EngineLoop.ActiveScene);
			Assert.Empty(EngineLoop.Errors);
		}
		finally
		{
			AccountTests.BackToDesktop();
		}
	}
	/// <summary>The start-of-game notice loads its event page, then offers Close; a tab switches the page; Close runs the caller's end call.</summary>
	[Fact]
	public void StartNoticeShowsItsTabsAndCloses()
	{
		Play.Serve();
		Play.StartGame();
		bool ended = false;
		PopupWebViewStart popup = PopupManager.Instance.Show<PopupWebViewStart>(PopupManager.PopupType.WebView_Start);
		popup.InitPopup(PopupWebViewStart.Tab.Event, () => ended = true);
		EngineLoop.RunSeconds(1);

		Assert.True(Host.Click("Buttons/News/Off"));
		Assert.Equal(PopupWebViewStart.Tab.News, popup._tab);
		Assert.True(Host.Click("WebView_Start/Close"));
		Assert.True(ended);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.WebView_Start));
		Assert.Empty(EngineLoop.Errors);
	}
}
