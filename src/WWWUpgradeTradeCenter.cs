/*
 * Sends a trade-center upgrade request for an other-world city and applies the server's answer to
 * local game state and open UI. Req stamps the current user id onto the input, builds the request
 * with Ack as its callback and then hands off to the base class to send it. Ack parses the JSON
 * reply and, when the result is not success, logs and returns before touching any state. On
 * success it merges the returned items, copies the new level and remaining trade count into the
 * inventory's trade-center data, refreshes whichever related popups are open, plays the upgrade
 * effect and refreshes the money display.
 */
using System;
using System.Collections.Generic;
using System.Web;
using UnityEngine;

/// <summary>
/// Request fields passed whole to WebConnector.getWebFormat; _userId comes from the base type and
/// is filled in by Req.
/// </summary>
public class UpgradeTradeCenterParamInput : WWWParamInput
{
    public int _worldId;
    public int _cityId;
    public Int16 _level;

    public Int64 _tradeCenterIdx;
    public int _tradeCenterId;
}

/// <summary>
/// Reply fields: _cityId selects the city whose background popup is refreshed, while _level and
/// _remainTradeCount overwrite the stored trade-center data.
/// </summary>
public class UpgradeTradeCenterParamOutput : WWWParamOutput
{
    public int _worldId;
    public int _cityId;
    public Int16 _level;

    public Int64 _tradeCenterIdx;
    public int _tradeCenterId;
    public Int16 _remainTradeCount;

    public List<Item> _itemList = new List<Item>();
}

public class WWWUpgradeTradeCenter : WWWData
{
    string _baseURL = "content/otherworld/upgradeTradeCenter/";
    public UpgradeTradeCenterParamInput _inputParam = new UpgradeTradeCenterParamInput();
    public UpgradeTradeCenterParamOutput _outputParam = new UpgradeTradeCenterParamOutput();

    public override void Req()
    {
        // The id is read at send time, so the request carries whichever user is logged in when Req
        // runs.
        _inputParam._userId = Global.Instance._GameData._userId;

        // The format must be built before base.Req, since it is what binds Ack as the response
        // handler.
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<UpgradeTradeCenterParamOutput>(response);

        // On failure the inventory and popups are left exactly as they were.
        if (STATE.STATE_SUCCESS != _outputParam._result)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Inventory and trade-center data are updated before any popup refresh, so the refreshed
        // popups read the new values.
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

        TradeCenterData tradeCenterData = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;
        tradeCenterData._level = _outputParam._level;
        tradeCenterData._remainTradeCount = _outputParam._remainTradeCount;

        DesignCity city = TableManager.Instance.getCity(_outputParam._cityId);
        // The city's _popupbackPrefab string is mapped to a popup type; None means the city has no
        // background popup, so the town refresh is skipped.
        PopupManager.PopupType bgPopupType = Util.FindEnumValue<PopupManager.PopupType>(city._popupbackPrefab);
        if (bgPopupType != PopupManager.PopupType.None)
        {
            PopupOtherWorldTown otherWorldTownPopup = PopupManager.Instance.GetPopupScript<PopupOtherWorldTown>(bgPopupType);
            if (otherWorldTownPopup != null)
                otherWorldTownPopup.UpdateInfo();
        }

        PopupOtherWorldTradeCenterUpgrade popupup = PopupManager.Instance.GetPopupScript<PopupOtherWorldTradeCenterUpgrade>(PopupManager.PopupType.OtherWorldTradeCenterUpgrade);
        if (null != popupup)
            popupup.UpdateInfo();

        PopupOtherWorldTradeCenter tradeCenterPopup = PopupManager.Instance.GetPopupScript<PopupOtherWorldTradeCenter>(PopupManager.PopupType.OtherWorldTradeCenter);
        if (null != tradeCenterPopup)
            tradeCenterPopup.UpdateInformation();

        // The effect popup is created here rather than looked up, so it is shown on every
        // successful upgrade and given the new level.
        PopupFXFacilityUpgrade upgradeAni = PopupManager.Instance.Show<PopupFXFacilityUpgrade>(PopupManager.PopupType.FX_FacilityUpgrade, Define.PopupAnimation.None, false);
        upgradeAni.InitPopupTradeCenter(_outputParam._level);

        SceneDirector.Instance.UpdateMoneyInfo();
        return _outputParam;
    }
}
