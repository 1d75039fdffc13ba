/*
 * Fetches the game schedule and applies it. Ack passes the reply to Scheduler.init and, only when
 * that returns true, refreshes world and town scenes, the popular monster list, dungeon expedition
 * counts, union progress, expedition result displays and town data. An invalid request key or any
 * other failure returns before any state changes. isIndicator is overridden to return false for
 * this request.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ScheduleParamInput : WWWParamInput
{
}

/// <summary>
/// Expedition count reported for one dungeon, matched to the inventory by its index.
/// </summary>
[Serializable]
public class ExpeditionDungeon
{
	public long _dungeonIdx;
	public short _count;
}

public class ScheduleParamOutput : WWWParamOutput
{
	public int _year;
	public byte _cycle;
	public byte _month;
	public byte _turn;
	public long _totalTurn;
	public float _boost;
	public int _addTurn;
	public DateTime _lastChangeTime;
	/// <summary>
	/// Epoch milliseconds; Ack turns it into _lastChangeTime before Scheduler.init reads the reply.
	/// </summary>
	public double _lastChangeTimeDouble;
	public List<ExpeditionDungeon> _expeditionList = new List<ExpeditionDungeon>();
	public List<GetTownPramOutPutData> _updateFacilitySpecialList = new List<GetTownPramOutPutData>();
}

public class WWWSchedule : WWWData
{
	private string _baseURL = "content/schedule/schedule/";

	public ScheduleParamInput	_inputParam		= new ScheduleParamInput();
	public ScheduleParamOutput	_outputParam	= new ScheduleParamOutput();

	public WWWSchedule()
	{
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true, 3, false);
        base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ScheduleParamOutput>( response );

		// An invalid request key is logged at normal level, not as an error, and the reply is
		// returned unchanged.
		if( _outputParam._result == STATE.STATE_INVALID_REQUEST_KEY )
		{
			Log.Normal("response content error - STATE_INVALID_REQUEST_KEY");
			return _outputParam;
		}

		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Notices are requested at most once per 20 seconds, since _getNoticeTime is pushed 20
		// seconds past now each time one is sent.
		if (DateTime.UtcNow.AddHours(9) > Global.Instance._GameData._getNoticeTime)
		{
			Global.Instance._GameData._getNoticeTime = DateTime.UtcNow.AddHours(9).AddSeconds(20);

			WWWGetNotice www = WebConnector.Instance.Add< WWWGetNotice >();
			www.Req();
		}

		_outputParam._lastChangeTime = 1 > _outputParam._lastChangeTimeDouble	? DateTime.MinValue : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._lastChangeTimeDouble);

		// init & 턴 반영..
		bool isSchedule = Scheduler.Instance.init( _outputParam );
		// When init returns false, the result is forced to success and every refresh below is
		// skipped.
		if( !isSchedule )
		{
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}

		WorldScene world = SceneDirector.GetCurScene() as WorldScene;

		WorldManager worldManager = null;
		if( world != null ) {
			worldManager = world.GetWorldManager();
			if (worldManager != null){
				worldManager.UpdateWorldState();
			}
			world.CheckDungeonEvent();
			world.CheckGeneralStore();
			world._globalMenu.UpdateSearchReport();
		}

		TownScene town = SceneDirector.GetCurScene() as TownScene;
		if( null != town ) {
			town.UpdatePubNew();
		}

		//monsterPopular
		int		changeDay		=	int.Parse(TableManager.GameConfig("MONSTER_POPULARCHANGEDAY"));
		int		changeTime		=	int.Parse(TableManager.GameConfig("MONSTER_POPULARCHANGETIME"));

		int woy	= Util.getweekofyear( changeTime, changeDay );

		// A week number different from the stored _woy sends a popular monster request.
		if ( woy != Global.Instance._GameData._inventory._woy )
		{
			WWWGetPopularMonster www = WebConnector.Instance.Add<WWWGetPopularMonster>();
			www.Req();
		}

		GameObject popupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.Search);
		if( null != popupObj ) {
			PopupSearch search = popupObj.GetComponent<PopupSearch>();
			search.SelectArea();
		}

		// Each count is written to its dungeon and only that dungeon's world is redrawn; unknown
		// dungeon indexes are skipped.
		foreach (var expedition in _outputParam._expeditionList)
		{
			Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(expedition._dungeonIdx);
			if (dungeon != null)
			{
				dungeon._expeditionCount = expedition._count;

				if (worldManager != null)
				{
					worldManager.UpdateWorldState(dungeon._worldId);
				}
			}
		}

		// With no union data a WWWGetUnion request is sent; otherwise the count rises by one only
		// while below _needValue and not established.
		if (Global.Instance._GameData._isExepdition || Global.Instance._GameData._isExpeditionQuick)
		{
			DesignUnion temp = TableManager.Instance.GetDesignUnion(DesignUnion.Condition.Expedition_Count);
			UnionDataParam unionData = UnionManager.Instance.GetUnion(DesignUnion.Condition.Expedition_Count);
			if (unionData == null)
			{
				WWWGetUnion www = WebConnector.Instance.Add<WWWGetUnion>();
				www._inputParam._unionId = temp._id;
				www.Req();
			}
			else if (unionData._curValue < temp._needValue && unionData._isEstablished == false)
			{
				unionData._curValue++;
				unionData._lastValue = unionData._curValue;

				List<UnionDataParam> list = new List<UnionDataParam>();
				list.Add(unionData);
				UnionManager.Instance.setUnionListData(list);
			}
		}

		// Each flag is cleared once handled; the full result popup wins over the quick effect when
		// both are set.
		if (Global.Instance._GameData._isExepdition)
		{
			Global.Instance._GameData._isExepdition = false;
			
			PopupExpeditionBattleResult popup = PopupManager.Instance.Show<PopupExpeditionBattleResult>(PopupManager.PopupType.ExpeditionBattleResult, Define.PopupAnimation.Open, true);
			popup.InitPopup(_outputParam._addTurn);
		}
		else if (Global.Instance._GameData._isExpeditionQuick)
		{
			Global.Instance._GameData._isExpeditionQuick = false;
		
			if (null != world)
			{
				world._globalMenu.ShowFxExpedition(_outputParam._addTurn);
			}
		}

		UpdatePopupInfo();


		if (SceneDirector.GetCurScene() is OtherWorldScene)
		{
			// In OtherWorldScene the schedule calculation is also sent.
			WebConnector.Instance.SendCalcSchedule();
		}

		Scheduler.Instance.CheckOtherWorldScheduler();

		foreach (var townData in _outputParam._updateFacilitySpecialList)
		{
			Global.Instance.GetInventory().SetTown(townData);
		}

		return _outputParam;
	}

	override public bool isIndicator()
	{
		return false;
	}

	/// <summary>
	/// Refreshes the search info and speed-up popups if they are open.
	/// </summary>
	private void UpdatePopupInfo()
	{
		PopupSearchInfo popup = PopupManager.Instance.GetPopupScript<PopupSearchInfo>(PopupManager.PopupType.SearchInfo);

		if( null != popup )
		{
			popup.UpdateUseCash();
		}

		PopupSearchSpeedUp popupSpeed = PopupManager.Instance.GetPopupScript<PopupSearchSpeedUp>(PopupManager.PopupType.SearchSpeedUp);
		if (null != popupSpeed)
		{
			popupSpeed.UpdateInformation(0);
		}
	}
}
