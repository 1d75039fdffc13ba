/*
 * Requests registration data for every other world listed in the design table. The returned
 * per-world, per-city entries are handed to the inventory as one list.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

public class GetRegistrationParamInput : WWWParamInput
{
	public List<int>	_worldIdList	= new List<int>();

}

public class GetRegistrationParamOutput : WWWParamOutput
{
	public List<RegistrationParam>	_registrationParam = new List<RegistrationParam>();
}


[System.Serializable]
public class RegistrationParam
{
	public int										_worldId;
	public int										_cityId;
	public CharacterRegistrationData				_registrationData		= new CharacterRegistrationData();
}

//캐릭터 옵션
[System.Serializable] 
public class CharacterRegistrationData
{
	public long						_registrationIdx;
	public int						_registrationId;
	public short					_level;
	public List<long>				_characterList = new List<long>();
}

public class WWWGetRegistration : WWWData 
{
	string					_baseURL		= "content/otherworld/getRegistration/";

	public GetRegistrationParamInput	_inputParam	= new GetRegistrationParamInput();
	public GetRegistrationParamOutput	_outputParam	= new GetRegistrationParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		List<DesignOtherWorld> _list = TableManager.Instance.getOtherWorldList();

		// The list is appended to and not cleared here, so it grows with each Req on the same
		// object.
		foreach( var obj in _list )
		{
			_inputParam._worldIdList.Add((int)obj._id);

		}

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetRegistrationParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The whole reply list is passed on, including when it is empty.
		Global.Instance.GetInventory().SetRegistration(_outputParam._registrationParam);
		return _outputParam;
	}

}
