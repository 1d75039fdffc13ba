/*
 * Shows and edits game options, account links and the display language, and holds every change in
 * local fields until the popup closes. InitPopup reads values from game data and the Option store,
 * finds its widgets by child name, and draws the checkmarks through UpdateCheckOption. Message
 * receives each button press by GameObject name. Toggles only flip fields until Close or OK runs
 * CloseOption, which sends push changes to the server, stores local options, and applies frame
 * rate, sleep and volume. Platform login buttons open PopupPlatformLogin and report to
 * callBackIntegration, which schedules SendIntergration; IntergrationAck handles the reply and may
 * switch accounts and restart at Title. Several steps go through Invoke with a 0.1 second delay,
 * so the method-name strings must match the method names.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupOption : PopupBase
{
	// options
	private UISlider _bgmSlider = null;
	/// <summary>
	/// Slider values are applied to SoundManager while they change and saved only when the popup
	/// closes.
	/// </summary>
	private UISlider _seSlider = null;
	/// <summary>
	/// _pushEnable and _pushWorldBossEnable start from game data and go to the server on close. The
	/// other push and display flags are stored through Option.
	/// </summary>
	private bool _pushEnable = true;
	private bool _pushWorldBossEnable = true;
	private bool _lowQuality = false;
	private bool _screenSleep = false;
	private bool _boys = false;
	private bool _isPvpAutoSave = true;
	/// <summary>
	/// False means letterbox. Both resolution checkmarks are derived from this one flag.
	/// </summary>
	private bool _isFullScreen = false;

	private UISprite _spritePushEnable = null;
	private UISprite _spritePushWorldBossEnable = null;
	private bool _pushPubUpdate = true;
	private bool _pushSearchWorldComplete = true;
	private bool _pushFullReport = true;
	private UISprite _spritePushPubUpdate = null;
	private UISprite _spritePushSearchWorldComplete = null;
	private UISprite _spritePushFullReport = null;
	private UISprite _spriteLowQuality = null;
	private UISprite _spriteScreenSleep = null;
	private UISprite _spriteBoys = null;
	private UISprite _spriteLetterBox = null;
	private UISprite _spriteFull = null;
	/// <summary>
	/// Language picked in the combo box. It is compared with Option.GetLanguage on close to decide
	/// whether to ask for a restart.
	/// </summary>
	private Option.Language _curLanguage;
	private Transform _facebook = null;
	private Transform _googlePlay = null;
	private Transform _gameCenter = null;
	private Transform _accountMove = null;
	/// <summary>
	/// One-shot flag. The next UpdatePlatformState shows string 55010 on the Facebook button
	/// whatever FacebookManager.IsLogin says, then clears this flag.
	/// </summary>
	private bool _isFacebookLogout = false;

	//! init
	public void InitPopup()
	{
		// get data
		_pushEnable = Global.Instance._GameData._pushEnable;
		_pushWorldBossEnable = Global.Instance._GameData._pushWorldBossEnable;
		_isPvpAutoSave = Global.Instance._GameData._isPvpAutoSave;
		// Options are stored as ints, and any value other than 1 reads as false. The push kinds
		// default to 1 (on) and the display options default to 0 (off).
		_pushPubUpdate		= Option.GetOption(Option.OptionType.PushPubUpdate, 1) == 1 ? true : false;
		_pushSearchWorldComplete = Option.GetOption(Option.OptionType.PushSearchWorldComplete, 1) == 1 ? true : false;
		_pushFullReport		= Option.GetOption(Option.OptionType.PushFullReport, 1) == 1 ? true : false;
		_lowQuality			= Option.GetOption(Option.OptionType.LowQuality, 0) == 1 ? true : false;
		_screenSleep		= Option.GetOption(Option.OptionType.ScreenSleep, 0) == 1 ? true : false;
		_boys				= Option.GetOption(Option.OptionType.Boys, 0) == 1 ? true : false;
		_isFullScreen		= Option.GetOption(Option.OptionType.FullScreen, 0) == 1 ? true : false;

		// slider
		_bgmSlider		= transform.Find("Music").Find("Slider").GetComponent<UISlider>();
		_seSlider		= transform.Find("EffectSound").Find("Slider").GetComponent<UISlider>();
		// The value is set before onChange gets its handler, so this first assignment does not
		// call SetBGMVolume.
		_bgmSlider.value = SoundManager.Instance.GetBGMVolume();
		EventDelegate.Add(_bgmSlider.onChange, OnBGMVolumChange);
		_seSlider.value = SoundManager.Instance.GetSEVolume();
		// SE volume is applied on every change. Only when a drag ends are the scene's UI sound
		// volumes updated and a check sound played at the new level.
		_seSlider.onDragFinished = OnSEVolumChangeFinish;
		EventDelegate.Add(_seSlider.onChange, OnSEVolumChange);
		// check
		_spritePushEnable		= transform.Find("EventNotice").Find("Check").GetComponent<UISprite>();
		_spritePushWorldBossEnable	= transform.Find("WorldBossNotice").Find("Check").GetComponent<UISprite>();
		_spritePushPubUpdate	= transform.Find("PubNotice").Find("Check").GetComponent<UISprite>();
		_spritePushSearchWorldComplete = transform.Find("SearchNotice").Find("Check").GetComponent<UISprite>();
		_spritePushFullReport	= transform.Find("ReportNotice").Find("Check").GetComponent<UISprite>();
		_spriteLowQuality		= transform.Find("LowQuality").Find("Check").GetComponent<UISprite>();
		_spriteScreenSleep		= transform.Find("ScreenSleep").Find("Check").GetComponent<UISprite>();
		_spriteBoys				= transform.Find("Boys").Find("Check").GetComponent<UISprite>();
		_spriteLetterBox		= transform.Find("ResolutionOption").Find("LetterBox").Find("Check").GetComponent<UISprite>();
		_spriteFull				= transform.Find("ResolutionOption").Find("Full").Find("Check").GetComponent<UISprite>();
		// Needs every check sprite above to be assigned first.
		UpdateCheckOption();

		// version
		UILabel label			= transform.Find("Version").Find("StaticLabel").GetComponent<UILabel>();
		label.text				= VoxelBusters.Utility.PlayerSettings.GetBundleVersion();

		// cash
		label					= transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		// {0:N0} adds group separators and no decimals; in an en-US culture 1234567 becomes
		// "1,234,567".
		label.text				= string.Format("{0:N0}", Global.Instance._GameData._cash);

		// event cash
		label					= transform.Find("EventCash").Find("Count").GetComponent<UILabel>();
		label.text				= string.Format("{0:N0}", Global.Instance._GameData._eventCash);

		// login platform
		_facebook				= transform.Find("FacebookLogin");
		_googlePlay				= transform.Find("GoogleLogin");
		_gameCenter				= transform.Find("AppleLogin");
		_accountMove			= transform.Find("AccountMove");
		// The account move entry is always hidden in this popup.
		_accountMove.gameObject.SetActive(false);
		UpdatePlatformState();

		_curLanguage			= Option.GetLanguage();
		SimpleComboBox comboBox = transform.Find("LanguageSetting").Find("List").GetComponent<SimpleComboBox>();
		UIButton uiBtton		= comboBox.transform.Find("DropDown").GetComponent<UIButton>();
		List<string> list		= new List<string>();
		// The combo index is cast straight back to Option.Language in SelectLanguage, and
		// (int)_curLanguage is the start index. So list position must equal the enum value, which
		// holds when Korean is 0 and the first four values are consecutive.
		for (Option.Language li = Option.Language.Korean; (int)li < 4; li++)
		{
			list.Add(li.ToString());
		}
		
		// The dropdown can be clicked only in the editor. On devices the box just shows the
		// current language.
		if (Application.isEditor)
		{
			uiBtton.isEnabled = true;
		}
		else
		{
			uiBtton.isEnabled = false;
		}

		comboBox.InitComboBox(list, SelectLanguage, (int)_curLanguage);

		// user code
		bool userCode = TableManager.Instance.GetGameConfig("LABEL_USERCODE") == "1" ? true : false;
		label					= transform.Find("UserCode").GetComponent<UILabel>();
		if (userCode)
		{
			label.gameObject.SetActive(true);
			label.text = Global.Instance.GetUserCode();
		}
		else
		{
			label.gameObject.SetActive(false);
		}
	}


	//! [UI Event] BGM 볼륨변경 
	//----------------------------------------------------------
	private void OnBGMVolumChange()
	{
		// Applies live; SaveVolum in CloseOption stores it.
		SoundManager.Instance.SetBGMVolume(_bgmSlider.value);
	}

	//! [UI Event] SE 볼륨
	//----------------------------------------------------------
	private void OnSEVolumChange()
	{
		SoundManager.Instance.SetSEVolume(_seSlider.value);
	}

	//! [UI Event] SE 볼륨변경 완료 후 클릭사운드
	//----------------------------------------------------------
	private void OnSEVolumChangeFinish()
	{
		// Runs after the drag ends rather than on each change, so the check sound plays once.
		SceneDirector.GetCurScene().UpdateALLUIPlaySoundVolume(SoundManager.Instance.GetSEVolume());
		SoundManager.Instance.PlayCheckSE();
	}

	//! 체크 옵션 업데이트
	//----------------------------------------------------------
	private void UpdateCheckOption()
	{
		// Each checkmark's GameObject is shown exactly when its flag is true.
		_spritePushEnable.gameObject.SetActive(_pushEnable);
		_spritePushWorldBossEnable.gameObject.SetActive(_pushWorldBossEnable);
		_spritePushPubUpdate.gameObject.SetActive(_pushPubUpdate);
		_spritePushSearchWorldComplete.gameObject.SetActive(_pushSearchWorldComplete);
		_spritePushFullReport.gameObject.SetActive(_pushFullReport);
		_spriteLowQuality.gameObject.SetActive(_lowQuality);
		_spriteScreenSleep.gameObject.SetActive(_screenSleep);
		_spriteBoys.gameObject.SetActive(_boys);
		// The letterbox check is the inverse of _isFullScreen, so exactly one of the two
		// resolution checks is visible.
		_spriteLetterBox.gameObject.SetActive(_isFullScreen == false ? true : false);
		_spriteFull.gameObject.SetActive(_isFullScreen);
	}

	//! 접속 플랫폼
	//---------------------------------------------------
	private void UpdatePlatformState()
	{
		// On Android the Google button shows 55020 when signed in and 55011 when not. On iPhone
		// the Game Center button is hidden once LoginID is non-empty. On any other platform all
		// three buttons are hidden. The Facebook label is set afterwards on every platform.
		UILabel label = null;
		if (Application.platform == RuntimePlatform.Android)
		{
			_googlePlay.gameObject.SetActive(true);
			_gameCenter.gameObject.SetActive(false);
						
			label = _googlePlay.Find("Label").GetComponent<UILabel>();
			if (GameServicesManager.Instance.IsAuthenticated())
			{
				label.text = TableManager.String(55020);
			}
			else
			{
				label.text = TableManager.String(55011);
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_googlePlay.gameObject.SetActive(false);

			label = _gameCenter.Find("Label").GetComponent<UILabel>();
			// A non-empty LoginID counts as signed in, and the button is hidden rather than
			// relabelled.
			if (GameServicesManager.LoginID.Length > 0)
			{
				_gameCenter.gameObject.SetActive(false);
			}
			else
			{
				_gameCenter.gameObject.SetActive(true);
				label.text = TableManager.String(55012);
			}
		}
		else
		{
			_facebook.gameObject.SetActive(false);
			_googlePlay.gameObject.SetActive(false);
			_gameCenter.gameObject.SetActive(false);
		}

		label = _facebook.Find("Label").GetComponent<UILabel>();
		// After a logout this forces the logged-out text; otherwise the text follows
		// FacebookManager.IsLogin.
		if (_isFacebookLogout)
		{
			label.text = TableManager.String(55010);
		}
		else
		{
			if (FacebookManager.IsLogin)
			{
				label.text = TableManager.String(55019);
			}
			else
			{
				label.text = TableManager.String(55010);
			}
		}
		
		// Cleared so that only the call right after a logout forces the logged-out text.
		_isFacebookLogout = false;
	}

	public void SelectLanguage(int select)
	{
		// The index is stored without a range check and takes effect only in CloseOption.
		_curLanguage = (Option.Language)select;
	}

	//! 닫기
	//---------------------------------------------------
	private void CloseOption()
	{
		// 서버설정변경
		if (_pushEnable != Global.Instance._GameData._pushEnable || _pushWorldBossEnable != Global.Instance._GameData._pushWorldBossEnable)
		{
			// A server request is sent only when a push flag differs from game data. Game data is
			// updated at once, before the reply, and _isPvpAutoSave is written back only inside
			// this branch.
			WWWOptionChange www = WebConnector.Instance.Add<WWWOptionChange>();
			// The server takes each flag as a byte, 1 or 0.
			www._inputParam._pushEnable = (byte)(_pushEnable == true ? 1 : 0);
			www._inputParam._pushWorldBossEnable = (byte)(_pushWorldBossEnable == true ? 1 : 0);
			www.Req();

			// RESULT 가 나오기전까지는 설정을 해놓는다.
			Global.Instance._GameData._pushEnable = _pushEnable;
			Global.Instance._GameData._pushWorldBossEnable = _pushWorldBossEnable;
			Global.Instance._GameData._isPvpAutoSave = _isPvpAutoSave;
		}
		// Local options are written on every close, whether or not they changed.
		Option.SetOption(Option.OptionType.PushPubUpdate, (_pushPubUpdate == true ? 1 : 0));
		Option.SetOption(Option.OptionType.PushSearchWorldComplete, (_pushSearchWorldComplete == true ? 1 : 0));
		Option.SetOption(Option.OptionType.PushFullReport, (_pushFullReport == true ? 1 : 0));
		Option.SetOption(Option.OptionType.LowQuality, (_lowQuality == true ? 1 : 0));
		Option.SetOption(Option.OptionType.ScreenSleep, (_screenSleep == true ? 1 : 0));
		Option.SetOption(Option.OptionType.Boys, (_boys == true ? 1 : 0));
		Option.SetOption(Option.OptionType.FullScreen, (_isFullScreen == true ? 1 : 0));

		// Called after FullScreen has been stored.
		SceneDirector.Instance.ChangeScreen();
		// Low quality caps the frame rate at 30; otherwise it is 60.
		if (_lowQuality == true)
		{
			Application.targetFrameRate = 30;
		}
		else
		{
			Application.targetFrameRate = 60;
		}
		// With the option on, the device's own sleep setting applies; off keeps the screen awake.
		if (_screenSleep == true)
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
		else
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		// Stores the volumes the sliders have been setting live.
		SoundManager.Instance.SaveVolum();

		// language
		Option.Language language = Option.GetLanguage();
		// A changed language asks for confirmation with string 53546 and leaves closing to
		// ChangeLanguage; otherwise the popup closes now.
		if (_curLanguage != language)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53546),
				ChangeLanguage);
		}
		else
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
	}
	private void ChangeLanguage(GameObject obj, UIButton btn)
	{
		// Yes stores the language and restarts at Title. Any other button keeps the stored
		// language, though _curLanguage keeps the pick. Either way the message box and the popup
		// close.
		if (btn.gameObject.name.Equals("Yes"))
		{
			Option.SetLanguage(_curLanguage);
			SceneDirector.ChangeScene( "Title", SceneDirector.LoadingType.FadeEffect );
		}
		else if (btn.gameObject.name.Equals("Close"))
		{
			// do nothing
		}
		MsgBox.Instance.Close(obj);
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
	}

	//! 버튼
	//---------------------------------------------------
	public override void Message(UIButton btn)
	{
		// Close and OK both run CloseOption, so there is no path that drops unsaved toggles.
		if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("OK"))
		{
			CloseOption();
		}
		else if (btn.gameObject.name.Equals("EventNotice"))
		{
			// Toggles change only the field and its checkmark; nothing is stored until
			// CloseOption.
			_pushEnable = !_pushEnable;
			UpdateCheckOption();
		}
		else if (btn.gameObject.name.Equals("PubNotice"))
		{
			_pushPubUpdate = !_pushPubUpdate;
			UpdateCheckOption();
		}
		else if (btn.gameObject.name.Equals("SearchNotice"))
		{
			_pushSearchWorldComplete = !_pushSearchWorldComplete;
			UpdateCheckOption();
		}
		else if (btn.gameObject.name.Equals("ReportNotice"))
		{
			_pushFullReport = !_pushFullReport;
			UpdateCheckOption();
		}
		else if (btn.gameObject.name.Equals("WorldBossNotice"))
		{
			_pushWorldBossEnable = !_pushWorldBossEnable;
			UpdateCheckOption();
		}
		else if (btn.gameObject.name.Equals("LowQuality"))
		{
			_lowQuality = !_lowQuality;
			UpdateCheckOption();
		}
		else if (btn.gameObject.name.Equals("ScreenSleep"))
		{
			_screenSleep = !_screenSleep;
			UpdateCheckOption();
		}
		else if (btn.gameObject.name.Equals("Boys"))
		{
			_boys = !_boys;
			UpdateCheckOption();
		}
		else if (btn.gameObject.name.Equals("LetterBox"))
		{
			// LetterBox and Full act as a radio pair, setting the flag rather than flipping it.
			_isFullScreen = false;
			UpdateCheckOption();
		}
		else if (btn.gameObject.name.Equals("Full"))
		{
			_isFullScreen = true;
			UpdateCheckOption();
		}
		else if (btn.gameObject.name.Equals("FacebookLogin"))
		{
			// When logged in, it logs out and relabels the button at once. Otherwise it opens the
			// waiting popup with no auto-close (0f) and starts login; callBackIntegration closes
			// that popup.
			if (FacebookManager.IsLogin == true)
			{
				FacebookManager.Instance.Logout(false);
				_isFacebookLogout = true;
				UpdatePlatformState();
			}
			else
			{
				PopupPlatformLogin popup = PopupManager.Instance.Show<PopupPlatformLogin>(PopupManager.PopupType.PlatformLogin, Define.PopupAnimation.None, true);
				popup.InitPopup(0f);

				FacebookManager.Instance.Login(callBackIntegration);
			}
		}
		else if (btn.gameObject.name.Equals("GoogleLogin"))
		{
			if (GameServicesManager.Instance.IsAuthenticated() == true)
			{
				// Logout runs 0.1 s later by name while message 54814 shows. GameServicesLogout
				// then refreshes the buttons after another 0.1 s.
				Invoke("GameServicesLogout", 0.1f);
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54814);
			}
			else
			{
				PopupPlatformLogin popup = PopupManager.Instance.Show<PopupPlatformLogin>(PopupManager.PopupType.PlatformLogin, Define.PopupAnimation.None, true);
				popup.InitPopup(0f);

				GameServicesManager.Instance.Login(callBackIntegration);
			}
		}
		else if (btn.gameObject.name.Equals("AppleLogin"))
		{
			// Always starts a login, since UpdatePlatformState hides this button once LoginID is
			// set.
			PopupPlatformLogin popup = PopupManager.Instance.Show<PopupPlatformLogin>(PopupManager.PopupType.PlatformLogin, Define.PopupAnimation.None, true);
			popup.InitPopup(0f);

			GameServicesManager.Instance.Login(callBackIntegration);
		}
		else if (btn.gameObject.name.Equals("Help"))
		{
			string url = TableManager.Instance.GetGameConfig("HELP_URL");
			PopupUniWebView webView = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None, true);
			webView.InitPopup(url, null);
		}
		else if (btn.gameObject.name.Equals("Cafe"))
		{
			// Link order is table string 2010038, then config LINK_GAMEHOME. If both are empty,
			// mobile opens the GLink home and other platforms do nothing.
			string url = TableManager.String(2010038);
			if (string.IsNullOrEmpty(url) == true)
			{
				url = TableManager.Instance.GetGameConfig("LINK_GAMEHOME");
			}
			if (url.Length == 0)
			{
				if (Application.isMobilePlatform == true)
				{
					GLink.sharedInstance().executeHome();
				}
			}
			else
			{
				PopupUniWebView webView = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None, true);
				webView.InitPopup(url, null);
			}
		}
		else if (btn.gameObject.name.Equals("Copy"))
		{
			// Copies the user code and shows toast 53722 at the top for 1 second.
			UniClipboard.SetText(Global.Instance.GetUserCode());

			InstanceMsg.Instance.AddMsg(53722, InstanceMsg.Position.Top, 1f);
		}
	}

	//! 게임서비스 로그아웃
	//-----------------------------------------------------
	private void GameServicesLogout()
	{
		// LoginID is cleared before Logout, so the refresh invoked 0.1 s later treats the account
		// as signed out.
		GameServicesManager.LoginID		= string.Empty;
		GameServicesManager.Instance.Logout();

		Invoke("UpdatePlatformState", 0.1f);
	}

	//! 통합 콜백
	//-----------------------------------------------------
	private void callBackIntegration(ConnectParamInput.LoginType loginType, LoginManager.LOGIN_STATE state)
	{
		// The waiting popup closes for every state, including ones that are neither fail nor
		// success.
		PopupManager.Instance.Close(PopupManager.PopupType.PlatformLogin, Define.PopupAnimation.None);

		// A failed Facebook login also ends the Facebook session through Logout(true). Every
		// failure shows 54813.
		if (state == LoginManager.LOGIN_STATE.LOGIN_FAIL)
		{
			if (loginType == ConnectParamInput.LoginType.Facebook)
			{
				FacebookManager.Instance.Logout(true);
			}

			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
		}
		else if (state == LoginManager.LOGIN_STATE.LOGIN_SUCCESS)
		{
			// The linked ID comes from the platform that signed in.
			if (loginType == ConnectParamInput.LoginType.Facebook)
			{
				Global.Instance._intergrationID = FacebookManager.UserId;
			}
			else if (loginType == ConnectParamInput.LoginType.GooglePlay || loginType == ConnectParamInput.LoginType.GameCenter)
			{
				Global.Instance._intergrationID = GameServicesManager.UserId;
			}

			// 통합 요청

			Global.Instance._intergrationType = loginType;
			
			// The login type is kept in Global so IntergrationAck can branch on it when the reply
			// arrives. The request is sent 0.1 s later.
			Invoke("SendIntergration", 0.1f);
		}
	}

	//! 통합
	//---------------------------------------------------
	private void SendIntergration()
	{
		// Only the request type, 0, is set here.
		WWWIntergration www			= WebConnector.Instance.Add<WWWIntergration>();
		www._inputParam._requestType = 0;
		www.Req();
	}

	public void IntergrationAck(IntergrationParamOutput response)
	{
		// If the platform is already linked to another account, that account's key is stored and
		// the matching handler asks with 54811 whether to switch. If it is linked to this account,
		// only Google Play asks, with 53602. Any other result counts as success: 54812 shows,
		// LoginID is set for Google Play or Game Center, and the buttons refresh after 0.1 s.
		if (response._result == WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION)
		{
			// 다른 유저의 토큰

			Global.Instance._intergrationChangeGuestID = response._baseKey;

			if (Global.Instance._intergrationType == ConnectParamInput.LoginType.Facebook)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54811, IntergrationFacebook);
			}
			else if (Global.Instance._intergrationType == ConnectParamInput.LoginType.GooglePlay)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54811, IntergrationGooglePlus);
			}
			else if (Global.Instance._intergrationType == ConnectParamInput.LoginType.GameCenter)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54811, IntergrationGameCenter);
			}
		}
		else if (response._result == WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION_SELF)
		{
			// 자신 토큰
			Global.Instance._intergrationChangeGuestID = response._baseKey;
			if (Global.Instance._intergrationType == ConnectParamInput.LoginType.GooglePlay)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53602, IntergrationGooglePlusNew);
			}
		}
		else
		{
			// OK
			if (Global.Instance._intergrationType == ConnectParamInput.LoginType.Facebook)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54812);
			}
			else if (Global.Instance._intergrationType == ConnectParamInput.LoginType.GooglePlay)
			{
				GameServicesManager.LoginID = Global.Instance._intergrationID;
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54812);
			}
			else if (Global.Instance._intergrationType == ConnectParamInput.LoginType.GameCenter)
			{
				GameServicesManager.LoginID = Global.Instance._intergrationID;
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54812);
			}

			Invoke("UpdatePlatformState", 0.1f);
		}
	}

	/// <summary>
	/// Yes adopts the other account: GuestID becomes the key from the reply, the last login becomes
	/// this Google Play ID, Facebook is logged out and the game restarts at Title. Close logs out
	/// of game services after 0.1 s and shows 54813. Any button closes the box.
	/// </summary>
	public void IntergrationGooglePlus(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			// 게스트 교체
			Global.GuestID			= Global.Instance._intergrationChangeGuestID;
			Global.LastLoginID		= Global.Instance._intergrationID;
			Global.LastLoginType	= ConnectParamInput.LoginType.GooglePlay;

			// game services로 변경
			GameServicesManager.LoginID = Global.Instance._intergrationID;

			// 페이스북 로그아웃
			FacebookManager.Instance.Logout(true);

			SceneDirector.ChangeScene("Title", SceneDirector.LoadingType.FadeEffect);
		}
		else if (btn.gameObject.name.Equals("Close"))
		{
			// 로그아웃
			Invoke("GameServicesLogout", 0.1f);

			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
		}
		MsgBox.Instance.Close(obj);
	}
	/// <summary>
	/// Same steps as IntergrationGooglePlus, reached from the self-linked reply.
	/// </summary>
	public void IntergrationGooglePlusNew(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			// 게스트 교체
			Global.GuestID			= Global.Instance._intergrationChangeGuestID;
			Global.LastLoginID		= Global.Instance._intergrationID;
			Global.LastLoginType	= ConnectParamInput.LoginType.GooglePlay;

			// game services로 변경
			GameServicesManager.LoginID = Global.Instance._intergrationID;

			// 페이스북 로그아웃
			FacebookManager.Instance.Logout(true);

			SceneDirector.ChangeScene("Title", SceneDirector.LoadingType.FadeEffect);
		}
		else if (btn.gameObject.name.Equals("Close"))
		{
			// 로그아웃
			Invoke("GameServicesLogout", 0.1f);

			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
		}
		MsgBox.Instance.Close(obj);
	}
	/// <summary>
	/// Yes switches the account as the Google Play handler does, but records GameCenter. Close only
	/// clears LoginID and refreshes, without calling Logout.
	/// </summary>
	public void IntergrationGameCenter(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			// 게스트 교체
			Global.GuestID			= Global.Instance._intergrationChangeGuestID;
			Global.LastLoginID		= Global.Instance._intergrationID;
			Global.LastLoginType	= ConnectParamInput.LoginType.GameCenter;
			
			GameServicesManager.LoginID = Global.Instance._intergrationID;

			// 페이스북 로그아웃
			FacebookManager.Instance.Logout(true);

			SceneDirector.ChangeScene("Title", SceneDirector.LoadingType.FadeEffect);
		}
		else if (btn.gameObject.name.Equals("Close"))
		{
			// 로그아웃
			GameServicesManager.LoginID = string.Empty;
			Invoke("UpdatePlatformState", 0.1f);

			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
		}
		MsgBox.Instance.Close(obj);
	}
	/// <summary>
	/// Yes takes the other account's key and schedules a game services logout before the scene
	/// change. Close ends the Facebook session and sets the one-shot flag so the refresh shows the
	/// login text.
	/// </summary>
	public void IntergrationFacebook(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			// 게스트 교체
			Global.GuestID			= Global.Instance._intergrationChangeGuestID;

			// 게임서비스 로그아웃
			Invoke("GameServicesLogout", 0.1f);

			Global.LastLoginID		= Global.Instance._intergrationID;
			Global.LastLoginType	= ConnectParamInput.LoginType.Facebook;

			SceneDirector.ChangeScene("Title", SceneDirector.LoadingType.FadeEffect);
		}
		else if (btn.gameObject.name.Equals("Close"))
		{
			// 로그아웃
			FacebookManager.Instance.Logout(true);
			_isFacebookLogout = true;
			Invoke("UpdatePlatformState", 0.1f);

			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
		}
		MsgBox.Instance.Close(obj);
	}

	/// <summary>
	/// Yes clears GuestID and reinitializes WebConnector before restarting at Title; any button
	/// closes the box.
	/// </summary>
	public void callCreate(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			Global.GuestID = string.Empty;
			WebConnector.Instance.init();
			SceneDirector.ChangeScene( "Title", SceneDirector.LoadingType.FadeEffect );
		}
		MsgBox.Instance.Close(obj);
	}
}
