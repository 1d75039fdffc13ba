/*
 * Buys more item storage. Req sends only the user id. Ack logs the player's honor title to
 * analytics and stores the returned storage cap plus the cash and event-cash balances. It then
 * refreshes the inventory counts in any open item info, equip or sell popups and reports mission
 * progress.
 */
using UnityEngine;
using System;

[Serializable]
public class ExtendItemStorageParamInput : WWWParamInput
{
    public ExtendItemStorageParamInput()
    {
    }
}

[Serializable]
public class ExtendItemStorageParamOutput : WWWParamOutput
{
    public short _extendStorageCount;
    public long _gold;
    public int _cash;
    public int _eventCash;
}

[Serializable]
public class WWWExtendItemStorage : WWWData
{
    private string _baseURL = "content/item/extendItemStorage/";
    public ExtendItemStorageParamInput _inputParam = new ExtendItemStorageParamInput();
    public ExtendItemStorageParamOutput _outputParam = new ExtendItemStorageParamOutput();

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, false, 3, true, string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<ExtendItemStorageParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The honor row is picked from the current honor points; its name and sub-name form the
        // analytics label.
        DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

        AnalyticsIntegration.Instance.LogRetention("item_inventory_extend", string.Format("{0} {1}",TableManager.String(honor._name),TableManager.String(honor._subName)));

        // The cap is assigned from the reply, so the client value follows the server's.
        Global.Instance._GameData._itemStorageMax = _outputParam._extendStorageCount;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;

        // Each popup is checked twice, once for being open and once for having the expected
        // component, so an open popup without that component is skipped.
        var popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.ItemInfo);
        if (null != popup)
        {
            PopupItemInfo _popup = popup.gameObject.GetComponent<PopupItemInfo>();
            if ( null != _popup)
            {
                _popup.getItemList().UpdateInventoryCount();
            }
        }

        popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.ItemEquip);
        if ( null != popup)
        {
            PopupItemEquip _popup = popup.gameObject.GetComponent<PopupItemEquip>();
            if ( null != _popup)
            {
                _popup.getItemList().UpdateInventoryCount();
            }
        }

        popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.ItemSell);
        if (null != popup)
        {
            PopupItemSell _popup = popup.gameObject.GetComponent<PopupItemSell>();
            if (null != _popup)
            {
                _popup.getItemList().UpdateInventoryCount();
            }
        }

        // 아이템 인벤토리 확장 미션
        WWWMissionProgress.SendProgress(DesignMission.Condition.Inventory_Item_Extend, 1);
        

        return _outputParam;
    }
}
