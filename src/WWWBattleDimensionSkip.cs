/*
 * Sends a request to skip dimension tower battles and applies the reply. Req fills only the user
 * and event ids, so the floor, team and skip count must already be set on _inputParam; unlike the
 * battle requests, no friends data is added. Ack handles a season rollover or a failure early.
 * Otherwise it copies currencies and AP, rebuilds the AP refill time, and compares honor tiers to
 * flag level-ups and cohort changes. Finally it shows the skip popup with the team and monster
 * lists last saved under the tower option keys.
 */
using UnityEngine;
using LitJson;


public class WWWBattleDimensionSkip : WWWData
{

	private string _baseURL = @"content/battle/battleDimensionSkip/" ;
	public BattleDimensionSkipParamInput _inputParam = new BattleDimensionSkipParamInput();
	public BattleDimensionSkipParamOutput _outputParam = new BattleDimensionSkipParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._inputParam._dimensionEventID = (short)Global.Instance._GameData._curDimensionEventID;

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
        this._outputParam = JsonUtility.FromJson<BattleDimensionSkipParamOutput>(response);

        // Same season handling as the tower battle: reset the floor, go to World, and return with
        // the result rewritten to success.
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
        AnalyticsIntegration.Instance.LogRetention("battle_dimension_skip" , designDimension._id.ToString() + " skip : " + this._outputParam._skipCount);

		Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);
		Global.Instance._GameData._gold = this._outputParam._gold;
		Global.Instance._GameData._cash = this._outputParam._cash;
		Global.Instance._GameData._eventCash = this._outputParam._eventCash;
		Global.Instance._GameData._actionPoint = this._outputParam._actionPoint;
		Global.Instance._GameData._dimensionAP = this._outputParam._leftAP;
        // Values below 1 give the default DateTime. Otherwise the value is read as milliseconds
        // after the Unix epoch, e.g. 86400000 is one day after it.
        this._outputParam._apTime = (1d > this._outputParam._apTimeDouble) ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._apTimeDouble);
		Global.Instance._GameData._dimensionAPUpdateTime = this._outputParam._apTime;

		// honor
		DesignHonor designHonorPrev = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		DesignHonor designHonorNext = TableManager.Instance.GetDesignHonorByPoint(this._outputParam._curHonorPoint);
		// The old total is kept as _prevHonorPoint before any honor field changes; the tiers for
		// the old and new points are compared next.
		Global.Instance._GameData._prevHonorPoint = Global.Instance._GameData._honorPoint;
		// When the tiers differ, the first-level-up flag is set only if both the max tier index
		// and the max points rose.
		if(designHonorPrev != designHonorNext)
		{
            Global.Instance._GameData._isHonorChange = true;
		
			// first
            int prevMaxHonorPoint = Global.Instance._GameData._maxHonorPoint;
            int curMaxHonorPoint = this._outputParam._maxHonorPoint;

			DesignHonor prevMaxDesignHonor = TableManager.Instance.GetDesignHonorByPoint(prevMaxHonorPoint);
			DesignHonor curMaxDesignHonor = TableManager.Instance.GetDesignHonorByPoint(curMaxHonorPoint);

			if (prevMaxDesignHonor._index < curMaxDesignHonor._index && prevMaxHonorPoint < curMaxHonorPoint)
			{
				Global.Instance._GameData._isFirstHonorUp = true;
				AnalyticsIntegration.Instance.LogFirstTimeExperience(string.Format("first_honor_levelup_{0}", designHonorNext._index.ToString()));
			}

			// industry
			if(Global.Instance._GameData._industryPoint < this._outputParam._curIndustryPoint)
			{
				// Raised only when industry points went up.
				Global.Instance._GameData._newIndustryPoint = true;
			}
			
			Global.Instance._GameData._honorPoint = this._outputParam._curHonorPoint;		
			Global.Instance._GameData._maxHonorPoint = this._outputParam._maxHonorPoint;
			Global.Instance._GameData._industryPoint = this._outputParam._curIndustryPoint;
			Global.Instance._GameData._maxIndustryPoint = this._outputParam._maxIndustryPoint;
		}

		// honor 체크
		if(Global.Instance._GameData._isHonorChange)
		{
			// This block runs whenever _isHonorChange is set, and the flag is not cleared here, so
			// it can also run on a flag set by an earlier call.
			int prevGroup = 0;
			// Up to index 51 the groups are 5 wide, and above that they are 10 wide: index 7 gives
			// 6, 51 gives 51, 52 gives 51 and 63 gives 61.
			if(50 >= designHonorPrev._index - 1)
			{
				prevGroup = ((designHonorPrev._index - 1) / 5)*5 + 1;
			}
			else
			{
				prevGroup = ((designHonorPrev._index - 1) / 10)*10 + 1;
			}
			
			int nextGroup = 0;
			if(50 >= designHonorNext._index - 1)
			{
				nextGroup = ((designHonorNext._index - 1) / 5)*5 + 1;
			}
			else
			{
				nextGroup = ((designHonorNext._index - 1) / 10)*10 + 1;
			}
			
			// 다른 그룹으로 넘어감
			if(prevGroup != nextGroup)
			{
				// Logged only when the tier moves into a different group.
				AnalyticsIntegration.Instance.LogCustomCohort(0, string.Format("level_{0}", nextGroup));
			}
		}

		// Honor totals are copied again outside the tier check, so they update even when the tier
		// stays the same.
		Global.Instance._GameData._maxHonorPoint = this._outputParam._maxHonorPoint;
		Global.Instance._GameData._honorPoint = this._outputParam._curHonorPoint;

		// storage check
		if (this._outputParam._rewardList.Count > 0)
		{
			DesignItem item = this._outputParam._rewardList[0].getDesignData();

			if (item.isActive())
			{
				WWWGetStorageCount wwwStorage = WebConnector.Instance.Add<WWWGetStorageCount>();
				wwwStorage.Req();
			}
		}

        // These are the keys written by WWWBattleDimension.Ack; each falls back to an empty string
        // when nothing was saved.
        string charList = Option.GetOption(Option.OptionType.BattleDimensionCharList, string.Empty);
        string monList = Option.GetOption(Option.OptionType.BattleDimensionMonList, string.Empty);

        PopupFxBattleSkip01 popup = PopupManager.Instance.Show<PopupFxBattleSkip01>(PopupManager.PopupType.Fx_Battle_Skip01, Define.PopupAnimation.Open, true);
        popup.InitPopup(charList, monList, this._outputParam);

        // 돈 갱신
        DimensionTowerScene scene = SceneDirector.GetCurScene() as DimensionTowerScene;
        // Money is refreshed only when the current scene is the tower scene.
        if(scene != null)
        {
            scene.UpdateMoneyInfo();
        }

        return this._outputParam;
	}
}
