/*
 * Claims an access-event keep reward and syncs the client with the server's view. Req stamps the
 * user id and registers Ack. On a not-in-sync result, Ack drops the event locally, shows a notice,
 * closes the event list popup and reports success. Other failures are logged. On success it
 * replaces the event data, refreshes that event's UI component, calls UpdateNew and shows a
 * notice. It then queues a storage count request so resource totals reload.
 */
using UnityEngine;
using System.Security.Cryptography;
//---------------------
// WWWEventAccessKeepReward.cs
// 2019-03-25
//---------------------

public class WWWEventAccessKeepReward : WWWData
{
	string _baseURL 												= "content/Event/eventAccessKeepReward/";
    public EventAccessKeepRewardParamInput _inputParam 				= new EventAccessKeepRewardParamInput();
	public EventAccessKeepRewardParamOutput _outputParam 			= new EventAccessKeepRewardParamOutput();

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
		_outputParam = JsonUtility.FromJson<EventAccessKeepRewardParamOutput>(response);

		if (_outputParam._result == STATE.STATE_EVENT_NOT_SYNC)
		{
			// 이벤트 목록을 새로고침 해주세요.
			Global.Instance._eventManager.RemoveEventList(_inputParam._eventIdx);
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
		Global.Instance._eventManager.ChangeEventList(_outputParam._eventData,
													  _outputParam._eventUserData);

		CompEventAccess compEvent = CompEvent.GetCompEvent(_inputParam._eventIdx) as CompEventAccess;
		if (null != compEvent)
		{
			compEvent.updateList();
		}

		_outputParam._eventData.UpdateNew();

		InstanceMsg.Instance.AddMsg(100933, InstanceMsg.Position.Top, 1.0f);

		// 보상 받은후 실물 자원 갯수 변경
		WWWGetStorageCount web = WebConnector.Instance.Add<WWWGetStorageCount>();
		web.Req();

		return _outputParam;
	}
}
