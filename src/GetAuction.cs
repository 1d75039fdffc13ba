/*
 * Fetches an auction listing page and the per-item auction price from the server. Each is a
 * WWWData request whose Req fills in the user id, builds the web format with Ack as the result
 * callback and then calls base.Req. WWWGetAuction's Ack converts the list's timestamps and pushes
 * the result into an open auction popup; on abnormal-page replies it asks that popup to load the
 * previous page instead. WWWGetAuctionPrice's Ack opens the sell popup with the returned price.
 * Both turn a maintenance reply into a message box, close the auction popup and report success.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LitJson;
public class WWWGetAuction : WWWData 
{
	string _baseURL = "content/auction/getAuction/";
	public GetAuctionParamInput _inputParam = new GetAuctionParamInput();
	public GetAuctionParamOutput _outputParam = new GetAuctionParamOutput();

	/// <summary>
	/// Counts consecutive abnormal-page replies. Because it is static, the count is shared by every
	/// instance, and only a successful reply resets it to zero.
	/// </summary>
	static int abnormalPageCount = 0;
	
	public WWWGetAuction()
	{
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam,new WebConnector.WebResult( Ack));
		base.Req ();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetAuctionParamOutput>(response);

		// 처리 여부를 결정하는 팝업이 있는지 확인
		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);
		PopupAuction popupAuction = null;

		if( null != popup)
		{
			popupAuction = popup.GetComponent<PopupAuction>();
		}

		// An abnormal page makes the popup step back one page, for example from page 3 to page 2,
		// and reports success so the caller does not treat it as an error. On the 11th consecutive
		// reply the count exceeds 10, so the error is logged and the abnormal result is returned
		// unchanged. The count is not reset there, so further abnormal replies keep failing until
		// a success arrives.
		if( _outputParam._result == WWWData.STATE.STATE_AUCTION_ABNORMAL_PAGE)
		{
			abnormalPageCount++;
			if( 10 < abnormalPageCount)
			{
				Log.Error("response content error");
				return _outputParam;
			}

			if( null != popupAuction)
				popupAuction.PrevPageRequestUpdateList(_inputParam._page-1);
			_outputParam._result = WWWData.STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if( _outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			// Maintenance shows a string-table message, closes the auction popup and rewrites the
			// result to success so no error path runs.
			if(_outputParam._result ==  WWWData.STATE.STATE_AUCTION_MAINTERNANCE)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53588) );
				PopupManager.Instance.Close(PopupManager.PopupType.Auction, Define.PopupAnimation.Close);
				_outputParam._result = WWWData.STATE.STATE_SUCCESS;
				return _outputParam;
			}
			else
			{
				Log.Error("response content error");
				return _outputParam;
			}
		}
		abnormalPageCount = 0;

		for( int i = 0; i < _outputParam._listData.Count; i++)
		{
			GetAuctionPramOutPutData data = _outputParam._listData[i];
			// Times below 1 become default(DateTime). Otherwise the value is milliseconds since
			// 1970-01-01, so 86400000 gives 1970-01-02 00:00.
			data._registerTime = ( 1 > data._registerTimeDouble ) ? new DateTime() : new DateTime(1970,1,1).AddMilliseconds( data._registerTimeDouble);
		}

		// This only runs for a success. The popup, looked up before the branches, receives the
		// converted list.
		if( null != popupAuction)
			popupAuction.UpdateList(_outputParam);
		

		return _outputParam;
	}
}

public class GetAuctionPriceParamInput : WWWParamInput
{
	public bool			_BUY;
	public long			_itemIdx;				// 아이템 개체넘버
	public int			_itemId;
	public byte			_mainType;
	public int			_type;
	public int			_subType;
	public byte			_enchantLevel;
	public int			_magicId;				
	public int			_magicClientId;
}

public class GetAuctionPriceParamOutput : WWWParamOutput
{
	public bool			_BUY;
	public long			_itemIdx;				// 아이템 개체넘버
	public int			_itemId;
	public byte			_mainType;
	public int			_type;
	public int			_subType;
	public byte			_enchantLevel;
	public int			_magicId;				
	public int			_magicClientId;
	/// <summary>
	/// Price per unit returned by the server; the input carries no price.
	/// </summary>
	public long			_priceEachCount;
}

public class WWWGetAuctionPrice :WWWData
{
	string _baseURL = "content/auction/getAuctionPrice/";
	public GetAuctionPriceParamInput _inputParam = new GetAuctionPriceParamInput();
	public GetAuctionPriceParamOutput _outputParam = new GetAuctionPriceParamOutput();

	
	public WWWGetAuctionPrice()
	{
	}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam,new WebConnector.WebResult( Ack));
		base.Req ();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetAuctionPriceParamOutput>(response);
		if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			if(_outputParam._result ==  WWWData.STATE.STATE_AUCTION_MAINTERNANCE)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53588) );
				PopupManager.Instance.Close(PopupManager.PopupType.Auction, Define.PopupAnimation.Close);
				_outputParam._result = WWWData.STATE.STATE_SUCCESS;
				return _outputParam;
			}
			else
			{
				Log.Error("response content error");
				return _outputParam;
			}
		}
		
		// On success the sell popup is opened and filled from the reply's item index, price per
		// unit, buy flag and item id.
		PopupAuctionSell popup = PopupManager.Instance.Show<PopupAuctionSell>(PopupManager.PopupType.AuctionSell, Define.PopupAnimation.Open);
		popup.InitPopup(_outputParam._itemIdx, _outputParam._priceEachCount, _outputParam._BUY, _outputParam._itemId);
		
		return _outputParam;
	}
}
