/*
 * Fetches the player's world list and fans out follow-up requests from it. Req sends only the user
 * id. On success, Ack queues one camp-info request per world with a positive camp id and stores
 * the whole list in the inventory. It then queues at most one essence request and at most one
 * event-essence request, each built from an index list taken from the inventory. On a failed
 * result nothing is stored or queued.
 */
using UnityEngine;
using System;
using System.Collections.Generic;		// Generic 모두 사용, List 포함.

/////////////////////////////////////////////////
/**
@class GetWorldParamInput
@brief 파라미터 - input
*/
public class GetWorldParamInput : WWWParamInput
{
}

/////////////////////////////////////////////////
/**
@class GetWorldParamOutput
@brief 파라미터 - output
*/
public class GetWorldParamOutput : WWWParamOutput
{
	public List<GetWorldPramOutPutData> _listData = new List<GetWorldPramOutPutData>();
}

/////////////////////////////////////////////////
/**
@class GetWorldPramOutPutData
@brief 전체정보 - 월드
*/
[Serializable]
public class GetWorldPramOutPutData
{
	public long		_idx;					// world idx
	public int		_worldId;
	public byte		_state;
	public int		_intimacy;
	public int		_findDungeonId;
	public DateTime	_findDungeonLimit;
	public double	_findDungeonLimitDouble;
	public int		_findMonsterId;
	public DateTime	_findMonsterLimit;
	public double	_findMonsterLimitDouble;
	public long		_dungeonIdx;
	public int		_year;
	public byte		_cycle;
	public byte		_month;
	public byte		_turn;
	public long		_totalTurn;
	public long		_shortenTurn;
	public long		_charIdx;
	public int		_charId;
	public long		_findBossMonsterIdx;
	public long		_findEssenceIdx;
	public DateTime	_findEssenceUpdate;
	public double	_findEssenceUpdateDouble;
	public int		_findEssenceLastOwner;	// userID
	public long		_campId;
	public long		_eventEssenceIdx;
	public long		_suppressorIdx;
	public int		_stabilityPoint;
	public int		_stabilityLevel;
	public long		_findMonsterHp;
	public int		_findMonsterCnt;
}

/////////////////////////////////////////////////
/**
@class WWWGetWorld
@brief 전체정보 - 월드
*/
public class WWWGetWorld : WWWData
{
	private string _baseURL = "content/world/getWorld/";
	public  GetWorldParamInput  _inputParam;
	public  GetWorldParamOutput _outputParam;

	public WWWGetWorld()
	{
		_inputParam  = new GetWorldParamInput();
		_outputParam = new GetWorldParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetWorldParamOutput>(response);

		//Data 에러 체크
		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach(GetWorldPramOutPutData world in _outputParam._listData)
		{
			// A camp id of 0 or below means no camp, so such worlds get no WWWGetInfoWorldCamp
			// request; for example, three worlds with camp ids 0, 12 and 0 produce one request.
			if(0 < world._campId)
			{
				WWWGetInfoWorldCamp progress = WebConnector.Instance.Add<WWWGetInfoWorldCamp>();
				progress._inputParam._worldId = world._worldId;
				progress._inputParam._campIdx = world._campId;
				progress.Req();
			}
		}

		//inventory 에 넣어주기
		Global.Instance._GameData._inventory.setWorldListData(_outputParam._listData);

		// This is read after setWorldListData, so anything the inventory derives from its world
		// data reflects this response; an empty list sends no essence request.
		List<long> essenceIdxList = Global.Instance.GetInventory().GetEssenceIdxListFromWorld();
		if(0 < essenceIdxList.Count)
		{
			WWWGetEssence progress = WebConnector.Instance.Add<WWWGetEssence>();
			progress._inputParam._idxList = essenceIdxList;
			// The essence request is sent with popup opening turned off and the loading indicator
			// turned on.
			progress._inputParam._openPopup = false;
			progress.isCreateIndicator = true;;
			progress.Req();
		}

		// Event essences follow the same pattern: one batched request carrying every index,
		// skipped when the list is empty.
		List<long> eventEssenceIdxList = Global.Instance.GetInventory().GetEventEssenceIdxListFromWorld();
		if (0 < eventEssenceIdxList.Count)
		{
			WWWGetEventEssence progress = WebConnector.Instance.Add<WWWGetEventEssence>();
			progress._inputParam._eventEssenceIdxList = eventEssenceIdxList;
			progress.isCreateIndicator = true;
			progress.Req();
		}

		return _outputParam;
	}
}
