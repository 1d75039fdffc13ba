/*
 * Loads fragment event state for the event id held in game data. On success Ack copies the AP
 * block, sets the AP cap from the design table, rebuilds the stage info keyed by stage and picks
 * the stage to focus. Unlike the other dimension requests, Req does not look up an event id when
 * the stored one is 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class GetDimensionFragmentParamInput : WWWParamInput
{
	public int			_fragmentEventID;
}

public class GetDimensionFragmentParamOutput : WWWParamOutput
{
	public int			_fragmentEventID;
	public GetDimensionPramOutPutData.DimensionAPInfo	_APInfo = new GetDimensionPramOutPutData.DimensionAPInfo();
	public List<GetDimensionFragmentPramOutPutData>	_stageList = new List<GetDimensionFragmentPramOutPutData>();
}

[Serializable]
public class GetDimensionFragmentPramOutPutData
{
	public short		_stage;
}

public class WWWGetDimensionFragment : WWWData
{
	string _baseURL = "content/dimension/getDimensionFragment/";
	public GetDimensionFragmentParamInput _inputParam = new GetDimensionFragmentParamInput();
	public GetDimensionFragmentParamOutput _outputParam = new GetDimensionFragmentParamOutput();
	
	public WWWGetDimensionFragment()
	{
	}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		_inputParam._fragmentEventID = Global.Instance._GameData._dimensionFragmentEventID;
		
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam,new WebConnector.WebResult( Ack));
		base.Req ();
	}
	
	// www로 응답 왔을 때
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetDimensionFragmentParamOutput>(response);
		
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._dimensionFragmentAP._apDesignId = _outputParam._APInfo._apDesignId;
		Global.Instance._GameData._dimensionFragmentAP._apCount = _outputParam._APInfo._apCount;
		Global.Instance._GameData._dimensionFragmentAP._apTimeDouble = _outputParam._APInfo._apTimeDouble;
		Global.Instance._GameData._dimensionFragmentAP._apTime = Util.gettimeof64bit(_outputParam._APInfo._apTimeDouble);

		// This reads the design id just stored above, so the copy must come first.
		DesignItem designItem = TableManager.Instance.GetDesignItem(Global.Instance._GameData._dimensionFragmentAP._apDesignId);
		Global.Instance._GameData._dimensionFragmentAPMax = designItem._automaticsStackCount;
		
		// The stage info is cleared and refilled, so stages missing from the reply are dropped.
		Global.Instance._GameData._dimensionFragmentInfo.Clear();
		foreach(GetDimensionFragmentPramOutPutData info in _outputParam._stageList)
		{
			Global.Instance._GameData._dimensionFragmentInfo.Add(info._stage,info);
		}

		// The saved focus is kept per event, so event 3 uses the key DimensionFragment_3. It
		// defaults to 1.
		Global.Instance._GameData._focusDimensionFragmentStage = Option.GetOption(string.Format("{0}_{1}", Option.OptionType.DimensionFragment.ToString(), _inputParam._fragmentEventID), 1);
		
		// With at most one stage entry, the focus is forced to 1 whatever was saved.
		if(1 >= Global.Instance._GameData._dimensionFragmentInfo.Count)
		{
			Global.Instance._GameData._focusDimensionFragmentStage = 1;
		}
		
		// A saved value of 0 or below also falls back to 1, so the focus is always at least 1.
		if(Global.Instance._GameData._focusDimensionFragmentStage <= 0)
		{
			Global.Instance._GameData._focusDimensionFragmentStage = 1;
		}

		return _outputParam;
	}
}
