/*
 * Fetches the guard posts of the current other-world city and stores them in the inventory. Req
 * fills the user, world and city ids from game data. On success Ack saves the list with
 * setGuardPostListData and then asks UnionManager to recheck the guard post count. A failed reply
 * is logged and returned with no state change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GetGuardpostParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
}

public class GetGuardpostParamOutput : WWWParamOutput
{
	public List<GuardpostPramOutPutData> _list = new List<GuardpostPramOutPutData>();
}

[Serializable]
public class GuardpostPramOutPutData
{
	public long _idx;
	public int _userId;
	public int _worldId;
	public int _cityId;
	public int _tileId;
	public int _guardpostId;
	public short _guardpostLevel;
	public long _charIdx;
	public int _charId;
	public int _year;
	public byte _cycle;
	public byte _month;
	public byte _turn;
	public long _totalTurn;
	public int _explorePoint;
	public int _exploreCount;
	public long _exploreProfit;
	
	/// <summary>
	/// Declared next to the server fields, but nothing in this code assigns _isCalc or the _get
	/// fields.
	/// </summary>
	public bool _isCalc;
	// 수정될 데이터
	public int _getExplorePoint;
	public int _getExploreCount;
	public long _getExploreProfit;
}

public class WWWGetGuardpost : WWWData
{
	private string _baseURL = "content/otherworld/GetGuardpost/";
	public GetGuardpostParamInput _inputParam = new GetGuardpostParamInput();
	public GetGuardpostParamOutput _outputParam = new GetGuardpostParamOutput();

	public override void Req() 
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// World and city always come from the current other-world selection, overwriting any
		// values a caller set.
		_inputParam._worldId = Global.Instance._GameData._otherWorldID;
		_inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );

		// 베이스 호출
		base.Req();
	}

	public WWWParamOutput Ack( string res )
	{
		_outputParam = JsonUtility.FromJson<GetGuardpostParamOutput>( res );
		GetGuardpostParamOutput output = _outputParam;
		
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error( "response content error" );

			return _outputParam;
		}
		
		Global.Instance.GetInventory().setGuardPostListData(output._list);

		// Runs after the list is stored, so the count check sees the new guard posts.
		UnionManager.Instance.CheckGuardPostCount();

		return _outputParam;
	}
}
