/*
 * Fetches the free-draw times for character gachas and hands them to the inventory. Req sends only
 * the user id. Ack parses the reply, logs and returns on failure, and on success passes the list
 * to AddCharacterGachaFreeTime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetGachaCharacterFreeTimeParamInput : WWWParamInput
{

}

public class GetGachaCharacterFreeTimeParamOutput : WWWParamOutput
{
	public List<GetGachaCharacterFreeTimeParamOutputData> _listData = new List<GetGachaCharacterFreeTimeParamOutputData>();
}

/// <summary>
/// One entry per gacha id with its last buy time as a double; fields are matched to JSON keys by
/// name.
/// </summary>
[Serializable]
public class GetGachaCharacterFreeTimeParamOutputData
{
	public int _gachaId;
	public double _buyTime;
}

public class WWWGetGachaCharacterFreeTime : WWWData
{
	private string _baseURL = "content/character/getGachaCharacterFreeTime/";
	public GetGachaCharacterFreeTimeParamInput _inputParam = new GetGachaCharacterFreeTimeParamInput();
	public GetGachaCharacterFreeTimeParamOutput _outputParam = new GetGachaCharacterFreeTimeParamOutput();
	
	public override void Req() 
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );

		// 베이스 호출
		base.Req();
	}
	
	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetGachaCharacterFreeTimeParamOutput>( response );
		// json -> class
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			
			return _outputParam;
		}

		// Passed over whole; an empty list still reaches the inventory call.
		Global.Instance.GetInventory().AddCharacterGachaFreeTime( _outputParam._listData );

		return _outputParam;
	}
}
