/*
 * Fetches dungeon events of three kinds and, on success, merges them into one DungeonEvent list
 * for the inventory.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class GetDungeonEventParamInput : WWWParamInput
{
}

public class GetDungeonEventParamOutput : WWWParamOutput
{
	/// <summary>
	/// Three separate lists let JsonUtility parse each kind into its own concrete type.
	/// </summary>
	public List<DungeonEventAttacked>	_attackedList = new List<DungeonEventAttacked>();
	public List<DungeonEventCollapse>	_collapseList = new List<DungeonEventCollapse>();
	public List<DungeonEventStrike>		_strikeList = new List<DungeonEventStrike>();
}

public class WWWGetDungeonEvent : WWWData
{
	string _baseURL = "content/world/getDungeonEvent/";
	public GetDungeonEventParamInput _inputParam = new GetDungeonEventParamInput();
	public GetDungeonEventParamOutput _outputParam = new GetDungeonEventParamOutput();
	
	public WWWGetDungeonEvent()
	{
	}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam,new WebConnector.WebResult( Ack));
		base.Req ();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetDungeonEventParamOutput>(response);
		
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The merged order is all attacked events, then all collapses, then all strikes,
		// regardless of when each happened.
		List<DungeonEvent> eventList = new List<DungeonEvent>();
		foreach(DungeonEventAttacked attackedInfo in _outputParam._attackedList)
		{
			eventList.Add(attackedInfo);
		}

		foreach(DungeonEventCollapse collapseInfo in _outputParam._collapseList)
		{
			eventList.Add(collapseInfo);
		}

		foreach(DungeonEventStrike strikeInfo in _outputParam._strikeList)
		{
			eventList.Add(strikeInfo);
		}

		Global.Instance._GameData._inventory.setDungeonEventListData(eventList);
		
		return _outputParam;
	}
}
