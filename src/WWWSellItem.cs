/*
 * Sends an item sale request and, on success, applies the server's item list and currency totals
 * to the game data. It then refreshes the item sell and item info popups if they are open. Req
 * stamps the current user id onto _inputParam before building _webFormat with Ack as the callback,
 * and both return paths in Ack hand back _outputParam.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////
//아이템 판매 요청
public class WWWSellItem : WWWData
{
	string _baseURL = "content/item/sellItem/";

	public SellItemParamInput _inputParam = new SellItemParamInput();
	public SellItemParamOutput _outputParam = new SellItemParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{

		_outputParam = JsonUtility.FromJson<SellItemParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._listData);

		// Gold, cash and event cash are overwritten with the server's values, not added to.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;

		{
			GameObject _go = PopupManager.Instance.GetPopup(PopupManager.PopupType.ItemSell);
			if (null != _go)
			{
				// The popup is fetched as a GameObject, so the component is read from it and
				// checked for null before use.
				PopupItemSell popup = _go.gameObject.GetComponent<PopupItemSell>();
				if (null != popup)
				{
					popup.getItemList().initList();
					popup.endSell();
				}
			}
		}

		{
			GameObject _go = PopupManager.Instance.GetPopup(PopupManager.PopupType.ItemInfo);
			if (null != _go)
			{
				PopupItemInfo popup = _go.gameObject.GetComponent<PopupItemInfo>();
				if (popup != null)
				{
					popup.getItemList().onSortAndFilter(ItemListSort.listFilter.max, true);
				}
			}
		}

		return _outputParam;
	}
}

//===============================================================================
//아이템 판매.SellItem
public class SellItemParamInput : WWWParamInput
{
	public List<SellData> _SellDataList = new List<SellData>();

	/// <summary>
	/// Each SellData wraps its own item list, and the outer list lets one request carry several
	/// such groups.
	/// </summary>
	[Serializable]
	public class SellData
	{
		public List<Item> _listData = new List<Item>();
	}

}

public class SellItemParamOutput : WWWParamOutput
{
	public List<Item> _listData = new List<Item>();
	public long _gold = 0;
	public int _cash = 0;
	public int _eventCash = 0;
}
//아이템 판매.SellItem
///////////////////////////////////////////////////////////////////////////////////
