/*
 * Sends a dimension cube battle request and applies the reply. Req sets the user and battle type,
 * lets the friends manager add its fields, and registers Ack with WebConnector. Ack parses the
 * reply, stops on failure, and looks up the cube by the returned day of week and level.
 * Currencies, cube AP, the completed-day list, battle data and rewards are updated whether or not
 * the cube is found. Analytics, per-day options and level missions depend on finding it.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class WWWBattleDimensionCube : WWWData {

	private string _baseURL = @"content/battle/battleDimensionCube/" ;
	public BattleDimensionCubeParamInput _inputParam = new BattleDimensionCubeParamInput();
	public BattleDimensionCubeParamOutput _outputParam = new BattleDimensionCubeParamOutput();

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
        this._outputParam = JsonUtility.FromJson<BattleDimensionCubeParamOutput>(response);                
        if (this._outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }

		// The lookup can return null. Each step that reads designCube checks it first.
		DesignCube designCube = TableManager.Instance.GetCube(this._outputParam._dayOfWeek , this._outputParam._level);
		if(designCube != null)
		{
			// A _win of 2 is logged as a loss; any other value is logged as a win.
			if(this._outputParam._win != 2)
			{
                AnalyticsIntegration.Instance.LogRetention("battle_dimensionCube_win" , designCube._id.ToString());
			}
			else
			{
                AnalyticsIntegration.Instance.LogRetention("battle_dimensionCube_lose" , designCube._id.ToString());
			}
		}

        // Comma-joined character indexes. Unlike the tower battle there is no "0" fallback, so an
        // empty team is saved as an empty string.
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

        if (designCube != null)
        {
            // The key carries the cube's day number, e.g. Wednesday (3) gives
            // "BattleDemensionCubeCharList_3", so each weekday keeps its own team.
            string optionType = string.Format("{0}_{1}", Option.OptionType.BattleDemensionCubeCharList.ToString(), (int)designCube._dayOfWeek);

            Option.SetOption(optionType, battleCharList);
        }
        // The shared last-battle key is written even when no cube was found.
        Option.SetOption(Option.OptionType.BattleLastCharList, battleCharList);

        Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);
        Global.Instance._GameData._cash = this._outputParam._cash;
        Global.Instance._GameData._eventCash = this._outputParam._eventCash;
        Global.Instance._GameData._dimensionCubeAP = this._outputParam._dimensionCubeAP;
        Global.Instance._GameData._actionPoint = this._outputParam._actionPoint;

        // A day above zero is recorded once. Zero or below, or a day already in the list, adds
        // nothing.
        if(this._outputParam._completeDimensionCubeDay > 0)
        {
            if(!Global.Instance._GameData._dimensionCompleteList.Contains(this._outputParam._completeDimensionCubeDay))
            {
                Global.Instance._GameData._dimensionCompleteList.Add(this._outputParam._completeDimensionCubeDay);
            }
        }

		Global.Instance._battleData = null;

        Global.Instance._battleData = this._outputParam;

        if (designCube != null)
            Global.Instance._GameData._playDimensionCubeID = designCube._id;

        // Cleared first, so the list holds only this battle's rewards: fixed rewards first, then
        // random ones.
        Global.Instance._GameData._dimensionCubeRewardList.Clear();
        Global.Instance._GameData._dimensionCubeRewardList.AddRange(this._outputParam._rewardList);
        Global.Instance._GameData._dimensionCubeRewardList.AddRange(this._outputParam._randomRewardList);
                
        WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster, 1);
        WWWMissionProgress.SendProgress(DesignMission.Condition.Play_DimensionCube, 1);

        UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster, 0, 1);
        // Reads _win through the global battle data set above. Only cube levels 3 and 4 report
        // clear missions here.
        if (Global.Instance._battleData._win != 2 && designCube != null)
        {
            if(designCube._level == 3)
            {
				WWWMissionProgress.SendProgress(DesignMission.Condition.Clear_DimensionCube_3, 1);
            }
            else if (designCube._level == 4)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Clear_DimensionCube_4, 1);
            }
        }

        // 연합의 도전 차원큐브 AP 보상
        foreach (Item item in Global.Instance._GameData._dimensionCubeRewardList)
        {
            // Only the count of the first reward with this design id is reported, e.g. entries of
            // 5 and 3 report 5.
            if (item._designId == 206)
            {
                UnionManager.Instance.SendProgress(DesignUnion.Condition.Get_CubeAp, 0, item._count);
                break;
            }
        }

        UnionManager.Instance.CheckBattleUnionList(this._outputParam);
        UnionManager.Instance.CheckChange_Battle_Character(this._outputParam);

        PopupLevelRanking.ResetUpdateCur();
        if (designCube != null)
        {
            // Stores the day as its number, and stores the cube id under a key named for the day,
            // e.g. "DimensionCube_Play_Monday".
            Option.SetOption("DimensionCube_Play_Week", ((int)designCube._dayOfWeek).ToString());
            Option.SetOption("DimensionCube_Play_" + designCube._dayOfWeek.ToString(), designCube._id.ToString());
        }

        Global.Instance._friendsManager.EndFriendsBattle(this._outputParam._friendsBattleTimeList, Global.Instance._battleData._win);

        return this._outputParam;
    }
}
