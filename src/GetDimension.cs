/*
 * Loads the player's progress for the current dimension event. Req resolves the event id, looking
 * it up from the season table when the cached id is 0, and Ack copies floor, level, AP and times
 * into game data. A season-not-exist reply instead clears the last floor, sets a message id for
 * the world map and forces a switch to the World scene. Times arrive as doubles and are converted
 * with Util.gettimeof64bit before being stored.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class GetDimensionParamInput : WWWParamInput
{
	public int			_dimensionEventID;
}

public class GetDimensionParamOutput : WWWParamOutput
{
	public int			_dimensionEventID;
	public GetDimensionPramOutPutData	_data = new GetDimensionPramOutPutData();
}

[Serializable]
public class GetDimensionPramOutPutData
{
	public int			_dimensionEventId;
	public short		_floor;
	public short		_fail;
	public byte			_level;
	public DateTime		_updateTime;
	public double		_updateTimeDouble;
	public DimensionAPInfo	_APInfo = new DimensionAPInfo();

	/// <summary>
	/// Shared AP block, also reused by the event-cube and fragment replies.
	/// </summary>
	[Serializable]
	public class DimensionAPInfo
	{
		public int			_apDesignId;
		public short		_apCount;
		public DateTime		_apTime;
		public double		_apTimeDouble;
	}
}

public class WWWGetDimension : WWWData
{
	string _baseURL = "content/dimension/getDimension/";
	public GetDimensionParamInput _inputParam = new GetDimensionParamInput();
	public GetDimensionParamOutput _outputParam = new GetDimensionParamOutput();
	
	public WWWGetDimension()
	{
	}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		// The looked-up id is cached in game data, so later floor-list and guild-list requests
		// reuse it without another table lookup.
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
		_outputParam = JsonUtility.FromJson<GetDimensionParamOutput>(response);
		
		// The result is rewritten to success after the scene change so the caller does not also
		// run its error path.
		if(_outputParam._result == WWWData.STATE.STATE_DIMENSION_SEASON_NOT_EXIST)
		{
			Global.Instance._GameData._lastDimensionFloor = 0;
			Global.Instance._GameData._worldMapTopInstanceMsg = 64324;
			SceneDirector.Instance.ForceChangeScene("World", SceneDirector.LoadingType.Normal);
			_outputParam._result = WWWData.STATE.STATE_SUCCESS;
			return _outputParam;
		}
		
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}
		
		_outputParam._data._APInfo._apTime = Util.gettimeof64bit(_outputParam._data._APInfo._apTimeDouble);
		_outputParam._data._updateTime = Util.gettimeof64bit(_outputParam._data._updateTimeDouble);
		
		// This check must run before _dimensionLastLevel is overwritten below. It compares against
		// the stored level: with 2 stored and 3 received, the last floor is cleared to 0.
		if(Global.Instance._GameData._dimensionLastLevel != _outputParam._data._level)
		{
			Global.Instance._GameData._lastDimensionFloor = 0;
		}
		
		DesignItem designItem = TableManager.Instance.GetDesignItem(_outputParam._data._APInfo._apDesignId);
		
		Global.Instance._GameData._dimensionAP = _outputParam._data._APInfo._apCount;
		// The AP cap comes from the design item's stack count, not from the reply.
		Global.Instance._GameData._dimensionAPMax = designItem._automaticsStackCount;
		Global.Instance._GameData._dimensionAPUpdateTime = _outputParam._data._APInfo._apTime;
		Global.Instance._GameData._dimensionLastFloor = _outputParam._data._floor;
		Global.Instance._GameData._dimensionLastLevel = _outputParam._data._level;
		Global.Instance._GameData._dimensionUpdateTime = _outputParam._data._updateTime;

		Debug.Log("GetDimension() - " + Global.Instance._GameData._dimensionLastFloor);
		
		return _outputParam;
	}
	
	public enum eInformation
	{
		AP = 0,
		APTime = 1,
		Floor = 2,
		Level = 3,
		UpdateTime = 4,
		/// <summary>
		/// max equals the count of the entries before it.
		/// </summary>
		max = 5,
	}
}
