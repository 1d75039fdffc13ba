/*
 * Sends a world-camp upgrade request and applies the reply. Req stamps the user id and binds Ack
 * as the callback before the base class sends it. Ack leaves state untouched on a non-success
 * result. Otherwise it converts the returned camp's date members, stores the camp and the changed
 * items, updates the camp upgrade and camp info popups if they are open, and plays the camp
 * upgrade effect.
 */
using System;
using System.Collections.Generic;
using System.Web;
using UnityEngine;

public class UpgradeWorldCampParamInput : WWWParamInput
{
    public Int64 _campIdx;
    public int _campId;
    public int _worldId;
}

public class UpgradeWorldCampParamOutput : WWWParamOutput
{
    /// <summary>
    /// The camp returned by the server replaces the locally stored camp in Ack.
    /// </summary>
    public WorldCamp _camp = new WorldCamp();
    public List<Item> _itemList = new List<Item>();
}

public class WWWUpgradeWorldCamp : WWWData
{
    string _baseURL = "content/camp/upgradeCamp/";
    public UpgradeWorldCampParamInput _inputParam = new UpgradeWorldCampParamInput();
    public UpgradeWorldCampParamOutput _outputParam = new UpgradeWorldCampParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<UpgradeWorldCampParamOutput>(response);

        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Runs before SetCampData, so the stored camp already carries its converted date values.
        _outputParam._camp.ToDateTimeMebers();

        Global.Instance.GetInventory().SetCampData(_outputParam._camp);

        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

        // popupL is reused for both lookups; each popup is updated only when it is currently open.
        GameObject popupL = PopupManager.Instance.GetPopup(PopupManager.PopupType.CampUpgrade);
        if (null != popupL)
        {
            PopupCampUpgrade campUpgrade = popupL.GetComponent<PopupCampUpgrade>();
            campUpgrade.UpdatePopup(_outputParam._camp);
        }

        popupL = PopupManager.Instance.GetPopup(PopupManager.PopupType.CampInfo);
        if (null != popupL)
        {
            PopupCampInfo campInfo = popupL.GetComponent<PopupCampInfo>();
            campInfo.UpdatePopup();
        }

        // The effect popup is always shown on success and initialised with the upgraded camp's id.
        PopupFXCampUpgrade campAni = PopupManager.Instance.Show<PopupFXCampUpgrade>(PopupManager.PopupType.FX_CampUpgrade);
        campAni.InitPopup(_outputParam._camp._campId);

        return _outputParam;
    }
}
