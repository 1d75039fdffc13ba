/*
 * Fetches the active event buff groups and pushes them to every view that shows them. Req sends
 * only the user id, with Ack as the callback. On success Ack hands the list to the global event
 * buff manager first. It then refreshes the current world or other-world scene and the hot time
 * list, expedition and general store popups, each only if it is currently shown. A failed reply
 * changes nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetEventBuffParamInput : WWWParamInput
{
	public GetEventBuffParamInput()
	{

	}
}

public class GetEventBuffParamOutput : WWWParamOutput
{
	public List<EventBuffGroup> _buffGroupList = new List<EventBuffGroup>();

	public GetEventBuffParamOutput()
	{

	}
}

public class WWWGetEventBuff : WWWData
{
    private string _baseURL = "content/Event/GetEventBuff/";
	
	public GetEventBuffParamInput _inputParam	= new GetEventBuffParamInput();
	public GetEventBuffParamOutput _outputParam	= new GetEventBuffParamOutput();

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;

        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<GetEventBuffParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

		// The manager is updated before any refresh so each view below reads the new buff list.
		Global.Instance._eventBuffManager.SetBuffList (_outputParam._buffGroupList);
		
		// Each target is null-checked because the current scene may be of another type and popups
		// may be closed; missing ones are skipped.
		WorldScene script = SceneDirector.GetCurScene() as WorldScene;
		if(null != script)
		{
			script.UpdateTopInfo();
			script._globalTop.UpdateHotTime();
			script._globalMenu.UpdateExpeditionEvent();
		}
		
		OtherWorldScene script1 = SceneDirector.GetCurScene() as OtherWorldScene;
		if(null != script1)
		{
			script1.UpdateTopInfo();
		}
		
		PopupHotTimeList hotTimePopup = PopupManager.Instance.GetPopupScript<PopupHotTimeList>(PopupManager.PopupType.HotTimeList);
		if(null != hotTimePopup)
		{
			hotTimePopup.UpdateInfo();
		}
		
		PopupExpedition popupExpedition = PopupManager.Instance.GetPopupScript<PopupExpedition>(PopupManager.PopupType.Expedition);
		if(null != popupExpedition)
		{
			popupExpedition.UpdateCost();
		}
		
		PopupGeneralStore popupGeneralStore = PopupManager.Instance.GetPopupScript<PopupGeneralStore>(PopupManager.PopupType.GeneralStore);
		if(null != popupGeneralStore)
		{
			popupGeneralStore.initList(false);
		}
		
        return _outputParam;
    }
}
