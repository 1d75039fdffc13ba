/*
 * Cancels a dungeon occupation in a world and updates local state. Req passes a false flag to the
 * connector. Ack logs an analytics event naming the world's found dungeon, converts the three
 * world timestamps and stores the world. It removes the world from the dungeon ads list when the
 * reply's _closeAds is positive. It then refreshes the search report and closes both dungeon
 * occupy popups.
 */
using System;
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class WWWCancelOccupyDungeon : WWWData
{
	private string _baseURL = "content/world/cancelOccupyDungeon/";

	public CancelOccupyDungeonParamInput _inputParam = new CancelOccupyDungeonParamInput();
	public CancelOccupyDungeonParamOutput _outputParam = new CancelOccupyDungeonParamOutput();

	public WWWCancelOccupyDungeon()
       	{
       	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, 
		                                       _inputParam, new WebConnector.WebResult(Ack), false
		                                       );

		base.Req();

	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CancelOccupyDungeonParamOutput>(response);

		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The dungeon is read before SetWorld runs, so it uses the locally held _findDungeonId
		// from before the reply is stored.
		World world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
		DesignDungeon design = TableManager.Instance.GetDungeon(world._findDungeonId);

		AnalyticsIntegration.Instance.LogRetention("battle_occupydungeon_cancel", TableManager.String(design._name));

		// DateTime.MinValue equals default(DateTime), so this matches the other calls: below 1 ms
		// means unset. Otherwise the milliseconds are added to the epoch base; for example, 60000
		// gives one minute past it.
		_outputParam._data._findDungeonLimit = (double)1d > _outputParam._data._findDungeonLimitDouble ? DateTime.MinValue : (new DateTime(1970,1,1)).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = (double)1d > _outputParam._data._findMonsterLimitDouble ? DateTime.MinValue : (new DateTime(1970,1,1)).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = (double)1d > _outputParam._data._findEssenceUpdateDouble ? DateTime.MinValue : (new DateTime(1970,1,1)).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

		Global.Instance._GameData._inventory.SetWorld(_outputParam._data);

		// Zero leaves the ads list unchanged; any positive value removes this world id from it.
		if(0 < _outputParam._closeAds)
		{
			Global.Instance._GameData._dungeonAdsList.Remove(_outputParam._worldId);
		}

		PopupSearchReport script = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
		if( null != script )
		{
			script.UpdateReportState();
		}

		// Both occupy popups are closed after the report refresh, with no animation argument
		// given.
		PopupManager.Instance.Close(PopupManager.PopupType.DungeonOccupy);
		PopupManager.Instance.Close(PopupManager.PopupType.DungeonFortressOccupy);

		return _outputParam;
	}
}
