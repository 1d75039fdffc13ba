using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The option popup: toggles change only the popup until it closes; closing saves them.
/// </summary>
public class OptionTests
{
	static bool Checked(string button)
	{
		return PopupManager.Instance.GetPopup(PopupManager.PopupType.Option).transform.Find(button + "/Check").gameObject.activeSelf;
	}

	internal static void OpenOption()
	{
		Host.Click("Menus/Menu");
		EngineLoop.RunSeconds(0.5f);
		Host.Click("Option");
		EngineLoop.RunSeconds(0.5f);
	}

	[Fact]
	public void TogglesAreSavedWhenThePopupCloses()
	{
		Play.Serve(("content/account/getOption.json", "{\"_result\":0,\"_pushEnable\":1,\"_pushWorldBossEnable\":1}"));
		Play.StartGame();
		Option.SetOption(Option.OptionType.LowQuality, 0);
		Option.SetOption(Option.OptionType.FullScreen, 0);
		OpenOption();
		Assert.True(Checked("EventNotice"));
		Assert.True(Checked("ResolutionOption/LetterBox"));

		foreach (string button in new[] { "EventNotice", "PubNotice", "LowQuality", "Boys", "ResolutionOption/Full" })
			Assert.True(Host.Click(button));
		Assert.False(Checked("ResolutionOption/LetterBox"));
		Assert.Equal(0, Option.GetOption(Option.OptionType.LowQuality, 0));
		Assert.True(Global.Instance._GameData._pushEnable);

		string log = Play.Printed(() =>
		{
			Host.Click("Option/Close");
			EngineLoop.RunSeconds(1);
		});
		Assert.Contains("optionChange/ {\"_pushTokenType\":0,\"_pushToken\":\"Editor\",\"_pushEnable\":0,\"_pushWorldBossEnable\":1", log);
		Assert.Null(PopupManager.Instance.GetPopup(PopupManager.PopupType.Option));
		Assert.False(Global.Instance._GameData._pushEnable);
		Assert.Equal(0, Option.GetOption(Option.OptionType.PushPubUpdate, 1));
		Assert.Equal(1, Option.GetOption(Option.OptionType.LowQuality, 0));
		Assert.Equal(1, Option.GetOption(Option.OptionType.Boys, 0));
		Assert.Equal(1, Option.GetOption(Option.OptionType.FullScreen, 0));
		Assert.Equal(30, Application.targetFrameRate);

		OpenOption();
		Assert.True(Checked("LowQuality"));
		Assert.False(Checked("EventNotice"));
		Assert.Empty(EngineLoop.Errors);
	}
	/// <summary>Copy puts the user code on the clipboard; Help opens the help page in the web view.</summary>
	[Fact]
	public void CopyAndHelpFromTheOptions()
	{
		Play.Serve();
		Play.StartGame();
		OpenOption();

		UniClipboard.SetText("");
		Assert.True(Host.Click("Option/Copy"));
		Assert.Equal(Global.Instance.GetUserCode(), UniClipboard.GetText());
		Play.Click("Option/Help", 0.5f);
		Assert.NotNull(PopupManager.Instance.GetPopup(PopupManager.PopupType.WebView));
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>Going to the background schedules the full-report reminder only while its push option is on.</summary>
	[Theory]
	[InlineData(1, true)]
	[InlineData(0, false)]
	public void PauseSchedulesTheReportReminderByItsOption(int option, bool scheduled)
	{
		Play.Serve();
		Play.StartGame();
		Option.SetOption(Option.OptionType.PushFullReport, option);

		string log = Play.Printed(() => PushHandler.Instance.SendMessage("OnApplicationPause", true));

		Assert.Contains("CancelAllLocalNotification", log);
		Assert.Equal(scheduled, log.Contains(": The town report is full"));
	}
	/// <summary>Each reply's currency change is reported to analytics: the login brings the account's gold and cash as increases.</summary>
	[Fact]
	public void CurrencyChangesAreReportedToAnalytics()
	{
		Play.Serve();
		string log = Play.Printed(() => Play.StartGame());

		Assert.Contains("event Currency/gold_increase_quantity/WWWConnect/10000", log);
		Assert.Contains("event Currency/cash_increase_quantity/WWWConnect/100", log);
	}
	/// <summary>The start loads the saved PvP auto-save option; AutoSave in the PvP defense party sends the flipped option, the reply sets it and its check mark.</summary>
	[Fact]
	public void PvpAutoSaveIsSavedOnTheServer()
	{
		Play.Serve(("content/account/getUserOption.json", "{\"_result\":0,\"_isPvpAutoSave\":true}"));
		Play.StartGame();
		Assert.True(Global.Instance._GameData._isPvpAutoSave);
		Play.Click("GlobalMenu/Background/Pvp");
		Play.Click("Pvp/PartyChange");
		GameObject check = PopupManager.Instance.GetPopup(PopupManager.PopupType.PvpPartyChange).transform.Find("AutoSave/On").gameObject;
		Assert.True(check.activeSelf);

		Play.Click("PvpPartyChange/AutoSave");
		Assert.False(Global.Instance._GameData._isPvpAutoSave);
		Assert.False(check.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}
}
