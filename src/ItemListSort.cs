/*
 * Filters and orders a list of item objects for ItemList and keeps the sort and filter buttons in
 * step. Sort and filter only record the chosen mode, flip the direction or set one filter flag
 * with its On/Off objects; SortAndFilter then reads _SortList, keeps the items that pass the
 * active filter and exclusions, sorts them and writes the result back to _SortList. Since the
 * result replaces the input, the caller must reload _SortList before each SortAndFilter. Which
 * filters apply depends on _type: the equipment-slot type uses Battle, Search and Management,
 * every other type All through Etc.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class ItemListSort : MonoBehaviour
{
	//리스트 관련
	public BaseCard.CardType _type = BaseCard.CardType.Card_Size;
	/// <summary>
	/// Input and output of SortAndFilter: the full list before the call, the filtered and sorted
	/// list after it.
	/// </summary>
	public List<BaseObject>  _SortList;

	//소팅 리스트 참조
	public enum listSort
	{
		grade = 0,
		name,
		max
	}
	public listSort     _Sort;

	//필터 참조
	public enum listFilter
	{
		All = 0,
		Equip,
		Ore,
		Jem,
		Legacy,
		Material,
		Etc,
		Battle,
		Search,
		Management,
		max
	}
	/// <summary>
	/// Only recorded here; SortAndFilter reads _FilterAscendingBool instead.
	/// </summary>
	public listFilter   _Filter = listFilter.max;

	//소팅 버튼
	public UIButton[]   _SortAscendingBtn = new UIButton[2];
	public UISprite[]   _SortAscendingSprite = new UISprite[2];

	//필터 버튼
	private GameObject[]  _FilterAscendingObject = new GameObject[10];

	//올림/내림 bool
	public bool[]       _SortAscending = new bool[2];
	/// <summary>
	/// One flag per filter, indexed by listFilter value.
	/// </summary>
	private bool[]      _FilterAscendingBool = new bool[10];

	public List<long> _filterIdxList = new List<long>();

	public int _filterItemID = 0;

	/// <summary>
	/// When set, non-equipment filtering also requires grade, type and detail type to equal
	/// _needToolItemType[0], [1] and [2].
	/// </summary>
	public DesignAgitFacility _designAgitFacility;

	public bool IsFilterMatch(listFilter filter)
	{
		switch (filter)
		{
			case listFilter.All:
				return (_type != BaseCard.CardType.Item_EquipIventory_SelectItem); 
			case listFilter.Equip:
				return (_type != BaseCard.CardType.Item_EquipIventory_SelectItem);
			case listFilter.Ore:
				return (_type != BaseCard.CardType.Item_EquipIventory_SelectItem);
			case listFilter.Jem:
				return (_type != BaseCard.CardType.Item_EquipIventory_SelectItem);
			case listFilter.Legacy:
				return (_type != BaseCard.CardType.Item_EquipIventory_SelectItem);
			case listFilter.Material:
				return (_type != BaseCard.CardType.Item_EquipIventory_SelectItem);
			case listFilter.Etc:
				return (_type != BaseCard.CardType.Item_EquipIventory_SelectItem);
			case listFilter.Battle:
				return (_type == BaseCard.CardType.Item_EquipIventory_SelectItem);
			case listFilter.Search:
				return (_type == BaseCard.CardType.Item_EquipIventory_SelectItem);
			case listFilter.Management:
				return (_type == BaseCard.CardType.Item_EquipIventory_SelectItem);
		}

		// max falls through to here.
		return false;
	}

	public void SetFilterAscendingObject(listFilter filter, GameObject filterObj)
	{
		_FilterAscendingObject[(int)filter] = filterObj;
	}

	/// <summary>
	/// The arrow shows tri-up for ascending and tri otherwise; the active sort button gets the
	/// yellow sprite and the other one gray.
	/// </summary>
	public void changeUI()
	{
		for (listSort e = 0; e < listSort.max; e++)
		{
			_SortAscendingSprite[(int)e].spriteName = _SortAscending[(int)e] ? "tri-up" : "tri";

			if (_Sort == e)
			{
				_SortAscendingBtn[(int)e].normalSprite = "subbt01-yellow"; //선택된 정렬 노란색
				_SortAscendingBtn[(int)e].hoverSprite = "subbt01-yellow";
				_SortAscendingBtn[(int)e].pressedSprite = "subbt01-yellow";
			}
			else
			{
				_SortAscendingBtn[(int)e].normalSprite = "subbt01-gray";//선택된이외의 회색
				_SortAscendingBtn[(int)e].hoverSprite = "subbt01-gray";
				_SortAscendingBtn[(int)e].pressedSprite = "subbt01-gray";
			}
		}
	}

	/// <summary>
	/// Calling it twice with the same mode reverses the order; switching modes also flips the new
	/// mode's direction.
	/// </summary>
	public void Sort(listSort mode)
	{
		_Sort = mode;
		_SortAscending[(int)_Sort] = !_SortAscending[(int)_Sort];

		SortAndFilter();

		changeUI();
	}

	public void SortAndFilter()
	{
		List<BaseObject> filterList = new List<BaseObject>(); // 우선 필터링이 끝난 리스트를 따로 뽑아보자.

		DesignItem tmpItem		= null;
		DesignItemType tmpItemType = null;

		// Category filtering runs whenever All is not active, and always for the equipment-slot
		// type, where All is never set.
		if (_FilterAscendingBool[(int)listFilter.All] == false || _type == BaseCard.CardType.Item_EquipIventory_SelectItem)	//전부다 펼치기가 디폴트 상태가 아닐때
		{
			foreach (BaseObject _item in _SortList)
			{
				tmpItem				= (_item as Item).getDesignData();

				// Starts at 1 because index 0 is All, which this branch does not handle;
				// Enum.Parse on the number's text turns the index into its listFilter.
				for (int t = 1; t < _FilterAscendingBool.Count(); t++)
				{
					listFilter tFilter	= (listFilter)Enum.Parse(typeof(listFilter), t.ToString());
					if (false == IsFilterMatch(tFilter) )
					{
						continue;
					}

					if (_type == BaseCard.CardType.Item_EquipIventory_SelectItem)
					{
						if (_FilterAscendingBool[t] == true)
						{
							// Only design type 1 items whose item type has gear type 1 to 3 pass;
							// Battle keeps gear type 1, Search 2 and Management 3. The exclusion
							// list, design ID and facility checks are not applied here.
							if (tmpItem._type != 1)
							{
								continue;
							}

							tmpItemType = TableManager.Instance.GetDesignItemType(tmpItem._type, tmpItem._detailType);
							if (tmpItemType == null)
							{
								continue;
							}

							if (tmpItemType._gearType < 1 || 3 < tmpItemType._gearType)
							{
								continue;
							}

							if (tFilter == listFilter.Battle && tmpItemType._gearType != 1) // 추가로 장비 타입도 검사
							{
								continue;
							}

							if (tFilter == listFilter.Search && tmpItemType._gearType != 2) // 추가로 장비 타입도 검사
							{
								continue;
							}

							if (tFilter == listFilter.Management && tmpItemType._gearType != 3) // 추가로 장비 타입도 검사
							{
								continue;
							}

							filterList.Add(_item);
						}

						continue;
					}
					else
					{
						// The filter index doubles as the design item type: an item passes Equip
						// only if its _type is 1, Ore only if 2, up to Etc at 6.
						if (_FilterAscendingBool[t] == true && t == tmpItem._type)
						{
							if (_filterIdxList.Count > 0 && _filterIdxList.Contains(_item._idx))
							{
								continue;
							}

							if (_filterItemID > 0 && _filterItemID != _item._designId)
							{
								continue;
							}

							if (_designAgitFacility != null)
							{
								if (tmpItem._grade != _designAgitFacility._needToolItemType[0])
								{
									continue;
								}

								if (tmpItem._type != _designAgitFacility._needToolItemType [1])
								{
									continue;
								}

								if (tmpItem._detailType != _designAgitFacility._needToolItemType[2])
								{
									continue;
								}
							}

							filterList.Add(_item);
						}
					}
				}
			}
		}
		else
		{
			// All is active: every item passes except those on the exclusion list or failing the
			// design ID check.
			foreach (BaseObject _item in _SortList)
			{
				if (_filterIdxList.Count > 0 && _filterIdxList.Contains(_item._idx))
				{
					continue;
				}

				if (_filterItemID > 0 && _filterItemID != _item._designId)
				{
					continue;
				}

				filterList.Add(_item);
			}
		}

		// Both orders put new items first, then the chosen field, then the other field, then
		// higher enchant level, then design ID and index ascending. Example: two old items of
		// equal grade and name with enchant 5 and 3 come out 5 first.
		if (_Sort == (int)listSort.grade)									//grade순
		{
			filterList.Sort(SortByGrade);
		}
		else if (_Sort == listSort.name)
		{
			filterList.Sort(SortByName);
		}

		_SortList = filterList;
	}

	int SortByGrade(BaseObject a, BaseObject b)
	{
		int result = SortByNewMark(a, b);

		if (result == 0)
		{
			result = SortByGrade(a, b, false);
		}

		if (result == 0)
		{
			result = SortByName(a, b, false);
		}

		if (result == 0)
		{
			result = SortByEnchant(a, b, true);
		}

		return result;
	}

	int SortByName(BaseObject a, BaseObject b)
	{
		int result = SortByNewMark(a, b);

		if (result == 0)
		{
			result = SortByName(a, b, false);
		}

		if (result == 0)
		{
			result = SortByGrade(a, b, false);
		}

		if (result == 0)
		{
			result = SortByEnchant(a, b, true);
		}

		return result;
	}

	int SortByNewMark(BaseObject a, BaseObject b, bool _isLast = false)
	{
		int result = 0;

		// true sorts before false, so new items come first; the design ID, count and index tie
		// breaks run only with _isLast.
		result = b._isNew.CompareTo(a._isNew);

		if (result == 0 && _isLast)
		{
			result = a._designId.CompareTo(b._designId);
			if (result == 0)
			{
				result = ((Item)b)._count.CompareTo(((Item)a)._count);
				if (result == 0)
				{
					result = a._idx.CompareTo(b._idx);
				}
			}
		}

		return result;
	}

	int SortByGrade(BaseObject a, BaseObject b, bool _isLast = false)
	{
		DesignItem aData		= ((Item)a).getDesignData();
		DesignItem bData		= ((Item)b).getDesignData();

		// When design data is missing, the pair counts as equal for grade. The name comparison
		// that follows treats it the same way.
		if (aData == null || bData == null)
		{
			return 0;
		}

		int result = 0;

		// Ascending compares a to b; descending swaps the operands.
		if (_SortAscending[(int)listSort.grade])
		{
			result = ((Item)a).getDesignData()._grade.CompareTo(((Item)b).getDesignData()._grade);
		}
		else
		{
			result = ((Item)b).getDesignData()._grade.CompareTo(((Item)a).getDesignData()._grade);
		}

		// The count and index tie breaks run only when _isLast is true, which the comparators
		// above never pass.
		if (result == 0 && _isLast && result == 0)
		{
			result = ((Item)b)._count.CompareTo(((Item)a)._count);
			if (result == 0)
			{
				result = a._idx.CompareTo(b._idx);
			}
		}

		return result;
	}

	int SortByName(BaseObject a, BaseObject b, bool _isLast = false)
	{
		if (((Item)a).getDesignData() == null || ((Item)b).getDesignData() == null)
		{
			return 0;
		}

		int result = 0;

		if (_SortAscending[(int)listSort.name])
		{
			result = TableManager.String(((Item)a).getDesignData()._name).CompareTo(TableManager.String(((Item)b).getDesignData()._name));
		}
		else
		{
			result = TableManager.String(((Item)b).getDesignData()._name).CompareTo(TableManager.String(((Item)a).getDesignData()._name));
		}

		if (result == 0 && _isLast && result == 0)
		{
			result = ((Item)b)._count.CompareTo(((Item)a)._count);
			if (result == 0)
			{
				result = a._idx.CompareTo(b._idx);
			}
		}

		return result;
	}

    int SortByEnchant(BaseObject a, BaseObject b, bool _isLast = false)
    {
        int     result  = 0;

        // Higher enchant first, since b is compared to a.
        result          = b._enchantLevel.CompareTo(a._enchantLevel);

		if (result == 0 && _isLast)
		{
            result      = a._designId.CompareTo(b._designId);
            if (result == 0)
            {
                result  = a._idx.CompareTo(b._idx);
            }
		}

        return result;
    }


	/// <summary>
	/// Ignores a filter that does not match _type, max included. Otherwise the chosen flag is set
	/// true and shows On, and every other filter for this type is set false and shows Off; with
	/// disableFlag its UIButton is disabled as well. Filters of the other type are left untouched.
	/// </summary>
	public void filter(listFilter mode, bool disableFlag = false)
	{
		// Round-trips through the name, so tFilter equals mode.
		listFilter tFilter = (listFilter)Enum.Parse(typeof(listFilter), mode.ToString());
		if (IsFilterMatch(tFilter) == false)
		{
			return;
		}

		_Filter = mode;

		for (int i = 0; i < _FilterAscendingBool.Count(); i++)
		{
			listFilter t = (listFilter)Enum.Parse(typeof(listFilter), i.ToString());
			if (IsFilterMatch(t) == false)
			{
				continue;
			}

			if ((int)mode == i)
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

				if (disableFlag)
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
}
