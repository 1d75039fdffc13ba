/*
 * Requests the guild list for the current dimension event, looking up and caching the event id
 * from the season table when it is 0. Ack writes nothing to game data, so callers read the floor,
 * name and fail entries from _outputParam._list once the request completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class GetDimensionGuildListParamInput : WWWParamInput
{
	public int			_dimensionEventID;
}

public class GetDimensionGuildListParamOutput : WWWParamOutput
{
	public int			_dimensionEventID;
	public List<GetDimensionGuildListPramOutPutData>	_list = new List<GetDimensionGuildListPramOutPutData>();
}

[Serializable]
public class GetDimensionGuildListPramOutPutData
{
	public short		_floor;
	public string		_name;
	public short		_fail;
}

public class WWWGetDimensionGuildList : WWWData
{
	string _baseURL = "content/dimension/getDimensionGuildList/";
	public GetDimensionGuildListParamInput _inputParam = new GetDimensionGuildListParamInput();
	public GetDimensionGuildListParamOutput _outputParam = new GetDimensionGuildListParamOutput();
	
	public WWWGetDimensionGuildList()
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
		_outputParam = JsonUtility.FromJson<GetDimensionGuildListParamOutput>(response);
		
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}
		
		// Success and failure both return the parsed output; only failure logs an error.
		return _outputParam;
	}
}
