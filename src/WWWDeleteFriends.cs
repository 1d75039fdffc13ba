/*
 * Sends a delete-friend request and stores the remaining friend list. Req stamps the user id and
 * registers Ack as the callback. Ack logs any non-success result and returns. On success it
 * replaces the friend list and refreshes the friends popup if it is open.
 */
using UnityEngine;
using System.Security.Cryptography;

// BaseURL : "content/friends/deleteFriends/";

public class WWWDeleteFriends : WWWData
{
	string _baseURL								= "content/friends/deleteFriends/";
    public DeleteFriendsParamInput _inputParam 		= new DeleteFriendsParamInput();
	public DeleteFriendsParamOutput _outputParam 	= new DeleteFriendsParamOutput();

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
		_outputParam = JsonUtility.FromJson<DeleteFriendsParamOutput>(response);

		// check
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The reply has no leader list, so null is passed in that slot.
		Global.Instance._friendsManager.setFriendsList(_outputParam._list, null);

		PopupFriends popupFriends = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
		if (null != popupFriends)
		{
			popupFriends.UpdateFriendList();
		}

		return _outputParam;
	}
}
