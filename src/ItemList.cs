/*
 * Shows the player's item inventory, or an editable copy of it, as a grid of cards with sort and
 * category filter buttons. init picks the source list, then initSort builds the sort prefab, hands
 * the list to its ItemListSort and applies the starting sort and filter. After setup, each button
 * press goes through Message, which sets the sort or filter on _SortScript and calls
 * onSortAndFilter to rebuild the view. onSortAndFilter reloads the full list from the inventory
 * every time, because ItemListSort replaces its _SortList with the filtered result. When
 * _isCloneInventory is set, addCloneItem and delClonetem edit _cloneInventory instead of the live
 * inventory, and the selection is kept across refreshes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CardType = BaseCard.CardType;

public class ItemList : ObjectList
{
	/// <summary>
	/// Sort and filter controller taken from the instantiated sort prefab in initSort; Message and
	/// onSortAndFilter use it, so neither may run before init.
	/// </summary>
	protected ItemListSort          _SortScript;

	/// <summary>
	/// Has to be set before init or initCloneList runs; it decides whether the list reads
	/// _cloneInventory or the live inventory, and whether selections survive a refresh.
	/// </summary>
	public bool _isCloneInventory = false;
	/// <summary>
	/// Keyed by item _idx; items added without an index get negative keys from addCloneItem.
	/// </summary>
	public Dictionary<long, Item> _cloneInventory;

	/// <summary>
	/// Item indices handed to _SortScript on each refresh; items listed here are left out of every
	/// view except the equipment-slot view, where this list is not checked.
	/// </summary>
	public List< long > _filterIdxList = new List<long>();

	/// <summary>
	/// When above zero, only items with this design ID stay in view; like _filterIdxList it is not
	/// applied in the equipment-slot view.
	/// </summary>
	public int _filterItemID = 0;

	/// <summary>
	/// Set only through initAgitSupport; when present, the list opens on the Equip filter, the
	/// other category buttons do nothing, and items must match the facility's required tool grade,
	/// type and detail type.
	/// </summary>
	private DesignAgitFacility _designAgitFacility;
	/// <summary>
	/// Use this instead of init for facility tool selection: the facility must be stored before
	/// initSort reads it to choose the starting filter.
	/// </summary>
	public void initAgitSupport(DesignAgitFacility designAgitFacility, int countEachLine, int selectedCount, selectDelegate selectDelegate = null)
	{
		_designAgitFacility = designAgitFacility;
		init(CardType.Item_Inventory_SelectItem, countEachLine, selectedCount, selectDelegate);
	}


	/// <summary>
	/// Does nothing for a non-clone list; otherwise reloads _cloneInventory and rebuilds the view
	/// without releasing the selection and without resetting the scroll position.
	/// </summary>
	public void initCloneList()
	{
		if (!_isCloneInventory)
		{
			return;
		}

		_cloneInventory = Global.Instance.GetInventory().getCloneItemInventory();

		onSortAndFilter(ItemListSort.listFilter.max, true, false);
	}

	/// <summary>
	/// Only type, countEachLine, selectedCount and selectDelegate are used; the skip arguments are
	/// not passed on to the base init.
	/// </summary>
	public override void init(CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate = null, bool isDeploySkip = false, long notSkipDungeonIdx = 0L, long notSkipEssenceIdx = 0L, long notSkipCampIdx = 0L, long notSkipGuardpostIdx = 0L)
	{
		if (_isCloneInventory)
		{
			_cloneInventory = Global.Instance.GetInventory().getCloneItemInventory();

			// Changes made later by addCloneItem or delClonetem reach the screen at the next
			// onSortAndFilter, which rebuilds the card list from this dictionary.
			_viewList = Global.Instance.GetInventory().getItemList(_cloneInventory);
		}
		else
		{
			_viewList = Global.Instance.GetInventory().getItemList();
		}

        _cellWidth  = 105;
        _cellHeight	= 105;

		base.init(type, countEachLine, selectedCount, selectDelegate);

        // Runs after base.init; initSort reads _type and _TopButtonObj and overwrites _viewList
        // with the sorted, filtered list.
        initSort();

		if (type == CardType.Item_EquipIventory_SelectItem || type == CardType.Item_Sell_SelectItem)
        {
			transform.Find("TopButton").Find("ListCount").Find("Extend").gameObject.SetActive(false); // 아이템장비창 확장 붙이지마라.
        }

		// Routes presses of the top bar buttons to Message, which tells them apart by their
		// GameObject name.
		SceneDirector.BuildButtonMessage(_TopButtonObj, this, "Message");
    }

    /// <summary>
    /// Equipment-slot lists get the Battle/Search/Management prefab and every other list gets the
    /// seven-category prefab; each filter object is registered under its listFilter value so
    /// ItemListSort can toggle it.
    /// </summary>
    private void initSort()
    {
        GameObject sort = null;
		if (_type == CardType.Item_EquipIventory_SelectItem)
		{
			sort = NGUITools.AddChild(_TopButtonObj.transform.Find("PositionSortSet").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemEquipSortSet"));

		}
		else
		{
			sort = NGUITools.AddChild(_TopButtonObj.transform.Find("PositionSortSet").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemSortSet"));
		}



		sort.name = "SortObj";

		UIButton tButton				= sort.transform.Find("Grade").GetComponent<UIButton>();
		UIButton nButton				= sort.transform.Find("Name").GetComponent<UIButton>();
		UISprite tSprite				= sort.transform.Find("Grade").Find("Arrow").GetComponent<UISprite>();
		UISprite nSprite				= sort.transform.Find("Name").Find("Arrow").GetComponent<UISprite>();

        _SortScript                     = sort.GetComponent<ItemListSort>();
		_SortScript._type				= _type;

		if (_type == CardType.Item_EquipIventory_SelectItem)
		{
			GameObject Battle = sort.transform.Find("Filter").Find("Battle").gameObject;
			GameObject Search = sort.transform.Find("Filter").Find("Search").gameObject;
			GameObject Management = sort.transform.Find("Filter").Find("Management").gameObject;
			_SortScript.SetFilterAscendingObject(ItemListSort.listFilter.Battle, Battle);
			_SortScript.SetFilterAscendingObject(ItemListSort.listFilter.Search, Search);
			_SortScript.SetFilterAscendingObject(ItemListSort.listFilter.Management, Management);
		}
		else
		{
			GameObject All = sort.transform.Find("Filter").Find("All").gameObject;
			GameObject Equip = sort.transform.Find("Filter").Find("Equip").gameObject;
			GameObject Ore = sort.transform.Find("Filter").Find("Ore").gameObject;
			GameObject Jem = sort.transform.Find("Filter").Find("Jem").gameObject;
			GameObject Legacy = sort.transform.Find("Filter").Find("Legacy").gameObject;
			GameObject Material = sort.transform.Find("Filter").Find("Material").gameObject;
			GameObject Etc = sort.transform.Find("Filter").Find("Etc").gameObject;

			_SortScript.SetFilterAscendingObject(ItemListSort.listFilter.All, All);
			_SortScript.SetFilterAscendingObject(ItemListSort.listFilter.Equip, Equip);
			_SortScript.SetFilterAscendingObject(ItemListSort.listFilter.Ore, Ore);
			_SortScript.SetFilterAscendingObject(ItemListSort.listFilter.Jem, Jem);
			_SortScript.SetFilterAscendingObject(ItemListSort.listFilter.Legacy, Legacy);
			_SortScript.SetFilterAscendingObject(ItemListSort.listFilter.Material, Material);
			_SortScript.SetFilterAscendingObject(ItemListSort.listFilter.Etc, Etc);
		}

		
		_SortScript._SortAscendingBtn[0]	= tButton;
		_SortScript._SortAscendingBtn[1]	= nButton;
		_SortScript._SortAscendingSprite[0]	= tSprite;
		_SortScript._SortAscendingSprite[1]	= nSprite;
		_SortScript._SortList				= _viewList;
		// Sort flips the flag for the mode it is given, so setting grade to true here makes the
		// first grade sort run with the flag false, which puts higher grades first.
		_SortScript._SortAscending[0]		= true;

        // This sort runs before any filter is chosen; its result is thrown away when
        // onSortAndFilter below reloads the list from the inventory.
        _SortScript.Sort(ItemListSort.listSort.grade);

		if (_type == CardType.Item_EquipIventory_SelectItem)
		{
			_SortScript.filter(ItemListSort.listFilter.Battle);
		}
		else if (_designAgitFacility != null)
		{
			_SortScript.filter(ItemListSort.listFilter.Equip);
		}
		else
		{
			_SortScript.filter(ItemListSort.listFilter.All);
		}

		// max adds no new filter, so the filter chosen above stays; isSelectedRelease false keeps
		// any selection during setup.
		onSortAndFilter(ItemListSort.listFilter.max, false);
	}


	protected override void loadPrefab()
    {
		// Loads the item card prefab as a child of the list and hides it.
		_prefabCard = NGUITools.AddChild(gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
		_prefabCard.SetActive(false);
	}

    /// <summary>
    /// Refuses a null button, and in the sell view refuses any item whose design sale price is 0;
    /// any other card, including one without a BaseCard or item data, is accepted.
    /// </summary>
    protected override bool selectValidation(UIButton btn)
    {
		if (null == btn)
		{
			return false;
		}

		BaseCard card = btn.gameObject.GetComponent<BaseCard>();
		if (null != card)
		{
			Item item = card._data as Item;
			if (item != null && card.getCardType() == CardType.Item_Sell_SelectItem)
			{
				if (item.getDesignData()._salePrice == 0)
				{
					return false;
				}
			}
		}

		return true;
    }

	void Message(UIButton btn)
	{
		// Pressing the same sort button again reverses its direction, since Sort toggles the
		// stored flag. Every sort or filter branch rebuilds the view and, for non-clone lists,
		// selects the first card.
		if (btn.gameObject.name.Equals("Grade"))
		{
			// 등급으로 정렬
			_SortScript.Sort(ItemListSort.listSort.grade);
			onSortAndFilter(ItemListSort.listFilter.max);
			if (!_isCloneInventory)
			{
				FirstCardSelect();
			}
		}
		else if (btn.gameObject.name.Equals("Name"))
		{
			// 이름으로 정렬

			_SortScript.Sort(ItemListSort.listSort.name);
			onSortAndFilter(ItemListSort.listFilter.max);
			if (!_isCloneInventory)
			{
				FirstCardSelect();
			}
		}
		else if (btn.gameObject.name.Equals("All"))
		{
			// All, Ore, Jem, Legacy, Material and Etc are ignored while a facility is set, so such
			// a list can only show Equip; every category button is ignored in the equipment-slot
			// view.
			if (_designAgitFacility != null)
			{
				return;
			}

			if (_type == CardType.Item_EquipIventory_SelectItem)
			{
				return;
			}

			_SortScript.filter(ItemListSort.listFilter.All);
			onSortAndFilter(ItemListSort.listFilter.max);
			if (!_isCloneInventory)
			{
				FirstCardSelect();
			}
		}
		else if (btn.gameObject.name.Equals("Equip"))
		{
			if (_type == CardType.Item_EquipIventory_SelectItem)
			{
				return;
			}

			_SortScript.filter(ItemListSort.listFilter.Equip);
			onSortAndFilter(ItemListSort.listFilter.max);
			if (!_isCloneInventory)
			{
				FirstCardSelect();
			}
		}
		else if (btn.gameObject.name.Equals("Ore"))
		{
			if (_designAgitFacility != null)
			{
				return;
			}

			if (_type == CardType.Item_EquipIventory_SelectItem)
			{
				return;
			}

			_SortScript.filter(ItemListSort.listFilter.Ore); 
			onSortAndFilter(ItemListSort.listFilter.max);
			if (!_isCloneInventory)
			{
				FirstCardSelect();
			}
			
		}
		else if (btn.gameObject.name.Equals("Jem"))
		{
			if (_designAgitFacility != null)
			{
				return;
			}

			if (_type == CardType.Item_EquipIventory_SelectItem)
			{
				return;
			}

			_SortScript.filter(ItemListSort.listFilter.Jem);
			onSortAndFilter(ItemListSort.listFilter.max);
			if (!_isCloneInventory)
			{
				FirstCardSelect();
			}
		}
		else if (btn.gameObject.name.Equals("Legacy"))
		{
			if (_designAgitFacility != null)
			{
				return;
			}

			if (_type == CardType.Item_EquipIventory_SelectItem)
			{
				return;
			}

			_SortScript.filter(ItemListSort.listFilter.Legacy);
			onSortAndFilter(ItemListSort.listFilter.max);
			if (!_isCloneInventory)
			{
				FirstCardSelect();
			}
		}
		else if (btn.gameObject.name.Equals("Material"))
		{
			if (_designAgitFacility != null)
			{
				return;
			}
			
			if (_type == CardType.Item_EquipIventory_SelectItem)
			{
				return;
			}

			_SortScript.filter(ItemListSort.listFilter.Material);
			onSortAndFilter(ItemListSort.listFilter.max);
			if (!_isCloneInventory)
			{
				FirstCardSelect();
			}
		}
		else if (btn.gameObject.name.Equals("Etc"))
		{
			if (_designAgitFacility != null)
			{
				return;
			}
			
			if (_type == CardType.Item_EquipIventory_SelectItem)
			{
				return;
			}

			_SortScript.filter(ItemListSort.listFilter.Etc);
			onSortAndFilter(ItemListSort.listFilter.max);
			if (!_isCloneInventory)
			{
				FirstCardSelect();
			}
		}
		else if (btn.gameObject.name.Equals("Extend"))
		{
			// extendCheck shows its own message box when the limit or the cash check fails.
			if (!extendCheck())
			{
				return;
			}
			// Same config price that extendCheck compared against the player's cash.
			int sellPrice = Convert.ToInt32(TableManager.Instance.GetGameConfig("ITEMINVENTORY_EXTENDPRICE"));
			PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
			popup.InitPopup(PopupBuySell.eType.itemInvenExtend, sellPrice, 2);
		}
		else if (btn.gameObject.name.Equals("Battle"))
		{
			// Battle, Search and Management only work in the equipment-slot view.
			if (_type != CardType.Item_EquipIventory_SelectItem)
			{
				return;
			}

			_SortScript.filter(ItemListSort.listFilter.Battle);
			onSortAndFilter(ItemListSort.listFilter.max);
			if (!_isCloneInventory)
			{
				FirstCardSelect();
			}
		}
		else if (btn.gameObject.name.Equals("Search"))
		{
			if (_type != CardType.Item_EquipIventory_SelectItem)
			{
				return;
			}

			_SortScript.filter(ItemListSort.listFilter.Search);
			onSortAndFilter(ItemListSort.listFilter.max);
			if (!_isCloneInventory)
			{
				FirstCardSelect();
			}
		}
		else if (btn.gameObject.name.Equals("Management"))
		{
			if (_type != CardType.Item_EquipIventory_SelectItem)
			{
				return;
			}

			_SortScript.filter(ItemListSort.listFilter.Management);
			onSortAndFilter(ItemListSort.listFilter.max);

			if (!_isCloneInventory)
			{
				FirstCardSelect();
			}
		}
	}

	protected override void checkNewMark()
	{
		Global.Instance.GetInventory().checkItemNewMark();
	}

    public override void UpdateInventoryCount()
    {
		// _cardMaxCount never drops below the number of items held, so an inventory over its limit
		// still gets a slot per item, while the label shows the held count over the normal limit,
		// for example 105 / 100.
		_cardMaxCount = Math.Max(Global.Instance._GameData.getItemInventoryMax(), Global.Instance._GameData._inventory.GetItemCount());
		_cardViewMaxCount = Global.Instance._GameData.getItemInventoryMax();


		base.UpdateInventoryCount();
		
		UILabel count = _TopButtonObj.transform.Find("ListCount").Find("Label").GetComponent<UILabel>();
		count.text = string.Format("{0} / {1}", Global.Instance._GameData._inventory.GetItemCount(), _cardViewMaxCount);
    }
	

	/// <summary>
	/// Returns true only when more extension is allowed and cash plus event cash covers the price.
	/// The current size is _itemStorageMax times ITEMINVENTORY_EXTEND; for example 3 and 10 give
	/// 30, and with ITEMINVENTORY_EXTENDMAX at 30 the limit message shows. Too little cash opens a
	/// two-button box answered through OnNotEnoughCash.
	/// </summary>
	bool extendCheck()
	{
		int extendValue = Global.Instance._GameData._itemStorageMax * int.Parse(TableManager.Instance.GetGameConfig("ITEMINVENTORY_EXTEND"));
		int ExtendMaxValue = int.Parse(TableManager.Instance.GetGameConfig("ITEMINVENTORY_EXTENDMAX"));
		if (ExtendMaxValue <= extendValue)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53514);
			return false;
		}

		int checkCash = Convert.ToInt32(TableManager.Instance.GetGameConfig("ITEMINVENTORY_EXTENDPRICE"));
		if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < checkCash)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, OnNotEnoughCash);
			return false;
		}

		return true;
	}

	public void OnNotEnoughCash(GameObject popupObj, UIButton btn)
	{
		// Opens the quick shop only for Yes; the box is closed whichever button was pressed.
		if (btn.gameObject.name.Equals("Yes"))
		{
			PopupQuickShopList.QuickShop(2);
		}

		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Does nothing unless _isCloneInventory. An entry with the same _idx just gains count;
	/// otherwise a new Item copying the design ID, enchant, magic and attribution fields is added
	/// with the given count.
	/// </summary>
	public void addCloneItem(Item itemData, int count = 1)
	{
		if (!_isCloneInventory)
		{
			return;
		}

		Item tempItem = null;
		if (_cloneInventory.TryGetValue(itemData._idx, out tempItem))
		{
			tempItem._count += count;
		}
		else
		{
			// 복사 객체 생성
			tempItem = new Item();
			// An item without an index gets the first unused key counting down from -1, so several
			// unindexed items can coexist; the caller's item keeps _idx 0.
			if (itemData._idx != 0)
			{
				tempItem._idx			= itemData._idx;
			}
			else
			{
				long tempIdx = -1;
				for (; tempIdx > -10000; tempIdx--)
				{
					if (!_cloneInventory.ContainsKey( tempIdx ) )
					{
						break;
					}
				}

				tempItem._idx			= tempIdx;
            }


            tempItem._designId			= itemData._designId;
            tempItem._count				= count;
            tempItem._enchantLevel		= itemData._enchantLevel;
            tempItem._magicId			= itemData._magicId;
            tempItem._magicClientId		= itemData._magicClientId;
            tempItem._isAttribution		= itemData._isAttribution;

            _cloneInventory.Add(tempItem._idx, tempItem);
        }
    }

	/// <summary>
	/// Takes count away from the clone entry with the item's _idx, or if there is none, from the
	/// first entry with the same design ID. An entry reaching exactly 0 is removed and a negative
	/// index on the passed item is reset to 0; a count below 0 is only logged and the entry stays.
	/// </summary>
	public void delClonetem(Item itemData, int count = 1)
	{
		if (!_isCloneInventory)
		{
			return;
		}
		Item tempItem = null;
		if (_cloneInventory.TryGetValue(itemData._idx, out tempItem))
		{
			
			tempItem._count -= count;

			if (tempItem._count == 0)
			{
				_cloneInventory.Remove(tempItem._idx);
				if (itemData._idx < 0)
				{
					itemData._idx = 0;
				}
			}
			else if (tempItem._count < 0)
			{
				Log.Normal("err");
			}
		}
		else // 일단 인덱스로 된 녀석을 찾아보고 못찾으면 아이템 아이디로 뒤짐.
		{
			// Loops over a copy so removing an entry cannot disturb the enumeration; break stops
			// after the first design ID match.
			foreach (Item item in new Dictionary<long, Item>(_cloneInventory).Values)
			{
				if (itemData._designId == item._designId)
				{
					item._count -= count;

					if (item._count == 0)
					{
						_cloneInventory.Remove(item._idx);

						if (itemData._idx < 0)
						{
							itemData._idx = 0;
						}
					}
					else if (item._count < 0)
					{
						Log.Normal("err");
					}
					
					break;
				}
			}
		}
	}


	/// <summary>
	/// Rebuilds the view: copies the exclusion settings to _SortScript, reloads the full list,
	/// applies the new filter unless it is max, releases the selection for non-clone lists when
	/// asked, sorts and filters, and hands the result to initList with initPos.
	/// </summary>
	public void onSortAndFilter(ItemListSort.listFilter type = ItemListSort.listFilter.max, bool isSelectedRelease = true, bool initPos = true)
	{
		// All through Etc are enum values 0 to 6 and Battle through Management 7 to 9, so these
		// checks return early, leaving the view unchanged, for a filter of the other list type,
		// matching ItemListSort.IsFilterMatch.
		if (_type == CardType.Item_EquipIventory_SelectItem && (int)type >= (int)ItemListSort.listFilter.All && (int)type <= (int)ItemListSort.listFilter.Etc)
		{
			return;
		}

		if (_type != CardType.Item_EquipIventory_SelectItem && (int)type >= (int)ItemListSort.listFilter.Battle && (int)type <= (int)ItemListSort.listFilter.Management)
		{
			return;
		}


		_SortScript._filterIdxList = _filterIdxList;
		_SortScript._filterItemID = _filterItemID;
		_SortScript._designAgitFacility = _designAgitFacility;
		if (_isCloneInventory)
		{
			// A fresh list is needed each time because SortAndFilter replaces _SortList with its
			// output; reusing it would keep narrowing the list.
			_SortScript._SortList = Global.Instance.GetInventory().getItemList(_cloneInventory);
		}
		else
		{
			_SortScript._SortList = Global.Instance.GetInventory().getItemList();
		}

		if (type != ItemListSort.listFilter.max)
		{
			// Outside the equipment-slot view this also disables the buttons of every other
			// category, so the list stays on this filter.
			_SortScript.filter(type, (_type != CardType.Item_EquipIventory_SelectItem));
		}

		if (!_isCloneInventory && isSelectedRelease) // 자기 자신 클론은 선택이 그대로 유지되어야함.
        {
			releaseSeletedCard();
        }

		_SortScript.SortAndFilter();
		_viewList = _SortScript._SortList;

		if (initPos)
		{
			initList(true);
		}
		else
		{
			initList(false);
		}

	}

	/// <summary>
	/// Adds nothing to item cards.
	/// </summary>
	protected override void addComponent(BaseCard card)
	{
	}
}
