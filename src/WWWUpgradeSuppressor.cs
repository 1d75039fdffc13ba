/*
 * Sends a suppressor upgrade for the current user with the UpgradeSuppressorParamInput and
 * UpgradeSuppressorParamOutput types, then stores the returned world and suppressor data. Ack
 * converts three millisecond timestamps and saves world data before suppressor data. It makes sure
 * the suppressor popup is open and initialised before showing the upgrade popup with the world's
 * stability level and the boosted flag.
 */
using System;
using System.Web;
using UnityEngine;

public class WWWUpgradeSuppressor : WWWData
{
    string _baseURL = "content/suppressor/upgradeSuppressor/";
    public UpgradeSuppressorParamInput _inputParam = new UpgradeSuppressorParamInput();
    public UpgradeSuppressorParamOutput _outputParam = new UpgradeSuppressorParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<UpgradeSuppressorParamOutput>(response);

        // A failed result is logged and returned before world or suppressor data change.
        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Milliseconds since the Unix epoch become a DateTime, and values below 1 become new
        // DateTime(), which equals DateTime.MinValue. Example: 0.5 gives MinValue.
        _outputParam._worldData._findDungeonLimit = 1f > _outputParam._worldData._findDungeonLimitDouble ?
                new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._worldData._findDungeonLimitDouble);

        _outputParam._worldData._findMonsterLimit = 1f > _outputParam._worldData._findMonsterLimitDouble ?
                new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._worldData._findMonsterLimitDouble);

        _outputParam._worldData._findEssenceUpdate = 1f > _outputParam._worldData._findEssenceUpdateDouble ?
                new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._worldData._findEssenceUpdateDouble);

        Global.Instance.GetInventory().SetWorld(_outputParam._worldData);

        Global.Instance.GetInventory().SetSuppressorData(_outputParam._data);

        // An open suppressor popup is re-initialised without arguments. If none is open, one is
        // shown and initialised with the returned world id.
        PopupSuppressor suppressor = PopupManager.Instance.GetPopupScript<PopupSuppressor>(PopupManager.PopupType.Suppressor);
        if (suppressor != null)
            suppressor.InitPopup();
        else
        {
            suppressor = PopupManager.Instance.Show<PopupSuppressor>(PopupManager.PopupType.Suppressor);
            suppressor.InitPopup(_outputParam._worldData._worldId);
        }

        // The upgrade popup is shown on every success, after the suppressor popup has been set up.
        PopupSuppressorUpgrade stabilityPopup = PopupManager.Instance.Show<PopupSuppressorUpgrade>(PopupManager.PopupType.SuppressorUpgrade);
        stabilityPopup.InitPopup(_outputParam._worldData._worldId, _outputParam._worldData._stabilityLevel, _outputParam._isBoosted);

        return _outputParam;
    }
}
