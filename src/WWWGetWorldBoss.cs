/*
 * Loads the boss currently found in a world and reconciles it with the inventory. The caller sets
 * the world idx, the world id and a request type. Ack parses the reply and converts the kill limit
 * from epoch milliseconds. When a living boss's limit has passed, it clears the world's found-boss
 * fields. For request type 0, it opens the find-monster popup while the world scene is current.
 */
using UnityEngine;
using System;
using System.Collections.Generic;		// Generic 모두 사용, List 포함.

/////////////////////////////////////////////////
/**
@class GetWorldBossParamInput
@brief 파라미터 - input
*/
public class GetWorldBossParamInput : WWWParamInput
{
	public long	_worldIdx;			//
	public int	_worldId;		//
	public byte _reqType;
}

/////////////////////////////////////////////////
/**
@class GetWorldBossParamOutput
@brief 파라미터 - output
*/
public class GetWorldBossParamOutput : WWWParamOutput
{
	public long	_worldIdx;			//
	public int	_worldId;		//
	public byte _reqType;
	public GetGuildTabBossPramOutPutData	_data = new GetGuildTabBossPramOutPutData();
}

/////////////////////////////////////////////////
/**
@class WWWGetWorldBoss
@brief 전체정보 - 월드 비어있을 경우 0의 값으로 응답
*/
public class WWWGetWorldBoss : WWWData
{
	private string _baseURL = "content/world/getWorldBoss/";

	public bool	isCreateIndicator;
	
	public GetWorldBossParamInput  _inputParam;
	public GetWorldBossParamOutput _outputParam;

	public WWWGetWorldBoss()
	{
		_inputParam  = new GetWorldBossParamInput();
		_outputParam = new GetWorldBossParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetWorldBossParamOutput>(response);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		
		//Data 에러 체크
		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Normal("response content error - WWWGetWorldBoss");
			// A failed result is only logged and rewritten to STATE_SUCCESS before returning, so
			// the returned value reports success and none of the steps below run.
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}

		// The kill limit arrives as milliseconds from the Unix epoch; anything below 1 maps to
		// default(DateTime), the earliest possible value.
		_outputParam._data._killLimit = (1 > _outputParam._data._killLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._killLimitDouble);

		// The current time is taken as UTC plus nine hours, so the kill limit is compared in that
		// offset; a restTime under 1 ms means the limit has passed.
		TimeSpan restTime = _outputParam._data._killLimit - DateTime.UtcNow.AddHours(9);
		if (0 < _outputParam._data._hp && 1 <= _outputParam._data._killLimitDouble && 1 > restTime.TotalMilliseconds)
		{
			World world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
			world._findMonsterId = 0;
			world._findBossMonsterIdx = 0;
			Global.Instance.GetInventory().SetWorld(world);
		}

		if (0 == _outputParam._reqType)
		{
			if (null != worldScene)
			{
				World world = Global.Instance._GameData._inventory.GetWorld(_outputParam._worldId);

				PopupFindMonster popup = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open, true);
				popup.InitPopup(world);
			}
		}
		return _outputParam;
	}

	override public bool isIndicator()
	{
		return isCreateIndicator;
	}
}
