/*
 * Sends an accept call for an event essence request and merges the reply into the shared game
 * data. Req stamps the current user id onto the input, builds the web format with Ack as the
 * response callback, then hands off to the base request. Ack parses the JSON and treats two
 * special server states as handled outcomes. Otherwise it stores each returned request paired with
 * its essence and then closes the interaction wait popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AcceptEventEssenceParamInput : WWWParamInput
{
	public long _requestIdx;
	public long _eventEssenceIdx;

	public AcceptEventEssenceParamInput()
	{

	}
}

public class AcceptEventEssenceParamOutput : WWWParamOutput
{
	/// <summary>
	/// Parallel to _essenceList: Ack pairs entries by index, so element i here belongs with element
	/// i there.
	/// </summary>
	public List<EventEssenceRequestData> _requestList = new List<EventEssenceRequestData>();
	public List<NewEssenceData> _essenceList = new List<NewEssenceData>();

	public AcceptEventEssenceParamOutput()
	{

	}
}

public class WWWAcceptEventEssence : WWWData
{
    private string _baseURL = "content/eventEssence/acceptEventEssence/";

	public AcceptEventEssenceParamInput _inputParam		 = new AcceptEventEssenceParamInput();
	public AcceptEventEssenceParamOutput _outputParam	 = new AcceptEventEssenceParamOutput();

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;

        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true);
        
        base.Req();
    }

    public WWWParamOutput Ack(string jsonData)
    {
        this._outputParam = JsonUtility.FromJson<AcceptEventEssenceParamOutput>(jsonData);

        // The two special states are tested before the generic failure check, so they are handled
        // locally and reported as success instead of being logged as errors.
        if (_outputParam._result == STATE.STATE_EVENT_ESSENCE_FULL)
		{
			// Only the first returned request is stored in the full case; an empty list stores
			// nothing but still shows the message and closes the wait popup.
			if(_outputParam._requestList.Count > 0)
			{
				Global.Instance._GameData.SetEventEssenceInviteRequest (_outputParam._requestList[0]);
			}
			
			InstanceMsg.Instance.AddMsg(53769, InstanceMsg.Position.Top);
			PopupManager.Instance.Close(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.Close);
			
			_outputParam._result = STATE.STATE_SUCCESS;
			return(_outputParam);
		}
		else if (_outputParam._result == STATE.STATE_EVENT_ESSENCE_DELETED)
		{
			// Uses the essence index from the input, because the reply carries no essence to
			// identify the entry.
			Global.Instance._GameData.RemoveEventEssenceInviteRequestByEssenceIdx(_inputParam._eventEssenceIdx);
			
			InstanceMsg.Instance.AddMsg(53779, InstanceMsg.Position.Top);
			PopupManager.Instance.Close(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.Close);
			
			_outputParam._result = STATE.STATE_SUCCESS;
			return(_outputParam);
		}
		
		// This failure path returns before the wait popup is closed.
		if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }
		
		// Pairing only runs when both lists are non-empty and of equal length; with counts 2 and 1
		// nothing is stored, yet the wait popup below still closes.
		if(_outputParam._requestList.Count > 0 && 
			_outputParam._essenceList.Count > 0 && 
			_outputParam._requestList.Count == _outputParam._essenceList.Count)
		{
			for(int i = 0; i < _outputParam._requestList.Count; i++)
			{
				EventEssenceRequestData requestData = _outputParam._requestList[i];
				NewEssenceData essenceData = _outputParam._essenceList[i];
				Global.Instance._GameData.SetEventEssenceInviteRequest (requestData, essenceData);
			}
		}

		PopupManager.Instance.Close(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.Close);

		return _outputParam;
    }
}
