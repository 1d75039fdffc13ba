/*
 * Sends a CoercionCancelOccupyDungeon battle and applies the result to Global state. Req fixes the
 * battle type and hands the input to the friends manager before building the request, with Ack as
 * the callback. Ack logs analytics by dungeon name, then saves the party options, items and
 * currencies. It stores the reply as Global _battleData and records the dungeon index and the win
 * flag. Only on a win does it update the world and monster list, while mission, union and
 * friends-battle updates run win or lose.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleCoercionCancelOccupyDungeonParamInput : BattleSimulationParamInput
{
	public long _worldIdx;
	public int _worldId;
	public int _findDungeonId;
	public long _closeAds;
}

public class BattleCoercionCancelOccupyDungeonParamOutput : BattleSimulationParamOutput
{
	public long _worldIdx;
	public int _worldId;
	public long _gold;
	public long _closeAds;
	public List<Item> _itemList = new List<Item>();
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
	public List<BattleOpenRegionMonsterPramOutPutData> _listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
}

public class WWWBattleCoercionCancelOccupyDungeon : WWWData
{
	private string _baseURL = "content/battle/battleCoercionCancelOccupyDungeon/";

	public BattleCoercionCancelOccupyDungeonParamInput _inputParam = new BattleCoercionCancelOccupyDungeonParamInput();
	public BattleCoercionCancelOccupyDungeonParamOutput _outputParam = new BattleCoercionCancelOccupyDungeonParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._inputParam._battleType = Battle.BattleType.Battle_CoercionCancelOccupyDungeon;
        Global.Instance._friendsManager.SetBattleParam(_inputParam);

        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), true, 3, true, string.Empty);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		this._outputParam = JsonUtility.FromJson<BattleCoercionCancelOccupyDungeonParamOutput>(response);

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		foreach( BattleOpenRegionMonsterPramOutPutData pData in this._outputParam._listMonData )
		{
			// This is the same epoch-millisecond conversion as in other battle replies: values
			// below 1 become the default DateTime.
			pData._firstmetTime = ( 1 > pData._firstmetTimeDouble ) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(pData._firstmetTimeDouble);
		}

		// The dungeon is looked up from the locally stored world before this reply's world data is
		// applied, so its _findDungeonId is the value from before the battle.
		World world = Global.Instance.GetInventory().GetWorld( _outputParam._worldId );
		DesignDungeon dungeon = TableManager.Instance.GetDungeon( world._findDungeonId );

		// Any result other than Lose counts as a win for the analytics event.
		if ( _outputParam._win != (int)Battle.BattleResult.Lose )
		{
			AnalyticsIntegration.Instance.LogRetention( "battle_occupydungeon_coercion_win" , TableManager.String(dungeon._name));						
		}
		else
		{
			AnalyticsIntegration.Instance.LogRetention( "battle_occupydungeon_coercion_lose" , TableManager.String(dungeon._name));
		}

		UnionManager.Instance.CheckBattleUnionList(_outputParam);
		UnionManager.Instance.CheckChange_Battle_Character(_outputParam);

		// The party is stored as comma-joined ids, so 3 and 8 give "3,8".
		string charIdxList = string.Empty;
		foreach (var e in this._outputParam._charIdxList)
		{   
			if (string.IsNullOrEmpty(charIdxList))
				charIdxList = string.Format("{0}", e);
			else
				charIdxList = string.Format("{0},{1}", charIdxList, e);
		}
		Option.SetOption(Option.OptionType.BattleCharList, charIdxList);

		string monIdxList = string.Empty;
		foreach (var e in this._outputParam._monIdxList)
		{   
			if (string.IsNullOrEmpty(monIdxList)) 
				monIdxList = string.Format("{0}", e);
			else
				monIdxList = string.Format("{0},{1}", monIdxList, e);
		}
		Option.SetOption(Option.OptionType.BattleMonList, monIdxList);

		// Items are merged, and currencies and action point are overwritten with the server's
		// values, win or lose.
		Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);
		Global.Instance._GameData._gold = this._outputParam._gold;
		Global.Instance._GameData._cash = this._outputParam._cash;
		Global.Instance._GameData._eventCash = this._outputParam._eventCash;
        Global.Instance._GameData._actionPoint = this._outputParam._actionPoint;

        // The whole reply becomes the shared battle result that the win checks below read.
        Global.Instance._battleData = null;
        Global.Instance._battleData = this._outputParam;

		// The dungeon index is recorded win or lose, using the pre-battle dungeon found above.
		Global.Instance._GameData._coercionCancelOccupyDungeonID = dungeon._index;

        if ( _outputParam._closeAds > 0 )	// 점령포기 & 방해자 클리어시 우호도 삭제해준다!
            Global.Instance._GameData._dungeonAdsList.Remove( _outputParam._worldId );

        // World limits and new monsters are applied only on a win; on a loss the stored world
        // keeps its old values.
        if (Global.Instance._battleData._win != (int)Battle.BattleResult.Lose)
        {
			this._outputParam._data._findDungeonLimit = (1 > this._outputParam._data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._data._findDungeonLimitDouble);
			this._outputParam._data._findMonsterLimit = (1 > this._outputParam._data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._data._findMonsterLimitDouble);
			this._outputParam._data._findEssenceUpdate = (1 > this._outputParam._data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._data._findEssenceUpdateDouble);
			Global.Instance._GameData._inventory.SetWorld(this._outputParam._data);			
			Global.Instance._GameData._inventory.addMonsterListData(this._outputParam._listMonData);

			// The win flag is written in both branches, so a value left from an earlier battle is
			// always replaced.
			Global.Instance._GameData._coercionCancelOccupyDungeonWin = true;
		}
        else
        {
            Global.Instance._GameData._coercionCancelOccupyDungeonWin = false;
        }

		WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster, 1, false, 0);
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster);
        PopupLevelRanking.ResetUpdateCur();
        // The friends battle ends with the stored win value after all progress has been sent.
        Global.Instance._friendsManager.EndFriendsBattle(_outputParam._friendsBattleTimeList, Global.Instance._battleData._win);
        return this._outputParam;
	}
}
