/*
 * Fetches the per-floor results of the current dimension event and, on success, rebuilds the
 * game-data floor dictionary from them. Req resolves the event id the same way as the dimension
 * progress request, caching a season-table lookup when the id is 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class GetDimensionFloorListParamInput : WWWParamInput
{
	public int			_dimensionEventID;
}

public class GetDimensionFloorListParamOutput : WWWParamOutput
{
	public int			_dimensionEventID;
	public List<GetDimensionFloorListPramOutPutData>	_list = new List<GetDimensionFloorListPramOutPutData>();
}

[Serializable]
public class GetDimensionFloorListPramOutPutData
{
	public short		_floor;
	public short		_fail;
}

public class WWWGetDimensionFloorList : WWWData
{
	string _baseURL = "content/dimension/getDimensionFloorList/";
	public GetDimensionFloorListParamInput _inputParam = new GetDimensionFloorListParamInput();
	public GetDimensionFloorListParamOutput _outputParam = new GetDimensionFloorListParamOutput();
	
	public WWWGetDimensionFloorList()
	{
	}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		if(Global.Instance._GameData._curDimensionEventID == 0)
		{
			Global.Instance._GameData._curDimensionEventID = TableManager.Instance.FindGetDimensionEventSeason();
		}
		
		_inputParam._dimensionEventID = Global.Instance._GameData._curDimensionEventID;
		
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam,new WebConnector.WebResult( Ack));
		base.Req ();
	}
	
	// www로 응답 왔을 때
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetDimensionFloorListParamOutput>(response);
		
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The dictionary is cleared first, so floors missing from the reply disappear.
		Global.Instance._GameData._dimensionFloorList.Clear();
		foreach(GetDimensionFloorListPramOutPutData info in _outputParam._list)
		{
			// Entries are keyed by floor. On a duplicate floor the first entry wins and later ones
			// are skipped.
			if(Global.Instance._GameData._dimensionFloorList.ContainsKey(info._floor))
				continue;
			Global.Instance._GameData._dimensionFloorList.Add(info._floor,info);
		}
		
		return _outputParam;
	}
}
