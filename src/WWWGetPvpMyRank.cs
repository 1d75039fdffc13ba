/*
 * Fetches the player's PvP season info and party. The parameterless Req asks for both seasons, and
 * the overload asks for one. Ack copies the info for the requested seasons into global game data
 * and parses their date strings. It then records the fetch time and party and reports the current
 * rank tier to mission progress.
 */
using UnityEngine;


public class GetPvpMyRankParamInput : WWWParamInput
{
	public enum eType
	{
		all = 0,
		curSeason = 1,
		prevSeason = 2,
	}

	public eType			_type;

}

public class GetPvpMyRankParamOutput : WWWParamOutput
{
	public PvpInfo			_curPvpInfo;
	public PvpInfo			_prevPvpInfo;

	public PvpParty			_pvpParty		= new PvpParty();
}

public class WWWGetPvpMyRank : WWWData 
{
	string					_baseURL		= "content/Pvp/getPvpMyRank/";

	public GetPvpMyRankParamInput	_inputParam	= new GetPvpMyRankParamInput();
	public GetPvpMyRankParamOutput	_outputParam	= new GetPvpMyRankParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._type = GetPvpMyRankParamInput.eType.all;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}

	public void Req( GetPvpMyRankParamInput.eType type )
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._type = type;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetPvpMyRankParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// With type all, both blocks run. With curSeason only this one runs, so _prevPvpInfo keeps
		// whatever it held before.
		if( _inputParam._type == GetPvpMyRankParamInput.eType.curSeason || _inputParam._type == GetPvpMyRankParamInput.eType.all )
		{
			Global.Instance._GameData._curPvpInfo = _outputParam._curPvpInfo;

			// Convert.ToDateTime parses with the current culture's rules, returns
			// DateTime.MinValue for a null string, and throws on text it cannot parse.
			Global.Instance._GameData._curPvpInfo._startTime = System.Convert.ToDateTime( _outputParam._curPvpInfo._strStartTime );
			Global.Instance._GameData._curPvpInfo._endTime = System.Convert.ToDateTime( _outputParam._curPvpInfo._strEndTime );
			Global.Instance._GameData._curPvpInfo._dailyGradeRewardTime = System.Convert.ToDateTime( _outputParam._curPvpInfo._strDailyGradeRewardTime );
		}

		if( _inputParam._type == GetPvpMyRankParamInput.eType.prevSeason || _inputParam._type == GetPvpMyRankParamInput.eType.all )
		{
			Global.Instance._GameData._prevPvpInfo = _outputParam._prevPvpInfo;

			Global.Instance._GameData._prevPvpInfo._startTime = System.Convert.ToDateTime( _outputParam._prevPvpInfo._strStartTime );
			Global.Instance._GameData._prevPvpInfo._endTime = System.Convert.ToDateTime( _outputParam._prevPvpInfo._strEndTime );
		}


		// The fetch time is UTC plus 9 hours, the same offset WWWGetPvpReward uses for the daily
		// grade reward time.
		Global.Instance._GameData._getPvpRankTime = System.DateTime.UtcNow.AddHours(9);
		Global.Instance._GameData._pvpParty = _outputParam._pvpParty;

		// Ranking	랭킹 등급	자신의 랭킹 등급 도달 시 Count 1씩 증가.
		DesignRankingMode design = TableManager.Instance.getRankByPoint(Global.Instance._GameData._curPvpInfo._rankPoint);
		// The rank is looked up from the current season's points even when only the previous
		// season was requested.
		WWWMissionProgress.SendProgress( DesignMission.Condition.Ranking_RankUp, design._rank, true );


		return _outputParam;
	}
}
