/*
 * Sends an event cube battle request and applies the reply to game data. Req sets only the user
 * and battle type, so the caller must set _inputParam._level before Req; Ack later reads it back
 * as the last played level. Ack parses the reply, stops on failure, and looks up the event cube
 * for the returned level. It then copies currencies, the event cube AP block and level tracking
 * into Global.Instance._GameData before storing battle data and rewards and reporting progress.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class WWWBattleDimensionEventCube : WWWData
{

    private string _baseURL = @"content/battle/battleDimensionEventCube/";
    public BattleDimensionEventCubeParamInput _inputParam = new BattleDimensionEventCubeParamInput();
    public BattleDimensionEventCubeParamOutput _outputParam = new BattleDimensionEventCubeParamOutput();

    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._inputParam._battleType = Battle.BattleType.Battle_DimensionCube;
        Global.Instance._friendsManager.SetBattleParam(this._inputParam);
        this._webFormat = WebConnector.getWebFormat(
            this._baseURL,
            _inputParam,
            new WebConnector.WebResult(this.Ack),
            true,
            WebConnector.ShowBlockType.BattleLoading,
            true); 
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {              
        this._outputParam = JsonUtility.FromJson<BattleDimensionEventCubeParamOutput>(response);                
        if (this._outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }

        short level = this._outputParam._level;
        // Level 0 is looked up as level 1; the output's own _level still holds 0.
        if (0 == level) level = 1;

        DesignEventCube designEventCube = TableManager.Instance.GetEventCubeLevel(level);
        if (designEventCube != null)
        {
            // Three outcomes are logged: 0 as a draw, 1 as a win and anything else as a loss.
            if (this._outputParam._win == 0)
            {
                AnalyticsIntegration.Instance.LogRetention("battle_dimensionEventCube_draw", designEventCube._id.ToString());
            }
            else if (this._outputParam._win == 1)
            {
                AnalyticsIntegration.Instance.LogRetention("battle_dimensionEventCube_win", designEventCube._id.ToString());
            }
            else
            {
                AnalyticsIntegration.Instance.LogRetention("battle_dimensionEventCube_lose", designEventCube._id.ToString());
            }
        }

        // An empty team is saved as an empty string, with no "0" fallback.
        string battleCharList = string.Empty;
        foreach (long char_idx in this._outputParam._charIdxList)
        {
            if (string.IsNullOrEmpty(battleCharList))
            {
                battleCharList = string.Format("{0}", char_idx);
            }
            else
            {
                battleCharList = string.Format("{0},{1}", battleCharList, char_idx);
            }
        }

        Option.SetOption(Option.OptionType.BattleDemensionEventCubeCharList, battleCharList);
        Option.SetOption(Option.OptionType.BattleLastCharList, battleCharList);

        Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);
        Global.Instance._GameData._cash = this._outputParam._cash;
        Global.Instance._GameData._eventCash = this._outputParam._eventCash;
        
        // The AP block is copied field by field, and _apTime is rebuilt from the double rather
        // than taken from the reply.
        Global.Instance._GameData._dimensionEventCubeAP._apDesignId = this._outputParam._APInfo._apDesignId;
        Global.Instance._GameData._dimensionEventCubeAP._apCount = this._outputParam._APInfo._apCount;
        Global.Instance._GameData._dimensionEventCubeAP._apTimeDouble = this._outputParam._APInfo._apTimeDouble;
        Global.Instance._GameData._dimensionEventCubeAP._apTime = Util.gettimeof64bit(this._outputParam._APInfo._apTimeDouble);


        Global.Instance._GameData._actionPoint = this._outputParam._actionPoint;

		Global.Instance._GameData._dimensionEventCubeLastLevel = this._outputParam._lastLevel;
        // The last played level comes from the request's _level, while _lastLevel above comes from
        // the reply. The played level is also saved to options.
        Global.Instance._GameData._dimensionEventCubeLastPlayLevel = this._inputParam._level;
        Option.SetOption(Option.OptionType.DimensionEventCube_Play, Global.Instance._GameData._dimensionEventCubeLastPlayLevel);
		// The check time is built from the reply's double, not from _lastUpdateTime.
		Global.Instance._GameData._dimensionEventCubeCheckTime = Util.gettimeof64bit(this._outputParam._lastUpdateTimeDouble);

        Global.Instance._battleData = null;

        // Stored before the mission check below, which reads _win from it.
        Global.Instance._battleData = this._outputParam;

        // designEventCube may be null when the level has no table entry; the play id and the
        // level mission checks are then skipped.
        if (designEventCube != null) Global.Instance._GameData._playDimensionCubeID = designEventCube._id;

        // Cleared, then filled with the fixed rewards followed by the random ones.
        Global.Instance._GameData._dimensionCubeRewardList.Clear();
        Global.Instance._GameData._dimensionCubeRewardList.AddRange(this._outputParam._rewardList);
        Global.Instance._GameData._dimensionCubeRewardList.AddRange(this._outputParam._randomRewardList);

        WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster, 1);
        WWWMissionProgress.SendProgress(DesignMission.Condition.Play_DimensionCube, 1);

        UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster, 0, 1);
        // A draw (0) also passes this check, since only 2 is excluded.
        if (Global.Instance._battleData._win != 2 && designEventCube != null)
        {
            if (designEventCube._level == 3)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Clear_DimensionCube_3, 1);
            }
            else if (designEventCube._level == 4)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Clear_DimensionCube_4, 1);
            }
        }

        // 연합의 도전 차원큐브 AP 보상
        foreach (Item item in Global.Instance._GameData._dimensionCubeRewardList)
        {
            // Only the first matching reward's count is reported; the loop then stops.
            if (item._designId == 702)  // 차원의 성채 AP 아이템
            {
                UnionManager.Instance.SendProgress(DesignUnion.Condition.Get_CubeAp, 0, item._count);
                break;
            }
        }

        UnionManager.Instance.CheckBattleUnionList(this._outputParam);
        UnionManager.Instance.CheckChange_Battle_Character(this._outputParam);

        PopupLevelRanking.ResetUpdateCur();

        Global.Instance._friendsManager.EndFriendsBattle(this._outputParam._friendsBattleTimeList, Global.Instance._battleData._win);

        return this._outputParam;
    }
}
