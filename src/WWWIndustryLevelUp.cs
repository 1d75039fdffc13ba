/*
 * Levels up one industry and updates the local state and the industry popups. On success Ack
 * applies item changes, then sets the industry's new level. It creates the industry if the
 * inventory lacks it. It then refreshes the industry and detail popups, plays a completion effect
 * and rescans the world.
 */
using System.Collections.Generic;
using UnityEngine;

public class IndustryLevelUpParamInput : WWWParamInput
{
    public int _industryIdx = 0;
}

public class IndustryLevelUpParamOutput : WWWParamOutput
{
    public int _industryIdx = 0;
    public byte _level = 0;
    public List<Item> _itemList = new List<Item>();
}

public class WWWIndustryLevelUp : WWWData
{
    private string _baseURL = "content/industry/industryLevelUp/";
    public IndustryLevelUpParamInput _inputParam = new IndustryLevelUpParamInput();
    public IndustryLevelUpParamOutput _outputParam = new IndustryLevelUpParamOutput();

    public WWWIndustryLevelUp()
    {
    }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<IndustryLevelUpParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Item changes, such as the level-up cost, are applied before the industry itself.
        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
        Industry industry = Global.Instance.GetInventory().GetIndustry(_outputParam._industryIdx);
        // An industry missing from the inventory is created at the returned level, starting
        // disabled.
        if (industry == null)
        {
            industry = new Industry();
            industry._industryIdx = _outputParam._industryIdx;
            industry._isEnable = false;
            industry._level = _outputParam._level;

            Global.Instance.GetInventory().AddIndustry(industry);
        }
        else
        {
            // For an existing industry only the level changes; its enable flag stays as it was.
            industry._level = _outputParam._level;
        }

        PopupIndustry popupIndustry = PopupManager.Instance.GetPopupScript<PopupIndustry>(PopupManager.PopupType.Industry);
        if (popupIndustry != null)
        {
            popupIndustry.SuccessIndustryLevelUp(_outputParam._industryIdx);
        }

        PopupIndustryDetail popupIndustryDetail = PopupManager.Instance.GetPopupScript<PopupIndustryDetail>(PopupManager.PopupType.IndustryDetail);
        if (popupIndustryDetail != null)
        {
            // The detail popup is re-initialised with the new level rather than patched.
            popupIndustryDetail.InitPopup(_outputParam._industryIdx, _outputParam._level);
        }

        // The effect plays on every successful level-up, whether or not any industry popup is
        // open.
        PopupFXIndustryComplete fxPopup = PopupManager.Instance.Show<PopupFXIndustryComplete>(PopupManager.PopupType.FX_Industry_Complete);
        fxPopup.InitPopup();

        WorldScene.SearchWorldChange();

        return _outputParam;
    }
}
