/*
 * Sends a friend request to one other user. On success it records the returned request list, drops
 * that user from the recommendations and redraws the friends popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class RequestFriendsParamInput : WWWParamInput
{
    public int _honorPoint;
    public string _userName;
    public int _otherUserId;
}

public class RequestFriendsParamOutput : WWWParamOutput
{
    public List<Friends> _list = new List<Friends>();
}

public class WWWRequestFriends : WWWData
{
    private string _baseURL = "content/friends/requestFriends/";
    public RequestFriendsParamInput _inputParam = new RequestFriendsParamInput();
    public RequestFriendsParamOutput _outputParam = new RequestFriendsParamOutput();

    public WWWRequestFriends()
    {
    }

    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);
        base.Req();
    }

    /// <summary>
    /// A full-receive reply counts as success for the caller: the result is rewritten to
    /// STATE_SUCCESS, message 63312 is shown, and the method returns before any list changes.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<RequestFriendsParamOutput>(response);

        if (this._outputParam._result == WWWData.STATE.STATE_FRIENDS_MAX_RECEIVE)
        {
            this._outputParam._result = WWWData.STATE.STATE_SUCCESS;
            InstanceMsg.Instance.AddMsg(63312, InstanceMsg.Position.Top, 1.0f);
            return this._outputParam;
        }
        else if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            // Any other non-success result is only logged.
            Log.Error("response content error");
            return this._outputParam;
        }

        // Message 63310 is shown only on a real success.
        InstanceMsg.Instance.AddMsg(63310, InstanceMsg.Position.Top, 1.0f);

        // The request list is set with a null leader list.
        Global.Instance._friendsManager.setReqFriendsList(this._outputParam._list, null);
        // The first returned entry's _otherUserId names the user removed from the recommendation
        // list.
        Global.Instance._friendsManager.RemoveRecommendData(this._outputParam._list[0]._otherUserId);
        PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
        if (null != popup)
        {
            popup.UpdateFriendList();
        }

        return this._outputParam;
    }
}
