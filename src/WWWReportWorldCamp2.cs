/*
 * Sends the camp report request and applies the reply. On success Ack stores the camp, takes items
 * with design id 1 out of the item list to set gold, and merges the rest. It updates exploration
 * AP when the request used it, converts and stores world timers, and counts rumor items for
 * mission progress. An open search report popup takes the result and ends the handling. Otherwise
 * a camp report popup is shown when there are results, or a demolish request is sent when the
 * camp's end time has passed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class WWWReportWorldCamp2 : WWWData
{
	private string _baseURL = "content/camp/reportCamp2/";

	public ReportWorldCamp2ParamInput	_inputParam		= new ReportWorldCamp2ParamInput();
	public ReportWorldCamp2ParamOutput	_outputParam	= new ReportWorldCamp2ParamOutput();

	public WWWReportWorldCamp2()
	{
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3);
        base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ReportWorldCamp2ParamOutput>( response );

		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		_outputParam._camp.ToDateTimeMebers();
		Global.Instance.GetInventory().SetCampData( _outputParam._camp );

		// Matches are gathered first and removed in a second loop, because removing from _itemList
		// while enumerating it would throw.
		List<Item> tmp = new List<Item>();

		foreach (Item item in _outputParam._itemList)
		{
			if (item._designId == 1)
			{
				tmp.Add(item);
			}
		}

		var isGold = false;
		var gold = 0L;
		// Gold is set to the count of the last matching item; with no match, gold is left
		// unchanged.
		foreach (Item item in tmp)
		{
			_outputParam._itemList.Remove(item);
			isGold = true;
			gold = item._count;
		}
		if (isGold)
		{
			Global.Instance._GameData._gold = gold;
		}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		// A report from the search report spends an exploration AP; the reply holds what is left.
		if (_inputParam._useExploreAP)
		{
			// Skipped when the request did not use exploration AP, so the stored AP and its time
			// stay as they were.
			_outputParam._exploreAPTime = Util.gettimeof64bit(_outputParam._exploreAPTimeDouble);
			Global.Instance._GameData._exploreActionPoint = _outputParam._exploreAP;
			Global.Instance._GameData._exploreActionPointUpdateTime = _outputParam._exploreAPTime;
		}

		// Each timer below 1 becomes DateTime.MinValue; any other value is read as milliseconds
		// added to the Unix epoch.
		_outputParam._data._findDungeonLimit		= 1 > _outputParam._data._findDungeonLimitDouble	? DateTime.MinValue : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit		= 1 > _outputParam._data._findMonsterLimitDouble	? DateTime.MinValue : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate		= 1 > _outputParam._data._findEssenceUpdateDouble	? DateTime.MinValue : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);
		Global.Instance._GameData._inventory.SetWorld( _outputParam._data );

		// Counts result entries flagged as rumors; mission progress is sent only when at least one
		// exists.
		int count = 0;
		foreach( var itemReport in _outputParam._resultItemList )
		{
			if (itemReport._isRumor)
				count++;
		}

		if (count > 0)
		{
			WWWMissionProgress.SendProgress(DesignMission.Condition.Rumor_Item, count);
		}

		WorldScene world = SceneDirector.GetCurScene() as WorldScene;

		if( world != null )
			world._globalMenu.UpdateSearchReport();

		PopupSearchReport popupSearchReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);

		// When the search report popup exists it takes the result, and neither the camp popup nor
		// the end-time check runs.
		if( null != popupSearchReport )
		{
			popupSearchReport.ResultWorldCamp(_outputParam);

			return _outputParam;
		}

		// The camp end time is compared against UTC shifted forward nine hours. A zero or negative
		// span means the end time has passed.
		TimeSpan timeSpan = _outputParam._camp._endTime - DateTime.UtcNow.AddHours(9);
		if( _outputParam._resultCount > 0 )
		{
			PopupCampReport popup = PopupManager.Instance.Show<PopupCampReport>(PopupManager.PopupType.CampReport, Define.PopupAnimation.Open, true);
			popup.InitPopup(_outputParam._camp, _outputParam._resultCount, _outputParam._resultItemList);
		}
		else if( 0 >= timeSpan.TotalSeconds )
		{
			WorldCamp camp = _outputParam._camp;

			// The demolish request also needs the world's idx, so it is sent only when the camp's
			// world is in the inventory.
			World worldData = Global.Instance.GetInventory().GetWorld(camp._worldId);
			if( null != worldData )
			{
				WWWDemolishWorldCamp www = WebConnector.Instance.Add<WWWDemolishWorldCamp>();
				www._inputParam._campId		= camp._campId;
				www._inputParam._campIdx	= camp._campIdx;
				www._inputParam._worldId	= camp._worldId;
				www._inputParam._isReport	= false;
				www._inputParam._worldIdx	= worldData._idx;
				www._inputParam._isEndTime	= false;
				www.Req();
			}
		}

		return _outputParam;
	}
}
