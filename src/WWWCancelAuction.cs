/*
 * Cancels an auction entry and reports the outcome to the auction popup. Ack looks up the popup
 * before checking the result, so both the failure and success paths can notify it. Three known
 * failure states show a message and are rewritten to success before returning. Any other failure
 * is only logged.
 */
using UnityEngine;
using System;

public class CancelAuctionParamInput : WWWParamInput
{
	public bool _BUY = false;
	public long _auctionIdx = 0;
	public int _itemId = 0;
	public byte _mainType = 0;
	public int _type = 0;
	public int _subType = 0;
}

public class CancelAuctionParamOutput : WWWParamOutput
{
	public bool _BUY = false;
	public long _auctionIdx = 0;
	public int _itemId = 0;
	public byte _mainType = 0;
	public int _type = 0;
	public int _subType = 0;
}

public class WWWCancelAuction : WWWData
{
	string _baseURL = "content/auction/cancelAuction/";
	public CancelAuctionParamInput _inputParam = new CancelAuctionParamInput();
	public CancelAuctionParamOutput _outputParam = new CancelAuctionParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CancelAuctionParamOutput> (response);

		// The popup may be closed, so both uses below check it for null.
		GameObject go = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);

		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
			// Every failure notifies the open popup first, including the three states that are
			// later turned into success.
			if (null != go) 
			{
				PopupAuction popupAuction = go.GetComponent<PopupAuction> ();
				popupAuction.OnFailCancel ();
			}

			// Maintenance also closes the auction popup after showing the message.
			if (_outputParam._result == STATE.STATE_AUCTION_MAINTERNANCE) 
			{
				MsgBox.Instance.Show (MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String (53588));
				PopupManager.Instance.Close (PopupManager.PopupType.Auction , Define.PopupAnimation.Close);
				// Rewriting the result to success makes the returned reply read as handled, since
				// the user has already been told.
				_outputParam._result = STATE.STATE_SUCCESS;
				return _outputParam;
			}
			else if (_outputParam._result == STATE.STATE_AUCTION_ALREADY_SELL) 
			{
				// 다른 사람이 구입한 경우
				InstanceMsg.Instance.AddMsg (54504, InstanceMsg.Position.Center);
				_outputParam._result = STATE.STATE_SUCCESS;
				return _outputParam;
			}
			else if (_outputParam._result == STATE.STATE_AUCTION_TIME_LIMIT) 
			{
				// 등록 취소 시간이 지난경우
				InstanceMsg.Instance.AddMsg (54505, InstanceMsg.Position.Center);
				_outputParam._result = STATE.STATE_SUCCESS;
				return _outputParam;
			}

			// Any other failure state reaches here with its original result kept.
			Log.Error("response content error");
			return _outputParam;
		}

		// Only a successful cancel reaches the completion callback.
		if (null != go) 
		{
			PopupAuction popupAuction = go.GetComponent<PopupAuction> ();
			popupAuction.OnCompleteCancel ();
		}

		return _outputParam;
	}
}
