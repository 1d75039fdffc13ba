/*
 * Sends the chosen list of quick-expedition dungeon ids to the server. On success it replaces the
 * local copy in Global's game data with the list the server echoes back, then closes the settings
 * popup. On any non-success result the popup stays open and the local list is unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ExpeditionQuickSettingChangeParamInput : WWWParamInput
{
    public List<int> _dungeonId = new List<int>();
}

[Serializable]
public class ExpeditionQuickSettingChangeParamOutput : WWWParamOutput
{
    public List<int> _dungeonId = new List<int>();
}

[Serializable]
public class WWWExpeditionQuickSettingChange : WWWData
{
    private string _baseURL = "content/Expedition/ExpeditionQuickSettingChange/";
    public ExpeditionQuickSettingChangeParamInput _inputParam = new ExpeditionQuickSettingChangeParamInput();
    public ExpeditionQuickSettingChangeParamOutput _outputParam = new ExpeditionQuickSettingChangeParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, true, string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string jsonData)
    {
        _outputParam = JsonUtility.FromJson<ExpeditionQuickSettingChangeParamOutput>(jsonData);

        var _nswParam = _outputParam;
        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Clear plus AddRange keeps the same list instance, so anything holding that reference
        // sees the new ids; an empty server list leaves it empty.
        Global.Instance._GameData._lstExpeditionQuickDungeonId.Clear();
        Global.Instance._GameData._lstExpeditionQuickDungeonId.AddRange(_nswParam._dungeonId);

        PopupManager.Instance.Close(PopupManager.PopupType.ExpeditionQuickSetting, Define.PopupAnimation.Close);

        return _outputParam;
    }
}
