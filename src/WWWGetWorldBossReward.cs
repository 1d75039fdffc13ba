/*
 * Claims the reward for a defeated world boss. The caller sets _bossIdx, and Req adds the user id
 * before sending. Ack only parses the reply and returns it, changing no inventory or UI state on
 * either branch. Applying the medal, rank, updated world and item lists in _outputParam is left to
 * whoever reads the result.
 */
using UnityEngine;
using System.Collections.Generic;		// Generic 모두 사용, List 포함.

/////////////////////////////////////////////////
/**
@class GetWorldBossRewardParamInput
@brief 파라미터 - input
*/
public class GetWorldBossRewardParamInput : WWWParamInput
{
	public long	_bossIdx;			//
}

/////////////////////////////////////////////////
/**
@class GetWorldBossRewardParamOutput
@brief 파라미터 - output
*/
public class GetWorldBossRewardParamOutput : WWWParamOutput
{
	public long	_bossIdx;			//
	public long _worldIdx;			//
	public int	_monsterId;		//
	public int	_getMedal;		//
	public byte _rank;		//
	/// <summary>
	/// This is the updated world record, in the same shape as the world-list response; its date
	/// fields stay in raw millisecond form because Ack converts nothing.
	/// </summary>
	public GetWorldPramOutPutData _world = new GetWorldPramOutPutData();
	public List<Item>	_itemList = new List<Item>();
	public List<ItemReportTownPramOutPutData>	_resultItemList = new List<ItemReportTownPramOutPutData>();
}


/////////////////////////////////////////////////
/**
@class WWWGetWorldBossReward
@brief 전체정보 - 월드 비어있을 경우 0의 값으로 응답
*/
public class WWWGetWorldBossReward : WWWData
{
	private string _baseURL = "content/world/getWorldBossReward/";
	
	public GetWorldBossRewardParamInput  _inputParam;
	public GetWorldBossRewardParamOutput _outputParam;

	public WWWGetWorldBossReward()
	{
		_inputParam  = new GetWorldBossRewardParamInput();
		_outputParam = new GetWorldBossRewardParamOutput();
	}
	
	override public void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		//Json 데이터 파싱
		_outputParam = JsonUtility.FromJson<GetWorldBossRewardParamOutput>(response);
		
		//Data 에러 체크
		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}
		
		return _outputParam;
	}
}
