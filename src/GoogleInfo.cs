using UnityEngine;

/// <summary>
/// Makes the object it sits on a button that toggles a submenu with sign-in, sign-out and
/// achievement buttons for the game services login. init must run first: it finds or adds a
/// GlobalSubMenu on the given object, hides it, routes its buttons to Message and shows Sign or
/// SignOut by login state. A successful login stores the login type, and for Google Play the user
/// ID, in Global, then sends a WWWIntergration request; IntergrationAck takes the server's reply.
/// When the reply says the account is already linked, a two-button box asks the user, and Yes
/// stores the linked IDs and returns to the Title scene, while Close logs out.
/// </summary>
public class GoogleInfo : MonoBehaviour {

	GlobalSubMenu	_subMenu = null;
		
	public void init(GameObject subMenu)
	{
		_subMenu 	= subMenu.GetComponent<GlobalSubMenu>();
	
		if(_subMenu == null)
			_subMenu 	= subMenu.AddComponent<GlobalSubMenu>();
		
		_subMenu.gameObject.SetActive(false);
		
		SceneDirector.BuildButtonMessage(_subMenu.gameObject, this, "Message");
		
		refreshUI();
	}
	
	public void refreshUI()
	{
		if(null == _subMenu)
			return;

		// Exactly one of Sign and SignOut is visible, chosen by the current authentication state.
		_subMenu.transform.Find("Sign").gameObject.SetActive(!GameServicesManager.Instance.IsAuthenticated());
		_subMenu.transform.Find("SignOut").gameObject.SetActive(GameServicesManager.Instance.IsAuthenticated());
	}
	
	void OnPress(bool isPressed)
	{
		// Acts on release; it uses the submenu set by init.
		if(false == isPressed)
		{
			_subMenu.ToggleMenu();
		}
	}
	
	void Message(UIButton btn)
	{
		if(btn.name.Equals("Sign"))
		{ // 구글 플러스 로그인
			// The login popup opens before Login starts, and callBackIntegration closes it
			// whatever the result.
			PopupPlatformLogin login = PopupManager.Instance.Show<PopupPlatformLogin>(PopupManager.PopupType.PlatformLogin, Define.PopupAnimation.None, true);
			login.InitPopup();
			
			GameServicesManager.Instance.Login(callBackIntegration);
		}
		else if(btn.name.Equals("SignOut"))
		{ // 로그아웃 처리
			// Logout runs 0.1 seconds later through Invoke by method name, so renaming
			// GameServicesLogout would stop it without an error.
			Invoke("GameServicesLogout", 0.1f);
		}
		else if(btn.name.Equals("Achievement"))
		{ // 업적 보기
			GameServicesManager.Instance.ShowAchievementsUI();
		}
	}
	
	// 구글 로그 아웃
	void GameServicesLogout()
	{
		// The stored login ID is cleared before the service logout.
		GameServicesManager.LoginID = string.Empty;
		GameServicesManager.Instance.Logout();	
	}
	
	// 구~글 로그인 결과 
	void callBackIntegration(ConnectParamInput.LoginType loginType, LoginManager.LOGIN_STATE state)
	{
		PopupManager.Instance.Close(PopupManager.PopupType.PlatformLogin, Define.PopupAnimation.None);
		
		if(state == LoginManager.LOGIN_STATE.LOGIN_FAIL)
		{ //로그인 취소, 실패 
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One , 54813);
		}
		else if(state == LoginManager.LOGIN_STATE.LOGIN_SUCCESS)
		{
			// Only a Google Play login sets the integration ID; other types keep whatever value
			// was there.
			if(loginType == ConnectParamInput.LoginType.GooglePlay)
			{
				// 구글 로그인 아이디 셋팅
				Global.Instance._intergrationID = GameServicesManager.UserId;
			}
			
			Global.Instance._intergrationType = loginType;
			
			WWWIntergration www = WebConnector.Instance.Add <WWWIntergration> ();	
			www._inputParam._requestType = 2;
			www.Req( );
		}
	}
	
	public void IntergrationAck(IntergrationParamOutput response)
	{
		// Both "already linked" results store the server's base key as the guest ID to switch to
		// if the user agrees.
		if(response._result == WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION)
		{ // \n이전에 게스트 플레이로 플레이 한 내역이 확인 되었습니다.
		  // \n 기존의 유저 데이터를 계속 진행하시겠습니까?
			Global.Instance._intergrationChangeGuestID = response._baseKey;

			if(Global.Instance._intergrationType == ConnectParamInput.LoginType.GooglePlay)
			{
				// 구글
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54811, IntergrationGooglePlus);
			}		
		}
		else if(response._result == WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION_SELF)
		{ // \n이전에 계정 불러오기를 통해 동일계정이 등록되어 있습니다.
		  // \n이전에 등록된 계정으로 재로그인 하시겠습니까?
			Global.Instance._intergrationChangeGuestID = response._baseKey;

			if(Global.Instance._intergrationType == ConnectParamInput.LoginType.GooglePlay)
			{
				// 구글
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53602, IntergrationGooglePlusNew);
			}
		}
		else
		{
			// Any other result is handled as a finished link: the login ID is saved for Google
			// Play and the Sign and SignOut buttons are refreshed.
			if(Global.Instance._intergrationType == ConnectParamInput.LoginType.GooglePlay)
			{
				GameServicesManager.LoginID = Global.Instance._intergrationID;
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One , 54812);
			}
			
			refreshUI();
		}
	}
	
	public void IntergrationGooglePlus(GameObject obj, UIButton btn)
	{
		// Yes stores the server's guest key and the Google Play ID as the last login, signs out of
		// Facebook and goes to the Title scene.
		if(btn.gameObject.name.Equals("Yes"))
		{ // 구글 통합 처리를 계속 진행합니다.
			Global.GuestID = Global.Instance._intergrationChangeGuestID;
			Global.LastLoginID = Global.Instance._intergrationID;
			Global.LastLoginType = ConnectParamInput.LoginType.GooglePlay;
			GameServicesManager.LoginID = Global.Instance._intergrationID;
			FacebookManager.Instance.Logout(true);
			
			// 타이틀 씬으로 이동
			SceneDirector.ChangeScene("Title", SceneDirector.LoadingType.FadeEffect);				
		}
		else if(btn.gameObject.name.Equals("Close"))
		{
			// 구글 로그인 아이디 로그아웃 처리
			Invoke("GameServicesLogout", 0.1f);
			
			// \n구글 +1 아이디 로그인에 실패하였습니다.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One , 54813);
		}
		
		// The box is closed whichever button was pressed.
		MsgBox.Instance.Close(obj);
	}
	
	public void IntergrationGooglePlusNew(GameObject obj, UIButton btn)
	{
		// Same handling as IntergrationGooglePlus, for the case where the same account was linked
		// before.
		if(btn.name.Equals("Yes"))
		{ // 통합 처리를 계속 진행합니다.
			Global.GuestID = Global.Instance._intergrationChangeGuestID;
			Global.LastLoginID = Global.Instance._intergrationID;
			Global.LastLoginType = ConnectParamInput.LoginType.GooglePlay;
			GameServicesManager.LoginID = Global.Instance._intergrationID;
			FacebookManager.Instance.Logout(true);
			
			// 타이틀 씬으로 이동
			SceneDirector.ChangeScene("Title", SceneDirector.LoadingType.FadeEffect);				
		}
		else if(btn.name.Equals("Close"))
		{
			// 구글 로그인 아이디 로그아웃 처리
			Invoke("GameServicesLogout", 0.1f);
			
			// \n구글 로그인 아이디에 실패하였습니다.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One , 54813);
		}
		
		// The box is closed whichever button was pressed.
		MsgBox.Instance.Close(obj);
	}
}
