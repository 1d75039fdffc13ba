/*
 * Sends a dimension fragment battle request and applies the reply. Req takes the fragment event id
 * from game data, sets the battle type, and lets the friends manager add its fields before
 * registering Ack. Ack parses the reply and stops on failure. Otherwise it logs the result for the
 * stage's table entry, saves the team, monster lists and played stage to options, and copies
 * currencies and items. On a non-loss it works out which later stages newly open, then it fills
 * the reward list and reports progress.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class WWWBattleDimensionFragment : WWWData
{

    private string _baseURL = @"content/battle/battleDimensionFragment/";
    public BattleDimensionFragmentParamInput _inputParam = new BattleDimensionFragmentParamInput();
    public BattleDimensionFragmentParamOutput _outputParam = new BattleDimensionFragmentParamOutput();

    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._inputParam._fragmentEventID = Global.Instance._GameData._dimensionFragmentEventID;
        this._inputParam._battleType = Battle.BattleType.Battle_DimensionFragment;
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
        this._outputParam = JsonUtility.FromJson<BattleDimensionFragmentParamOutput>(response);
        if (this._outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }

        DesignFragment designFragment = TableManager.Instance.GetFragment(this._outputParam._fragmentEventID, this._outputParam._stage);

        // A _win of 2 counts as a loss here and in the stage-opening block below.
        if (this._outputParam._win != 2)
        {
            AnalyticsIntegration.Instance.LogRetention("battle_dimensionFragment_win", designFragment._id.ToString());
        }
        else
        {
            AnalyticsIntegration.Instance.LogRetention("battle_dimensionFragment_lose", designFragment._id.ToString());
        }

        UnionManager.Instance.CheckBattleUnionList(this._outputParam);
        UnionManager.Instance.CheckChange_Battle_Character(this._outputParam);

        // Both lists are comma-joined, e.g. [4, 9] gives "4,9", and an empty list becomes "0".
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

        string battleMonList = string.Empty;
        foreach (long mon_idx in this._outputParam._monIdxList)
        {
            if (string.IsNullOrEmpty(battleMonList))
            {
                battleMonList = string.Format("{0}", mon_idx);
            }
            else
            {
                battleMonList = string.Format("{0},{1}", battleMonList, mon_idx);
            }
        }

        if (string.IsNullOrEmpty(battleCharList))
        {
            battleCharList = string.Format("{0}", 0);
        }

        if (string.IsNullOrEmpty(battleMonList))
        {
            battleMonList = string.Format("{0}", 0);
        }

        Option.SetOption(Option.OptionType.BattleDimensionFragmentCharList, battleCharList);
        Option.SetOption(Option.OptionType.BattleLastCharList, battleCharList);
        Option.SetOption(Option.OptionType.BattleDimensionFragmentMonList, battleMonList);
        Option.SetOption(Option.OptionType.BattleLastMonList, battleMonList);
        // The played stage is saved under a key per event, e.g. event 12 gives
        // "DimensionFragment_12".
        Option.SetOption(string.Format("{0}_{1}", Option.OptionType.DimensionFragment.ToString(), this._inputParam._fragmentEventID), this._inputParam._stage);

        Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);
        Global.Instance._GameData._gold = this._outputParam._gold;
        Global.Instance._GameData._cash = this._outputParam._cash;
        Global.Instance._GameData._eventCash = this._outputParam._eventCash;
        Global.Instance._GameData._actionPoint = this._outputParam._actionPoint;

        Global.Instance._battleData = null;

        Global.Instance._battleData = this._outputParam;

        // Reads _win through the global battle data, so this must follow the assignment above.
        if (Global.Instance._battleData._win != 2)
        {
            // 플레이한 스테이지가 끝이 아니라면 다음 단계들 체크한다.
            List<short> nextStageList = TableManager.Instance.FindFragmentNextOpenStage(this._outputParam._fragmentEventID, this._outputParam._stage);

            // A null list means nothing opens. A candidate stage with no table entry passes the
            // link check and is still added.
            if (nextStageList != null)
            {
                foreach (short stage in nextStageList)
                {
                    // 이미 돌파한 스테이지면 패스
                    if (Global.Instance._GameData._dimensionFragmentInfo.ContainsKey(stage))
                    {
                        continue;
                    }
                    
                    // A candidate is skipped when any stage in its own _openStage is already in
                    // _dimensionFragmentInfo, e.g. a candidate with _openStage [2, 3] is skipped
                    // when stage 2 is recorded.
                    bool checkOtherOpenLink = false;

                    DesignFragment designCheckFragment = TableManager.Instance.GetFragment(this._outputParam._fragmentEventID, stage);
                    if (designCheckFragment != null)
                    {
                        // 다른 다음 단계의 조건까지 충족할 경우 넘어감
                        foreach (short openStage in designCheckFragment._openStage)
                        {
                            if (Global.Instance._GameData._dimensionFragmentInfo.ContainsKey(openStage))
                            {
                                checkOtherOpenLink = true;
                                break;
                            }
                        }

                        if (checkOtherOpenLink)
                        {
                            continue;
                        }
                    }

                    // Candidates that pass both checks are added to
                    // _dimensionFragmentOpenRegionStage; nothing here checks for an existing
                    // entry.
                    Global.Instance._GameData._dimensionFragmentOpenRegionStage.Add(stage);
                }
            }

            // The after-scenario is set only on a non-loss.
            Global.Instance._GameData._dimensionFragmentAfterScenario = designFragment._afterScenario;
        }

        // Cleared, so the list holds only this battle's rewards.
        Global.Instance._GameData._dimensionFragmentRewardList.Clear();
        Global.Instance._GameData._dimensionFragmentRewardList.AddRange(this._outputParam._rewardList);

        // Only the first reward's design data decides whether a storage count request is queued.
        if (this._outputParam._rewardList.Count > 0)
        {
            DesignItem item = this._outputParam._rewardList[0].getDesignData();

            if (item.isActive())
            {
                WWWGetStorageCount wwwStorage = WebConnector.Instance.Add<WWWGetStorageCount>();
                wwwStorage.Req();
            }
        }

        WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster, 1);
        WWWMissionProgress.SendProgress(DesignMission.Condition.Play_DimensionTower, 1);

        UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster, 0, 1);
               
        PopupLevelRanking.ResetUpdateCur();

        Global.Instance._friendsManager.EndFriendsBattle(this._outputParam._friendsBattleTimeList, Global.Instance._battleData._win);

        return this._outputParam;
    }
}
