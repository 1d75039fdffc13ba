/*
 * Sends an accept-friend request and applies the reply to local friend state. Req stamps the
 * current user id, builds the web format with Ack as the callback and then hands off to WWWData.
 * Ack deserializes the reply. Either max-count result shows a message and is reported as success.
 * Any other failure is logged. On success the friend and received-request lists are stored, the
 * new friend leaves the recommendations and an open friends popup is refreshed.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

// BaseURL : "content/friends/acceptFriends/";

public class WWWAcceptFriends : WWWData
{
	string _baseURL								= "content/friends/acceptFriends/";
    public AcceptFriendsParamInput _inputParam 		= new AcceptFriendsParamInput();
	public AcceptFriendsParamOutput _outputParam 	= new AcceptFriendsParamOutput();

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
		_outputParam = JsonUtility.FromJson<AcceptFriendsParamOutput>(response);

		// The result is rewritten to success so callers treat it as handled. The message is the
		// only effect, and no friend list changes.
		if (_outputParam._result == STATE.STATE_FRIENDS_MAX_COUNT)
		{
			// id 63308	최대 친구 수를 넘었습니다.
			_outputParam._result = STATE.STATE_SUCCESS;
			InstanceMsg.Instance.AddMsg(63308, InstanceMsg.Position.Top, 1.0f);
			return _outputParam;
		}

		if (_outputParam._result == STATE.STATE_FRIENDS_OTHER_MAX_COUNT)
		{
			// id 63309	상대방의 최대 친구 수를 넘었습니다.
			_outputParam._result = STATE.STATE_SUCCESS;
			InstanceMsg.Instance.AddMsg(63309, InstanceMsg.Position.Top, 1.0f);
			return _outputParam;
		}

		// check
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// id 63307	"{0}" 님과 친구가 되었습니다.
		InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(63307), _outputParam._leaderList[0]._userName),
									InstanceMsg.Position.Top, 1.0f);

		// Both friend and received lists are replaced, so the accepted request leaves the received
		// list as the server reports it.
		Global.Instance._friendsManager.setFriendsList(_outputParam._list, _outputParam._leaderList);	
		Global.Instance._friendsManager.setRecvFriendsList(_outputParam._recvlist, _outputParam._recvleaderList);
		// The first returned friend's other user id is the one removed from recommendations.
		Global.Instance._friendsManager.RemoveRecommendData(_outputParam._list[0]._otherUserId);

		PopupFriends popupFriends = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
		if (null != popupFriends)
		{
			popupFriends.UpdateFriendList();
		}

		return _outputParam;
	}
}
