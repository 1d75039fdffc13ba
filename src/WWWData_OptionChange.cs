/*
 * Sends the account option change, with the push settings and the device's push token, and on a
 * non-success reply it only logs an error. Req fills in the token type and token from the platform
 * before building the request. Ack parses the reply but changes no game state.
 */
using UnityEngine;
using System;


public class OptionChangeParamInput : WWWParamInput
{
    public int _pushTokenType;
    public string _pushToken;

    /// <summary>
    /// Req never sets these flags, so whoever builds the request must fill them in first.
    /// </summary>
    public byte _pushEnable;
    public byte _pushWorldBossEnable;
}

public class OptionChangeParamOutput : WWWParamOutput
{
}



public class WWWOptionChange : WWWData
{
    private string _baseURL = "content/account/optionChange/";

    public OptionChangeParamInput _inputParam = new OptionChangeParamInput();
    public OptionChangeParamOutput _outputParam = new OptionChangeParamOutput();

    public WWWOptionChange()
        : base()
    {

    }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        // Token type codes: an Android phone sends 1 and an Android tablet (per Util.IsTablet)
        // sends 2. Other mobile platforms send 3, or 4 when the device model contains "iPad".
        // Non-mobile runs send 0 with the fixed token "Editor".
        if (Application.isMobilePlatform)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Util.IsTablet())
                    _inputParam._pushTokenType = 2;
                else
                    _inputParam._pushTokenType = 1;
            }
            else
            {
                if (SystemInfo.deviceModel.IndexOf("iPad") != -1)
                    _inputParam._pushTokenType = 4;
                else
                    _inputParam._pushTokenType = 3;
            }
            _inputParam._pushToken = PushHandler.Instance.GetDeviceToken();
        }
        else
        {
            _inputParam._pushTokenType = 0;
            _inputParam._pushToken = "Editor";
        }

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<OptionChangeParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }
        return _outputParam;
    }
}
