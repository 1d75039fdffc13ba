/*
 * Performs the login handshake and seeds the client's session and player state from the server
 * reply. Req takes the user key and login type saved from the last login and reports an OS string
 * and model name, which are fixed values in the editor and SystemInfo values on a device. Ack
 * turns an invalid-platform reply into an account move prompt. On success it stores the request
 * key, copies player values into Global.Instance._GameData, converts epoch-millisecond doubles
 * into DateTime values, signs guests out of external logins, starts analytics and ads, and then
 * asks for a name or switches to the World scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ConnectParamInput : WWWParamInput
{
	/// <summary>
	/// Values are numbered implicitly: Guest 0, Facebook 1, GooglePlay 2, GameCenter 3, Size 4.
	/// </summary>
	public enum LoginType : int
	{
		Guest = 0,
		Facebook,
		GooglePlay,
		GameCenter,
		Size,
	};
	public LoginType _loginType;
	public String _userKey;
	public String _osType;
	public String _modelName;
	public ConnectParamInput()
	{

	}
}

public class ConnectParamOutPut : WWWParamOutput
{
	public String _requestKey;
	public ConnectParamInput.LoginType _loginType;
	public String _userKey;
	public Boolean _bCreated;
	public byte _userState;
	public String _userName;
	public long _gold;
	public int _cash;
	public int _eventCash;
	public int _accumRealMoney;
	public short _actionPoint;
	public short _pvpActionPoint;
	public String _strPvpActionPointUpdateTime;
	/// <summary>
	/// JsonUtility does not fill DateTime fields, so each time arrives in the matching Double field
	/// as milliseconds since 1970-01-01, and Ack derives the DateTime from it.
	/// </summary>
	public DateTime _createTime;
	public double _createTimeDouble;
	public DateTime _lastLogoutTime;
	public double	_lastLogoutTimeDouble;
	public short _characterStorageMax;
	public short _monsterStorageMax;
	public short _itemStorageMax;
	public int _honorPoint;
	public int _maxHonorPoint;
	public int _industryPoint;
	public int _maxIndustryPoint;
	public int _guildId;
	public short _auctionActionPoint;
	public DateTime _auctionActionPointUpdateTime;
	public double _auctionActionPointUpdateTimeDouble;
	public short _industryActionPoint;
	public int _exploreActionPoint;
	public DateTime _exploreActionPointUpdateTime;
	public double _exploreActionPointUpdateTimeDouble;

	public int _newBossAP;
	public DateTime _newBossAPTime;
	public double _newBossAPTimeDouble;

	public String _aosPublicKey;
	public String _aosPayLoad;
	public String _makeGuestKey;
	public Boolean _isGuest;
	/// <summary>
	/// Nested reply objects are created up front, and their classes are marked Serializable so
	/// JsonUtility can populate them.
	/// </summary>
	public TownStatePramOutPutData _data = new TownStatePramOutPutData();
	public List<long> _currency = new List<long>();
	public UserInfoPramOutPutData _userInfo = new UserInfoPramOutPutData();
	public LeaderInfo _leaderInfo = new LeaderInfo();
	
	public UserInformationPramOutPutData _userGameInfo = new UserInformationPramOutPutData();
}

[Serializable]
public class TownStatePramOutPutData
{
	public int _townId;
	public long _charSlot1;
	public long _charSlot2;
	public long _charSlot3;
	public long _charSlot4;
	public long _charSlot5;
	public long _charSlot6;
	public long _charSlot7;
	public long _charSlot8;
	public long _charSlot9;
	public long _charSlot10;
	public int _year;
	public byte _cycle;
	public byte _month;
	public byte _turn;
	public long _totalTurn;
	/// <summary>
	/// Filled by Ack from _reportTimeDouble, not by the JSON parse.
	/// </summary>
	public DateTime _reportTime;
	public double _reportTimeDouble;
	public string _townName;
}

[Serializable]
public class UserInfoPramOutPutData
{
	public string _userCode;
	public string _word;
	public string _platform;
	public byte _platformId;
}
[Serializable]
public class UserInformationPramOutPutData
{
	public short _dungeonCount;
	public int _guildJoinCnt;
	/// <summary>
	/// Set by Ack from _guildJoinCntDateDouble through Util.gettimeof64bit.
	/// </summary>
	public DateTime _guildJoinCntDate;
	public double _guildJoinCntDateDouble;
}

public class WWWConnect : WWWData
{
    private String _baseURL = "connect/";

	public ConnectParamInput _inputParam = new ConnectParamInput();
    public ConnectParamOutPut _outputParam = new ConnectParamOutPut();

	public override void Req()
	{
		_inputParam._userKey = Global.LastLoginID;
		_inputParam._loginType = Global.LastLoginType;
        	
		// In the editor the device fields are fixed strings chosen by host platform; the else
		// branch reads the real system values.
		if (Application.isEditor)
		{
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				_inputParam._osType = "WIndows";
			}
			else if (Application.platform == RuntimePlatform.OSXEditor)
			{
				_inputParam._osType = "OSX";
			}
			else
			{
				_inputParam._osType = "Editor";
			}
			
			_inputParam._modelName = "Unity Editor";
			
		}
		else
		{
			_inputParam._osType = SystemInfo.operatingSystem;
			_inputParam._modelName = SystemInfo.deviceModel;
			
			// On Android only the text before the first '/' is kept, so "A/B" becomes "A"; a value
			// with no '/' is left whole.
			if(Application.platform == RuntimePlatform.Android)
				_inputParam._osType = _inputParam._osType.Split ('/') [0];
		}

        this._webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack), false, 3, true);
        
		base.Req();
	}

    /// <summary>
    /// Returns false for the base class's isCheckCurrency hook; the currency values for this
    /// session are copied in later by Ack.
    /// </summary>
    protected override bool isCheckCurrency()
    {
        return false;
    }

	public WWWParamOutput Ack(String response)
	{
		this._outputParam	= JsonUtility.FromJson<ConnectParamOutPut>(response);
		
		// An invalid-platform reply is not treated as an error. Ack stores the user code from the
		// reply and the platform from the input, clears the word and opens the account move
		// password popup. It then rewrites the result to success so callers treat the reply as
		// handled.
		if(this._outputParam._result == STATE.STATE_INVALID_PLATFORM)
		{
			Global.Instance._GameData._userInfo._userCode = _outputParam._userInfo._userCode;
			Global.Instance._GameData._userInfo._word = String.Empty;
			Global.Instance._GameData._userInfo._platform = _inputParam._ePlatForm.ToString();
			Global.Instance._GameData._userInfo._platformId = (byte)_inputParam._ePlatForm;
			
			PopupAccountMovePWInput script = PopupManager.Instance.Show<PopupAccountMovePWInput>(PopupManager.PopupType.AccountMovePWInput, Define.PopupAnimation.Open, true);
			script.InitPopup();
			
			this._outputParam._result = STATE.STATE_SUCCESS;
			return this._outputParam;
		}
		else if(this._outputParam._result != STATE.STATE_SUCCESS)
		{
			// Other failures are logged at normal level and leave all game data untouched.
			Log.Normal("response content error");
			return this._outputParam;
		}
		
		// The request key is stored on WebConnector before any game data is copied.
		WebConnector.Instance._requestKey = this._outputParam._requestKey;

		Global.Instance._GameData._userId = this._outputParam._userId;
		Global.Instance._GameData._userName = this._outputParam._userName;

        Global.Instance._GameData.gold = this._outputParam._gold;
		Global.Instance._GameData._beforeMoney	= this._outputParam._gold;

		// The top bar refresh runs after gold is set but before cash and the other values below
		// are copied.
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if(worldScene != null)
		{
			worldScene.UpdateTopInfo();
		}
        
		

		Global.Instance._GameData._cash = this._outputParam._cash;
		Global.Instance._GameData._eventCash = this._outputParam._eventCash;
        // Accumulated cash is reset to zero on every successful connect rather than taken from the
        // reply.
        Global.Instance._GameData.accumCash = 0;
		Global.Instance._GameData._accumRealMoney = this._outputParam._accumRealMoney;
		
		Global.Instance._GameData._actionPoint = this._outputParam._actionPoint;
		
		Global.Instance._GameData._pvpActionPoint = this._outputParam._pvpActionPoint;
		// Parsed from a string: a null string gives DateTime.MinValue and an unparseable one
		// throws FormatException.
		Global.Instance._GameData._pvpActionPointUpdateTime = Convert.ToDateTime (this._outputParam._strPvpActionPointUpdateTime);
        
        // Values below 1 give the default DateTime (0001-01-01); otherwise the value counts
        // milliseconds after 1970-01-01, so 86400000 becomes 1970-01-02 00:00.
        this._outputParam._createTime = (1d > this._outputParam._createTimeDouble) ? new DateTime () : new DateTime (1970, 1, 1).AddMilliseconds (this._outputParam._createTimeDouble);
        Global.Instance._GameData._createTime = this._outputParam._createTime;
        this._outputParam._lastLogoutTime = (1d > this._outputParam._lastLogoutTimeDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._lastLogoutTimeDouble);
        Global.Instance._GameData._lastLogoutTime = this._outputParam._lastLogoutTime;
        Global.Instance._GameData._characterStorageMax = this._outputParam._characterStorageMax;
        Global.Instance._GameData._monsterStorageMax = this._outputParam._monsterStorageMax;
        Global.Instance._GameData._itemStorageMax = this._outputParam._itemStorageMax;
		
		Global.Instance._GameData._honorPoint = this._outputParam._honorPoint;
		Global.Instance._GameData._maxHonorPoint = this._outputParam._maxHonorPoint;
		
		Global.Instance._GameData._industryPoint = this._outputParam._industryPoint;
		Global.Instance._GameData._maxIndustryPoint = this._outputParam._maxIndustryPoint;
		
		Global.Instance._GameData._guildId = this._outputParam._guildId;
		
		Global.Instance._GameData._auctionActionPoint = this._outputParam._auctionActionPoint;
		// Same epoch-millisecond rule as the create time, with the same fallback for values below
		// 1.
		this._outputParam._auctionActionPointUpdateTime = 1d > this._outputParam._auctionActionPointUpdateTimeDouble ?
																													new DateTime(): new DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._auctionActionPointUpdateTimeDouble);
		Global.Instance._GameData._auctionActionPointUpdateTime = this._outputParam._auctionActionPointUpdateTime;
		
		Global.Instance._GameData._industryActionPoint = this._outputParam._industryActionPoint;
		
		Global.Instance._GameData._exploreActionPoint = this._outputParam._exploreActionPoint;
		this._outputParam._exploreActionPointUpdateTime = 1d > this._outputParam._exploreActionPointUpdateTimeDouble ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._exploreActionPointUpdateTimeDouble);
		Global.Instance._GameData._exploreActionPointUpdateTime = this._outputParam._exploreActionPointUpdateTime;
		
		Global.Instance._GameData._newBossAP = this._outputParam._newBossAP;
		this._outputParam._newBossAPTime = Util.gettimeof64bit(this._outputParam._newBossAPTimeDouble);
		Global.Instance._GameData._newBossAPTime = this._outputParam._newBossAPTime;
		//TOWN STATE CLASS WORK DATA
		this._outputParam._data._reportTime = 1d > this._outputParam._data._reportTimeDouble ?
			new DateTime() : new DateTime(1970,1,1).AddMilliseconds(this._outputParam._data._reportTimeDouble);
		// The report time is converted just before the town state is handed over, so SetTownState
		// receives a filled DateTime.
		Global.Instance._GameData._inventory._townState.SetTownState (this._outputParam._data);
		Global.Instance._GameData._aosPublicKey = this._outputParam._aosPublicKey;
		Global.Instance._GameData._aosPayLoad = this._outputParam._aosPayLoad;
        Global.Instance._GameData._currency.SetCurrency(this._outputParam._currency);
		//Guest
		Global.Instance._GameData._isGuest = this._outputParam._isGuest;
		
		// A guest logs out of any active Facebook or game services session, and the stored game
		// services login id is cleared even if no session was authenticated.
		if(this._outputParam._isGuest)
		{
			if(FacebookManager.IsLogin)
			{
				FacebookManager.Instance.Logout(true);
			}
			
			GameServicesManager.LoginID = string.Empty;
			if(GameServicesManager.Instance.IsAuthenticated())
			{
				GameServicesManager.Instance.Logout();
			}
		}
		// The reply's user info object replaces the local one outright instead of being merged
		// field by field.
		Global.Instance._GameData._userInfo = this._outputParam._userInfo;
		
		this._outputParam._userGameInfo._guildJoinCntDate = Util.gettimeof64bit(this._outputParam._userGameInfo._guildJoinCntDateDouble);
		Global.Instance._GameData._userGameInfo = this._outputParam._userGameInfo;
		
		Global.Instance._GameData._myLeaderInfo = this._outputParam._leaderInfo;
		
		AnalyticsIntegration.Instance.LogUserId(string.Format("{0}", Global.Instance._GameData._userId));
		
		CrashReportIntegration.Instance.LogUserId(string.Format("{0}", Global.Instance._GameData._userId));
		
		Log.Normal("AdsIntegration.Instance.Initialize start");
		AdsIntegration.Instance.Initialize();
		Log.Normal("AdsIntegration.Instance.Initialize end");
		
		// The GLink calls only run on mobile platforms; the log line after them is written either
		// way.
		if(Application.isMobilePlatform)
		{
			GLink.sharedInstance().syncGameUserId(Global.Instance._GameData._userId.ToString());
			GLink.sharedInstance().setShowWidgetWhenUnloadSDK(false);
		}	
		Log.Normal("GLink.sharedInstance().syncGameUserId");
		
        // An empty user name stops here with the name input popup open, so the event scheduler
        // init and the World scene change below do not run on this pass; a null name would throw
        // on Length.
        if (Global.Instance._GameData._userName.Length == 0)
        {
            PopupNameInput script = PopupManager.Instance.Show<PopupNameInput>(PopupManager.PopupType.NameInput, Define.PopupAnimation.Open, true);
            script.InitPopup();
            
            Log.Normal("PopupNameInput.InitPopup");
            return this._outputParam;
        }
		Log.Normal("PopupNameInput.InitPopup not show");
		eventScheduler.Instance.Init();
		
		// Reached only when a name exists; this scene change is the last step of a successful
		// connect.
		SceneDirector.ChangeScene ("World", SceneDirector.LoadingType.Normal);
		Log.Normal("WWWConnect End - SceneDirector.ChangeScene - World");
        return this._outputParam;		
	}
}
