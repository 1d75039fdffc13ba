/*
 * Loads the full event list and rebuilds the event manager from it. Req stamps the user id. Ack
 * records the fetch time and parses the reply. A not-in-sync result shows a notice, closes the
 * event list popup and returns success, and other failures are logged. On success the manager is
 * cleared and then given banners plus the login, honor and access lists, each with its user data.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
//---------------------
// WWWGetEventList.cs
// 2019-05-13
//---------------------

// BaseURL : "content/Event/getEventList/";
public class WWWGetEventList : WWWData
{
    /// <summary>
    /// Static, so it is shared across instances; it holds the default DateTime until a reply
    /// arrives.
    /// </summary>
    public static DateTime _lastGetTime = new DateTime();

	string _baseURL 								= "content/Event/getEventList/";
    public GetEventListParamInput _inputParam 		= new GetEventListParamInput();
	public GetEventListParamOutput _outputParam 	= new GetEventListParamOutput();

	// Request
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	// Ack
	public WWWParamOutput Ack(string response)
	{
        // Stamped before parsing, so failed replies also update it. The value is UTC shifted
        // forward by nine hours.
        _lastGetTime = DateTime.UtcNow.AddHours(9);
        
		_outputParam = JsonUtility.FromJson<GetEventListParamOutput>(response);

		if (_outputParam._result == STATE.STATE_EVENT_NOT_SYNC)
		{
			// 이벤트 목록을 새로고침 해주세요.
			InstanceMsg.Instance.AddMsg(60089, InstanceMsg.Position.Top, 1.0f);	
			PopupManager.Instance.Close(PopupManager.PopupType.EventList, Define.PopupAnimation.Close);
            
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}

		// check
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Cleared only after the success check, so a failed fetch leaves the previous lists in
		// place.
		Global.Instance._eventManager.ClearEventList();

		Global.Instance._eventManager.SetEventBannerList(_outputParam._listEventBanner);
		Global.Instance._eventManager.SetEventLoginList(_outputParam._listEventLogin,
														_outputParam._listEventLoginUserData);
		Global.Instance._eventManager.SetEventHonorList(_outputParam._listEventHonor,    		  
														_outputParam._listEventHonorUserData);
		Global.Instance._eventManager.SetEventAccessList(_outputParam._listEventAccess,    		  
														 _outputParam._listEventAccessUserData);		

		return _outputParam;
    }
}
