/*
 * Asks the server to close an event essence invitation and updates local state from the reply. Req
 * fills in the user id and registers Ack as the callback before the base request runs. On success
 * Ack stores only the first returned request and closes the three sanctum-related popups whether
 * or not a request came back. It then queues a top message; on failure it logs and returns without
 * touching popups.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloseInviteEventEssenceParamInput : WWWParamInput
{
	public long _eventEssenceIdx;

	public CloseInviteEventEssenceParamInput()
	{

	}
}

public class CloseInviteEventEssenceParamOutput : WWWParamOutput
{
	public List<EventEssenceRequestData> _requestList = new List<EventEssenceRequestData>();

	public CloseInviteEventEssenceParamOutput()
	{

	}
}

public class WWWCloseInviteEventEssence : WWWData
{
    private string _baseURL = "content/eventEssence/closeInviteEventEssence/";

	public CloseInviteEventEssenceParamInput _inputParam 	= new CloseInviteEventEssenceParamInput();
	public CloseInviteEventEssenceParamOutput _outputParam	= new CloseInviteEventEssenceParamOutput();

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;

        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<CloseInviteEventEssenceParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }
		
		// Only element 0 is used: extra entries are ignored, and an empty list leaves the stored
		// requests unchanged.
		if(_outputParam._requestList.Count > 0)
		{
			Global.Instance._GameData.SetEventEssenceInviteRequest (_outputParam._requestList[0]);
		}
		
		// All three closes run on every successful reply, so whichever of these popups is open
		// gets dismissed.
		PopupManager.Instance.Close(PopupManager.PopupType.EventSanctum, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.InviteSanctum, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.InviteSanctumOccupy, Define.PopupAnimation.Close);
		
		InstanceMsg.Instance.AddMsg(53774, InstanceMsg.Position.Top);

        return _outputParam;
    }
}
