/*
 * Requests city info for the user and, on success, stores the parsed CityInfoData list in the
 * inventory via SetCityInfo. Other results are logged and leave the inventory untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class GetCityInfoParamInput : WWWParamInput
{
}

public class GetCityInfoParamOutput : WWWParamOutput
{
	public List<CityInfoData>	_cityInfoList = new List<CityInfoData>();
}

/// <summary>
/// Serializable so JsonUtility can fill it inside the list. Every field is copied straight from the
/// JSON with no conversion in this file.
/// </summary>
[Serializable]
public class CityInfoData
{
	public long			_worldIdx;
	public int			_worldId;
	public int			_cityId;
	public long			_lordIdx;
	public long			_registrationIdx;
	public long			_tradeCenterIdx;
	public int			_year;
	public short		_cycle;
	public short		_month;
	public short		_turn;
	public long			_totalTurn;
	public bool			_isNew;
	public bool			_isReport;
}

public class WWWGetCityInfo : WWWData 
{
	string _baseURL = "content/otherworld/getCityInfo/";
	public GetCityInfoParamInput _inputParam = new GetCityInfoParamInput();
	public GetCityInfoParamOutput _outputParam = new GetCityInfoParamOutput();
	
	public WWWGetCityInfo()
	{
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam,new WebConnector.WebResult( Ack));
		base.Req ();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetCityInfoParamOutput>(response);
		
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Reaches the inventory through GetInventory() rather than through _GameData._inventory as
		// the other requests here do.
		Global.Instance.GetInventory().SetCityInfo(_outputParam._cityInfoList);

		return _outputParam;
	}
}
