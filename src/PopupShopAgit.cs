/*
 * Shows the shop entries of category 151 as a two-column wrapping scroll list, plus gold, cash,
 * ticket and event-coin counts and up to two optional link rows. Awake caches the labels, builds a
 * hidden row template holding two shop-item prefabs, and picks link URLs for Android or iOS.
 * InitPopup connects clicks on the template to SelectShop and then calls ChangeTab, which reloads
 * and sorts the list and refreshes the currency labels. Each item slot is named after its index in
 * _shopList, and SelectShop reads that name back to choose which confirm popup to open. Message
 * handles closing, the link rows and tab switches.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupShopAgit : PopupBase
{
	/// <summary>
	/// Replaced on every UpdateList call; slot names hold indices into this list, so the rows must
	/// be rebuilt whenever it changes.
	/// </summary>
	private List<DesignShop> _shopList = new List<DesignShop>();
	/// <summary>
	/// Both URLs stay empty on any platform other than Android and iOS, which hides Row1 and Row2
	/// and makes their click handlers return early.
	/// </summary>
	private string _shopRowURL1 = string.Empty;
	private string _shopRowURL2 = string.Empty;

	public enum Tab
	{
		TabAgit = 0,
		
		Max
	}
	public Tab _curTab = Tab.TabAgit;

	private UILabel 	_moneyLabel;
	private UILabel		_cashLabel;
    private UILabel     _ticketLabel;

    //이벤트 재화 아이콘 
    private UISprite _eventMoneyIcon;
    private UILabel _eventMoneyLabel;
    private UILabel _eventTimeLabel;

	private GameObject	_prefabShopItem;
    private GameObject _shopColItem;
	/// <summary>
	/// Items per scroll row: Awake adds this many prefab children to the template, and the row
	/// callback reads this many children back.
	/// </summary>
	private const int _countEachLine = 2;

	UIScrollView _tab1Scroll;
    UIScrollView _tab2Scroll;

    /// <summary>
    /// Update calls UpdateTime once this many seconds have built up, and UpdateTime is empty here.
    /// </summary>
    private float _refreshTime = 1.0f;

    private float _time;
	
	private const int 	_agitCategoryId = 151;
    private const int _coinIconCategoryId = 1433;

    void Awake()
	{
        UILabel label = null;
        _moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
        _ticketLabel = transform.Find("Ticket").Find("Count").GetComponent<UILabel>();

        //이벤트 재화 
        Transform trnEventMoney = transform.Find("EventMoney");
        _eventMoneyIcon = trnEventMoney.Find("Icon").GetComponent<UISprite>();
        _eventMoneyLabel = trnEventMoney.Find("Count").GetComponent<UILabel>();
        _eventTimeLabel = trnEventMoney.Find("Label").GetComponent<UILabel>();

		_prefabShopItem = ResManager.GetObject("Prefab/Object/", "Prefab_ShopItem");

		_tab1Scroll = transform.Find("List1").Find("ScrollView").GetComponent<UIScrollView>();
		// The "Col" object is cloned under the scroll view's parent and hidden, and the clone
		// serves as the row template for the wrap content.
		_shopColItem = _tab1Scroll.transform.Find("Row").Find("Col").gameObject;
		_shopColItem = NGUITools.AddChild(_tab1Scroll.transform.parent.gameObject, _shopColItem);
		_shopColItem.SetActive(false);

		_tab2Scroll = transform.Find("List2").Find("ScrollView").GetComponent<UIScrollView>();

		// Each pass adds one shop-item prefab to the template, so a row holds _countEachLine
		// slots.
		for (int row = 0; row < _countEachLine; ++row)
		{
			NGUITools.AddChild(_shopColItem, _prefabShopItem);
		}

        if ( Application.platform == RuntimePlatform.Android )
            _shopRowURL1 = TableManager.GameConfig("LINK_SHOPLAW1");
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
            _shopRowURL1 = TableManager.GameConfig("LINK_SHOPLAW1_IOS");

        // The link row is visible only when a URL was found for this platform.
        transform.Find("Row1").gameObject.SetActive(_shopRowURL1.Length > 0 ? true : false);

        if ( Application.platform == RuntimePlatform.Android )
            _shopRowURL2 = TableManager.GameConfig("LINK_SHOPLAW2");
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
            _shopRowURL2 = TableManager.GameConfig("LINK_SHOPLAW2_IOS");

        Transform rowTransform2 = transform.Find("Row2");
        rowTransform2.gameObject.SetActive(_shopRowURL2.Length > 0 ? true : false);
        if (_shopRowURL2.Length > 0)
        {
            label = rowTransform2.Find("Label").GetComponent<UILabel>();
            label.text = TableManager.String(60039);
        }

        Transform tab1Transform = transform.Find("Tab1");
        tab1Transform.gameObject.SetActive(true);

        label = tab1Transform.Find("On").Find("Label").GetComponent<UILabel>();
        label.text = TableManager.String(106812);//길드 거점

        label = tab1Transform.Find("Off").Find("Label").GetComponent<UILabel>();
        label.text = TableManager.String(106812);//길드 거점
    }

    void Update()
    {
        _time += Time.deltaTime;
        // Subtracting instead of resetting keeps the leftover time: 1.02 accumulated triggers
        // UpdateTime and leaves 0.02.
        if ( _time > _refreshTime )
        {
            UpdateTime();
            _time -= _refreshTime;
        }
    }

    public void InitPopup(Tab tab = Tab.TabAgit)
	{
		// Runs before ChangeTab, which builds the scroll rows from the _shopColItem template.
		SceneDirector.BuildButtonMessage(_shopColItem, this, "SelectShop");

		ChangeTab(tab);

		DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		AnalyticsIntegration.Instance.LogRetention( "shop_open", string.Format( "{0} {1}", TableManager.String( designHonor._name ), TableManager.String( designHonor._subName ) ) );

        UnionManager.Instance.SendProgress(DesignUnion.Condition.Visit_Shop, 0, 1);
    }

	public void UpdateMoneyInfo()
	{
		_moneyLabel.text = string.Format( "{0:N0}", Global.Instance._GameData._gold);
        // The cash figure is paid cash plus event cash added together.
        _cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
        _ticketLabel.text = string.Format("{0:N0}", Global.Instance._GameData._actionPoint);
        UpdateEventMoneyInfo();
    }

    private void UpdateTime()
    {
    }

    void UpdateEventMoneyInfo()
    {
        DesignItem designItem = TableManager.Instance.GetDesignItem(_coinIconCategoryId);
        // Both the icon and the count come from the item with id 1433.
        var totalCount = Global.Instance.GetInventory().GetItemCount(_coinIconCategoryId);

        _eventMoneyIcon.atlas = ResManager.GetAtlas(designItem._folder, designItem._atlas);
        _eventMoneyIcon.spriteName = designItem._image;
        _eventMoneyLabel.text = string.Format("{0:N0}", totalCount);
    }

	private void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		// realIndex can be negative, so its absolute value is used: realIndex -3 gives row 3, data
		// indices 6 and 7, and the two slots are named "6" and "7".
		int index = Mathf.Abs(realIndex);
		int dataIndex = index * _countEachLine;

		obj.name = index.ToString();

		Transform trnItem = null;

		for (int i = 0; i < _countEachLine; ++i)
		{
			trnItem = obj.transform.GetChild(i);

			trnItem.name = System.Convert.ToString(dataIndex + i);

			DesignShop designShop = null;

			// Slots past the end of the list are hidden; with 5 items, row 2 shows item 4 and
			// hides its second slot.
			if (dataIndex + i < _shopList.Count)
			{
				trnItem.gameObject.SetActive(true);

				designShop = _shopList[dataIndex + i];

				PopupShop.UpdateShopInfo(trnItem, designShop);
			}
			else
			{
				trnItem.gameObject.SetActive(false);
			}
		}
	}

    public void UpdateList(bool isInit = false)
    {
        _shopList = TableManager.Instance.getShopListCategory(_agitCategoryId);
        // Items without a count limit keep table order; count-limited items that are sold out sink
        // behind the rest. Remaining stock is limitedCount minus the bought count (0 when no
        // purchase record exists), clamped to between 0 and limitedCount. Example: a limit of 3
        // with 3 bought leaves 0, so that item sorts after any other item whatever its _order.
        _shopList.Sort((x, y) => {
            if (x._limitedType != DesignShop.LimitedType.Count && y._limitedType != DesignShop.LimitedType.Count)
            {
                return x._order.CompareTo(y._order);
            }

            int xBuyCount = 0;
            if (x._limitedType == DesignShop.LimitedType.Count)
            {
                GetShopBuyCountData xShopData = Global.Instance.GetInventory().GetShopBuyCount(x._id);
                if (xShopData != null)
                    xBuyCount = xShopData._count;
            }

            int yBuyCount = 0;
            if (y._limitedType == DesignShop.LimitedType.Count)
            {
                GetShopBuyCountData yShopData = Global.Instance.GetInventory().GetShopBuyCount(y._id);
                if (yShopData != null)
                    yBuyCount = yShopData._count;
            }

            int xLeftCount = x._limitedCount - xBuyCount;
            if (x._limitedType == DesignShop.LimitedType.Count)
            {
                xLeftCount = System.Math.Max(0, xLeftCount);
                xLeftCount = System.Math.Min(x._limitedCount, xLeftCount);
            }

            int yLeftCount = y._limitedCount - yBuyCount;
            if (y._limitedType == DesignShop.LimitedType.Count)
            {
                yLeftCount = System.Math.Max(0, yLeftCount);
                yLeftCount = System.Math.Min(y._limitedCount, yLeftCount);
            }

            // When both items are sold out they fall back to _order, which keeps the comparison
            // consistent.
            if (x._limitedType == DesignShop.LimitedType.Count && 1 > xLeftCount && y._limitedType == DesignShop.LimitedType.Count && 1 > yLeftCount)
            {
                return x._order.CompareTo(y._order);
            }
            else
            {
                // 하나만 재고가 없을 때는 재고 없는 것이 뒤로 가도록
                if (x._limitedType == DesignShop.LimitedType.Count && 1 > xLeftCount)
                {
                    return 1;
                }
                if (y._limitedType == DesignShop.LimitedType.Count && 1 > yLeftCount)
                {
                    return -1;
                }
            }

            return x._order.CompareTo(y._order);
        });

		int shopListCount = 0;
		// Row count is the item count divided by 2, rounded up: 5 items give 2 rows plus 1, so 3.
		// The divisor matches _countEachLine.
		shopListCount = _shopList.Count / 2;
		if ( _shopList.Count % 2 != 0 )
		{
			++shopListCount;
		}
		// An empty list still gets one row, and both of its slots are hidden by the row callback.
		shopListCount = System.Math.Max(shopListCount, 1);

		if (_curTab == Tab.TabAgit)
		{
			// ChangeTab always passes true, so the rows are rebuilt with SetupWrapContentItem;
			// other callers refresh the existing rows with the new count.
			if (isInit)
			{
				Util.SetupWrapContentItem(_tab1Scroll, _shopColItem, shopListCount, UpdateList);
			}
			else
			{
				Util.UpdateWrapContentItem(_tab1Scroll, shopListCount, UpdateList);
			}
		}

	}

	public void ChangeTab(Tab tab)
	{
		_curTab = tab;

		// Only TabAgit shows the List1 container.
		_tab1Scroll.transform.parent.gameObject.SetActive(tab == Tab.TabAgit);

		UpdateList(true);
		UpdateMoneyInfo();
        UpdateTime();
	}

	private void SelectShop(UIButton btn)
	{
		// The button name is the data index assigned in the row callback, so this reads _shopList
		// at the position the clicked slot displays.
		int index = System.Convert.ToInt32(btn.name);

		DesignShop designShop = this._shopList[index];
		if ( designShop == null )
			return;

		// Monthly entries are checked first; of the rest, entries with an empty _packageItem list
		// get the single-item confirm and all others get the package confirm.
		if ( designShop._functionType == DesignShop.FunctionType.Montyly )
		{
			PopupShopMonthlyConfirm popup = PopupManager.Instance.Show<PopupShopMonthlyConfirm>(PopupManager.PopupType.ShopMonthlyConfirm, Define.PopupAnimation.Open, true);
			popup.InitPopup( designShop, btn.gameObject );
		}
		else if (designShop._packageItem.Count == 0)
		{
			PopupShopConfirm popup = PopupManager.Instance.Show<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm, Define.PopupAnimation.Open, true);
			popup.InitPopup( designShop, btn.gameObject );
		}
		else
		{
			PopupShopPackageConfirm popup = PopupManager.Instance.Show<PopupShopPackageConfirm>(PopupManager.PopupType.ShopPackageConfirm, Define.PopupAnimation.Open, true);
			popup.InitPopup( designShop, btn.gameObject );
		}
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			AnalyticsIntegration.Instance.LogRetention( "shopAgit_close", string.Format( "{0} {1}", TableManager.String( designHonor._name ), TableManager.String( designHonor._subName ) ) );

            // Closing requests the storage count and then loads the GuildAgit scene with a fade.
            WWWGetStorageCount web = WebConnector.Instance.Add<WWWGetStorageCount>();
            web.Req();

            SceneDirector.ChangeScene("GuildAgit", SceneDirector.LoadingType.Fade);
            return ;
		}
        if (btn.gameObject.name.Equals("Row1"))
        {
            // Redundant with the row being hidden when the URL is empty, but it keeps an empty URL
            // from opening the web view.
            if (_shopRowURL1.Length == 0)
                return;

            PopupUniWebView popup = PopupManager.Instance.Show<PopupUniWebView>(
                                        PopupManager.PopupType.WebView,
                                        Define.PopupAnimation.None,
                                        true);
            popup.InitPopup(_shopRowURL1, null);
            return;
        }
        if (btn.gameObject.name.Equals("Row2"))
        {
            if (_shopRowURL2.Length == 0)
                return;

            PopupUniWebView popup = PopupManager.Instance.Show<PopupUniWebView>(
                                        PopupManager.PopupType.WebView,
                                        Define.PopupAnimation.None,
                                        true);
            popup.InitPopup(_shopRowURL2, null);
            return;
        }
        
		else
		{
			// Any other button is read as a tab: its parent's name is converted to a Tab value and
			// that tab is loaded.
			string name = btn.transform.parent.name;
			Tab tab = Util.FindEnumValue<Tab>(name);

			ChangeTab(tab);
		}
	}
}
