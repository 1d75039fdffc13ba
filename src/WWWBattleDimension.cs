/*
 * Runs one dimension tower battle request and applies its result on the client. Req fills the
 * input from global game data, lets the friends manager add its battle fields, and hands the
 * request to WebConnector with Ack as the callback. Ack parses the JSON reply and returns early on
 * a season rollover or a failure. Otherwise it saves the team and monster lists to options, copies
 * currencies and items into Global.Instance._GameData, and stores the output as the current battle
 * data. It then reports mission, union and analytics progress.
 */
using UnityEngine;
using System.Collections.Generic;

public class WWWBattleDimension : WWWData {

	private string _baseURL = @"content/battle/battleDimension/" ;
	public BattleDimensionParamInput _inputParam = new BattleDimensionParamInput();
	public BattleDimensionParamOutput _outputParam = new BattleDimensionParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._inputParam._dimensionEventID = Global.Instance._GameData._curDimensionEventID;
        this._inputParam._battleType = Battle.BattleType.Battle_DimensionTower;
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
        this._outputParam = JsonUtility.FromJson<BattleDimensionParamOutput>(response);
        // On a season-change reply, floor progress is reset and the World scene is forced. The
        // result is rewritten to STATE_SUCCESS before the early return, so none of the steps below
        // run.
        if (this._outputParam._result == STATE.STATE_DIMENSION_SEASON_NEXT)
        {
            Global.Instance._GameData._lastDimensionFloor = 0;
            Global.Instance._GameData._worldMapTopInstanceMsg = 64324;
            SceneDirector.Instance.ForceChangeScene("World", SceneDirector.LoadingType.Normal);

            this._outputParam._result = STATE.STATE_SUCCESS;
            return this._outputParam;
        }

        if (this._outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }

		DesignDimension designDimension = TableManager.Instance.GetDimension(this._outputParam._dimensionId);

		// A _win value of 2 is logged as a loss; every other value is logged as a win.
		if (this._outputParam._win != 2)
		{
            AnalyticsIntegration.Instance.LogRetention("battle_dimension_win" , designDimension._id.ToString());
		}
		else
		{
            AnalyticsIntegration.Instance.LogRetention("battle_dimension_lose" , designDimension._id.ToString());
		}

        UnionManager.Instance.CheckBattleUnionList(this._outputParam);
        UnionManager.Instance.CheckChange_Battle_Character(this._outputParam);

        // Joins the character indexes with commas, e.g. [11, 22, 33] gives "11,22,33". An empty
        // list leaves the string empty until the fallback below.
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

        // An empty team or monster list is stored as "0" rather than as an empty string.
        if (string.IsNullOrEmpty(battleCharList))
        {
            battleCharList = string.Format("{0}", 0);
        }

        if (string.IsNullOrEmpty(battleMonList))
        {
            battleMonList = string.Format("{0}", 0);
        }

		// Each list is saved under a dimension key and a shared last-battle key.
		// WWWBattleDimensionSkip later reads the dimension keys for its popup.
		Option.SetOption(Option.OptionType.BattleDimensionCharList , battleCharList);
        Option.SetOption(Option.OptionType.BattleLastCharList, battleCharList);
		Option.SetOption(Option.OptionType.BattleDimensionMonList , battleMonList);
        Option.SetOption(Option.OptionType.BattleLastMonList, battleMonList);

        Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);
        Global.Instance._GameData._gold = this._outputParam._gold;
        Global.Instance._GameData._cash = this._outputParam._cash;
        Global.Instance._GameData._eventCash = this._outputParam._eventCash;
        Global.Instance._GameData._actionPoint = this._outputParam._actionPoint;

        Global.Instance._battleData = null;

        Global.Instance._battleData = this._outputParam;
       
        Global.Instance._GameData._isDimension = true;
        // True when the floor's stage is above the highest cleared floor, e.g. last floor 5 with
        // stage 6 gives true, and stage 5 gives false.
        Global.Instance._GameData._dimensionFirstFloor = Global.Instance._GameData._dimensionLastFloor < designDimension._stage;

        // Appends without clearing, so rewards from earlier calls stay in the list.
        Global.Instance._GameData._dimensionRewardList.AddRange(this._outputParam._rewardList);

        if (Global.Instance._GameData._isAutoDimensionPlay) Global.Instance._GameData._autoCurDimensionPlayCount++;

        // Reads _win through Global.Instance._battleData, so this must come after the assignment
        // above. On a non-loss where the last floor is past the cleared floor, the next floor
        // opens, e.g. 7 over 6 opens floor 8.
        if (Global.Instance._battleData._win != 2 && Global.Instance._GameData._lastDimensionFloor > Global.Instance._GameData._dimensionLastFloor)
        {
            Global.Instance._GameData._openDimensionFloor = Global.Instance._GameData._lastDimensionFloor + 1;
        }

		// Only the first reward's design data is checked; when it is active, a storage count
		// request is queued.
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
