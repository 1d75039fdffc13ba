using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Sends the game's requests to the server. Requests are components on this object (Add<T>);
/// each Req queues its web format here, and the queue is sent one request at a time, in order,
/// as a JSON POST to the server address + the request's _baseURL. The reply goes to the
/// request's ack. A failed connection is retried, then PopupCheckNet waits for the server; a
/// request allowed no retry, or a reply whose _result is not success, sends the player back to
/// Login.
/// </summary>
public class WebConnector : MonoBehaviour
{
	/// <summary>
	/// A request's reply handler: gets the reply text and returns the parsed output.
	/// </summary>
	public delegate WWWParamOutput WebResult(string response);

	/// <summary>
	/// What blocks the screen while a request is out: the plain indicator or the battle loading.
	/// </summary>
	public enum ShowBlockType
	{
		Indicator,
		BattleLoading,
	}

	/// <summary>
	/// One request ready to send: full URL, JSON body, headers, reply handler and send options.
	/// </summary>
	public class WebFormat
	{
		public string _url;
		public byte[] _body;
		public Dictionary<string, string> _headers = new Dictionary<string, string>();
		public WebResult _ack;
		public bool _isPriority;
		public int _retryMaxCount;
		public int _retryCount = 0;
		public bool _isIndicator;
		public string _indicatorMsg;
		public ShowBlockType _blockType = ShowBlockType.Indicator;
		/// <summary>
		/// When true, the same request (URL and body) is dropped if sent again within
		/// REQUEST_SPAN_TIME seconds, so a double tap sends it once.
		/// </summary>
		public bool _isCheckRequestSpanTime = true;
	}

	private const float REQUEST_SPAN_TIME = 1f;

	private static WebConnector _instance = null;
	public static WebConnector Instance
	{
		get
		{
			// Kept across scene loads, so the queue and the session survive scene changes.
			if (_instance == null)
			{
				GameObject go = new GameObject("WebConnector");
				_instance = go.AddComponent<WebConnector>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	/// <summary>
	/// Loaders whose requests are still out; each removes itself when its load is complete.
	/// </summary>
	public List<WWWLoader> _WWWLoader = new List<WWWLoader>();
	public string _requestKey = string.Empty;
	public bool _isSession = false;

	private string _serverURL = string.Empty;
	private List<WWWData> _queue = new List<WWWData>();
	private WWWData _sending = null;
	private bool _isRunning = false;
	private bool _isPaused = false;
	private Dictionary<string, float> _lastSendTime = new Dictionary<string, float>();

	/// <summary>
	/// Makes a request component on this object; the caller fills its input and calls Req().
	/// </summary>
	public T Add<T>() where T : WWWData
	{
		return gameObject.AddComponent<T>();
	}

	/// <summary>
	/// Builds a request: url is the request's _baseURL, input is sent as JSON (no input sends an
	/// empty object). isPriority puts it ahead of the waiting requests, retryMaxCount is how often a
	/// failed connection is tried again, isIndicator blocks the screen while it is out.
	/// </summary>
	public static WebFormat getWebFormat(string url, WWWParamInput input, WebResult ack, bool isPriority = false, int retryMaxCount = 3, bool isIndicator = true, string indicatorMsg = "")
	{
		WebFormat format = new WebFormat();
		format._url = Instance.GetServerURL() + url;
		format._body = Encoding.UTF8.GetBytes(null == input ? "{}" : JsonUtility.ToJson(input));
		format._headers["Content-Type"] = "application/json";
		format._ack = ack;
		format._isPriority = isPriority;
		format._retryMaxCount = retryMaxCount;
		format._isIndicator = isIndicator;
		format._indicatorMsg = indicatorMsg;
		return format;
	}

	public static WebFormat getWebFormat(string url, WWWParamInput input, WebResult ack, bool isPriority, ShowBlockType blockType, bool isIndicator)
	{
		WebFormat format = getWebFormat(url, input, ack, isPriority, 3, isIndicator, string.Empty);
		format._blockType = blockType;
		return format;
	}

	/// <summary>
	/// Points the connector at a server, e.g. (false, "localhost:{0}/", 47598) gives
	/// http://localhost:47598/. Kept until set again; without it the connect config is used.
	/// </summary>
	public void setConnectInfo(bool isSSL, string address, int port)
	{
		_serverURL = (isSSL ? "https://" : "http://") + string.Format(address, port);
	}

	/// <summary>
	/// The server address; taken from the downloaded connect config (GameServerSSL,
	/// GameServerAddress with {0} for GameServerPort) when setConnectInfo was not called.
	/// </summary>
	private string GetServerURL()
	{
		if (_serverURL.Length == 0)
		{
			string address = Global.Instance.GetConnectConfig("GameServerAddress");
			if (address.Length > 0)
			{
				setConnectInfo(Global.Instance.GetConnectConfig("GameServerSSL").Equals("true"), address, int.Parse(Global.Instance.GetConnectConfig("GameServerPort")));
			}
		}
		return _serverURL;
	}

	/// <summary>
	/// Starts over for a new login: the waiting requests and the one out are dropped (a loader
	/// waiting on them never completes, so its scene is not loaded), the paused queue, session,
	/// request key and indicators are cleared. The server address stays.
	/// </summary>
	public void init()
	{
		List<WWWData> dropList = new List<WWWData>(_queue);
		if (null != _sending)
		{
			dropList.Add(_sending);
		}
		_queue.Clear();
		_sending = null;
		foreach (WWWData data in dropList)
		{
			Finish(data);
		}

		_isPaused = false;
		_isSession = false;
		_requestKey = string.Empty;
		_lastSendTime.Clear();

		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Asks for a session; WWWGetSession's reply then calls Connect.
	/// </summary>
	public void Login()
	{
		init();
		Add<WWWGetSession>().Req();
	}

	public void Connect()
	{
		Add<WWWConnect>().Req();
	}

	/// <summary>
	/// Sends the turn clock; at most one WWWSchedule is attached at a time by its callers.
	/// </summary>
	public void SendSchedule()
	{
		Add<WWWSchedule>().Req();
	}

	/// <summary>
	/// In the other world the current city is recalculated; elsewhere the cities that lag the
	/// clock are, through the Scheduler.
	/// </summary>
	public void SendCalcSchedule()
	{
		if (SceneDirector.GetCurScene() is OtherWorldScene)
		{
			WWWCalcSchedule www = Add<WWWCalcSchedule>();
			www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
			www._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
			www._inputParam._cityIdx = Global.Instance._GameData._otherWorldIdx;
			www.Req();
		}
		else
		{
			Scheduler.Instance.CheckOtherWorldScheduler();
		}
	}

	/// <summary>
	/// Checks that the server answers within timeOut seconds and reports it to callBack.
	/// </summary>
	public void Check(CheckNet.AvailableCallBack callBack, int timeOut)
	{
		gameObject.AddComponent<CheckNet>().Check(GetServerURL(), callBack, timeOut);
	}

	/// <summary>
	/// Drops the waiting (not yet sent) requests of the named class.
	/// </summary>
	public void RemoveQueueByClassName(string className)
	{
		foreach (WWWData data in _queue.ToArray())
		{
			if (data.GetType().Name.Equals(className))
			{
				Remove(data);
			}
		}
	}

	/// <summary>
	/// Queues a request built by its Req (called from WWWData.Req).
	/// </summary>
	public void Send(WWWData data)
	{
		WebFormat format = data._webFormat;
		string key = format._url + "\n" + Encoding.UTF8.GetString(format._body);
		float lastTime;
		if (format._isCheckRequestSpanTime && _lastSendTime.TryGetValue(key, out lastTime) && Time.time - lastTime < REQUEST_SPAN_TIME)
		{
			Log.Normal("WebConnector : same request again too soon - " + format._url);
			data._isDone = true;
			Remove(data);
			return;
		}
		_lastSendTime[key] = Time.time;

		if (format._isPriority)
		{
			_queue.Insert(0, data);
		}
		else
		{
			_queue.Add(data);
		}

		if (!_isRunning && !_isPaused)
		{
			StartCoroutine(Process());
		}
	}

	/// <summary>
	/// Takes a request out of the queue and destroys it.
	/// </summary>
	public void Remove(WWWData data)
	{
		_queue.Remove(data);
		if (_sending == data)
		{
			_sending = null;
		}
		Finish(data);
	}

	private void Finish(WWWData data)
	{
		if (null != data._reqButton)
		{
			data._reqButton.isEnabled = true;
		}
		Destroy(data);
	}

	private IEnumerator Process()
	{
		_isRunning = true;
		try
		{
			while (!_isPaused && 0 < _queue.Count)
			{
				WWWData data = _queue[0];
				_queue.RemoveAt(0);
				_sending = data;

				WebFormat format = data._webFormat;
				format._headers["requestKey"] = _requestKey;
				bool isIndicator = data.isIndicator();
				if (isIndicator)
				{
					SetIndicator(format._blockType.ToString(), true, format._indicatorMsg);
				}

				Log.Normal("WebConnector send : " + format._url);
				WWW www = new WWW(format._url, format._body, format._headers);
				yield return www;

				if (isIndicator)
				{
					SetIndicator(format._blockType.ToString(), false, string.Empty);
				}

				// init or Remove ran while the request was out: its reply is not wanted.
				if (_sending != data)
				{
					continue;
				}
				_sending = null;

				if (!string.IsNullOrEmpty(www.error))
				{
					Log.Warning(string.Format("WebConnector error : {0} - {1}", format._url, www.error));
					if (0 == format._retryMaxCount)
					{
						// A request that must not be sent twice (a battle) ends here: back to Login.
						Finish(data);
						init();
						ShowCheckNet(PopupCheckNet.eState.ChangeScene, data.GetType().Name, WWWErrorCode.CODE.NETWORK);
						continue;
					}
					_queue.Insert(0, data);
					if (format._retryCount < format._retryMaxCount)
					{
						format._retryCount++;
					}
					else
					{
						// The queue waits until PopupCheckNet finds the server again (Resume).
						format._retryCount = 0;
						_isPaused = true;
						ShowCheckNet(PopupCheckNet.eState.CheckNet, data.GetType().Name, WWWErrorCode.CODE.NETWORK);
					}
					continue;
				}

				Global.Instance.startMoney();
				WWWParamOutput output = (null == format._ack) ? null : format._ack(www.text);
				Global.Instance.endMoney(data.GetType().Name);
				data._isDone = true;
				Finish(data);

				if (null != output && output._result != WWWData.STATE.STATE_SUCCESS)
				{
					Log.Warning(string.Format("WebConnector result : {0} - {1}", format._url, output._result));
					init();
					ShowCheckNet(PopupCheckNet.eState.ChangeScene, data.GetType().Name, WWWErrorCode.CODE.RESULT);
				}
			}
		}
		finally
		{
			_isRunning = false;
		}
	}

	private void ShowCheckNet(PopupCheckNet.eState state, string wwwName, WWWErrorCode.CODE errorCode)
	{
		PopupCheckNet popup = PopupManager.Instance.GetPopupScript<PopupCheckNet>(PopupManager.PopupType.CheckNet);
		if (null == popup)
		{
			popup = PopupManager.Instance.Show<PopupCheckNet>(PopupManager.PopupType.CheckNet, Define.PopupAnimation.Open, true);
		}
		popup.InitPopup(state, (state == PopupCheckNet.eState.CheckNet) ? new PopupCheckNet.PopupCheckNetCallBack(Resume) : null, string.Empty, 0, 3, wwwName, errorCode);
	}

	/// <summary>
	/// PopupCheckNet found the server again: the paused queue goes on with the failed request.
	/// </summary>
	private void Resume(bool isResult)
	{
		_isPaused = false;
		if (!_isRunning && 0 < _queue.Count)
		{
			StartCoroutine(Process());
		}
	}

	/// <summary>
	/// Shows or hides a named indicator: a child of this object that blocks the screen, with its
	/// message in a label.
	/// </summary>
	public void SetIndicator(string name, bool isShow, string msg)
	{
		Transform find = transform.Find(name);
		if (null == find)
		{
			find = new GameObject(name).transform;
			find.parent = transform;
			find.gameObject.AddComponent<UILabel>();
		}
		find.GetComponent<UILabel>().text = msg;
		find.gameObject.SetActive(isShow);
	}
}
