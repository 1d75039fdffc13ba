/*
 * Loads the player's event essence requests with their essences, stores them, and asks the server
 * to recalculate any essence whose production time has passed. Req sends only the user id. Ack
 * stores both lists together, then for each essence reads its timing from the production or invite
 * design table, depending on its state. When the next tick is due it queues a WWWCalcEventEssence
 * request with detail data. The interaction wait popup closes only on success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetEventEssenceRequestParamInput : WWWParamInput
{
	public GetEventEssenceRequestParamInput()
	{

	}
}

public class GetEventEssenceRequestParamOutput : WWWParamOutput
{
	public List<EventEssenceRequestData> _requestList = new List<EventEssenceRequestData>();
	public List<NewEssenceData> _essenceList = new List<NewEssenceData>();

	public GetEventEssenceRequestParamOutput()
	{

	}
}

[Serializable]
public class EventEssenceRequestData
{
	/// <summary>
	/// Both times are parsed from the string fields on each access, because JsonUtility fills only
	/// the fields; a null string gives DateTime.MinValue.
	/// </summary>
	public DateTime	_createTime		{ get{ return Convert.ToDateTime(_strCreateTime); } }
	public DateTime _blockTime		{ get{ return Convert.ToDateTime(_strBlockTime); } }
	
    public long _idx;
    public long _eseenceIdx;
    public int _otherUserId;
    public string _otherUserName;
	public bool _isAccept;
    public string _strCreateTime;
	public string _strBlockTime;
}

public class WWWGetEventEssenceRequest : WWWData
{
    private string _baseURL = "content/eventEssence/GetEventEssenceRequest/";

	public GetEventEssenceRequestParamInput _inputParam = new GetEventEssenceRequestParamInput();
	public GetEventEssenceRequestParamOutput _outputParam = new GetEventEssenceRequestParamOutput();

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;

        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true);
        
        base.Req();
    }

    public WWWParamOutput Ack(string jsonData)
    {
        this._outputParam = JsonUtility.FromJson<GetEventEssenceRequestParamOutput>(jsonData);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }
		
		Global.Instance._GameData.SetEventEssenceInviteRequest (_outputParam._requestList, _outputParam._essenceList);
		
		for(int i = 0; i < _outputParam._essenceList.Count; i++)
		{
			NewEssenceData essenceData = _outputParam._essenceList[i];
			// Entries with an index below 1 are skipped and never recalculated.
			if (essenceData._idx < 1) continue;
			
			// States other than Making, Completed or Occupied keep both times at zero, so any
			// production time not in the future counts as due.
			int firstTime = 0;
			int makeTime = 0;
			if (essenceData._essenceState == (short)ProtocolUtil.InviteEventEssenceState.Making)
			{
				DesignEventEssenceProduction design = TableManager.Instance.getEventEssenceProduction(essenceData._essenceId);
				firstTime = design._makeFirstTime;
				makeTime = design._makeTime;
			}
			else if (essenceData._essenceState == (short)ProtocolUtil.InviteEventEssenceState.Completed || essenceData._essenceState == (short)ProtocolUtil.InviteEventEssenceState.Occupied)
			{
				DesignEventEssenceInvite design = TableManager.Instance.getEventEssenceInvite(essenceData._essenceId);
				firstTime = design._makeFirstTime;
				makeTime = design._makeTime;
			}
			
			TimeSpan diffTime;
			// The first production uses _makeFirstTime and every later one uses _makeTime.
			if (essenceData._makeCount == 0)
			{
				// Now is taken as UTC plus nine hours, so _lastProduceTime has to be on the same
				// shifted clock for the comparison to hold. Example: last 12:00, firstTime 30 and
				// shifted now 12:45 give −15 minutes, so a recalculation is sent.
				diffTime =  essenceData._lastProduceTime.AddMinutes(firstTime) - DateTime.UtcNow.AddHours(9);
			}
			else
			{
				diffTime =  essenceData._lastProduceTime.AddMinutes(makeTime) - DateTime.UtcNow.AddHours(9);
			}
			
			// Zero or negative means due; each due essence gets its own request, so several due
			// entries send several requests.
			if( diffTime.TotalSeconds <= 0.0d)
			{
				WWWCalcEventEssence req = WebConnector.Instance.Add<WWWCalcEventEssence>();
				req._inputParam._eventEssenceIdx = essenceData._idx;
				req._inputParam._isDetailData = true;
				req.Req();
			}
		}

		PopupManager.Instance.Close(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.Close);

		return _outputParam;
    }
}
