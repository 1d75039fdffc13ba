/*
 * Polls the matchmaking server until a match is found, fails or is cancelled. InitPopup sends the
 * first request. Each non-final reply to recvMatch clears _isRequest, and Update then sends the
 * next request once more than 5 seconds have passed and _wwwMatching is null. A completed match
 * opens a fresh PvpReady popup with the match info; every other final state closes this popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PopupPvpSearching : PopupBase
{
    int         _requestCount;
    float       _time;
    bool        _isCancel;
    bool        _isCancelReq;

    /// <summary>
    /// Starts true so Update stays idle until a reply arrives; each request sets it true again.
    /// </summary>
    bool        _isRequest = true;

    WWWMatching _wwwMatching;
    PopupPvpReady.eMatchType _matchType = PopupPvpReady.eMatchType.size;
    PvpMatchingInput.eConsumeType _consumeType;
    int _goldAmount;
    
    int _otherUserId;

    void Update()
    {
        if (_isRequest)
            return;

        _time += Time.deltaTime;
        if (_time > 5f)
        {
            if (null == _wwwMatching)
            {
                // After Close was pressed, exactly one cancel request is sent, guarded by
                // _isCancelReq; otherwise a normal poll goes out.
                if (_isCancel == false)
                {
                    request(false);
                }
                else
                {
                    if (false == _isCancelReq)
                    {
                        _isCancelReq = true;
                        request(true);
                    }
                }
            }
        }
    }

    public void InitPopup(PopupPvpReady.eMatchType matchType, PvpMatchingInput.eConsumeType type, int goldAmount = 0, int userId = 0)
    {
        Global.Instance._friendsManager.ClearFriendsBattleList();
        
        _matchType = matchType;
        _consumeType = type;
        _goldAmount = goldAmount;
        _otherUserId = userId;
        request(false);
    }

    /// <summary>
    /// Every closing path here goes through this reset except the completed match.
    /// </summary>
    public void Close()
    {
        Global.Instance._GameData._isWorldGuildDetailPopup = 0;
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    void request(bool isCancel = false)
    {
        // The count goes with each request and the eighth is marked as a cancel, so polling ends
        // by itself: request 8 comes after seven waits of more than 5 seconds each, so more than
        // 35 seconds after the first.
        _requestCount++;

        if (PopupPvpReady.eMatchType.pvp == _matchType)
        {
            // A new matching component is added for every request: pvp uses the PVP matcher, every
            // other type the friendship one.
            _wwwMatching = gameObject.AddComponent<WWWPvpMatching>();
        }
        else
        {
            _wwwMatching = gameObject.AddComponent<WWWFriendShipMatching>();
        }       

        _wwwMatching._inputParam._reqCount = _requestCount;
        _wwwMatching._inputParam._rankPoint = Global.Instance._GameData._curPvpInfo._rankPoint;
        _wwwMatching._inputParam._consumeType = _consumeType;
        _wwwMatching._inputParam._goldAmount = _goldAmount;
        _wwwMatching._inputParam._pvpMatchingQueue = Global.Instance._GameData._pvpMatchingQueue.ToList<long>();
        _wwwMatching._inputParam._pvpAiMatching.AddRange(Global.Instance._GameData._pvpAiMatching);
        _wwwMatching._inputParam._otherUserId = _otherUserId;
        if (_requestCount >= 8 || isCancel)
        {
            _wwwMatching._inputParam._isCancel = true;
        }
        
        _wwwMatching.Req();
        _time = 0;

        _isRequest = true;
    }

    public override void Message(UIButton btn)
    {
        // Only flags the cancel; the cancel request goes out from Update after the current reply
        // and the 5-second wait.
        if (btn.gameObject.name.Equals("Close"))        //  매칭 취소
        {
            _isCancel = true;
        }
    }

    public void recvCancle()
    {
        Close();
    }

    public void recvMatch(MatchInfo info)
    {
        if (info._state == MatchInfo.eState.consume_failed)
        {
            recvCancle();
            return;
        }

        // Not found shows a message for guild friendship and friend matches only; pvp closes
        // without one.
        if (info._state == MatchInfo.eState.not_found)      //  매치 실패
        {
            if (_matchType == PopupPvpReady.eMatchType.guild_friendShip)
            {
                InstanceMsg.Instance.AddMsg(60488, InstanceMsg.Position.Center, 1f);
            }
            else if(_matchType == PopupPvpReady.eMatchType.friend)
            {
                InstanceMsg.Instance.AddMsg(53611, InstanceMsg.Position.Center, 1f);
            }
            
            Close();
            return;
        }

        if (info._state == MatchInfo.eState.cancel_completed)     //  매치취소
        {            
            recvCancle();
            return;
        }

        if (info._state == MatchInfo.eState.completed)
        {
            // Any open PvpReady popup is closed and a new one opened with the match, then this
            // popup closes without animation.
            PopupManager.Instance.Close(PopupManager.PopupType.PvpReady, Define.PopupAnimation.Close);
            PopupPvpReady p = PopupManager.Instance.Show<PopupPvpReady>(PopupManager.PopupType.PvpReady, Define.PopupAnimation.Open, true);
            p.InitPopup(_matchType, info);
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
            
            return;
        }
        // Any other state resumes polling.
        _isRequest = false;
    }
}
