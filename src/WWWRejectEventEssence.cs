/*
 * Rejects an event essence invite request and updates local views. Req stamps the user id and
 * registers Ack. On success Ack shows a notice and removes the request from game data by the index
 * that was sent. It then refreshes the world scene menu, if that scene is active, and an open
 * invite list popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
//---------------------
// WWWRejectEventEssence.cs
// 2021-07-29
//---------------------

public class RejectEventEssenceParamOutput : WWWParamOutput
{
	public List<EventEssenceRequestData> _requestList = new List<EventEssenceRequestData>();
}

public class WWWRejectEventEssence : WWWData
{
	string _baseURL = "content/eventEssence/rejectEventEssence/";
    public RejectEventEssenceParamInput _inputParam = new RejectEventEssenceParamInput();
	public RejectEventEssenceParamOutput _outputParam = new RejectEventEssenceParamOutput();

	// Request
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	// Ack
	public WWWParamOutput Ack(string jsonData)
	{
		_outputParam = JsonUtility.FromJson<RejectEventEssenceParamOutput>(jsonData);

		// check
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		InstanceMsg.Instance.AddMsg(53764, InstanceMsg.Position.Top, 1.0f);

		// Removal uses the request's index, so the local list changes even though the reply's
		// request list is not read.
		Global.Instance._GameData.RemoveEventEssenceInviteRequest(_inputParam._requestIdx);
		
		// 월드씬이라면
		WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
		if (scene != null)
		{
			scene._globalMenu.UpdateEventEssenceRequest();
		}

		// Null when the popup is not open, and then the refresh is skipped.
		PopupInviteSanctumList popupInviteSanctumList = PopupManager.Instance.GetPopupScript<PopupInviteSanctumList>(PopupManager.PopupType.InviteSanctumList);
		if (popupInviteSanctumList != null)
		{
			popupInviteSanctumList.UpdateList();
		}

		return _outputParam;
	}
}
