/*
 * Holds client session state in one lazily created instance: version info, the login identity kept
 * through Option, game data and the feature managers, battle data, and key-value tables loaded
 * from XML. Init applies the saved quality and screen-sleep options and then initializes the game
 * data. The Init*Config loaders replace their dictionaries, which GetEnvironmentConfig and
 * GetConnectConfig then read. startMoney and endMoney bracket an action: the first snapshots gold,
 * cash and every currency, and the second turns that snapshot into deltas and logs each nonzero
 * change to analytics.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using System.Security.Cryptography;

public class Global
{
    /// <summary>
    /// Backing field for Instance; it stays null until the first access creates the object.
    /// </summary>
    static Global _instance = null;

    /// <summary>
    /// Creates the Global on first read and returns that same object afterwards, so every caller
    /// shares the fields below.
    /// </summary>
    public static Global Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Global();
            }

            return _instance;
        }
    }

    // Active skill slots (1 to 5) of a character or monster.
    public const int MAX_SKILLSLOT = 5;

    // _type of WWWGetWorldUser: what the other user's world is opened for.
    public enum eJudgeTool
    {
        /// <summary>
        /// Only the values 0 and 2 are named here; 1 has no member.
        /// </summary>
        none = 0,
        expedition = 2,
    }

    // MONSTER_CONDITIONTERM: the monster condition changes every day (1) or every week (2).
    public enum eMonsterConditionTime
    {
        DAY = 1,
        WEK = 2,
    }

    #region # constructor & static #

    /// <summary>
    /// Client version numbers and the loaded XML version; VersionInfo's field initializers supply
    /// the client defaults.
    /// </summary>
    public VersionInfo _VersionInfo = new VersionInfo();

    /// <summary>
    /// Each get and set goes straight to the Option store, so the value persists between sessions;
    /// an empty string means nothing was saved.
    /// </summary>
    public static string LastLoginID
    {
        get { return Option.GetOption(Option.OptionType.LastLoginID, string.Empty); }
        set { Option.SetOption(Option.OptionType.LastLoginID, value); }
    }

    public static ConnectParamInput.LoginType LastLoginType
    {
        get
        {
            // Falls back to the Guest member's name when no type was stored, then parses the
            // stored text back into the enum. The setter stores the member name, so saved values
            // match only while member names stay the same.
            string loginType = Option.GetOption(Option.OptionType.LastLoginType, ConnectParamInput.LoginType.Guest.ToString());
            return Util.FindEnumValue<ConnectParamInput.LoginType>(loginType);
        }
        set { Option.SetOption(Option.OptionType.LastLoginType, value.ToString()); }
    }

    /// <summary>
    /// Login state for the current session, held in memory only, unlike the Option-backed static
    /// properties.
    /// </summary>
    public ConnectParamInput.LoginType _loginType;
    public ConnectParamInput.LoginType _intergrationType;
    public string _intergrationID;
    public string _intergrationChangeGuestID = string.Empty;
    /// <summary>
    /// Permission levels run from 0 for a plain user to 3 for master, in declared order.
    /// </summary>
    public class accountPermission
    {
        public enum eType
        {
            ACCOUNT_USER = 0,
            ACCOUNT_TESTER,
            ACCOUNT_GM,
            ACCOUNT_MASTER
        }
    }

    /// <summary>
    /// Guest account id, stored through Option like LastLoginID; empty when none is stored.
    /// </summary>
    public static string GuestID
    {
        get { return Option.GetOption(Option.OptionType.GuestID, string.Empty); }
        set { Option.SetOption(Option.OptionType.GuestID, value); }
    }

    public int[] _loadedPageNumber = new int[2];
    public int _loadedPageNumberPvp;
    public int _loadedPageNumberPvpRecord;

    /// <summary>
    /// Starts at the current UTC time shifted by nine hours, the same fixed UTC+9 clock used for
    /// remaining times in World and OtherWorldTile.
    /// </summary>
    public DateTime _inquiryTime = DateTime.UtcNow.AddHours(9d);

    /// <summary>
    /// Filled by InitEnvironmentConfig and read by GetEnvironmentConfig.
    /// </summary>
    public Dictionary<string, string> _dicEnvironmentConfig = new Dictionary<string, string>();
    /// <summary>
    /// Filled by InitParticialConnectConfig. GetConnectConfig checks it before _dicConnectConfig,
    /// so its entries override same-named ones there.
    /// </summary>
    public Dictionary<string, string> _dicParticialConnectConfig = new Dictionary<string, string>();

    /// <summary>
    /// Filled by InitConnectConfig; GetConnectConfig reads it only when the key is not in
    /// _dicParticialConnectConfig.
    /// </summary>
    public Dictionary<string, string> _dicConnectConfig = new Dictionary<string, string>();

    public GameData _GameData = new GameData();
    public SearchReportDataManager _searchReportDataManager = new SearchReportDataManager();
    public ServerInfo _serverInfo = new ServerInfo();
    public FriendsManager _friendsManager = new FriendsManager();
  	public EventBuffManager _eventBuffManager = new EventBuffManager();
    public GachaManager _gachaManager = new GachaManager();
	public EventManager _eventManager = new EventManager();

    public WWWData _battleWWWData;
    public WWWData _battleWWWDataByValidation;
    public bool _is53591;
    public WWWAccountMove _AccountMove;
    /// <summary>
    /// Not stored here: each read returns WebConnector.Instance.
    /// </summary>
    public WebConnector _webConnector { get { return WebConnector.Instance; } }

    public BattleSimulationParamOutput _battleData;
    public BattleSimulationParamOutput _battleDataFromServer;
    public bool _isBossBattle = false;
    public long _battleBossIdx;
    public int _battleBossId;
    public long _bossIdx;
    public int _finderUserId;
    public int _invalidBattleCount = 0; //전투 결과 위조가능 횟수.

    /// <summary>
    /// Between startMoney and endMoney these hold the starting amounts. After endMoney, _distGold
    /// and _distCash hold the change instead, while _distCurrency still holds the starting amounts.
    /// </summary>
    public long _distGold;
    public long _distCash;
    public Dictionary<int, long> _distCurrency = new Dictionary<int, long>();
    #endregion

    #region # common function #
	
    /// <summary>
    /// Ends by calling _GameData.Init. The option reads treat only the value 1 as on, so a missing
    /// option (default 0) gives 60 fps and a screen that never sleeps.
    /// </summary>
    public void Init()
    {
		// Seeds Unity's random generator from the system tick count, so sequences differ between
		// launches.
		UnityEngine.Random.InitState(Environment.TickCount);

        bool lowQuality = (1 == Option.GetOption(Option.OptionType.LowQuality, 0)) ? true : false;
        if (lowQuality == true)
            UnityEngine.Application.targetFrameRate = 30;
        else
            UnityEngine.Application.targetFrameRate = 60;

        bool screenSleep = (1 == Option.GetOption(Option.OptionType.ScreenSleep, 0)) ? true : false;
        if (screenSleep == true)
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        else
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Input.multiTouchEnabled = true;

        _GameData.Init();
    }

    /// <summary>
    /// Replaces _dicEnvironmentConfig with the Environment and Value attributes of each child of
    /// /Root. The dictionary is cleared before the loop, so an exception part way through leaves it
    /// partly filled. A duplicate key makes Dictionary.Add throw, and a document without /Root
    /// leaves rootNode null.
    /// </summary>
    public void InitEnvironmentConfig( string data )
    {
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        // A null resolver stops XmlDocument from fetching external resources, such as DTDs, that
        // the data references.
        doc.XmlResolver = null;
        doc.LoadXml( data );

        System.Xml.XmlNode rootNode  = doc.SelectSingleNode( "/Root" );
        System.Xml.XmlNodeList nodeList = rootNode.ChildNodes;

        _dicEnvironmentConfig.Clear();

        foreach( System.Xml.XmlNode itemNode in nodeList )
        {
            string environmentKey = UtilXml.GetAttrVal_S( itemNode, "Environment" );
            string environmentValue = UtilXml.GetAttrVal_S( itemNode, "Value" );

            _dicEnvironmentConfig.Add( environmentKey, environmentValue );
        }
    }

    /// <summary>
    /// Parses the same way as InitEnvironmentConfig, but takes keys from the Name attribute and
    /// fills _dicParticialConnectConfig.
    /// </summary>
    public void InitParticialConnectConfig( string data )
    {
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml( data );

        System.Xml.XmlNode rootNode  = doc.SelectSingleNode( "/Root" );
        System.Xml.XmlNodeList nodeList = rootNode.ChildNodes;

        _dicParticialConnectConfig.Clear();

        foreach( System.Xml.XmlNode itemNode in nodeList )
        {
            string environmentKey = UtilXml.GetAttrVal_S( itemNode, "Name" );
            string environmentValue = UtilXml.GetAttrVal_S( itemNode, "Value" );

            _dicParticialConnectConfig.Add( environmentKey, environmentValue );
        }
    }
    
    /// <summary>
    /// Parses the same way again, with the Name and Value attributes filling _dicConnectConfig.
    /// </summary>
    public void InitConnectConfig( string data )
    {
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml( data );

        System.Xml.XmlNode rootNode  = doc.SelectSingleNode( "/Root" );
        System.Xml.XmlNodeList nodeList = rootNode.ChildNodes;

        _dicConnectConfig.Clear();

        foreach( System.Xml.XmlNode itemNode in nodeList )
        {
            string name = UtilXml.GetAttrVal_S( itemNode, "Name" );
            string value = UtilXml.GetAttrVal_S( itemNode, "Value" );

            _dicConnectConfig.Add( name, value );
        }
    }

    /// <summary>
    /// Returns the stored value, or an empty string when the key is absent, so callers cannot tell
    /// a missing key from an empty value.
    /// </summary>
    public string GetEnvironmentConfig(string key)
    {
        if (_dicEnvironmentConfig.ContainsKey(key))
        {
            string bucket = string.Empty;
            if (_dicEnvironmentConfig.TryGetValue(key, out bucket))
                return bucket;
        }
        return string.Empty;
    }

    /// <summary>
    /// Looks in the partial table first and the full table second. If both hold a key, the partial
    /// table's value is returned; if neither does, the result is an empty string.
    /// </summary>
    public string GetConnectConfig(string key)
    {
        if (_dicParticialConnectConfig.ContainsKey(key))
        {
            string bucket = string.Empty;
            if (_dicParticialConnectConfig.TryGetValue(key, out bucket))
                return bucket;
        }

        if (_dicConnectConfig.ContainsKey(key))
        {
            string outValue = string.Empty;
            if (_dicConnectConfig.TryGetValue(key, out outValue))
                return outValue;
        }

        return string.Empty;
    }
    
    public Inventory GetInventory()
    {
        return _GameData._inventory;
    }

    /// <summary>
    /// Snapshots current gold, cash plus event cash, and every currency from essence1 up to but not
    /// including max, so that endMoney can log what one action changed. Call it before each
    /// endMoney, because endMoney overwrites the gold and cash fields with deltas.
    /// </summary>
    public void startMoney()
    {
        _distGold = Instance._GameData._gold;
        _distCash = Instance._GameData._cash + Instance._GameData._eventCash;
        // Clearing first keeps Add from throwing on keys left by a previous snapshot.
        _distCurrency.Clear();

        for (int i = (int)Currency.eCurrency.essence1; i < (int)Currency.eCurrency.max; ++i)
        {
            // Keys each currency by its index offset by currencyNum, the same item id that
            // endMoney uses for the design-item lookup.
            int itemId = i + (int)Currency.eCurrency.currencyNum;
            long currency = Instance._GameData._currency.GetCurrency(i);
            _distCurrency.Add(itemId, currency);
        }




    }
    
    /// <summary>
    /// Logs the change in gold, cash and each currency since startMoney under the given name. For
    /// example, gold of 1000 at startMoney and 1250 now gives 250 and a gold_increase_quantity
    /// event of 250. Cash plus event cash falling from 500 to 300 gives -200, which reports 200 to
    /// UnionManager and logs cash_decrease_quantity 200. Zero changes log nothing.
    /// </summary>
    public void endMoney( string name )
    {
        _distGold = Instance._GameData._gold - _distGold;
        _distCash = Instance._GameData._cash + Instance._GameData._eventCash - _distCash;

        if( _distGold > 0 )
        {
            AnalyticsIntegration.Instance.LogEvent( "Currency", "gold_increase_quantity", name, System.Math.Abs( _distGold ) );
        }
        else if( _distGold < 0 )
        {
            AnalyticsIntegration.Instance.LogEvent( "Currency", "gold_decrease_quantity", name, System.Math.Abs( _distGold ) );
        }

        if( _distCash > 0 )
        {
            AnalyticsIntegration.Instance.LogEvent( "Currency", "cash_increase_quantity", name, System.Math.Abs( _distCash ) );
        }
        else if( _distCash < 0 )
        {
            // Only a cash decrease is reported to UnionManager, as Use_Cash progress of the
            // absolute amount.
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Use_Cash, 0, System.Math.Abs(_distCash));
            AnalyticsIntegration.Instance.LogEvent( "Currency", "cash_decrease_quantity", name, System.Math.Abs( _distCash ) );
        }

        for (int i = (int)Currency.eCurrency.essence1; i < (int)Currency.eCurrency.max; ++i)
        {
            int itemId = i + (int)Currency.eCurrency.currencyNum;
            // Currencies without a design item are skipped, so their changes are never logged.
            DesignItem di = TableManager.Instance.GetDesignItem(itemId);
            if (null == di)
                continue;

            long currency = Instance._GameData._currency.GetCurrency(i);

            // A currency missing from the snapshot counts as starting from 0, so its whole current
            // amount is logged as an increase.
            long tmpValue = 0;
            if (_distCurrency.ContainsKey(itemId))
            {
                _distCurrency.TryGetValue(itemId, out tmpValue);
            }

            long diffValue = currency - tmpValue;

            if (diffValue > 0)
            {
                // The event name is the prefix followed by the enum member's name for index i.
                AnalyticsIntegration.Instance.LogEvent("Currency", "increase_" + (Currency.eCurrency)(i), name, System.Math.Abs(diffValue));
            }
            else if (diffValue < 0)
            {
                AnalyticsIntegration.Instance.LogEvent("Currency", "decrease_" + (Currency.eCurrency)(i), name, System.Math.Abs(diffValue));
            }
        }
    }

    #endregion

    /// <summary>
    /// Derives the code from the user id and creation time in the game data, so the result depends
    /// on that data being loaded.
    /// </summary>
    public string GetUserCode()
    {
        return TableManager.GetUserCode( _GameData._userId, _GameData._createTime );
    }

    /// <summary>
    /// Builds the same code as GetUserCode, converts its UTF-16 bytes to UTF-8, and decodes those
    /// bytes with the platform default encoding. ASCII-only codes come back unchanged when the
    /// default encoding is ASCII-compatible.
    /// </summary>
    public string GetUserCodeAnsi()
    {
        string usercode = TableManager.GetUserCode(_GameData._userId, _GameData._createTime);
        byte[] unicodebytes = Encoding.Unicode.GetBytes(usercode);
        byte[] ansiBytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, unicodebytes);
        string tmpStr = Encoding.Default.GetString(ansiBytes);
        return tmpStr;
    }
}
