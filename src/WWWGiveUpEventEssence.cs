/*
 * Gives up an event essence and updates the client state afterwards. Req stamps the user id and
 * registers Ack. On success Ack shows a message and stores the first returned request only when
 * one came back. It then closes the three sanctum-related popups in every successful case; a
 * failed reply is logged and leaves the popups open.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiveUpEventEssenceParamInput : WWWParamInput
{
	public long _eventEssenceIdx;

	public GiveUpEventEssenceParamInput()
	{

	}
}

public class GiveUpEventEssenceParamOutput : WWWParamOutput
{
	public List<EventEssenceRequestData> _requestList = new List<EventEssenceRequestData>();

	public GiveUpEventEssenceParamOutput()
	{

	}
}

public class WWWGiveUpEventEssence : WWWData
{
    private string _baseURL = "content/eventEssence/giveUpEventEssence/";

	public GiveUpEventEssenceParamInput _inputParam		= new GiveUpEventEssenceParamInput();
	public GiveUpEventEssenceParamOutput _outputParam	= new GiveUpEventEssenceParamOutput();

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;

        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true);
        
        base.Req();
    }

    public WWWParamOutput Ack(string jsonData)
    {
        this._outputParam = JsonUtility.FromJson<GiveUpEventEssenceParamOutput>(jsonData);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }
		
		// An empty request list skips both the message and the store, but the popups below still
		// close.
		if(_outputParam._requestList.Count > 0)
		{
			InstanceMsg.Instance.AddMsg(53765, InstanceMsg.Position.Top);
			Global.Instance._GameData.SetEventEssenceInviteRequest (_outputParam._requestList[0]);
		}
		
		// The same three popups are closed by the close-invite reply, so either action leaves the
		// same screens shut.
		PopupManager.Instance.Close(PopupManager.PopupType.EventSanctum, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.InviteSanctum, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.InviteSanctumOccupy, Define.PopupAnimation.Close);

        return _outputParam;
    }
}
