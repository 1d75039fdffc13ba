/*
 * Sends a trade center purchase and applies the server's reply to local game state and open
 * screens. Req stamps the user id and builds the web request with Ack as its callback. Ack parses
 * the JSON reply and reports gold spent as union progress. It then overwrites inventory,
 * currencies and trade center counters, refreshes the trade center and town popups, shows the
 * bought item and updates the money display.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BuyTradeCenterParamOutput : WWWParamOutput
{
	public int _worldId = 0;
	public long _tradeCenterIdx = 0;
	public int _tradeCenterId = 0;
	public int _productionId = 0;
	public long _gold = 0;
	public int _cash = 0;
	public int _eventCash = 0;
	public Int16 _remainTradeCount = 0;
	public DateTime _remainTradeUpdateTime;
	public double _remainTradeUpdateTimeDouble = 0;

	public string _strItemTypeList = null;
	public string _strItemCountList = null;

	public List<Item> _itemList = new List<Item> ();
	public Item _tradeItem = new Item();
}

public class WWWBuyTradeCenter : WWWData
{
	string _baseURL = "content/otherworld/buyTradeCenter/";
	public BuyTradeCenterParamInput _inputParam = new BuyTradeCenterParamInput();
	public BuyTradeCenterParamOutput _outputParam = new BuyTradeCenterParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BuyTradeCenterParamOutput> (response);

		// On any non-success result the reply is returned before any local state is written, so
		// nothing changes on the client.
		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Gold spent is the local balance minus the server's new balance, so this must run before
		// the gold assignment below. For example, 5000 locally and 3800 returned reports 1200; a
		// zero or negative difference reports nothing.
		long tradeCost = Global.Instance._GameData._gold - _outputParam._gold;
		if( 0 < tradeCost )
			UnionManager.Instance.SendProgress (DesignUnion.Condition.Buy_TraceCenter, _outputParam._worldId, tradeCost);

		// Inventory, currencies and trade counters are replaced with server values, not adjusted.
		Global.Instance._GameData._inventory.changeItemListData (_outputParam._itemList);
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		TradeCenterData tradeCenterData = Global.Instance.GetInventory ().GetOtherTownParam ()._tradeCenterData;
		tradeCenterData._remainTradeCount = _outputParam._remainTradeCount;
		tradeCenterData._remainTradeUpdateTimeDouble = _outputParam._remainTradeUpdateTimeDouble;
		// The update time arrives as a double and is kept both raw and converted through
		// Util.gettimeof64bit.
		tradeCenterData._remainTradeUpdateTime = Util.gettimeof64bit (_outputParam._remainTradeUpdateTimeDouble);
		tradeCenterData._strItemTypeList = _outputParam._strItemTypeList;
		tradeCenterData._strItemCountList = _outputParam._strItemCountList;

		// The trade center popup refreshes only if it is open, after its backing data has been
		// written above.
		PopupOtherWorldTradeCenter tw = PopupManager.Instance.GetPopupScript<PopupOtherWorldTradeCenter>(PopupManager.PopupType.OtherWorldTradeCenter);
		if (null != tw) {
			tw.UpdateTradeHistoryList ();
			tw.UpdateInformation ();
		}

		// The town popup type is found by enum name from the current other-world city's table
		// entry. None means no matching popup, so no town refresh happens.
		DesignCity designCity = TableManager.Instance.getCity(Global.Instance._GameData._otherWorldCityID);
		PopupManager.PopupType towntype = Util.FindEnumValue<PopupManager.PopupType> (designCity._popupbackPrefab);
		if (towntype != PopupManager.PopupType.None) {
			PopupOtherWorldTown popup = PopupManager.Instance.GetPopupScript<PopupOtherWorldTown> (towntype);
			if (popup != null)
				popup.UpdateInfo ();
		}

		// The purchased item is shown in the mail receive popup, with the other four arguments
		// passed as zero.
		PopupMailGet popupMailGet = PopupManager.Instance.Show<PopupMailGet>(PopupManager.PopupType.MailGet, Define.PopupAnimation.Open, true);
		popupMailGet.InitPopup( _outputParam._tradeItem, 0, 0, 0, 0);

		SceneDirector.Instance.UpdateMoneyInfo ();
		return _outputParam;
	}
}
