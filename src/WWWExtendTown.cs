/*
 * Sends the town-extend request and, on a successful reply, copies the server's item list, gold,
 * cash, event cash and town state into the global game data. It then refreshes whatever town views
 * are open and reports mission progress for the new town grade. Req stamps the user id and
 * registers Ack as the reply handler before base.Req sends the request, so Ack runs only when the
 * reply arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExtendTownParamInput : WWWParamInput
{
	public int _townId;
}

public class ExtendTownParamOutput : WWWParamOutput
{
	public int _townId;
	public long _gold;
	public int _cash;
    public int _eventCash;
	public List<Item> _itemList = new List<Item>();

	public TownStatePramOutPutData _data = new TownStatePramOutPutData();
}

public class WWWExtendTown : WWWData
{
	string _baseURL = "content/world/extendTown/";

	public ExtendTownParamInput _inputParam = new ExtendTownParamInput();
	public ExtendTownParamOutput _outputParam = new ExtendTownParamOutput();

	public WWWExtendTown() {}
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExtendTownParamOutput>(response);

		// On a non-success result no game data is touched, and the caller gets the parsed output
		// with its error state.
		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		// Currencies are overwritten with the server's totals rather than adjusted locally.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._inventory._townState.SetTownState(_outputParam._data);

		TownScene _townScene = SceneDirector.GetCurScene() as TownScene;
		if(_townScene != null)
		{
			_townScene.UpdateTownInfo();
			_townScene.UpdateFacilityList();
			_townScene.UpdateExtendAble();
		}

		PopupTownLevelUp _popupTownLevelUp = PopupManager.Instance.GetPopupScript<PopupTownLevelUp>(PopupManager.PopupType.TownLevelUp);
		if(null != _popupTownLevelUp)
		{
			_popupTownLevelUp.UpdateInformation();
		}

        // Unlike the town popup above, which is refreshed only when already open, the level-up
        // popup is shown on every successful reply.
        var popup = PopupManager.Instance.Show<PopupLevelUp>(PopupManager.PopupType.LevelUp, Define.PopupAnimation.None, false);
        popup.TownLevelUp();

		SceneDirector.Instance.UpdateMoneyInfo();

        // The town id is read back from the inventory after SetTownState, so the grade sent to
        // mission progress is the grade of the state just stored.
        DesignTown _desigtown = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId);

        WWWMissionProgress.SendProgress(DesignMission.Condition.Town_LevelUp, _desigtown._grade, true);
		
		return _outputParam;
	}
}
