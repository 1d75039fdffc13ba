/*
 * Requests the town report and applies the large reply to game state. Req refuses to send again
 * within three whole seconds of the last accepted request and shows a message instead. Ack first
 * works out gold gained for mission progress, then merges items, town state, gold, dungeon
 * reserves and dungeon events. It then updates the world scene if it is current, shows the report
 * popup and may fire a union fetch. The output types here are serializable so JsonUtility can fill
 * their fields from the reply.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ReportTownParamInput : WWWParamInput
{ 	
    public ReportTownParamInput()
    {
    }
}

public class ReportTownParamOutput : WWWParamOutput
{
    public long _getMoney;
    public long _getEventBonusMoney;
    public long _remainMoney;

    public long _calcTurn;
    public int _year;
    public byte _cycle;
    public byte _month;
    public byte _turn;
    public long _totalTurn;

    public List<Item>               _itemList = new List<Item>();
    public TownStatePramOutPutData _data = new TownStatePramOutPutData();
    public List<FacilityReportTownPramOutPutData> _facilityList = new List<FacilityReportTownPramOutPutData>();
    public List<DungeonReportTownPramOutPutData> _dungeonList = new List<DungeonReportTownPramOutPutData>();
    public List<DungeonEventAttacked> _attackedList = new List<DungeonEventAttacked>();
    public List<DungeonEventCollapse> _collapseList = new List<DungeonEventCollapse>();
    public List<DungeonEventStrike> _strikeList = new List<DungeonEventStrike>();
    public List<FacilitySpecialReportTownPramOutPutData> _rewardFacilitySpecialList = new List<FacilitySpecialReportTownPramOutPutData>();
    public List<GetTownPramOutPutData> _updateFacilitySpecialList = new List<GetTownPramOutPutData>();

    public ReportTownParamOutput()
    {
    }
}

[System.Serializable]
public class FacilityReportTownPramOutPutData
{ 
    public int  _index;
    public int  _demand;		// 수요
    public int  _supply;		// 발생량
    public int  _profit;		// 시장의 상황
    
    public FacilityReportTownPramOutPutData()
    { 
    }

    /// <summary>
    /// Builds an entry from just an index and a profit, with demand and supply set to zero.
    /// </summary>
    public FacilityReportTownPramOutPutData(int index, int profit)
    {
        _index = index;
        _demand = 0;
        _supply = 0;
        _profit = profit;   
    }
}

[System.Serializable]
public class ItemReportTownPramOutPutData
{
    public bool _isRumor;
    public int _designId;
    public long _count;

    public ItemReportTownPramOutPutData()
    {

    }
}

[System.Serializable]
public class DungeonReportTownPramOutPutData
{
    public GetDungeonPramOutPutData _data = new GetDungeonPramOutPutData();
    public List<ItemReportTownPramOutPutData> _itemList = new List<ItemReportTownPramOutPutData>();

    public DungeonReportTownPramOutPutData()
    {

    }
}

[System.Serializable]
public class FacilitySpecialReportTownPramOutPutData
{
    public int _facilityId;
    public long _facilityIdx;
    public short _facilitySlot;
    public int _rewardId;
    public long _rewardCount;

    public FacilitySpecialReportTownPramOutPutData()
    {

    }
}


// 리포팅 요청
public class WWWReportTown : WWWData 
{
	private string _baseURL = "content/world/reportTown/";
	public ReportTownParamInput _inputParam = new ReportTownParamInput();
	public ReportTownParamOutput _outputParam = new ReportTownParamOutput();
    
	/// <summary>
	/// Whole-second Time.time of the last accepted request. It is static, so all WWWReportTown
	/// instances share one throttle. A value of -1 means no request yet.
	/// </summary>
	static int prevSeconds = -1;
	public static bool isTownChange;

	public WWWReportTown()
    { 
    }

    public override void Req()
    {        	
    	// Throttle: with prevSeconds 10, a call at Time.time 11.7 floors to 11 and gives 1, under
    	// 3, so it is refused. A call at 13.2 gives 3 and is sent, and the stamp becomes 13.
    	if( prevSeconds == -1 || 3 <= (int)(Mathf.Floor(Time.time)-prevSeconds) )
    	{
          prevSeconds = (int)Mathf.Floor(Time.time);
      	}
      	else
      	{
			// The refused request is dropped, not queued; only the on-screen message is shown for
			// one second.
			InstanceMsg.Instance.AddMsg( 53563, InstanceMsg.Position.Top, 1.0f );
    	    return;
    	}
    	
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat (_baseURL, _inputParam, Ack, true, 3, true, string.Empty);
		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
		
    // Moving the stamp three seconds back lets the next Req pass the throttle at once after any
    // reply, even a failed one.
    prevSeconds = (int)(Mathf.Floor(Time.time) - 3);
    _outputParam = JsonUtility.FromJson<ReportTownParamOutput>(response);
		
    if( _outputParam._result != STATE.STATE_SUCCESS ){ Log.Error("response content error"); return _outputParam;}
    
    // The gain is measured before _gold is overwritten further down, so this must stay ahead of
    // that assignment. For example, gold 500 and remainMoney 800 report 300 to both mission and
    // union progress; no gain means no progress is sent.
    if ((_outputParam._remainMoney - Global.Instance._GameData._gold) > 0)
    {
        WWWMissionProgress.SendProgress(DesignMission.Condition.Get_Gold_Report, (int)(_outputParam._remainMoney - Global.Instance._GameData._gold));
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Get_Gold_Report, 0, (int)(_outputParam._remainMoney - Global.Instance._GameData._gold));
    }

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

        // A timestamp below 1 becomes DateTime.MinValue. Any other value is read as milliseconds
        // added to the Unix epoch, so 1000 gives one second past it.
        _outputParam._data._reportTime = _outputParam._data._reportTimeDouble < 1 ? DateTime.MinValue : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._reportTimeDouble);
        Global.Instance._GameData._inventory._townState.SetTownState(_outputParam._data);
		
        Global.Instance._GameData._gold = _outputParam._remainMoney;
		
        foreach( DungeonReportTownPramOutPutData dungeonReportTownPramOutPutData in _outputParam._dungeonList )
		{
            // Reserves are copied from the reply only for inventory dungeons whose reserve limit
            // is above zero.
            Dungeon iventoryDungeon = Global.Instance.GetInventory().GetDungeon(dungeonReportTownPramOutPutData._data._idx);
            if (iventoryDungeon._reservesLimit > 0)
            {
                iventoryDungeon._reservesRemain = dungeonReportTownPramOutPutData._data._reservesRemain;
            }
		}

        // The three event lists are merged into one DungeonEvent list: attacked first, then
        // collapse, then strike. Each event is logged with its dungeon's name, or with an empty
        // string when the table has no such dungeon.
        List<DungeonEvent> listData = new List<DungeonEvent>();
        foreach (DungeonEventAttacked data in _outputParam._attackedList)
        {
            DesignDungeon designDungeonBase = TableManager.Instance.GetDungeon(data._dungeonId);
            AnalyticsIntegration.Instance.LogRetention("dungeon_attack", designDungeonBase == null ? string.Empty : TableManager.String(designDungeonBase._name));
            listData.Add(data);
        }
        foreach (DungeonEventCollapse data in _outputParam._collapseList)
        {
            DesignDungeon designDungeonBase = TableManager.Instance.GetDungeon(data._dungeonId);
            AnalyticsIntegration.Instance.LogRetention("dungeon_collapse", designDungeonBase == null ? string.Empty : TableManager.String(designDungeonBase._name));
            listData.Add(data);
        }
        foreach (DungeonEventStrike data in _outputParam._strikeList)
        {
            DesignDungeon designDungeonBase = TableManager.Instance.GetDungeon(data._dungeonId);
            AnalyticsIntegration.Instance.LogRetention("dungeon_strike", designDungeonBase == null ? string.Empty : TableManager.String(designDungeonBase._name));
            listData.Add(data);
        }
		Global.Instance._GameData._inventory.setDungeonEventListData(listData);

		//튜토리얼을 한번이라도 클리어해 버린 플레이어의 경우 다시는 이쪽 팝업 처리를 하지 않는다.
		if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.Town))
		{
			// The report count is recorded only while the town tutorial is incomplete.
			Option.SetTutorialData(Option.TutorialData.ReportCount);
		}

        // The scene updates below run only when the world scene is current, but the report popup
        // is shown in every successful case.
        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;

        if (worldScene != null)
		{
            worldScene.CheckDungeonEvent();
			
			if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.Town))
			{
				worldScene.CheckTutorial();
			}

            WorldManager worldManager = worldScene.GetWorldManager();
            worldManager.UpdateWorldState(-1);
            worldManager.UpdateTownState();
		}

		// Result간략인
		PopupReport popup = PopupManager.Instance.Show<PopupReport>(PopupManager.PopupType.Report);
		popup.InitPopup(_outputParam, PopupReport.eTab.all);

        // Runs after the popup has been initialised with this reply.
        PopupIncomeRanking.ResetUpdateCur();

		// 던전 이벤트가 존재한다면 길드 가입 미션 체크
		if (_outputParam._attackedList.Count > 0 && UnionManager.Instance._callGetUnion)
		{
            // A union fetch is sent only when attacks occurred, the union manager's flag is set
            // and a design union exists for the attacked-count condition; the union id from that
            // design row is sent.
            DesignUnion union = TableManager.Instance.GetDesignUnion(DesignUnion.Condition.Event_Dungeon_Attacked_Count, 0);
			if( union != null ) {
				WWWGetUnion www = WebConnector.Instance.Add<WWWGetUnion>();
				www._inputParam._unionId = union._id;
				www.Req();
			}
		}

        // 지역마다.. 요청과 상관없이 전문기술 보상 City 반환!
        for (int i = 0; i < _outputParam._updateFacilitySpecialList.Count; ++i)
        {
            // Each town in this list is stored with SetTown, whatever the request asked for.
            Global.Instance.GetInventory().SetTown(_outputParam._updateFacilitySpecialList[i]);
        }        

		return _outputParam;
	}	
}
