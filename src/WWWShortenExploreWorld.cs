/*
 * Requests shortening an exploration in a world and, on success, updates the inventory's world
 * record and the speed-up popup. Ack converts the reply's millisecond timestamps to DateTime,
 * stores the world data, then works out how many turns remain. With none left it shows the
 * exploration result; otherwise it shows a top message and refreshes the speed-up and search info
 * popups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

///////////////////////////////////////////////////////////////////////////////////
//탐색 단축 요청
public class WWWShortenExploreWorld : WWWData
{
	string _baseURL = "content/world/shortenExploreWorld/";
	public ShortenExploreWorldParamInput _inputParam = new ShortenExploreWorldParamInput();
	public ShortenExploreWorldParamOutput _outputParam = new ShortenExploreWorldParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ShortenExploreWorldParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		// Timestamps below 1 become the default DateTime (year 1); other values are milliseconds
		// from 1970-01-01, so 86,400,000 gives 1970-01-02 00:00.
		_outputParam._data._findDungeonLimit = _outputParam._data._findDungeonLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = _outputParam._data._findMonsterLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = _outputParam._data._findEssenceUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

		Global.Instance.GetInventory().SetWorld(_outputParam._data);
		int exploreTurn = Global.Instance.GetInventory().GetExploreTurn(_outputParam._worldId, _outputParam._charIdx);
		// Remaining turns are the world's _totalTurn plus the explore turn count minus the turns
		// already shortened, minus the scheduler's _totalTurn: 100 + (30 − 10) − 115 = 5. A
		// negative result is clamped to 0 on the next line.
		int costTurn = (int)(_outputParam._data._totalTurn + (exploreTurn - _outputParam._data._shortenTurn) - Scheduler.Instance._data._totalTurn);
		costTurn = Math.Max(0,costTurn);
		PopupSearchSpeedUp popup = PopupManager.Instance.GetPopupScript<PopupSearchSpeedUp>(PopupManager.PopupType.SearchSpeedUp);
		if (null != popup)
		{
			// After clamping, costTurn below 1 means exactly 0, so the exploration is treated as
			// finished.
			if(costTurn < 1)
			{
				popup.OnResultExplore();
			}
			else
			{
				InstanceMsg.Instance.AddMsg(53584, InstanceMsg.Position.Top);
				popup.UpdateInformation(0);
				// The flag is cleared because the exploration still has turns left.
				popup._isResultExplore = false;

				PopupSearchInfo searchinfoPopup = PopupManager.Instance.GetPopupScript<PopupSearchInfo>(PopupManager.PopupType.SearchInfo);
				if (null != searchinfoPopup)
				{
					searchinfoPopup.UpdateUseCash();
				}

			}
		}

		return _outputParam;
	}
}
//===============================================================================
//탐색 단축.ShortenExploreWorld
public class ShortenExploreWorldParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public long _charIdx;
	public int _charId;
	public int _itemId;
	public long _itemCount;
}

public class ShortenExploreWorldParamOutput : WWWParamOutput
{
	public long _worldIdx;
	public int _worldId;
	public long _charIdx;
	public int _charId;
	public int _itemId;
	public long _itemCount;
	public List<Item> _itemList = new List<Item>();
	
	public GetWorldPramOutPutData	_data = new GetWorldPramOutPutData();

}

//탐색 단축.ShortenExploreWorld
///////////////////////////////////////////////////////////////////////////////////
