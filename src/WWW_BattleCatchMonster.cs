/*
 * Sends a catch-monster battle and applies the result to shared Global state: inventory,
 * currencies, world data, caught-monster lists, saved battle party options, and mission and union
 * progress. Req fixes the battle type to Battle_Catch_Monster and gives the input to the friends
 * manager before the request is built, with Ack registered as the callback. Ack stores the reply
 * as Global _battleData, which the later win checks read, and ends the friends battle last.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleCatchMonsterParamInput : BattleSimulationParamInput
{
	public long _worldIdx;
	public int _worldId;
	public int _monsterId;
	public long _monsterEventIdx;
	public int _monsterEventId;
}

public class BattleCatchMonsterParamOutput : BattleSimulationParamOutput
{
	public long _worldIdx;
	public int _worldId;
	public PresentBook _presentBook;
	public bool _isAds;
	public long _monsterEventIdx;
	public int _monsterEventId;
	public long _gold;
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
	public List<BattleOpenRegionMonsterPramOutPutData> _listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
	public List<Item> _itemList = new List<Item>();
}

public class WWWBattleCatchMonster : WWWData
{
	private string _baseURL = "content/battle/battleCatchMonster/";

	public BattleCatchMonsterParamInput _inputParam = new BattleCatchMonsterParamInput();
	public BattleCatchMonsterParamOutput _outputParam = new BattleCatchMonsterParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._inputParam._battleType = Battle.BattleType.Battle_Catch_Monster;
        Global.Instance._friendsManager.SetBattleParam(_inputParam);

        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(Ack), true, 3, true, string.Empty);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		this._outputParam = JsonUtility.FromJson<BattleCatchMonsterParamOutput>(response);

		if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return this._outputParam;
		}

		foreach( BattleOpenRegionMonsterPramOutPutData pData in this._outputParam._listMonData )
		{
			// Timestamps arrive as milliseconds since the Unix epoch, and any value below 1 maps
			// to the default DateTime instead. For example, 0 gives year 1, while 1000 gives one
			// second past the epoch.
			pData._firstmetTime = ( 1 > pData._firstmetTimeDouble ) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(pData._firstmetTimeDouble);
		}

		DesignMonster monData = TableManager.Instance.GetMonster(this._inputParam._monsterId);

		// If the monster id is not in the table, Ack returns here, after the timestamp conversion
		// but before any Global state is changed.
		if (monData == null)
			return _outputParam;

		// Analytics runs for non-boss monsters only. A catch counts as a success when the battle
		// was not lost and at least one monster came back.
		if (monData._isBoss == 0)
		{
			bool bSuccess = false;
			if (this._outputParam._win != (int)Battle.BattleResult.Lose)
			{
				if (0 < this._outputParam._listMonData.Count)
				{
					bSuccess = true;
				}
			}

			if( bSuccess )
				AnalyticsIntegration.Instance.LogRetention("battle_catchmonster_success" , monData._grade.ToString());
			else
				AnalyticsIntegration.Instance.LogRetention("battle_catchmonster_fail" , monData._grade.ToString());
		}

		UnionManager.Instance.CheckBattleUnionList(_outputParam);
		UnionManager.Instance.CheckChange_Battle_Character(_outputParam);

		// The ids are joined with commas and no trailing separator, so 5, 7, 9 gives "5,7,9", and
		// an empty list stores an empty string.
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

		// Currencies and action point are overwritten with the server values rather than adjusted
		// by a difference.
		Global.Instance._GameData._gold = this._outputParam._gold;
		Global.Instance._GameData._cash = this._outputParam._cash;
		Global.Instance._GameData._eventCash = this._outputParam._eventCash;
		Global.Instance._GameData._actionPoint = this._outputParam._actionPoint;

		Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);

		Global.Instance._battleData = null;
        Global.Instance._battleData = this._outputParam;

		if (1 > this._outputParam._data._findMonsterId)
		{
			Global.Instance._GameData._monsterEventList.Remove(this._outputParam._worldId);
		}
		
		// The three limits are converted before SetWorld so the stored world holds DateTime
		// values, and this happens win or lose.
		this._outputParam._data._findDungeonLimit = (1 > this._outputParam._data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._data._findDungeonLimitDouble);
		this._outputParam._data._findMonsterLimit = (1 > this._outputParam._data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._data._findMonsterLimitDouble);
		this._outputParam._data._findEssenceUpdate = (1 > this._outputParam._data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(this._outputParam._data._findEssenceUpdateDouble);
		Global.Instance._GameData._inventory.SetWorld(this._outputParam._data);
		if (Global.Instance._battleData._win != (int)Battle.BattleResult.Lose)
		{
			Global.Instance._GameData._inventory.addMonsterListData(this._outputParam._listMonData);
			// Both lists are cleared first so they hold only this battle's catches, in reply
			// order.
			Global.Instance._GameData._getMonsterIdxs.Clear();
			Global.Instance._GameData._getMonsterIDList.Clear();

			DesignMonster getMonData = null;
			foreach (BattleOpenRegionMonsterPramOutPutData catchData in this._outputParam._listMonData)
			{
				Global.Instance._GameData._getMonsterIdxs.Add(catchData._idx);
				Global.Instance._GameData._getMonsterIDList.Add(catchData._monsterId);

				getMonData = TableManager.Instance.GetMonster(catchData._monsterId);
				// Grade progress is sent once per caught monster, so two catches send it twice.
				WWWMissionProgress.SendProgress(DesignMission.Condition.Monster_Catch_Grade, 1, false, getMonData._grade);

				CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eMonster, catchData._monsterId, 0, 0, catchData._enchantLevel);
			}

			if(0 < Global.Instance._GameData._getMonsterIDList.Count )
			{
				Global.Instance._GameData._getMonsterType = PopupMonsterGet.eType.CatchMonster;
				WWWMissionProgress.SendProgress(DesignMission.Condition.Monster_Catch, 1, false, 0);
				UnionManager.Instance.SendProgress(DesignUnion.Condition.Monster_Catch);
			}
			else
			{
				// A win with nothing caught marks a missed non-boss monster. Its id is kept only
				// when _isAds is true and is 0 otherwise.
				if (monData._isBoss == 0)
				{
					Global.Instance._GameData._missMonster = true;
					Global.Instance._GameData._missMonsterId = this._outputParam._isAds == true ? monData._index : 0;
					Global.Instance._GameData._presentBook = this._outputParam._presentBook;
				}
			}
		}

		WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster, 1, false, 0);
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster);
		PopupLevelRanking.ResetUpdateCur();

        // The stored win value is passed so the friends battle ends with the same result the
        // checks above used.
        Global.Instance._friendsManager.EndFriendsBattle(_outputParam._friendsBattleTimeList, Global.Instance._battleData._win);
        return this._outputParam;
	}
}
