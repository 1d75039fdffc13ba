/*
 * Resets a trade center's trade state and refreshes the town views. On success Ack applies item
 * changes and copies the remaining trade count and its update time into the stored trade center
 * data. It also clears that data's item type and count strings. It then refreshes the trade center
 * popup, the town popup for the current city, and the money display.
 */
using System;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

public class InitTradeCenterParamInput : WWWParamInput
{
	public long							_tradeCenterIdx = 0;
}

public class InitTradeCenterParamOutput : WWWParamOutput
{
    public int							_worldId = 0;
    public int							_cityId = 0;
    public long							_cityIdx = 0;
    public long							_tradeCenterIdx = 0;
    public int							_tradeCenterId = 0;
    public short						_remainTradeCount = 0;
    /// <summary>
    /// Not filled from JSON; Ack derives it from _remainTradeUpdateTimeDouble.
    /// </summary>
    public DateTime						_remainTradeUpdateTime;
    /// <summary>
    /// The update time as sent by the server, as a number.
    /// </summary>
    public double						_remainTradeUpdateTimeDouble;
    public List<Item>					_itemList = new List<Item>();
}

public class WWWInitTradeCenter : WWWData
{
	private string						_baseURL = "content/otherworld/InitTradeCenter/";
	
	public InitTradeCenterParamInput 	_inputParam = new InitTradeCenterParamInput();
	public InitTradeCenterParamOutput 	_outputParam = new InitTradeCenterParamOutput();
	
	public WWWInitTradeCenter()
	{

	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat (_baseURL, _inputParam, Ack);

		base.Req ();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = UnityEngine.JsonUtility.FromJson<InitTradeCenterParamOutput>(response);
		
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

        TradeCenterData tradeCenterdata = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;
        tradeCenterdata._remainTradeCount = _outputParam._remainTradeCount;
        tradeCenterdata._remainTradeUpdateTimeDouble = _outputParam._remainTradeUpdateTimeDouble;
        // The DateTime is built from the numeric time, so the two fields stay consistent.
        tradeCenterdata._remainTradeUpdateTime = Util.gettimeof64bit(_outputParam._remainTradeUpdateTimeDouble);
		// Clears both item lists, so the reset trade center starts with no pending item
		// selections.
		tradeCenterdata._strItemTypeList = string.Empty;
		tradeCenterdata._strItemCountList = string.Empty;

        PopupOtherWorldTradeCenter popup_otherworld_tradecenter = PopupManager.Instance.GetPopupScript<PopupOtherWorldTradeCenter>(PopupManager.PopupType.OtherWorldTradeCenter);
        if (popup_otherworld_tradecenter != null)
        {
            popup_otherworld_tradecenter.UpdateTradeHistoryList();
            popup_otherworld_tradecenter.UpdateInformation();
            //다시 초기화 해준다.
            popup_otherworld_tradecenter.initProduction();
        }

        // The town popup is chosen from the city id in game data, not the _cityId in the reply.
        DesignCity design_city = TableManager.Instance.getCity(Global.Instance._GameData._otherWorldCityID);

        // The popup type is parsed from the city's back prefab name; a result of None means no
        // town popup is refreshed.
        PopupManager.PopupType popupType = Util.FindEnumValue<PopupManager.PopupType>(design_city._popupbackPrefab);
        if (popupType != PopupManager.PopupType.None)
        {
            PopupOtherWorldTown popupocal = PopupManager.Instance.GetPopupScript<PopupOtherWorldTown>(popupType);
            if (popupocal != null)
            {
                popupocal.UpdateInfo();
            }
        }

        // Refreshes the money display after the item and currency changes from the reply.
        SceneDirector.Instance.UpdateMoneyInfo();

        return _outputParam;
    }
}
