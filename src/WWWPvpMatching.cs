/*
 * Matchmaking requests for ranked and friendly PVP. WWWMatching holds the shared input and output
 * and turns the request indicator off; WWWPvpMatching and WWWFriendShipMatching each set the user
 * id, register their own Ack and post to their own endpoint. Both Acks parse a MatchInfo reply,
 * look up the searching popup, and pass it either a cancel on failure or the match info on
 * success. Only the ranked version changes game data: on a completed match it updates the refresh
 * count, currency totals and PVP action-point state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

///////////////////////////////////////////////////////////////////////////////////////////
// 파라미터
public class PvpMatchingInput : WWWParamInput
{
    /// <summary>
    /// How the match cost is paid. On a completed ranked match, ap and money reset the refresh
    /// count, and any other value uses one refresh.
    /// </summary>
    public enum eConsumeType
    {
        none,
        ap,
        money,
        cash
    };

    public eConsumeType _consumeType;
    public int _otherUserId;
    public int _goldAmount;
    public int _reqCount;
    public int _rankPoint;
    public bool _isCancel = false;
    public List<long> _pvpMatchingQueue = new List<long>();
    public List<int> _pvpAiMatching = new List<int>();
}

public class PvpMatchingOutput : WWWParamOutput
{
    public long _gold;
    public int _cash;
    public int _eventCash;
    public short _pvpActionPoint;
    public string _strPvpActionPointUpdateTime;
    public MatchInfo _matchInfo = new MatchInfo();
}

[Serializable]
public class MatchInfo
{
    /// <summary>
    /// The server-reported state. The ranked Ack applies game data changes only for completed, and
    /// the popup receives the info for every successful reply whatever the state.
    /// </summary>
    public enum eState
    {
        waiting,
        completed,
        cancel_completed,
        consume_failed,
        not_found
    };

    // 본인 정보 ------------------------------------------------------
    public eState _state;            // 현재 상태
    public bool _isOwner;               // 방장인지 체크
    public bool _isTempPool;            // 기존 임시 HP저장용
    public int _userId;                    // 유저 아이디
    public int _userTitleId;               // 유저 칭호 ID
    public string _userName;               // 유저명
    public int _rankPoint;                 // 보유 랭크

    // 상대 정보 ------------------------------------------------------
    public int _otherUserId;               // 상대 유저 아이디
    public int _otherTitleId;              // 상대 유저 칭호 ID
    public string _otherUserName;          // 상대 유저명
    public int _otherRankPoint;            // 상대 보유 랭크

    public int _matchAiID;                 // Ai상대 아이디..

    // 매칭 캐릭. -------------------------------------------
    public Character _charSlot1;
    public Character _charSlot2;
    public Character _charSlot3;
    public Character _charSlot4;
    public Character _charSlot5;
    public Monster _monSlot1;

    public Character _otherCharSlot1;
    public Character _otherCharSlot2;
    public Character _otherCharSlot3;
    public Character _otherCharSlot4;
    public Character _otherCharSlot5;
    public Monster _otherMonSlot1;

    /// <summary>
    /// Each of the twelve slots (five characters and one monster per side) gets an empty object, so
    /// a newly created MatchInfo has no null slots.
    /// </summary>
    public MatchInfo()
    {
        _charSlot1 = new Character(); _charSlot2 = new Character(); _charSlot3 = new Character(); _charSlot4 = new Character(); _charSlot5 = new Character();
        _otherCharSlot1 = new Character(); _otherCharSlot2 = new Character(); _otherCharSlot3 = new Character(); _otherCharSlot4 = new Character(); _otherCharSlot5 = new Character();
        _monSlot1 = new Monster(); _otherMonSlot1 = new Monster();
    }
}

///////////////////////////////////////////////////////////////////////////////////////////
public class WWWMatching : WWWData
{
    //////////////////////////////////////////////////////////////////////////////
    // 통신
    //////////////////////////////////////////////////////////////////////////////
    public PvpMatchingInput _inputParam = new PvpMatchingInput();
    /// <summary>
    /// Shared by both subclasses. Each Ack replaces this output with the parsed reply, while the
    /// caller fills the input before Req.
    /// </summary>
    public PvpMatchingOutput _outputParam = new PvpMatchingOutput();

    //--------------------------------------------------------------------------
    public override void Req()
    {
        // Subclasses set the user id and _webFormat before reaching this call.
        base.Req();
    }

    // 리턴 -------------------------------------------------------------------
    public virtual WWWParamOutput Ack(string response)
    {
        // The default callback returns the current output unchanged; each subclass overrides it
        // with parsing and popup handling.
        return _outputParam;
    }

    /// <summary>
    /// Matching requests run without the indicator unless a subclass overrides this.
    /// </summary>
    public override bool isIndicator()
    {
        return false;
    }
}

public class WWWPvpMatching : WWWMatching
{
    //////////////////////////////////////////////////////////////////////////////
    // 통신
    //////////////////////////////////////////////////////////////////////////////
    private string _baseURL = "content/Pvp/pvpMatching/";

    //--------------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    // 리턴 -------------------------------------------------------------------
    public override WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<PvpMatchingOutput>(response);

        // This stays null when the searching popup is closed, and both result paths then skip the
        // popup call.
        PopupPvpSearching popup = null;

        GameObject popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.PvpSearching);
        if (null != popupObj)
        {
            popup = popupObj.gameObject.GetComponent<PopupPvpSearching>();
        }

        // On failure the open search is told to cancel, so it stops waiting, and no game data
        // changes.
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            if(popup != null)
            {
                popup.recvCancle();
            }

            return _outputParam;
        }
        // Waiting, cancelled and other states only forward the info to the popup below.
        if (_outputParam._matchInfo._state == MatchInfo.eState.completed)
        {
            if (_inputParam._consumeType == PvpMatchingInput.eConsumeType.ap || _inputParam._consumeType == PvpMatchingInput.eConsumeType.money)
            {
                // Paying with ap or money resets the count to the configured value plus one; a
                // config value of 3, for example, sets it to 4. The config string is read with
                // int.Parse.
                Global.Instance._GameData._pvpRefreshCount = (byte)(int.Parse(TableManager.Instance.GetGameConfig("RANKING_MATCHCHANGE")) + 1);
            }
            else
            {
                // Other consume types use up one refresh, clamped at zero: 2 becomes 1, and 0
                // stays 0.
                Global.Instance._GameData._pvpRefreshCount = (byte)Math.Max(0, Global.Instance._GameData._pvpRefreshCount - 1);
            }

            // Totals are overwritten with the server values rather than adjusted by a delta.
            Global.Instance._GameData._gold = _outputParam._gold;
            Global.Instance._GameData._cash = _outputParam._cash;
            Global.Instance._GameData._eventCash = _outputParam._eventCash;
            Global.Instance._GameData._pvpActionPoint = _outputParam._pvpActionPoint;
            Global.Instance._GameData._pvpActionPointUpdateTime = Convert.ToDateTime(_outputParam._strPvpActionPointUpdateTime);
        }

        if (popup != null)
        {
            popup.recvMatch(_outputParam._matchInfo);
        }

        return _outputParam;
    }

    /// <summary>
    /// Only a cancel request shows the indicator; an ordinary search keeps the base class's hidden
    /// setting.
    /// </summary>
    public override bool isIndicator()
    {
        if (_inputParam._isCancel == true)
            return true;
        return false;
    }
}

/// <summary>
/// Follows the same popup flow as the ranked request against the friendly endpoint. Its reply never
/// changes the refresh count, currency or action points.
/// </summary>
public class WWWFriendShipMatching : WWWMatching
{
    //////////////////////////////////////////////////////////////////////////////
    // 통신
    //////////////////////////////////////////////////////////////////////////////
    private string _baseURL = "content/Pvp/FriendShipMatching/";
    //--------------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    // 리턴 -------------------------------------------------------------------
    public override WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<PvpMatchingOutput>(response);

        PopupPvpSearching popup = null;

        GameObject popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.PvpSearching);
        if (null != popupObj)
        {
            popup = popupObj.gameObject.GetComponent<PopupPvpSearching>();
        }

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            if (popup != null)
            {
                popup.recvCancle();
            }

            return _outputParam;
        }

        if (popup != null)
        {
            popup.recvMatch(_outputParam._matchInfo);
        }

        return _outputParam;
    }
}
