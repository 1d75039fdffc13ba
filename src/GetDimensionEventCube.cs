/*
 * Refreshes the event cube state. Ack copies the AP block field by field into game data, stores
 * the last level and derives the level to play from a saved option. It then reloads the event cube
 * scene if that scene is current. Failure results are only logged.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class GetDimensionEventCubeParamInput : WWWParamInput
{
}

public class GetDimensionEventCubeParamOutput : WWWParamOutput
{
	public DateTime		_lastUpdateTime;
	public double		_lastUpdateTimeDouble;
	public short		_lastLevel;
	public GetDimensionPramOutPutData.DimensionAPInfo	_APInfo = new GetDimensionPramOutPutData.DimensionAPInfo();
}

public class WWWGetDimensionEventCube : WWWData 
{
	string _baseURL = "content/dimensionCube/getDimensionEventCube/";
	public GetDimensionEventCubeParamInput _inputParam = new GetDimensionEventCubeParamInput();
	public GetDimensionEventCubeParamOutput _outputParam = new GetDimensionEventCubeParamOutput();
	
	public WWWGetDimensionEventCube()
	{
	}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam,new WebConnector.WebResult( Ack));
		base.Req ();
	}
	
	// www로 응답 왔을 때
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetDimensionEventCubeParamOutput>(response);
		
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Fields are written into the existing _dimensionEventCubeAP object rather than replacing
		// it. The time is stored both as the raw double and as the converted DateTime.
		Global.Instance._GameData._dimensionEventCubeAP._apDesignId = _outputParam._APInfo._apDesignId;
		Global.Instance._GameData._dimensionEventCubeAP._apCount = _outputParam._APInfo._apCount;
		Global.Instance._GameData._dimensionEventCubeAP._apTimeDouble = _outputParam._APInfo._apTimeDouble;
		Global.Instance._GameData._dimensionEventCubeAP._apTime = Util.gettimeof64bit(_outputParam._APInfo._apTimeDouble);

		Global.Instance._GameData._dimensionEventCubeLastLevel = _outputParam._lastLevel;
		// The saved option falls back to the last level when nothing is stored.
		Global.Instance._GameData._dimensionEventCubeLastPlayLevel = Option.GetOption(Option.OptionType.DimensionEventCube_Play, Global.Instance._GameData._dimensionEventCubeLastLevel);
		// The play level may be at most one past the last level. With a last level of 5, a saved 6
		// stays, while a saved 7 falls back to 5.
		if(Global.Instance._GameData._dimensionEventCubeLastLevel+1 < Global.Instance._GameData._dimensionEventCubeLastPlayLevel)
		{
			Global.Instance._GameData._dimensionEventCubeLastPlayLevel = Global.Instance._GameData._dimensionEventCubeLastLevel;
		}

		Global.Instance._GameData._dimensionEventCubeCheckTime = Util.gettimeof64bit(_outputParam._lastUpdateTimeDouble);

		// Uses the same reload pattern as the dimension cube request: only an already open event
		// cube scene is reloaded with a fade.
		DimensionEventCubeScene scene = SceneDirector.GetCurScene() as DimensionEventCubeScene;
		if(scene != null)
		{
			SceneDirector.ChangeScene("DimensionEventCube", SceneDirector.LoadingType.Fade);
		}
		
		return _outputParam;
	}
}
