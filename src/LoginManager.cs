/*
 * Chooses and chains login providers (guest, Facebook, Google Play or Game Center), then logs into
 * the game server through WebConnector. Login records the type on Global and starts the matching
 * path 0.1 s later. StartGameServicesLogin picks a provider from the stored ids. Each provider
 * reports back through callBackLoginState, which either falls back to another provider or calls
 * LoginToServer with the chosen id. LoginToServer stores LastLoginID and LastLoginType before
 * WebConnector.Instance.Login, so later attempts can reuse them. An empty id shows a message box
 * whose button signs out and returns to the Title scene.
 */
using System;
using UnityEngine;


public class LoginManager : MonoBehaviour {
    /// <summary>
    /// NONE marks a login still pending; callBackLoginState acts only on LOGIN_FAIL and
    /// LOGIN_SUCCESS.
    /// </summary>
    public enum LOGIN_STATE
    {
        NONE = 0,
		LOGIN_FAIL,
		LOGIN_SUCCESS,
    }

    /// <summary>
    /// Callback signature passed to FacebookManager.Login and GameServicesManager.Login; both
    /// report through callBackLoginState.
    /// </summary>
    public delegate void LoginDelegate(ConnectParamInput.LoginType loginType, LOGIN_STATE state);


    private static LoginManager	 _instance = null;
    private static GameObject _container;
    public static LoginManager Instance
    {
        get
        {
            // Lazily creates the host object; unlike GameServicesManager.Instance, it does not
            // call DontDestroyOnLoad.
            if (_instance == null)
            {
                _container = new GameObject("LoginManager");
                _instance = _container.AddComponent(typeof(LoginManager)) as LoginManager;
            }
            return _instance;
        }
    }

    // for guest login
    public void InitLoginManager()
    {
        MakeGuestID();
        Log.Normal("Init Login Manager");
    }

	private void LoginToServer(string id)
    {
        Log.Normal("LoginToServer : " + id);
        Log.UserDebugTest("LoginToServer Type : " + Global.Instance._loginType + "  ID : " + id);
        // With no id nothing is stored; the box's button runs callBackTitle, which sends the
        // player back to the Title scene.
        if (string.IsNullOrEmpty(id))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53752, callBackTitle);
            return;
        }

        Log.Normal("LoginToServer 3 : " + id);
        // Stored before the server call, so ReLoginToServer and the fallback branches can later
        // reuse the same id and type.
        Global.LastLoginID = id;
        Global.LastLoginType = Global.Instance._loginType;

        Log.Normal("LoginToServer 4 : " + id);
    	WebConnector.Instance.Login();

        Log.Normal("LoginToServer 5 : " + id);
    }

    private void ReLoginToServer()
    {
        // Retries with the stored id; if none is stored, LoginToServer shows the error box.
        LoginToServer(Global.LastLoginID);
    }

    /// <summary>
    /// 로그인 시도. 로그인 타입에 맞게 로그인 시도한다.
    /// 로그인이 성공and 서버 연결 성공하면, 로그인 프로세스 완료
    /// </summary>
    /// <param name="loginType"></param>
    public void Login(ConnectParamInput.LoginType loginType)
    {
        Log.Normal("LoginType "+loginType);
        // Set before the deferred start because LoginToServer copies it into LastLoginType.
        Global.Instance._loginType = loginType;

        if (loginType == ConnectParamInput.LoginType.Guest)
        {
            // Invoke resolves these methods by name after 0.1 s, so they must keep these exact
            // names.
            Invoke("StartGuestLogin", 0.1f);
        }
        else
        {
            Invoke("StartGameServicesLogin", 0.1f);
        }
    }

    public void MakeGuestID()
    {
        // A GUID is only generated when no guest id exists, so repeated guest logins reuse the
        // same id.
        if (Global.GuestID.Length == 0)
        {
            Global.GuestID = System.Guid.NewGuid().ToString();
        }
    }

    private void StartGuestLogin()
    {
        Global.Instance._loginType = ConnectParamInput.LoginType.Guest;
        LoginToServer(Global.GuestID);
    }

    private void StartGameServicesLogin()
    {
            // Branches are checked in order. First, Facebook is used if it is logged in, no
            // game-service id is stored and the last login was that Facebook user. Next, Facebook
            // is used if any Facebook token exists. Then game services are used on a first-ever
            // login or when a game-service id is linked. Otherwise the last id and type are reused
            // directly. Example: LastLoginID "abc", empty LoginID and no Facebook token lead to
            // the fifth branch, which sends "abc" with LastLoginType.
            if ( FacebookManager.IsLogin
                && GameServicesManager.LoginID.Length == 0 
                && Global.LastLoginID == FacebookManager.UserId ) // 페북로그인이 마지막 로그인상태.
            {
                FacebookManager.Instance.Login(Instance.callBackLoginState);
            }
            else if (FacebookManager.Instance.HasToken())
            {
                FacebookManager.Instance.Login(Instance.callBackLoginState);
            }
            else if (Global.LastLoginID.Length == 0) // 처음 로그인 인경우
            {
                GameServicesManager.Instance.Login(Instance.callBackLoginState);
            }
            else if (GameServicesManager.LoginID.Length > 0) // 게임서비스  && 처음로그인이 아닌경우
            {
                GameServicesManager.Instance.Login(Instance.callBackLoginState); // == delegate = LoginManager.callBackLoginState
            }
        else if (Global.LastLoginID.Length > 0) // 웹 로그인 ( 원하는값이 아닐경우에는 webpage 에서 return 시켜준다. callback 으로 )
        {
            Global.Instance._loginType = Global.LastLoginType;
            LoginToServer(Global.LastLoginID);
        }
        else
        {
            Login(ConnectParamInput.LoginType.Guest);
        }
    }

    private void StartGameServicesLoginForJapan()
    {
        // Same order as StartGameServicesLogin minus the first-login branch, so with no stored ids
        // it falls through to a guest login instead of game services.
        if ( FacebookManager.IsLogin
            && GameServicesManager.LoginID.Length == 0
            && Global.LastLoginID == FacebookManager.UserId )
        {
            FacebookManager.Instance.Login(Instance.callBackLoginState);
        }
        else if (FacebookManager.Instance.HasToken())
        {
            FacebookManager.Instance.Login(Instance.callBackLoginState);
        }
        else if (GameServicesManager.LoginID.Length > 0)
        {
            GameServicesManager.Instance.Login(Instance.callBackLoginState);
        }
        else if (Global.LastLoginID.Length > 0)
        {
            Global.Instance._loginType = Global.LastLoginType;
            LoginToServer(Global.LastLoginID);
        }
        else
        {
            Login(ConnectParamInput.LoginType.Guest);
        }
    }

    private void StartGuestLoginForMainLoginFailed()
    {
        // The box shows common string 100009, and its button starts the guest login through
        // GuestLoginForMainLoginFailed.
        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.CommonString(100009), GuestLoginForMainLoginFailed);
    }

    public void GuestLoginForMainLoginFailed(GameObject popupObj, UIButton btn)
    {
        // The guest login is started before the popup is closed.
        Login(ConnectParamInput.LoginType.Guest);
        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Central result handler for every provider; on failure it picks the next fallback, on success
    /// it picks the id sent to the server.
    /// </summary>
    public void callBackLoginState(ConnectParamInput.LoginType loginType, LOGIN_STATE state )
    {
        Log.Normal( "callBackLoginState  " + loginType + "  " + state );
        if (state == LOGIN_STATE.LOGIN_FAIL)
        {
            // 로그인 실패
            if (loginType == ConnectParamInput.LoginType.Facebook)
            {
                // After a Facebook failure, Facebook is logged out. The handler then tries linked
                // game services, then the last stored login, and finally a guest login.
                FacebookManager.Instance.Logout(true);
                if (GameServicesManager.LoginID.Length > 0)
                {
                    GameServicesManager.Instance.Login(Instance.callBackLoginState);
                }
                else if (Global.LastLoginID.Length > 0)
                {
                    Global.Instance._loginType = Global.LastLoginType;
                    LoginToServer(Global.LastLoginID);
                }
                else
                {
                    Login(ConnectParamInput.LoginType.Guest);
                }
            }
            else if (loginType == ConnectParamInput.LoginType.GooglePlay || loginType == ConnectParamInput.LoginType.GameCenter)
            {
                // Clearing LoginID keeps StartGameServicesLogin from choosing game services again.
                // The fallbacks are the last login, then the Facebook user, then a prompt offering
                // a guest login.
                GameServicesManager.LoginID = string.Empty;

                if (Global.LastLoginID.Length > 0)
                {
                    Global.Instance._loginType = Global.LastLoginType;
                    LoginToServer(Global.LastLoginID);
                }
                else if (FacebookManager.IsLogin)
                {
                    Global.Instance._loginType = ConnectParamInput.LoginType.Facebook;
                    LoginToServer(FacebookManager.UserId);
                }
                else
                {
                    StartGuestLoginForMainLoginFailed();
                }
            }
        }
        else if (state == LOGIN_STATE.LOGIN_SUCCESS)
        {
            // 로그인 성공

            AnalyticsIntegration.Instance.LogFirstTimeExperience( "join_complete" );
            // On Facebook success with a linked game-service id, the handler chains into the
            // game-services login, whose success comes back here and logs the analytics event
            // again. Without that id, the Facebook user id goes to the server.
            if (loginType == ConnectParamInput.LoginType.Facebook)
            {
                Log.Normal("callBackLoginState 1" + GameServicesManager.LoginID); 
                if (GameServicesManager.LoginID.Length > 0)
                {
                    GameServicesManager.Instance.Login(Instance.callBackLoginState);
                }
                else
                {
                    Log.Normal("callBackLoginState 1-2" + FacebookManager.UserId);
                    Global.Instance._loginType = ConnectParamInput.LoginType.Facebook;
                    LoginToServer(FacebookManager.UserId);
                }
            }
            else if (loginType == ConnectParamInput.LoginType.GooglePlay || loginType == ConnectParamInput.LoginType.GameCenter)
            {
                Log.Normal( "callBackLoginState 2" + GameServicesManager.LoginID );
                if (GameServicesManager.LoginID == null)
                {
                    Log.Normal("callBackLoginState 2-1 is Null");
                }
                else {
                    Log.Normal("callBackLoginState 2-1 is not Null");
                }
				string id = string.Empty; 
				// Both branches send the current UserId. The first also logs out Facebook when the
				// stored id belongs to another account. Example: stored "A" and current user "B"
				// log out Facebook, and LoginID becomes "B".
				if( GameServicesManager.LoginID.Length > 0 && GameServicesManager.LoginID != GameServicesManager.UserId ) // 최초 게임서비스에 아이디를 연결 시키기.
				{
                    Log.Normal( "callBackLoginState 2-2"+GameServicesManager.UserId );
                    FacebookManager.Instance.Logout(true);
					id = GameServicesManager.UserId;
				}
                else {
                    Log.Normal("callBackLoginState 2-3"+GameServicesManager.UserId);

					id = GameServicesManager.UserId;
                }
                Log.Normal("callBackLoginState 2-4"+id);

                GameServicesManager.LoginID = id;
                Log.Normal("callBackLoginState 2-5"+GameServicesManager.UserId);
                // The login type comes from the platform, not from loginType; on other platforms
                // the previous _loginType is kept.
                if (Application.platform == RuntimePlatform.Android)
                {
                    Global.Instance._loginType = ConnectParamInput.LoginType.GooglePlay;
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Global.Instance._loginType = ConnectParamInput.LoginType.GameCenter;
                }

                LoginToServer(id);
            }
        }
    }

    public void callBackTitle(GameObject obj, UIButton btn)
    {
        // Signs out of game services only if authenticated, resets WebConnector, then loads Title
        // with a fade and closes the box.
        if (GameServicesManager.Instance.IsAuthenticated())
        {
            GameServicesManager.Instance.Logout();
        }
        WebConnector.Instance.init();
        SceneDirector.ChangeScene("Title", SceneDirector.LoadingType.FadeEffect);
        MsgBox.Instance.Close(obj);
    }
}
