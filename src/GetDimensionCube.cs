/*
 * Refreshes dimension cube state. On success Ack stores the cube AP, replaces the completed list
 * and converts the last update time into the check time. If the DimensionCube scene is current, it
 * is then reloaded with a fade so it rebuilds from the new values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class GetDimensionCubeParamInput : WWWParamInput
{
}

public class GetDimensionCubeParamOutput : WWWParamOutput
{
	public int			_cubeAP;
	public DateTime		_lastUpdateTime;
	public double		_lastUpdateTimeDouble;
	public List<int>	_completeList = new List<int>();
}

public class WWWGetDimensionCube : WWWData 
{
	string _baseURL = "content/dimensionCube/getDimensionCube/";
	public GetDimensionCubeParamInput _inputParam = new GetDimensionCubeParamInput();
	public GetDimensionCubeParamOutput _outputParam = new GetDimensionCubeParamOutput();
	
	public WWWGetDimensionCube()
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
		_outputParam = JsonUtility.FromJson<GetDimensionCubeParamOutput>(response);
		
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._dimensionCubeAP = _outputParam._cubeAP;

		// Clearing and refilling keeps the same list object, so any code holding a reference to it
		// sees the new contents.
		Global.Instance._GameData._dimensionCompleteList.Clear();
		Global.Instance._GameData._dimensionCompleteList.AddRange(_outputParam._completeList);
		Global.Instance._GameData._dimensionCubeCheckTime = Util.gettimeof64bit(_outputParam._lastUpdateTimeDouble);

		// The as cast yields null for any other scene, so no scene change happens outside the cube
		// scene.
		DimensionCubeScene scene = SceneDirector.GetCurScene() as DimensionCubeScene;
		if(scene != null)
		{
			SceneDirector.ChangeScene("DimensionCube", SceneDirector.LoadingType.Fade);
		}
		
		return _outputParam;
	}
}
