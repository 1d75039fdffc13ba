/*
 * Loads the user's monthly purchase data and stores it in the inventory. It can then chain a
 * storage count request, and it refreshes any open shop popups. Req sends the user id. Ack returns
 * early on failure. On success it stores the data, sends WWWGetStorageCount when the input flag is
 * set, and updates each of four shop popups that is currently open.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class GetMonthlyParamInput : WWWParamInput
{
    /// <summary>
    /// When true, a successful response triggers a WWWGetStorageCount request; it defaults to
    /// false.
    /// </summary>
    public bool _isReqChangeScene = false;
}

public class GetMonthlyParamOutput : WWWParamOutput
{
    public List<GetMonthlyOutputData> _listData = new List<GetMonthlyOutputData>();
}

[Serializable]
public class GetMonthlyOutputData
{
    public int _shopID;
    /// <summary>
    /// Raw start time from the server; the DateTime field below is not filled by Ack.
    /// </summary>
    public double _startTimeDouble;
    public DateTime _startTime;
    /// <summary>
    /// Per-day reward flags for one monthly product.
    /// </summary>
    public List<GetMonthlyDayData> _checkReward = new List<GetMonthlyDayData>();
}

[Serializable]
public class GetMonthlyDayData
{
    public byte _day;
    public bool _isReward;
}

public class WWWGetMonthly : WWWData
{
    private string _baseURL = "content/Monthly/getMonthly/";
    public GetMonthlyParamInput _inputParam = new GetMonthlyParamInput();
    public GetMonthlyParamOutput _outputParam = new GetMonthlyParamOutput();

    public WWWGetMonthly() { }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        // Parsed with JsonUtility; a failed result stops before storing data or touching any
        // popup.
        _outputParam = UnityEngine.JsonUtility.FromJson<GetMonthlyParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Stored before the popups are refreshed, so their update calls see the new monthly data.
        Global.Instance.GetInventory().SetMonthly(_outputParam);

        if (_inputParam._isReqChangeScene)
        {
            // Created through WebConnector.Instance.Add and sent right away; this happens only
            // after a successful monthly response.
            WWWGetStorageCount wwwGetStorageCount = WebConnector.Instance.Add<WWWGetStorageCount>();
            wwwGetStorageCount.Req();
        }

        // Each popup below is updated only if it is open; closed ones return null and are skipped.
        PopupShopMonthlyConfirm popupShopMonthlyCon = PopupManager.Instance.GetPopupScript<PopupShopMonthlyConfirm>(PopupManager.PopupType.ShopMonthlyConfirm);
        if (null != popupShopMonthlyCon)
        {
            popupShopMonthlyCon.UpdateMonthlyInfo();
        }

        PopupShop popupShop = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
        if (null != popupShop)
        {
            // The shop and special shop lists are refreshed with the argument false; the quick
            // shop list takes no argument.
            popupShop.UpdateList(false);
        }

        PopupShopSpecial popupShopSpecial = PopupManager.Instance.GetPopupScript<PopupShopSpecial>(PopupManager.PopupType.ShopSpecial);
        if (null != popupShopSpecial)
        {
            popupShopSpecial.UpdateList(false);
        }

        PopupQuickShopList popupQuickShop = PopupManager.Instance.GetPopupScript<PopupQuickShopList>(PopupManager.PopupType.QuickShopList);
        if (null != popupQuickShop)
        {
            popupQuickShop.UpdateList();
        }

        return _outputParam;
    }
}
