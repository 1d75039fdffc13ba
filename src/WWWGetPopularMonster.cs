/*
 * Fetches the popular-monster id list and a _woy value and stores both on the inventory.
 */
using UnityEngine;

using System.Collections.Generic;

public class GetPopularMonsterParamInput : WWWParamInput
{
}

public class GetPopularMonsterParamOutput : WWWParamOutput
{
	public int				_woy			= 0;
	public List<int>		_listData		= new List<int>();

}

public class WWWGetPopularMonster : WWWData 
{
	string					_baseURL		= "content/monster/getPopularMonster/";

	public GetPopularMonsterParamInput	_inputParam	= new GetPopularMonsterParamInput();
	public GetPopularMonsterParamOutput	_outputParam	= new GetPopularMonsterParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		// This call passes two extra arguments to getWebFormat, 3 and false, that the other
		// requests in this set leave at their defaults.
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false, 3, false );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetPopularMonsterParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The list is handed over as received, including when it is empty.
		Global.Instance._GameData._inventory.setPopularMonsterListData( _outputParam._listData );
		Global.Instance._GameData._inventory._woy = _outputParam._woy;

		return _outputParam;
	}
}
