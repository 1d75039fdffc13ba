/*
 * Fetches the saved quick-expedition dungeon id list for the current user and, on success,
 * replaces Global's local list with it; on failure the local list is left untouched. The
 * settings-change request writes the same list in the same way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ExpeditionQuickSettingGetParamInput : WWWParamInput
{

}

[Serializable]
public class ExpeditionQuickSettingGetParamOutput : WWWParamOutput
{
    public List<int> _dungeonId = new List<int>();
}

[Serializable]
public class WWWExpeditionQuickSettingGet : WWWData
{
    private string _baseURL = "content/Expedition/ExpeditionQuickSettingGet/";
    public ExpeditionQuickSettingGetParamInput _inputParam = new ExpeditionQuickSettingGetParamInput();
    public ExpeditionQuickSettingGetParamOutput _outputParam = new ExpeditionQuickSettingGetParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, true, string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string jsonData)
    {
        _outputParam = JsonUtility.FromJson<ExpeditionQuickSettingGetParamOutput>(jsonData);

        var _nswParam = _outputParam;

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Replacing the contents in place, rather than assigning a new list, keeps the existing
        // list reference valid for its other holders.
        Global.Instance._GameData._lstExpeditionQuickDungeonId.Clear();
        Global.Instance._GameData._lstExpeditionQuickDungeonId.AddRange(_nswParam._dungeonId);

        return _outputParam;
    }
}
