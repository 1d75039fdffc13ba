/*
 * Runs a tabbed shop popup. Awake caches labels, scroll views and a hidden two-slot row template.
 * InitPopup sets the event-currency icon, wires the row buttons, refreshes balances and opens a
 * tab. ChangeTab toggles the tab buttons and list panels, then calls UpdateList(true), which loads
 * and sorts the tab's DesignShop entries into _shopList and sizes the wrap-content list in rows of
 * _countEachLine. The wrap content calls the private UpdateList for each visible row, and it fills
 * each slot through the static UpdateShopInfo; SelectShop maps a tapped slot's name back into
 * _shopList to open a confirm popup, while Message handles close, link and tab buttons.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Derives from PopupBase and overrides Message, which receives the popup's button presses and
/// tells them apart by object name.
/// </summary>
public class PopupShop : PopupBase
{
    /// <summary>
    /// Tab values double as object names: ChangeTab finds a child named after each value from
    /// TabPackage up to Max, and Message turns a button parent's name back into a Tab, with None
    /// meaning no match.
    /// </summary>
    public enum Tab
    {
        None = 0,
        TabPackage,
        TabCash,
        TabETC,
        TabPromotion,
        TabEvent,
        Max,
    }

    /// <summary>
    /// Starts at Max, which matches no tab, until ChangeTab sets it; UpdateList picks both the shop
    /// category and the scroll view from this value.
    /// </summary>
    public Tab _curTab = Tab.Max;

    /// <summary>
    /// Balance labels refreshed by UpdateMoneyInfo; _eventMoney is the event currency box, whose
    /// sprite InitPopup sets and which ChangeTab shows only on the event tab.
    /// </summary>
    private UILabel _moneyLabel = null;
    private UILabel _cashLabel = null;
    private UILabel _ticketLabel = null;
    private UnityEngine.GameObject _eventMoney = null;
    private UILabel _eventMoneyLabel = null;

    /// <summary>
    /// _shopColItem becomes the hidden row template: a clone of the package list's Row/Col with
    /// _countEachLine shop item prefabs added in Awake, handed to the wrap-content setup for every
    /// tab.
    /// </summary>
    private UnityEngine.GameObject _prefabShopItem = null;
    private UnityEngine.GameObject _shopColItem = null;
    /// <summary>
    /// Items per row; both the row count in UpdateList and the slot index math in the row callback
    /// depend on it.
    /// </summary>
    private const int _countEachLine = 2;
    /// <summary>
    /// Holds the current tab's sorted entries; the row callback and SelectShop both index into it,
    /// so it is replaced only as part of a list rebuild.
    /// </summary>
    private List<DesignShop> _shopList = new List<DesignShop>();
    /// <summary>
    /// One scroll view per tab; each list panel is the scroll view's parent, which ChangeTab
    /// toggles on and off.
    /// </summary>
    private UIScrollView _packageScroll = null;
    private UIScrollView _cashScroll = null;
    private UIScrollView _eventScroll = null;
    private UIScrollView _etcScroll = null;
    private UIScrollView _promotionScroll = null;
    /// <summary>
    /// _tabEvent is the event tab button, hidden when the Event category is empty;
    /// _gatchaProbability is the button that opens the LINK_GACHA page.
    /// </summary>
    private UnityEngine.GameObject _tabEvent = null;
    private UnityEngine.GameObject _gatchaProbability = null;

    /// <summary>
    /// Platform-specific link pages; they stay empty on platforms other than Android and iOS, which
    /// hides Row1 and Row2 and makes their buttons do nothing.
    /// </summary>
    private string _shopRowURL1 = string.Empty;
    private string _shopRowURL2 = string.Empty;

    private void Awake()
    {
        // Each Find chain expects this exact hierarchy under the popup; a missing child throws
        // here.
        _moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
        _ticketLabel = transform.Find("Ticket").Find("Count").GetComponent<UILabel>();
        _eventMoney = transform.Find("EventMoney").gameObject;
        _eventMoneyLabel = _eventMoney.transform.Find("Count").GetComponent<UILabel>();

        _prefabShopItem = ResManager.GetObject("Prefab/Object/", "Prefab_ShopItem");

        _packageScroll = transform.Find("PackageList").Find("ScrollView").GetComponent<UIScrollView>();
        // Takes the package list's Row/Col as the template, clones it under the list panel so it
        // sits outside the scroll view, and hides the clone.
        _shopColItem = _packageScroll.transform.Find("Row").Find("Col").gameObject;
        _shopColItem = NGUITools.AddChild(_packageScroll.transform.parent.gameObject, _shopColItem);
        _shopColItem.SetActive(false);

        _cashScroll = transform.Find("CashList").Find("ScrollView").GetComponent<UIScrollView>();
        _eventScroll = transform.Find("EventList").Find("ScrollView").GetComponent<UIScrollView>();
        _etcScroll = transform.Find("EtcList").Find("ScrollView").GetComponent<UIScrollView>();
        _promotionScroll = transform.Find("PromotionList").Find("ScrollView").GetComponent<UIScrollView>();

        // Adds the shop item slots to the template; the row callback reads them as children 0 and
        // 1, so they must be the template's first children.
        for (int index = 0; index < _countEachLine; index++)
        {
            NGUITools.AddChild(_shopColItem, _prefabShopItem);
        }

        _tabEvent = transform.Find("TabEvent").gameObject;

        _gatchaProbability = transform.Find("GatchaProbability").gameObject;

        // Each link key is read with an _IOS suffix on iPhone and without it on Android; on any
        // other platform the URL stays empty and Row1 is hidden.
        if (Application.platform == RuntimePlatform.Android)
        {
            _shopRowURL1 = TableManager.GameConfig("LINK_SHOPLAW1");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _shopRowURL1 = TableManager.GameConfig("LINK_SHOPLAW1_IOS");
        }
        transform.Find("Row1").gameObject.SetActive(_shopRowURL1.Length > 0 ? true : false);

        if (Application.platform == RuntimePlatform.Android)
        {
            _shopRowURL2 = TableManager.GameConfig("LINK_SHOPLAW2");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _shopRowURL2 = TableManager.GameConfig("LINK_SHOPLAW2_IOS");
        }

        Transform rule2 = transform.Find("Row2");
        rule2.gameObject.SetActive(_shopRowURL2.Length > 0 ? true : false);
        // Row2's label text is only set when the row is shown.
        if ( _shopRowURL2.Length > 0 )
        {            
            UILabel label = rule2.Find("Label").GetComponent<UILabel>();
            label.text = TableManager.String(60039);
        }        
    }

    public void InitPopup(Tab tab)
    {
        // The event currency item id comes from the SHOP_EVENTMONEY config and must parse as an
        // int; its design entry supplies the atlas and sprite for the event money icon.
        DesignItem designItem = TableManager.Instance.GetDesignItem(int.Parse(TableManager.GameConfig("SHOP_EVENTMONEY"))); ;
        UISprite sprite = _eventMoney.GetComponent<UISprite>();
        sprite.atlas = ResManager.GetAtlas(designItem._folder, designItem._atlas);
        sprite.spriteName = designItem._image;

        // Registers SelectShop as the button handler on the row template before ChangeTab passes
        // that template to the list setup.
        SceneDirector.BuildButtonMessage(_shopColItem, this, "SelectShop");
        UpdateMoneyInfo();
        ChangeTab(tab);

        // Logs the opening with the honor name and sub-name looked up from the player's honor
        // points, then reports one shop visit to union progress.
        DesignHonor honorInfo = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        AnalyticsIntegration.Instance.LogRetention("shop_open", string.Format("{0} {1}", TableManager.String(honorInfo._name), TableManager.String(honorInfo._subName)));

        UnionManager.Instance.SendProgress(DesignUnion.Condition.Visit_Shop, 0, 1, false);
    }

    public void UpdateMoneyInfo()
    {
        // N0 adds group separators and drops decimals, so 1234567 shows as 1,234,567 in an en-US
        // culture; the cash label shows paid and event cash summed.
        _moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
        _cashLabel.text = string.Format("{0:N0}", (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash));
        _ticketLabel.text = string.Format("{0:N0}", Global.Instance._GameData._actionPoint);

        // Event money is an inventory item count, read with the same config id that InitPopup uses
        // for the icon.
        long cnt = Global.Instance.GetInventory().GetItemCount(int.Parse(TableManager.GameConfig("SHOP_EVENTMONEY")));
        _eventMoneyLabel.text = string.Format("{0:N0}", cnt);
    }

    private void InitPromotion()
    {
        // Sorts the promotion list ascending by _promotionOrder, with equal orders comparing as 0.
        List<DesignShop> _promotionList = TableManager.Instance.getShopListPromotion();
        _promotionList.Sort((DesignShop x, DesignShop y) =>
        {
            if (x._promotionOrder > y._promotionOrder)
            {
                return 1;
            }
            else if (x._promotionOrder < y._promotionOrder)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        });
    }

    /// <summary>
    /// Wrap-content callback that fills one row. realIndex is taken as absolute, so row r shows
    /// _shopList entries r*2 and r*2+1. For example, realIndex -3 fills entries 6 and 7, and with
    /// only 7 entries the second slot is hidden. Each slot is renamed to its list index, which
    /// SelectShop parses back.
    /// </summary>
    private void UpdateList(GameObject obj, int wrapIndex, int realIndex)
    {
        int realIndexTemp = Mathf.Abs(realIndex);
        int shopListIndex = realIndexTemp * _countEachLine;

        obj.name = realIndexTemp.ToString();
        Transform tf = null;

        for (int index = 0; index < _countEachLine; ++index)
        {
            tf = obj.transform.GetChild(index);
            tf.name = System.Convert.ToString(shopListIndex + index);
            // Slots are reactivated first because a reused row may have had one hidden for a short
            // last row.
            tf.gameObject.SetActive(true);

            DesignShop designShop = null;
            if (shopListIndex + index < _shopList.Count)
            {
                designShop = _shopList[shopListIndex + index];
                UpdateShopInfo(tf, designShop);
            }
            else
            {
                tf.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills one shop slot's image, name, description, price, badge and limit text from a
    /// DesignShop. It is static and works only through the slot transform, relying on the Image,
    /// ItemCardPosition, Name, Description, Free, Cost, AD, Label, Prohibition and Limit children.
    /// Each part is reset or set on every call because the slot may be reused for another entry.
    /// </summary>
    public static void UpdateShopInfo(Transform tf, DesignShop designShop)
    {
        UILabel label = null;
        UISprite sprite = null;

        sprite = tf.Find("Image").GetComponent<UISprite>();
        Transform posImageClone = tf.Find("ItemCardPosition");
        // Clears any item card left from a previous entry, since rows are reused as the list
        // scrolls.
        Util.RemoveChild(posImageClone, true);

        bool loadedImage = false;
        // Categories other than Etc and Event always count as having their image, whether that is
        // a sprite or an item card built from the item id in _image.
        if (designShop._category != (int)DesignShop.Category.Etc && designShop._category != (int)DesignShop.Category.Event)
        {
            sprite.gameObject.SetActive(true);
            if (designShop._imageType == (int)DesignShop.ImageType.Sprite)
            {
                sprite.atlas = ResManager.GetAtlas(designShop._folder, designShop._atlas);
                sprite.spriteName = designShop._image;
            }
            else if (designShop._imageType == (int)DesignShop.ImageType.Item && designShop._image.Length > 0)
            {
                sprite.gameObject.SetActive(false);
                // With ImageType.Item, _image holds a numeric item id that must parse as an int;
                // the card shows that item with its name hidden.
                DesignItem design = TableManager.Instance.GetDesignItem(int.Parse(designShop._image));
                GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
                GameObject card = NGUITools.AddChild(posImageClone.gameObject, prefab);
                ItemCard cardhelper = card.GetComponent<ItemCard>();
                Item info = new Item();
                info._designId = design._index;
                info._isCondition = true;
                cardhelper.setCard(info, BaseCard.CardType.Item_Shop_Image, false);
                cardhelper.HideName();
                BoxCollider bc = card.GetComponent<BoxCollider>();
                if (null != bc)
                {
                    bc.enabled = false;
                }
            }
            loadedImage = true;
        }
        else if (designShop._functionType != 0 || designShop._packageItem.Count > 0)
        {
            if (designShop._imageType == (int)DesignShop.ImageType.Sprite)
            {
                sprite.gameObject.SetActive(true);
                sprite.atlas = ResManager.GetAtlas(designShop._folder, designShop._atlas);
                sprite.spriteName = designShop._image;
            }
            else if (designShop._imageType == (int)DesignShop.ImageType.Item && designShop._image.Length > 0)
            {
                sprite.gameObject.SetActive(false);
                DesignItem design = TableManager.Instance.GetDesignItem(int.Parse(designShop._image));
                GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
                GameObject card = NGUITools.AddChild(posImageClone.gameObject, prefab);
                ItemCard cardhelper = card.GetComponent<ItemCard>();
                Item info = new Item();
                info._designId = design._index;
                info._isCondition = true;
                cardhelper.setCard(info, BaseCard.CardType.Item_Shop_Image, false);
                cardhelper.HideName();
                BoxCollider bc = card.GetComponent<BoxCollider>();
                if (null != bc)
                {
                    bc.enabled = false;
                }
            }
            loadedImage = true;
        }
        else
        {
            sprite.gameObject.SetActive(false);
        }

        if (designShop._category == (int)DesignShop.Category.Etc || designShop._category == (int)DesignShop.Category.Event)
        {
            if (loadedImage == false)
            {
                GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
                GameObject card = NGUITools.AddChild(posImageClone.gameObject, prefab);
                ItemCard cardhelper = card.GetComponent<ItemCard>();
                Item info = new Item();
                // The fallback card shows _itemType with the base amount plus the bonus:
                // _itemValue 100 and _itemBonusValue 20 give a count of 120.
                info._designId = designShop._itemType;
                info._count = designShop._itemValue + designShop._itemBonusValue;
                info._isCondition = true;
                cardhelper.setCard(info, BaseCard.CardType.Item_Shop_ETC, false);
                cardhelper.HideName();
                BoxCollider bc = card.GetComponent<BoxCollider>();
                if (null != bc)
                {
                    bc.enabled = false;
                }
            }
        }

        label = tf.Find("Name").GetComponent<UILabel>();
        label.text = TableManager.String(designShop._name);

        label = tf.Find("Description").GetComponent<UILabel>();
        label.text = TableManager.String(designShop._description);

        // The Free marker is always hidden here.
        Transform free = tf.Find("Free");
        free.gameObject.SetActive(false);
        if (designShop._sellType == -1) //광고
        {
            tf.Find("Cost").gameObject.SetActive(false);
            tf.Find("AD").gameObject.SetActive(true);
        }
        else
        {
            tf.Find("Cost").gameObject.SetActive(true);
            tf.Find("AD").gameObject.SetActive(false);

            label = tf.Find("Cost").Find("Label").GetComponent<UILabel>();
            sprite = tf.Find("Cost").Find("Icon").GetComponent<UISprite>();

            // A _sellType of 0 is a real-money price. The product id is chosen by platform, with
            // any platform other than iOS using the Android id, and the price text is chosen by
            // system language: KRW for Korean, JPY for Japanese, USD otherwise.
            if (designShop._sellType == 0) //IAP
            {
                sprite.gameObject.SetActive(false);

                DesignShopIAP designShopIAP = null;

                if (Application.platform == RuntimePlatform.Android)
                {
                    designShopIAP = TableManager.Instance.getShopIAP(designShop._androidProductId);
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    designShopIAP = TableManager.Instance.getShopIAP(designShop._iosProductId);
                }
                else
                {
                    designShopIAP = TableManager.Instance.getShopIAP(designShop._androidProductId);
                }

                // A missing IAP entry logs all three product ids with the shop id and platform,
                // then leaves the price blank rather than dereferencing null.
                if (designShopIAP == null)
                {
                    Log.Error(string.Format("UpdateShopInfo() designShopIAP is null - {0},{1},{2} - {3},{4}",
                        designShop._oneStoreProductId, designShop._androidProductId, designShop._iosProductId,
                        designShop._id, Application.platform.ToString()));
                    label.text = string.Empty;
                }
                else if (Application.systemLanguage == SystemLanguage.Korean)
                {
                    label.text = designShopIAP._KRW;
                }
                else if (Application.systemLanguage == SystemLanguage.Japanese)
                {
                    label.text = designShopIAP._JPY;
                }
                else
                {
                    label.text = designShopIAP._USD;
                }
            }
            else
            {
                // Any other _sellType is the item id of the currency spent. Type 99 items with
                // detail types 1, 2 and 3 use the common gold, gem and ticket icons, other items
                // use their own sprite, and _price is shown with N0 grouping.
                sprite.gameObject.SetActive(true);
                DesignItem designCost = TableManager.Instance.GetDesignItem(designShop._sellType);
                if (designCost._type == 99) //기본재화
                {
                    sprite.atlas = ResManager.GetAtlas("Common/", "Prefab_Common");
                    if (designCost._detailType == 1)
                    {
                        sprite.spriteName = "resourceicon-gold";
                    }
                    else if (designCost._detailType == 2)
                    {
                        sprite.spriteName = "resourceicon-gem";
                    }
                    else if (designCost._detailType == 3)
                    {
                        sprite.spriteName = "resourceicon-ticket";
                    }
                }
                else
                {
                    sprite.atlas = ResManager.GetAtlas(designCost._folder, designCost._atlas);
                    sprite.spriteName = designCost._image;
                }
                label.text = string.Format("{0:N0}", designShop._price);
            }
        }

        Transform labelObj = tf.Find("Label");
        // A non-empty _label selects one badge: every badge child is hidden first, then one is
        // shown.
        if (designShop._label.Length > 0)
        {
            labelObj.gameObject.SetActive(true);
            Util.ActiveChild(labelObj.gameObject, false);

            // "Honor" plus a number picks the honor badge. For "Honor12", the text after the
            // five-letter prefix parses to 12 and that honor's name is shown; the suffix must be
            // an int.
            if (designShop._label.StartsWith("Honor") == true)
            {
                Transform honor = labelObj.Find("Honor");
                if (honor != null)
                {
                    honor.gameObject.SetActive(true);
                    label = honor.Find("Label").GetComponent<UILabel>();
                    string honorIndex = designShop._label.Substring(5, designShop._label.Length - 5);
                    int honorName = int.Parse(honorIndex);
                    DesignHonor honorDesign = TableManager.Instance.GetDesignHonor(honorName);
                    label.text = TableManager.String(honorDesign._name);
                }
            }
            else
            {
                // Other labels name a badge child directly. An unmatched label falls back to the
                // Sale badge, whose text is string 60009 formatted with the label itself as {0}.
                Transform showObj = labelObj.Find(designShop._label);
                if (showObj != null)
                {
                    showObj.gameObject.SetActive(true);
                }
                else
                {
                    showObj = labelObj.Find("Sale");
                    showObj.gameObject.SetActive(true);
                    label = showObj.Find("Label").GetComponent<UILabel>();
                    label.text = string.Format(TableManager.String(60009), designShop._label);
                }
            }
        }
        else
        {
            labelObj.gameObject.SetActive(false);
        }

        // The first matching case sets the Limit box and the Prohibition overlay: monthly, camp
        // add-on, no limit, or a time or count limit.
        GameObject obj = tf.Find("Prohibition").gameObject;
        label = tf.Find("Limit").Find("Label").GetComponent<UILabel>();
        // Monthly entries show remaining claims as the table maximum minus today's count, so 30
        // and 5 give 25; the box is hidden when the inventory has no monthly data for the entry.
        if (designShop._functionType == DesignShop.FunctionType.Montyly)
        {
            obj.SetActive(false);

            GetMonthlyOutputData monthlyOutputData = Global.Instance.GetInventory().GetMonthlyData(designShop._id);

            if (monthlyOutputData != null)
            {
                label.transform.parent.gameObject.SetActive(true);

                int max = TableManager.Instance.GetShopMonthlyCount(designShop._id);
                int now = Global.Instance.GetInventory().GetMonthlyToday(designShop._id);
                label.text = string.Format(TableManager.String(60096), max - now);
            }
            else
            {
                label.transform.parent.gameObject.SetActive(false);
            }


        }
        else if (designShop._functionType == DesignShop.FunctionType.AddCamp)
        {
            obj.SetActive(false);

            // Camp entries show the remaining ticket time only while it is above zero seconds.
            double ticketRemainSec = Global.Instance.GetInventory()._campTicketRemainSec;
            if (ticketRemainSec > 0)
            {
                label.transform.parent.gameObject.SetActive(true);

                System.TimeSpan ts = System.TimeSpan.FromSeconds(ticketRemainSec);
                label.text = Util.getStrCampRemainTime(ts);
            }
            else
            {
                label.transform.parent.gameObject.SetActive(false);
            }
        }
        else if (designShop._limitedType == DesignShop.LimitedType.None)
        {
            label.transform.parent.gameObject.SetActive(false);
            obj.SetActive(false);
        }
        else
        {
            label.transform.parent.gameObject.SetActive(true);

            bool needNextCheck = false;
            if (designShop._limitedType == DesignShop.LimitedType.Time)
            {
                // _endTime is compared against UTC shifted nine hours ahead, so it must be stored
                // on that same clock. Under one second counts as ended and turns on the overlay.
                // The text then steps through under a minute, minutes, hours and days; for
                // example, 90 minutes left falls in the hours case and formats TotalHours as 1.5.
                System.DateTime now = System.DateTime.UtcNow.AddHours(9);
                System.TimeSpan dt = designShop._endTime - now;
                if (dt.TotalSeconds < 1)
                {
                    label.text = string.Format(TableManager.String(50306));
                    obj.SetActive(true);
                    needNextCheck = true;
                }
                else if (dt.TotalSeconds < 60)
                {
                    label.text = string.Format(TableManager.String(59909));
                }
                else if (dt.TotalMinutes < 60)
                {
                    label.text = string.Format(TableManager.String(59908), dt.TotalMinutes);
                }
                else if (dt.TotalHours < 24)
                {
                    label.text = string.Format(TableManager.String(59907), dt.TotalHours);
                }
                else
                {
                    label.text = string.Format(TableManager.String(59906), dt.TotalDays);
                }
            }
            else
            {
                // Count and period limits share the remaining count: the limit minus purchases,
                // clamped to 0..limit. With a limit of 3 and 5 bought, -2 clamps to 0, so the
                // entry shows as sold out with the overlay.
                int buyCount = 0;
                GetShopBuyCountData shopBuyCountData = Global.Instance.GetInventory().GetShopBuyCount(designShop._id);
                if (shopBuyCountData != null)
                {
                    buyCount = shopBuyCountData._count;
                }

                int limitedCount = designShop._limitedCount - buyCount;
                limitedCount = System.Math.Max(0, limitedCount);
                limitedCount = System.Math.Min(designShop._limitedCount, limitedCount);

                if (buyCount >= designShop._limitedCount || limitedCount < 1)
                {
                    label.text = TableManager.String(59905);
                    obj.SetActive(true);
                    needNextCheck = true;
                }
                else if (designShop._limitedType == DesignShop.LimitedType.Count)
                {
                    // Count limits use a separate string for Etc entries; the other limit types
                    // pick a string by reset period: hour, day, week or month.
                    if (designShop._category == (int)DesignShop.Category.Etc)
                    {
                        label.text = string.Format(TableManager.String(59911), limitedCount);
                    }
                    else
                    {
                        label.text = string.Format(TableManager.String(59910), limitedCount);
                    }
                }
                else
                {
                    if (designShop._limitedTime == DesignShop.LimitedTimeType.Hour)
                    {
                        label.text = string.Format(TableManager.String(59901), limitedCount);
                    }
                    else if (designShop._limitedTime == DesignShop.LimitedTimeType.Day)
                    {
                        label.text = string.Format(TableManager.String(59902), limitedCount);
                    }
                    else if (designShop._limitedTime == DesignShop.LimitedTimeType.Week)
                    {
                        label.text = string.Format(TableManager.String(59903), limitedCount);
                    }
                    else if (designShop._limitedTime == DesignShop.LimitedTimeType.Month)
                    {
                        label.text = string.Format(TableManager.String(59904), limitedCount);
                    }
                }
            }

            // needNextCheck marks the ended and sold-out cases, which are the only ones that keep
            // the Prohibition overlay on.
            if (needNextCheck == false)
            {
                obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rebuilds the current tab's list. isInit true sets up the wrap content from the row template,
    /// while false only updates the row count on the existing list. None and Max map to
    /// Category.None and set up no scroll view.
    /// </summary>
    public void UpdateList(bool isInit = false)
    {
        DesignShop.Category category = DesignShop.Category.None;
        if (_curTab == Tab.TabPackage)
        {
            category = DesignShop.Category.Package;
        }
        else if (_curTab == Tab.TabCash)
        {
            category = DesignShop.Category.Cash;
        }
        else if (_curTab == Tab.TabETC)
        {
            category = DesignShop.Category.Etc;
        }
        else if (_curTab == Tab.TabEvent)
        {
            category = DesignShop.Category.Event;
        }


        if (_curTab == Tab.TabPromotion)
        {
            _shopList = TableManager.Instance.getShopListPromotion();
            // Promotion sort: when neither entry is count-limited they order by _promotionOrder. A
            // count-limited entry with nothing left sorts after one that still has stock, and two
            // sold-out entries fall back to _promotionOrder. For example, with A at order 1 and
            // sold out and B at order 2 and not limited, A's remaining is 0, the comparison
            // returns 1 and B comes first.
            _shopList.Sort((DesignShop x, DesignShop y) =>
                            {
                                if ((x._limitedType != DesignShop.LimitedType.Count) && (y._limitedType != DesignShop.LimitedType.Count))
                                {
                                    return x._promotionOrder.CompareTo(y._promotionOrder);
                                }

                                // Purchase counts are read from the inventory on every comparison,
                                // so the order reflects purchases made up to this rebuild.
                                int buyCountX = 0;

                                if (x._limitedType == DesignShop.LimitedType.Count)
                                {
                                    GetShopBuyCountData shopBuyCountData = Global.Instance.GetInventory().GetShopBuyCount(x._id);
                                    if (shopBuyCountData != null)
                                    {
                                        buyCountX = shopBuyCountData._count;
                                    }
                                }


                                int buyCountY = 0;

                                if (y._limitedType == DesignShop.LimitedType.Count)
                                {
                                    GetShopBuyCountData shopBuyCountData = Global.Instance.GetInventory().GetShopBuyCount(y._id);
                                    if (shopBuyCountData != null)
                                    {
                                        buyCountY = shopBuyCountData._count;
                                    }
                                }


                                // For entries that are not count-limited the unclamped difference
                                // is still computed, but it is only read behind a Count check.
                                int limitedCountX = x._limitedCount - buyCountX;

                                if (x._limitedType == DesignShop.LimitedType.Count)
                                {
                                    limitedCountX = System.Math.Max(0, limitedCountX);
                                    limitedCountX = System.Math.Min(x._limitedCount, limitedCountX);
                                }

                                int limitedCountY = y._limitedCount - buyCountY;

                                if (y._limitedType == DesignShop.LimitedType.Count)
                                {
                                    limitedCountY = System.Math.Max(0, limitedCountY);
                                    limitedCountY = System.Math.Min(y._limitedCount, limitedCountY);
                                }

                                if (x._limitedType == DesignShop.LimitedType.Count &&
                                    limitedCountX < 1 &&
                                    y._limitedType == DesignShop.LimitedType.Count &&
                                    limitedCountY < 1)
                                {

                                }
                                else
                                {
                                    if (x._limitedType == DesignShop.LimitedType.Count &&
                                        limitedCountX < 1)
                                    {
                                        return 1;
                                    }
                                    else if (y._limitedType == DesignShop.LimitedType.Count &&
                                            limitedCountY < 1)
                                    {
                                        return -1;
                                    }
                                }


                                return x._promotionOrder.CompareTo(y._promotionOrder);
                            });
        }
        else
        {
            _shopList = TableManager.Instance.getShopListCategory((int)category);
            // Category tabs sort by the same rules as promotions, with _order in place of
            // _promotionOrder.
            _shopList.Sort((DesignShop x, DesignShop y) =>
                            {
                                if ((x._limitedType != DesignShop.LimitedType.Count) && (y._limitedType != DesignShop.LimitedType.Count))
                                {
                                    return x._order.CompareTo(y._order);
                                }

                                int buyCountX = 0;

                                if (x._limitedType == DesignShop.LimitedType.Count)
                                {
                                    GetShopBuyCountData shopBuyCountData = Global.Instance.GetInventory().GetShopBuyCount(x._id);
                                    if (shopBuyCountData != null)
                                    {
                                        buyCountX = shopBuyCountData._count;
                                    }
                                }


                                int buyCountY = 0;

                                if (y._limitedType == DesignShop.LimitedType.Count)
                                {
                                    GetShopBuyCountData shopBuyCountData = Global.Instance.GetInventory().GetShopBuyCount(y._id);
                                    if (shopBuyCountData != null)
                                    {
                                        buyCountY = shopBuyCountData._count;
                                    }
                                }


                                int limitedCountX = x._limitedCount - buyCountX;

                                if (x._limitedType == DesignShop.LimitedType.Count)
                                {
                                    limitedCountX = System.Math.Max(0, limitedCountX);
                                    limitedCountX = System.Math.Min(x._limitedCount, limitedCountX);
                                }

                                int limitedCountY = y._limitedCount - buyCountY;

                                if (y._limitedType == DesignShop.LimitedType.Count)
                                {
                                    limitedCountY = System.Math.Max(0, limitedCountY);
                                    limitedCountY = System.Math.Min(y._limitedCount, limitedCountY);
                                }

                                if (x._limitedType == DesignShop.LimitedType.Count && 
                                    limitedCountX < 1 && 
                                    y._limitedType == DesignShop.LimitedType.Count &&
                                    limitedCountY < 1 )
                                {

                                }
                                else
                                {
                                    if (x._limitedType == DesignShop.LimitedType.Count &&
                                        limitedCountX < 1)
                                    {
                                        return 1;
                                    }
                                    else if (y._limitedType == DesignShop.LimitedType.Count &&
                                            limitedCountY < 1)
                                    {
                                        return -1;
                                    }
                                }


                                return x._order.CompareTo(y._order);
                            });
        }

        // The row count is the entry count divided by _countEachLine, rounded up, with at least
        // one row: 5 entries give 2 plus 1 = 3 rows, and 0 entries give 1.
        int count = 0;
        count = _shopList.Count / _countEachLine;
        if (_shopList.Count % _countEachLine != 0)
        {
            count++;
        }
        count = System.Math.Max(count, 1);

        // Only the current tab's scroll view is set up or updated; the others keep the rows they
        // last had and stay hidden by ChangeTab.
        if (_curTab == Tab.TabPackage)
        {
            if (isInit)
                Util.SetupWrapContentItem(_packageScroll, _shopColItem, count, new UIWrapContent.OnInitializeItem(UpdateList));
            else
                Util.UpdateWrapContentItem(_packageScroll, count, new UIWrapContent.OnInitializeItem(UpdateList));
        }
        else if (_curTab == Tab.TabCash)
        {
            if (isInit)
                Util.SetupWrapContentItem(_cashScroll, _shopColItem, count, new UIWrapContent.OnInitializeItem(UpdateList));
            else
                Util.UpdateWrapContentItem(_cashScroll, count, new UIWrapContent.OnInitializeItem(UpdateList));
        }
        else if (_curTab == Tab.TabETC)
        {
            if (isInit)
                Util.SetupWrapContentItem(_etcScroll, _shopColItem, count, new UIWrapContent.OnInitializeItem(UpdateList));
            else
                Util.UpdateWrapContentItem(_etcScroll, count, new UIWrapContent.OnInitializeItem(UpdateList));
        }
        else if (_curTab == Tab.TabEvent)
        {
            if (isInit)
                Util.SetupWrapContentItem(_eventScroll, _shopColItem, count, new UIWrapContent.OnInitializeItem(UpdateList));
            else
                Util.UpdateWrapContentItem(_eventScroll, count, new UIWrapContent.OnInitializeItem(UpdateList));
        }
        else if (_curTab == Tab.TabPromotion)
        {
            if (isInit)
                Util.SetupWrapContentItem(_promotionScroll, _shopColItem, count, new UIWrapContent.OnInitializeItem(UpdateList));
            else
                Util.UpdateWrapContentItem(_promotionScroll, count, new UIWrapContent.OnInitializeItem(UpdateList));
        }
    }

    /// <summary>
    /// Switches tabs: sets _curTab, flips each tab button's On and Off children, shows only the
    /// matching list panel, and rebuilds that list with isInit true. Every Tab from TabPackage to
    /// TabEvent needs a child with exactly that name.
    /// </summary>
    public void ChangeTab(Tab tab)
    {
        _curTab = tab;

        Transform tf = null;
        for (Tab buttonType = Tab.TabPackage; buttonType < Tab.Max; buttonType++)
        {
            tf = this.transform.Find(buttonType.ToString()); ;
            tf.Find("On").gameObject.SetActive(buttonType == _curTab);
            tf.Find("Off").gameObject.SetActive(!(buttonType == _curTab));
        }

        _packageScroll.transform.parent.gameObject.SetActive(tab == Tab.TabPackage);
        _cashScroll.transform.parent.gameObject.SetActive(tab == Tab.TabCash);
        _etcScroll.transform.parent.gameObject.SetActive(tab == Tab.TabETC);
        _promotionScroll.transform.parent.gameObject.SetActive(tab == Tab.TabPromotion);
        _eventScroll.transform.parent.gameObject.SetActive(tab == Tab.TabEvent);
        _eventMoney.SetActive(tab == Tab.TabEvent);

        // The gacha probability button shows only when LINK_GACHA is set and the tab is not the
        // event tab.
        string url = TableManager.GameConfig("LINK_GACHA");
        if (url.Length == 0)
        {
            _gatchaProbability.SetActive(false);            
        }
        else
        {
            _gatchaProbability.SetActive(!(tab == Tab.TabEvent));
        }

        UpdateList(true);

        // The event tab button appears only when the Event category has at least one entry,
        // rechecked on every tab change.
        _tabEvent.SetActive(TableManager.Instance.getShopListCategoryCount((int)DesignShop.Category.Event) > 0 ? true : false);
    }

    /// <summary>
    /// Opens the confirm popup for a tapped slot. The button's name must be the _shopList index
    /// written by the row callback. Monthly entries get the monthly confirm, entries without
    /// package contents get the single confirm, and the rest get the package confirm, each
    /// receiving the entry and the button's object.
    /// </summary>
    private void SelectShop(UIButton btn)
    {
        int index = System.Convert.ToInt32(btn.name);
        DesignShop shopInfo = _shopList[index];

        if (shopInfo == null)
        {
            return;
        }
        else if (shopInfo._functionType == DesignShop.FunctionType.Montyly)
        {
            PopupShopMonthlyConfirm confirm = PopupManager.Instance.Show<PopupShopMonthlyConfirm>(PopupManager.PopupType.ShopMonthlyConfirm);
            confirm.InitPopup(shopInfo, btn.gameObject);
        }
        else if (shopInfo._packageItem.Count == 0)
        {
            PopupShopConfirm confirm = PopupManager.Instance.Show<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm);
            confirm.InitPopup(shopInfo, btn.gameObject);
        }
        else
        {
            PopupShopPackageConfirm confirm = PopupManager.Instance.Show<PopupShopPackageConfirm>(PopupManager.PopupType.ShopPackageConfirm);
            confirm.InitPopup(shopInfo, btn.gameObject);
        }
    }

    /// <summary>
    /// Routes buttons by object name. Close, GatchaProbability, Row1 and Row2 are fixed names; any
    /// other button counts as a tab when its parent's name matches a Tab value.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close") == true)
        {
            DesignHonor honorInfo = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            AnalyticsIntegration.Instance.LogRetention("shop_close", string.Format("{0} {1}", TableManager.String(honorInfo._name), TableManager.String(honorInfo._subName)));

            // Closing logs the honor names and requests the storage count. It then only closes the
            // popup when _isGotoGatcha is set; otherwise it fades to the DimensionFragment scene
            // when a fragment event id is positive, or to World.
            WWWGetStorageCount webConnect = WebConnector.Instance.Add<WWWGetStorageCount>();
            webConnect.Req();

            if (Global.Instance._GameData._isGotoGatcha == true)
            {
                PopupManager.Instance.Close(base.gameObject);
            }
            else if (Global.Instance._GameData._dimensionFragmentEventID > 0)
            {
                SceneDirector.ChangeScene("DimensionFragment", SceneDirector.LoadingType.Fade);
            }
            else
            {
                SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Fade);
            }
        }
        else if (btn.gameObject.name.Equals("GatchaProbability") == true)
        {
            // The link is read again here, so a config without a gacha URL makes the button do
            // nothing.
            string webPageUrl = TableManager.GameConfig("LINK_GACHA");
            if (webPageUrl.Length == 0)
            {
                return;
            }
            PopupUniWebView popupWeb = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None);
            popupWeb.InitPopup(webPageUrl);
        }
        else if (btn.gameObject.name.Equals("Row1") == true)
        {
            if (_shopRowURL1.Length == 0)
            {
                return;
            }

            PopupUniWebView popupWeb = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None);
            popupWeb.InitPopup(_shopRowURL1);
        }
        else if (btn.gameObject.name.Equals("Row2") == true)
        {
            if (_shopRowURL2.Length == 0)
            {
                return;
            }

            PopupUniWebView popupWeb = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None);
            popupWeb.InitPopup(_shopRowURL2);
        }
        else
        {
            // Tab buttons are found through their parent's name, so a button under an object named
            // TabCash switches to Tab.TabCash.
            string label = btn.transform.parent.name;
            Tab tab = Util.FindEnumValue<Tab>(label);
            if (tab != Tab.None)
            {
                ChangeTab(tab);
            }
        }
    }

    /// <summary>
    /// Sends a purchase request for shop id 1, tagged as the iOS platform, carrying a fixed receipt
    /// string.
    /// </summary>
    private void Test()
    {
        WWWBuyItem webConnect = WebConnector.Instance.Add<WWWBuyItem>();
        webConnect._inputParam._shopId = 1;

        webConnect._inputParam._ePlatForm = BuyItemParamInput.ePlatform.ios;
        webConnect._inputParam._iap = new BuyItemParamInput.IAPData();
        webConnect._inputParam._iap._strReceipt = "MIITzwYJKoZIhvcNAQcCoIITwDCCE7wCAQExCzAJBgUrDgMCGgUAMIIDcAYJKoZIhvcNAQcBoIIDYQSCA10xggNZMAoCAQgCAQEEAhYAMAoCARQCAQEEAgwAMAsCAQECAQEEAwIBADALAgEDAgEBBAMMATEwCwIBCwIBAQQDAgEAMAsCAQ4CAQEEAwIBWjALAgEPAgEBBAMCAQAwCwIBEAIBAQQDAgEAMAsCARkCAQEEAwIBAzAMAgEKAgEBBAQWAjQrMA0CAQ0CAQEEBQIDAYaiMA0CARMCAQEEBQwDMS4wMA4CAQkCAQEEBgIEUDI0NzAYAgEEAgECBBAa8V8MeU/dskPI/gLltnF4MBsCAQACAQEEEwwRUHJvZHVjdGlvblNhbmRib3gwHAIBBQIBAQQUoVbg4IBNuXYk/qcrord18mrpvaswHgIBDAIBAQQWFhQyMDE2LTExLTEwVDA3OjUzOjQ3WjAeAgESAgEBBBYWFDIwMTMtMDgtMDFUMDc6MDA6MDBaMCECAQICAQEEGQwXY29tLmVrZ2FtZXMuZGV2ZWxvcG1lbnQwRAIBBwIBAQQ81krKj4ZfOE8c4AYNGjQzBK/kiLwkFCTMHo/H6twiLpPzXrKynLUahATmVsxamXIWrTy3lVO5pqtsTOPDMFYCAQYCAQEETozBIDY86hvU/CFi97vjVi7Bx0UkCRcZkN6ERJfWLL9MdghRvvuLCTqKKF93VDHrQ7VyKkjMLGcZ8iJ49ZOJ7bVoZwdmEBrppHUftriikDCCAVACARECAQEEggFGMYIBQjALAgIGrAIBAQQCFgAwCwICBq0CAQEEAgwAMAsCAgawAgEBBAIWADALAgIGsgIBAQQCDAAwCwICBrMCAQEEAgwAMAsCAga0AgEBBAIMADALAgIGtQIBAQQCDAAwCwICBrYCAQEEAgwAMAwCAgalAgEBBAMCAQEwDAICBqsCAQEEAwIBATAMAgIGrgIBAQQDAgEAMAwCAgavAgEBBAMCAQAwDAICBrECAQEEAwIBADAWAgIGpgIBAQQNDAtpYXBfdGVzdF8wMTAbAgIGpwIBAQQSDBAxMDAwMDAwMjQ5Mzc0MDQ2MBsCAgapAgEBBBIMEDEwMDAwMDAyNDkzNzQwNDYwHwICBqgCAQEEFhYUMjAxNi0xMS0xMFQwNzo1Mzo0N1owHwICBqoCAQEEFhYUMjAxNi0xMS0xMFQwNzo1Mzo0N1qggg5lMIIFfDCCBGSgAwIBAgIIDutXh+eeCY0wDQYJKoZIhvcNAQEFBQAwgZYxCzAJBgNVBAYTAlVTMRMwEQYDVQQKDApBcHBsZSBJbmMuMSwwKgYDVQQLDCNBcHBsZSBXb3JsZHdpZGUgRGV2ZWxvcGVyIFJlbGF0aW9uczFEMEIGA1UEAww7QXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMgQ2VydGlmaWNhdGlvbiBBdXRob3JpdHkwHhcNMTUxMTEzMDIxNTA5WhcNMjMwMjA3MjE0ODQ3WjCBiTE3MDUGA1UEAwwuTWFjIEFwcCBTdG9yZSBhbmQgaVR1bmVzIFN0b3JlIFJlY2VpcHQgU2lnbmluZzEsMCoGA1UECwwjQXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMxEzARBgNVBAoMCkFwcGxlIEluYy4xCzAJBgNVBAYTAlVTMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEApc+B/SWigVvWh+0j2jMcjuIjwKXEJss9xp/sSg1Vhv+kAteXyjlUbX1/slQYncQsUnGOZHuCzom6SdYI5bSIcc8/W0YuxsQduAOpWKIEPiF41du30I4SjYNMWypoN5PC8r0exNKhDEpYUqsS4+3dH5gVkDUtwswSyo1IgfdYeFRr6IwxNh9KBgxHVPM3kLiykol9X6SFSuHAnOC6pLuCl2P0K5PB/T5vysH1PKmPUhrAJQp2Dt7+mf7/wmv1W16sc1FJCFaJzEOQzI6BAtCgl7ZcsaFpaYeQEGgmJjm4HRBzsApdxXPQ33Y72C3ZiB7j7AfP4o7Q0/omVYHv4gNJIwIDAQABo4IB1zCCAdMwPwYIKwYBBQUHAQEEMzAxMC8GCCsGAQUFBzABhiNodHRwOi8vb2NzcC5hcHBsZS5jb20vb2NzcDAzLXd3ZHIwNDAdBgNVHQ4EFgQUkaSc/MR2t5+givRN9Y82Xe0rBIUwDAYDVR0TAQH/BAIwADAfBgNVHSMEGDAWgBSIJxcJqbYYYIvs67r2R1nFUlSjtzCCAR4GA1UdIASCARUwggERMIIBDQYKKoZIhvdjZAUGATCB/jCBwwYIKwYBBQUHAgIwgbYMgbNSZWxpYW5jZSBvbiB0aGlzIGNlcnRpZmljYXRlIGJ5IGFueSBwYXJ0eSBhc3N1bWVzIGFjY2VwdGFuY2Ugb2YgdGhlIHRoZW4gYXBwbGljYWJsZSBzdGFuZGFyZCB0ZXJtcyBhbmQgY29uZGl0aW9ucyBvZiB1c2UsIGNlcnRpZmljYXRlIHBvbGljeSBhbmQgY2VydGlmaWNhdGlvbiBwcmFjdGljZSBzdGF0ZW1lbnRzLjA2BggrBgEFBQcCARYqaHR0cDovL3d3dy5hcHBsZS5jb20vY2VydGlmaWNhdGVhdXRob3JpdHkvMA4GA1UdDwEB/wQEAwIHgDAQBgoqhkiG92NkBgsBBAIFADANBgkqhkiG9w0BAQUFAAOCAQEADaYb0y4941srB25ClmzT6IxDMIJf4FzRjb69D70a/CWS24yFw4BZ3+Pi1y4FFKwN27a4/vw1LnzLrRdrjn8f5He5sWeVtBNephmGdvhaIJXnY4wPc/zo7cYfrpn4ZUhcoOAoOsAQNy25oAQ5H3O5yAX98t5/GioqbisB/KAgXNnrfSemM/j1mOC+RNuxTGf8bgpPyeIGqNKX86eOa1GiWoR1ZdEWBGLjwV/1CKnPaNmSAMnBjLP4jQBkulhgwHyvj3XKablbKtYdaG6YQvVMpzcZm8w7HHoZQ/Ojbb9IYAYMNpIr7N4YtRHaLSPQjvygaZwXG56AezlHRTBhL8cTqDCCBCIwggMKoAMCAQICCAHevMQ5baAQMA0GCSqGSIb3DQEBBQUAMGIxCzAJBgNVBAYTAlVTMRMwEQYDVQQKEwpBcHBsZSBJbmMuMSYwJAYDVQQLEx1BcHBsZSBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eTEWMBQGA1UEAxMNQXBwbGUgUm9vdCBDQTAeFw0xMzAyMDcyMTQ4NDdaFw0yMzAyMDcyMTQ4NDdaMIGWMQswCQYDVQQGEwJVUzETMBEGA1UECgwKQXBwbGUgSW5jLjEsMCoGA1UECwwjQXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMxRDBCBgNVBAMMO0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAyjhUpstWqsgkOUjpjO7sX7h/JpG8NFN6znxjgGF3ZF6lByO2Of5QLRVWWHAtfsRuwUqFPi/w3oQaoVfJr3sY/2r6FRJJFQgZrKrbKjLtlmNoUhU9jIrsv2sYleADrAF9lwVnzg6FlTdq7Qm2rmfNUWSfxlzRvFduZzWAdjakh4FuOI/YKxVOeyXYWr9Og8GN0pPVGnG1YJydM05V+RJYDIa4Fg3B5XdFjVBIuist5JSF4ejEncZopbCj/Gd+cLoCWUt3QpE5ufXN4UzvwDtIjKblIV39amq7pxY1YNLmrfNGKcnow4vpecBqYWcVsvD95Wi8Yl9uz5nd7xtj/pJlqwIDAQABo4GmMIGjMB0GA1UdDgQWBBSIJxcJqbYYYIvs67r2R1nFUlSjtzAPBgNVHRMBAf8EBTADAQH/MB8GA1UdIwQYMBaAFCvQaUeUdgn+9GuNLkCm90dNfwheMC4GA1UdHwQnMCUwI6AhoB+GHWh0dHA6Ly9jcmwuYXBwbGUuY29tL3Jvb3QuY3JsMA4GA1UdDwEB/wQEAwIBhjAQBgoqhkiG92NkBgIBBAIFADANBgkqhkiG9w0BAQUFAAOCAQEAT8/vWb4s9bJsL4/uE4cy6AU1qG6LfclpDLnZF7x3LNRn4v2abTpZXN+DAb2yriphcrGvzcNFMI+jgw3OHUe08ZOKo3SbpMOYcoc7Pq9FC5JUuTK7kBhTawpOELbZHVBsIYAKiU5XjGtbPD2m/d73DSMdC0omhz+6kZJMpBkSGW1X9XpYh3toiuSGjErr4kkUqqXdVQCprrtLMK7hoLG8KYDmCXflvjSiAcp/3OIK5ju4u+y6YpXzBWNBgs0POx1MlaTbq/nJlelP5E3nJpmB6bz5tCnSAXpm4S6M9iGKxfh44YGuv9OQnamt86/9OBqWZzAcUaVc7HGKgrRsDwwVHzCCBLswggOjoAMCAQICAQIwDQYJKoZIhvcNAQEFBQAwYjELMAkGA1UEBhMCVVMxEzARBgNVBAoTCkFwcGxlIEluYy4xJjAkBgNVBAsTHUFwcGxlIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MRYwFAYDVQQDEw1BcHBsZSBSb290IENBMB4XDTA2MDQyNTIxNDAzNloXDTM1MDIwOTIxNDAzNlowYjELMAkGA1UEBhMCVVMxEzARBgNVBAoTCkFwcGxlIEluYy4xJjAkBgNVBAsTHUFwcGxlIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MRYwFAYDVQQDEw1BcHBsZSBSb290IENBMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA5JGpCR+R2x5HUOsF7V55hC3rNqJXTFXsixmJ3vlLbPUHqyIwAugYPvhQCdN/QaiY+dHKZpwkaxHQo7vkGyrDH5WeegykR4tb1BY3M8vED03OFGnRyRly9V0O1X9fm/IlA7pVj01dDfFkNSMVSxVZHbOU9/acns9QusFYUGePCLQg98usLCBvcLY/ATCMt0PPD5098ytJKBrI/s61uQ7ZXhzWyz21Oq30Dw4AkguxIRYudNU8DdtiFqujcZJHU1XBry9Bs/j743DN5qNMRX4fTGtQlkGJxHRiCxCDQYczioGxMFjsWgQyjGizjx3eZXP/Z15lvEnYdp8zFGWhd5TJLQIDAQABo4IBejCCAXYwDgYDVR0PAQH/BAQDAgEGMA8GA1UdEwEB/wQFMAMBAf8wHQYDVR0OBBYEFCvQaUeUdgn+9GuNLkCm90dNfwheMB8GA1UdIwQYMBaAFCvQaUeUdgn+9GuNLkCm90dNfwheMIIBEQYDVR0gBIIBCDCCAQQwggEABgkqhkiG92NkBQEwgfIwKgYIKwYBBQUHAgEWHmh0dHBzOi8vd3d3LmFwcGxlLmNvbS9hcHBsZWNhLzCBwwYIKwYBBQUHAgIwgbYagbNSZWxpYW5jZSBvbiB0aGlzIGNlcnRpZmljYXRlIGJ5IGFueSBwYXJ0eSBhc3N1bWVzIGFjY2VwdGFuY2Ugb2YgdGhlIHRoZW4gYXBwbGljYWJsZSBzdGFuZGFyZCB0ZXJtcyBhbmQgY29uZGl0aW9ucyBvZiB1c2UsIGNlcnRpZmljYXRlIHBvbGljeSBhbmQgY2VydGlmaWNhdGlvbiBwcmFjdGljZSBzdGF0ZW1lbnRzLjANBgkqhkiG9w0BAQUFAAOCAQEAXDaZTC14t+2Mm9zzd5vydtJ3ME/BH4WDhRuZPUc38qmbQI4s1LGQEti+9HOb7tJkD8t5TzTYoj75eP9ryAfsfTmDi1Mg0zjEsb+aTwpr/yv8WacFCXwXQFYRHnTTt4sjO0ej1W8k4uvRt3DfD0XhJ8rxbXjt57UXF6jcfiI1yiXV2Q/Wa9SiJCMR96Gsj3OBYMYbWwkvkrL4REjwYDieFfU9JmcgijNq9w2Cz97roy/5U2pbZMBjM3f3OgcsVuvaDyEO2rpzGU+12TZ/wYdV2aeZuTJC+9jVcZ5+oVK3G72TQiQSKscPHbZNnF5jyEuAF1CqitXa5PzQCQc3sHV1ITGCAcswggHHAgEBMIGjMIGWMQswCQYDVQQGEwJVUzETMBEGA1UECgwKQXBwbGUgSW5jLjEsMCoGA1UECwwjQXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMxRDBCBgNVBAMMO0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zIENlcnRpZmljYXRpb24gQXV0aG9yaXR5AggO61eH554JjTAJBgUrDgMCGgUAMA0GCSqGSIb3DQEBAQUABIIBADxNOLDsOF+woEja2MyZEYGAAa4ya3A7xuaImYH7VRXVw+4sipyng5FQQmU3NLb5htUgqpbOQh9bbHh2KEsja7mPkC34PmzQ30ZcpepaNTfiQ3Rhov3o/sWOm81MFLxoZnGQMaRRoA0iiZjmAPLaDqESrfIaOi33b0Pk+QWKWW7ynL5Wn/8W91zdF7gL2KapuZQHpE4F0orRCgR4+k7BGa6dFwH91jKP5q75xZRauR/WgEWZbS0CCqaS00VFLylyulSnz6nxlPvuT5dEO6ZhDKN/XIMSdQMwpX7Vgs1P1Dl9Aldn6lyqO24tU5x53FOthqaJ6+gyNp+ncnK1RiXLIXs=";
        webConnect.Req();
    }

    /// <summary>
    /// Android counterpart of Test: the same shop id with a fixed product id and receipt string.
    /// </summary>
    private void TestAOS()
    {
        WWWBuyItem webConnect = WebConnector.Instance.Add<WWWBuyItem>();
        webConnect._inputParam._shopId = 1;

        webConnect._inputParam._ePlatForm = BuyItemParamInput.ePlatform.aos;
        webConnect._inputParam._iap = new BuyItemParamInput.IAPData();
        webConnect._inputParam._iap._productId = "iap_test_01";
        webConnect._inputParam._iap._strReceipt = "kojbhhkdpoediboakdhfapco.AO-J1OxXkmQrbVUC4FzFXRtkLvHbasqKBPgcRHJO0psBy1rJvzO4jcyoC80S06n8hDIaI8KEdqIgLje91ufoUz45dBBNSg6ls0asitr4QLzI2AmhqAeSuxs0RVbpqXMjqmMKqpthP8oC";
        webConnect.Req();
    }
}
