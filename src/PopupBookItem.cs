/*
 * Shows an item collection popup. InitPopup builds a recycled scroll list of seven-card rows,
 * loads every item from the table, and picks the starting category and selection. onSortAndFilter
 * reloads the full table list, keeps only the enabled category, sorts it by grade and stores it in
 * _viewList, which UpdateList reads whenever a row is redrawn. Each card is named with its index
 * in _viewList, so a click routed to SelectObject maps straight back to an item, highlights it,
 * fills the Info panel through Select and hands the card to the drop tooltip. _selectedId is
 * shared by these steps, and a value below 1 means nothing is selected.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

// -------------------------
// PopupBookItem
//
// Popup item book
// -------------------------
public class PopupBookItem : PopupBase
{
	/// <summary>
	/// Indexes _SortAscending, _SortAscendingBtn and _SortAscendingSprite, and max is the count
	/// changeUI loops to; only the grade mode gets a sort in SortAndFilter.
	/// </summary>
	public enum listSort
	{
		grade,
		name,

		max,
	}
	
	/// <summary>
	/// Each value i matches items whose _type is i + 1, so Equip matches type 1. Its name is also
	/// the child name of its filter button under Filter, which Message parses back with Enum.Parse;
	/// max sizes the filter arrays.
	/// </summary>
	public enum listFilter
	{
		Equip,
		Ore,
		Jem,
		Legacy,
		Material,
		Etc,

		max,
	}
	
	/// <summary>
	/// Design index of the selected item, compared by UpdateList to light each card's highlight;
	/// values below 1 mean no selection.
	/// </summary>
	int _selectedId = 0;
	Transform _selectForm = null;
	
	public UIButton [] _SortAscendingBtn = new UIButton[2];
	public UISprite[] _SortAscendingSprite = new UISprite[2];
	/// <summary>
	/// Direction for each listSort entry, where true means ascending; Sort flips the entry before
	/// sorting.
	/// </summary>
	public bool [] _SortAscending = new bool[2];
	
	UIScrollView _scrollView = null; // my instance
	protected GameObject _listRowObj = null; // my instance
	
	public listSort _Sort = listSort.grade;
	public listFilter _Filter = listFilter.Equip;
	/// <summary>
	/// Filter buttons and their on flags, both indexed by listFilter; SortAndFilter keeps an item
	/// when the flag at its _type - 1 is set, so with every flag false the list is empty.
	/// </summary>
	public GameObject [] _FilterAscendingObject = new GameObject[(int)listFilter.max];
	public bool [] _FilterAscendingBool = new bool[(int)listFilter.max];
	
	/// <summary>
	/// _SortList is the working list that SortAndFilter reads and replaces, and _viewList is the
	/// finished list the rows display and card names index into.
	/// </summary>
	public List<DesignItem> _SortList = new List<DesignItem>(); // selected list
	protected List<DesignItem> _viewList = new List<DesignItem>(); // view list 
	
	/// <summary>
	/// Cards per row: InitList divides the list size by it and UpdateList multiplies the row index
	/// by it.
	/// </summary>
	int _rowCount = 7; // my instance
	
	ItemCardDropToolTip _itemToolTip = null;
	/// <summary>
	/// Highlight object of the selected card, hidden again when another card is picked.
	/// </summary>
	GameObject _selectedObject = null;
	/// <summary>
	/// Card in the Info panel, created once by the first Select with an id of 1 or more.
	/// </summary>
	ItemCard _InfoCard = null;
	
	/// <summary>
	/// An id of 0 opens on the Equip category and its first item; any other id opens on that item's
	/// category and selects it.
	/// </summary>
	public void InitPopup( int id = 0 )
	{
		_selectForm = transform.Find("Info");
		
		// king
		GameObject kingObject = transform.Find("PositionList").Find("Prefab_BookitemList").gameObject;
		GameObject sortObject = kingObject.transform.Find("TopButton").Find("PositionSortSet").Find("Prefab_BookItemSortSet").gameObject;
		
		UIButton sortBtn0 = sortObject.transform.Find("Grade").GetComponent<UIButton>();
		UIButton sortBtn1 = sortObject.transform.Find("Name").GetComponent<UIButton>();
		UISprite sortSprite0 = sortObject.transform.Find("Grade").Find("Arrow").GetComponent<UISprite>();
		UISprite sortSprite1 = sortObject.transform.Find("Name").Find("Arrow").GetComponent<UISprite>();
		
		_SortAscendingBtn[0] = sortBtn0;
		_SortAscendingBtn[1] = sortBtn1;
		_SortAscendingSprite[0] = sortSprite0;
		_SortAscendingSprite[1] = sortSprite1;
		
		for(int i = 0; i < (int)listFilter.max; ++i)
		{
			GameObject sortObj = sortObject.transform.Find("Filter").Find(((listFilter)i).ToString()).gameObject;
			_FilterAscendingObject[i] = sortObj;
		}
		
		_itemToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		// Adds the popup panel's depth plus five to the tooltip's own depth so it sits above this
		// popup.
		_itemToolTip._panelDepth += (gameObject.GetComponent<UIPanel>().depth + 5);

		GameObject cardInfo = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

		// drawlist row
		_scrollView = kingObject.transform.Find("ScrollView").GetComponent<UIScrollView>();
		_listRowObj = _scrollView.transform.Find("Col").Find("Row").gameObject;
		// Works on a copy of the template row, filled below with _rowCount item cards, then hidden
		// and passed to Util.SetupWrapContentItem as the row to recycle.
		_listRowObj = NGUITools.AddChild(_scrollView.gameObject, _listRowObj);

		for( int i = 0; i < _rowCount; ++i )
		{		
			GameObject item = NGUITools.AddChild(_listRowObj, cardInfo);
			item.SetActive(true);
			
			UIDragScrollView draggableScrollView = item.GetComponent<UIDragScrollView>();
			if (null == draggableScrollView)
			{
				item.AddComponent<UIDragScrollView>();
			}
		}
		
		// Clicks on the row's cards are routed to SelectObject.
		SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");
		_listRowObj.SetActive(false);
		
		UIGrid grid = _listRowObj.GetComponent<UIGrid>();
		grid.Reposition();

		// list
		_viewList = TableManager.Instance.GetItemList();
		_SortList = _viewList;

		// Sort flips this to false, so the list opens with the highest grade first.
		_SortAscending[0] = true; // sort grade

		Sort(listSort.grade);

		// Unless a filter flag is already set, this pass lists nothing; the filter call below
		// picks a category and the list is reloaded.
		onSortAndFilter(listFilter.max, false, true);
		
		if (id == 0)
		{
			filter(listFilter.Equip);
			onSortAndFilter(listFilter.max, true);
			FirstSelect(0);
			SetToolTipData(_InfoCard, _viewList[0]);
		}
		else
		{
			DesignItem item = TableManager.Instance.GetDesignItem(id);
			// Maps the item's type back to its category, e.g. type 2 gives listFilter.Ore.
			filter((listFilter)item._type - 1);
			onSortAndFilter(listFilter.max, true);
			FirstSelect(id);
		}
	}
	
	/// <summary>
	/// Row count is the list size divided by _rowCount, rounded up and at least 1: 15 items give 2
	/// full rows plus 1 for the remainder, 3 in all, and 0 items still give 1 row whose cards
	/// UpdateList hides. initPos true rebuilds the wrap content and resets the scroll position;
	/// false only updates the row count and redraws.
	/// </summary>
	public void InitList(bool initPos)
	{
		int partcnt = _viewList.Count / _rowCount;
		if (_viewList.Count % _rowCount != 0)
			partcnt++;

		partcnt = Math.Max(partcnt, 1);
		
		// idle
		if (true == initPos)
		{
			Util.SetupWrapContentItem(_scrollView, _listRowObj, partcnt, UpdateList);
			_scrollView.ResetPosition();
		}
		else
		{
			Util.UpdateWrapContentItem(_scrollView, partcnt, UpdateList);
		}
	}
	
	// Key point
	void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{		
		// setting primary keys
		int idx = Mathf.Abs(realIndex);
		// Each row shows _rowCount consecutive items: realIndex -2 gives row 2, offset 14 and
		// cards named 14 to 20, the names SelectObject parses back.
		int idoffset = idx * _rowCount;
		
		obj.name = ( idx ).ToString();
		
		Transform child = null;
		for (int i = 0; i < _rowCount; ++i)
		{
			child = obj.transform.GetChild(i);
			child.name = Convert.ToString(idoffset + i);
			
			DesignItem data = null;
			// Cards past the end of _viewList in the last row are hidden.
			if (idoffset + i < _viewList.Count)
			{
				data = _viewList[idoffset + i];
				ItemCard card = child.GetComponent<ItemCard>();
				card.setCard( data, BaseCard.CardType.Item_Normal, false );
				// The highlight follows _selectedId rather than a card object, so recycled rows
				// keep it on the right item.
				if (data._index == _selectedId)
				{
					child.Find("On").Find("Select").gameObject.SetActive(true);
				}
				else
				{
					child.Find("On").Find("Select").gameObject.SetActive(false);
				}
				
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
	}
	
	// find in the middle of the screen
	public void Focus(Transform form)
	{
		Util.MoveScrollView(_scrollView, form, false, true);
	}
	
	/// <summary>
	/// The button name is the card's index in _viewList as set by UpdateList; an index past the end
	/// is ignored.
	/// </summary>
	void SelectObject(UIButton btn)
	{
		if (null == btn)
			return;
		
		int srcId = Convert.ToInt32(btn.name);
		
		int id = srcId;
		
		// data of an item
		DesignItem data = null;
		if(id < _viewList.Count)
		   data = _viewList[id];

		if (null != data)
		{
			bool isReselect = false;
			// Hides the old highlight; when an id is selected but no highlight object is held, for
			// instance after FirstSelect has already called Select, the list is redrawn so
			// UpdateList moves the highlight to the new id.
			if (null != _selectedObject)
			{
				_selectedObject.SetActive(false);
			}
			else if (0 < _selectedId)
			{
				isReselect = true;
			}
			
			_selectedObject = btn.transform.Find("On").Find("Select").gameObject;
			_selectedObject.SetActive(true);
			
			// _selectedId is updated before the redraw so UpdateList highlights the new item.
			_selectedId = data._index;
			
			if (true == isReselect)
			{
				InitList(false);
			}
		
			Select(data._index);
			
			Focus(btn.transform);
			SetToolTipData(btn.gameObject.GetComponent<ItemCard>(), data);
		}	
	}

	/// <summary>
	/// Shows the first item's details, then finds id's position in _viewList, which is 0 when id is
	/// 0 and the list size when id is absent. It looks among the rows under Col for a card with
	/// that name; a found card is selected as if clicked, and otherwise a positive id only fills
	/// the Info panel, with no highlight or scrolling.
	/// </summary>
	public void FirstSelect(int id = 0)
	{
		if (_viewList.Count == 0)
			return;
		
		DesignItem first = _viewList[0];
		Select(first._index);

		int firstIdx = 0;
		if (0 < id)
		{
			foreach (DesignItem data in _viewList)
			{
				if (data._index == id)
					break;

				++firstIdx;
			}
		}

		Transform obj = null;
		UIButton btn = null;
		foreach (Transform sClass in _scrollView.transform.Find("Col"))
		{
			obj = sClass.transform.Find(firstIdx.ToString());
			if (null != obj)
			{
				btn = sClass.transform.Find(firstIdx.ToString()).GetComponent<UIButton>();
				break;
			}
		}
		
		if (null == btn && 0 < id)
		{
			Select(id);
		}
		else
		{
			SelectObject(btn);
		}
	}
	
	/// <summary>
	/// The arrow shows tri-up when the direction is ascending; the active sort button gets yellow
	/// sprites in all three states and the other buttons gray.
	/// </summary>
	public void changeUI()
	{
		for(listSort i = listSort.grade; i < listSort.max; ++i)
		{
			_SortAscendingSprite[(int)i].spriteName = _SortAscending[(int)i] == true ? "tri-up" : "tri";
			if(_Sort == i)
			{
				_SortAscendingBtn[(int)i].normalSprite = "subbt01-yellow";
				_SortAscendingBtn[(int)i].hoverSprite = "subbt01-yellow";
				_SortAscendingBtn[(int)i].pressedSprite = "subbt01-yellow";
			}
			else
			{
				_SortAscendingBtn[(int)i].normalSprite = "subbt01-gray";
				_SortAscendingBtn[(int)i].hoverSprite = "subbt01-gray";
				_SortAscendingBtn[(int)i].pressedSprite = "subbt01-gray";
			}
		}
	}
	
	/// <summary>
	/// Each call flips the direction for mode, so pressing Grade twice restores the first order;
	/// Message then reloads through onSortAndFilter, which sorts the fresh list in the new
	/// direction.
	/// </summary>
	public void Sort(listSort mode)
	{
		_Sort = mode;
		_SortAscending[(int)_Sort] = !_SortAscending[(int)_Sort];

		SortAndFilter();
		changeUI();
	}
	
	/// <summary>
	/// Keeps items whose _type - 1 is an enabled filter index; only grade mode sorts, and any other
	/// mode keeps the filtered table order.
	/// </summary>
	public void SortAndFilter()
	{
		List<DesignItem> list = new List<DesignItem>();
		foreach (DesignItem data in _SortList)
		{
			for (int i = 0; i < _FilterAscendingBool.Count(); ++i)
			{
				if (true == _FilterAscendingBool[i])
				{
					if(i == data._type - 1)
					list.Add(data);
				}
			}
		}

		switch (_Sort)
		{
			case listSort.grade :
				list.Sort(SortByGrade);
				break;
		}

		_SortList = list;
	}
	
	int SortByGrade(DesignItem a, DesignItem b)
	{
		int flag = SortByGrade(a, b, false);
		return flag;
	}
	
	int SortByName(DesignItem a, DesignItem b)
	{
		int flag = 0;
		if (flag == 0) flag = SortByGrade(a, b, true);
		return flag;
	}
	
	/// <summary>
	/// Compares by _grade alone in the direction given by _SortAscending[grade]; when descending,
	/// grades 3 and 5 give 5.CompareTo(3) &gt; 0, so 5 comes first. _isLast is not read.
	/// </summary>
	int SortByGrade(DesignItem a, DesignItem b, bool _isLast)
	{
		int flag = 0;
		if (_SortAscending[(int)listSort.grade] == true)
		{
			flag = a._grade.CompareTo(b._grade);
		}
		else
		{
			flag = b._grade.CompareTo(a._grade);
		}
		return flag;
	}
	
	// mode is selected; the other modes are disabled if disableFlag is set
	public void filter(listFilter mode, bool disableFlag = false)
	{
		// Afterwards only mode's flag is set, so categories are exclusive, and each button's On
		// and Off children mirror its flag.
		_Filter = mode;
		
		for(int i = 0; i < _FilterAscendingBool.Count(); ++i)
		{
			if((int)mode == i)
			{
				_FilterAscendingBool[i] = true;
				GameObject obj = _FilterAscendingObject[i];
				obj.transform.Find("On").gameObject.SetActive(true);
				obj.transform.Find("Off").gameObject.SetActive(false);
			}
			else
			{
				_FilterAscendingBool[i] = false;
				GameObject obj = _FilterAscendingObject[i];
				obj.transform.Find("On").gameObject.SetActive(false);
				obj.transform.Find("Off").gameObject.SetActive(true);


				if(disableFlag)
				{
					obj = _FilterAscendingObject[i];
					obj.transform.Find("On").gameObject.SetActive(false);
					obj.transform.Find("Off").gameObject.SetActive(true);
					UIButton btn = obj.gameObject.GetComponent<UIButton>();
					btn.enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Starts from a fresh table list each time so earlier filtering never shrinks it; a type other
	/// than max also selects that category with the other buttons disabled.
	/// </summary>
	public void onSortAndFilter(listFilter type = listFilter.max, bool isSelectedRelease = true, bool initPos = true)
	{
		_SortList = TableManager.Instance.GetItemList();

		if (type != listFilter.max)
			filter(type, true);

		SortAndFilter();
		
		_viewList = _SortList;
		
		if (true == initPos)
		{
			InitList(true);
		}
		else
		{
			InitList(false);
		}
	}
	
	/// <summary>
	/// Close buttons close the popup, and GetInfo shows the tooltip only when something is
	/// selected. Grade and the filter buttons clear the selection, rebuild the list and select its
	/// first item; a filter button's name must be a listFilter name.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("No") ||
			btn.gameObject.name.Equals("Close")||
			btn.gameObject.name.Equals("Back"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("GetInfo") && 0 < _selectedId)
		{
			ShowToolTip();
		}
		
		if (btn.gameObject.name.Equals("Grade"))
		{
			_selectedObject = null;
			_selectedId = 0;
			Sort(listSort.grade);
			onSortAndFilter();
			FirstSelect(0);
		}
		else if (btn.transform.parent.name.Equals("Filter"))
		{
			_selectedObject = null;
			_selectedId = 0;
			filter((listFilter)Enum.Parse(typeof(listFilter), btn.gameObject.name));
			onSortAndFilter();
			FirstSelect(0);
		}
	}
	
	/// <summary>
	/// _selectedId is set even for ids below 1, which only clear the selection and leave the Info
	/// panel as it was.
	/// </summary>
	public void Select(int id)
	{
		_selectedId = id;

		if (1 > _selectedId)
			return;
		
		if (null == _InfoCard)
		{
			GameObject info = NGUITools.AddChild(_selectForm.Find("PositionCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));			
			_InfoCard = info.GetComponent<ItemCard>();
		}
		 
		DesignItem data = TableManager.Instance.GetDesignItem(id);
		_InfoCard.setCard( data, BaseCard.CardType.Item_Inventory_Selected, false );		 
		
		Transform top = _selectForm.Find("TopLabel").transform;
		Transform item = _selectForm.Find("ItemDescInfo").transform;
		
		UILabel name = top.Find("Name").GetComponent<UILabel>();
		UILabel grade = top.Find("Grade").Find("Label").GetComponent<UILabel>();
		UILabel mainType = top.Find("MainType").Find("Label").GetComponent<UILabel>();
		UILabel subType = top.Find("SubType").Find("Label").GetComponent<UILabel>();
		GameObject sellInfo = top.Find("SellInfo").gameObject;
		GameObject auctionObject = top.Find("AuctionInfo").gameObject;
		UILabel auctionInfo = auctionObject.GetComponent<UILabel>();

		UILabel desc = item.Find("Equip").Find("Label").GetComponent<UILabel>();
		
		// The sale and auction notes are hidden first and shown again only when the item calls for
		// them.
		sellInfo.SetActive( false );
		auctionObject.SetActive( false );
		
		// An empty card state clears every label.
		if (false == _InfoCard.getState())
		{
			name.text = string.Empty;
			grade.text = string.Empty;
			mainType.text = string.Empty;
			subType.text = string.Empty;
			desc.text = string.Empty;
		}
		else
		{			
			DesignItemGrade gradeLevel = TableManager.Instance.GetDesignItemGrade(data._grade);
			DesignItemType itemType = TableManager.Instance.GetDesignItemType(data._type, data._detailType);
			
			// If a grade or type row is missing, the labels keep their previous text.
			if (data == null || gradeLevel == null || itemType == null)
			{
				return;
			}
			
			name.text = TableManager.String(data._name);
			grade.text = TableManager.String(gradeLevel._name);
			mainType.text = TableManager.String(itemType._mainLanguageId);
			subType.text = TableManager.String(itemType._subLanguageId);
			desc.text = TableManager.Instance.GetEquipAbilityLanguage(data);
			
			// A sale price of 0 shows the sell note.
			if (data._salePrice == 0)
			{
				sellInfo.SetActive(true);
			}
			
			// _banAuction values 1 to 3 each pick a string table entry; any other nonzero value
			// shows the label with its previous text.
			if (data._banAuction != 0)
			{
				auctionObject.SetActive(true);
				
				if (data._banAuction == 1)
				{
					auctionInfo.text = TableManager.String(52555);
				}
				else if (data._banAuction == 2)
				{
					auctionInfo.text = TableManager.String(52607);
				}
				else if (data._banAuction == 3)
				{
					auctionInfo.text = TableManager.String(52608);
				}
			}
		}
	}

	/// <summary>
	/// Does nothing without a card; otherwise points the tooltip at the card and replaces the
	/// card's _data with a new Item holding the design id and the owned count from the inventory.
	/// </summary>
	private void SetToolTipData(ItemCard cardData, DesignItem designItem)
	{
		if (null == cardData)
			return;

		_itemToolTip._cardData = cardData;

		Item data = new Item();
		data._designId = designItem._index;
		data._count = Global.Instance.GetInventory().GetItemCount(designItem._index);
		data._isCondition = true;
		
		_itemToolTip._cardData._data = data;
	}

	/// <summary>
	/// Needs SetToolTipData to have set a card first. Resets the tooltip's flags and sets its timer
	/// to the full duration, then places it at the mouse in the editor and at the first touch
	/// elsewhere.
	/// </summary>
	private void ShowToolTip()
	{
		if (null == _itemToolTip._cardData)
			return;
		
		_itemToolTip._isActive = false;
		_itemToolTip._isMove = true;
		_itemToolTip._pressState = true;
		_itemToolTip.show();
		_itemToolTip._time = _itemToolTip._durationTime;
		
		if (true == Application.isEditor)
		{
			_itemToolTip.updatePosition(Input.mousePosition);
		}
		else
		{
			_itemToolTip.updatePosition((Vector3)Input.GetTouch(0).position);
		}
	}
}
