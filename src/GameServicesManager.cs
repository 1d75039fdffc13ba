/*
 * Wraps the native plugin's game services (sign-in, sign-out, achievements) behind a lazily
 * created singleton that survives scene loads. Login stores the caller's delegate. Every outcome
 * then funnels into UpdateState: unavailable services, an already authenticated user, or the
 * Authenticate callback. UpdateState schedules GotoUpdateState 0.1 s later, which hands the result
 * to the delegate and clears it. On a successful login outside iOS, achievements are initialised
 * first, and SuccessInitAchievements re-enters UpdateState once that finishes. Showing and
 * reporting achievements silently do nothing until the user is authenticated and the achievement
 * manager is initialised.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class GameServicesManager : MonoBehaviour {
    /// <summary>
    /// Host object created on first access to Instance; it is marked DontDestroyOnLoad, so the
    /// manager and its AchievementManager component persist across scene changes.
    /// </summary>
    private static GameObject _container;
    public static GameServicesManager Instance
    {
        get
        {
            // First access builds the host and runs InitGameServicesManager, so
            // _achievementManager exists before any other member of the instance is used.
            if (_instance == null)
            {
                _container = new GameObject("GameServicesManager");
                DontDestroyOnLoad(_container);
                _instance = _container.AddComponent(typeof(GameServicesManager)) as GameServicesManager;
                _instance.InitGameServicesManager();
            }
            return _instance;
        }
    }
    private static GameServicesManager _instance = null;

    private AchievementManager _achievementManager;
    /// <summary>
    /// Callback from the latest Login call; GotoUpdateState invokes it at most once and then nulls
    /// it, so a later result without a new Login reaches nobody.
    /// </summary>
    private LoginManager.LoginDelegate _delegate;
    /// <summary>
    /// Result handed to _delegate; it is set just before GotoUpdateState is scheduled.
    /// </summary>
    private LoginManager.LOGIN_STATE _lastState;

    /// <summary>
    /// Persisted game-service id, empty when unset; LoginManager compares it with UserId to decide
    /// whether the account changed.
    /// </summary>
    public static string LoginID { get { return Option.GetOption( Option.OptionType.GameServiceID, string.Empty ); }
        set { Option.SetOption( Option.OptionType.GameServiceID, value ); } 
    }
    public static string UserId
    {
        get {
            return NPBinding.GameServices.LocalUser.Identifier;
        }
    }

    public string nickname
    {
        get{
            return NPBinding.GameServices.LocalUser.Name;
        }
    }


    public void InitGameServicesManager()
    {
        _achievementManager = gameObject.AddComponent<AchievementManager>();

        clearAchievements();
    }

    private void UpdateState(LoginManager.LOGIN_STATE state)
    {
        // If not finished achievements update, then init
	    if (state == LoginManager.LOGIN_STATE.LOGIN_SUCCESS && !_achievementManager.IsInit() && Application.platform != RuntimePlatform.IPhonePlayer) {
	        Invoke("initAchievements", 0.1f);
	        return;
	    }

	    _lastState = state;
		// Invoke looks the method up by name, so renaming GotoUpdateState breaks this silently.
		Invoke("GotoUpdateState", 0.1f);
	}

	private void GotoUpdateState()
	{
		if(_delegate != null)
		{
		    // The delegate is only called on Android or iPhone; on any other platform the result
		    // is dropped, yet the delegate is still cleared below.
		    if (Application.platform == RuntimePlatform.Android)
            {
		        _delegate(ConnectParamInput.LoginType.GooglePlay, _lastState);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
		        _delegate(ConnectParamInput.LoginType.GameCenter, _lastState);
            }
		}
		_delegate = null;
	}

    private bool IsAvailable()
    {
        return NPBinding.GameServices.IsAvailable();
    }

    public bool IsAuthenticated()
    {
        return NPBinding.GameServices.LocalUser.IsAuthenticated;
    }

    public void Login(LoginManager.LoginDelegate _del)
    {
        // State and delegate are set before any check, so each deferred path below reports to this
        // caller.
        _lastState = LoginManager.LOGIN_STATE.NONE;
        _delegate = _del;

        if (!IsAvailable())
        {
            Log.UserDebugTest( "IsAvailable() == false");
            Log.Normal("IsAvailable() == false");
            // NotAvailableLogin reports LOGIN_FAIL after 0.1 s, and UpdateState adds another 0.1 s
            // before the delegate fires.
            Invoke("NotAvailableLogin", 0.1f);
            return;
        }

        if (IsAuthenticated())
        {
            Log.Normal("GameServicesManager.Login 1");
            Invoke("IsAuthenticatedLogin", 0.1f);
            return;
        }

        Log.Normal("GameServicesManager.Login 2");

        NPBinding.GameServices.LocalUser.Authenticate( (success, error) =>
		{
			// The error text is only logged; the success flag alone decides the reported state.
			if (!string.IsNullOrEmpty(error))
			{
                Log.UserDebugTest( "GameServices Authenticate Error  = " + error);
                Log.Normal("GameServices Authenticate Error  = " + error);
			}

			if (success)
			{
                Log.Normal(string.Format("Local user details= {0}.", NPBinding.GameServices.LocalUser));

                if (Application.platform == RuntimePlatform.Android)
                {
                    WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
                    if (worldScene != null)
                    {
                        worldScene._globalMenu.refreshPlatformUI();
                    }
                }

                UpdateState(LoginManager.LOGIN_STATE.LOGIN_SUCCESS);
			}
			else
			{
                UpdateState(LoginManager.LOGIN_STATE.LOGIN_FAIL);
			}
		});


    }

    private void NotAvailableLogin()
    {
        UpdateState(LoginManager.LOGIN_STATE.LOGIN_FAIL);
    }

    private void IsAuthenticatedLogin()
    {
        UpdateState(LoginManager.LOGIN_STATE.LOGIN_SUCCESS);
    }

    public void Logout()
    {

        // A successful sign-out refreshes the world menu and clears achievements; LoginID and
        // _delegate are left untouched.
        NPBinding.GameServices.LocalUser.SignOut(( success, error ) => {
            if (!string.IsNullOrEmpty(error))
            {
                Log.UserDebugTest( "GameServices SignOut Error = " + error);
                Log.Normal("GameServices SignOut Error = " + error);
            }

            if (success)
            {
                WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
                if( worldScene != null )
                {
                    worldScene._globalMenu.refreshPlatformUI();
                }
                GameServicesManager.Instance.clearAchievements();
                Log.Normal("Local user is signed out successfully!");
            }
            else
            {
                Log.Normal("Request to signout local user failed.");
                Log.Normal(string.Format("Error= {0}.", error.GetPrintableString()));
            }
        });
    }

    public void LoadFriends()
    {

    }

    /// <summary>
    /// Init achievements status
    /// </summary>
    public void initAchievements()
    {
        LoginScene.ChangeStateLabel(100025);

        // If the user is no longer authenticated, achievement init is skipped and success is
        // reported directly. This goes around UpdateState, which would otherwise schedule init
        // again.
        if( !IsAuthenticated())
        {
            _lastState = LoginManager.LOGIN_STATE.LOGIN_SUCCESS;
            Invoke("GotoUpdateState", 0.1f);
            return;
        }

		// SuccessInitAchievements is passed as the completion callback and re-enters UpdateState.
		_achievementManager.init(SuccessInitAchievements);
	}

    public void clearAchievements()
    {
        _achievementManager.Clear();
    }

    /// <summary>
    /// Raises the success init achievements event.
    /// </summary>
    public void SuccessInitAchievements()
    {
        UpdateState(LoginManager.LOGIN_STATE.LOGIN_SUCCESS);
    }

    /// <summary>
    /// Shows the achievements UI.
    /// </summary>
    public void ShowAchievementsUI()
    {
        // Each guard returns silently, so calls made before login or before achievement init are
        // simply lost.
        if (!IsAuthenticated())
        {
            return;
        }

        if (_achievementManager == null)
        {
            return;
        }

        if (!_achievementManager.IsInit())
        {
            return;
        }

        _achievementManager.ShowAchievementsUI();
    }

    /// <summary>
    /// addCount defaults to 1 and is forwarded as the progress step for the achievement type.
    /// </summary>
    public void ReportAchievement(DesignAchievement.eAchievementType type, int addCount = 1)
    {
        if (!IsAuthenticated())
        {
            return;
        }

        if (_achievementManager == null)
        {
            return;
        }

        if (!_achievementManager.IsInit())
        {
            return;
        }

        _achievementManager.ReportProgressWithGlobalID(type, addCount);
    }
}
