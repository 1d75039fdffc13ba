/*
 * Claims an access-event reward; the flow matches the keep-reward call but targets a different
 * endpoint. Ack handles a not-in-sync result by removing the event, showing a notice, closing the
 * event list and reporting success. On success it stores the new event and user data, refreshes
 * the matching component, calls UpdateNew and shows a notice. A storage count request then
 * follows.
 */
using UnityEngine;
using System.Security.Cryptography;
//---------------------
// WWWEventAccessReward.cs
// 2019-03-25
//---------------------

public class WWWEventAccessReward : WWWData
{
	string _baseURL 												= "content/Event/eventAccessReward/";
    public EventAccessRewardParamInput _inputParam 					= new EventAccessRewardParamInput();
	public EventAccessRewardParamOutput _outputParam 				= new EventAccessRewardParamOutput();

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
		_outputParam = JsonUtility.FromJson<EventAccessRewardParamOutput>(response);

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

		// The cast gives null when no component exists for this index or it is another kind, and
		// then the refresh is skipped.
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
