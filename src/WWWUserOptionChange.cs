/*
 * Saves the PvP auto-save option on the server, then mirrors it locally. Req sends the flag with
 * the current user id. On success Ack stores the requested flag in game data and updates the PvP
 * party change popup if it is open.
 */
using System.Web;
using UnityEngine;

public class UserOptionChangeParamInput : WWWParamInput
{
    public bool _isPvpAutoSave;
}

/// <summary>
/// Declares no fields of its own, so Ack relies on _inputParam for the saved value.
/// </summary>
public class UserOptionChangeParamOutput : WWWParamOutput
{
}

public class WWWUserOptionChange : WWWData
{
    string _baseURL = "content/account/userOptionChange/";
    public UserOptionChangeParamInput _inputParam = new UserOptionChangeParamInput();
    public UserOptionChangeParamOutput _outputParam = new UserOptionChangeParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<UserOptionChangeParamOutput>(response);

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The flag is copied from the request, and only after the server confirms success, so
        // local state never runs ahead of the saved option.
        Global.Instance._GameData._isPvpAutoSave = _inputParam._isPvpAutoSave;

        PopupPvpPartyChange changePopup = PopupManager.Instance.GetPopupScript<PopupPvpPartyChange>(PopupManager.PopupType.PvpPartyChange);
        if (null != changePopup)
        {
            changePopup.UpdatePvpAutoSave(_inputParam._isPvpAutoSave);
        }

        return _outputParam;
    }
}
