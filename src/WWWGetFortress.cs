/*
 * Fetches the fortresses of the current other-world city and stores them in the inventory. Req
 * fills the user, world and city ids from game data. Ack parses the reply into FortressData
 * records, each carrying its monster list, and passes the whole list to SetFortress on success. On
 * failure it logs and returns the parsed output untouched.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetFortressParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
}

public class GetFortressParamOutput : WWWParamOutput
{
	public List<FortressData> _fortressDataList			= new List<FortressData>();
}

[Serializable]
public class FortressData
{
	public long _fortIdx;
	public int _fortId;
	public int _worldId;
	public int _cityId;
	public long _tileIdx;
	public int _tileId;
	public int _stageLevel;
	public short _state;
	public bool _isBoss;
	public bool _isBlind;
	public DateTime _timeLimit;
	public double _timeLimitDouble;
	public bool _isSiege;

	public List<FortressMonsterData> _fortressMonsterList		= new List<FortressMonsterData>();

	/// <summary>
	/// Time left before _timeLimit, measured against UTC shifted nine hours ahead; a limit of 15:00
	/// read at 15:05 gives minus five minutes.
	/// </summary>
	public TimeSpan _fortRemain
	{
		get { return _timeLimit - DateTime.UtcNow.AddHours(9); }
	}
}

[Serializable]
public class FortressMonsterData
{
	public int _monsterId;
	public long _monsterHp;
}

public class WWWGetFortress : WWWData
{
	private string _baseURL = "content/otherworld/getFortress/";
	public GetFortressParamInput _inputParam = new GetFortressParamInput();
	public GetFortressParamOutput _outputParam = new GetFortressParamOutput();

	public override void Req() 
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// World and city always come from the current other-world selection, overwriting any
		// values a caller put in _inputParam.
		_inputParam._worldId = Global.Instance._GameData._otherWorldID;
		_inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );

		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetFortressParamOutput>( response );
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error( "response content error" );
			return _outputParam;
		}

		Global.Instance.GetInventory().SetFortress(_outputParam._fortressDataList);

		return _outputParam;
	}
}
