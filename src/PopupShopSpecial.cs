/*
 * Drives a special event shop popup. Awake caches the labels and builds one hidden column template
 * holding two shop item prefabs. It also shows the legal link rows only when a platform URL
 * exists, and maps each event shop list from the table to a tab in table order. InitPopup wires
 * the template's buttons to SelectShop and calls ChangeTab, which sets _curTab, rebuilds the
 * wrap-content list and refreshes the currency and countdown labels. Each list row shows
 * _countEachLine entries of _shopList, and every cell is named after its list index so that
 * SelectShop can read the item back. Message handles close, the link rows and the tab buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupShopSpecial : PopupBase
{
	/// <summary>
	/// ToString of each value ("Tab1", "Tab2") is also the name of the tab's child object, and Max
	/// bounds the loops over tabs.
	/// </summary>
	public enum Tab : int
	{
		Tab1 = 0,
		Tab2,
		Max
	}

	public Tab _curTab = Tab.Tab1;

	private UILabel _moneyLabel;
	private UILabel _cashLabel;
	private UILabel _ticketLabel;

	private UISprite _eventMoneyIcon;
	private UILabel _eventMoneyLabel;
	private UILabel _eventTimeLabel;

	private List<DesignShop> _shopList = new List<DesignShop>();
	private GameObject _prefabShopItem;
	private GameObject _shopColItem;
	/// <summary>
	/// Items per row; Awake adds this many prefab children to the template, and the row callback
	/// reads that many children by position.
	/// </summary>
	private const int _countEachLine = 2;

	/// <summary>
	/// Filled in Awake, so a tab with no event list has no key here and the TryGetValue checks skip
	/// their work.
	/// </summary>
	private Dictionary<Tab, DesignShopEventList> _shopEventList = new Dictionary<Tab, DesignShopEventList>();

	private UIScrollView _tab1Scroll;
	private UIScrollView _tab2Scroll;

	private string _shopRowURL1 = string.Empty;
	private string _shopRowURL2 = string.Empty;

	private float _time = 0f;
	private float _refreshTime = 1f;

	private void Awake()
	{
		Transform obj = null;

		_moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		_ticketLabel = transform.Find("Ticket").Find("Count").GetComponent<UILabel>();
		
		obj = transform.Find("EventMoney");
		_eventMoneyIcon = obj.Find("Icon").GetComponent<UISprite>();
		_eventMoneyLabel = obj.Find("Count").GetComponent<UILabel>();
		_eventTimeLabel = obj.Find("Label").GetComponent<UILabel>();

		_prefabShopItem = ResManager.GetObject("Prefab/Object/", "Prefab_ShopItem");

		_tab1Scroll = transform.Find("List1").Find("ScrollView").GetComponent<UIScrollView>();
		// The Col template is cloned under the scroll view's parent and hidden, so it is not shown
		// itself but can be copied into rows.
		_shopColItem = _tab1Scroll.transform.Find("Row").Find("Col").gameObject;
		_shopColItem = NGUITools.AddChild(_tab1Scroll.transform.parent.gameObject, _shopColItem);
		_shopColItem.SetActive(false);

		_tab2Scroll = transform.Find("List2").Find("ScrollView").GetComponent<UIScrollView>();

		for( int i = 0; i < _countEachLine; ++i )
		{
			NGUITools.AddChild(_shopColItem, _prefabShopItem);
		}

		if(Application.platform == RuntimePlatform.Android)
		{
			_shopRowURL1 = TableManager.GameConfig("LINK_SHOPLAW1");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_shopRowURL1 = TableManager.GameConfig("LINK_SHOPLAW1_IOS");
		}

		// Platforms other than Android and iOS keep the empty URL, so the row stays hidden.
		transform.Find("Row1").gameObject.SetActive(_shopRowURL1.Length > 0? true : false);

		if(Application.platform == RuntimePlatform.Android)
		{
			_shopRowURL2 = TableManager.GameConfig("LINK_SHOPLAW2");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_shopRowURL2 = TableManager.GameConfig("LINK_SHOPLAW2_IOS");
		}

		Transform row2 = transform.Find("Row2");
		row2.gameObject.SetActive(_shopRowURL2.Length > 0? true : false);

		if( _shopRowURL2.Length > 0 )
		{
			UILabel label = row2.Find("Label").GetComponent<UILabel>();
			label.text = TableManager.String(60039);
		}

		// Every tab is hidden first; the loop below turns back on only the tabs that get an event
		// list.
		for( Tab i = Tab.Tab1; i < Tab.Max; ++i )
		{
			transform.Find(i.ToString()).gameObject.SetActive(false);
		}

		_shopEventList.Clear();

		Tab tab = Tab.Tab1;
		List<DesignShopEventList> shopEventList = TableManager.Instance.GetShopEventList();
		// The first list goes to Tab1, the second to Tab2, and so on, and both the On and Off
		// labels get the list's tab name.
		foreach( DesignShopEventList item in shopEventList )
		{
			_shopEventList.Add(tab, item);

			obj = transform.Find(tab.ToString());
			obj.gameObject.SetActive(true);

			UILabel label = obj.Find("On").Find("Label").GetComponent<UILabel>();
			label.text = TableManager.String(item._tabName);
			label = obj.Find("Off").Find("Label").GetComponent<UILabel>();
			label.text = TableManager.String(item._tabName);

			tab++;
		}
	}

	void Update()
	{
		_time += Time.deltaTime;
		if( _time > _refreshTime )
		{
			UpdateTime();

			// Subtracting instead of zeroing keeps the overshoot: a _time of 1.02 leaves 0.02
			// toward the next tick.
			_time -= _refreshTime;
		}
	}

	public void InitPopup( Tab tab = Tab.Tab1 )
	{
		// Buttons are wired on the template before ChangeTab builds the list rows from it.
		SceneDirector.BuildButtonMessage(_shopColItem, this, "SelectShop");

		ChangeTab(tab);

		DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		AnalyticsIntegration.Instance.LogRetention("shop_open", string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName)));

		UnionManager.Instance.SendProgress(DesignUnion.Condition.Visit_Shop, 0, 1, false);
	}

	public void UpdateMoneyInfo()
	{
		_moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
		// Shows the sum of the regular and event cash fields.
		_cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
		_ticketLabel.text = string.Format("{0:N0}", Global.Instance._GameData._actionPoint);

		UpdateEventMoneyInfo();
	}

	private void UpdateTime()
	{
		if( _eventTimeLabel != null )
		{
			DesignShopEventList designShopEventList = null;
			if( _shopEventList.TryGetValue(_curTab, out designShopEventList) )
			{
				// The current time is shifted nine hours ahead of UTC before being compared with
				// _endTime.
				DateTime now = DateTime.UtcNow.AddHours(9);

				TimeSpan timeSpan = designShopEventList._endTime - now;
				// Example: 129600 seconds left (1.5 days) is over 86400, so string 59103 gets the
				// truncated value 1. 5400 seconds gives 1 hour, and anything of 60 seconds or
				// less, including a past end time, shows string 59106.
				if(timeSpan.TotalSeconds > 60*60*24)
				{
					_eventTimeLabel.text = string.Format(TableManager.String(59103), (int)(timeSpan.TotalSeconds/(60*60*24)));
				}
				else if(timeSpan.TotalSeconds > 60*60)
				{
					_eventTimeLabel.text = string.Format(TableManager.String(59104), (int)(timeSpan.TotalSeconds/(60*60)));
				}
				else if(timeSpan.TotalSeconds > 60)
				{
					_eventTimeLabel.text = string.Format(TableManager.String(59105), (int)(timeSpan.TotalSeconds/(60)));
				}
				else
				{
					_eventTimeLabel.text = TableManager.String(59106);
				}
			}
		}
	}

	private void UpdateEventMoneyInfo()
	{
		DesignShopEventList designShopEventList = null;
		if( _shopEventList.TryGetValue(_curTab, out designShopEventList) )
		{
			// The event currency icon and count come from the item named by the current tab's
			// _saleType.
			DesignItem designItem = TableManager.Instance.GetDesignItem(designShopEventList._saleType);
			long itemCount = Global.Instance.GetInventory().GetItemCount(designShopEventList._saleType);

			_eventMoneyIcon.atlas = ResManager.GetAtlas(designItem._folder, designItem._atlas);
			_eventMoneyIcon.spriteName = designItem._image; 
			_eventMoneyLabel.text = string.Format("{0:N0}", itemCount);
		}
	}

	private void UpdateList( GameObject obj, int wrapIndex, int realIndex )
	{
		// realIndex can be negative from the wrap content, so its absolute value is used as the
		// row number. Row 3 covers list indexes 6 and 7.
		int index = Mathf.Abs(realIndex);
		int startIndex = index * _countEachLine;

		obj.name = index.ToString();

		Transform tfChild = null;
		for( int i = 0; i < _countEachLine; ++i )
		{
			tfChild = obj.transform.GetChild(i);
			// SelectShop turns this name back into the index into _shopList.
			tfChild.name = Convert.ToString(startIndex + i);

			DesignShop designShop = null;
			// Cells past the end are hidden: with 5 items, row 2 shows index 4 and hides index 5.
			if( startIndex + i < _shopList.Count )
			{
				tfChild.gameObject.SetActive(true);
				
				designShop = _shopList[startIndex + i];

				PopupShop.UpdateShopInfo(tfChild, designShop); // 팝업샵의 정적 함수 공유
			}
			else
			{
				tfChild.gameObject.SetActive(false);
			}
		}
	}

	public void UpdateList(bool isInit = false)
	{
		DesignShopEventList designShopEventList = null;
		if( _shopEventList.TryGetValue(_curTab, out designShopEventList) )
		{
			_shopList = TableManager.Instance.getShopListCategory(designShopEventList._shopCategory);
			// Rows with no count limit sort by _order. For count-limited rows, what is left is the
			// limit minus the bought count, clamped to 0 through the limit. A limited row with
			// less than 1 left goes after the others. For example, a limit of 3 with 3 bought
			// leaves 0, so it sinks below an item with a smaller _order. Sold-out rows compare by
			// _order among themselves.
			_shopList.Sort((x, y) => {
				if(x._limitedType != DesignShop.LimitedType.Count && y._limitedType != DesignShop.LimitedType.Count)
				{
					return x._order.CompareTo(y._order);
				}
				else
				{
					int xcount = 0;
					if(x._limitedType == DesignShop.LimitedType.Count)
					{
						GetShopBuyCountData getShopCountData = Global.Instance.GetInventory().GetShopBuyCount(x._id);
						if(getShopCountData != null)
						{
							xcount = getShopCountData._count;
						}
					}
					
					int ycount = 0;
					if(y._limitedType == DesignShop.LimitedType.Count)
					{
						GetShopBuyCountData getShopCountData = Global.Instance.GetInventory().GetShopBuyCount(y._id);
						if(getShopCountData != null)
						{
							ycount = getShopCountData._count;
						}
					}
					
					int xcur = x._limitedCount - xcount;
					if(x._limitedType == DesignShop.LimitedType.Count)
					{
						xcur = Math.Max(0, xcur);
						xcur = Math.Min(x._limitedCount, xcur);
					}
					
					int ycur = y._limitedCount - ycount;
					if(y._limitedType == DesignShop.LimitedType.Count)
					{
						ycur = Math.Max(0, ycur);
						ycur = Math.Min(y._limitedCount, ycur);
					}
					
					if(x._limitedType == DesignShop.LimitedType.Count && 1 > xcur && y._limitedType == DesignShop.LimitedType.Count && 1 > ycur)
					{
						return x._order.CompareTo(y._order);
					}
					
					if(x._limitedType == DesignShop.LimitedType.Count && 1 > xcur)
					{
						return 1;
					}
					
					if(y._limitedType == DesignShop.LimitedType.Count && 1 > ycur)
					{
						return -1;
					}
					
					return x._order.CompareTo(y._order);
				}
			});

			int lineCount = 0;
			// Ceiling division: 5 items make 2 full rows plus one partial, so 3 rows. An empty
			// list still gets one row.
			lineCount = _shopList.Count / _countEachLine; 
			if( _shopList.Count % _countEachLine != 0 )
			{
				lineCount++;
			}
			
			lineCount = Math.Max(lineCount, 1);

			if( _curTab == Tab.Tab1 )
			{
				// With isInit the scroll is set up from the template; otherwise only the row count
				// and callback of the existing setup are updated.
				if( isInit )
				{
					Util.SetupWrapContentItem(_tab1Scroll, _shopColItem, lineCount, new UIWrapContent.OnInitializeItem(UpdateList));
				}
				else
				{
					Util.UpdateWrapContentItem(_tab1Scroll, lineCount, new UIWrapContent.OnInitializeItem(UpdateList));
				}
			}
			else if( _curTab == Tab.Tab2 )
			{
				if( isInit )
				{
					Util.SetupWrapContentItem(_tab2Scroll, _shopColItem, lineCount, new UIWrapContent.OnInitializeItem(UpdateList));
				}
				else
				{
					Util.UpdateWrapContentItem(_tab2Scroll, lineCount, new UIWrapContent.OnInitializeItem(UpdateList));
				}
			}
		}
	}

	public void ChangeTab( Tab tab )
	{
		_curTab = tab;

		Transform obj = null;
		for( Tab i = Tab.Tab1; i < Tab.Max; ++i )
		{
			obj = transform.Find(i.ToString());
			obj.Find("On").gameObject.SetActive(i == _curTab);
			obj.Find("Off").gameObject.SetActive(i != _curTab);
		}
		
		// Only the panel of the active tab is visible.
		_tab1Scroll.transform.parent.gameObject.SetActive( tab == Tab.Tab1 );
		_tab2Scroll.transform.parent.gameObject.SetActive( tab == Tab.Tab2 );

		// Every tab switch, including the first from InitPopup, rebuilds the list from scratch.
		UpdateList(true);

		UpdateMoneyInfo();
		// The countdown is refreshed at once rather than waiting for the next one-second tick in
		// Update.
		UpdateTime();
	}

	private void SelectShop(UIButton btn)
	{
		// The button's name is the list index written by the row callback.
		int index = Convert.ToInt32(btn.name);
		DesignShop designShop = _shopList[index];
		
		if(designShop == null)
		{
			return;
		}

		// Monthly items open the monthly confirmation, items with no package contents open the
		// plain confirmation, and the rest open the package confirmation. Each confirmation gets
		// the pressed button object.
		if( designShop._functionType == DesignShop.FunctionType.Montyly )
		{
			PopupShopMonthlyConfirm popup = PopupManager.Instance.Show<PopupShopMonthlyConfirm>(PopupManager.PopupType.ShopMonthlyConfirm);
			popup.InitPopup(designShop, btn.gameObject);
		}
		else
		{
			if( designShop._packageItem.Count == 0 )
			{
				PopupShopConfirm popup = PopupManager.Instance.Show<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm);
				popup.InitPopup(designShop, btn.gameObject);
			}
			else
			{
				PopupShopPackageConfirm popup = PopupManager.Instance.Show<PopupShopPackageConfirm>(PopupManager.PopupType.ShopPackageConfirm);
				popup.InitPopup(designShop, btn.gameObject);
			}
		}
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			AnalyticsIntegration.Instance.LogRetention("shopSpecial_close", string.Format("{0} {1}", TableManager.String(designHonor._name), TableManager.String(designHonor._subName)));

			// Closing sends a storage count request, then loads the DimensionFragment scene if an
			// event ID above zero is set, or World otherwise.
			WWWGetStorageCount getStorageCount = WebConnector.Instance.Add<WWWGetStorageCount>();
			getStorageCount.Req();
			
			if (Global.Instance._GameData._dimensionFragmentEventID > 0)
				SceneDirector.ChangeScene("DimensionFragment", SceneDirector.LoadingType.Fade);
			else
				SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Fade);
		}
		else if(btn.gameObject.name.Equals("Row1"))
		{
			// A hidden row has no URL, and this guard ignores presses while that is so.
			if(_shopRowURL1.Length == 0)
				return;
			
			PopupUniWebView popup = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None);
			popup.InitPopup(_shopRowURL1);
		}
		else if(btn.gameObject.name.Equals("Row2"))
		{
			if(_shopRowURL2.Length == 0)
				return;
			
			PopupUniWebView popup = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None);
			popup.InitPopup(_shopRowURL2);
		}
		else
		{
			// Any other button is taken as a tab button: its parent's name ("Tab1" or "Tab2") is
			// parsed into the Tab to switch to.
			string objName = btn.transform.parent.name;
			Tab tabName = Util.FindEnumValue<PopupShopSpecial.Tab>(objName);
			ChangeTab(tabName);
		}
	}
}
