/*
 * Fetches the current rumor schedule and its open date into the global rumor state. The
 * parameterless Req uses eInit, and the overload allows eOpen. Only with eOpen, and only when the
 * schedule id resolves to a table entry, is the rumor popup shown with that state.
 */
using UnityEngine;

using System;

public class WWWGetRumor : WWWData
{
	private string _baseURL = "content/World/getRumor/";

    public GetRumorParamInput _inputParam = new GetRumorParamInput();
    public GetRumorParamOutput _outputParam = new GetRumorParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._type = GetRumorParamInput.eType.eInit;

        // Only three arguments are passed to getWebFormat, so its remaining parameters take their
        // defaults.
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public void Req(GetRumorParamInput.eType type)
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._type = type;


        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetRumorParamOutput>(response);

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        DesignRumorSchedule rumor = TableManager.Instance.getRumorSchedule(_outputParam._rumorScheduleId);

        // The open date is parsed with Convert.ToDateTime, which gives DateTime.MinValue for a
        // null string and throws on unparseable text.
        Global.Instance._GameData._curRumor._RecvDate = Convert.ToDateTime(_outputParam._strRumorOpenDate);
        Global.Instance._GameData._curRumor._rumorSchedule = rumor;

        // The schedule is stored even when the lookup returns null, but the popup then stays
        // closed.
        if (_inputParam._type == GetRumorParamInput.eType.eOpen && null != Global.Instance._GameData._curRumor._rumorSchedule)
        {
            PopupRumor popup = PopupManager.Instance.Show<PopupRumor>(PopupManager.PopupType.Rumor, Define.PopupAnimation.Open, true);
            popup.InitPopup(Global.Instance._GameData._curRumor);
        }

        return _outputParam;
    }
}
