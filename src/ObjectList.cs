/*
 * Shows a scrollable grid of item cards from _viewList and tracks which items the player has
 * selected. init clones a template row of card prefabs for a wrap-content scroll view, which calls
 * UpdateList to fill each reused row with the entries for its row index. SelectObject, registered
 * as the row's button message, reads the view index from the card's name. It then toggles the item
 * in _selectedObjectList within the _selectedCount limit and reports each change through the
 * select delegate. Subclasses hook in through loadPrefab, addComponent, selectValidation and
 * checkNewMark.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectList : MonoBehaviour
{
	public delegate void selectDelegate(UIButton btn, BaseObject data);

	protected selectDelegate _selectDelegate;

	protected UIScrollView _scrollView;

	protected GameObject _listRowObj;

	protected GameObject _TopButtonObj;

	public bool _isCheckNewMark;

	public BaseCardToolTip _toolTipScript;

	protected GameObject _prefabCard;

	protected BaseCard.CardType _type = BaseCard.CardType.Card_Size;

	protected List<BaseObject> _viewList = new List<BaseObject>();

	/// <summary>
	/// Keys are BaseObject._idx, so an item is selected at most once.
	/// </summary>
	protected Dictionary<long, BaseObject> _selectedObjectList = new Dictionary<long, BaseObject>();

	/// <summary>
	/// _cardMaxCount sets the number of rows and at zero makes initList do nothing;
	/// _cardViewMaxCount only appears in the count label.
	/// </summary>
	protected int _cardMaxCount = 100;

	protected int _cardViewMaxCount = 100;

	protected int _countEachLine = 5;

	/// <summary>
	/// Maximum number of selections; at 1 or less without _isMultiSelect, each pick replaces the
	/// previous one.
	/// </summary>
	protected int _selectedCount = 1;

	protected int _rowCount = 1;

	public int _cellHeight = 195;

	public int _cellWidth = 135;

	public bool _isMultiSelect;

	public virtual void init(BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate = null, bool isDeploySkip = false, long notSkipDungeonIdx = 0L, long notSkipEssenceIdx = 0L, long notSkipCampIdx = 0L, long notSkipGuardpostIdx = 0L)
	{
		_type = type;
		_countEachLine = countEachLine;
		_selectedCount = selectedCount;
		_selectDelegate = selectDelegate;
		_scrollView = base.transform.Find("ScrollView").GetComponent<UIScrollView>();
		_TopButtonObj = base.transform.Find("TopButton").gameObject;
		loadPrefab();
		_listRowObj = base.transform.Find("ScrollView").Find("Col").Find("Row")
			.gameObject;
		_listRowObj = NGUITools.AddChild(base.transform.Find("ScrollView").gameObject, _listRowObj);
		for (int i = 0; i < _countEachLine; i++)
		{
			GameObject cardObj = NGUITools.AddChild(_listRowObj, _prefabCard);
			cardObj.SetActive(value: true);
			UIDragScrollView dragScrollView = cardObj.GetComponent<UIDragScrollView>();
			// Cards get a UIDragScrollView when they lack one, so dragging on a card still scrolls
			// the view.
			if (null == dragScrollView)
			{
				cardObj.AddComponent<UIDragScrollView>();
			}
		}
		SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");
		// The template stays hidden, which also keeps its cards out of FindBaseCard, since
		// GetComponentsInChildren skips inactive objects by default.
		_listRowObj.SetActive(value: false);
		UIGrid grid = _listRowObj.GetComponent<UIGrid>();
		grid.cellWidth = _cellWidth;
		grid.Reposition();
		UIWrapContentReBase wrapContent = base.transform.Find("ScrollView").Find("Col").GetComponent<UIWrapContentReBase>();
		wrapContent.itemSize = _cellHeight;
		initList();
	}

	/// <summary>
	/// The base version only logs; init instantiates _prefabCard right after this call, so an
	/// override has to assign it.
	/// </summary>
	protected virtual void loadPrefab()
	{
		Log.Normal("parent class");
	}

	public void initList()
	{
		initList(true, false);
	}

	public void initList(bool initPos, bool initSelected = false)
	{
		if (_cardMaxCount == 0)
		{
			return;
		}
		UpdateInventoryCount();
		// A full reset drops the selection without calling the select delegate, while initSelected
		// releases it through releaseSeletedCard, which does call it.
		if (initPos)
		{
			_selectedObjectList.Clear();
		}
		else if (initSelected)
		{
			releaseSeletedCard();
		}
		if (initPos)
		{
			Util.SetupWrapContentItem(_scrollView, _listRowObj, _rowCount, UpdateList);
		}
		else
		{
			Util.UpdateWrapContentItem(_scrollView, _rowCount, UpdateList);
		}
	}

	private void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		// realIndex may be negative, so its magnitude is the row: with 5 per line and realIndex
		// -3, the cards are named 15 to 19, the view indices SelectObject later parses.
		int row = Mathf.Abs(realIndex);
		int firstViewIdx = row * _countEachLine;
		obj.name = row.ToString();
		Transform cardTransform = null;
		for (int i = 0; i < _countEachLine; i++)
		{
			cardTransform = obj.transform.GetChild(i);
			cardTransform.name = System.Convert.ToString(firstViewIdx + i);
			BaseCard baseCard = cardTransform.GetComponent<BaseCard>();
			BaseObject baseObject = null;
			if (firstViewIdx + i < _viewList.Count)
			{
				baseObject = _viewList[firstViewIdx + i];
				baseCard.setCard(baseObject, _type, false, _toolTipScript);
				baseCard._ownerList = this;
				// Removing and re-adding under the same key swaps the stored object for the
				// current _viewList instance.
				if (_selectedObjectList.ContainsKey(baseObject._idx))
				{
					baseCard.Select(isSelect: true);
					_selectedObjectList.Remove(baseObject._idx);
					_selectedObjectList.Add(baseObject._idx, baseObject);
				}
				else
				{
					baseCard.Select(isSelect: false);
				}
				if (baseCard is CharacterCard && (this is CharacterList))
				{
					CharacterCard characterCard = baseCard as CharacterCard;
					CharacterList characterList = this as CharacterList;
					if (0 < characterList._worldId)
					{
						characterCard.SearchTurn(characterList._worldId);
					}
				}
			}
			else
			{
				// Slots past the end of _viewList get a null card, so a reused row shows no stale
				// item.
				baseCard.setCard(null, _type, false, _toolTipScript);
			}
			addComponent(baseCard);
		}
	}

	protected virtual void addComponent(BaseCard card)
	{
	}

	protected virtual void checkNewMark()
	{
		Log.Normal("BaseObject");
	}

	private void SelectObject(UIButton btn)
	{
		int viewIdx = System.Convert.ToInt32(btn.name);
		if (selectValidation(btn))
		{
			OnSelectObject(btn, viewIdx);
		}
	}

	protected virtual bool selectValidation(UIButton btn)
	{
		return true;
	}

	private void OnSelectObject(UIButton btn, int viewIdx)
	{
		// Only indices above Count return. viewIdx equal to Count passes with no object, so the
		// visual refresh below still runs but the selection is unchanged.
		if (_viewList.Count < viewIdx)
		{
			return;
		}
		BaseObject baseObject = null;
		BaseCard card = null;
		if (viewIdx < _viewList.Count)
		{
			baseObject = _viewList[viewIdx];
		}
		// All selected cards are drawn unselected first and the remaining selection is redrawn at
		// the end, so a card just removed ends up unselected.
		UpdateSeletedCardState(isSelect: false);
		if (null != btn)
		{
			card = btn.gameObject.GetComponent<BaseCard>();
		}
		if (baseObject != null)
		{
			if (_selectedObjectList.ContainsKey(baseObject._idx))
			{
				if (_selectedCount >= 1)
				{
					_selectedObjectList.Remove(baseObject._idx);
					if (_selectDelegate != null)
					{
						_selectDelegate(btn, baseObject);
					}
				}
			}
			else
			{
				// In single-select mode the old pick is cleared so the new one replaces it.
				if (_selectedCount <= 1 && !_isMultiSelect)
				{
					_selectedObjectList.Clear();
				}
				// A full selection refuses the pick; only three card-type groups show a message,
				// the rest do nothing.
				if (_selectedObjectList.Count < _selectedCount)
				{
					_selectedObjectList.Add(baseObject._idx, baseObject);
					if (null != card)
					{
						card.Select(isSelect: true);
					}
					if (_selectDelegate != null)
					{
						_selectDelegate(btn, baseObject);
					}
				}
				else if (_type == BaseCard.CardType.Monster_Inventory_SelectItem_Condition)
				{
					InstanceMsg.Instance.AddMsg(53741, InstanceMsg.Position.Top);
				}
				else if (_type == BaseCard.CardType.Character_Sell_SelectItem || _type == BaseCard.CardType.Character_Combine_SelectItem)
				{
					InstanceMsg.Instance.AddMsg(53740, InstanceMsg.Position.Top);
				}
				else if (_type == BaseCard.CardType.Monster_Enchant_SelectItem)
				{
					InstanceMsg.Instance.AddMsg(53747, InstanceMsg.Position.Top);
				}
			}
		}
		UpdateSeletedCardState(isSelect: true);
		// The selection moves into a fresh dictionary, so one obtained earlier from
		// GetSelectedDictionary stops following later changes.
		Dictionary<long, BaseObject> selectedCopy = new Dictionary<long, BaseObject>(_selectedObjectList);
		_selectedObjectList = selectedCopy;
	}

	public Dictionary<long, BaseObject> GetSelectedDictionary()
	{
		return _selectedObjectList;
	}

	/// <summary>
	/// Returns the i-th value in the dictionary's enumeration order, or null when i is out of
	/// range.
	/// </summary>
	public BaseObject GetSelectedDataFromIndex(int i)
	{
		BaseObject result = null;
		int index = 0;
		foreach (BaseObject value in _selectedObjectList.Values)
		{
			if (i == index)
			{
				result = value;
				break;
			}
			index++;
		}
		return result;
	}

	public virtual void UpdateSeletedCardState(bool isSelect = false)
	{
		BaseCard baseCard = null;
		foreach (BaseObject value in _selectedObjectList.Values)
		{
			baseCard = FindBaseCard(value._idx);
			if (baseCard == null)
			{
				continue;
			}
			baseCard.Select(isSelect);
		}
	}

	public BaseCard FindBaseCard(long idx)
	{
		// Only active cards are searched, so an item whose row is not currently shown gives null.
		BaseCard[] cards = _scrollView.gameObject.GetComponentsInChildren<BaseCard>();
		for (int i = 0; i < cards.Length; i++)
		{
			if (cards[i]._data != null && cards[i]._data._idx == idx)
			{
				return cards[i];
			}
		}
		return null;
	}

	public virtual void UpdateInventoryCount()
	{
		// Ceiling division with a floor of one: 100 items at 5 per row give 20 rows, 102 give 21,
		// and 0 gives 1. Rows follow _cardMaxCount, while the label counts _viewList.
		_rowCount = _cardMaxCount / _countEachLine;
		if (_cardMaxCount % _countEachLine != 0)
		{
			_rowCount++;
		}
		_rowCount = System.Math.Max(_rowCount, 1);
		UILabel countLabel = _TopButtonObj.transform.Find("ListCount").Find("Label").GetComponent<UILabel>();
		countLabel.text = $"{_viewList.Count} / {_cardViewMaxCount}";
	}

	public UIScrollView getScrollView()
	{
		return _scrollView;
	}

	/// <summary>
	/// The selection entry goes even when no view item has this idx; only the first matching view
	/// item is removed, and the display refreshes only with isInitList.
	/// </summary>
	public void deleteObject(long Idx, bool isInitList = false)
	{
		BaseObject baseObject = null;
		foreach (BaseObject item in _viewList)
		{
			if (Idx == item._idx)
			{
				baseObject = item;
				break;
			}
		}
		_selectedObjectList.Remove(Idx);
		if (baseObject != null)
		{
			_viewList.Remove(baseObject);
		}
		if (isInitList)
		{
			initList();
		}
	}

	/// <summary>
	/// Appends without sorting, so the new item shows last.
	/// </summary>
	public void addObject(BaseObject newObject, bool isInitList)
	{
		_viewList.Add(newObject);
		if (isInitList)
		{
			initList();
		}
	}

	public void SelectListFromObjectIdx(long idx)
	{
		// When idx is absent, viewIdx ends as _viewList.Count and selects nothing.
		int viewIdx = 0;
		foreach (BaseObject viewObject in _viewList)
		{
			if (viewObject._idx == idx)
			{
				break;
			}
			viewIdx++;
		}
		Transform cardTransform = null;
		UIButton button = null;
		// button stays null when the item's card is on no built row; OnSelectObject still changes
		// the selection and passes the null button to the delegate.
		foreach (Transform row in _scrollView.transform.Find("Col"))
		{
			cardTransform = row.transform.Find(viewIdx.ToString());
			if (null != cardTransform)
			{
				button = row.transform.Find(viewIdx.ToString()).GetComponent<UIButton>();
				break;
			}
		}
		OnSelectObject(button, viewIdx);
	}

	public void releaseSeletedCard()
	{
		BaseCard baseCard = null;
		// Iterates a copy because removing entries while enumerating the dictionary itself would
		// throw; each release reports the item to the delegate with a null button.
		foreach (KeyValuePair<long, BaseObject> item in new Dictionary<long, BaseObject>(_selectedObjectList))
		{
			_selectedObjectList.Remove(item.Key);
			baseCard = FindBaseCard(item.Key);
			if (null != baseCard)
			{
				baseCard.Select(isSelect: false);
			}
			if (_selectDelegate != null)
			{
				_selectDelegate(null, item.Value);
			}
		}
	}

	/// <summary>
	/// Nothing happens when idx is not selected.
	/// </summary>
	public void releaseSeletedCard(long idx)
	{
		BaseCard baseCard = null;
		foreach (KeyValuePair<long, BaseObject> item in new Dictionary<long, BaseObject>(_selectedObjectList))
		{
			if (item.Key == idx)
			{
				_selectedObjectList.Remove(item.Key);
				baseCard = FindBaseCard(item.Key);
				if (null != baseCard)
				{
					baseCard.Select(isSelect: false);
				}
				if (_selectDelegate != null)
				{
					_selectDelegate(null, item.Value);
				}
				break;
			}
		}
	}

	private void OnDestroy()
	{
		// The checkNewMark hook runs on destroy only when _isCheckNewMark is set.
		if (_isCheckNewMark)
		{
			checkNewMark();
		}
	}

	/// <summary>
	/// Uses the same path as a click, so a first item that is already selected gets deselected.
	/// </summary>
	public void FirstCardSelect()
	{
		if (GetViewListCount() != 0)
		{
			BaseObject baseObject = _viewList[0];
			SelectListFromObjectIdx(baseObject._idx);
		}
	}

	public int GetViewListCount()
	{
		return _viewList.Count;
	}

	/// <summary>
	/// Stores the caller's list itself, so later changes to it show up here; the display is not
	/// refreshed until initList runs.
	/// </summary>
	public virtual void SetViewList(List<BaseObject> viewList)
	{
		_viewList = viewList;
	}
}
