/*
 * Sorts and filters a list of monsters for a list screen and keeps the sort and filter buttons in
 * step with that state. filter marks one attribute slot as active and switches each slot's On/Off
 * children. SortAndFilter then narrows _SortList to monsters whose design attribute matches an
 * active slot, unless the All slot is set, and orders the result with the comparison chain chosen
 * by _Sort. Both Sort overloads finish with changeUI; filter does not re-sort by itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MonsterListSort : MonoBehaviour
{
	public enum listSort
	{
		grade,
		name,
		max
	}

	/// <summary>
	/// Slots from Fire up are matched by number against a monster's design _attribute, so Fire (1)
	/// keeps monsters whose _attribute is 1.
	/// </summary>
	public enum listFilter
	{
		All,
		Fire,
		Water,
		Forest,
		Sun,
		Moon,
		max
	}

	public listSort _Sort;

	public listFilter _Filter;

	public List<BaseObject> _SortList;

	public UIButton[] _SortAscendingBtn = new UIButton[2];

	public UISprite[] _SortAscendingSprite = new UISprite[2];

	public GameObject[] _FilterAscendingObject = new GameObject[6];

	public bool[] _SortAscending = new bool[2];

	public bool[] _FilterAscendingBool = new bool[6];

	public void changeUI()
	{
		for (listSort listSort = listSort.grade; listSort < listSort.max; listSort++)
		{
			// An ascending mode shows the up arrow; every mode's arrow is redrawn, not only the
			// active one.
			_SortAscendingSprite[(int)listSort].spriteName = ((!_SortAscending[(int)listSort]) ? "tri" : "tri-up");
			if (_Sort == listSort)
			{
				_SortAscendingBtn[(int)listSort].normalSprite = "subbt01-yellow";
				_SortAscendingBtn[(int)listSort].hoverSprite = "subbt01-yellow";
				_SortAscendingBtn[(int)listSort].pressedSprite = "subbt01-yellow";
			}
			else
			{
				_SortAscendingBtn[(int)listSort].normalSprite = "subbt01-gray";
				_SortAscendingBtn[(int)listSort].hoverSprite = "subbt01-gray";
				_SortAscendingBtn[(int)listSort].pressedSprite = "subbt01-gray";
			}
		}
	}

	public void Sort()
	{
		SortAndFilter();
		changeUI();
	}

	/// <summary>
	/// Each call flips the chosen mode's direction, even when switching from another mode: with
	/// _SortAscending[0] false, Sort(listSort.grade) makes grade ascending.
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
		List<BaseObject> list = new List<BaseObject>();
		// A monster joins the result when its attribute equals an active slot index from 1 up, and
		// at most once since it has one attribute; items are cast to Monster.
		if (!_FilterAscendingBool[0])
		{
			foreach (BaseObject item in _SortList)
			{
				for (int i = 1; i < Enumerable.Count(_FilterAscendingBool); i++)
				{
					DesignMonster designData = (item as Monster).getDesignData();
					if (_FilterAscendingBool[i] && i == designData._attribute)
					{
						list.Add(item);
					}
				}
			}
		}
		else
		{
			// With All active, the existing list is sorted in place rather than copied.
			list = _SortList;
		}
		if (_Sort == listSort.grade)
		{
			list.Sort(SortByGrade);
		}
		else if (_Sort == listSort.name)
		{
			list.Sort(SortByName);
		}
		// After filtering, _SortList holds only the matched monsters, so a later call filters that
		// narrowed list.
		_SortList = list;
	}

	/// <summary>
	/// New items come first, then grade in the chosen direction, enchant level high to low, design
	/// level high to low, and last name, whose tie-breakers are design id then idx.
	/// </summary>
	private int SortByGrade(BaseObject a, BaseObject b)
	{
		int num = SortByNewMark(a, b, false);
		if (num == 0)
		{
			num = SortByGrade(a, b, false);
		}
		if (num == 0)
		{
			num = SortByEnchant(a, b, false);
		}
		if (num == 0)
		{
			num = SortByLevel(a, b, false);
		}
		if (num == 0)
		{
			num = SortByName(a, b, true);
		}
		return num;
	}

	/// <summary>
	/// Same chain with name first; the level step ends it with the design id and idx tie-breakers.
	/// </summary>
	private int SortByName(BaseObject a, BaseObject b)
	{
		int num = SortByNewMark(a, b, false);
		if (num == 0)
		{
			num = SortByName(a, b, false);
		}
		if (num == 0)
		{
			num = SortByGrade(a, b, false);
		}
		if (num == 0)
		{
			num = SortByEnchant(a, b, false);
		}
		if (num == 0)
		{
			num = SortByLevel(a, b, true);
		}
		return num;
	}

	private int SortByNewMark(BaseObject a, BaseObject b, bool _isLast)
	{
		int num = 0;
		// Compares b's flag with a's so a new item sorts first: a new and b old gives
		// 0.CompareTo(1) = -1.
		num = ((!b._isNew) ? 0 : 1).CompareTo((!a._isNew) ? 0 : 1);
		if (num == 0 && _isLast)
		{
			num = a._designId.CompareTo(b._designId);
			if (num == 0)
			{
				num = a._idx.CompareTo(b._idx);
			}
		}
		return num;
	}

	private int SortByGrade(BaseObject a, BaseObject b, bool _isLast)
	{
		int num = 0;
		num = (_SortAscending[0] ? (a as Monster).getDesignData()._grade.CompareTo((b as Monster).getDesignData()._grade) : (b as Monster).getDesignData()._grade.CompareTo((a as Monster).getDesignData()._grade));
		if (num == 0 && _isLast)
		{
			num = a._designId.CompareTo(b._designId);
			if (num == 0)
			{
				num = a._idx.CompareTo(b._idx);
			}
		}
		return num;
	}

	private int SortByName(BaseObject a, BaseObject b, bool _isLast)
	{
		int num = 0;
		num = (_SortAscending[1] ? (a as Monster).getName().CompareTo((b as Monster).getName()) : (b as Monster).getName().CompareTo((a as Monster).getName()));
		if (num == 0 && _isLast)
		{
			num = a._designId.CompareTo(b._designId);
			if (num == 0)
			{
				num = a._idx.CompareTo(b._idx);
			}
		}
		return num;
	}

	private int SortByEnchant(BaseObject a, BaseObject b, bool _isLast)
	{
		int num = 0;
		num = b._enchantLevel.CompareTo(a._enchantLevel);
		if (num == 0 && _isLast)
		{
			num = a._designId.CompareTo(b._designId);
			if (num == 0)
			{
				num = a._idx.CompareTo(b._idx);
			}
		}
		return num;
	}

	private int SortByLevel(BaseObject a, BaseObject b, bool _isLast)
	{
		int num = 0;
		num = (b as Monster).getDesignData()._level.CompareTo((a as Monster).getDesignData()._level);
		if (num == 0 && _isLast)
		{
			num = a._designId.CompareTo(b._designId);
			if (num == 0)
			{
				num = a._idx.CompareTo(b._idx);
			}
		}
		return num;
	}

	/// <summary>
	/// Only the slot matching mode is set and shown On. With disableFlag, the other slots'
	/// UIButtons are also disabled, and nothing here enables them again.
	/// </summary>
	public void filter(listFilter mode, bool disableFlag = false)
	{
		_Filter = mode;
		for (int i = 0; i < Enumerable.Count(_FilterAscendingBool); i++)
		{
			if ((int)mode == i)
			{
				_FilterAscendingBool[i] = true;
				GameObject gameObject = _FilterAscendingObject[i];
				gameObject.transform.Find("On").gameObject.SetActive(true);
				gameObject.transform.Find("Off").gameObject.SetActive(false);
				continue;
			}
			_FilterAscendingBool[i] = false;
			GameObject gameObject2 = _FilterAscendingObject[i];
			gameObject2.transform.Find("On").gameObject.SetActive(false);
			gameObject2.transform.Find("Off").gameObject.SetActive(true);
			if (disableFlag)
			{
				gameObject2 = _FilterAscendingObject[i];
				gameObject2.transform.Find("On").gameObject.SetActive(false);
				gameObject2.transform.Find("Off").gameObject.SetActive(true);
				UIButton component = gameObject2.gameObject.GetComponent<UIButton>();
				component.enabled = false;
			}
		}
	}
}
