/*
 * Buys or settles an auction item and applies the result. Req stamps the user id and registers
 * Ack. Ack looks up the auction popup first so both the failure and the success paths can notify
 * it. Known auction errors show a message and are returned as success with nothing applied, and
 * unknown errors are logged. Success updates items and currencies, refreshes the popup, and bumps
 * the mission and sanctum-join counters.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyAuctionParamInput : WWWParamInput
{
    public bool _BUY;						// true=구매, false=낙찰

	public long _auctionIdx;
	public int _itemId;
	public byte _mainType;
	public int _type;
	public int _subType;
}

/// <summary>
/// Echoes the request's identifying fields alongside the new balances and the changed items.
/// </summary>
public class BuyAuctionParamOutput : WWWParamOutput
{
	public bool _BUY;						// true=구매, false=낙찰

	public long _auctionIdx;
	public int _itemId;
	public byte _mainType;
	public int _type;
	public int _subType;

	public long _gold;
	public int _cash;
    public int _eventCash;

	public List<Item> _itemList = new List<Item>();
}

public class WWWBuyAuction : WWWData
{
	private string _baseURL = "content/auction/buyAuction/";

    public BuyAuctionParamInput _inputParam = new BuyAuctionParamInput();
    public BuyAuctionParamOutput _outputParam = new BuyAuctionParamOutput();

    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;

		this._webFormat = WebConnector.getWebFormat( this._baseURL, this._inputParam, new WebConnector.WebResult( this.Ack ), false, 3, true, string.Empty );

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<BuyAuctionParamOutput>(response);

		GameObject obj = PopupManager.Instance.GetPopup( PopupManager.PopupType.Auction );

		if( this._outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			// Every failure first tells an open auction popup that the buy failed, before the
			// specific state is handled.
			if( null != obj )
			{
				PopupAuction popup = obj.GetComponent<PopupAuction>();
				popup.OnFailBuy();
			}

			// Maintenance, too little gold, already sold and time limit each show their own
			// message and rewrite the result to STATE_SUCCESS, so the handled error leaves as
			// success. Maintenance also closes the auction popup.
			if( this._outputParam._result == WWWData.STATE.STATE_AUCTION_MAINTERNANCE )
			{
				MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String( 53588 ) );
				PopupManager.Instance.Close( PopupManager.PopupType.Auction, Define.PopupAnimation.Close ); 
				this._outputParam._result = WWWData.STATE.STATE_SUCCESS;
				return this._outputParam;
			}
			else if( this._outputParam._result == WWWData.STATE.STATE_AUCTION_GOLD_NOT_ENOUGH )
			{
				InstanceMsg.Instance.AddMsg( 54503, InstanceMsg.Position.Center );
				this._outputParam._result = WWWData.STATE.STATE_SUCCESS;
				return this._outputParam;
			}
			else if( this._outputParam._result == WWWData.STATE.STATE_AUCTION_ALREADY_SELL )
			{
				InstanceMsg.Instance.AddMsg( 54504, InstanceMsg.Position.Center );
				this._outputParam._result = WWWData.STATE.STATE_SUCCESS;

				return this._outputParam;
			}
			else if( this._outputParam._result == WWWData.STATE.STATE_AUCTION_TIME_LIMIT )
			{
				InstanceMsg.Instance.AddMsg( 54505, InstanceMsg.Position.Center );
				this._outputParam._result = WWWData.STATE.STATE_SUCCESS;

				return this._outputParam;
			}
			else
			{
	            // Any other state is logged and returned unchanged.
	            Log.Error( "response content error" );

				return this._outputParam;
			}
		}

        Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);

		// Balances are replaced with the server's totals, not adjusted by a delta.
		Global.Instance._GameData._gold = this._outputParam._gold;
		Global.Instance._GameData._cash = this._outputParam._cash;
        Global.Instance._GameData._eventCash = this._outputParam._eventCash;

		if( null != obj )
		{
			PopupAuction popup = obj.GetComponent<PopupAuction>();
			popup.OnCompleteBuy();
			popup.UpdateMoney();
		}

		// Mission progress counts one step for every successful call, whatever _BUY holds. Open
		// sanctum-join popups likewise get a count of 1.
		WWWMissionProgress.SendProgress( DesignMission.Condition.Auction_Buy, 1 );


        PopupSanctumJoin sanctumJoinWindow = PopupManager.Instance.GetPopupScript<PopupSanctumJoin>( PopupManager.PopupType.SanctumJoin );
        if( null != sanctumJoinWindow )
        {
            sanctumJoinWindow.UpdateCount( 1 );
        }

        PopupEventSanctumJoin popupEventSanctumJoin = PopupManager.Instance.GetPopupScript<PopupEventSanctumJoin>( PopupManager.PopupType.EventSanctumJoin );
        if( null != popupEventSanctumJoin )
        {
            popupEventSanctumJoin.UpdateCount( 1 );
        }

        return this._outputParam;
    }
}
