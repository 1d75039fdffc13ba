/*
 * PushHandler.cs
 *  Server... 푸시 or 앱 잠금 시 푸시를 Mobile App 에게 전달해서 Notification 을 띄우는 앱 동작 처리
 */

using UnityEngine;
using System;
using System.Collections;

using System.Collections.Generic;

using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;


public class PushHandler : MonoBehaviour {

    private static PushHandler _instance = null;
    public static PushHandler Instance
    {
        get
        {
            if(_instance == null)
            {
                // The component is attached to the scene director's object on first use, so its
                // lifetime follows that object.
                _instance = SceneDirector.Instance.gameObject.AddComponent<PushHandler>();
            }
            return _instance;
        }
    }

    public string _deviceToken = string.Empty;


    #region Delegate

    public delegate void GameHandlerDelegate();
	
    public enum HandlerDelegateType
	{
		InitializeEnd = 0,
	}

    public event GameHandlerDelegate _delegate;

    #endregion

    void OnEnable ()
	{
        //Listen to all the events.
        NotificationService.DidFinishRegisterForRemoteNotificationEvent		+= DidFinishRegisterForRemoteNotificationEvent;
        NotificationService.DidLaunchWithLocalNotificationEvent             += DidLaunchWithLocalNotificationEvent;
        NotificationService.DidLaunchWithRemoteNotificationEvent            += DidLaunchWithRemoteNotificationEvent;
        NotificationService.DidReceiveLocalNotificationEvent                += DidReceiveLocalNotificationEvent;
        NotificationService.DidReceiveRemoteNotificationEvent               += DidReceiveRemoteNotificationEvent;
	}

    void OnDisable ()
	{
		//Remove all the event handlers.
        NotificationService.DidFinishRegisterForRemoteNotificationEvent		-= DidFinishRegisterForRemoteNotificationEvent;
        NotificationService.DidLaunchWithLocalNotificationEvent             -= DidLaunchWithLocalNotificationEvent;
        NotificationService.DidLaunchWithRemoteNotificationEvent            -= DidLaunchWithRemoteNotificationEvent;
        NotificationService.DidReceiveLocalNotificationEvent                -= DidReceiveLocalNotificationEvent;
        NotificationService.DidReceiveRemoteNotificationEvent               -= DidReceiveRemoteNotificationEvent;
    }

	public void RegisterPush(GameHandlerDelegate del)
	{
        // Only one callback is kept. A later call replaces the earlier one.
        _delegate = del;

        if (Application.isMobilePlatform)
        {
            // Register alert|badge|sound notification type
            NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);

            NPBinding.NotificationService.RegisterForRemoteNotifications();
        }
        else
        {
            // Off mobile no registration event ever arrives, so the callback runs at once. A null
            // argument throws here.
            _delegate();
        }
    }

    public string GetDeviceToken()
    {
        // A null or empty token returns "Unknown".
        if(string.IsNullOrEmpty(_deviceToken))
        {
            return "Unknown";
        }
        return _deviceToken;
    }

    public void AddLocalPush(string title, string msg, long second)
    {
        //Local User Info
        IDictionary _localUserInfo = new Dictionary<string, string>();
        _localUserInfo.Add("data", "custom data");

        //iOS Specific
        CrossPlatformNotification.iOSSpecificProperties iOSProps = new CrossPlatformNotification.iOSSpecificProperties();
        iOSProps.HasAction = true;
        iOSProps.AlertAction = "alert action";

        //Android Specific
        CrossPlatformNotification.AndroidSpecificProperties androidProps = new CrossPlatformNotification.AndroidSpecificProperties();
        androidProps.ContentTitle = title;
        androidProps.TickerText = msg;
        androidProps.LargeIcon = "pushicon.jpg";
        // A fresh tag per request keeps Android from replacing one reminder with another.
        androidProps.Tag = System.Guid.NewGuid().ToString();

        //Construct Request
        CrossPlatformNotification _request = new CrossPlatformNotification();
        _request.AlertBody = msg;
        // Fire time is local device time, and the delay is in seconds.
        _request.FireDate = System.DateTime.Now.AddSeconds(second);
        _request.RepeatInterval = eNotificationRepeatInterval.NONE;
        _request.SoundName = "PushAlert.wav";
        _request.UserInfo = _localUserInfo;
        _request.iOSProperties = iOSProps;
        _request.AndroidProperties = androidProps;

        //Schedule Notification
        string _post_id = NPBinding.NotificationService.ScheduleLocalNotification(_request);

        Log.Normal("ADD LocalPush ID : " + _post_id);
    }

    public void CancelLocalPush(string pushID)
    {
        NPBinding.NotificationService.CancelLocalNotification(pushID);
    }

    public void CancelAllLocalPush()
    {
        try
        {
            NPBinding.NotificationService.CancelAllLocalNotification();
        }
        catch(System.Exception ex)
        {
            Log.Normal(ex.Message);
        }
    }

    public void ClearPush()
    {
        //Clear notification center so that notifications will not show up when app is in foreground
        NPBinding.NotificationService.ClearNotifications();
    }

    /// <summary>
    /// Clearing pending and displayed notifications at start-up stops old reminders from showing
    /// while the app is open. Then the caller registered through RegisterPush is told that setup
    /// finished.
    /// </summary>
    public void RegisterEnd()
    {
        CancelAllLocalPush();
        ClearPush();

        // 마무리
        if (_delegate != null)
            _delegate();
    }

    #region Event Listeners

    /// <summary>
    /// Called when application is launched with a local notification.
    /// </summary>
    /// <param name="_notification">Local notification.</param>
    void DidLaunchWithLocalNotificationEvent (CrossPlatformNotification _notification)
	{
        Log.Normal("Application did launch with local notification.");
        
        CancelAllLocalPush();
    }

	/// <summary>
	/// Called when application is launched with a remote notification.
	/// </summary>
	/// <param name="_notification">Remote notification.</param>
    void DidLaunchWithRemoteNotificationEvent (CrossPlatformNotification _notification)
	{
        Log.Normal("Application did launch with remote notification.");

        ClearPush();
    }

    /// <summary>
    /// Called when application notification is received while the app is in foreground.
    /// </summary>
    /// <param name="_notification">Local notification.</param>
    void DidReceiveLocalNotificationEvent (CrossPlatformNotification _notification)
	{
        Log.Normal("Application received local notification.");
    }

	/// <summary>
	/// Called when application notification is received while the app is in foreground.
	/// </summary>
	/// <param name="_notification">Remote notification.</param>
    void DidReceiveRemoteNotificationEvent (CrossPlatformNotification _notification)
	{
        Log.Normal("Application received remote notification.");

        // A remote push that arrives in the foreground is shown as an in-game message instead.
        InstanceMsg.Instance.AddMsg(_notification.AlertBody, InstanceMsg.Position.Center);
    }
	
    //When user finishes registering for remote notifications, this event will be raised.
    //You can use the device token provided here to send push notification to this device.
    void DidFinishRegisterForRemoteNotificationEvent (string deviceToken, string error)
	{
        // The token is stored even when registration fails, so it may be null or empty.
        // GetDeviceToken reports "Unknown" for a null or empty string.
        _deviceToken = deviceToken;

        if (string.IsNullOrEmpty(error))
		{
            //This event provides deviceToken that can be used to send push notification to this device.
            //Refer to push notification server plugin documentation from here https://www.assetstore.unity3d.com/#!/content/15525
            Log.Normal(string.Format("Request to register for remote notification finished"));
        }
		else
		{
            //Something went wrong. To know more about why request failed, check error parameter.
            Log.Normal(string.Format("Request to register for remote notification finished. Error = {0}.", error.GetPrintableString()));
        }

        Log.Normal("DeviceToken = " + _deviceToken);

        // The short delay defers the cleanup and the completion callback to a later frame instead
        // of running them inside the plugin's event.
        Invoke("RegisterEnd", 0.2f);
    }
    #endregion

    /// <summary>
    /// Reminders are scheduled only when the app goes to the background, and never in the editor.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (Application.isEditor)
            return;

        if(pauseStatus)
        {
            LocalPush();
        }
    }

    public void LocalPush()
    {
        // Every pause rebuilds the full set of reminders. Clearing first keeps an earlier pause's
        // reminders from stacking up or firing at stale times.
        CancelAllLocalPush();

        // Without loaded tables or a logged-in user there are no strings or timers to build
        // reminders from.
        if (!TableManager.Instance._isLoaded)
            return;
		
		if (Global.Instance._GameData._userName.Length == 0)
			return;

		// 옵션 확인
		bool bSetPubUpdate = true;
		bool bSetSearchComplete = true;
		bool bSetReport = true;
		// A missing option defaults to 1, so each reminder is on unless the player turned it off.
		if (Option.GetOption (Option.OptionType.PushPubUpdate, 1) != 1)
			bSetPubUpdate = false;
		if (Option.GetOption (Option.OptionType.PushSearchWorldComplete, 1) != 1)
			bSetSearchComplete = false;
		if (Option.GetOption (Option.OptionType.PushFullReport, 1) != 1)
			bSetReport = false;

		// 펍 업데이트 시간 체크
		if (bSetPubUpdate) {
			DateTime dt = Global.Instance._GameData._inventory.getNextPubUpdate ();
			// Pub update times are held in UTC+9, so the current time is shifted the same way
			// before the difference is taken. A next update at 12:00 with the shifted now at 11:30
			// gives 1800 seconds.
			TimeSpan ts = dt - DateTime.UtcNow.AddHours (9);
			long longDT = (long)ts.TotalSeconds;
			if (longDT >= 1) {
				// Sixty extra seconds make the reminder fire after the refresh has surely passed
				// rather than just before it.
				AddLocalPush (TableManager.String (56101), TableManager.String (56001), longDT + 60);
			}
		}

		// 해외정보 조사 완료
		if (bSetSearchComplete) {
			long longDT = Global.Instance.GetInventory ().FindLongSearchWorld ();
			if (longDT >= 1) {
				AddLocalPush (TableManager.String (56102), TableManager.String (56002), longDT + 60);
			}

		}

		// Full 레포트 완료
		if (bSetReport) {

			// Turns elapsed since the town state was saved. The remaining turns until the report
			// fills are the configured maximum minus this count.
			long longFutureTurn = Scheduler.Instance._data._totalTurn - Global.Instance._GameData._inventory.GetTownState(true)._totalTurn;
			long longMaxTurn = long.Parse(TableManager.Instance.GetGameConfig("REPORT_MAXTURN"));
			long longDT = longMaxTurn - longFutureTurn;
			int nOriDT = (int)longDT;
			// Remaining turns times seconds per turn gives the delay. For example, 5 turns left at
			// 600 seconds per turn gives 3000 seconds. The int cast drops the high bits of a turn
			// count beyond the int range.
			longDT = nOriDT * int.Parse (TableManager.Instance.GetGameConfig ("SCHEDULE_TURNTIME"));

			// A zero or negative delay means the report is already full or overdue, so no reminder
			// is scheduled.
			if (longDT >= 1) {
				AddLocalPush (TableManager.String (56103), TableManager.String (56003), longDT + 60);
			}
		}
    }

    static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
}
