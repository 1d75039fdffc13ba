/*
 * Claims one day's login event reward. Req fills in the user id and the current login event id
 * from the inventory. On success Ack marks the day as claimed, opens a popup showing the reward,
 * queues a storage count request and refreshes the world menu's login event marker.
 */
using UnityEngine;
using System;

//------------------------------------------------------------------------------
// loginEventReward
//------------------------------------------------------------------------------
[System.Serializable]
public class LoginEventRewardParamInput : WWWParamInput
{
	public int	 _loginEventID;
	/// <summary>
	/// The day being claimed is a byte, so its value ranges from 0 to 255.
	/// </summary>
	public byte	 _day;
};

[System.Serializable]
public class LoginEventRewardParamOutput : WWWParamOutput
{
	public int	 _loginEventID;
	public byte	 _day;
	public int	 _rewardType;
	public int	 _rewardValue;
};

public class WWWLoginEventReward : WWWData
{
	string _baseURL = "content/loginEvent/loginEventReward/";

	public LoginEventRewardParamInput _inputParam = new LoginEventRewardParamInput();
	public LoginEventRewardParamOutput _outputParam = new LoginEventRewardParamOutput();

	//------------------------------------------------------------------------------
	// Request HTTP
	//------------------------------------------------------------------------------
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// This overwrites any event id a caller set, so only _day needs to be filled in before
		// Req.
		_inputParam._loginEventID = Global.Instance.GetInventory()._loginEventID;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		
		base.Req();
	}
	
	
	//------------------------------------------------------------------------------
	// Process response
	//------------------------------------------------------------------------------
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<LoginEventRewardParamOutput>(response);

		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}
		
		Global.Instance.GetInventory().SetLoginEventReward(_outputParam._day);
		
		PopupDailyLoginEventGetReward popup = PopupManager.Instance.Show<PopupDailyLoginEventGetReward>(PopupManager.PopupType.DailyLoginEventGetReward, Define.PopupAnimation.Open);
		// The popup is given the day, reward type and reward value from the reply, plus a final 0.
		popup.InitPopup(_outputParam._day, _outputParam._rewardType, _outputParam._rewardValue, 0);

		// A separate storage count request follows each successful claim.
		WWWGetStorageCount wwwRequest = WebConnector.Instance.Add<WWWGetStorageCount>();
		wwwRequest.Req();

		// The menu marker updates only when the current scene is the world scene.
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if(null != worldScene)
		{
			worldScene._globalMenu.UpdateLoginEventNew();
		}
		
		return _outputParam;
	}
}
