/*
 * Shows a confirmation popup for a monthly shop product: a card for the product, its descriptions
 * and a scrollable list of daily rewards. InitPopup fills the labels and calls UpdateMonthlyInfo,
 * which reads the player's monthly record, rebuilds the reward rows through InitMonthlyRewardList
 * and, 0.2 seconds later, scrolls to today's row in SetToday. Message handles button clicks. Buy
 * checks whether the monthly product is still running, then BuyCheck for price, inventory space
 * and honor rank, then any sale limit. It then starts either an in-app purchase
 * (DownLoadEnvironment, then EndEnvironment, then billing) or a server purchase request. InitPopup
 * must run before the other methods, because they dereference _designShop, _infoObj, _grid and
 * _scrollview.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupShopMonthlyConfirm : PopupBase
{
    /// <summary>
    /// Shop table row being confirmed; set in InitPopup and read by every other method.
    /// </summary>
    private DesignShop _designShop = null;
	/// <summary>
	/// Store product chosen in Message; kept here because EndEnvironment runs later as a callback
	/// and needs its _productValue.
	/// </summary>
	private DesignShopIAP _currentIAP = null;

    /// <summary>
    /// Monthly reward rows for this shop id, keyed by byte. Null means the table has none, and the
    /// reward grid stays empty.
    /// </summary>
    private Dictionary<byte, DesignShopMonthly> _designShopMonthlyList = null;
    /// <summary>
    /// Copy of the product card passed to InitPopup, parented under PositionCard; its Limit label
    /// shows how many purchases are left.
    /// </summary>
    private GameObject _infoObj              = null;
    private UIScrollView _scrollview          = null;
    private UIGrid _grid                      = null;

    /// <summary>
    /// Reward day to row object, rebuilt by every InitMonthlyRewardList call so that SetToday can
    /// find today's row.
    /// </summary>
    private Dictionary<byte, GameObject> _monthlyRewardObjectList = new Dictionary<byte, GameObject>();

    /// <summary>
    /// Player's monthly record for this shop. Null means it has not been bought, which selects
    /// BeforeBuy, the reward-row states and whether Buy is blocked.
    /// </summary>
    private GetMonthlyOutputData _monthlyData = null;

    // 초기 설정
    public void InitPopup( DesignShop designShop, GameObject infoObj )
    {
        _designShop              = designShop;
        // May return null; InitMonthlyRewardList then returns before creating any rows.
        _designShopMonthlyList = TableManager.Instance.GetShopMonthly( _designShop._id );

        // NGUITools.AddChild instantiates a copy of infoObj. Its button is disabled so the card
        // only displays and does not react to clicks inside this popup.
        _infoObj = NGUITools.AddChild(transform.Find("PositionCard").gameObject, infoObj);
        _infoObj.SetActive(true);
        UIButton btnObj  = _infoObj.GetComponent<UIButton>();
        btnObj.isEnabled = false;

        // 상세정보
        UILabel LongDescLabel = transform.Find("LongDesc").GetComponent<UILabel>();
        if(_designShop != null)
            LongDescLabel.text = TableManager.String(_designShop._longDescription);

        UILabel WarningLabel = transform.Find("WarningLabel").GetComponent<UILabel>();
        if (_designShop != null) {
            // A refund notice of 0 means none, so the label is blanked instead of looking up
            // string 0.
            if (_designShop._refundNotice == 0)
                WarningLabel.text = string.Empty;
            else
                WarningLabel.text = TableManager.String(_designShop._refundNotice);
        }

        // The scroll view and grid must be found before UpdateMonthlyInfo, because
        // InitMonthlyRewardList clears and fills _grid and SetToday scrolls _scrollview.
        _scrollview = transform.Find("ScrollView").GetComponent<UIScrollView>();
        _grid         = _scrollview.transform.Find("Grid").GetComponent<UIGrid>();

        // 월간 정보 갱신
        UpdateMonthlyInfo();

        GameObject probability = transform.Find("ProbabilityInfo").gameObject;
        // The probability button is shown only when the table reports gacha content for this
        // product.
        probability.SetActive(TableManager.Instance.isExistGacha(_designShop));
    }

    // 월간정보 갱신
    public void UpdateMonthlyInfo()
    {
        // Public so it can be called again to redraw the labels and rows from the current
        // inventory state, for example after a purchase.
        _monthlyData = Global.Instance.GetInventory().GetMonthlyData(_designShop._id);

        // 보상 리스트 갱신
        InitMonthlyRewardList();

        UILabel dayCountLabel         = transform.Find("DayCount").GetComponent<UILabel>();
        UILabel RepurchaseCountLabel = transform.Find("Repurchase").GetComponent<UILabel>();
        UILabel BuyLimitLabel         = _infoObj.transform.Find("Limit").Find("Label").GetComponent<UILabel>();

        // BeforeBuy and AfterBuy are exclusive: exactly one is active, depending on whether a
        // monthly record exists.
        transform.Find("BeforeBuy").gameObject.SetActive(_monthlyData == null ? true : false);
        transform.Find("AfterBuy").gameObject.SetActive(_monthlyData != null ? true : false);       

        if (_monthlyData != null)
        {
            // Example: with 30 total days and today at day 5, the day label gets (5, 30), the
            // repurchase label 30 - 5 + 1 = 26 and the limit label 30 - 5 = 25.
            int iTotalDayCount = TableManager.Instance.GetShopMonthlyCount(_designShop._id);
            int iTodayCount    = Global.Instance.GetInventory().GetMonthlyToday(_designShop._id);

            // 일
            dayCountLabel.text = string.Format(TableManager.String(60094), iTodayCount, iTotalDayCount);
            // 일(연장횟수)
            RepurchaseCountLabel.text = string.Format(TableManager.String(60095), iTotalDayCount - iTodayCount + 1);
            // 남은 구매 가능 횟수
            BuyLimitLabel.text = string.Format(TableManager.String(60096), iTotalDayCount - iTodayCount);
        }
        else
        {
            // Without a monthly record, all three counters are blanked, not shown as zero.
            dayCountLabel.text         = string.Empty;
            RepurchaseCountLabel.text = string.Empty;
            BuyLimitLabel.text         = string.Empty;
        }
    }

    // 월간 보상 초기화
    private void InitMonthlyRewardList()
    {
        // Clearing the map and removing the grid's children first keeps repeated calls from
        // leaving duplicate rows.
        _monthlyRewardObjectList.Clear();
        Util.RemoveChild(_grid.transform, true);

        if(_designShopMonthlyList == null)
            return;

        GameObject                obj                   = null;
        // Both prefabs are fetched once per rebuild and instantiated for every row and card.
        GameObject                monthlyPurchasePrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonthlyPurchaseSet");
        GameObject                itemCardPrefab         = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        ItemCard                rewardItemObj         = null;
        GameObject                nonCheckObj             = null;
        // The current day number is compared with each row's _rewardDay to decide which row uses
        // the Today layout.
        byte                    todayID                 = Global.Instance.GetInventory().GetMonthlyToday(_designShop._id);
        UILabel                dayLabel                 = null;
        UIGrid                    itemGrid               = null;

        // One row per table entry, added in the dictionary's enumeration order.
        foreach (var monthlyData in _designShopMonthlyList.Values)
        {
            // 월간 리스트 프리팹 생성<한주>
            obj        = NGUITools.AddChild(_grid.gameObject, monthlyPurchasePrefab);
            // The row name carries the reward day, for example RewardDay7.
            obj.name = "RewardDay" + monthlyData._rewardDay;

            // Each pair is an item design id (key) and a count (value); every pair becomes one
            // card inside the row's ItemPosition grid.
            foreach (KeyValuePair<int, int> item in monthlyData._rewardList)
            {
                // 보상아이템 리스트
                itemGrid        = obj.transform.Find("ItemPosition").GetComponent<UIGrid>();

                // 보상아이템
                rewardItemObj    = NGUITools.AddChild(itemGrid.gameObject, itemCardPrefab).GetComponent<ItemCard>();
                // The Item is built locally only to feed the card; _isCondition is set to true
                // before setCard.
                Item rewardItem = new Item();
                rewardItem._designId = item.Key;
                rewardItem._count    = item.Value;
                rewardItem._isCondition = true;
                rewardItemObj.setCard(rewardItem, BaseCard.CardType.Item_Normal, false);
            }
            // Reposition runs once after all of the row's cards are added, so they are laid out
            // together.
            itemGrid.Reposition();

            if (_monthlyData != null)
            {
                // 현재가 "오늘"인가
                if (todayID == monthlyData._rewardDay)
                {
                    obj.transform.Find("NotToday").gameObject.SetActive(false);
                    nonCheckObj = obj.transform.Find("Today").gameObject;
                    nonCheckObj.SetActive(true);
                }
                else
                {
                    obj.transform.Find("Today").gameObject.SetActive(false);

                    nonCheckObj = obj.transform.Find("NotToday").gameObject;
                    nonCheckObj.SetActive(true);

                    // 체크된 보상 보유
                    bool bRewardCheck = false;
                    // Takes the _isReward flag of the first record whose _day matches this row.
                    // With no match the flag stays false, so NoReward is shown.
                    foreach (GetMonthlyDayData rewardCheck in _monthlyData._checkReward)
                    {
                        if (monthlyData._rewardDay == rewardCheck._day)
                        {
                            bRewardCheck = rewardCheck._isReward;
                            break;
                        }
                    }

                    // 선물퍼센트는 보상 체크 하지 않는다.
                    if (monthlyData._rewardDay == 0)
                    {
                        nonCheckObj.transform.Find("NoReward").gameObject.SetActive(false);
                        nonCheckObj.transform.Find("GetReward").gameObject.SetActive(false);
                    }
                    else
                    {
                        nonCheckObj.transform.Find("NoReward").gameObject.SetActive(!bRewardCheck);
                        nonCheckObj.transform.Find("GetReward").gameObject.SetActive(bRewardCheck);
                    }
                }
            }
            else
            {
                // Not bought: every row uses NotToday with both markers hidden, because there is
                // no claim state to show.
                obj.transform.Find("Today").gameObject.SetActive(false);
                nonCheckObj = obj.transform.Find("NotToday").gameObject;
                nonCheckObj.SetActive(true);

                nonCheckObj.transform.Find("NoReward").gameObject.SetActive(false);
                nonCheckObj.transform.Find("GetReward").gameObject.SetActive(false);
            }


            // Labels and RewardGift are looked up in the active Today or NotToday child;
            // RewardGift may be absent, which is why it is null-checked.
            Transform labelObj     = nonCheckObj.transform.Find("Labels");
            Transform giftObj    = nonCheckObj.transform.Find("RewardGift");

            // 일차 Label
            if (monthlyData._rewardDay == 0)
            {
                labelObj.gameObject.SetActive(false);
                if (null != giftObj)
                    giftObj.gameObject.SetActive(true);

            }
            else
            {
                // 일차 Label
                dayLabel = labelObj.Find("CountLabel").GetComponent<UILabel>();
                dayLabel.text = (monthlyData._rewardDay).ToString();
            }

            // List 등록
            if (false == _monthlyRewardObjectList.ContainsKey(monthlyData._rewardDay))
                _monthlyRewardObjectList.Add(monthlyData._rewardDay, obj);
        }

        // 이동
        Invoke("SetToday", 0.2f);
    }

    // 오늘의 컨텐츠에 위치 이동
    void SetToday()
    {
        // Today is re-read at call time. If no row was registered for that day, the scroll view is
        // left where it is.
        byte   today = Global.Instance.GetInventory().GetMonthlyToday(_designShop._id);
        GameObject obj   = null;

        if(_monthlyRewardObjectList.TryGetValue(today, out obj))
            Util.MoveScrollView(_scrollview, obj.transform);
    }

    // 구매가능한지 확인
    bool BuyCheck(DesignShop data)
    {
        // A positive _sellType is the design item used as the price. A value of 0 means an in-app
        // purchase, handled in Message.
        if (0 < data._sellType)
        {
            DesignItem item = TableManager.Instance.GetDesignItem(data._sellType);
            // Type 99 is checked against the player's balances: detail type 1 against gold, 2
            // against cash plus event cash, 3 against action points. Example: price 100 with cash
            // 60 and event cash 50 gives 110, which passes.
            if (item._type == 99)
            {
                if (item._detailType == 1)
                {
                    if (Global.Instance._GameData._gold < data._price)
                    {
                        InstanceMsg.Instance.AddMsg(54503,
                            InstanceMsg.Position.Top, 1f);

                        return false;
                    }
                }
                else if (item._detailType == 2)
                {
                    if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < data._price)
                    {
                        // A two-button box; callbackCashShop handles the answer and can send the
                        // player to the cash shop.
                        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010,
                            new MsgBox.PopupMessage(callbackCashShop));
                        return false;
                    }
                }
                else if (item._detailType == 3)
                {
                    if (Global.Instance._GameData._actionPoint < data._price)
                    {
                        InstanceMsg.Instance.AddMsg("ticket count not enough",
                            InstanceMsg.Position.Center, 1f);
                        return false;
                    }
                }
            }
            else
            {
                // Any other price item is paid from inventory, summing the counts of every stack
                // with the same design id. Example: stacks of 3 and 4 give 7, which fails a price
                // of 8.
                long itemCount = 0;
                foreach (BaseObject rows in Global.Instance.GetInventory().getItemList())
                {
                    Item rowData = rows as Item;

                    if (item._index == rowData._designId)
                        itemCount += rowData._count;
                }
                if (itemCount < data._price)
                {
                    InstanceMsg.Instance.AddMsg(53670,
                        InstanceMsg.Position.Top, 1f);
                    return false;
                }
            }
        }

        // Only plain items (no function type and no package contents) are checked for space. A
        // missing design item rejects the purchase without a message, and a non-currency item is
        // rejected while the inventory is full.
        if (DesignShop.FunctionType.None == data._functionType && data._packageItem.Count == 0)
        {
            DesignItem item = TableManager.Instance.GetDesignItem(data._itemType);

            if (null == item)
                return false;

            if (99 != item._type && Global.Instance._GameData.isItemFull(0))
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60012);
                return false;
            }
        }

        // The rank check compares honor table indices: the row for the required honor against the
        // row that matches the player's current honor points.
        if (0 < data._needHonor)
        {
            DesignHonor needHonor          = TableManager.Instance.GetDesignHonor(data._needHonor);
            DesignHonor currentMyRankPoint = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

            if (needHonor._index > currentMyRankPoint._index)
            {
                // The rank name joins the localized name and subname and is inserted into string
                // 53610.
                string rankName = string.Format("{0} {1}", TableManager.String(needHonor._name), TableManager.String(needHonor._subName));
                string msg = string.Format(TableManager.String(53610), rankName);

                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, msg);
                return false;

            }
        }

        // Reached only when no check rejected; every rejection before this point has already shown
        // its own message.
        return true;
    }

    /// <summary>
    /// On Yes, closes this popup and switches an open shop popup to its cash tab, or opens the
    /// quick shop with 2 if no shop popup is open. The message box is closed for either answer.
    /// </summary>
    private void callbackCashShop(GameObject obj, UIButton btn){
        if (btn.gameObject.name.Equals("Yes")) {
            PopupManager.Instance.Close(PopupManager.PopupType.ShopMonthlyConfirm,
                (Define.PopupAnimation.Close));
            PopupShop scriptPopup = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
            if (scriptPopup != null)
                scriptPopup.ChangeTab(PopupShop.Tab.TabCash);
            else
                PopupQuickShopList.QuickShop(2);
        }
        MsgBox.Instance.Close(obj);
    }

    /// <summary>
    /// Dispatches by the clicked button's GameObject name: Close, Buy or ProbabilityInfo.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            if (_designShop != null)
            {
                // For in-app products on mobile, Close is ignored while _billingLock is set
                // (EndEnvironment sets it when billing starts), so the popup stays open during a
                // store purchase.
                if (0 == _designShop._sellType)
                {
                    if (Application.isMobilePlatform)
                    {
                        if (AndroidPluginManager._billingLock)
                            return;
                    }
                }
            }

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Buy"))
        {
            if (_designShop != null)
            {
                // 월간 구매중이면 구매 가능한지 확인
                if (_monthlyData != null)
                {
                    // Current time is UTC plus nine hours. The same offset is used for every time
                    // comparison in this method.
                    DateTime nowTime = DateTime.UtcNow.AddHours(9);
                    if(false == TableManager.Instance.IsFinishShopMonthly(_designShop._id, _monthlyData._startTime, nowTime))
                    {
                        // Same count as the repurchase label: 30 days with today at day 5 shows 26
                        // in message 53613, and the purchase stops.
                        int iMax    = TableManager.Instance.GetShopMonthlyCount(_designShop._id);
                        // 연장된 구매가 가능할때는 MaxDay를 표시
                        int iCanBuy = iMax - Global.Instance.GetInventory().GetMonthlyToday(_designShop._id) + 1;
                        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, string.Format(TableManager.String(53613), iCanBuy));
                        return;
                    }
                }

                // BuyCheck runs only after the monthly check passes and shows its own messages
                // when it rejects.
                if (BuyCheck(_designShop) == false)
                    return;

                if (_designShop._limitedType != DesignShop.LimitedType.None)
                {
                    if (_designShop._limitedType == DesignShop.LimitedType.Time)
                    {
                        // 판매 리셋 시간 확인
                        DateTime now = DateTime.UtcNow.AddHours(9);
                        // Time-limited sale: less than one second left counts as ended, and
                        // OnBuyFail then closes this popup and refreshes the shop lists.
                        TimeSpan sub = (_designShop._endTime - now);

                        if (1 > sub.TotalSeconds)
                        {
                            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60030,
                                new MsgBox.PopupMessage(OnBuyFail));
                            return;
                        }
                    }
                    else
                    {
                        // With no buy-count record the count stays 0.
                        int buyCount = 0;

                        GetShopBuyCountData count = Global.Instance.GetInventory().GetShopBuyCount(_designShop._id);
                        if (count != null)
                        {
                            buyCount = count._count;
                        }

                        string msg = string.Empty;
                        // Count-limited sales only report sold out. The other limited types also
                        // append the time left until the limit resets.
                        if (_designShop._limitedType == DesignShop.LimitedType.Count)
                        {
                            if (buyCount >= _designShop._limitedCount)
                                msg = TableManager.String(60031);
                        }
                        else if (buyCount >= _designShop._limitedCount)
                        {
                            msg = string.Format("{0}\n\n", TableManager.String(60031));

                            DateTime now = DateTime.UtcNow.AddHours(9);

                            if (_designShop._limitedTime == DesignShop.LimitedTimeType.Hour)
                            {
                                DateTime sub = count._limitTime;
                                // Hourly reset: truncating the last purchase time to the hour and
                                // adding one hour gives the next hour boundary. Example: 14:37:20
                                // becomes 15:00, so at 14:50 it shows string 60034 with
                                // TotalMinutes of 10.
                                sub = sub.AddMinutes(-sub.Minute).AddSeconds(-sub.Second).AddMilliseconds(-sub.Millisecond);
                                TimeSpan ts = (sub - now);
                                ts = ts.Add(new TimeSpan(1, 0, 0));

                                // The unit is chosen by size: under 60 seconds a fixed string,
                                // then minutes under 60, hours under 24, otherwise days. The
                                // values passed are fractional Total values.
                                if (60 > ts.TotalSeconds)
                                    msg += string.Format(TableManager.String(60035));
                                else if (60 > ts.TotalMinutes)
                                    msg += string.Format(TableManager.String(60034), ts.TotalMinutes);
                                else if (24 > ts.TotalHours)
                                    msg += string.Format(TableManager.String(60033), ts.TotalHours);
                                else
                                    msg += string.Format(TableManager.String(60032), ts.TotalDays);
                            }
                            else if (_designShop._limitedTime == DesignShop.LimitedTimeType.Day)
                            {
                                DateTime sub = count._limitTime;
                                // Daily reset: truncate the last purchase time to midnight and add
                                // one day.
                                sub = sub.AddHours(-sub.Hour).AddMinutes(-sub.Minute).AddSeconds(-sub.Second).AddMilliseconds(-sub.Millisecond);
                                TimeSpan ts = (sub - now);
                                ts = ts.Add(new TimeSpan(1, 0, 0, 0));

                                if (60 > ts.TotalSeconds)
                                    msg += string.Format(TableManager.String(60035));
                                else if (60 > ts.TotalMinutes)
                                    msg += string.Format(TableManager.String(60034), ts.TotalMinutes);
                                else if (24 > ts.TotalHours)
                                    msg += string.Format(TableManager.String(60033), ts.TotalHours);
                                else
                                    msg += string.Format(TableManager.String(60032), ts.TotalDays);
                            }
                            else if (_designShop._limitedTime == DesignShop.LimitedTimeType.Week)
                            {
                                DateTime sub = count._limitTime;
                                // Weekly reset: from midnight of the purchase day, step at least
                                // one day until a Monday. A Monday purchase resets 7 days later, a
                                // Sunday purchase the next day.
                                sub = sub.AddHours(-sub.Hour).AddMinutes(-sub.Minute).AddSeconds(-sub.Second).AddMilliseconds(-sub.Millisecond);

                                do
                                {
                                    sub = sub.AddDays(1);
                                } while (sub.DayOfWeek != DayOfWeek.Monday);
                                TimeSpan ts = (sub - now);


                                if (60 > ts.TotalSeconds)
                                    msg += string.Format(TableManager.String(60035));
                                else if (60 > ts.TotalMinutes)
                                    msg += string.Format(TableManager.String(60034), ts.TotalMinutes);
                                else if (24 > ts.TotalHours)
                                    msg += string.Format(TableManager.String(60033), ts.TotalHours);
                                else
                                    msg += string.Format(TableManager.String(60032), ts.TotalDays);
                            }
                            else if (_designShop._limitedTime == DesignShop.LimitedTimeType.Month)
                            {
                                DateTime sub = count._limitTime;
                                // Monthly reset: step at least one day until day 1, so a purchase
                                // made on the 1st resets on the 1st of the next month.
                                sub = sub.AddHours(-sub.Hour).AddMinutes(-sub.Minute).AddSeconds(-sub.Second).AddMilliseconds(-sub.Millisecond);

                                do
                                {
                                    sub = sub.AddDays(1);
                                } while (sub.Day != 1);
                                TimeSpan ts = (sub - now);

                                if (60 > ts.TotalSeconds)
                                    msg += string.Format(TableManager.String(60035));
                                else if (60 > ts.TotalMinutes)
                                    msg += string.Format(TableManager.String(60034), ts.TotalMinutes);
                                else if (24 > ts.TotalHours)
                                    msg += string.Format(TableManager.String(60033), ts.TotalHours);
                                else
                                    msg += string.Format(TableManager.String(60032), ts.TotalDays);
                            }
                        }

                        // Any message built above means the limit is reached; the purchase stops
                        // and OnBuyFail runs when the box is closed.
                        if (false == string.IsNullOrEmpty(msg))
                        {
                            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, msg,
                            new MsgBox.PopupMessage(OnBuyFail));
                            return;
                        }
                    }
                }

                // While a store purchase is in progress, Buy returns without closing the popup.
                if (0 == _designShop._sellType)
                {
                    if (Application.isMobilePlatform)
                    {
                        if (AndroidPluginManager._billingLock)
                            return;
                    }
                }

                if (0 == _designShop._sellType)
                {
                    // 인앱결제일 경우
                    if (Application.isMobilePlatform)
                    {
                        DesignShopIAP shopIAP = null;
                        // The product id depends on the platform. Another mobile platform, or an
                        // id not in the table, leaves shopIAP null, and nothing is started.
                        if (Application.platform == RuntimePlatform.Android)
						    shopIAP = TableManager.Instance.getShopIAP(_designShop._androidProductId);
                        else if(Application.platform == RuntimePlatform.IPhonePlayer)
                            shopIAP = TableManager.Instance.getShopIAP(_designShop._iosProductId);
                        
						if (shopIAP != null)
							DownLoadEnvironment(shopIAP);
                        // The in-app path returns without closing; this popup is closed at the end
                        // only on the server purchase path.
                        return;
                    }
                    else
                    {
                        // Off mobile, in-app products cannot be bought; two localized strings are
                        // joined into a short notice.
                        string msg = string.Format("{0} {1}", TableManager.String(60014), TableManager.String(50306));
                        InstanceMsg.Instance.AddMsg(msg, InstanceMsg.Position.Top, 1f);
                        return;
                    }
                }
                else
                {
                    // Paid with an in-game price: queues a WWWBuyItem request for this shop id,
                    // then falls through to close the popup.
                    WWWBuyItem wwwScript = WebConnector.Instance.Add<WWWBuyItem>();
                    wwwScript._inputParam._shopId = _designShop._id;
                    wwwScript.Req();
                }
            }
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("ProbabilityInfo"))
        {
            // Opens the probability popup on top; this popup stays open.
            PopupShopProductProbability popupObject = PopupManager.Instance.Show<PopupShopProductProbability>(PopupManager.PopupType.ShopProductProbability, Define.PopupAnimation.Open, true);

            if (null != popupObject)
                popupObject.InitPopup(_designShop);

            return;
        }
    }

    /// <summary>
    /// Keeps the product for EndEnvironment, shows the shop indicator and requests the environment
    /// config, which calls EndEnvironment when done.
    /// </summary>
    public void DownLoadEnvironment( DesignShopIAP designShopIAP )
	{
        _currentIAP = designShopIAP;
        WWWData.createShopIndicator();
        WebConfigManager.Instance.GetDownLoadEnvironment(new WebConfigManager.ResultDownLoadConfig(EndEnvironment));
    }

    public void EndEnvironment(bool isResult)
    {
        // If the download fails, only the indicator is removed and no message is shown.
        if (false == isResult)
        {
            WWWData.removeShopIndicator();
            return;
        }
        
        // 구글플레이/앱스토어 결제 차단
        string IAP_BLOCK_MSG = Global.Instance.GetEnvironmentConfig("IAP_BLOCK_MSG");
        // A non-empty IAP_BLOCK_MSG setting blocks all store purchases and is shown to the player
        // as is.
        if (0 < IAP_BLOCK_MSG.Length)
        {
            WWWData.removeShopIndicator();
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, string.Format("{0}", IAP_BLOCK_MSG));
            return;
        }

        bool canbuy_del = false;
        // IOS_BUY_DEL = 1 일 경우 스토어 로그인 여부와 관계없이 결제를 진행한다.
        string tmpIosBuy = Global.Instance.GetEnvironmentConfig("IOS_BUY_DEL");
        // Buying without a login check is allowed only when the setting is exactly "1".
        if (0 < tmpIosBuy.Length)
        {
            canbuy_del = tmpIosBuy == "1" ? true : false;
        }

        // Purchase is allowed by the first of these that holds: the IOS_BUY_DEL override, a
        // Facebook login, then game services authentication.
        bool bBuyStart = false;
        if (canbuy_del)
        {
            bBuyStart = true;
        }
        if (bBuyStart == false)
        {
            if (FacebookManager.IsLogin)
            {
                bBuyStart = true;
            }
        }

        if (bBuyStart == false)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (GameServicesManager.Instance.IsAuthenticated())
                {
                    bBuyStart = true;
                }

                // On iPhone an empty LoginID overrides successful authentication and blocks the
                // purchase.
                if (GameServicesManager.LoginID.Length == 0)
                {
                    bBuyStart = false;
                }
            }
            else
            {
                if (GameServicesManager.Instance.IsAuthenticated())
                {
                    bBuyStart = true;
                }
            }
        }

        if (bBuyStart)
        {
            // Starts the store purchase through AndroidBilling, then sets _billingLock, which
            // makes Message ignore Close and Buy. The indicator is not removed on this path.
            AndroidBilling.GetInstance().InAppBuyItem(_currentIAP._productValue);
			AndroidPluginManager._billingLock = true;
        }
        else
        {
            WWWData.removeShopIndicator();
            // 차단 메시지. 로그인이 필요하다는 팝업 메시지를 처리해줍니다.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53608, new MsgBox.PopupMessage(On53608));
        }
    }

    /// <summary>
    /// After the login-required message, closes it and opens the options popup so the player can
    /// log in.
    /// </summary>
    public void On53608(GameObject popupObj, UIButton btn)
    {
        MsgBox.Instance.Close(popupObj);

        // option 화면으로 열어 줍니다.
        PopupOption popupObject = PopupManager.Instance.Show<PopupOption>(PopupManager.PopupType.Option, Define.PopupAnimation.Open, true);
        popupObject.InitPopup();
    }

    /// <summary>
    /// Closes the message box and this popup, then refreshes any open shop and quick-shop lists so
    /// their limit or sold-out state updates.
    /// </summary>
    private void OnBuyFail(GameObject obj, UIButton btn)
    {
        MsgBox.Instance.Close(obj);
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);

        PopupShop popup = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
        if (null != popup)
        {
            popup.UpdateList(false);
        }

        PopupQuickShopList quickShopList = PopupManager.Instance.GetPopupScript<PopupQuickShopList>(PopupManager.PopupType.QuickShopList);
        if (null != quickShopList)
        {
            quickShopList.UpdateList();
        }
    }
}
