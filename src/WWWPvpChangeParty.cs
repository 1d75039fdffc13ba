/*
 * Saves the player's PVP defence party. Req sends the user id with the chosen character and
 * monster index lists. On success, Ack stores the server's resulting party as the global PVP
 * party, refreshes the party-change popup and the PVP popup's defence list when each is open, and
 * shows a confirmation message. On failure it logs and leaves the stored party unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

///////////////////////////////////////////////////////////////////////////////////////////
// 파라미터
public class PvpChangePartyInput : WWWParamInput
{
    public List<long> _charIdxList = new List<long>();
    public List<long> _monIdxList = new List<long>();
}

public class PvpChangePartyOutput : WWWParamOutput
{
    public PvpParty _pvpParty = new PvpParty();
}

/// <summary>
/// Serializable so that JsonUtility can fill it as a nested field of the output. It holds five
/// character slots and one monster slot as indices.
/// </summary>
[Serializable]
public class PvpParty
{
    public long _characterIdx1;
    public long _characterIdx2;
    public long _characterIdx3;
    public long _characterIdx4;
    public long _characterIdx5;
    public long _monsterIdx1;
}

///////////////////////////////////////////////////////////////////////////////////////////
public class WWWPvpChangeParty : WWWData
{
    //////////////////////////////////////////////////////////////////////////////
    // 통신
    //////////////////////////////////////////////////////////////////////////////
    private string _baseURL = "content/Pvp/pvpChangeParty/";
    public PvpChangePartyInput _inputParam = new PvpChangePartyInput();
    public PvpChangePartyOutput _outputParam = new PvpChangePartyOutput();

    //--------------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    // 리턴 -------------------------------------------------------------------
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<PvpChangePartyOutput>(response);
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The reply's party object is stored as received, so the popups refreshed below read the
        // lineup the server saved rather than the requested lists.
        Global.Instance._GameData._pvpParty = _outputParam._pvpParty;

        // 팝업/씬 내부 정보 갱신
        GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.PvpPartyChange);
        // Both the popup object and its component are null-checked, so a popup of that type
        // without the expected script is skipped.
        if (null != popup) {
            PopupPvpPartyChange pp = popup.gameObject.GetComponent<PopupPvpPartyChange>();
            if (null != pp)
            {
                pp.refreshPvpParty();
            }
        }

        // The same variable is reused for the PVP popup, whose defence list shows the stored
        // party.
        popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Pvp);
        if (null != popup)
        {
            PopupPvp pp = popup.gameObject.GetComponent<PopupPvp>();
            if (null != pp)
            {
                pp.updateDefenceList();
            }
        }

        // 설정 완료되었습니다.
        InstanceMsg.Instance.AddMsg((int)eText.PVP_ok_party, InstanceMsg.Position.Center);
        return _outputParam;
    }
}
