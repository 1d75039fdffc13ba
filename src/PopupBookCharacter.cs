/*
 * Shows the character book. Every DesignCharacter flagged _isAlbum is listed as a card, six per
 * row, in a recycled scroll list, with tabs that filter by job type. ChangeList updates the tab
 * look, rebuilds _viewList through ChangeViewList and sets up the wrap content with the needed row
 * count, and UpdateList then fills each row from _viewList. Each card cell is named with its
 * absolute index into _viewList, which SelectObject reads back to open the detail popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//------------------------------------------------------------------------------
public class PopupBookCharacter : PopupBase
{
	/// <summary>
	/// Values double as the names of the filter tab objects and buttons. Max bounds the tab loop
	/// and is the starting value.
	/// </summary>
	public enum Filter
	{
		All			= 0,
		Battle		= 1,
		Search		= 2,
		Management	= 3,
		Max			= 4,
	}

	private Transform			_filterRoot	= null;
	private UIScrollView		_scrollView	= null;
	private GameObject			_listRowObj	= null;
	/// <summary>
	/// Starts at Max so that the first ChangeList(Filter.All) is not skipped by the same-filter
	/// check.
	/// </summary>
	private Filter				_filter		= Filter.Max;
	/// <summary>
	/// Cards per row, used for the row template, the row count and the index math.
	/// </summary>
	private int 				_rowCount	= 6;
	private List<DesignCharacter>	_viewList	= new List<DesignCharacter>();


	//------------------------------------------------------------------------------
	public void InitPopup()
	{
		_filterRoot	= transform.Find("Filter");
		_scrollView = transform.Find("CharacterList").Find("ScrollView").GetComponent<UIScrollView>();

		GameObject rowObj = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		// Copies the scroll view's Col/Row object under the scroll view's parent as the row
		// template, then gives it _rowCount card children.
		_listRowObj = NGUITools.AddChild(_scrollView.transform.parent.gameObject, _scrollView.transform.Find("Col").Find("Row").gameObject);

		for (int i = 0; i < _rowCount; ++i)
		{
			NGUITools.AddChild(_listRowObj, rowObj);
		}
		UIGrid grid = _listRowObj.GetComponent<UIGrid>();
		grid.Reposition();
		// Registers SelectObject as the button message handler for the template row.
		SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");

		// The template is hidden and then handed to Util.SetupWrapContentItem in ChangeList.
		_listRowObj.SetActive(false);

		ChangeList(Filter.All);

		// Mission and union progress for the book is sent each time the popup is initialized.
		WWWMissionProgress.SendProgress( DesignMission.Condition.Book_Character );
		UnionManager.Instance.SendProgress( DesignUnion.Condition.Book_Character );
	}

	public void ChangeList(Filter filter)
	{
		// Choosing the active tab again does nothing.
		if (_filter == filter)
			return;

		_filter = filter;

		// 필터
		Transform tran = null;
		for ( Filter i = Filter.All; i < Filter.Max; ++i)
		{
			// Each tab is found by its enum name, so the tab objects must be named All, Battle,
			// Search and Management.
			tran = _filterRoot.Find(i.ToString());
			tran.Find("On").gameObject.SetActive(_filter == i);
			tran.Find("Off").gameObject.SetActive(!(_filter == i));
		}

		ChangeViewList();

		// Rows round up: 13 characters make 2 full rows plus a remainder of 1, so 3 rows.
		int count = _viewList.Count / _rowCount;
		if (_viewList.Count % _rowCount != 0)
			count++;

		// An empty list still gets one row, and UpdateList hides all of its cells.
		count = Math.Max(count, 1);
		Util.SetupWrapContentItem(_scrollView, _listRowObj, count, UpdateList);
	}

	/// <summary>
	/// Orders characters ascending by _order.
	/// </summary>
	private int SortByOrder(DesignCharacter a, DesignCharacter b)
	{
		int result = 0;
		result = a._order.CompareTo(b._order);
		return result;
	}

	private void ChangeViewList()
	{
		_viewList.Clear();

		DesignCharacterJob designJob = null;

		Dictionary<int, DesignCharacter> dicTable = TableManager.Instance.GetDesignCharacter();
		foreach (DesignCharacter item in dicTable.Values)
		{
			// Characters not flagged for the album never show, whatever the filter.
			if (item._isAlbum == false)
				continue;

			if (_filter == Filter.All)
			{
				_viewList.Add(item);
				continue;
			}

			// Battle, Search and Management map to the Attack, Search and Deploy job types.
			designJob = TableManager.Instance.GetDesignCharacterJob(item._job);
			if (_filter == Filter.Battle)
			{
				if (designJob._type == (int)DesignCharacterJob.eType.Attack)
					_viewList.Add(item);
			}
			else if (_filter == Filter.Search)
			{
				if (designJob._type == (int)DesignCharacterJob.eType.Search)
					_viewList.Add(item);
			}
			else if (_filter == Filter.Management)
			{
				if (designJob._type == (int)DesignCharacterJob.eType.Deploy)
					_viewList.Add(item);
			}
		}

		// List.Sort is not stable, so characters with equal _order may come in any order.
		_viewList.Sort( SortByOrder );
	}

	//------------------------------------------------------------------------------
	private void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		// realIndex may be negative in a wrap content list, so its absolute value is taken as the
		// row number. For example, row 2 covers list entries 12 to 17.
		int idx = Mathf.Abs(realIndex);
		int startIdx = idx * _rowCount;
		obj.name = idx.ToString();

		Transform tran = null;
		for (int i = 0; i < _rowCount; ++i)
		{
			tran = obj.transform.GetChild(i);
			// Names the cell with its absolute index into _viewList so that SelectObject can parse
			// it back.
			tran.name = Convert.ToString(startIdx + i);

			DesignCharacter designObj = null;
			if ((startIdx + i) < _viewList.Count)
			{
				designObj = _viewList[startIdx + i];
			}

			if (designObj != null)
			{
				CharacterCard card = tran.GetComponent<CharacterCard>();

				// A throwaway Character at grade 1 and minimum level is built only so the card can
				// render the design.
				Character fake = new Character();
				fake._designId		= designObj._index;
				fake._grade			= (int)DesignCharacter.Grade.Grade1;
				fake._level			= (int)DesignCharacter.Level.Min;
				fake._isCondition	= true;
				card.setCard(fake, BaseCard.CardType.Character_Normal);
				tran.gameObject.SetActive(true);
			}
			else
			{
				// Cells past the end of _viewList, such as those in a last partial row, are
				// hidden.
				tran.gameObject.SetActive(false);
			}
		}
	}

	private void SelectObject(UIButton btn)
	{
		if (null == btn)
			return;

		// Expects the pressed button's name to be the absolute index UpdateList gave its cell.
		// Convert.ToInt32 throws on a non-numeric name.
		int index = Convert.ToInt32(btn.name);
		DesignCharacter designObj = null;
		if (index < _viewList.Count)
		{
			designObj = _viewList[index];
		}

		if (designObj != null)
		{
			PopupBookCharacterDetail popup = PopupManager.Instance.Show<PopupBookCharacterDetail>(PopupManager.PopupType.BookCharacterDetail, Define.PopupAnimation.Open, true);
			popup.InitPopup(designObj._index);
		}
	}
	//------------------------------------------------------------------------------
	public override void Message( UIButton btn )
	{
		// Close shuts the popup with its close animation; the tab buttons map by name to their
		// filters, and other names are ignored.
		if( btn.gameObject.name.Equals( "Close" ) )
		{
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals( "All" ) )
		{
			ChangeList( Filter.All );
		}
		else if( btn.gameObject.name.Equals( "Battle" ) )
		{
			ChangeList( Filter.Battle );
		}
		else if( btn.gameObject.name.Equals( "Search" ) )
		{
			ChangeList( Filter.Search );
		}
		else if( btn.gameObject.name.Equals( "Management" ) )
		{
			ChangeList( Filter.Management );
		}
	}
}
