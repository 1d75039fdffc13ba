using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The account (A01): a new account without a name picks its first nickname before the world.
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
		string connect = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "connect.json")).Replace("\"_userName\": \"Guest\"", "\"_userName\": \"\"");
		Play.Serve(("connect.json", connect), ("content/account/changeName.json", "{\"_result\":0,\"_userName\":\"Hero\"}"));
		Play.StartGame();
		Assert.Equal("Login", EngineLoop.ActiveScene);

		Assert.True(Host.Type("NameInput/Input", name));
		Assert.True(Host.Click("NameInput/OK"));
		EngineLoop.RunSeconds(3);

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
	/// A login on a platform the account is not tied to asks for the account password (8 letters or
	/// digits, upper-cased) to move it here, or offers a new guest account.
	/// </summary>
	[Theory]
	[InlineData("abcd1234", "AccountMoveBtn", false, false)]
	[InlineData("abc", "AccountMoveBtn", true, false)]
	[InlineData("", "GuestBtn", false, true)]
	public void InvalidPlatformAsksToMoveTheAccount(string password, string button, bool stays, bool newGuest)
	{
		Play.Serve(("connect.json", "{\"_result\":2,\"_userInfo\":{\"_userCode\":\"1-010101\"}}"));
		Play.StartGame();
		Assert.Equal("1-010101", Global.Instance._GameData._userInfo._userCode);
		string guest = Global.GuestID;

		Host.Type("AccountMovePWInput/BottomInfo/PWConfirm/Input", password);
		Assert.True(Host.Click("AccountMovePWInput/" + button));
		EngineLoop.RunSeconds(1);
		Host.Click("MsgBox_Two/Yes");
		EngineLoop.RunSeconds(1);

		Assert.Equal(stays, PopupManager.Instance.GetPopup(PopupManager.PopupType.AccountMovePWInput) != null);
		Assert.Equal(newGuest, guest != Global.GuestID);
		Assert.Empty(EngineLoop.Errors);
	}
}
