/*
 * Loads the login event state and passes the whole parsed response to the inventory. Req sends
 * only the user id. Ack stores nothing when the result is not a success.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class GetLoginEventParamInput : WWWParamInput
{
}

public class GetLoginEventParamOutput : WWWParamOutput
{
    public int _loginEventID;
    /// <summary>
    /// Kept as a raw double; no DateTime conversion happens in this file.
    /// </summary>
    public double _startTime;
    public bool _isSuccessReward;
    public List<GetLoginEventOutPutData> _listData = new List<GetLoginEventOutPutData>();
}

[Serializable]
public class GetLoginEventOutPutData
{
    /// <summary>
    /// One entry per event day, with flags for whether the day was checked and whether its reward
    /// was claimed.
    /// </summary>
    public byte _day;
    public bool _checkDay;
    public bool _checkDayReward;
}

public class WWWGetLoginEvent : WWWData
{
    private string _baseURL = "content/loginEvent/getLoginEvent/";
    public GetLoginEventParamInput _inputParam = new GetLoginEventParamInput();
    public GetLoginEventParamOutput _outputParam = new GetLoginEventParamOutput();

    public WWWGetLoginEvent() { }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = UnityEngine.JsonUtility.FromJson<GetLoginEventParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Hands over the whole output object rather than just the list, so the inventory gets the
        // event id, start time and reward flag too.
        Global.Instance.GetInventory().SetLoginEvent(_outputParam);
        return _outputParam;
    }
}
