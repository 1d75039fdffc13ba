/*
 * Shows a popup where the player picks one item from the design-item table as the reward for a
 * stored entry, then hands the choice to the mail popup. InitPopup builds one reusable row of
 * seven item cards inside a wrap-content scroll view, and UpdateList fills that row for whichever
 * row index is visible. The item list is reloaded from the table, filtered to type 1 items, and
 * sorted by grade; if the stored item's _useFunctionValue is above zero, only items of that grade
 * are kept. _selectedId and _selectedObject are shared by SelectObject, Select, UpdateList and
 * Message to track and redraw the highlight and the info panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupItemChooseGet : PopupBase
{
	int _selectedId;
	Transform _selectForm;
	UIScrollView _scrollView;
	protected GameObject _listRowObj;

	public enum listSort
	{
		grade = 0,
		name,
		max
	}

	
	public listSort _Sort;
	public List<DesignItem> _SortList;
	/// <summary>
	/// The three parallel arrays are indexed by listSort values, so each holds one slot for grade
	/// and one for name.
	/// </summary>
	public UIButton[] _SortAscendingBtn = new UIButton[(int)listSort.max];
	public UISprite[] _SortAscendingSprite = new UISprite[(int)listSort.max];
	public bool[] _SortAscending = new bool[(int)listSort.max];


	ItemCardDropToolTip _itemToolTip;

	protected List<DesignItem> _viewList = new List<DesignItem>();

	/// <summary>
	/// Number of item cards per scroll row; InitList, UpdateList and InitPopup all depend on it.
	/// </summary>
	int _rowCount = 7;

	Storage _storage;
	UIButton _btn;
	/// <summary>
	/// Table entry for the stored item; its _useFunctionValue restricts the grade filter in
	/// SortAndFilter.
	/// </summary>
	DesignItem _designItem;
	
	public void InitPopup(Storage storage, UIButton btn)
	{
		_storage = storage;
		_btn = btn;
		_designItem = TableManager.Instance.GetDesignItem(storage._itemId);

		_selectForm = this.transform.Find("Info");

		GameObject newObj = this.transform.Find("PositionList").Find("Prefab_BookitemList").gameObject;
		GameObject sortAndFilter = newObj.transform.Find("TopButton").Find("PositionSortSet").Find("Prefab_BookItemSortSet").gameObject;
		UIButton grade = sortAndFilter.transform.Find("Grade").GetComponent<UIButton>();
		UIButton name = sortAndFilter.transform.Find("Name").GetComponent<UIButton>();

		UISprite grade_Ascending = sortAndFilter.transform.Find("Grade").Find("Arrow").GetComponent<UISprite>();
		UISprite name_Ascending = sortAndFilter.transform.Find("Name").Find("Arrow").GetComponent<UISprite>();

		_SortAscendingBtn[(int)listSort.grade] = grade;
		_SortAscendingBtn[(int)listSort.name] = name;
		_SortAscendingSprite[(int)listSort.grade] = grade_Ascending;
		_SortAscendingSprite[(int)listSort.name] = name_Ascending;
		
		_itemToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		// Adds the popup panel's depth plus 5 to the tooltip's existing depth, so it draws above
		// this popup.
		_itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
		
		GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"); 
		
		_scrollView = newObj.transform.Find("ScrollView").GetComponent<UIScrollView>();
		_listRowObj = _scrollView.transform.Find("Col").Find("Row").gameObject;
		
		// The row found in the prefab serves only as a template; a clone is added to the scroll
		// view and filled with _rowCount cards.
		_listRowObj = NGUITools.AddChild(_scrollView.gameObject, _listRowObj);
		for (int i = 0; i < _rowCount; i++)
		{
			GameObject newObject = NGUITools.AddChild (_listRowObj, obj);
			newObject.SetActive(true);
			
			UIDragScrollView drag = newObject.GetComponent<UIDragScrollView>();
			if(null == drag)
			{
				newObject.AddComponent<UIDragScrollView>();
			}
		}
		
		// Clicks on any card in the row are routed to SelectObject with that card's button.
		SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");
		// The template row is hidden; the wrap-content setup in InitList produces the visible rows
		// from it.
		_listRowObj.SetActive(false);
		UIGrid grid = _listRowObj.GetComponent<UIGrid>();
		grid.Reposition();

		_viewList = TableManager.Instance.GetItemList();
		_SortList = _viewList;

		// Sort flips this flag before sorting, so the list starts with grade ascending false, i.e.
		// highest grade first.
		_SortAscending[(int)PopupItemChooseGet.listSort.grade] = true;
		Sort(listSort.grade);
		onSortAndFilter(true, true);
		FirstSelect();
		SetToolTipData(_InfoCard, _viewList[0]);
	}
	public void InitList(bool initPos)
	{
		// Rounds up to whole rows and keeps at least one: 15 items give 2 full rows plus 1, so 3
		// rows.
		int maxCount = _viewList.Count / _rowCount;
		if (_viewList.Count % _rowCount != 0)
		{
			++maxCount;
		}

		maxCount = Math.Max(1, maxCount);

		// True rebuilds the wrap content and scrolls back to the top; false only refreshes the row
		// count and contents in place.
		if (initPos)
		{					
			Util.SetupWrapContentItem(_scrollView, _listRowObj, maxCount, UpdateList);
			_scrollView.ResetPosition();
		}
		else
		{
			Util.UpdateWrapContentItem(_scrollView, maxCount, UpdateList);
		}
	}

	private void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		// realIndex can be negative in the wrap callback, so its absolute value is used as the row
		// number.
		int row = Mathf.Abs(realIndex);
		int offset = row * _rowCount;
		obj.name = row.ToString();
		
		Transform conditionTransform = null;
		
		for (int i = 0; i < _rowCount; ++i)
		{
			conditionTransform = obj.transform.GetChild(i);
			// Each card is renamed to its absolute position in _viewList; SelectObject parses this
			// name back into the list index.
			conditionTransform.name = Convert.ToString(offset + i);

			DesignItem item = null;
			if (offset + i < _viewList.Count)
			{
				item = _viewList[offset + i];
				ItemCard card = conditionTransform.GetComponent<ItemCard>();
				card.setCard(item, BaseCard.CardType.Item_Normal);
				
				// Redraws the highlight only on the card whose item matches _selectedId, so
				// highlights follow the item while rows are recycled.
				if(item._index == _selectedId)
				{
					conditionTransform.Find("On").Find("Select").gameObject.SetActive(true);
				}
				else
				{
					conditionTransform.Find("On").Find("Select").gameObject.SetActive(false);
				}
				
				conditionTransform.gameObject.SetActive(true);
			}
			else
			{
				// Card slots past the end of the list, as in the last partial row, are hidden.
				conditionTransform.gameObject.SetActive(false);
			}
		}
	}
	
	public void Focus(Transform form)
	{
		Util.MoveScrollView(_scrollView, form, false, true);
	}
	
	private void SelectObject(UIButton btn)
	{
		if(null == btn)
		{
			return;
		}

		// The button's name is the list index set in UpdateList, so a card at row 2, slot 3 maps
		// to index 17.
		int listIndex = Convert.ToInt32(btn.name);
		int i = listIndex;
		DesignItem data = null;
		if (i < _viewList.Count)
		{
			data = _viewList[i];
		}
		
		if(null != data)
		{
			bool canRelease = false;
			// With a live highlight object it is switched off directly; with only a remembered id,
			// the old highlight may sit on a recycled card, so the list is redrawn below.
			if(_selectedObject != null)
			{
				_selectedObject.SetActive(false);
			}
			else if(0 < _selectedId)
			{
				canRelease = true;
			}
			
			_selectedObject = btn.transform.Find("On").Find("Select").gameObject;
			_selectedObject.SetActive(true);
			
			_selectedId = data._index;
			
			// 모든 아이콘의 선택상태를 리셋하기 위해서 초기화
			if(canRelease)
			{
				InitList(false);
			}
			Select(data._index);
			Focus(btn.transform);
			SetToolTipData(btn.gameObject.GetComponent<ItemCard>(), data);
		}
	}
	
	/// <summary>
	/// With id 0 the first list item is selected; with a positive id, row becomes that item's
	/// position in _viewList, or the list length if the id is absent.
	/// </summary>
	public void FirstSelect(int id = 0)
	{
		if(0 == _viewList.Count)
		{
			return;
		}

		DesignItem item = _viewList[0];
		Select(item._index);
		
		int row = 0;
		if(0 < id)
		{
			foreach (DesignItem data in _viewList)
			{
				if(data._index == id)
				{
					break;
				}					
				++row;
			}
		}
		
		Transform row_transform = null;
		UIButton btn = null;
		// Looks through each child of "Col" for one named with the computed number and takes its
		// button from there.
		foreach (Transform form in _scrollView.transform.Find("Col"))
		{
			row_transform = form.transform.Find(row.ToString());
			if(null != row_transform)
			{
				btn = form.transform.Find( row.ToString()).GetComponent<UIButton>();
				break;
			}
		}

		// If no matching button exists and an id was asked for, only the info panel is updated;
		// otherwise SelectObject runs, which returns at once on a null button.
		if (null == btn && 0 < id)
		{
			Select(id);
		}
		else
		{
			SelectObject(btn);
		}
	}


	#region Sort and filter	
	public void changeUI()
	{
		for(int i = (int)listSort.grade; i < (int)listSort.max; ++i)
		{
			// Arrow shows "tri-up" when that column is ascending, "tri" otherwise; the active sort
			// column's button turns yellow and the others gray.
			_SortAscendingSprite[i].spriteName = (_SortAscending[i] ? "tri-up" : "tri");
			if (_Sort == (listSort)i)
			{
				_SortAscendingBtn[i].normalSprite = "subbt01-yellow";
				_SortAscendingBtn[i].hoverSprite = "subbt01-yellow";
				_SortAscendingBtn[i].pressedSprite = "subbt01-yellow";
			}
			else
			{
				_SortAscendingBtn[i].normalSprite = "subbt01-gray";
				_SortAscendingBtn[i].hoverSprite = "subbt01-gray";
				_SortAscendingBtn[i].pressedSprite = "subbt01-gray";
			}
		}
	}
	

	public void Sort(listSort mode)
	{
		_Sort = mode;
		// Each call toggles the direction of the chosen column, so pressing the same sort twice
		// reverses the order.
		_SortAscending[(int)_Sort] = !_SortAscending[(int)_Sort];

		SortAndFilter();
		changeUI();
	}

	public void SortAndFilter()
	{
		List<DesignItem> nextList = new List<DesignItem>();
		foreach (DesignItem designItem in _SortList)
		{
			// Keeps only type 1 items, and when the stored item sets a grade value, only items of
			// exactly that grade.
			if(designItem._type != 1)
				continue;
			//그레이드 체크
			if(_designItem._useFunctionValue > 0 && designItem._grade != _designItem._useFunctionValue)
				continue;					
							
			nextList.Add(designItem);
		}
		// Only grade sorting is applied here; with name selected the filtered list keeps table
		// order.
		if(_Sort == listSort.grade)
		{
			nextList.Sort(SortByGrade);
		}
		
		_SortList = nextList;		
	}

	private int SortByGrade(DesignItem a, DesignItem b)
	{
		int ret = SortByGrade(a, b, false);
		return ret;
	}
	
	private int SortByName(DesignItem a, DesignItem b)
	{
		int ret = 0;
		if (0 == ret)
		{
			ret = SortByGrade(a, b, true);
		}
		return ret;
	}


	/// <summary>
	/// Compares by grade in the direction stored for the grade column; _isLast has no effect on the
	/// result.
	/// </summary>
	private int SortByGrade(DesignItem a, DesignItem b, bool _isLast)
	{
		int ret = 0;
		if (_SortAscending[(int)listSort.grade])
		{
			ret = a._grade.CompareTo(b._grade);
		}
		else
		{
			ret = b._grade.CompareTo(a._grade);
		}
		return ret;
	}

	public void onSortAndFilter(bool isSelectedRelease = true, bool initPos = true)
	{
		// Always restarts from the full table list, so filtering is never applied to an already
		// filtered list.
		_SortList = TableManager.Instance.GetItemList();
		SortAndFilter();

		_viewList = _SortList;

		if (initPos)
		{					
			InitList(true);
		}
		else
		{
			InitList(false);
		}
	}
	#endregion


	private GameObject _selectedObject;
	ItemCard _InfoCard;

	public void Select(int id)
	{
		_selectedId = id;

		// Ids below 1 mean no selection and leave the info panel unchanged.
		if(1 > _selectedId)
		{
			return;
		}

		// The info card is created once on first selection and reused afterwards.
		if(null == _InfoCard)
		{
			GameObject newobj = NGUITools.AddChild(_selectForm.Find("PositionCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
			_InfoCard = newobj.GetComponent<ItemCard>();
		}

		DesignItem data = TableManager.Instance.GetDesignItem(id);
		_InfoCard.setCard(data, BaseCard.CardType.Item_Inventory_Selected);

		Transform info = _selectForm.Find("TopLabel").transform;
		Transform info_description = _selectForm.Find("ItemDescInfo").transform;
		UILabel name = info.Find("Name").GetComponent<UILabel>();
		UILabel grade = info.Find("Grade").Find("Label").GetComponent<UILabel>();
		UILabel main = info.Find("MainType").Find("Label").GetComponent<UILabel>();
		UILabel sub = info.Find("SubType").Find("Label").GetComponent<UILabel>();
		GameObject noSellInfo = info.Find("SellInfo").gameObject;
		GameObject noAuctionInfo = info.Find("AuctionInfo").gameObject;
		UILabel auctionInfo = noAuctionInfo.GetComponent<UILabel>();
		UILabel equipInfo = info_description.Find("Equip").Find("Label").GetComponent<UILabel>();

		noSellInfo.SetActive(false);
		noAuctionInfo.SetActive(false);

		// When the card reports a false state, all text labels are blanked rather than filled.
		if(!_InfoCard.getState())
		{
			name.text = string.Empty;
			grade.text = string.Empty;
			main.text = string.Empty;
			sub.text = string.Empty;
			equipInfo.text = string.Empty;
		}
		else
		{
			DesignItemGrade grade_data = TableManager.Instance.GetDesignItemGrade(data._grade);
			DesignItemType type_data = TableManager.Instance.GetDesignItemType(data._type, data._detailType);
			
			// If the item, grade or type entry is missing, the labels keep their previous text and
			// both markers stay hidden.
			if(null == data || null == grade_data || null == type_data)
			{
				return;
			}

			
			name.text = TableManager.String(data._name);
			grade.text = TableManager.String(grade_data._name);
			main.text = TableManager.String(type_data._mainLanguageId);
			sub.text = TableManager.String(type_data._subLanguageId);
			equipInfo.text = TableManager.Instance.GetEquipAbilityLanguage(data);

			// A sale price of zero shows the no-sell marker.
			if(0 == data._salePrice)
			{
				noSellInfo.SetActive(true);
			}
			
			// Values 1, 2 and 3 each pick their own message; any other nonzero value shows the
			// marker with its existing text.
			if (0 != data._banAuction)
			{
				noAuctionInfo.SetActive(true);
				if (1 == data._banAuction)			
				{
					auctionInfo.text = TableManager.String(52555);
				}
				else if (2 == data._banAuction)
				{
					auctionInfo.text = TableManager.String(52607);
				}
				else if (3 == data._banAuction)
				{
					auctionInfo.text = TableManager.String(52608);
				}
			}
		}
	}

	void SetToolTipData(ItemCard cardData, DesignItem designItem)
	{
		if(null == cardData)
		{
			return;
		}
		
		_itemToolTip._cardData = cardData;
		// Builds a fresh Item for the tooltip from the design id and the player's owned count,
		// replacing the card's own data.
		Item item = new Item();
		item._designId = designItem._index;
		item._count = Global.Instance.GetInventory().GetItemCount(designItem._index);
		item._isCondition = true;
		
		_itemToolTip._cardData._data = item;		
	}
	
	void ShowToolTip()
	{
		if(null == _itemToolTip._cardData)
		{
			return;
		}
		
		_itemToolTip._isActive = false;
		_itemToolTip._isMove = true;
		_itemToolTip._pressState = true;
		_itemToolTip.show();
		_itemToolTip._time = _itemToolTip._durationTime;
		
		// The editor reads the mouse position; on device the first touch is read, so a touch must
		// be in progress.
		if(Application.isEditor)
		{
			_itemToolTip.updatePosition(Input.mousePosition);	
		}
		else
		{
			_itemToolTip.updatePosition(Input.GetTouch(0).position);	
		}
	}

	public override void Message(UIButton btn)
	{
			if (btn.gameObject.name.Equals("Close"))
			{		
				PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);
			}
			else if (btn.gameObject.name.Equals("ItemGet"))
			{	
				// An id of zero means nothing is chosen; a message is shown and the popup stays
				// open.
				if(_selectedId == 0)
				{
						InstanceMsg.Instance.AddMsg(53666, InstanceMsg.Position.Top, 1f);
						return;
				}
				
				// The choice is passed on only if the mail popup is open; the popup closes either
				// way.
				PopupMail mail = PopupManager.Instance.GetPopupScript<PopupMail>(PopupManager.PopupType.Mail);
				if(mail != null)
				{
					mail.checkRequestChoose(_storage, _selectedId, _btn);
				}
				
				PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);
			}
			else if(btn.gameObject.name.Equals("Grade"))
			{
				// Clears the selection before resorting so the old highlight is not redrawn, then
				// reverses grade order, rebuilds and selects the first item.
				_selectedObject = null;
				_selectedId = 0;
				Sort(PopupItemChooseGet.listSort.grade);
				onSortAndFilter();
				FirstSelect();
			}
	}
}
