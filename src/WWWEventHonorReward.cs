/*
 * Claims an honor-event reward and updates the client to match. Req stamps the user id and
 * registers Ack. A not-in-sync result removes the event, shows a notice, closes the event list
 * popup and is reported as success. Other failures are logged. On success Ack shows a notice and
 * stores the new event and user data. It then calls UpdateNew, passes the claimed honor to the
 * event's component and queues a storage count request. Last, it refreshes the world scene's
 * new-event indicator.
 */
using UnityEngine;
using System.Security.Cryptography;
//---------------------
// WWWEventHonorReward.cs
// 2019-05-31
//---------------------

// BaseURL : "content/Event/eventHonorReward/";

public class WWWEventHonorReward : WWWData
{
	string _baseURL 												= "content/Event/eventHonorReward/";
    public EventHonorRewardParamInput _inputParam 					= new EventHonorRewardParamInput();
	public EventHonorRewardParamOutput _outputParam 				= new EventHonorRewardParamOutput();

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
		_outputParam = JsonUtility.FromJson<EventHonorRewardParamOutput>(response);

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

		// Shown at screen center, while the access reward calls show the same id at the top.
		InstanceMsg.Instance.AddMsg(100933, InstanceMsg.Position.Center, 1.0f);
		
		// 이벤트 데이타 업데이트
		Global.Instance._eventManager.ChangeEventList(	_outputParam._eventData,
														_outputParam._eventUserData	);
        _outputParam._eventData.UpdateNew();
        CompEventHonor compEvent = CompEvent.GetCompEvent(_inputParam._eventIdx) as CompEventHonor;
		if (null != compEvent)
		{
			// The honor value comes from the request, so the component learns what was claimed
			// even though the reply does not echo it.
			compEvent.SetDataReawrd(_inputParam._rewardHonor);
		}

		// 보상 받은후 실물 자원 갯수 변경
		WWWGetStorageCount web = WebConnector.Instance.Add<WWWGetStorageCount>();
		web.Req();
       
        // update local notice box
        WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
        // The cast is null outside the world scene, and then the indicator refresh is skipped.
        if (scene != null)
        {
            scene._globalTop.UpdateNewEvent();
        }
		return _outputParam;
	}
}
