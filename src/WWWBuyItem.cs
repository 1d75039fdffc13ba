/*
 * Sends a shop purchase, which may be an in-app payment or a restore of one, and applies the
 * server's answer. Req stamps the user id, builds the web request and copies
 * _isCheckRequestSpanTime onto it. Ack first settles the outcomes that end early. An invalid
 * receipt during a restore and the buy-limit state are returned as success, other errors are shown
 * and returned as they are, and a duplicated payment is finished with the store and returned
 * before anything is applied. Otherwise Ack overwrites balances and items, closes the confirmation
 * popups, updates buy counts and the matching shop views or follow-up requests, and refetches
 * storage counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyItemParamInput : WWWParamInput
{
    /// <summary>
    /// Receipt, transaction and analytics data of a store payment; Ack reads it for the product id
    /// and the analytics values.
    /// </summary>
    [System.Serializable]
    public class IAPData
    {
        public string _productId;       // 클라 --> GOOGLE API (ver:1.0) , 스토어에등록된 판매 상품위 ID
        public string _orderId;         // 구글 교체 API (ver:2.0) 을 위해서 사용할 데이터.
        public string _strReceipt;      // 영수증 , IAP SDK
        public string _TID;             // 판매내역 TID
        public long _TIDidx;            // DB ak
        public string _analyticsReceipt;    // 구매 분석용 데이터.
        public string _analyticsTID;        // 구매 분석에서 사용하는 id
        public string _analyticsSignature;  // 구매 분석에서 사용하는 약호.
    }

    public int _shopId;         // 상품 1은 구매요청, 상품 0은 복구 요청
    public IAPData _iap;        // IAP SDK, 

    public bool _isRestore = false;     // 영수증 복원 요청인지.
    
    public string _clientOriginalTransactionId;  // 클라에서 구매 완료된 UnityIap.PurchaseEvent.purchasedProduct.transactionID 값.

	public int _buyCount = 1;

    // wwwform 에 포함하진 않지만, 전송처리에 사용할 데이타.
    public enum ePlatform
    {
        /// <summary>
        /// Values run from none = 0 through one_store_developer = 5, with size = 6 as the count.
        /// Ack skips all payment handling when the platform is none.
        /// </summary>
        none = 0,
        aos,
        ios,
        ios_sandbox,
        one_store,
        one_store_developer,
        size,
    }
};

public class BuyItemParamOutput : WWWParamOutput
{
    public enum eIAPError
    {
        /// <summary>
        /// failed is 0, the enum's default value. Ack acts only on succeed, on duplicated and, for
        /// restores, on invalid_TID.
        /// </summary>
        failed = 0,
        succeed,
        duplicated,
        invalid_TID
    }

    public eIAPError _error;    

    public int _shopId;
	public int _buyCount;
    public long _gold;
    public int _cash;
    public int _eventCash;
    public short _actionPoint;

    /// <summary>
    /// Copied into global data alongside the balances on every applied purchase.
    /// </summary>
    public int _accumRealMoney;

    public List<Item> _itemList = new List<Item>();
	public GetShopBuyCountData _dataShopBuyCount = new GetShopBuyCountData();
    public GetShopBuyCountForStepData _dataShopBuyCountForStep = new GetShopBuyCountForStepData();

    public string _resultIdentifier;
}

public class WWWBuyItem : WWWData
{
	private string _baseURL = "content/item/buyItem/";

    public bool _isCheckRequestSpanTime = true;     // 요청 span time 요청아이콘 표기용.

    public BuyItemParamInput _inputParam = new BuyItemParamInput();
    public BuyItemParamOutput _outputParam = new BuyItemParamOutput();

    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;

		this._webFormat = WebConnector.getWebFormat( this._baseURL, this._inputParam, new WebConnector.WebResult( this.Ack ), false, 3, true, string.Empty );
        // Set after getWebFormat, since that call creates the _webFormat object whose flag is
        // assigned here.
        this._webFormat._isCheckRequestSpanTime = this._isCheckRequestSpanTime;

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<BuyItemParamOutput>(response);

        // Checked before _result. A restore whose receipt the server reports as invalid_TID ends
        // as success with nothing applied, whatever _result held.
        if( this._outputParam._error == BuyItemParamOutput.eIAPError.invalid_TID
            && this._inputParam._isRestore )
        {
            this._outputParam._result = WWWData.STATE.STATE_SUCCESS;

            return this._outputParam;
        }

		// A buy-limit reply shows its message, clears the shop indicator and is rewritten to
		// success without applying anything.
		if( this._outputParam._result == WWWData.STATE.STATE_SHOP_BUYLIMIT )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60035);
			removeShopIndicator();

			this._outputParam._result = WWWData.STATE.STATE_SUCCESS;

			return this._outputParam;
		}
        
		else if( this._outputParam._result != WWWData.STATE.STATE_SUCCESS )
        {
			// Any other error is logged, shown with its raw state in a message box and returned
			// unchanged after the shop indicator is cleared.
			Log.Error( "response content error" );

			MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, string.Format( "WWWBuyITem Error: {0}", this._outputParam._result ) );
			removeShopIndicator();
			 
            return this._outputParam;
        }
        
        // The shop row is looked up by the _shopId the server returned, not the one requested.
        DesignShop designShop = TableManager.Instance.getShop(this._outputParam._shopId);

        // Payment handling runs only when the request's _shopId is zero or below, the platform is
        // not none, the receipt is non-empty and the verdict is succeed or duplicated. A request
        // with _shopId 12 skips it and goes straight to applying balances.
        if ((0 >= _inputParam._shopId) && (BuyItemParamInput.ePlatform.none != _inputParam._ePlatForm))
        {
            DesignShopIAP shopIAP = null;

            if (_inputParam._iap._strReceipt.Length > 0)
            {
                if(     this._outputParam._error == BuyItemParamOutput.eIAPError.succeed
                    ||  this._outputParam._error == BuyItemParamOutput.eIAPError.duplicated)
                {
                    // The pending store transaction is finished using the product value of this
                    // shop's IAP row. The billing lock is then released and the indicator removed.
                    DesignShopIAP serverCheckIAP = TableManager.Instance.getShopIAP(designShop._androidProductId);
                    AndroidBilling.GetInstance().finishCompletedTransactions(serverCheckIAP._productValue);
					AndroidPluginManager._billingLock = false;
					
					removeShopIndicator();

                    if (designShop != null)
                    {
                        shopIAP = TableManager.Instance.getShopIAP(designShop._androidProductId);
                    }
                    // Analytics gets the IAP row's product value when that row exists, otherwise
                    // the client's product id, with the shop price in KRW.
                    AnalyticsIntegration.Instance.LogTransaction(shopIAP != null ? shopIAP._productValue : _inputParam._iap._productId,
                                                                  (decimal)designShop._price,
                                                                  AnalyticsIntegration.eCurrency.KRW,
                                                                  _inputParam._iap._analyticsReceipt,
                                                                  _inputParam._iap._analyticsSignature,
                                                                  _inputParam._iap._analyticsTID);
                    
                    // A duplicated payment is finished and logged like a new one, but it returns
                    // before the balances and items below are applied.
                    if (this._outputParam._error == BuyItemParamOutput.eIAPError.duplicated)
                    {
                        this._outputParam._result = WWWData.STATE.STATE_SUCCESS;

                        return this._outputParam;
                    }
                }
            }
        }

        Global.Instance._GameData._gold = this._outputParam._gold;
        Global.Instance._GameData._cash = this._outputParam._cash;
        Global.Instance._GameData._eventCash = this._outputParam._eventCash;
        Global.Instance._GameData._actionPoint = this._outputParam._actionPoint;
        Global.Instance._GameData._accumRealMoney = this._outputParam._accumRealMoney;

        Global.Instance._GameData._inventory.changeItemListData(this._outputParam._itemList);

        SceneDirector.Instance.UpdateMoneyInfo();

        // Restores update data silently; only normal purchases show the confirmation box.
        if( false == _inputParam._isRestore )
        {
            MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 62005 );
        }

        PopupShopConfirm popupShopConfirm = PopupManager.Instance.GetPopupScript<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm);

        if( null != popupShopConfirm )
        {
            // The ads flag is cleared on the confirm popup before the three confirm popups are
            // closed.
            popupShopConfirm.setIsAds( false );
        }

        PopupManager.Instance.Close( PopupManager.PopupType.ShopConfirm, Define.PopupAnimation.Close );
        PopupManager.Instance.Close( PopupManager.PopupType.ShopPackageConfirm, Define.PopupAnimation.Close );
        PopupManager.Instance.Close( PopupManager.PopupType.ShopMonthlyConfirm, Define.PopupAnimation.Close );

        if (designShop != null)
        {
            // Buy counts are stored only for Count and TimeCount limited shops; the per-step count
            // is stored for every shop row found.
            if ((designShop._limitedType == DesignShop.LimitedType.Count) || (designShop._limitedType == DesignShop.LimitedType.TimeCount))
            {
                Global.Instance.GetInventory().SetShopBuyCount(this._outputParam._dataShopBuyCount);
            }

            Global.Instance.GetInventory().SetShopBuyCountForStep(this._outputParam._dataShopBuyCountForStep);

            // Monthly and AddCamp products each trigger one follow-up request instead of a view
            // refresh. Any other function type refreshes whichever shop popups are open.
            if (DesignShop.FunctionType.Montyly == designShop._functionType)
            {
                WWWGetMonthly reqMonthly = WebConnector.Instance.Add<WWWGetMonthly>();
                reqMonthly.Req();
            }
             
        	else if( DesignShop.FunctionType.AddCamp == designShop._functionType )
			{
				WWWGetTicketWorldCamp oppWorldOrCampUpgradeReq = WebConnector.Instance.Add<WWWGetTicketWorldCamp>();
				oppWorldOrCampUpgradeReq.Req();
			}
            else
            {
                PopupShop popup = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
                if (null != popup)
                {
                    popup.UpdateList(false);
                }

                PopupShopSpecial popupShopSpecial = PopupManager.Instance.GetPopupScript<PopupShopSpecial>(PopupManager.PopupType.ShopSpecial);
                if (null != popupShopSpecial)
                {
                    popupShopSpecial.UpdateList(false);
                }

                PopupShopAgit popupShopAgit = PopupManager.Instance.GetPopupScript<PopupShopAgit>(PopupManager.PopupType.ShopAgit);
                if (null != popupShopAgit)
                {
                    popupShopAgit.UpdateMoneyInfo();
                    popupShopAgit.UpdateList(false);
                }

                // 퀵 상점.
                PopupQuickShopList popupQuickShopList = PopupManager.Instance.GetPopupScript<PopupQuickShopList>(PopupManager.PopupType.QuickShopList);
                if (null != popupQuickShopList)
                {
                    popupQuickShopList.UpdateList();
                }


            }
        }

        // Storage counts are refetched after every applied purchase, whether or not the shop row
        // was found.
        WWWGetStorageCount reqStroage = WebConnector.Instance.Add<WWWGetStorageCount>();
        reqStroage.Req();  

		PopupManager.Instance.updateCount();

        return this._outputParam;
    }
}
