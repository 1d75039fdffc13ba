/*
 * Sends a list of other user ids to the reject endpoint, passes the returned received list to the
 * friends manager, and redraws the friends popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class RejectFriendsParamInput : WWWParamInput
{
    public List<int> _otherUserIdList = new List<int>();
}

public class RejectFriendsParamOutput : WWWParamOutput
{
    public List<Friends> _recvlist = new List<Friends>();
}

public class WWWRejectFriends : WWWData
{
    private string _baseURL = "content/friends/rejectFriends/";
    public RejectFriendsParamInput _inputParam = new RejectFriendsParamInput();
    public RejectFriendsParamOutput _outputParam = new RejectFriendsParamOutput();

    public WWWRejectFriends()
    {
    }

    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);
        base.Req();
    }

    /// <summary>
    /// A non-success result is logged and returned, leaving the manager and popup alone.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<RejectFriendsParamOutput>(response);
        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }
        // The leader list argument is null here, and unlike WWWGetFriendsList there is no clear
        // call before the set.
        Global.Instance._friendsManager.setRecvFriendsList(this._outputParam._recvlist, null);

        // Redraws only if the friends popup script exists.
        PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
        if (null != popup)
        {
            popup.UpdateFriendList();
        }
        return this._outputParam;
    }
}
