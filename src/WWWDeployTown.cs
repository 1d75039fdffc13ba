/*
 * Sends a new set of characters for a town and applies the returned town state. Req stamps the
 * user id and sends. Ack compares the ten stored character slots with the reply to decide whether
 * to report mission progress. It then converts the report time, stores the town state, and
 * refreshes the world view and the character-info popup. The slot comparison depends on running
 * before SetTownState, while the stored state still holds the old assignment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//-------------------------------------------------------------
public class DeployTownParamInput : WWWParamInput
{
	public int			_townId;
	public List<long>	_charList = new List<long>();
}

//-------------------------------------------------------------
public class DeployTownParamOutput : WWWParamOutput
{
	public int			_townId;
	public List<long>	_charList = new List<long>();

	public TownStatePramOutPutData	_data = new TownStatePramOutPutData();
}

//-------------------------------------------------------------
public class WWWDeployTown : WWWData
{
    private string _baseURL = "content/world/deployTown/";
    
	public DeployTownParamInput		_inputParam = new DeployTownParamInput();  
	public DeployTownParamOutput	_outputParam = new DeployTownParamOutput();   

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

        base.Req();
    }

	public WWWParamOutput Ack(string response)
    {
		_outputParam = JsonUtility.FromJson<DeployTownParamOutput>(response);

		if ( _outputParam._result != STATE.STATE_SUCCESS ) {
			Log.Error("response content error");
			return _outputParam;
		}

		// If any one of the ten slots differs from the reply, Town_Change_Character progress is
		// sent once. If all ten match, nothing is sent, so an identical redeploy does not count.
		if ( Global.Instance._GameData._inventory._townState._charSlot1 != _outputParam._data._charSlot1 ||
			  Global.Instance._GameData._inventory._townState._charSlot2 != _outputParam._data._charSlot2 ||
			  Global.Instance._GameData._inventory._townState._charSlot3 != _outputParam._data._charSlot3 ||
			  Global.Instance._GameData._inventory._townState._charSlot4 != _outputParam._data._charSlot4 ||
			  Global.Instance._GameData._inventory._townState._charSlot5 != _outputParam._data._charSlot5 ||
			  Global.Instance._GameData._inventory._townState._charSlot6 != _outputParam._data._charSlot6 ||
			  Global.Instance._GameData._inventory._townState._charSlot7 != _outputParam._data._charSlot7 ||
			  Global.Instance._GameData._inventory._townState._charSlot8 != _outputParam._data._charSlot8 ||
			  Global.Instance._GameData._inventory._townState._charSlot9 != _outputParam._data._charSlot9 ||
			  Global.Instance._GameData._inventory._townState._charSlot10 != _outputParam._data._charSlot10 ) {
			WWWMissionProgress.SendProgress(DesignMission.Condition.Town_Change_Character);
		}

		// The reply gives report time as milliseconds since the Unix epoch. Any value under 1,
		// including 0, becomes a default DateTime. For example, 86400000 becomes one day after the
		// epoch.
		_outputParam._data._reportTime = _outputParam._data._reportTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._reportTimeDouble);
        // The town state is stored only after the time is converted, so SetTownState receives the
        // DateTime form.
        Global.Instance._GameData._inventory._townState.SetTownState(_outputParam._data);

		// 씬
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if ( worldScene != null ) {
			WorldManager worldManager = worldScene.GetWorldManager();
			// The world manager redraws town state from the inventory that was just updated.
			worldManager.UpdateTownState();
		}

		// 캐릭터 정보
        GameObject popupCharInfo = PopupManager.Instance.GetPopup(PopupManager.PopupType.CharacterInfo);
        if( popupCharInfo != null )
        {
            PopupCharacterInfo popupCharaterInfoScipt = popupCharInfo.GetComponent<PopupCharacterInfo>();

            // The character list is rebuilt before the info view is refreshed.
            popupCharaterInfoScipt.getCharacterList().initList();
            popupCharaterInfoScipt.UpdateCharacterInfo(0);
        }

        return _outputParam;
    }
}
