/*
 * Runs the auction popup, which has three tabs: a buy listing, a sell listing and the player's own
 * listings, where remaining days are shown and a listing can be cancelled. InitPopup must run
 * first, because it caches every child widget, restores saved filter and grade options, and keeps
 * each label's authored text as a format string for later. Every tab, filter, grade, sort, search
 * or page change ends in RequestUpdateList, which either clears the list locally or sends a
 * WWWGetAuction request. UpdateList takes such a response, rebuilds the rows and selects the first
 * one through UpdateInformation. Button presses arrive through Message, and the OnComplete and
 * OnFail methods re-request the current page.
 */
using System;
using UnityEngine;
using System.Collections.Generic;



public class PopupAuction : PopupBase
{
	/// <summary>
	/// Must run before any other member, since it fills every widget field and the format strings
	/// that the update methods pass to string.Format. initTab defaults to the sell tab.
	/// </summary>
	public void InitPopup(eTab initTab = eTab.sell)
	{
		_mainType = (byte)Option.GetOption(Option.OptionType.AuctionMainType, 0);
		_type = Option.GetOption(Option.OptionType.AuctionType, 0);
		_subType = Option.GetOption(Option.OptionType.AuctionSubType, 0);
        
		// Each of grades 1 to 8 is stored as its own option, and a missing option reads as 1, so
		// every grade starts switched on.
		for (int i = 0; i < 8; i++)
		{
			_gradeToggle[i] = Option.GetOptionAuctionGrade(Option.OptionType.AuctionGrade, i + 1, 1) == 1 ? true : false;
		}
		
		_money = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cash = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		
		// The TabBuy node drives eTab.buy, TabSellList drives eTab.sell and TabSell drives
		// eTab.state; Message picks a tab using the same parent names.
		_tabBuyOn = transform.Find("TabBuy").Find("On").gameObject;
		_tabBuyOff = transform.Find("TabBuy").Find("Off").gameObject;
		
		_tabSellOn = transform.Find("TabSellList").Find("On").gameObject;
		_tabSellOff = transform.Find("TabSellList").Find("Off").gameObject;
		
		_tabStateOn = transform.Find("TabSell").Find("On").gameObject;
		_tabStateOff = transform.Find("TabSell").Find("Off").gameObject;
		
		_sortBuyObject = transform.Find("SortSet_Buy").gameObject;
		
		_sort1 = _sortBuyObject.transform.Find("Sort1").Find("Label").GetComponent<UILabel>();
		// Filter caption: with no filter it shows a fixed string; with a type and subtype it shows
		// the subtype's name; otherwise the main type picks string 10200 + _mainType, so main type
		// 3 reads string 10203. UpdateFilter repeats this rule.
		if (_mainType == 0 && _subType == 0)
		{
			_sort1.text = TableManager.String(54201);
		}
		else if(0 < _type && 0 < _subType)
		{
			DesignItemType itemType = TableManager.Instance.GetDesignItemType(_type, _subType);
			_sort1.text = TableManager.String(itemType._subLanguageId);
		}
		else
		{
			_sort1.text = TableManager.String(10200 + _mainType);
		}
		
		// Clearing first keeps a repeated InitPopup from stacking duplicate handlers, and both
		// handlers are empty. The label starts on a placeholder string that Search and
		// RequestUpdateList treat as no search text.
		_nameInput = _sortBuyObject.transform.Find("NameInput").GetComponent<UIInput>();
		_nameInput.onSubmit.Clear();
		EventDelegate ed = new EventDelegate(this, "OnSubmit");
		_nameInput.onSubmit.Add(ed);
		_nameInput.onChange.Clear();
		ed = new EventDelegate(this, "OnChange");
		_nameInput.onChange.Add(ed);
		_nameInput.label.text = TableManager.String(54104);
		
		// Sort widgets are stored at the index of their eSort value, so slot 0 (none) stays null
		// and UpdateSort's loops start at price_eachcount.
		_sortBuySprite[(int)eSort.price_eachcount] = _sortBuyObject.transform.Find("Price1").GetComponent<UISprite>();
		_sortBuyButton[(int)eSort.price_eachcount] = _sortBuyObject.transform.Find("Price1").GetComponent<UIButton>();
		_sortBuySpriteArrow[(int)eSort.price_eachcount] = _sortBuyObject.transform.Find("Price1").Find("Arrow").GetComponent<UISprite>();
		_sortBuySprite[(int)eSort.price] = _sortBuyObject.transform.Find("Price2").GetComponent<UISprite>();
		_sortBuyButton[(int)eSort.price] = _sortBuyObject.transform.Find("Price2").GetComponent<UIButton>();
		_sortBuySpriteArrow[(int)eSort.price] = _sortBuyObject.transform.Find("Price2").Find("Arrow").GetComponent<UISprite>();
		_sortBuySprite[(int)eSort.grade] = _sortBuyObject.transform.Find("Grade").GetComponent<UISprite>();
		_sortBuyButton[(int)eSort.grade] = _sortBuyObject.transform.Find("Grade").GetComponent<UIButton>();
		_sortBuySpriteArrow[(int)eSort.grade] = _sortBuyObject.transform.Find("Grade").Find("Arrow").GetComponent<UISprite>();
		
		_sortSellObject = transform.Find("SortSet_Sell").gameObject;
		
		_sortSellSprite[(int)eSort.price_eachcount] = _sortSellObject.transform.Find("Price1").GetComponent<UISprite>();
		_sortSellButton[(int)eSort.price_eachcount] = _sortSellObject.transform.Find("Price1").GetComponent<UIButton>();
		_sortSellSpriteArrow[(int)eSort.price_eachcount] = _sortSellObject.transform.Find("Price1").Find("Arrow").GetComponent<UISprite>();
		_sortSellSprite[(int)eSort.price] = _sortSellObject.transform.Find("Price2").GetComponent<UISprite>();
		_sortSellButton[(int)eSort.price] = _sortSellObject.transform.Find("Price2").GetComponent<UIButton>();
		_sortSellSpriteArrow[(int)eSort.price] = _sortSellObject.transform.Find("Price2").Find("Arrow").GetComponent<UISprite>();
		_sortSellSprite[(int)eSort.grade] = _sortSellObject.transform.Find("Grade").GetComponent<UISprite>();
		_sortSellButton[(int)eSort.grade] = _sortSellObject.transform.Find("Grade").GetComponent<UIButton>();
		_sortSellSpriteArrow[(int)eSort.grade] = _sortSellObject.transform.Find("Grade").Find("Arrow").GetComponent<UISprite>();
		
		// The label's authored text is kept as a format that takes the current listing count and
		// the AUCTION_RESTRICTSALE limit.
		_sortSellCount = _sortSellObject.transform.Find("CountLabel").GetComponent<UILabel>();
		_sortSellCountFormat = _sortSellCount.text;
		_sortSellCount.gameObject.SetActive(false);
		
		// Before the first list arrives, the buy-side empty notice and the nothing-selected panel
		// show, and the info panel is hidden.
		_noBuy = transform.Find("NoList_Buy").gameObject;
		_noBuy.SetActive(true);
		
		_noSell = transform.Find("NoList_Sell").gameObject;
		_noSell.SetActive(false);
		
		_noSellect = transform.Find("NoSellect").gameObject;
		_noSellect.SetActive(true);
		
		_info = transform.Find("Info").gameObject;
		_info.SetActive(false);		
		_infoBuy = _info.transform.Find("Buy").gameObject;
		_infoPrice = _info.transform.Find("Price").gameObject;
		_infoPriceLabel = _infoPrice.transform.Find("Label").GetComponent<UILabel>();
		_infoPriceLabelFormat = _infoPriceLabel.text;
		_infoCancel = _info.transform.Find("Cancel").gameObject;		
		_infoSell = _info.transform.Find("Sell").gameObject;		
		_infoCard = _info.transform.Find("PositionCard").gameObject;
		
		// Each header label's authored text is kept as a format string before UpdateInformation
		// overwrites it, so the format survives repeated selections.
		Transform topLabel = _info.transform.Find("TopLabel");
		_infoName = topLabel.Find("Name").GetComponent<UILabel>();
		_infoNameFormat = _infoName.text;
		_infoGrade = topLabel.Find("Grade").Find("Label").GetComponent<UILabel>();
		_infoGradeFormat = _infoGrade.text;
		_infoMainType = topLabel.Find("MainType").Find("Label").GetComponent<UILabel>();
		_infoMainTypeFormat = _infoMainType.text;
		_infoSubType = topLabel.Find("SubType").Find("Label").GetComponent<UILabel>();
		_infoSubTypeFormat = _infoSubType.text;
		_infoSellAble = topLabel.Find("SellInfo").gameObject;
		_infoSellAble.SetActive(false);
		_infoAuctionAble = topLabel.Find("AuctionInfo").gameObject;
		_infoAuctionAble.SetActive(false);
		_infoCurCount = topLabel.Find("InvenItem").Find("Label").GetComponent<UILabel>();
		
		
		_infoEquipScrollView = _info.transform.Find("ItemDescInfo").Find("Equip").GetComponent<UIScrollView>();
		_infoEquip = _infoEquipScrollView.transform.Find("Label").GetComponent<UILabel>();
		
		
		
		
		_list = transform.Find("PositionList").gameObject;
		_listGrid = _list.GetComponent<UIGrid>();
		// These are the row prefabs for the buy and sell tabs and for the state tab; UpdateList
		// instantiates one per listing.
		_itemBuy = ResManager.GetObject("Prefab/Object/", "Prefab_AuctionItemBuy");
		_itemSell = ResManager.GetObject("Prefab/Object/", "Prefab_AuctionItemSell");
		
		_page = transform.Find("Page").Find("Page_Number").GetComponent<UILabel>();
		_pageFormat = _page.text;
		
		// The tooltip is handed to the info card, and its panel depth is raised by this popup's
		// depth plus 5, so it draws above the popup.
		_itemDropToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		_itemDropToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
		
		UpdateMoney();
		UpdateCash();
		
		// Setting sell first means the direction reset below uses the non-buy defaults whatever
		// initTab is; UpdateTab then replaces _tab.
		_tab = eTab.sell;
		UpdateSort(eSort.price_eachcount, true);
		
		UpdateTab(initTab);
	}
	
	/// <summary>
	/// This is the single dispatcher for the popup's buttons. It keys on the button's GameObject
	/// name and, for paging and rows, on its parent's names. Branch order matters: a button whose
	/// name matches an earlier case is handled there, even if it sits inside a row.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			// Closing also sends a storage-count request, built through WebConnector and sent by
			// Req.
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			WWWGetStorageCount req = WebConnector.Instance.Add<WWWGetStorageCount>();
			req.Req();
		}
		//탭 끄기버튼
		else if (btn.gameObject.name.Equals("Off"))
		{
			// Off is the inactive half of a tab, so pressing it switches to that tab. The
			// selection is dropped and the search box returns to its placeholder, except on the
			// state tab, where it is emptied. UpdateSort with isSet resets sort directions for the
			// new tab before UpdateTab requests page 1.
			_selectedItem = null;
			_nameInput.label.text = TableManager.String(54104);
			if (btn.transform.parent.name.Equals("TabBuy"))
			{
				_tab = eTab.buy;
				UpdateSort(eSort.price_eachcount, true);
				UpdateTab(eTab.buy);
			}
			else if (btn.transform.parent.name.Equals("TabSell"))
			{
				_nameInput.label.text = string.Empty;
				_nameInput.value = string.Empty;
				_tab = eTab.state;
				UpdateSort(eSort.price_eachcount, true);
				UpdateTab(eTab.state);
			}
			else
			{
				_tab = eTab.sell;
				UpdateSort(eSort.price_eachcount, true);
				UpdateTab(eTab.sell);
			}
		}
		else if (btn.gameObject.name.Equals("Sort1"))
		{
		    // Sort1 passes the current filter triple. Sort2 passes the grade array itself, so the
		    // grade popup gets a reference to the same bool[] this class reads.
		    PopupAuctionFilter popup = PopupManager.Instance.Show<PopupAuctionFilter>(PopupManager.PopupType.AuctionFilter, Define.PopupAnimation.Open);
			popup.InitPopup(_mainType, _type, _subType);
		}
		else if (btn.gameObject.name.Equals("Sort2"))
		{
			PopupAuctionGrade popup = PopupManager.Instance.Show<PopupAuctionGrade>(PopupManager.PopupType.AuctionGrade, Define.PopupAnimation.Open);
			popup.InitPopup(_gradeToggle);
		}
		else if (btn.gameObject.name.Equals("Sort3"))
		{
			PopupAuctionEquipFilter popup = PopupManager.Instance.Show<PopupAuctionEquipFilter>(PopupManager.PopupType.AuctionEquipFilter, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		//검색하기 버튼
		else if (btn.gameObject.name.Equals("Search"))
		{
			// The search reads the input's label, not its value, so placeholder text counts as
			// input here and is mapped back to an empty search below.
			_search = _nameInput.label.text;
			
			_searchItemIdList.Clear();
			
			// Text of 15 or more characters is rejected with a message and no request is sent; the
			// id list has already been cleared.
			if (_search.Length >= 15)
			{
				InstanceMsg.Instance.AddMsg(54515, InstanceMsg.Position.Top);
				return;
			}
			
			// The placeholder becomes an empty search. An exact name match is allowed only for
			// item types 1 to 6 and is sent as the search text alone. With no exact match, the ids
			// from GetDesignItemListByName are sent alongside the text.
			if (!string.IsNullOrEmpty(_search) && _search.Equals(TableManager.String(54104)))
				_search = string.Empty;
			else
			{
				DesignItem item = TableManager.Instance.GetDesignItemByName(_search);
				if (null != item)
				{
					if (item._type != 1 && item._type != 2 && item._type != 3 && item._type != 4 && item._type != 5 && item._type != 6)
					{
						InstanceMsg.Instance.AddMsg(53619, InstanceMsg.Position.Top);
						return;
					}
				}
				else
					_searchItemIdList.AddRange(TableManager.Instance.GetDesignItemListByName(_search));
			}
			// Passing the button lets the request carry it as _reqButton.
			RequestUpdateList(1, btn);
		}
		//정렬 버튼
		else if (btn.gameObject.name.Equals("Price1"))
		{
			// Each sort button either selects a new column or, when pressed again, flips that
			// column's direction (see UpdateSort), then restarts at page 1.
			UpdateSort(eSort.price_eachcount);
			RequestUpdateList(1);
		}
		else if (btn.gameObject.name.Equals("Price2"))
		{
			UpdateSort(eSort.price);
			RequestUpdateList(1);
		}
		else if (btn.gameObject.name.Equals("Grade"))
		{
			UpdateSort(eSort.grade);
			RequestUpdateList(1);
		}
		//구매하기(판매 목록) 버튼		
		else if (btn.gameObject.name.Equals("Buy") || btn.gameObject.name.Equals("Sell"))
		{
			// Buy and Sell act on the selected listing: the buy tab looks it up in _dicItems and
			// the sell tab in _dicItems_BUY. A zero or unknown idx does nothing.
			GetAuctionPramOutPutData data = null;
			if (0L == _itemIdx ||
				(_tab == eTab.buy && !_dicItems.TryGetValue(_itemIdx, out data)) ||
				(_tab == eTab.sell && !_dicItems_BUY.TryGetValue(_itemIdx, out data)))
				return;

			// A player cannot trade on their own listing.
			if(Global.Instance._GameData._userId == data._userId)
			{
				// 자신이 거래소에 올린 아이템을 구매 (판매) 할수가 없습니다.
				InstanceMsg.Instance.AddMsg(TableManager.String(54514), InstanceMsg.Position.Center);
				
				return;
			}

			// The buy tab needs gold at least equal to the listed price; the sell tab needs the
			// inventory to hold at least the listed count of that item id.
			if (_tab == eTab.buy)
			{
				if (Global.Instance._GameData._gold < data._itemPrice)
				{
					InstanceMsg.Instance.AddMsg(TableManager.String(54503), InstanceMsg.Position.Center);
					return;
				}
			}
			else
			{
				if (Global.Instance.GetInventory().GetItemCount(data._itemId) < data._itemCount)
				{
					InstanceMsg.Instance.AddMsg(TableManager.String(54458), InstanceMsg.Position.Center);
					return;
				}
			}
			
			// Commission is the price times AUCTION_COMMISSION over 10000: with a price of 1000
			// and a config of 500, 1000 * 500 / 10000 = 50, leaving 950. Math.Round rounds halves
			// to even, so 12.5 becomes 12. Type 2 listings show the net amount outside the state
			// tab, and UpdateList and UpdateInformation repeat the same rule.
			long moneyAmount = data._itemPrice;
			long commissionAmount = (long)Math.Round((double)moneyAmount * int.Parse(TableManager.Instance.GetGameConfig("AUCTION_COMMISSION")) / 10000.0);
			long totalAmount = moneyAmount - commissionAmount;

			if (data._type == 2 && _tab != eTab.state)
				moneyAmount = totalAmount;

			//수량은 1개로 넣을것, 총 가격으로.
			PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open);
			// The sell tab opens the confirm popup as auctionBuyBUY and the buy tab as auctionBuy;
			// both pass the whole amount as a single unit.
			if (_tab == eTab.sell)
				popup.InitPopup(PopupBuySell.eType.auctionBuyBUY, moneyAmount, 1);
			else
				popup.InitPopup(PopupBuySell.eType.auctionBuy, moneyAmount, 1);
		}
		//판매할 아이템 선택하기 버튼
		else if (btn.gameObject.name.Equals("ItemSellect"))
		{
			// Listing is blocked once _sellCount, the _count of the most recent list response,
			// reaches AUCTION_RESTRICTSALE.
			int restrictsell = int.Parse(TableManager.Instance.GetGameConfig("AUCTION_RESTRICTSALE")) ;
			int thisSell = _sellCount;
			
			if(restrictsell <= thisSell)
			{
				InstanceMsg.Instance.AddMsg(54508, InstanceMsg.Position.Top);
				
				return;
			}
			
			
			PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open);
			popup.InitPopup(true);
		}
		//판매 취소 버튼
		else if (btn.gameObject.name.Equals("Cancel"))
		{
			// Cancellation is confirmed through a two-button box, and its answer arrives in
			// OnCancel.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54510, OnCancel);
		}
		else if (btn.transform.parent.name.Equals("Before"))
		{
			// Paging stays within 1 to 100, and going forward also within _maxPage; out of range
			// shows a message instead. After an empty list both values are 0, so Before and Next
			// each show the message.
			if (1 <= _curPage - 1 && _curPage - 1 <= 100)
				RequestUpdateList(_curPage - 1);
			else
				InstanceMsg.Instance.AddMsg(53587, InstanceMsg.Position.Top);
		}
		else if (btn.transform.parent.name.Equals("Next"))
		{
			if (_maxPage >= _curPage + 1 && _curPage + 1 <= 100)
				RequestUpdateList(_curPage + 1);
			else
				InstanceMsg.Instance.AddMsg(53587, InstanceMsg.Position.Top);
		}
		else if (btn.transform.parent.name.Equals("PositionCard"))
		{
			// A click on a row's item card: the card clone is named "idx,type", and its
			// grandparent is the row, which becomes the highlighted selection. A name without a
			// comma makes tmp[1] throw.
			string[] tmp = btn.gameObject.name.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			long idx = long.Parse(tmp[0]);
			byte type = byte.Parse(tmp[1]);
			UpdateInformation(idx, btn.transform.parent.parent.gameObject, type);
		}
		else if (btn.transform.parent.parent.name.Equals("PositionList"))
		{
			// A click elsewhere in a row: the row itself carries the "idx,type" name.
			string[] tmp = btn.transform.parent.name.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			long idx = long.Parse(tmp[0]);
			byte type = byte.Parse(tmp[1]);
			UpdateInformation(idx, btn.transform.parent.gameObject, type);
		}
	}
	
	/// <summary>
	/// Picks the table and the _BUY flag from _lastSelectedType instead of the tab, because the
	/// state tab holds listings of both types. The box is closed on every path. The request's
	/// category fields come from the item's design data, with both _mainType and _type taken from
	/// _type.
	/// </summary>
	public void OnCancel(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			GetAuctionPramOutPutData data = null;
			if (0L == _itemIdx ||
				(_lastSelectedType == 1 && !_dicItems.TryGetValue(_itemIdx, out data)) ||
				(_lastSelectedType == 2 && !_dicItems_BUY.TryGetValue(_itemIdx, out data)))
			{
				MsgBox.Instance.Close(popupObj);
				return;
			}
			DesignItem item = TableManager.Instance.GetDesignItem(data._itemId);
			WWWCancelAuction req = WebConnector.Instance.Add<WWWCancelAuction>();
			req._inputParam._BUY = _lastSelectedType == 2;
			req._inputParam._auctionIdx = _itemIdx;
			req._inputParam._itemId = item._index;
			req._inputParam._mainType = (byte)item._type;
			req._inputParam._type = item._type;
			req._inputParam._subType = item._detailType;
			req.Req();
		}
		MsgBox.Instance.Close(popupObj);
	}
	
	/// <summary>
	/// Success and failure both re-request the current page (-1), so the list and _sellCount
	/// reflect the server again.
	/// </summary>
	public void OnCompleteCancel()
	{
		MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54511);
		RequestUpdateList(-1);
	}
	
	public void OnFailCancel()
	{
		RequestUpdateList(-1);
	}
	
	/// <summary>
	/// Re-reads the selection with the same tab rules as the Buy and Sell button, then sends the
	/// purchase. _BUY is true on the sell tab, which matches the list request's flag.
	/// </summary>
	public void OnBuy()
	{
		GetAuctionPramOutPutData data = null;
		if (0L == _itemIdx ||
			(_tab == eTab.buy && !_dicItems.TryGetValue(_itemIdx, out data)) ||
			(_tab == eTab.sell && !_dicItems_BUY.TryGetValue(_itemIdx, out data)))
			return;
		DesignItem item = TableManager.Instance.GetDesignItem(data._itemId);
		WWWBuyAuction req = WebConnector.Instance.Add<WWWBuyAuction>();
		req._inputParam._BUY = _tab == eTab.sell;
		req._inputParam._auctionIdx = _itemIdx;
		req._inputParam._itemId = item._index;
		req._inputParam._mainType = (byte)item._type;
		req._inputParam._type = item._type;
		req._inputParam._subType = item._detailType;
		req.Req();
	}
	
	/// <summary>
	/// The success message depends on the tab; either way the current page reloads.
	/// </summary>
	public void OnCompleteBuy()
	{
        if (_tab == eTab.sell)
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54457);
		else
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54502);
		RequestUpdateList(-1);
	}

	public void OnFailBuy()
	{
		RequestUpdateList(-1);
	}
	
	/// <summary>
	/// Shows the On half of the active tab and the Off half of the others, swaps in the matching
	/// sort row, drops any search and requests page 1. The buy and sell tabs share the buy sort row
	/// and its directions.
	/// </summary>
	public void UpdateTab(eTab tab)
	{
		_tab = tab;
		
		_tabBuyOn.SetActive(_tab == eTab.buy);
		_tabBuyOff.SetActive(_tab != eTab.buy);
		
		_tabSellOn.SetActive(_tab == eTab.sell);
		_tabSellOff.SetActive(_tab != eTab.sell);
		
		_tabStateOn.SetActive(_tab == eTab.state);
		_tabStateOff.SetActive(_tab != eTab.state);
		

		_sortBuyObject.SetActive(_tab != eTab.state);
		_sortSellObject.SetActive(_tab == eTab.state);
		
		_search = string.Empty;
		_searchItemIdList.Clear();
		
		RequestUpdateList(1);
	}
	
	public void PrevPageRequestUpdateList(int requestPage)
	{
		RequestUpdateList (requestPage);
	}	

	/// <summary>
	/// A requestPage of -1 reloads the current page, or page 1 when _curPage is 0 or less, as after
	/// an empty list. With every grade off, the buy and sell tabs skip the server and clear the
	/// list through UpdateList(null); the state tab always asks the server.
	/// </summary>
	public void RequestUpdateList(int requestPage = -1, UIButton reqBtn = null)
	{
		//등급 선택X면 리스트만 갱신해서 보여준다. 단, 판매목록은 항상 리스트 갱신
		//하나라도 ON
		bool emptyList = true;
		byte grade = 0x0;
		// grade collects the switched-on grades through Util.setBit at positions 1 to 8; for
		// example, with grades 1 and 3 on, positions 1 and 3 are set.
		for (int i = 0; i < 8; i++)
		{
			if (_gradeToggle[i])
			{
				emptyList = false;
				grade = Util.setBit(grade, (i + 1));
			}
		}
		
		if (emptyList && _tab != eTab.state)
		{
			UpdateList(null);
		}
		else
		{
			// The stored search may still be the placeholder, so it is mapped to empty again here.
			string search = _search;
			if (!string.IsNullOrEmpty(search) && search.Equals(TableManager.String(54104)))
				search = string.Empty;
			WWWGetAuction req = WebConnector.Instance.Add<WWWGetAuction>();
			// _BUY is true only on the sell tab and _isBuy is false only on the state tab, so
			// together they distinguish the three lists. Sort and direction come from the buy-row
			// state on both browse tabs and from the sell-row state on the state tab.
			req._inputParam._BUY = _tab == eTab.sell;
			req._inputParam._isBuy = _tab != eTab.state;
			req._inputParam._sort = (byte)(_tab != eTab.state ? _sortBuy : _sortSell);
			req._inputParam._isAscend = _tab != eTab.state ? _sortBuyAscend[(int)_sortBuy] : _sortSellAscend[(int)_sortSell];
			req._inputParam._mainType = _mainType;
			req._inputParam._type = _type;
			req._inputParam._subType = _subType;
			req._inputParam._grade = grade;
			req._inputParam._search = search;
			req._inputParam._page = (requestPage == -1) ? ((0 >= _curPage) ? 1 : _curPage) : requestPage;
			// Page size is fixed at 8.
			req._inputParam._countPerPage = 8;
			req._reqButton = reqBtn;

			// Price and enhancement bounds come from the shared auction filter only when that
			// filter is enabled; otherwise -1 is sent for both ends.
			req._inputParam._priceMin = Global.Instance._GameData._auctionFilter._enablePrice == true ? Global.Instance._GameData._auctionFilter._minPrice : -1;
			req._inputParam._priceMax = Global.Instance._GameData._auctionFilter._enablePrice == true ? Global.Instance._GameData._auctionFilter._maxPrice : -1;
			req._inputParam._enchantMin = Global.Instance._GameData._auctionFilter._enableUpgrade == true ? Global.Instance._GameData._auctionFilter._minUpgrade : -1;
			req._inputParam._enchantMax = Global.Instance._GameData._auctionFilter._enableUpgrade == true ? Global.Instance._GameData._auctionFilter._maxUpgrade : -1;
			req._inputParam._magicType = (byte)Global.Instance._GameData._auctionFilter._enchantFilter;
			
			req._inputParam._searchItemIdList.AddRange(_searchItemIdList);
			req.Req();
		}
	}
	
	/// <summary>
	/// Rebuilds the rows from a response; a null response or an empty list counts as no results.
	/// Rows are destroyed immediately and both lookup tables cleared first, so UpdateInformation
	/// can no longer find listings from the old page.
	/// </summary>
	public void UpdateList(GetAuctionParamOutput response)
	{
		for (int i = 0; i < _itemList.Count; i++)
			DestroyImmediate(_itemList[i]);
		
		_itemList.Clear();
		_dicItems.Clear();
		_dicItems_BUY.Clear();
		
		// Empty case: the notice for the current side shows and the info panel closes. The state
		// tab still shows 0 against the limit. The page label reads 1/1 while _curPage and
		// _maxPage are stored as 0.
		if(null == response || 1 > response._listData.Count)
		{
			if (_tab != eTab.state)
			{
                _noBuy.SetActive(true);
				_noSell.SetActive(false);
			}
			else
			{
                _noBuy.SetActive(false);
				_noSell.SetActive(true);
			}
			
			UpdateInformation(0);
			
			if (_tab == eTab.state)
			{
				_sortSellCount.text = string.Format(_sortSellCountFormat, 0, int.Parse(TableManager.Instance.GetGameConfig("AUCTION_RESTRICTSALE")));
				_sortSellCount.gameObject.SetActive(true);
			}
			else
				_sortSellCount.gameObject.SetActive(false);
				
			_curPage = 0;
			_maxPage = 0;
			_page.text = string.Format(_pageFormat, (_curPage == 0) ? 1 : _curPage, (_maxPage == 0) ? 1 : _maxPage);
			
			return;
		}
		
		_noBuy.SetActive(false);
		_noSell.SetActive(false);
		
		// firstIdx tracks the first listing with a nonzero idx, which becomes the selection after
		// the loop.
		long firstIdx = 0L;
		GameObject firstItemObj = null;
		byte firstType = 1;
		
		GameObject itemPrefab = _tab != eTab.state ? _itemBuy : _itemSell;
		
		GameObject itemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		
		foreach (GetAuctionPramOutPutData elem in response._listData)
		{
			// Type 1 listings go to _dicItems and all other types to _dicItems_BUY; Dictionary.Add
			// throws if an idx repeats within one table.
			if (elem._type == 1)
				_dicItems.Add(elem._idx, elem);
			else
				_dicItems_BUY.Add(elem._idx, elem);
			
			GameObject item = NGUITools.AddChild(_list, itemPrefab);
			_itemList.Add(item);
			// Message parses this "idx,type" name when the row is clicked.
			item.name = string.Format("{0},{1}", elem._idx, elem._type);
			
			if (0L == firstIdx)
			{
				firstIdx = elem._idx;
				firstItemObj = item;
				firstType = elem._type;
			}
			
			long moneyAmount = elem._itemPrice;
			long commissionAmount = (long)Math.Round((double)moneyAmount * int.Parse(TableManager.Instance.GetGameConfig("AUCTION_COMMISSION")) / 10000.0);
			long totalAmount = moneyAmount - commissionAmount;

			if (elem._type == 2 && _tab != eTab.state)
				moneyAmount = totalAmount;

			//가격
			long unitPrice = (long)Math.Ceiling(moneyAmount / (double)elem._itemCount);
			
			Transform infoObj = item.transform.Find("Info");
			
			GameObject itemCardObj = item.transform.Find("PositionCard").gameObject;
			GameObject itemCardClone = NGUITools.AddChild(itemCardObj, itemCard);
			itemCardClone.name = string.Format("{0},{1}", elem._idx, elem._type);
			ItemCard card = itemCardClone.GetComponent<ItemCard>();
			Item cardItem = new Item();
			cardItem._designId = elem._itemId;
			cardItem._count = elem._itemCount;
			cardItem._isCondition = true;
			cardItem._enchantLevel = elem._enchantLevel;
			cardItem._magicId = elem._magicId;
			cardItem._magicClientId = elem._magicClientId;
			card.setCard(cardItem, BaseCard.CardType.Item_Normal);

			UILabel label = infoObj.Find("Price").GetComponent<UILabel>();
			// Each new row's label still holds the prefab's authored format, so it is formatted in
			// place once per row.
			label.text = string.Format(label.text, moneyAmount);
			
			if (_tab != eTab.state)
			{
				label = infoObj.Find("UnitPrice").GetComponent<UILabel>();
				label.text = string.Format(label.text, unitPrice);
			}
			else
			{
				label = infoObj.Find("Label").GetComponent<UILabel>();
                // Remaining days are the registration time plus AUCTION_SALESPERIOD days, minus
                // the current UTC time shifted by 9 hours. TimeSpan.Days truncates, and the result
                // is raised to at least 1, so 2.7 days shows 2 and 0.4 days or an expired listing
                // shows 1.
                int remaintime = (elem._registerTime.AddDays(int.Parse(TableManager.Instance.GetGameConfig("AUCTION_SALESPERIOD"))) - DateTime.UtcNow.AddHours(9)).Days;
				remaintime = Math.Max(1, remaintime);
				label.text = string.Format(label.text, remaintime);

				// On the state tab, type 1 listings show the Sell marker on a plain background,
				// and other types show the Buy marker on a green-outlined one.
				if (elem._type == 1)
				{
					infoObj.Find("Sell").gameObject.SetActive(true);
					infoObj.Find("Buy").gameObject.SetActive(false);
					infoObj.Find("Background").GetComponent<UISprite>().spriteName = "box-blackbase-70op";
				}
				else
				{
					infoObj.Find("Sell").gameObject.SetActive(false);
					infoObj.Find("Buy").gameObject.SetActive(true);
					infoObj.Find("Background").GetComponent<UISprite>().spriteName = "box-blackbase-green-outline";
				}
			}
			
			// Routes the row's button presses to Message.
			SceneDirector.BuildButtonMessage(item, this, "Message");
		}
		
		_listGrid.enabled = true;
		
		// _sellCount takes the response's _count on every tab, and ItemSellect checks it against
		// the limit.
		_sellCount = response._count;
		//판매상태
		if (_tab == eTab.state)
		{
			_sortSellCount.text = string.Format(_sortSellCountFormat, _sellCount, int.Parse(TableManager.Instance.GetGameConfig("AUCTION_RESTRICTSALE")));
			_sortSellCount.gameObject.SetActive(true);
		}
		else
			_sortSellCount.gameObject.SetActive(false);
		
		// The page label shows 1 in place of a zero page or zero page count.
		_curPage = response._page;
		_maxPage = response._maxPage;
		_page.text = string.Format(_pageFormat, (_curPage == 0) ? 1 : _curPage, (_maxPage == 0) ? 1 : _maxPage);
		
		UpdateInformation(firstIdx, firstItemObj, firstType);
	}
	
	/// <summary>
	/// Selects listing itemIdx of the given type (1 for _dicItems, 2 for _dicItems_BUY) and fills
	/// the info panel. A null selectedItem drops the old highlight. A zero or unknown idx shows the
	/// nothing-selected panel instead. _itemIdx and _lastSelectedType are stored before this check,
	/// and later Buy or Cancel presses check them again.
	/// </summary>
	public void UpdateInformation(long itemIdx, GameObject selectedItem = null, byte type = 1)
	{
		_itemIdx = itemIdx;
		if (null == selectedItem && null != _selectedItem)
		{
			_selectedItem.transform.Find("Sellect").gameObject.SetActive(false);
			_selectedItem = null;
		}
		
		_lastSelectedType = type;
		
		GetAuctionPramOutPutData data = null;
		if (0L == itemIdx ||
			(type == 1 && !_dicItems.TryGetValue(itemIdx, out data)) ||
			(type == 2 && !_dicItems_BUY.TryGetValue(itemIdx, out data)))
		{
			_noSellect.SetActive(true);
			_info.SetActive(false);
			return;
		}

		// Only the row passed in gets the Sellect highlight; the previous row's highlight is
		// switched off first.
		if (null != selectedItem)
		{
			if (null != _selectedItem)
			{
				_selectedItem.transform.Find("Sellect").gameObject.SetActive(false);
			}
			
			_selectedItem = selectedItem;
			
			_selectedItem.transform.Find("Sellect").gameObject.SetActive(true);
		}
		
		_noSellect.SetActive(false);
		
		_infoSellAble.SetActive(false);
		_infoAuctionAble.SetActive(false);
		
		// The previous info card is removed with Destroy, which takes effect at frame end, and its
		// list is cleared before a fresh card is added.
		foreach (GameObject elem in _itemCardList)
			Destroy(elem);
		
		_itemCardList.Clear();
		
		Transform clone = NGUITools.AddChild(_infoCard, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard")).transform;
		_itemCardList.Add(clone.gameObject);
		clone.name = "ItemCard";
		ItemCard card = clone.GetComponent<ItemCard>();
		
		DesignItem itemInfo = TableManager.Instance.GetDesignItem(data._itemId);
		// The name, grade and type labels and the tooltip card are filled only when the design
		// item exists; the price and buttons below are set either way.
		if (null != itemInfo)
		{
			DesignItemGrade gradeInfo = TableManager.Instance.GetDesignItemGrade(itemInfo._grade);
			DesignItemType typeInfo = TableManager.Instance.GetDesignItemType(itemInfo._type, itemInfo._detailType);
			
			Item ti = new Item();
			ti._designId = data._itemId;
			ti._count = data._itemCount;
			ti._isCondition = true;
			ti._enchantLevel = data._enchantLevel;
			ti._magicId = data._magicId;
			ti._magicClientId = data._magicClientId;
			card.setCard(ti, BaseCard.CardType.Item_Normal, false, _itemDropToolTip);
			
			_infoName.text = string.Format(_infoNameFormat, TableManager.String(itemInfo._name));
			_infoGrade.text = string.Format(_infoGradeFormat, TableManager.String(gradeInfo._name));
			_infoMainType.text = string.Format(_infoMainTypeFormat, TableManager.String(typeInfo._mainLanguageId));
			_infoSubType.text = string.Format(_infoSubTypeFormat, TableManager.String(typeInfo._subLanguageId));
			// A sale price of 0 shows the SellInfo marker, and _banAuction equal to 1 shows the
			// AuctionInfo marker; both were hidden above.
			if (itemInfo._salePrice == 0)
				_infoSellAble.SetActive(true);
			if (itemInfo._banAuction == 1)
				_infoAuctionAble.SetActive(true);
			// Shows how many of this item id the inventory holds.
			_infoCurCount.text = string.Format(TableManager.String(52605), Global.Instance.GetInventory().GetItemCount(data._itemId));

			_infoEquip.text = TableManager.Instance.GetEquipAbilityLanguage(ti, false);
			// ResetPosition scrolls the ability text back to its start after the text changes.
			_infoEquipScrollView.ResetPosition();
		}
		
		// Uses the same net-price rule as Message and UpdateList.
		long moneyAmount = data._itemPrice;
		long commissionAmount = (long)Math.Round((double)moneyAmount * int.Parse(TableManager.Instance.GetGameConfig("AUCTION_COMMISSION")) / 10000.0);
		long totalAmount = moneyAmount - commissionAmount;

		if (data._type == 2 && _tab != eTab.state)
			moneyAmount = totalAmount;

		_infoPriceLabel.text = string.Format(_infoPriceLabelFormat, moneyAmount);
		
		// Buy shows only on the buy tab and Sell only on the sell tab; the state tab replaces the
		// price with Cancel.
		_infoBuy.SetActive(_tab != eTab.state && _tab == eTab.buy);		
		_infoSell.SetActive(_tab != eTab.state && _tab == eTab.sell);
		_infoPrice.SetActive(_tab != eTab.state);
		_infoCancel.SetActive(_tab == eTab.state);
		
		_info.SetActive(true);
	}
	
	public void UpdateMoney()
	{
		// N0 groups thousands with no decimals under the current culture, so 1234567 shows as
		// 1,234,567 with comma grouping.
		_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}
	
	public void UpdateCash()
	{
		// Shows the sum of _cash and _eventCash.
		_cash.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
	}

	/// <summary>
	/// Stores the new filter and saves it to options, so InitPopup restores it next time. It then
	/// redraws the Sort1 caption by the same rule as InitPopup, drops any search and requests page
	/// 1.
	/// </summary>
	public void UpdateFilter(byte mainType, int type, int subType)
	{
		_mainType = mainType;
		_type = type;
		_subType = subType;
		
		Option.SetOption(Option.OptionType.AuctionMainType, (int)_mainType);
		Option.SetOption(Option.OptionType.AuctionType, _type);
		Option.SetOption(Option.OptionType.AuctionSubType, _subType);
		if (_mainType == 0 && _subType == 0)
		{
			_sort1.text = TableManager.String(54201);
		}
		else if(0 < _type && 0 < _subType)
		{
			DesignItemType itemType = TableManager.Instance.GetDesignItemType(_type, _subType);
			_sort1.text = TableManager.String(itemType._subLanguageId);
		}
		else
		{
			_sort1.text = TableManager.String(10200 + _mainType);
		}
		_search = string.Empty;
		_searchItemIdList.Clear();
		
		RequestUpdateList(1);
	}

	/// <summary>
	/// Equipment filter values live in Global's _auctionFilter, which RequestUpdateList reads, so
	/// only a reload is needed.
	/// </summary>
	public void UpdateEquipFilter()
	{
	    RequestUpdateList(1);
	}
	
	/// <summary>
	/// Keeps the passed array itself, not a copy, and saves each grade as 1 or 0. The array needs
	/// at least 8 entries, because the loops here and in RequestUpdateList read indexes 0 to 7.
	/// </summary>
	public void UpdateGrade(bool[] gradeToggle)
	{
		_gradeToggle = gradeToggle;
		
		for (int i = 0; i < 8; i++)
		{
			Option.SetOptionAuctionGrade(Option.OptionType.AuctionGrade, i + 1, _gradeToggle[i] ? 1 : 0);
		}
		
		_search = string.Empty;
		_searchItemIdList.Clear();
		
		RequestUpdateList(1);
	}

	/// <summary>
	/// With isSet, directions reset: on the buy tab all buy-row columns ascend; on any other tab
	/// the two price columns descend and grade ascends; the sell row always resets to ascending.
	/// Without isSet, picking the current column flips its direction, while a new column keeps its
	/// stored direction. The chosen column then turns yellow, the rest gray, and each arrow shows
	/// tri-up for ascending or tri for descending.
	/// </summary>
	public void UpdateSort(eSort sort, bool isSet = false)
	{
		if (isSet)
		{
			if (_tab == eTab.buy)
			{
				_sortBuyAscend[(int)eSort.price_eachcount] = true;
				_sortBuyAscend[(int)eSort.price] = true;
				_sortBuyAscend[(int)eSort.grade] = true;
			}
			else
			{
				_sortBuyAscend[(int)eSort.price_eachcount] = false;
				_sortBuyAscend[(int)eSort.price] = false;
				_sortBuyAscend[(int)eSort.grade] = true;
			}
			_sortSellAscend[(int)eSort.price_eachcount] = true;
			_sortSellAscend[(int)eSort.price] = true;
			_sortSellAscend[(int)eSort.grade] = true;
		}
		
		eSort lastType = _tab != eTab.state ? _sortBuy : _sortSell;
		bool[] ascend = _tab != eTab.state ? _sortBuyAscend : _sortSellAscend;
		UISprite[] sprite = _tab != eTab.state ? _sortBuySprite : _sortSellSprite;
		UIButton[] button = _tab != eTab.state ? _sortBuyButton : _sortSellButton;
		UISprite[] spriteArrow = _tab != eTab.state ? _sortBuySpriteArrow : _sortSellSpriteArrow;
		
		// isSameType is taken before _sortBuy or _sortSell is overwritten.
		bool isSameType = lastType == sort;
		
		if (_tab != eTab.state)
			_sortBuy = sort;
		else
			_sortSell = sort;
		
		if (!isSet && isSameType)
		{
			if (_tab != eTab.state)
				_sortBuyAscend[(int)sort] = !_sortBuyAscend[(int)sort];
			else
				_sortSellAscend[(int)sort] = !_sortSellAscend[(int)sort];
		}
		
		lastType = _tab != eTab.state ? _sortBuy : _sortSell;
		ascend = _tab != eTab.state ? _sortBuyAscend : _sortSellAscend;
		
		for (int i = (int)eSort.price_eachcount; i < (int)eSort.max; i++)
		{
			if ((int)lastType == i)
			{
				sprite[i].spriteName = "subbt01-yellow";
				button[i].normalSprite = "subbt01-yellow";
			}
			else
			{
				sprite[i].spriteName = "subbt01-gray";
				button[i].normalSprite = "subbt01-gray";
			}
		}
		
		for (int i = (int)eSort.price_eachcount; i < (int)eSort.max; i++)
		{
			if(ascend[i])
			{
				spriteArrow[i].spriteName = "tri-up";
			}
			else
			{
				spriteArrow[i].spriteName = "tri";
			}
		}
	}
	
	/// <summary>
	/// Returns silently unless the inventory item, its design data and its type entry all exist. It
	/// then requests an auction price for that item, including its enhancement and magic fields.
	/// BUY sets the request's _BUY flag, and reqBtn travels as _reqButton.
	/// </summary>
	public void SellItem(long itemIdx, UIButton reqBtn, bool BUY=false)
	{
		Item item = Global.Instance.GetInventory().GetItemData(itemIdx);
		if (null == item) 
			return;
		DesignItem itemInfo = item.getDesignData();
		if (null == itemInfo) 
			return;
		DesignItemType typeInfo = TableManager.Instance.GetDesignItemType(itemInfo._type, itemInfo._detailType);
		if (null == typeInfo) 
			return;
		
		WWWGetAuctionPrice req = WebConnector.Instance.Add<WWWGetAuctionPrice>();
		req._inputParam._BUY = BUY;
		req._inputParam._itemIdx = itemIdx;
		req._inputParam._itemId = item._designId;
		req._inputParam._mainType = (byte)itemInfo._type;
		req._inputParam._type = itemInfo._type;
		req._inputParam._subType = itemInfo._detailType;
		req._inputParam._enchantLevel = item._enchantLevel;
		req._inputParam._magicId = item._magicId;
		req._inputParam._magicClientId = item._magicClientId;
		req._reqButton = reqBtn;
		req.Req();
	}

	/// <summary>
	/// Both input handlers are registered in InitPopup and do nothing; a search runs only from the
	/// Search button.
	/// </summary>
	public void OnSubmit()
	{
	}
	
	public void OnChange()
	{
	}

	#region SELECT OPTION
	
	/// <summary>
	/// buy and sell are the two browse tabs and state is the player's own listings. With none or
	/// max, UpdateTab shows no tab's On half.
	/// </summary>
	public enum eTab
	{
		none = 0,
		buy,
		sell,
		state, //판매 상태
		
		max,
	}
	
	/// <summary>
	/// The values double as indexes into the sort arrays, which are sized max. UpdateSort's loops
	/// cover price_eachcount to grade, and the value is sent as the request's sort byte.
	/// </summary>
	public enum eSort
	{
		none = 0,
		price_eachcount,
		price,
		grade,
		
		max,
	}
	#endregion
	
	#region PRIVATE MEMBER VARIABLES	
	eTab _tab = eTab.sell;
	
	/// <summary>
	/// Sort column for the buy row, which the buy and sell tabs share, and for the sell row, which
	/// the state tab uses.
	/// </summary>
	eSort _sortBuy = eSort.price_eachcount;
	eSort _sortSell = eSort.price_eachcount;
	
	//오름차순, 내림차순
	bool[] _sortBuyAscend = new bool[(int)eSort.max];
	/// <summary>
	/// Indexed by eSort; true means ascending.
	/// </summary>
	bool[] _sortSellAscend = new bool[(int)eSort.max];
	
	UILabel _money;
	UILabel _cash;
	
	GameObject _tabBuyOn;
	GameObject _tabBuyOff;
	GameObject _tabSellOn;
	GameObject _tabSellOff;
	GameObject _tabStateOn;
	GameObject _tabStateOff;
	
	UILabel _sort1;
	UIInput _nameInput;
	
	UISprite[] _sortBuySprite = new UISprite[(int)eSort.max];
	UIButton[] _sortBuyButton = new UIButton[(int)eSort.max];
	UISprite[] _sortBuySpriteArrow = new UISprite[(int)eSort.max];
	GameObject _sortBuyObject;
	
	UISprite[] _sortSellSprite = new UISprite[(int)eSort.max];
	UIButton[] _sortSellButton = new UIButton[(int)eSort.max];
	UISprite[] _sortSellSpriteArrow = new UISprite[(int)eSort.max];
	GameObject _sortSellObject;
	UILabel _sortSellCount;
	string _sortSellCountFormat = string.Empty;
	/// <summary>
	/// Count from the last list response, checked against AUCTION_RESTRICTSALE.
	/// </summary>
	int _sellCount = 0;
	
	GameObject _noBuy;
	GameObject _noSell;
	
	GameObject _noSellect;
	
	GameObject _info;
	GameObject _infoBuy;
	GameObject _infoPrice;
	UILabel _infoPriceLabel;
	string _infoPriceLabelFormat = string.Empty;
	GameObject _infoCancel;
	GameObject _infoSell;
	GameObject _infoCard;
	UILabel _infoName;
	string _infoNameFormat = string.Empty;
	UILabel _infoGrade;
	string _infoGradeFormat = string.Empty;
	UILabel _infoMainType;
	string _infoMainTypeFormat = string.Empty;
	UILabel _infoSubType;
	string _infoSubTypeFormat = string.Empty;
	GameObject _infoSellAble;
	GameObject _infoAuctionAble;
	UILabel _infoCurCount;
	UIScrollView _infoEquipScrollView;
	UILabel _infoEquip;
	
	GameObject _list;
	List<GameObject> _itemList = new List<GameObject>();
	UIGrid _listGrid;
	GameObject _itemBuy;
	GameObject _itemSell;
	
	/// <summary>
	/// The current page's listings, keyed by listing idx: type 1 in _dicItems and other types in
	/// _dicItems_BUY.
	/// </summary>
	Dictionary<long, GetAuctionPramOutPutData> _dicItems = new Dictionary<long, GetAuctionPramOutPutData>();
	Dictionary<long, GetAuctionPramOutPutData> _dicItems_BUY = new Dictionary<long, GetAuctionPramOutPutData>();
	
	UILabel _page;
	string _pageFormat = string.Empty;
	/// <summary>
	/// Set to 0 after an empty response, which RequestUpdateList(-1) turns into page 1.
	/// </summary>
	int _curPage = 1;
	int _maxPage = 1;
	
	/// <summary>
	/// The row object currently highlighted, or null.
	/// </summary>
	GameObject _selectedItem = null;
	
	byte _mainType = 0;
	int _type = 0;
	int _subType = 0;
	string _search = string.Empty;
    /// <summary>
    /// Ids from GetDesignItemListByName, filled only when the search text matched no item name
    /// exactly.
    /// </summary>
    List<int> _searchItemIdList = new List<int>();
	
	/// <summary>
	/// Grades 1 to 8 sit at indexes 0 to 7; UpdateGrade replaces this array with the one passed in.
	/// </summary>
	bool[] _gradeToggle = new bool[8];
	
	/// <summary>
	/// Card objects in the info panel, destroyed on each new selection.
	/// </summary>
	List<GameObject> _itemCardList = new List<GameObject>();
	
	/// <summary>
	/// The selected listing's idx; 0 means nothing is selected.
	/// </summary>
	long _itemIdx = 0L;
	ItemCardDropToolTip _itemDropToolTip = null;
	/// <summary>
	/// 1 or 2, choosing which table the selection lives in; OnCancel relies on it.
	/// </summary>
	byte _lastSelectedType = 1;
	#endregion	
}
