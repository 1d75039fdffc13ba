/*
 * Searches friends by text, stores the returned leader summaries in the friends manager, then
 * redraws the friends popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class SearchFriendsParamInput : WWWParamInput
{
    public string _searchText = string.Empty;
}

public class SearchFriendsParamOutput : WWWParamOutput
{
    public List<LeaderInfo> _leaderList = new List<LeaderInfo>();
}

public class WWWSearchFriends : WWWData
{
    private string _baseURL = "content/friends/searchFriends/";
    public SearchFriendsParamInput _inputParam = new SearchFriendsParamInput();
    public SearchFriendsParamOutput _outputParam = new SearchFriendsParamOutput();

    public WWWSearchFriends()
    {
    }

    /// <summary>
    /// The caller must set _searchText; Req fills in only the user id.
    /// </summary>
    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);
        base.Req();
    }

    /// <summary>
    /// Parses the reply; a non-success result is logged and returned with nothing stored.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<SearchFriendsParamOutput>(response);
        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }
        // Results are stored first, then the popup, if present, redraws its list.
        Global.Instance._friendsManager.setSearchFriendsList(this._outputParam._leaderList);
        PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
        if (null != popup)
        {
            popup.UpdateFriendList();
        }
        return this._outputParam;
    }
}
