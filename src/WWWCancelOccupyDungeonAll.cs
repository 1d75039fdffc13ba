/*
 * Sends a batch of occupation cancellations to the server and applies each returned world record
 * locally. Req stamps the user id, builds the web format with Ack as the result callback and hands
 * off to the base class. On success, Ack goes through the returned list. For each entry it logs an
 * analytics event (dungeon or essence), converts the millisecond timestamps to DateTime, stores
 * the world and drops ad entries. It then shows a count message and refreshes the search report
 * popup if it is open.
 */
using System;
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class CancelOccupyDungeonAllParamInput : WWWParamInput
{
	public List<CancelOccupyDataInput> _list = new List<CancelOccupyDataInput>();
}

public class CancelOccupyDungeonAllParamOutput : WWWParamOutput
{
	public List<CancelOccupyDataOutput> _list = new List<CancelOccupyDataOutput>();
}

[Serializable]
public class CancelOccupyDataInput
{
	public long _worldIdx = 0;
	public int _worldId = 0;
	public long _closeAds = 0;
	public int _essenceId = 0;
}

[Serializable]
public class CancelOccupyDataOutput
{
	public long _worldIdx = 0;
	public int _worldId = 0;
	public long _closeAds = 0;
	public int _essenceId = 0;

	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
}

public class WWWCancelOccupyDungeonAll : WWWData
{
	private string _baseURL = "content/world/cancelOccupyDungeonAll/";
	
	public CancelOccupyDungeonAllParamInput _inputParam = new CancelOccupyDungeonAllParamInput();
	public CancelOccupyDungeonAllParamOutput _outputParam = new CancelOccupyDungeonAllParamOutput();
	
	public WWWCancelOccupyDungeonAll()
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
		_outputParam = JsonUtility.FromJson<CancelOccupyDungeonAllParamOutput>(response);

		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach(CancelOccupyDataOutput data in _outputParam._list)
		{
			World world = Global.Instance.GetInventory().GetWorld(data._worldId);
			// An _essenceId of 0 marks a dungeon occupation; any other value is an essence
			// occupation, which also removes the essence for that world from the inventory.
			if( data._essenceId == 0 )
			{
				// The world is looked up before SetWorld below stores the returned record, so
				// _findDungeonId comes from the local state held before this response.
				DesignDungeon design = TableManager.Instance.GetDungeon(world._findDungeonId);
				
				AnalyticsIntegration.Instance.LogRetention("battle_occupydungeon_cancel", TableManager.String(design._name));
			}
			else
			{
				DesignEssenceProduction e = TableManager.Instance.getEssenceProduction(data._essenceId);

				AnalyticsIntegration.Instance.LogRetention("battle_occupyessence_cancel", TableManager.String(e._name));

				Global.Instance.GetInventory().RemoveEssence(data._worldId);
			}

			// Timestamps arrive as milliseconds since 1970-01-01; any value below 1 (zero or
			// negative) maps to DateTime.MinValue, and 60000 becomes one minute past the epoch.
			data._data._findDungeonLimit = (double)1d > data._data._findDungeonLimitDouble ? DateTime.MinValue : (new DateTime(1970,1,1)).AddMilliseconds(data._data._findDungeonLimitDouble);
			data._data._findMonsterLimit = (double)1d > data._data._findMonsterLimitDouble ? DateTime.MinValue : (new DateTime(1970,1,1)).AddMilliseconds(data._data._findMonsterLimitDouble);
			data._data._findEssenceUpdate = (double)1d > data._data._findEssenceUpdateDouble ? DateTime.MinValue : (new DateTime(1970,1,1)).AddMilliseconds(data._data._findEssenceUpdateDouble);

			Global.Instance._GameData._inventory.SetWorld(data._data);
			
			// Only entries with a positive _closeAds remove their world id from the dungeon ads
			// list.
			if(0 < data._closeAds)
			{
				Global.Instance._GameData._dungeonAdsList.Remove(data._worldId);
			}
		}

		// String table entry 53673 is formatted with the number of returned entries, so an empty
		// list still shows the message with 0.
		InstanceMsg.Instance.AddMsg(System.String.Format(TableManager.String(53673),_outputParam._list.Count), InstanceMsg.Position.Top, 1f);
		
		// The report popup is refreshed only when it is currently open.
		PopupSearchReport script = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
		if( null != script )
		{
			script.UpdateReportState();
		}
		
		return _outputParam;
	}
}
