/*
 * Sends a PVP battle request and applies the reply. Req fills the user id and the Battle_PVP type,
 * adds the friends manager's battle fields, and registers Ack. On success Ack logs the outcome
 * with the player's current honor name. It then raises the world PVP popup flag, copies items,
 * gold and currencies, and stores the reply as battle data. For ranked matches it records previous
 * and current rank points, flags a rank change and replaces the season info. The PVP party, union
 * checks, progress counters and the end of the friends battle follow.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattlePvpParamInput : BattleSimulationParamInput
{
    public byte _lastPartySlot;
    public MatchInfo _matchInfo = new MatchInfo();
}


public class BattlePvpParamOutput : BattleSimulationParamOutput
{
    public long _gold;
    public bool _isRank;
    public List<Item> _itemList = new List<Item>();
    /// <summary>
    /// Included in the reply but not read by Ack.
    /// </summary>
    public PvpInfo _totalSeasonInfo = new PvpInfo();    
    public PvpInfo _curSeasonInfo = new PvpInfo();
    public PvpParty _pvpParty = new PvpParty();
}

public class WWWBattlePvp : WWWData
{
    string _baseURL = "content/battle/battlePvp/";
    
    public BattlePvpParamInput _inputParam = new BattlePvpParamInput();
    public BattlePvpParamOutput _outputParam = new BattlePvpParamOutput();


    
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._battleType = BattleType.Battle_PVP;
        
        Global.Instance._friendsManager.SetBattleParam(_inputParam);
        
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<BattlePvpParamOutput>(response);
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            
            return _outputParam;
        }

        // The honor row comes from the honor point already stored, which Ack does not update, and
        // is used only in the analytics label.
        DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        // 1 is logged as a win, 0 as a draw, and any other value as a loss.
        if (_outputParam._win == 1)
        {
            AnalyticsIntegration.Instance.LogRetention("battle_pvp_win", string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName)));
        }
        else if (_outputParam._win == 0)
        {
            AnalyticsIntegration.Instance.LogRetention("battle_pvp_draw", string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName)));
        }
        else
        {
            AnalyticsIntegration.Instance.LogRetention("battle_pvp_lose", string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName)));
        }

        Global.Instance._GameData._isWorldPvpPopup = true;
        
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._actionPoint = _outputParam._actionPoint;


        Global.Instance._battleData = null;
        Global.Instance._battleData = _outputParam;
        
        // Only ranked matches update rank points and season info; unranked replies skip to the
        // play counter.
        if (_outputParam._isRank == true)
        {
            // The previous rank is read from _curPvpInfo before it is replaced further down;
            // reversing that order would make both lookups use the new points.
            DesignRankingMode prevIRnakMode = TableManager.Instance.getRankByPoint(Global.Instance._GameData._curPvpInfo._rankPoint);
            DesignRankingMode curRankMode = TableManager.Instance.getRankByPoint(_outputParam._curSeasonInfo._rankPoint);

            // 이전, 와 현재 포인트 정보 업데이트
            Global.Instance._GameData._prevRankPoint = Global.Instance._GameData._curPvpInfo._rankPoint;
            Global.Instance._GameData._curRankPoint = _outputParam._curSeasonInfo._rankPoint;
            // A rank change needs a different rank row and more than 1000 previous points, e.g.
            // 1200 points with a new row sets the flag, while 900 never does.
            if (prevIRnakMode != curRankMode && Global.Instance._GameData._curPvpInfo._rankPoint > 1000)
            {
                Global.Instance._GameData._isRankChange = true;

                WWWMissionProgress.SendProgress(DesignMission.Condition.Ranking_RankUp, curRankMode._rank, true);
            }

            // The season times arrive as strings and are parsed with Convert.ToDateTime, which
            // throws a FormatException on text it cannot parse.
            Global.Instance._GameData._curPvpInfo = _outputParam._curSeasonInfo;

            Global.Instance._GameData._curPvpInfo._startTime = System.Convert.ToDateTime(_outputParam._curSeasonInfo._strStartTime);
            Global.Instance._GameData._curPvpInfo._endTime = System.Convert.ToDateTime(_outputParam._curSeasonInfo._strEndTime);
            Global.Instance._GameData._curPvpInfo._isWeeklyPlayReward = _outputParam._curSeasonInfo._isWeeklyPlayReward;
            Global.Instance._GameData._curPvpInfo._dailyGradeRewardTime = System.Convert.ToDateTime(_outputParam._curSeasonInfo._strDailyGradeRewardTime);

            // Counts as a ranked win whenever _win is not 2, so a draw (0) also increments it.
            if (Global.Instance._battleData._win != 2)
            {
                // 랭크 승리 카운트
                WWWMissionProgress.SendProgress(DesignMission.Condition.Ranking_Win, 1);
            }
        }

        // 랭킹 플레이
        WWWMissionProgress.SendProgress(DesignMission.Condition.Play_Ranking, 1);
        
        
        // 공격대 배틀 체크
        UnionManager.Instance.CheckBattleUnionList(_outputParam);

        // 변경된 캐릭터 확인
        UnionManager.Instance.CheckChange_Battle_Character(_outputParam);

        // The stored PVP party is replaced with the one from the reply after every successful
        // battle.
        Global.Instance._GameData._pvpParty = _outputParam._pvpParty;

        PopupLevelRanking.ResetUpdateCur();
        
        Global.Instance._friendsManager.EndFriendsBattle(_outputParam._friendsBattleTimeList, Global.Instance._battleData._win);

        return _outputParam;
    }
}
