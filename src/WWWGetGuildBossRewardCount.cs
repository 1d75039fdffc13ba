/*
 * Polls the guild's boss and reward counts and returns them. Req passes extra arguments to
 * getWebFormat and never shows an indicator. Ack treats an invalid request key differently from
 * other failures, as noted below.
 */
using UnityEngine;

public class GetGuildBossRewardCountParamInput : WWWParamInput
{
}

public class GetGuildBossRewardCountParamOutput : WWWParamOutput
{
	public int _guildId;
	public short _rewardCount;
	public short _bossCount;
	public short _myBossCount;
}

public class WWWGetGuildBossRewardCount : WWWData
{
	private string _baseURL = "content/guild/getGuildBossRewardCount/";
	public GetGuildBossRewardCountParamInput _inputParam = new GetGuildBossRewardCountParamInput();
	public GetGuildBossRewardCountParamOutput _outputParam = new GetGuildBossRewardCountParamOutput();

	public override void Req() 
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ), false, 3, false );
		
		// 베이스 호출
		base.Req();
	}
	
	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetGuildBossRewardCountParamOutput>( response );
		// json -> class
		if ( _outputParam._result == STATE.STATE_INVALID_REQUEST_KEY )
		{
			// An invalid request key is logged at normal level and returned with its result
			// unchanged.
			Log.Normal("response content error - STATE_INVALID_REQUEST_KEY");
			return _outputParam;
		}
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");

			// Other failures are logged and then rewritten to success, so callers checking _result
			// continue with whatever fields parsed, which default to zero.
			_outputParam._result = STATE.STATE_SUCCESS;
			
			return _outputParam;
		}	
		
		return _outputParam;
	}

	public override bool isIndicator()
	{
		return false;
	}
}
