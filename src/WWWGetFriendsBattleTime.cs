/*
 * Fetches per-friend battle times and hands them to the friends manager. Req stamps the user id
 * and registers Ack as the callback. Ack deserializes the reply and logs any non-success result.
 * On success the whole list goes to SetBattleTimeList in one call.
 */
using UnityEngine;
using System.Security.Cryptography;

// BaseURL : "content/friends/getFriendsBattleTime/";

public class WWWGetFriendsBattleTime : WWWData
{
	string _baseURL									= "content/friends/getFriendsBattleTime/";
    public GetFriendsBattleTimeParamInput     _inputParam     = new GetFriendsBattleTimeParamInput();
	public GetFriendsBattleTimeParamOutput _outputParam 	= new  GetFriendsBattleTimeParamOutput();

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
		_outputParam = JsonUtility.FromJson<GetFriendsBattleTimeParamOutput>(response);

		// check
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        Global.Instance._friendsManager.SetBattleTimeList(_outputParam._list);	

		return _outputParam;
	}
}
