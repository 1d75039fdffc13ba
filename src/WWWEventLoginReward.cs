/*
 * Claims a daily login reward and shows it. Req stamps the user id and registers Ack. A
 * not-in-sync result removes the event, shows a notice, closes the event list popup and is
 * reported as success. Other failures are logged. On success Ack stores the new event data, calls
 * UpdateNew and opens the reward popup. It then queues a storage count request and refreshes the
 * world scene's new-event indicator.
 */
using UnityEngine;
using System.Security.Cryptography;
//---------------------
// WWWEventLoginReward.cs
// 2019-05-13
//---------------------

// BaseURL : "content/Event/eventLoginReward/";

public class WWWEventLoginReward : WWWData
{
	string _baseURL 												= "content/Event/eventLoginReward/";
    public EventLoginRewardParamInput _inputParam 					= new EventLoginRewardParamInput();
	public EventLoginRewardParamOutput _outputParam 				= new EventLoginRewardParamOutput();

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
		_outputParam = JsonUtility.FromJson<EventLoginRewardParamOutput>(response);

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
		Global.Instance._eventManager.ChangeEventList(	_outputParam._eventData,
														_outputParam._eventUserData	);
        _outputParam._eventData.UpdateNew();

        // 보상 받은후 화면처리
        PopupDailyLoginEventGetReward popup = PopupManager.Instance.Show<PopupDailyLoginEventGetReward>(PopupManager.PopupType.DailyLoginEventGetReward, Define.PopupAnimation.Open, true);
		// The popup gets the requested day as a byte, the first reward type and value, and the
		// event index from the reply. A day above 255 would wrap in the cast; for example, 256
		// becomes 0.
		popup.InitPopup((byte)_inputParam._day, _outputParam._rewardType[0], _outputParam._rewardValue[0], _outputParam._eventData._eventIdx);

		// 보상 받은후 실물 자원 갯수 변경
		WWWGetStorageCount web = WebConnector.Instance.Add<WWWGetStorageCount>();
		web.Req();

        // 보상을 받은 후 오늘 출석보상을 갱신해서 알려줌.
        WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
        // Runs only when the current scene is a WorldScene; otherwise the indicator is left as it
        // is.
        if ( scene != null)
        {
            scene._globalTop.UpdateNewEvent();
        }
		return _outputParam;
	}
}
