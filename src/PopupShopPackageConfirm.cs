/*
 * Shows a confirmation popup for one shop row. InitPopup fills a preview card, the description, a
 * refund notice, a grid of package item cards and a currency display from a DesignShop. When Buy
 * is pressed, Message runs BuyCheck, then the time or count limit checks, and then branches on
 * _sellType. A value of 0 goes to in-app billing through DownLoadEnvironment and EndEnvironment,
 * -1 plays a video ad through Ads and OnAds, and any other value sends a WWWBuyItem request.
 * isAds, _adsType and _adsShopId carry the ad state across the ad callback.
 */
using UnityEngine;
using System;

public class PopupShopPackageConfirm : PopupBase
{
    public PopupShopPackageConfirm() : base() { }
    /// <summary>
    /// Shop row the popup was opened for; InitPopup sets it and Message reads it on every button
    /// press.
    /// </summary>
    private DesignShop _designShop;
    /// <summary>
    /// Stored by DownLoadEnvironment so that EndEnvironment, which runs later as a config callback,
    /// knows which product value to pass to billing.
    /// </summary>
    private DesignShopIAP _currentIAP = null;

    private UIScrollView _scrollview;
    private UIGrid _grid;
    private AutoCurrency _buyCurrency;
    private ItemCardToolTip _itemToolTip;
    /// <summary>
    /// Set when a video ad is requested and cleared only when OnAds reports isShow 0; while it is
    /// set, Close does nothing and a second ad Buy is ignored.
    /// </summary>
    private bool isAds = false;
    /// <summary>
    /// Must run before the popup takes input. It clones infoObj under the PositionCard child as a
    /// preview and adds one ItemCardToolTip to this object. It then builds one ItemCard per package
    /// entry under the grid.
    /// </summary>
    public void InitPopup(DesignShop designShop, GameObject infoObj)
	{
        _designShop = designShop;
        // The preview is a copy of the caller's card object, parented to PositionCard, so the
        // original object is left where it was.
        GameObject m_instance = NGUITools.AddChild(transform.Find("PositionCard").gameObject, infoObj);
        m_instance.SetActive(true);

        //카드에 버튼이 포함되어 있으므로 끈다.
        UIButton button = m_instance.GetComponent<UIButton>();
        button.isEnabled = false;

        UILabel longDesc = transform.Find("LongDesc").GetComponent<UILabel>();
        if (_designShop != null) 
            longDesc.text = TableManager.String(_designShop._longDescription);

        UILabel warningLabel = transform.Find("WarningLabel").GetComponent<UILabel>();
        // A _refundNotice of 0 blanks the label instead of looking up a string for id 0.
        if (_designShop != null) { if (_designShop._refundNotice == 0) warningLabel.text = string.Empty; else warningLabel.text = TableManager.String(_designShop._refundNotice); }

        _itemToolTip = this.gameObject.AddComponent<ItemCardToolTip>();
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        // Offsets the tooltip's panel depth by this popup's panel depth, so the tooltip is layered
        // relative to this popup rather than from zero.
        _itemToolTip._panelDepth += panel.depth;
        
        if (_designShop != null)
        {
            _scrollview = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _scrollview.transform.Find("Grid").GetComponent<UIGrid>();

            // The card prefab is loaded once and cloned for each package entry.
            GameObject cardIns = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
            foreach (DesignShop.PackageData v in _designShop._packageItem)
            {
                GameObject itemCardIns = NGUITools.AddChild(_grid.gameObject, cardIns);
                ItemCard itemCard = itemCardIns.GetComponent<ItemCard>();
                Item itemData = new Item();
                // Each package entry maps straight onto item data: _id becomes the design id and
                // _value becomes the count shown on the card.
                itemData._designId = v._id; //hardcording
                itemData._count = v._value; //hardcording
                itemData._isCondition = true;

                // Every card is given the same tooltip component created above, so all cards share
                // one tooltip.
                itemCard.setCard(itemData, BaseCard.CardType.Item_Normal, false, _itemToolTip);
            }

            // The grid is only re-laid out when there are two or more cards.
            if (_designShop._packageItem.Count > 1)
                _grid.Reposition();
            _scrollview.ResetPosition();
			// ResetPosition runs first, so a disabled view stays at its start. Scrolling is off
			// below 19 entries: 18 entries leave the view disabled, and 19 enable it.
			if (_designShop._packageItem.Count < 19)
				_scrollview.enabled = false;
			else
				_scrollview.enabled = true;

            UILabel count = transform.Find("Count").GetComponent<UILabel>();
            // Shows how many package entries there are, not the sum of their counts.
            count.text = string.Format(TableManager.String(60026), _designShop._packageItem.Count);
        }

        _buyCurrency = transform.Find("BuyCurrency").gameObject.AddComponent<AutoCurrency>();
        // Positive _sellType values are the currency's design item id, as BuyCheck also uses them.
        // A value of 0 or below shows currency id 2 instead.
        _buyCurrency.SetCurrency(_designShop._sellType > 0 ? _designShop._sellType : 2, 0);
        UpdateMoneyInfo();

        GameObject probabilityButton = transform.Find("StaticLabel").Find("ProbabilityInfo").gameObject;
        // The probability button is visible only when the table reports gacha content for this
        // shop row.
        probabilityButton.SetActive(TableManager.Instance.isExistGacha(_designShop));
    }
	
	/// <summary>
	/// Does nothing until InitPopup has created _buyCurrency.
	/// </summary>
	public void UpdateMoneyInfo()
	{
        if(_buyCurrency != null)
        {
            _buyCurrency.UpdateMyCurrency();
        }
	}

    /// <summary>
    /// Shows its own message and returns false on the first failed check, in this order: currency,
    /// inventory space, honor rank. For a positive _sellType, a currency item of type 99 with
    /// detail type 1, 2 or 3 compares gold, cash plus event cash, or action points against _price.
    /// Any other currency type sums the counts of matching inventory stacks.
    /// </summary>
    private bool BuyCheck(DesignShop data)
    {
        if (data._sellType > 0)
        {
            DesignItem nCurrencyItemData = TableManager.Instance.GetDesignItem((int)(data._sellType));
            if (nCurrencyItemData._type == 99)
            {
                if (nCurrencyItemData._detailType == 1)     //GOLD
                {
                    if (Global.Instance._GameData._gold < data._price)
                    {
                        InstanceMsg.Instance.AddMsg(54503, InstanceMsg.Position.Top, 1.0f);
                        return false;
                    }
                }
                else if (nCurrencyItemData._detailType == 2) //CASH
                {
                    // Event cash counts toward the price, so 30 cash plus 20 event cash passes a
                    // price of 50.
                    int myCurrencyCount = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;

                    if (myCurrencyCount < data._price)
                    {
                        // Lack of cash opens a two-button box whose handler, callbackCashShop, can
                        // send the player to the cash shop.
                        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, new MsgBox.PopupMessage(callbackCashShop));
                        return false;
                    }
                }
                else if (nCurrencyItemData._detailType == 3) //TICKET
                {
                    if (Global.Instance._GameData._actionPoint < data._price)
                    {
                        InstanceMsg.Instance.AddMsg("ticket count not enough", InstanceMsg.Position.Center, 1.0f);
                        return false;
                    }
                }
            }
            else
            {
                // Counts are summed as long because several stacks of the same currency item are
                // added together.
                long myCurrencyCount = 0;

                //본인 재화 아이템 인지 체크 인벤토리에서 가져와 그만큼 있는지 더하면서 체크 ..
                foreach (BaseObject idt in Global.Instance.GetInventory().getItemList())
                {
                    Item idata = idt as Item;
                    if (nCurrencyItemData._index == idata._designId)
                        myCurrencyCount += idata._count;
                }

                if (myCurrencyCount < data._price)
                {
                    InstanceMsg.Instance.AddMsg(53670, InstanceMsg.Position.Top, 1.0f);
                    return false;
                }
            }
        }
        else if (data._sellType == -1)
        {
            //광고 등록
            bool isVideo = true;
            if (!isVideo)
            {
                InstanceMsg.Instance.AddMsg(60011, InstanceMsg.Position.Top, 1.0f);
                return false;
            }
        }
        else if (data._sellType == 0)
        {
        }

        //아이템 체크
        if (data._packageItem.Count == 0)
        {
            // Only rows without package entries get this check, and only when the sold item's type
            // is not 99. A missing design item rejects the purchase.
            DesignItem dItem = TableManager.Instance.GetDesignItem(data._itemType);

            if (dItem == null)
                return false;

            if (dItem._type != 99)
            {
                if (Global.Instance._GameData.isItemFull(0) == true)
                {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60012);
                    return false;
                }
            }
        }

        //직위 필요
        if (0 < data._needHonor)
        {
            DesignHonor needHonorData = TableManager.Instance.GetDesignHonor(data._needHonor);
            //직위 체크
            DesignHonor myHonorData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            // Honor rows are compared by _index: the row matching the player's honor points must
            // reach the required row. For example, a required index of 5 and a current index of 4
            // fails.
            if (needHonorData._index > myHonorData._index)
            {
                string honorString = string.Format("{0} {1}", TableManager.String(needHonorData._name), TableManager.String(needHonorData._subName));
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, string.Format(TableManager.String(53610), honorString));
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Any button closes the message box. On Yes, this popup closes and the cash tab of an open
    /// shop popup is selected. If no shop popup is open, QuickShop is called with 2.
    /// </summary>
    private void callbackCashShop(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            PopupManager.Instance.Close(PopupManager.PopupType.ShopPackageConfirm, Define.PopupAnimation.Close);
            PopupShop popup = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
            if (popup != null)
                popup.ChangeTab(PopupShop.Tab.TabCash);
            else
            {
                PopupQuickShopList.QuickShop(2);
            }
        }

        MsgBox.Instance.Close(obj);
    }

    /// <summary>
    /// Dispatches on the pressed button's GameObject name: Close, Buy or ProbabilityInfo.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            // Closing is blocked while an ad is pending, so OnAds still has this popup to close.
            if (isAds)
                return;
            
            if (null != _designShop && _designShop._sellType == 0)
            {
                // On mobile, an IAP row cannot be closed while the billing lock is set;
                // EndEnvironment sets that lock when it starts a purchase.
                if (Application.isMobilePlatform)
                {
                    if (AndroidPluginManager._billingLock)
                        return;
                }
            }

            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

        }
        else if (btn.gameObject.name.Equals("Buy"))
        {
            if (null != _designShop)
            {
                if (!BuyCheck(_designShop))
                    return;

                if (_designShop._limitedType != DesignShop.LimitedType.None)
                {
                    if (_designShop._limitedType == DesignShop.LimitedType.Time)
                    {
                        //시간 체크

                        DateTime kr = DateTime.UtcNow.AddHours(9);
                        // Times are compared against UTC shifted by nine hours. With under one
                        // second left before _endTime, the purchase is refused and OnBuyFail
                        // refreshes the lists.
                        TimeSpan checkTime = _designShop._endTime - kr;
                        if (1 > checkTime.TotalSeconds)
                        {
                            //종료 직전 타이밍에 구매 시도시
                            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60030, new MsgBox.PopupMessage(OnBuyFail));
                            return;
                        }
                    }
                    else
                    {
                        int buyCount = 0;
                        // The past purchase count comes from the inventory record for this shop
                        // id; no record counts as zero.
                        GetShopBuyCountData data = Global.Instance.GetInventory().GetShopBuyCount(_designShop._id);
                        if (null != data)
                            buyCount = data._count;
                        

                        string warnning = string.Empty;
                        // Count limits refuse once buyCount reaches _limitedCount, for example 3
                        // bought with a limit of 3. The periodic types in the else branch also
                        // append the time left until the limit resets.
                        if (_designShop._limitedType == DesignShop.LimitedType.Count)
                        {
                            //횟수 체크
                            if (buyCount >= _designShop._limitedCount)
                            {
                                warnning = TableManager.String(60031);
                            }
                        }
                        else
                        {
                            //횟수 체크
                            if (buyCount >= _designShop._limitedCount)
                            {
                                warnning = string.Format("{0}\n\n", TableManager.String(60031));

                                DateTime kr = DateTime.UtcNow.AddHours(9);

                                if (_designShop._limitedTime == DesignShop.LimitedTimeType.Hour)
                                {
                                    // Hourly reset: _limitTime is cut to the whole hour and one
                                    // hour is added. A record at 14:37 therefore resets at 15:00.
                                    DateTime cd = data._limitTime;
                                    cd = cd.AddMinutes(-cd.Minute); cd = cd.AddSeconds(-cd.Second); cd = cd.AddMilliseconds(-cd.Millisecond);
                                    TimeSpan ct = cd - kr;
                                    ct = ct.Add(new TimeSpan(1, 0, 0));
                                    // Under 60 seconds left uses a fixed text. Otherwise the first
                                    // unit under its threshold is chosen, and the fractional
                                    // TotalMinutes, TotalHours or TotalDays value is passed to its
                                    // format.
                                    if (60 > ct.TotalSeconds)
                                        warnning += string.Format(TableManager.String(60035));
                                    else if (60 > ct.TotalMinutes)
                                        warnning += string.Format(TableManager.String(60034), ct.TotalMinutes);
                                    else if (24 > ct.TotalHours)
                                        warnning += string.Format(TableManager.String(60033), ct.TotalHours);
                                    else
                                        warnning += string.Format(TableManager.String(60032), ct.TotalDays);
                                }
                                else if (_designShop._limitedTime == DesignShop.LimitedTimeType.Day)
                                {
                                    DateTime cd = data._limitTime;
                                    // Daily reset: _limitTime is cut to midnight and one day is
                                    // added. A record at 14:37 therefore resets at 00:00 the next
                                    // day.
                                    cd = cd.AddHours(-cd.Hour); cd = cd.AddMinutes(-cd.Minute); cd = cd.AddSeconds(-cd.Second); cd = cd.AddMilliseconds(-cd.Millisecond);
                                    TimeSpan ct = cd - kr;
                                    ct = ct.Add(new TimeSpan(1, 0, 0, 0));
                                    if (60 > ct.TotalSeconds)
                                        warnning += string.Format(TableManager.String(60035));
                                    else if (60 > ct.TotalMinutes)
                                        warnning += string.Format(TableManager.String(60034), ct.TotalMinutes);
                                    else if (24 > ct.TotalHours)
                                        warnning += string.Format(TableManager.String(60033), ct.TotalHours);
                                    else
                                        warnning += string.Format(TableManager.String(60032), ct.TotalDays);
                                }
                                else if (_designShop._limitedTime == DesignShop.LimitedTimeType.Week)
                                {
                                    DateTime cd = data._limitTime;
                                    cd = cd.AddHours(-cd.Hour); cd = cd.AddMinutes(-cd.Minute); cd = cd.AddSeconds(-cd.Second); cd = cd.AddMilliseconds(-cd.Millisecond);
                                    // Weekly reset: starting from the record's midnight, days are
                                    // added until a Monday is reached, always at least one. A
                                    // record made on a Monday resets the following Monday.
                                    do
                                    {
                                        cd = cd.AddDays(1);
                                    } while (cd.DayOfWeek != DayOfWeek.Monday);
                                    TimeSpan ct = cd - kr;
                                    if (60 > ct.TotalSeconds)
                                        warnning += string.Format(TableManager.String(60035));
                                    else if (60 > ct.TotalMinutes)
                                        warnning += string.Format(TableManager.String(60034), ct.TotalMinutes);
                                    else if (24 > ct.TotalHours)
                                        warnning += string.Format(TableManager.String(60033), ct.TotalHours);
                                    else
                                        warnning += string.Format(TableManager.String(60032), ct.TotalDays);
                                }
                                else if (_designShop._limitedTime == DesignShop.LimitedTimeType.Month)
                                {
                                    DateTime cd = data._limitTime;
                                    cd = cd.AddHours(-cd.Hour); cd = cd.AddMinutes(-cd.Minute); cd = cd.AddSeconds(-cd.Second); cd = cd.AddMilliseconds(-cd.Millisecond);
                                    // Monthly reset: days are added until the 1st of a month,
                                    // always at least one. A record made on the 1st resets on the
                                    // 1st of the next month.
                                    do
                                    {
                                        cd = cd.AddDays(1);
                                    } while (cd.Day != 1);
                                    TimeSpan ct = cd - kr;
                                    if (60 > ct.TotalSeconds)
                                        warnning += string.Format(TableManager.String(60035));
                                    else if (60 > ct.TotalMinutes)
                                        warnning += string.Format(TableManager.String(60034), ct.TotalMinutes);
                                    else if (24 > ct.TotalHours)
                                        warnning += string.Format(TableManager.String(60033), ct.TotalHours);
                                    else
                                        warnning += string.Format(TableManager.String(60032), ct.TotalDays);
                                }
                            }
                        }

                        // Any limit text refuses the purchase. OnBuyFail then closes this popup
                        // and refreshes the open shop lists.
                        if (!string.IsNullOrEmpty(warnning))
                        {
                            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, warnning, new MsgBox.PopupMessage(OnBuyFail));
                            return;
                        }
                    }
                }

                if (_designShop._sellType == 0)
                {
                    //결제금지
                    if (Application.isMobilePlatform)
                    {
                        if (AndroidPluginManager._billingLock)
                            return;
                    }
                }

                // The product id is chosen by the running platform. On any other mobile platform,
                // or with no matching IAP row, nothing more happens and the popup stays open.
                if (_designShop._sellType == 0) //IAP
                {
                    if (Application.isMobilePlatform)
                    {
                        DesignShopIAP iapData = null;
                        if (Application.platform == RuntimePlatform.Android)
                        {
                            iapData = TableManager.Instance.getShopIAP(_designShop._androidProductId);	
                        }
                        else if (Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            iapData = TableManager.Instance.getShopIAP(_designShop._iosProductId);
                        }

                        if (null != iapData)
                            DownLoadEnvironment(iapData);
                    }
                    else
                    {
                        // On non-mobile platforms, IAP rows only show a message and return without
                        // closing the popup.
                        string msg = string.Format("{0} {1}", TableManager.String(60014), TableManager.String(50306));
                        InstanceMsg.Instance.AddMsg(msg, InstanceMsg.Position.Top, 1.0f);
                    }
                    return;
                }
                else if (_designShop._sellType == -1) //Video Ads
                {
                    // Maps the row's _itemType 2, 3 and 1 to ad types 0, 1 and 2, which Ads casts
                    // to AdsIntegration.eType. Any other item type shows a message and stops.
                    int type = 0;
                    if (_designShop._itemType == 2)
                    {
                        type = 0;
                    }
                    else if (_designShop._itemType == 3)
                    {
                        type = 1;
                    }
                    else if (_designShop._itemType == 1)
                    {
                        type = 2;
                    }
                    else
                    {
                        string msg = string.Format("{0} {1}", TableManager.String(60014), TableManager.String(50306));
                        InstanceMsg.Instance.AddMsg(msg, InstanceMsg.Position.Top, 1.0f);
                        return;
                    }

                    // A second press while an ad is pending is ignored; the flag is set before Ads
                    // so the callback sees it.
                    if (isAds)
                        return;

                    isAds = true;

                    //상점 광고 조기 시청..

                    Ads(type, _designShop._id);
                    return;
                }
                else
                {
                    //Buy
                    WWWBuyItem request = WebConnector.Instance.Add<WWWBuyItem>();
                    request._inputParam._shopId = _designShop._id;
                    request.Req();
                }
            }
            
            // Reached after a server purchase request, and also when _designShop is null.
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("ProbabilityInfo"))
        {
            // Opens the probability popup on top of this one and passes the same shop row.
            PopupShopProductProbability popup = PopupManager.Instance.Show<PopupShopProductProbability>(PopupManager.PopupType.ShopProductProbability, Define.PopupAnimation.Open, true);

            if (null != popup)
            {
                popup.InitPopup(_designShop);
            }
        }
    }
    /// <summary>
    /// First step of an IAP purchase: it keeps the IAP row, shows the shop indicator and requests
    /// the download config, and EndEnvironment continues with the result.
    /// </summary>
    public void DownLoadEnvironment(DesignShopIAP designShopIAP)
    {
        _currentIAP = designShopIAP;

        WWWData.createShopIndicator();
        WebConfigManager.Instance.GetDownLoadEnvironment(new WebConfigManager.ResultDownLoadConfig(EndEnvironment));
    }
    /// <summary>
    /// Removes the shop indicator on every path except the one that starts billing.
    /// </summary>
    public void EndEnvironment(bool isResult)
    {
        if (!isResult)
        {
            WWWData.removeShopIndicator();
            return;
        }

        string adminmessage = Global.Instance.GetEnvironmentConfig("IAP_BLOCK_MSG");
        // A non-empty IAP_BLOCK_MSG value blocks the purchase and is shown as the message text.
        if (0 < adminmessage.Length)
        {
            WWWData.removeShopIndicator();
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, string.Format("{0}", adminmessage));
            return;
        }

		bool isEnableIap = false;
		string buydel = Global.Instance.GetEnvironmentConfig("IOS_BUY_DEL");
		if( 0 < buydel.Length )
		{
			// An IOS_BUY_DEL value of "1" sets isEnableIap, which skips the account checks below;
			// any other value, including empty, leaves it false.
			isEnableIap = buydel == "1" ? true : false;
		}

        // Without that flag, billing needs a Facebook login or an authenticated game services
        // session. On iPhone the session also needs a non-empty LoginID.
        bool isEnableID = false;
        if (isEnableIap)
        {
            isEnableID = true;
        }
        else if (FacebookManager.IsLogin)
        {
            isEnableID = true;
        }
        else
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (GameServicesManager.Instance.IsAuthenticated())
                    isEnableID = true;
                if (0 == GameServicesManager.LoginID.Length)
                    isEnableID = false;
            }
            else
            {
                if (GameServicesManager.Instance.IsAuthenticated())
                    isEnableID = true;
            }
        }

        if (isEnableID)
        {
            // The billing lock is set after the buy call; Close and Buy both check it for IAP
            // rows.
            AndroidBilling.GetInstance().InAppBuyItem(_currentIAP._productValue);
            AndroidPluginManager._billingLock = true;
        }
        else
        {
            WWWData.removeShopIndicator();
            // Without a usable account, the message's handler On53608 sends the player to the
            // options popup.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53608, new MsgBox.PopupMessage(On53608));
        }
    }

    /// <summary>
    /// Closes the message box and opens the options popup, whichever button was pressed.
    /// </summary>
    public void On53608(GameObject popupObj, UIButton btn)
    {
        MsgBox.Instance.Close(popupObj);

        PopupOption popupOption = PopupManager.Instance.Show<PopupOption>(PopupManager.PopupType.Option, Define.PopupAnimation.Open, true);
        popupOption.InitPopup();
    }
    /// <summary>
    /// Closes the message box and this popup, then calls UpdateList on the shop and quick shop
    /// popups if they are open.
    /// </summary>
    private void OnBuyFail(GameObject obj, UIButton btn)
    {
        MsgBox.Instance.Close(obj);
        PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        PopupShop popup = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
        if (null != popup)
        {
            popup.UpdateList(false);
        }

        PopupQuickShopList quick = PopupManager.Instance.GetPopupScript<PopupQuickShopList>(PopupManager.PopupType.QuickShopList);
        if (null != quick)
        {
            quick.UpdateList();
        }
    }

    /// <summary>
    /// Set by Ads so that OnAds and OnAdsNotShow can send the type and shop id to the server after
    /// the ad callback.
    /// </summary>
    private int _adsType = -1;
    private int _adsShopId = -1;

    /// <summary>
    /// Stores the request values, then shows the ad with OnAds as its result callback.
    /// </summary>
    public void Ads(int type, int shopId)
    {
        _adsType = type;
        _adsShopId = shopId;

        AdsIntegration.Instance.Show((AdsIntegration.eType)type, new AdsIntegration.ADsMessage(OnAds));
    }
    /// <summary>
    /// Sends the play-ads request even though the ad was not shown, then closes the message box;
    /// isAds stays set.
    /// </summary>
    public void OnAdsNotShow(GameObject popupObj, UIButton btn)
    {
        WWWPlayAds request2 = WebConnector.Instance.Add<WWWPlayAds>();
        request2._inputParam._type = _adsType;
        request2._inputParam._shopId = _adsShopId;
        request2.Req();

        MsgBox.Instance.Close(popupObj);
    }
	
	/// <summary>
	/// An isShow of 0 clears isAds, shows a message and closes the popup. An isShow of 2 shows a
	/// message whose button leads to OnAdsNotShow. Any other value sends WWWPlayAds with the saved
	/// type and shop id.
	/// </summary>
	public void OnAds(int isShow)
	{
        if (isShow == 0)
        {
            isAds = false;

            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53603);
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
        else if (isShow == 2)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53604, new MsgBox.PopupMessage(OnAdsNotShow));
        }
        else
        {
            WWWPlayAds request2 = WebConnector.Instance.Add<WWWPlayAds>();
            request2._inputParam._type = _adsType;
            request2._inputParam._shopId = _adsShopId;
            request2.Req();
        }
	}
}
