/*
 * Fetches pending friend requests in both directions and stores them. Req stamps the user id and
 * registers Ack. Ack logs any failed result. On success it passes the sent-request list and the
 * received-request list, each with its leader info, to the friends manager. It does not touch any
 * popup.
 */
using UnityEngine;
using System.Security.Cryptography;

// BaseURL : "content/friends/getFriendsAlert/";
public class WWWGetFriendsAlertFriends : WWWData
{
	string _baseURL									= "content/friends/getFriendsAlert/";
    public GetFriendsAlertParamInput     _inputParam     = new GetFriendsAlertParamInput();
	public GetFriendsAlertParamOutput _outputParam 	= new  GetFriendsAlertParamOutput();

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
		_outputParam = JsonUtility.FromJson<GetFriendsAlertParamOutput>(response);
		
		// check
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        // 단순히 요청 받은 리스트나, 요청한 리스트나 등록만 해주면 됨.
		Global.Instance._friendsManager.setReqFriendsList(_outputParam._reqList, _outputParam._reqLeaderList);	
        Global.Instance._friendsManager.setRecvFriendsList(_outputParam._recvList, _outputParam._recvLeaderList);	

		return _outputParam;
	}
}
