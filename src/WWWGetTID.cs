/*
 * Requests the user's TID list and keeps the parsed result in _outputParam for the caller; nothing
 * is written to global state. Req stamps the user ID and registers Ack.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class GetTIDParamInput : WWWParamInput
{
}

public class GetTIDParamOutput : WWWParamOutput
{
    public List<CTID> _list = new List<CTID>();
}

[Serializable]
public class CTID
{
    public string _TID;
    public long _TIDidx;
}

public class WWWGetTID : WWWData
{
    private string _baseURL = "content/item/GetTID/";

    public GetTIDParamInput _inputParam = new GetTIDParamInput();
    public GetTIDParamOutput _outputParam = new GetTIDParamOutput();
    
    public override void Req()
	{
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetTIDParamOutput>(response);

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Success and failure return the same object; only the error log differs, so callers must
        // check _result themselves.
        return _outputParam;
    }
}
