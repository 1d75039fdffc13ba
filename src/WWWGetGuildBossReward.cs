/*
 * Fetches the reward for a defeated guild boss and returns it without touching game state. Req
 * fills the user id, so the caller sets _bossIdx first. The reply carries world records, per-boss
 * reward records and an item list, all left in _outputParam for the caller. A failure is logged
 * and returned the same way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetGuildBossRewardParamInput : WWWParamInput
{
	public long _bossIdx;
}

public class GetGuildBossRewardParamOutput : WWWParamOutput
{
	public long _bossIdx;
	public List<GetWorldPramOutPutData> _worldList        = new List<GetWorldPramOutPutData>();
	public List<GetGuildBossRewardPramOutPutData> _rewardList = new List<GetGuildBossRewardPramOutPutData>();
	public List<Item> _itemList                           = new List<Item>();
}

/// <summary>
/// One reward record per boss help, with rank, medal count and the items it yielded.
/// </summary>
[Serializable]
public class GetGuildBossRewardPramOutPutData
{
	public long _helpIdx;
	public long _worldIdx;
	public int _monsterId;
	public short _helpCount;
	public int _getMedal;
	public byte _rank;
	public string _userName;
	public DateTime _killLimit;
	/// <summary>
	/// Items for this single reward, kept apart from the combined _itemList in the output.
	/// </summary>
	public List<ItemReportTownPramOutPutData> _resultItemList = new List<ItemReportTownPramOutPutData>();
}

public class WWWGetGuildBossReward : WWWData
{
	private string _baseURL = "content/guild/getGuildBossReward/";
	public GetGuildBossRewardParamInput _inputParam = new GetGuildBossRewardParamInput();
	public GetGuildBossRewardParamOutput _outputParam = new GetGuildBossRewardParamOutput();
	
	public override void Req() 
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );
		
		// 베이스 호출
		base.Req();
	}
	
	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetGuildBossRewardParamOutput>( response );
		// json -> class
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			
			return _outputParam;
		}	
		
		return _outputParam;
	}
}
