using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Facebook sign-in through the Facebook SDK and the list of friends who play the game. A cancelled
/// login reports LOGIN_FAIL and the callers fall back to their other logins.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	/// <summary>
	/// A Facebook friend who has the app. The game fields are filled once the server has answered
	/// for the friend's user key (WWWGetFriendsInfo).
	/// </summary>
	public class Friend
	{
		public string _userKey = string.Empty;
		public string _nickname = string.Empty;
		/// <summary>
		/// Encrypted photo URL.
		/// </summary>
		public string _imageUrl = string.Empty;

		public bool _isLoadServerData = false;
		/// <summary>
		/// -1 when the friend has never played.
		/// </summary>
		public int _userId = -1;
		public string _userName = string.Empty;
		public int _honorPoint;
		public DateTime _lastLogoutTime;
		public int _ranking;
		public int _titleId;
	}

	public delegate void RefreshFriendListDelegate(bool success);

	private static FacebookManager _instance = null;
	private static GameObject _container;
	public static FacebookManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_container = new GameObject("FacebookManager");
				DontDestroyOnLoad(_container);
				_instance = _container.AddComponent(typeof(FacebookManager)) as FacebookManager;
			}
			return _instance;
		}
	}

	private static bool _isLogin = false;
	private static string _userId = string.Empty;

	public static bool IsLogin { get { return _isLogin; } }
	/// <summary>
	/// The signed-in Facebook user id, empty when nobody is signed in.
	/// </summary>
	public static string UserId { get { return _userId; } }

	/// <summary>
	/// Seconds until the friend list is due for a refresh; 0 or less means now.
	/// </summary>
	public float _refreshFriendsInfoTime = 0f;

	private List<Friend> _appFriendList = new List<Friend>();
	private LoginManager.LoginDelegate _delegate;

	/// <summary>
	/// A saved access token logs in without asking.
	/// </summary>
	public bool HasToken()
	{
		return FB.IsLoggedIn;
	}

	/// <summary>
	/// The result reaches the delegate 0.1 s later, never from inside Login.
	/// </summary>
	public void Login(LoginManager.LoginDelegate del)
	{
		_delegate = del;

		FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, OnLogin);
	}

	private void OnLogin(ILoginResult result)
	{
		_isLogin = !result.Cancelled;
		_userId = _isLogin ? AccessToken.CurrentAccessToken.UserId : string.Empty;
		Log.Normal("FacebookManager.Login : " + (_isLogin ? _userId : "cancelled"));

		Invoke("LoginResult", 0.1f);
	}

	private void LoginResult()
	{
		LoginManager.LoginDelegate del = _delegate;
		_delegate = null;

		if (del != null)
			del(ConnectParamInput.LoginType.Facebook, _isLogin ? LoginManager.LOGIN_STATE.LOGIN_SUCCESS : LoginManager.LOGIN_STATE.LOGIN_FAIL);
	}

	/// <summary>
	/// Ends the session and forgets the friend list. isForce is true when the game ends it on its
	/// own (failed login, account change) rather than on the player's request; both end the same way.
	/// </summary>
	public void Logout(bool isForce)
	{
		Log.Normal("FacebookManager.Logout " + isForce);

		FB.LogOut();
		_isLogin = false;
		_userId = string.Empty;
		_appFriendList.Clear();
		_refreshFriendsInfoTime = 0f;
	}

	private void Update()
	{
		_refreshFriendsInfoTime -= Time.deltaTime;
	}

	/// <summary>
	/// Reloads the app friends (Facebook friends who play the game) from the Graph API, their game
	/// records to be fetched again; the next reload is due in RefreshFriendsInterval seconds. On a
	/// failure the list stays as it is.
	/// </summary>
	public void RefreshFriendList(RefreshFriendListDelegate del)
	{
		FB.API("/me/friends?fields=id,name", HttpMethod.GET, result =>
		{
			bool success = result.Error == null;
			if (success)
			{
				_appFriendList.Clear();
				foreach (object entry in (List<object>)result.ResultDictionary["data"])
				{
					IDictionary<string, object> data = (IDictionary<string, object>)entry;
					_appFriendList.Add(new Friend { _userKey = (string)data["id"], _nickname = (string)data["name"] });
				}
				_refreshFriendsInfoTime = RefreshFriendsInterval;
			}
			del(success);
		});
	}

	private const float RefreshFriendsInterval = 600f;

	/// <summary>
	/// Opens Facebook's invite dialog with the game's home page link.
	/// </summary>
	public void RequestFriendInvite()
	{
		FB.Mobile.AppInvite(new Uri(TableManager.Instance.GetGameConfig("LINK_GAMEHOME")));
	}

	public int GetAppFriendCount()
	{
		return _appFriendList.Count;
	}

	public List<Friend> GetAppFriendList()
	{
		return _appFriendList;
	}

	/// <summary>
	/// Null when the index is outside the list.
	/// </summary>
	public Friend GetAppFriendFromIndex(int index)
	{
		if (index < 0 || index >= _appFriendList.Count)
			return null;

		return _appFriendList[index];
	}

	/// <summary>
	/// The friend with this user key, or null.
	/// </summary>
	public Friend GetAppFriend(string userKey)
	{
		return _appFriendList.Find(friend => friend._userKey == userKey);
	}
}
