/*
 * Sends the request to stop exploring a world. On success it turns the world data's millisecond
 * timestamps into DateTime values, stores the world in the inventory, and refreshes the report
 * popups and the world menu. It also shows a top-of-screen message. The conversion comes before
 * SetWorld because SetWorld receives this same data object.
 */
using System;
using UnityEngine;

public class FleeExploreWorldParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
}

public class FleeExploreWorldParamOutput : WWWParamOutput
{
	public long _worldIdx;
	public int _worldId;

	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
}

public class WWWFleeExploreWorld : WWWData
{
	string _baseURL = "content/world/fleeExploreWorld/";
	
	public FleeExploreWorldParamInput _inputParam = new FleeExploreWorldParamInput();
	public FleeExploreWorldParamOutput _outputParam = new FleeExploreWorldParamOutput();
	
	public WWWFleeExploreWorld() {}
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<FleeExploreWorldParamOutput>(response);
		
		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Values below 1 become the default DateTime; anything else counts milliseconds from
		// 1970-01-01, so 1500 becomes 1970-01-01 00:00:01.5. The conversion is done here because
		// JsonUtility does not fill DateTime fields.
		_outputParam._data._findDungeonLimit = (_outputParam._data._findDungeonLimitDouble < 1) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
        _outputParam._data._findMonsterLimit = (_outputParam._data._findMonsterLimitDouble < 1) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
        _outputParam._data._findEssenceUpdate = (_outputParam._data._findEssenceUpdateDouble < 1) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

		Global.Instance._GameData._inventory.SetWorld( _outputParam._data );

        PopupSearchReport _popupSearchReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
        if(null != _popupSearchReport)
        {
            _popupSearchReport.UpdateReportState();
        }

        PopupMonsterReport _popupMonsterReport = PopupManager.Instance.GetPopupScript<PopupMonsterReport>(PopupManager.PopupType.MonsterReport);
        if(null != _popupMonsterReport)
        {
            _popupMonsterReport.UpdateMonsterList();
        }

        PopupSearchReportGreeting _popupSearchReportGreeting = PopupManager.Instance.GetPopupScript<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting);
        if (null != _popupSearchReportGreeting)
        {
            // When the monster report popup is open too, the greeting popup refreshes its full
            // monster list; otherwise it refreshes only its own list.
            if(null != _popupMonsterReport)
            {
                _popupSearchReportGreeting.UpdateMonsterListAll();
            }
            else
            {
                _popupSearchReportGreeting.UpdateMonsterList();
            }
        }

        WorldScene _worldScene = (SceneDirector.GetCurScene() as WorldScene);
        if( null != _worldScene)
        {
            _worldScene._globalMenu.UpdateMonsterReport();
        }

        // This message is shown on every successful reply, whatever popups or scene are open.
        InstanceMsg.Instance.AddMsg(TableManager.String(52910), InstanceMsg.Position.Top);

        return _outputParam;
	}
}
