/*
 * Resets all industries. On success the currencies and industry points are replaced with the
 * server's values and the industry list is swapped. The open industry popup is reset and moved to
 * its research tab. The world is then rescanned and dungeons are fetched again.
 */
using System.Collections.Generic;
using UnityEngine;

public class IndustryResetParamInput : WWWParamInput
{
}

public class IndustryResetParamOutput : WWWParamOutput
{
    /// <summary>
    /// Balances after the reset, including any cost the reset charged.
    /// </summary>
    public long _gold = 0;
    public int _cash = 0;
    public int _eventCash = 0;
    public int _industryPoint = 0;
    public int _maxIndustryPoint = 0;
    public short _industryActionPoint = 0;
    public List<IndustryResetPramOutPutData> _listData = new List<IndustryResetPramOutPutData>();
}

[System.Serializable]
public class IndustryResetPramOutPutData
{
    public int _industryIdx = 0;
    public byte _level = 0;
}

public class WWWIndustryReset : WWWData
{
    private string _baseURL = "content/industry/industryReset/";

    public IndustryResetParamInput _inputParam = new IndustryResetParamInput();
    public IndustryResetParamOutput _outputParam = new IndustryResetParamOutput();

    public WWWIndustryReset()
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
        _outputParam = JsonUtility.FromJson<IndustryResetParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Each balance is overwritten with the server value rather than adjusted by a difference.
        Global.Instance._GameData._gold = _outputParam._gold;
        Global.Instance._GameData._cash = _outputParam._cash;
        Global.Instance._GameData._eventCash = _outputParam._eventCash;
        Global.Instance._GameData._industryPoint = _outputParam._industryPoint;
        Global.Instance._GameData._maxIndustryPoint = _outputParam._maxIndustryPoint;
        Global.Instance._GameData._industryActionPoint = _outputParam._industryActionPoint;
        
        // Replaces the whole local industry list with the reset list.
        Global.Instance.GetInventory().setIndustryListData(_outputParam._listData);

        PopupIndustry popupIndusty = PopupManager.Instance.GetPopupScript<PopupIndustry>(PopupManager.PopupType.Industry);
        if (popupIndusty != null)
        {
            // The popup is reset before the tab switch, so the research tab draws the cleared
            // data.
            popupIndusty.ResetIndustry();
            popupIndusty.ChangeTab(PopupIndustry.Tab.ReSearch);
        }

        WorldScene.SearchWorldChange();

        // Dungeons are fetched again, as after an industry change.
        WWWGetDungeon web = WebConnector.Instance.Add<WWWGetDungeon>();
        web.Req();

        return _outputParam;
    }
}
