/*
 * Sends an auction listing request and applies the reply. Every failure first calls OnFailSell on
 * an open AuctionSell popup; maintenance and full-listing failures then show a message and rewrite
 * the result to success, while other failures are logged. A successful reply replaces items, gold,
 * cash, event cash and auction action points in the global data, refreshes the money display and
 * popups, and reports Auction_SELL progress.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SellAuctionParamInput : WWWParamInput
{
	/// <summary>
	/// Echoed in the reply; when false, Ack closes the item info popup after success.
	/// </summary>
	public bool _BUY                = false;
    public long _itemIdx            = 0;
    public int _itemId              = 0;
    public int _itemCount           = 0;            
    public byte _mainType           = 0;
    public int _type                = 0;
    public int _subType             = 0;
    public byte _enchantLevel       = 0;
    public int _magicId             = 0;
	public int _magicClientId       = 0;            
	public long _price	            = 0;
}

public class SellAuctionParamOutput : WWWParamOutput
{
	public bool _BUY                        = false;
	public long _itemIdx                    = 0;                  
	public int _itemId                      = 0;
	public int _itemCount                   = 0;
	public byte _mainType                   = 0;
	public int _type                        = 0;
	public int _subType                     = 0;
    public byte _enchantLevel               = 0;
	public int _magicId                     = 0;
	public int _magicClientId               = 0;
    public long _price                      = 0;
	public long _gold                       = 0;
	public int _cash                        = 0;
	public int _eventCash                   = 0;
	public short _auctionActionPoint        = 0;
	public DateTime _auctionActionPointUpdateTime   = DateTime.MinValue;
	/// <summary>
	/// Epoch milliseconds; Ack converts it into _auctionActionPointUpdateTime, with values below 1
	/// meaning no time.
	/// </summary>
	public double _auctionActionPointUpdateTimeDouble	= 0;

	public List<Item> _itemList		= new List<Item>();
}

///////////////////////////////////////////////////////////////////////////////////
//경매장 판매 요청
public class WWWSellAuction : WWWData
{
	string _baseURL = "content/auction/sellAuction/";

	public SellAuctionParamInput _inputParam = new SellAuctionParamInput();
	public SellAuctionParamOutput _outputParam = new SellAuctionParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<SellAuctionParamOutput>(response);

		// 실패처리
		GameObject _go = PopupManager.Instance.GetPopup(PopupManager.PopupType.AuctionSell);
		// The AuctionSell popup is fetched once and reused for both the fail and complete
		// callbacks; it is null when that popup is not open.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			if (null != _go)
			{
				PopupAuctionSell popup = _go.GetComponent<PopupAuctionSell>();
				popup.OnFailSell();
			}
			
			// 경매장 점검 중
			if (_outputParam._result == STATE.STATE_AUCTION_MAINTERNANCE)
			{
				string content = TableManager.String (53588);
				// 점검중
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, content);
				
				PopupManager.Instance.Close (PopupManager.PopupType.Auction, Define.PopupAnimation.Close);
				// Rewritten to success after the message, so the returned reply reports success
				// though inventory and currencies were not updated.
				_outputParam._result = STATE.STATE_SUCCESS;
				return _outputParam;
			}
			// 판매 아이템 최대 수량 초과
			else if (_outputParam._result == STATE.STATE_AUCTION_SELL_COUNT_FULL)
			{
				InstanceMsg.Instance.AddMsg (54508, InstanceMsg.Position.Top, 1f); //최대등록
				// Same rewrite to success; only a short message is shown and the auction popup
				// stays open.
				_outputParam._result = STATE.STATE_SUCCESS;
				return _outputParam;
			}

			Log.Error("response content error");
			return _outputParam;
		}


		// analytics
		var item = TableManager.Instance.GetDesignItem(_outputParam._itemId);
		if (_outputParam._BUY)
			AnalyticsIntegration.Instance.LogRetention("auction_sell", TableManager.String(item._name));
		else
			AnalyticsIntegration.Instance.LogRetention("auction_buy", TableManager.String(item._name));

		// The item's index is dropped from _enchantItemFailList before the inventory changes.
		Global.Instance._GameData._enchantItemFailList.Remove(_outputParam._itemIdx);
	
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;

		Global.Instance._GameData._auctionActionPoint = _outputParam._auctionActionPoint;
		// new DateTime() equals DateTime.MinValue, so a value below 1 clears the update time.
		_outputParam._auctionActionPointUpdateTime = _outputParam._auctionActionPointUpdateTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._auctionActionPointUpdateTimeDouble);
		Global.Instance._GameData._auctionActionPointUpdateTime = _outputParam._auctionActionPointUpdateTime;

		//UI 갱신 처리
		SceneDirector.Instance.UpdateMoneyInfo();

		// OnCompleteSell runs only after the global data and money display are updated.
		if (null != _go)
		{
			PopupAuctionSell popup = _go.GetComponent<PopupAuctionSell>();
			popup.OnCompleteSell();
		}

		if (_outputParam._BUY == false)
		{
			PopupManager.Instance.Close(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Close);

		}


		// update
		WWWMissionProgress.SendProgress(DesignMission.Condition.Auction_SELL, 1);
		UnionManager.Instance.SendProgress (DesignUnion.Condition.Auction_SELL, 0, 1);

		{
			// Open sanctum join and event sanctum join popups refresh their counts after the
			// inventory change.
			PopupSanctumJoin _popup = PopupManager.Instance.GetPopupScript<PopupSanctumJoin>(PopupManager.PopupType.SanctumJoin);
			if (null != _popup)
			{
				_popup.UpdateCount();
			}
		}
		{
			PopupEventSanctumJoin _popup = PopupManager.Instance.GetPopupScript<PopupEventSanctumJoin>(PopupManager.PopupType.EventSanctumJoin);
			if (null != _popup)
			{
				_popup.UpdateCount();
			}
		}


		return _outputParam;
	}
}

//===============================================================================
//경매장 판매.SellAuction
