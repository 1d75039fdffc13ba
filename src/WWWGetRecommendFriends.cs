/*
 * Fetches recommended friends for the current user, stores the list and a refresh time in the
 * friends manager, and updates the friends popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetRecommendFriendsParamInput : WWWParamInput
{
    public int _honorPoint;
}

public class GetRecommendFriendsParamOutput : WWWParamOutput
{
    public List<LeaderInfo> _leaderList = new List<LeaderInfo>();
}
public class WWWGetRecommendsFriends : WWWData
{
    private string _baseURL = "content/friends/getRecommendFriends/";
    public GetRecommendFriendsParamInput _inputParam = new GetRecommendFriendsParamInput();
    public GetRecommendFriendsParamOutput _outputParam = new GetRecommendFriendsParamOutput();

    public WWWGetRecommendsFriends()
    {
    }

    public override void Req()
    {
        // The player's honor point is sent along with the user id.
        this._inputParam._honorPoint = Global.Instance._GameData.honorPoint;
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);
        base.Req();
    }

    /// <summary>
    /// On a non-success result only an error is logged; the list, timer and popup keep their state.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<GetRecommendFriendsParamOutput>(response);
        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }
        Global.Instance._friendsManager.setRecommendFriendsList(this._outputParam._leaderList);
        // The refresh time comes from the FRIEND_RECOMMENDTIME config entry; float.Parse throws if
        // that text is not a number.
        Global.Instance._friendsManager._refreshRecommendTime = float.Parse(TableManager.GameConfig("FRIEND_RECOMMENDTIME"));

        // When the popup exists it redraws both its list and its refresh timer.
        PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
        if (null != popup)
        {
            popup.UpdateFriendList();
            popup.SetRecommendRefreshTime();
        }
        return this._outputParam;
    }
}
