/*
 * Requests the wait-battle time list for the player's current otherworld city and hands it to the
 * inventory. Req fills the user, world and city ids from the global game data, builds the web call
 * with Ack as its callback and sends it; Ack parses the JSON reply and, only on success, replaces
 * the inventory's wait-battle list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;		// Generic 모두 사용, List 포함.

public class GetWaitBattleTimeParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
}

public class GetWaitBattleTimeParamOutput : WWWParamOutput
{
	public int	_worldId;		//
	public int	_cityId;		//
	public List<WaitBattleTimeData> _waitBattleTimeList = new List<WaitBattleTimeData>();
}

[Serializable]
public class WaitBattleTimeData
{
	public long	   _characterIdx;	// 캐해터 아답터 Idx
	public DateTime _limitTime;	// 리미트 타임
	public double	_limitTimeDouble;
}

public class WWWGetWaitBattleTime : WWWData
{
	private string _baseURL = "content/otherworld/getWaitBattleTIme/";
	public GetWaitBattleTimeParamInput _inputParam;
	public GetWaitBattleTimeParamOutput _outputParam;
	
	public WWWGetWaitBattleTime()
	{
		_inputParam = new GetWaitBattleTimeParamInput();
		_outputParam = new GetWaitBattleTimeParamOutput();
	}

	override public void Req()
	{
		// All three ids are read from game data on every call, so values a caller sets on
		// _inputParam beforehand are overwritten.
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._worldId = Global.Instance._GameData._otherWorldID;
		_inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetWaitBattleTimeParamOutput>(response);

		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().SetWaitBattleTimeList(_outputParam._waitBattleTimeList);
		return _outputParam;

	}
}
