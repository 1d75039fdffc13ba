/*
 * Loads the town data of the selected other-world city. Req copies the world and city index and id
 * from global game data. Ack converts the trade center's numeric update time, stores the reply in
 * the inventory when both ids are positive, and reports the lord's level to union progress.
 */
using UnityEngine;


public class GetOtherTownParamInput : WWWParamInput
{
	public long		_worldIdx		= 0;
	public int		_worldId		= 0;
	public long		_cityIdx		= 0;
	public int		_cityId			= 0;
}

public class GetOtherTownParamOutput : WWWParamOutput
{
	public int							_worldId		= 0;
	public int							_cityId			= 0;
	public LordData						_lordData		= new LordData();
	public CharacterRegistrationData	_registrationData			= new CharacterRegistrationData();
	public TradeCenterData				_tradeCenterData			= new TradeCenterData();
}

public class WWWGetOtherTown : WWWData 
{
	string					_baseURL		= "content/otherworld/getOtherTown/";

	public GetOtherTownParamInput	_inputParam	= new GetOtherTownParamInput();
	public GetOtherTownParamOutput	_outputParam	= new GetOtherTownParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._worldIdx = Global.Instance._GameData._otherWorldIdx;
		_inputParam._worldId = Global.Instance._GameData._otherWorldID;
		_inputParam._cityIdx = Global.Instance._GameData._otherWorldCityIdx;
		_inputParam._cityId = Global.Instance._GameData._otherWorldCityID;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetOtherTownParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The JSON carries this time as a double. It is converted into the DateTime field before
		// anything stores the output.
		_outputParam._tradeCenterData._remainTradeUpdateTime = Util.gettimeof64bit(_outputParam._tradeCenterData._remainTradeUpdateTimeDouble);

		// A zero or negative world or city id in the reply skips the inventory update, but the
		// lord progress below is still sent.
		if(_outputParam._worldId > 0 && _outputParam._cityId > 0)
		{
			Global.Instance.GetInventory().SetOtherTownParam(_outputParam);
		}

		// 	Lord (로드) 		5 LordID	Level
		UnionManager.Instance.SendFixProgressCount( DesignUnion.Condition.LevelUp_Lord, _outputParam._lordData._lordId, _outputParam._lordData._level );

		return _outputParam;
	}

}
