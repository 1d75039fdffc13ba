/*
 * Fetches another user's leader unit and spreads the result over the friends manager and the
 * friends popup. The caller sets the _isLeaderView and _isSelectBattle flags before Req; they
 * decide whether a tooltip is shown and whether the leader joins the friends battle list.
 * LeaderObject carries the leader as either a character or a monster, together with union and
 * industry data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GetLeaderObjectParamInput : WWWParamInput
{
    public int _otherUserId;

    public bool _isLeaderView;
    public bool _isSelectBattle;
}

public class GetLeaderObjectParamOutput : WWWParamOutput
{
    public LeaderInfo _leaderInfo = new LeaderInfo();
    public LeaderObject _leaderObject = new LeaderObject();
}

[System.Serializable]
public class LeaderObject
{
    /// <summary>
    /// Character first: returns _characterData if present with a positive design id, else
    /// _monsterData under the same test, else null. Ack reads null as no leader.
    /// </summary>
    public AliveObject _data
    {
        get
        {
            if (_characterData != null && _characterData._designId > 0)
            {
                return _characterData;
            }
            else if (_monsterData != null && _monsterData._designId > 0)
            {
                return _monsterData;
            }

            return null;
        }
    }

    public Character _characterData;
    public Monster _monsterData;

    public DateTime _getTime = new DateTime(1970, 1, 1);

    public List<UnionDataParam> _unionDataList = new List<UnionDataParam>();
    public List<GetIndustryPramOutPutData> _industryDataList = new List<GetIndustryPramOutPutData>();

}

public class WWWGetLeaderObject : WWWData
{
    private string _baseURL = "content/leader/getLeaderObject/";
    public GetLeaderObjectParamInput _inputParam = new GetLeaderObjectParamInput();
    public GetLeaderObjectParamOutput _outputParam = new GetLeaderObjectParamOutput();

    public WWWGetLeaderObject()
    {
    }

    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {

        this._outputParam = JsonUtility.FromJson<GetLeaderObjectParamOutput>(response);
        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }
        // Looked up once; each later use checks it for null.
        PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
        // No leader unit: a positive user id marks that user through HaventLeader and refreshes
        // their popup entry. Message 53763 is then shown and nothing else is stored.
        if (this._outputParam._leaderObject._data == null)
        {
            if (this._outputParam._leaderInfo._userId > 0)
            {
                Global.Instance._friendsManager.HaventLeader(this._outputParam._leaderInfo._userId);
                if (null != popup)
                {
                    popup.UpdateCompFriendsInfo(this._outputParam._leaderInfo);
                }
            }

            InstanceMsg.Instance.AddMsg(53763, InstanceMsg.Position.Top, 1.0f);
            return this._outputParam;
        }


        // The leader is stored first, then the popup is refreshed.
        Global.Instance._friendsManager.setLeaderObject(this._outputParam._leaderInfo, this._outputParam._leaderObject);
        if (null != popup)
        {
            // The tooltip appears only for a leader view, while the info refresh runs whenever the
            // popup exists.
            if (this._inputParam._isLeaderView)
            {
                popup.CharacterToolTip(this._outputParam._leaderObject);
            }
            popup.UpdateCompFriendsInfo(this._outputParam._leaderInfo);
        }
        
        // Independent of the view flag: a battle selection also adds this leader to the friends
        // battle list.
        if (this._inputParam._isSelectBattle)
        {
            Global.Instance._friendsManager.AddFriendsBattleList(this._outputParam._leaderInfo, this._outputParam._leaderObject);
        }
        return this._outputParam;
    }
}
