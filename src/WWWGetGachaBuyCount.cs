/*
 * Fetches the player's gacha purchase counts and merges them into the inventory. Req sends only
 * the user id. Ack parses the reply, logs and returns on failure, and on success passes the whole
 * list to AddGachaBuyCount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetGatchaBuyCountParamInput : WWWParamInput
{
}

public class GetGatchaBuyCountParamOutput : WWWParamOutput
{
	public List<GetGatchaBuyCountData> _dataList	= new List<GetGatchaBuyCountData>();
}

/// <summary>
/// One purchase record per gacha; JsonUtility maps fields by exact name, so these must match the
/// reply's JSON keys.
/// </summary>
[Serializable]
public class GetGatchaBuyCountData
{
	public long _idx;
	public int _userId;
	public int _gatchaId;
	public int _buyCount;
	public int _stepCompleteValue;
	public int _limitCount;
}

public class WWWGetGatchaBuyCount : WWWData
{
	private string _baseURL = "content/account/getGatchaBuyCount/";
	public GetGatchaBuyCountParamInput _inputParam = new GetGatchaBuyCountParamInput();
	public GetGatchaBuyCountParamOutput _outputParam = new GetGatchaBuyCountParamOutput();

	public override void Req() 
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );
		
		// 베이스 호출
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetGatchaBuyCountParamOutput>( response );
		
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error( "response content error" );
			
			return _outputParam;
		}

		// The list is handed over whole, even when empty; how existing counts are merged is
		// decided by AddGachaBuyCount.
		Global.Instance.GetInventory().AddGachaBuyCount(_outputParam._dataList);

		return _outputParam;
	}
}
