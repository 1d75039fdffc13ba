/*
 * Lets the player pick inventory items into a fixed grid of 60 sell slots and sell them in one
 * request. Items come from a cloned inventory list, by tap or by drag onto a trigger. Single items
 * go straight into a slot, and stacks go through a divide popup whose result returns through
 * resultDevide. A copy goes into the first empty slot, and its count is taken off the clone list;
 * tapping a slot returns that count. Every slot change runs UpdateSelectedItem, which redraws the
 * cards, the running total price and the full flag. Sell leads to a confirmation popup, and onSell
 * then sends the filled slots in batches.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;


public class PopupItemSell : PopupBase
{
	/// <summary>
	/// Three columns by twenty rows gives the 60 slots that UpdateSelectedItem, onReleaseSell and
	/// endSell loop over.
	/// </summary>
	const int		nSellColCount = 3;
	const int		nSellRowCount = 20;
	
	private ItemList					_listScript;
	private ItemCardToolTip				_itemToolTip;
	private PopupItemDivide				_dividePopup;
	
	/// <summary>
	/// The 60 slot cards in row order; a slot whose _data is null is empty.
	/// </summary>
	private List<ItemCard>				_sellList = new List<ItemCard>();
	/// <summary>
	/// Set by getTotalSellPrice when all 60 slots are filled; it blocks taps in SelectItem.
	/// </summary>
	private bool						_isMaxCount;

	/// <summary>
	/// The Sell button that is passed on as the request's _reqButton; it is stored only once the
	/// confirmation popup is opened.
	/// </summary>
	private UIButton					_btn;
	private long 						_sellPrice;

	public void InitPopup()
	{
		GameObject go = NGUITools.AddChild(transform.Find ("PositionList").gameObject, ResManager.GetObject ("Prefab/Object/", "Prefab_ItemList"));
		go.name = "ItemList";
		
		UIGrid rowGrid = transform.Find("Info").Find("ItemList").Find("RowGrid").GetComponent<UIGrid>();
		UIGrid colGrid = transform.Find("Info").Find("ItemList").Find("RowGrid").Find("ColGrid").GetComponent<UIGrid>();
		
		// Builds one row of three slot cards and wires each to onReleaseSell before the row is
		// copied.
		for( int i = 0; i < 3; ++i )
		{
			GameObject sell_item_go = NGUITools.AddChild(colGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
			sell_item_go.name = string.Format("itemCard{0}", i + 1);
			SceneDirector.BuildButtonMessage(sell_item_go, this, "onReleaseSell");
		}

		ItemSellTrigger t = transform.Find("PositionTrigger").gameObject.AddComponent<ItemSellTrigger>();
		t._delegate = SelectDragItem;

		// 3열 채우기
		colGrid.Reposition();

		// 20줄까지 채우기
		UIScrollView _scroll = transform.Find("Info").Find("ItemList").GetComponent<UIScrollView>();
		// The first row already exists, so 19 copies give 20 rows.
		for(int i = 0; i < (nSellRowCount -1); ++i )
		{
			NGUITools.AddChild(rowGrid.gameObject, colGrid.gameObject);
		}
		rowGrid.Reposition();
		_scroll.ResetPosition();

		// Reads the slots back out of the grid, row by row, so _sellList order matches the order
		// on screen.
		foreach( Transform rt in rowGrid.transform )
		{
			foreach( Transform ct in rt )
			{
				_sellList.Add(ct.GetComponent<ItemCard>());
			}
		}
		
		_itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
		
		_listScript = go.AddComponent<ItemList> ();
		_listScript._toolTipScript = _itemToolTip;
		// The list shows a cloned inventory, so counts can move into the sell slots without
		// changing real inventory data.
		_listScript._isCloneInventory = true;
		_listScript.init( BaseCard.CardType.Item_Sell_SelectItem, 7, 1, SelectItem, false,0,0,0,0);
		
		UIPanel panel = this.gameObject.GetComponent<UIPanel> ();
		_listScript.getScrollView ().panel.depth = panel.depth + _listScript.getScrollView ().panel.depth;
		// The tooltip depth is raised by the list's final depth, and the duplicate panel sits two
		// steps above the tooltip.
		_listScript._toolTipScript._panelDepth += _listScript.getScrollView ().panel.depth;
		
		UIPanel duplicate = transform.Find ("PositionList").Find ("PositionDuplicate").GetComponent<UIPanel> ();
		duplicate.depth = _listScript._toolTipScript._panelDepth + 2;

		UpdateSelectedItem();
	}
	
	public void SelectItem( UIButton btn, BaseObject data )
	{
		if(null == btn)
			return;
		
		Item item = data as Item;
		if( item == null )
			return;
		
		if( item.getDesignData()._salePrice == 0 )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, "invalid Sale Type");
			return;
		}
		
		// Only tapping checks the full flag; with drag, a full grid is handled by addSelectedItem
		// doing nothing when no slot is empty.
		if( _isMaxCount )
		{
			InstanceMsg.Instance.AddMsg(53738, InstanceMsg.Position.Top, 1f);
            return;	
		}
		
		// 재료 1개 체크
		if( item._count < 1 )
			return;
		
		// A single item is added at once; a stack opens the divide popup, but only if none has
		// been opened yet.
		if( item._count < 2 )
		{
			addSelectedItem(item.Copy());
		}
		else if( null == _dividePopup )	//분해연출
		{
			_dividePopup = PopupManager.Instance.Show<PopupItemDivide>(PopupManager.PopupType.ItemDivide, Define.PopupAnimation.Open);
			_dividePopup.InitPopup(item, resultDevide);
		}
	}
	
	public void SelectDragItem(Item itemData)
	{
		if(itemData == null)
			return;
		
		if( itemData.getDesignData()._salePrice == 0 )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, "invalid Sale Type");
			return;
		}
		
		// 재료 1개 체크
		if( itemData._count < 1 )
			return;
		
		if( itemData._count < 2 )
		{
			addSelectedItem(itemData.Copy());
		}
		else if( null == _dividePopup )	//분해연출
		{
			_dividePopup = PopupManager.Instance.Show<PopupItemDivide>(PopupManager.PopupType.ItemDivide, Define.PopupAnimation.Open);
			_dividePopup.InitPopup(itemData, resultDevide);
		}
	}

	public void resultDevide(Item resultItem)
	{
		// Empty or zero-count results add nothing, but the list is reinitialized in every case to
		// clear the selection left by the divide step.
		if(resultItem != null && resultItem._count > 0)
		{
			addSelectedItem(resultItem.Copy());
		}
		
		// 디바이드 하고 난 후 선택 박스에 있는 아이템 선택된걸로 다시 넣으면서 선택이 풀림 100%
		// 선택 풀린 템 초기화 된 상태로 다시 리스트 갱신 
		getItemList().initList(false, true);
	}
	
	private void addSelectedItem(Item itemData)
	{	
		ItemCard card = null;
		// Fills the first empty slot; when none is empty the item is dropped and the clone list
		// keeps its count.
		foreach( ItemCard slot in _sellList )
		{
			if(slot._data == null)
			{
				card = slot;
				break;
			}
		}
		
		if( null != card )
		{
			card._data = itemData;
			// Takes the slot's full count off the clone list, so the same units can't be picked
			// twice.
			_listScript.delClonetem(itemData, (int)itemData._count);
			UpdateSelectedItem();
		}
	}
	
	private void delSelectedItem(Item itemData)
	{
		ItemCard card = null;
		foreach( ItemCard slot in _sellList )
		{
			// Matches by reference, so only the copy stored in a slot is found.
			if(itemData == slot._data)
			{
				card = slot;
				break;
			}	
		}

		if( null != card )
		{
			// Gives the count back to the clone list before the slot is emptied.
			_listScript.addCloneItem(itemData, (int)itemData._count);
			card._data = null;
			UpdateSelectedItem();
		}
	}

	private void UpdateSelectedItem()
	{
		for(int i=0; i<nSellColCount*nSellRowCount; ++i)
		{
			ItemCard card = _sellList[i];
			if(card._data != null)
				card.setCard(card._data, BaseCard.CardType.Item_Sell_Selected, false, null);
			else
				card.setCard(null, BaseCard.CardType.Item_Sell_Selected, false, null);
		}

		getTotalSellPrice();
		// Re-sorting with the max filter refreshes the list so that every tab's items show again.
		_listScript.onSortAndFilter(ItemListSort.listFilter.max);	// 장비탭에서 재료리스트, ... 장비만 보이는 현상이 발생
	}

	private void onReleaseSell(UIButton btn )
	{
		//터치한 슬롯 삭제
		_listScript.GetSelectedDictionary().Clear();
		
		for( int i = 0; i < nSellColCount*nSellRowCount; ++i )
		{
			if(btn.name.Equals(string.Format("itemCard{0}", i)))
			{
				ItemCard ic = btn.gameObject.GetComponent<ItemCard>();
				if(null != ic)
				{
					Item item = ic._data as Item;
					if(item != null)
					{
						delSelectedItem(item);
					}
				}
				break;
			}
		}
	}
	
	public ObjectList getItemList()
	{
		return _listScript;
	}
	
	public override void Message( UIButton btn )
	{
		// Cleared on every press, so a stale Sell button is never passed on to a later request.
		_btn = null;
		
		if( btn.gameObject.name.Equals("Sell"))		//판매하기
		{
			if(!ExistSellItem())
				return;
			
			int noticeMsgId = ConfirmSellList();
			// Enchanted or magic items first show a warning box, and the confirmation popup opens
			// only after onWarring gets Yes.
			if(noticeMsgId > 0)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, noticeMsgId, onWarring);
			}
			else
			{
				_btn = btn;
				
				PopupBuySell confirmPopup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open);
				confirmPopup.InitPopup(PopupBuySell.eType.itemSell, _sellPrice, 205 );
			}
		}
		else if(btn.gameObject.name.Equals("Back") || btn.gameObject.name.Equals("Close")) //닫기
		{
			GameObject pg = PopupManager.Instance.GetPopup(PopupManager.PopupType.ItemInfo);
			if(null != pg)
			{
				PopupItemInfo script = pg.gameObject.GetComponent<PopupItemInfo>();
				if(null != script)
					script.OnSellBack();
			}
			
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
	
	private int ConfirmSellList()
	{
		int noticeMsgId = 0;
		
		foreach(ItemCard ic in _sellList)
		{
			if(ic.getState())
			{
				Item item = ic._data as Item;
				// The enchant warning outranks the magic one for the same item, and the scan stops
				// at the first item that gets either.
				if(0 < item._enchantLevel)
				{
					noticeMsgId = 53654;	//강화 장비 확인 문구
				}
				else if(0 < item._magicId)
				{
					noticeMsgId = 53655;	//마법 장비 확인 문구
				}
				
				if(0 < noticeMsgId)
					break;
			}
		}
		
		return noticeMsgId;
	}
	
	public void onWarring( GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			_btn = btn;
				
			PopupBuySell confirmPopup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open);
			confirmPopup.InitPopup(PopupBuySell.eType.itemSell, _sellPrice, 205);
		}
		MsgBox.Instance.Close(popupObj);
	}

	public void onSell()
	{
		List<Item> list = null;
		List<SellItemParamInput.SellData> sellList = new List<SellItemParamInput.SellData>();
		
		foreach(ItemCard ic in _sellList)
		{
			// Filled slots go into batches of 12: a new batch starts when the current one holds a
			// multiple of 12, so 25 items make batches of 12, 12 and 1.
			if(ic.getState() && ( ic._data as Item)._count > 0)
			{
				bool newlist = false;
				if(null == list)
				{
					newlist = true;
				}
				else if(list.Count % 12 == 0)
				{
					newlist = true;
				}
				
				if( newlist )
				{
					list = new List<Item>();
					
					SellItemParamInput.SellData data = new SellItemParamInput.SellData();
					data._listData = list;
					sellList.Add(data);
				}
				
				list.Add( ic._data as Item );
			}
		}
		// All batches go in one request, which is sent only if at least one item was collected.
		if( list != null && list.Count > 0 )
		{
		 	WWWSellItem www = WebConnector.Instance.Add<WWWSellItem>();
		 	www._inputParam._SellDataList = sellList;
			www._reqButton = _btn;
		 	www.Req();
		}
	}
	
	private void getTotalSellPrice()
	{
		UILabel label1 = transform.Find("Info").Find("TopLabel").Find("ItemCount").Find("Label").GetComponent<UILabel>();
		UILabel label2 = transform.Find("Info").Find("TopLabel").Find("Result").Find("Label").GetComponent<UILabel>();
		
		long price = 0;
		int itemCount = 0;
		foreach(ItemCard ic in _sellList)
		{
			if(ic._data != null)
			{
				Item item = ic._data as Item;
				// Price adds sale price times count for each slot; for example, 50 times 3 plus 20
				// times 1 gives 170.
				price += item.getDesignData()._salePrice * item._count;
				itemCount++;
			}
		}
		_sellPrice = price;
		label1.text = string.Format("{0} / {1}", itemCount, 60);
		label2.text = string.Format("{0:N0}",price);
		
		// 60 is the slot count, nSellColCount times nSellRowCount.
		_isMaxCount = itemCount == 60; 
	}
	
	private bool ExistSellItem()
	{
		int cnt = 0;
		foreach(ItemCard ic in _sellList)
		{
			if(ic._data != null)
				cnt++;
		}
		return cnt>0 ? true : false;
	}
	
	public void endSell()
	{
		for(int i=0; i<nSellColCount*nSellRowCount; ++i)
		{
			ItemCard card = _sellList[i];
			// Clears every slot without returning counts to the clone list, then refreshes the
			// cards, the price and the full flag.
			card._data = null;
		}
		
		UpdateSelectedItem();
	}
}
