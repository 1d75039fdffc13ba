/*
 * Asks the server for current login events and stores them. Req stamps the user id. Ack treats a
 * not-in-sync result as success after showing a notice and closing the event list popup. Other
 * failures are logged. On success the login event and user-data lists go to the event manager as a
 * whole.
 */
using UnityEngine;
using System.Security.Cryptography;
//---------------------
// WWWEventLoginRefresh.cs
// 2019-05-13
//---------------------

// BaseURL : "content/Event/eventLoginRefresh/";

public class WWWEventLoginRefresh : WWWData
{
	string _baseURL 												= "content/Event/eventLoginRefresh/";
    public EventLoginRefreshParamInput _inputParam 					= new EventLoginRefreshParamInput();
	public EventLoginRefreshParamOutput _outputParam 				= new EventLoginRefreshParamOutput();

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
		_outputParam = JsonUtility.FromJson<EventLoginRefreshParamOutput>(response);

		// No event is removed here, because this request carries no event index.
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

		// 이벤트 데이타 업데이트
		Global.Instance._eventManager.ChangeEventList(_outputParam._list,
													  _outputParam._listUserData);

		return _outputParam;
	}
}
