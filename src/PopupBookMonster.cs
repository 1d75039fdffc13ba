/*
 * Shows a monster collection popup. InitPopup creates the list and sort-set prefabs, builds a
 * recycled scroll list of six-card rows and loads the album monster list. onSortAndFilter reloads
 * that list, keeps only monsters of the current fight type, sorts them and stores the result in
 * _viewList, which UpdateList reads to draw rows. Each card is named with its index in _viewList,
 * so a click in SelectObject maps back to a monster and Select opens a detail popup for it.
 * Opening the popup also reports Book_Monster progress for missions and the union.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// -------------------------
// PopupBookMonster
//
// Popup monster collection
// -------------------------
public class PopupBookMonster : PopupBase
{
	/// <summary>
	/// grade is driven by the Grade button and name by the Level button; both index _SortAscending,
	/// _SortAscendingBtn and _SortAscendingSprite.
	/// </summary>
	public enum listSort
	{
		grade,
		name,

		max,
	}
	
	int _selectedId = 0;

	public UIButton [] _SortAscendingBtn = new UIButton[2];
	public UISprite[] _SortAscendingSprite = new UISprite[2];
	public bool [] _SortAscending = new bool[2];

	UIScrollView _scrollView = null; // my instance
	protected GameObject _listRowObj = null; // my instance
	
	public listSort _Sort = listSort.grade;
	/// <summary>
	/// Fight type whose monsters are listed, set from a filter button's name.
	/// </summary>
	private int _filterFightType = 1;
	/// <summary>
	/// Filter buttons in the order 1 to 5, so entry i is on when _filterFightType equals i + 1.
	/// </summary>
	public List<GameObject> _FilterAscendingObject = new List<GameObject>();
	
	public List<DesignMonster> _SortList = new List<DesignMonster>(); // selected list
	protected List<DesignMonster> _viewList = new List<DesignMonster>(); // view list 
	
	/// <summary>
	/// Cards per row for InitList and UpdateList.
	/// </summary>
	int _rowCount = 6; // my instance
	
	GameObject _selectedObject = null;

	public void InitPopup()
	{
		// make list
		GameObject kingObject = ResManager.GetObject("Prefab/Object/", "Prefab_BookMonsterList");
		Transform parentObject = transform.Find("PositionList");
		GameObject marketObject = NGUITools.AddChild(parentObject.gameObject, kingObject);

		// make controller
		kingObject = ResManager.GetObject("Prefab/Object/", "Prefab_BookMonsterSortSet");

		Transform parentSort = marketObject.transform.Find("TopButton").Find("PositionSortSet");
		GameObject sortObject = NGUITools.AddChild(parentSort.gameObject, kingObject);
		
		UIButton sortBtn0 = sortObject.transform.Find("Grade").GetComponent<UIButton>();
		UIButton sortBtn1 = sortObject.transform.Find("Level").GetComponent<UIButton>();
		UISprite sortSprite0 = sortObject.transform.Find("Grade").Find("Arrow").GetComponent<UISprite>();
		UISprite sortSprite1 = sortObject.transform.Find("Level").Find("Arrow").GetComponent<UISprite>();
		
		_SortAscendingBtn[0] = sortBtn0;
		_SortAscendingBtn[1] = sortBtn1;
		_SortAscendingSprite[0] = sortSprite0;
		_SortAscendingSprite[1] = sortSprite1;
		
		// The five filter buttons are found by the names 1 to 5.
		for(int i = 0; i < 5; ++i)
		{
			GameObject sortObj = sortObject.transform.Find("Filter").Find((i+1).ToString()).gameObject;
			_FilterAscendingObject.Add(sortObj);
		}

		// Sort-set clicks are routed to Message.
		SceneDirector.BuildButtonMessage(sortObject, this, "Message");
		
		kingObject = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

		// drawlist row
		_scrollView = marketObject.transform.Find("ScrollView").GetComponent<UIScrollView>();
		_listRowObj = _scrollView.transform.Find("Col").Find("Row").gameObject;
		_listRowObj = NGUITools.AddChild(_scrollView.gameObject, _listRowObj);

		for( int i = 0; i < _rowCount; ++i )
		{		
			GameObject item = NGUITools.AddChild(_listRowObj, kingObject);
			item.SetActive(true);
			
			UIDragScrollView draggableScrollView = item.GetComponent<UIDragScrollView>();
			if (null == draggableScrollView)
			{
				item.AddComponent<UIDragScrollView>();
			}
		}

		SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");
		_listRowObj.SetActive(false);
		
		UIGrid grid = _listRowObj.GetComponent<UIGrid>();
		grid.Reposition();
		
		UIPanel panel = gameObject.GetComponent<UIPanel>();

		// Adds the popup panel's depth to the scroll view panel's own depth so the list keeps its
		// offset above the popup.
		_scrollView.panel.depth = panel.depth + _scrollView.panel.depth;

		// list
		_viewList = TableManager.Instance.GetMonsterListFromAlbum();
		_SortList = _viewList;

		// Sort flips the grade entry to false, so the list opens with the highest grade first.
		_SortAscending[0] = true; // sort grade
		_SortAscending[1] = true; // sort grade

		Sort(listSort.grade);

		onSortAndFilter(false, true);
		
		// Opening the collection counts as one step of Book_Monster progress.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Book_Monster, 1);
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Book_Monster, 0, 1);
	}
	
	/// <summary>
	/// Row count is the list size over 6, rounded up and at least 1, so 13 monsters give 3 rows;
	/// unlike the item book, the scroll position is not reset here.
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
		// realIndex -1 gives row 1 and cards named 6 to 11; cards past the end of _viewList are
		// hidden.
		int idoffset = idx * _rowCount;
		
		obj.name = ( idx ).ToString();
		
		Transform child = null;
		for (int i = 0; i < _rowCount; ++i)
		{
			child = obj.transform.GetChild(i);
			child.name = Convert.ToString(idoffset + i);
			
			DesignMonster data = null;
			if (idoffset + i < _viewList.Count)
			{
				data = _viewList[idoffset + i];
				MonsterCard card = child.GetComponent<MonsterCard>();
				card.setCard( data, BaseCard.CardType.Monster_Normal, false );

				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
	}
	
	// realizar el foco en medio de la pantalla
	public void Focus(Transform form)
	{
		Util.MoveScrollView(_scrollView, form, false, true);
	}
	
	/// <summary>
	/// Maps the card name back to _viewList; a valid monster becomes the selection and its detail
	/// popup opens.
	/// </summary>
	void SelectObject(UIButton btn)
	{
		if (null == btn)
			return;
		
		int srcId = Convert.ToInt32(btn.name);
		
		int id = srcId;
		
		// picked a monster
		DesignMonster data = null;
		if(id < _viewList.Count)
		   data = _viewList[id];
		
		if (null != data)
		{
			bool isReselectBasicClass = false;
			// When no highlight object is held, an earlier positive _selectedId triggers a list
			// redraw before the new selection.
			if (null != _selectedObject)
			{
				_selectedObject.SetActive(false);
			}
			else if (0 < _selectedId)
			{
				isReselectBasicClass = true;
			}

			_selectedId = data._index;
			
			if (true == isReselectBasicClass)
			{
				InitList(false);
			}
			
			Select(data._index);
			Focus(btn.transform);
		}	
	}

	/// <summary>
	/// Opens the first monster's detail popup, then finds id's position in _viewList and selects
	/// the matching card if a row under Col holds it; otherwise, for a positive id, opens that
	/// monster's detail popup directly.
	/// </summary>
	public void FirstSelect(int id = 0)
	{
		if (_viewList.Count == 0)
			return;

		DesignMonster first = _viewList[0];
		Select(first._index);

		int firstIdx = 0;
		if (0 < id)
		{
			foreach (DesignMonster data in _viewList)
			{				
				if (data._index == id)
					break;

				firstIdx++;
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
	/// The arrow reflects each direction, and the active sort button is yellow while the other is
	/// gray.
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
	/// Flips mode's direction and re-sorts; Message then reloads the list through onSortAndFilter.
	/// </summary>
	public void Sort(listSort mode)
	{
		_Sort = mode;
		_SortAscending[(int)_Sort] = !_SortAscending[(int)_Sort];

		SortAndFilter();
		changeUI();
	}
	
	/// <summary>
	/// Grade mode sorts by grade and then by level, and name mode, set by the Level button, sorts
	/// by level and then by grade.
	/// </summary>
	public void SortAndFilter()
	{
		List<DesignMonster> list = new List<DesignMonster>();
		foreach (DesignMonster data in _SortList)
		{
			if (data._fightType == _filterFightType)
				list.Add(data);
		}

		switch (_Sort)
		{
			case listSort.grade :
				list.Sort(SortByGrade);
				break;
			case listSort.name :
				list.Sort(SortByName);
				break;
		}

		_SortList = list;
	}
	
	/// <summary>
	/// Equal grades fall back to level with the highest first, so levels 10 and 20 put 20 first.
	/// </summary>
	int SortByGrade(DesignMonster a, DesignMonster b)
	{
		int flag = SortByGrade(a, b, false);
		if (flag == 0) flag = SortByLevel(a, b, true);
		return flag;
	}
	
	int SortByName(DesignMonster a, DesignMonster b)
	{
		int flag = 0;
		if (flag == 0) flag = SortByLevel(a, b, true);
		if (flag == 0) flag = SortByGrade(a, b, true);
		return flag;
	}
	
	/// <summary>
	/// The direction comes from _SortAscending[grade]; _isLast is not read.
	/// </summary>
	int SortByGrade(DesignMonster a, DesignMonster b, bool _isLast)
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
	
	/// <summary>
	/// Orders the highest level first and does not read _SortAscending.
	/// </summary>
	int SortByLevel(DesignMonster a, DesignMonster b, bool _isLast)
	{
		int flag = 0;
		flag = b._level.CompareTo(a._level);
		return flag;
	}
	
	/// <summary>
	/// Shows On for the button matching _filterFightType and Off for the rest.
	/// </summary>
	public void UpdateFilter()
	{		
		GameObject filter = null;
		for(int i = 0; i < _FilterAscendingObject.Count; ++i)
		{
			filter = _FilterAscendingObject[i];
			
			filter.transform.Find("On").gameObject.SetActive(_filterFightType == i + 1 ? true : false);	
			filter.transform.Find("Off").gameObject.SetActive(_filterFightType != i + 1 ? true : false);	
		}
	}
	
	/// <summary>
	/// Reloads the album list so each filter change starts from every monster, then syncs the
	/// filter buttons before filtering.
	/// </summary>
	public void onSortAndFilter( bool isSelectedRelease = true, bool initPos = true )
	{
		_SortList = TableManager.Instance.GetMonsterListFromAlbum();
        UpdateFilter();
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
	/// Close buttons close the popup. Grade, Level and the filter buttons clear the selection and
	/// rebuild the list without selecting anything, and a filter button's name is parsed as the new
	/// fight type.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("No") ||
			btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		
		if (btn.gameObject.name.Equals("Grade"))
		{
			_selectedObject = null;
			_selectedId = 0;
			Sort(listSort.grade);
			onSortAndFilter();
		}
		else if (btn.gameObject.name.Equals("Level"))
		{
			_selectedObject = null;
			_selectedId = 0;
			Sort(listSort.name);
			onSortAndFilter();
		}
		else if (btn.transform.parent.name.Equals("Filter"))
		{
			_selectedObject = null;
			_selectedId = 0;
			_filterFightType = byte.Parse(btn.gameObject.name);		
			onSortAndFilter();
		}
	}
	
	/// <summary>
	/// Ids below 1 only clear the selection; any other id opens the monster detail popup for that
	/// id.
	/// </summary>
	public void Select(int id)
	{
		_selectedId = id;
		
		if (1 > _selectedId)
			return;
		
		PopupBookMonsterDetail popup = PopupManager.Instance.Show<PopupBookMonsterDetail>(PopupManager.PopupType.BookMonsterDetail, Define.PopupAnimation.Open, true);
		popup.InitPopup(id);
	}
}
