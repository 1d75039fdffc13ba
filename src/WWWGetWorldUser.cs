/*
 * Loads another user's world data in stages, one request per step, and chains the next step
 * itself. Each Ack parses the reply and passes it to SetExpeditionInfo. If the step is below the
 * last one, it queues a new WWWGetWorldUser for the same user and type with the step raised by
 * one. A failed reply resets the guild-detail popup flag and stops the chain.
 */
using UnityEngine;
using System.Collections.Generic;		// Generic 모두 사용, List 포함.

/////////////////////////////////////////////////
/**
@class GetWorldUserParamInput
@brief 파라미터 - input
*/
public class GetWorldUserParamInput : WWWParamInput
{
	public int	_otherUserId;
	public byte	_step;
	public byte	_type;
}

/////////////////////////////////////////////////
/**
@class GetWorldUserParamOutput
@brief 파라미터 - output
*/
public class GetWorldUserParamOutput : WWWParamOutput
{
	public int		_otherUserId;
	public byte		_step;
	public byte		_type;
	public string	_userName;
	public int		_honorPoint;
	public int		_titleId;
	public List<GetCharacterPramOutPutData>	_charList = new List<GetCharacterPramOutPutData>();
	public List<GetMonsterPramOutPutData>	_monList = new List<GetMonsterPramOutPutData>();
	public List<GetDungeonPramOutPutData>	_dungeonList = new List<GetDungeonPramOutPutData>();
	public List<DungeonEventAttacked>		_attackedList = new List<DungeonEventAttacked>();
	public List<DungeonEventCollapse>		_collapseList = new List<DungeonEventCollapse>();
	public List<DungeonEventStrike>			_strikeList = new List<DungeonEventStrike>();
	public List<GetWorldPramOutPutData>		_worldList = new List<GetWorldPramOutPutData>();
	public List<GetTownPramOutPutData>		_townList = new List<GetTownPramOutPutData>();
	public TownStatePramOutPutData			_townState = new TownStatePramOutPutData();
	public List<GetIndustryPramOutPutData>	_industryList = new List<GetIndustryPramOutPutData>();
}

/////////////////////////////////////////////////
/**
@class WWWGetWorldUser
@brief 전체정보 - 게스트 정보 및 월드 정보
*/
public class WWWGetWorldUser : WWWData
{
	private string _baseURL = "content/world/getWorldUser/";
	public  GetWorldUserParamInput  _inputParam;
	public  GetWorldUserParamOutput _outputParam;

	/// <summary>
	/// Step numbers run none 0, user 1, character 2, monster 3, world 4, dungeon 5, town 6,
	/// townState 7, industry 8 and max 9; the request's _step takes these values.
	/// </summary>
	public enum eStep
	{
		none = 0,
		user,
		character,
		monster,
		world,
		dungeon,
		town,
		townState,
		industry,
		max,
	}

	public WWWGetWorldUser()
	{
		_inputParam  = new GetWorldUserParamInput();
		_outputParam = new GetWorldUserParamOutput();
	}
	
	override public void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
	}

	//Web 성공
	public WWWParamOutput Ack(string response)
	{
		// The Debug logs trace the other user id, step and type through Ack; this first one runs
		// before parsing, so it prints the constructor's empty output.
		Debug.Log(string.Format("WWWGetWorldUser 1 - {0}, {1}, {2}", _outputParam._otherUserId, _outputParam._step, _outputParam._type));

		//Json 데이터 파싱
		_outputParam = JsonUtility.FromJson<GetWorldUserParamOutput>(response);

		Debug.Log(string.Format("WWWGetWorldUser 2 - {0}, {1}, {2}", _outputParam._otherUserId, _outputParam._step, _outputParam._type));

		//Data 에러 체크
		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			// A failed load sets the guild-detail popup marker back to none.
			Global.Instance._GameData._isWorldGuildDetailPopup = (int)Global.eJudgeTool.none;
			return _outputParam;
		}
		
		Debug.Log(string.Format("WWWGetWorldUser 3 - {0}, {1}, {2}", _outputParam._otherUserId, _outputParam._step, _outputParam._type));

		//원정대 정보 설정
		Global.Instance._GameData.SetExpeditionInfo(_outputParam);
		
		Debug.Log(string.Format("WWWGetWorldUser 4 - {0}, {1}, {2}", _outputParam._otherUserId, _outputParam._step, _outputParam._type));

		//townState 정보가 오지 않았으므로 추가로 요청한다
		if(_outputParam._step < (int)eStep.max-1)
		{
			WWWGetWorldUser progress = WebConnector.Instance.Add<WWWGetWorldUser>();
			progress._inputParam._otherUserId = _outputParam._otherUserId;
			progress._inputParam._step = (byte)(_outputParam._step + 1);
			progress._inputParam._type = _outputParam._type;
			progress.Req();
		}
		
		Debug.Log(string.Format("WWWGetWorldUser 5 - {0}, {1}, {2}", _outputParam._otherUserId, _outputParam._step, _outputParam._type));

		// This checks this instance's own input rather than the reply, so the expedition
		// achievement is reported on the user step only, and only for the expedition type.
		if(_inputParam._step == (int)WWWGetWorldUser.eStep.user)
		{
			if(_inputParam._type == (int)Global.eJudgeTool.expedition)
			{
				GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.expedition, 1);
			}
		}
		Debug.Log(string.Format("WWWGetWorldUser 6 - {0}, {1}, {2}", _outputParam._otherUserId, _outputParam._step, _outputParam._type));

		return _outputParam;
	}


}
