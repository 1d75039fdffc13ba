/*
 * Opens a server session and then continues the login flow. Req sends a request with no payload to
 * a fixed path, with Ack as the callback. On success Ack marks WebConnector as having a session.
 * It then runs a pending account move request, or starts the normal connect when none is pending.
 */
using UnityEngine;
using System;

public class GetSesionParamInput : WWWParamInput
{
    public String _input;

    public GetSesionParamInput()
    {

    }
}

public class GetSesionParamOutput : WWWParamOutput
{
    public String _ouput;

    public GetSesionParamOutput()
    {

    }
}

public class WWWGetSession : WWWData
{
    private String _baseURL = "getSession/";

    public GetSesionParamOutput _outputParam = new GetSesionParamOutput();

    public override void Req()
    {
        String url = "blah";
        this._webFormat = WebConnector.getWebFormat(_baseURL + url, null, new WebConnector.WebResult(this.Ack), false, 3, true);

        base.Req();
    }

    protected override bool isCheckCurrency()
    {
        return false;
    }

    public WWWParamOutput Ack(String response)
    {
        GetSesionParamOutput paramOutput = new GetSesionParamOutput();

        paramOutput = JsonUtility.FromJson<GetSesionParamOutput>(response);

        if (paramOutput._result != STATE.STATE_SUCCESS)
        {
            Log.Normal("response content error");
            return paramOutput;
        }

        // The session flag is set before either follow-up request is started.
        WebConnector.Instance._isSession = true;

        if (null != Global.Instance._AccountMove)
        {
            Global.Instance._AccountMove.Req();
            // The pending request is cleared right after it starts, so a later session reply goes
            // to Connect instead of repeating it.
            Global.Instance._AccountMove = null;
        }
        else
        {
            WebConnector.Instance.Connect();
        }

        return paramOutput;
    }
}
