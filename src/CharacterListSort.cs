/*
 * Keeps a list of characters filtered by job type and ordered by grade, level or job, and keeps
 * the sort and filter buttons in step with that state. A caller picks a filter with filter, then
 * calls Sort or Sort(mode). Both run SortAndFilter, which narrows _SortList by the active filter
 * flag and sorts it with one of three chained comparers, and then changeUI recolours the buttons.
 * The per-key direction flags are shared by all comparers: each step reads the flag of its own
 * key, so the direction set for level also applies to level tie-breaks in a grade sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterListSort : MonoBehaviour
{
	public enum listSort
	{
		grade = 0,
		level = 1,
		job = 2,
		max = 3
	}

	public enum listFilter
	{
		All = 0,
		Battle = 1,
		Search = 2,
		Management = 3,
		max = 4
	}

	public listSort _Sort;

	public listFilter _Filter;

	public List<BaseObject> _SortList;

	/// <summary>
	/// These arrays are indexed by (int)listSort or (int)listFilter, and their lengths 3 and 4
	/// match the enum max values, so adding an enum entry means resizing the matching arrays too.
	/// </summary>
	public UIButton[] _SortAscendingBtn = new UIButton[3];

	public UISprite[] _SortAscendingSprite = new UISprite[3];

	public GameObject[] _FilterAscendingObject = new GameObject[4];

	/// <summary>
	/// True means that key sorts ascending. In the descending path, the grade, level and job keys
	/// also put the current leader first.
	/// </summary>
	public bool[] _SortAscending = new bool[3];

	public bool[] _FilterAscendingBool = new bool[4];

	/// <summary>
	/// For each of the three sort keys, shows "tri-up" when that key is ascending and "tri"
	/// otherwise, and paints only the active key's button yellow while the rest stay gray.
	/// </summary>
	public void changeUI()
    {

		for(listSort i = listSort.grade; i < listSort.max; i++)
        {
			_SortAscendingSprite[(int)i].spriteName = (_SortAscending[(int)i]) ? "tri-up" : "tri";

			if (_Sort == i)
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

	public void Sort()
    {
		SortAndFilter();
		changeUI();
	}

	/// <summary>
	/// Flips the chosen key's direction on every call, so pressing the same button twice returns to
	/// the first order. Choosing a different key also flips that key's stored direction.
	/// </summary>
	public void Sort(listSort mode)
	{
		_Sort = mode;
		_SortAscending[(int)_Sort] = (_SortAscending[(int)_Sort]) ? false : true;

		SortAndFilter();
		changeUI();
	}

	public void SortAndFilter()
	{
		List<BaseObject> filterList = new List<BaseObject>();

		// filter.
		if (!_FilterAscendingBool[(int)listFilter.All])
		{
			foreach (var item in _SortList)
			{
				for (int i = (int)listFilter.Battle; i < _FilterAscendingBool.Count(); i++)
				{
					var type = TableManager.Instance.GetDesignCharacterJob((item as Character).getDesignData()._job);
					if (_FilterAscendingBool[i] && (i == type._type))
					{
						filterList.Add(item);
					}
				}
			}
		}
		else
			filterList = _SortList;
		
		// With All on, filterList is _SortList itself and is sorted in place. Otherwise the
		// filtered list replaces _SortList below, so characters filtered out are gone from
		// _SortList for later calls until it is assigned again.
		switch (_Sort)
        {
			case listSort.grade:
				filterList.Sort(SortByGrade);
				break;

			case listSort.level:
				filterList.Sort(SortByLevel);
				break;

			case listSort.job:
				filterList.Sort(SortByJob);
				break;

			default:
				break;
		}

		// Copy Sort List
		_SortList = filterList;
	}

	/// <summary>
	/// Grade mode puts new characters first, then compares grade, level and job grade, and finally
	/// design order ascending with design id and idx as the last tie-breaks. Two entries compare
	/// equal only when all of these keys match.
	/// </summary>
	private int SortByGrade(BaseObject a, BaseObject b)
	{
		int result = SortByNewMark(a, b, false);

		if (result == 0)
			result = SortByGrade(a, b, false);

		if (result == 0)
			result = SortByLevel(a, b, false);

		if (result == 0)
        {
			if (result == 0)
				result = SortByJobGrade(a, b, false);
			if (result == 0)
				result = SortByLevel(a, b, false);
		}

		if (result == 0)
			result = SortByOrder(a, b, true);

		return result;
	}

	/// <summary>
	/// Level mode puts new characters first, then compares level, grade and job grade, and ends
	/// with design order and the id tie-breaks.
	/// </summary>
	private int SortByLevel(BaseObject a, BaseObject b)
	{
		int result = SortByNewMark(a, b, false);

		if (result == 0)
			result = SortByLevel(a, b, false);

		if (result == 0)
		{
			if (result == 0)
				result = SortByGrade(a, b, false);
			if (result == 0)
				result = SortByLevel(a, b, false);
		}

		if (result == 0)
			result = SortByJobGrade(a, b, false);

		if (result == 0)
			result = SortByOrder(a, b, true);

		return result;
	}

	/// <summary>
	/// Job mode puts new characters first and then compares job grade rather than the job value
	/// itself, followed by grade, level and design order.
	/// </summary>
	private int SortByJob(BaseObject a, BaseObject b)
	{
		int result = SortByNewMark(a, b, false);

		if (result == 0)
			result = SortByJobGrade(a, b, false);

		if (result == 0)
		{
			if (result == 0)
				result = SortByGrade(a, b, false);
			if (result == 0)
				result = SortByLevel(a, b, false);
		}

		if (result == 0)
			result = SortByLevel(a, b, false);

		if (result == 0)
			result = SortByOrder(a, b, true);

		return result;
	}

	/// <summary>
	/// bool.CompareTo ranks false before true, so comparing b to a puts a new item first: if a is
	/// new and b is not, false.CompareTo(true) gives -1.
	/// </summary>
	private int SortByNewMark(BaseObject a, BaseObject b, bool _isLast)
	{
		int result = 0;
		result = b._isNew.CompareTo(a._isNew);

		if (result == 0 && _isLast == true)
		{
			result = a._designId.CompareTo(b._designId);

			if (result == 0)
				result = a._idx.CompareTo(b._idx);
		}

		return result;
	}

	/// <summary>
	/// Ascending compares grades low to high with no leader rule. Descending first lifts the
	/// player's leader: if a is the leader and b is not, false.CompareTo(true) gives -1, which
	/// places a first, and grades then run high to low. With no leader object, idx 0 is compared
	/// instead.
	/// </summary>
	private int SortByGrade(BaseObject a, BaseObject b, bool _isLast)
    {
		int result = 0;
		if (_SortAscending[(int)listSort.grade])
		{
			result = (a as Character)._grade.CompareTo((b as Character)._grade);
		}
		else
		{
			if (a is Character && b is Character)
			{
				var isLeader = (b as Character)._idx.Equals(Global.Instance._GameData.GetMyLeaderObject != null ? Global.Instance._GameData.GetMyLeaderObject._idx : 0);
				result = isLeader.CompareTo((a as Character)._idx.Equals(Global.Instance._GameData.GetMyLeaderObject != null ? Global.Instance._GameData.GetMyLeaderObject._idx : 0));
			}

			if (result == 0)
				result = (b as Character)._grade.CompareTo((a as Character)._grade);
		}

		// When _isLast is set, design id and then idx break the remaining ties in ascending order.
		// The other key methods follow the same pattern.
		if (result == 0 && _isLast == true)
		{
			result = a._designId.CompareTo(b._designId);

			if (result == 0)
				result = a._idx.CompareTo(b._idx);
		}
        return result;
    }

	/// <summary>
	/// Uses the same scheme as the grade key, applied to _level with the level direction flag.
	/// </summary>
	private int SortByLevel(BaseObject a, BaseObject b, bool _isLast)
	{
		int result = 0;
		if (_SortAscending[(int)listSort.level])
		{
			result = (a as Character)._level.CompareTo((b as Character)._level);
		}
		else
		{
			if (a is Character && b is Character)
			{
				var isLeader = (b as Character)._idx.Equals(Global.Instance._GameData.GetMyLeaderObject != null ? Global.Instance._GameData.GetMyLeaderObject._idx : 0);
				result = isLeader.CompareTo((a as Character)._idx.Equals(Global.Instance._GameData.GetMyLeaderObject != null ? Global.Instance._GameData.GetMyLeaderObject._idx : 0));
			}
			
			if (result == 0)
				result = (b as Character)._level.CompareTo((a as Character)._level);
		}

		if (result == 0 && _isLast == true)
		{
			result = a._designId.CompareTo(b._designId);

			if (result == 0)
				result = a._idx.CompareTo(b._idx);
		}

		return result;
	}

	/// <summary>
	/// Uses the same scheme as the grade key, applied to the design job value with the job
	/// direction flag.
	/// </summary>
	private int SortByJob(BaseObject a, BaseObject b, bool _isLast)
	{
		int result = 0;
		if (_SortAscending[(int)listSort.job])
		{
			result = (a as Character).getDesignData()._job.CompareTo((b as Character).getDesignData()._job);
		}
		else
		{
			if (a is Character && b is Character)
			{
				var isLeader = (b as Character)._idx.Equals(Global.Instance._GameData.GetMyLeaderObject != null ? Global.Instance._GameData.GetMyLeaderObject._idx : 0);
				result = isLeader.CompareTo((a as Character)._idx.Equals(Global.Instance._GameData.GetMyLeaderObject != null ? Global.Instance._GameData.GetMyLeaderObject._idx : 0));
			}

			if (result == 0)
				result = (b as Character).getDesignData()._job.CompareTo((a as Character).getDesignData()._job);
		}

		if (result == 0 && _isLast == true)
		{
			result = a._designId.CompareTo(b._designId);

			if (result == 0)
				result = a._idx.CompareTo(b._idx);
		}
		return result;
	}

	/// <summary>
	/// Puts the higher enchant level first and reads no direction flag.
	/// </summary>
	int SortByEnchant(BaseObject a, BaseObject b, bool _isLast)
	{
		int result = 0;
		result = b._enchantLevel.CompareTo(a._enchantLevel);

		if (result == 0 && _isLast == true)
		{
			result = a._designId.CompareTo(b._designId);

			if (result == 0)
				result = a._idx.CompareTo(b._idx);
		}

		return result;
	}

	/// <summary>
	/// Always sorts ascending by the design table's _order value, whatever the direction flags say.
	/// </summary>
	private int SortByOrder(BaseObject a, BaseObject b, bool _isLast)
    {
		int result = (a as Character).getDesignData()._order.CompareTo((b as Character).getDesignData()._order);

		if (result == 0 && _isLast == true)
        {
			result = a._designId.CompareTo(b._designId);

			if (result == 0)
				result = a._idx.CompareTo(b._idx);
		}

		return result;
    }

	/// <summary>
	/// Reads the job direction flag, so the job arrow also reverses job-grade order in every mode's
	/// tie-breaks. This key has no leader rule.
	/// </summary>
	private int SortByJobGrade(BaseObject a, BaseObject b, bool _isLast)
	{
		int result = 0;
		if (_SortAscending[(int)listSort.job])
		{
			result = (a as Character).getDesignCharacterJob()._jobGrade.CompareTo((b as Character).getDesignCharacterJob()._jobGrade);
		}
		else
		{
			result = (b as Character).getDesignCharacterJob()._jobGrade.CompareTo((a as Character).getDesignCharacterJob()._jobGrade);
		}

		if (result == 0 && _isLast == true)
		{
			result = a._designId.CompareTo(b._designId);

			if (result == 0)
				result = a._idx.CompareTo(b._idx);
		}
		return result;
	}

	/// <summary>
	/// Sets only the flag for mode and clears the rest, showing each button's "On" or "Off" child
	/// to match. It does not re-sort, so the caller must call Sort afterwards for the list to
	/// change. Each entry of _FilterAscendingObject needs "On" and "Off" children.
	/// </summary>
	public void filter(listFilter mode, bool disableFlag = false)
	{
		_Filter = mode;
		for (int i = 0; i < _FilterAscendingBool.Count(); i++)
        {
			if (mode == (listFilter)i)
            {
				_FilterAscendingBool[i] = true;

				GameObject filterObj = _FilterAscendingObject[i];

				filterObj.transform.Find("On").gameObject.SetActive(true);
				filterObj.transform.Find("Off").gameObject.SetActive(false);
			}
			else
            {
				_FilterAscendingBool[i] = false;
				GameObject filterObj = _FilterAscendingObject[i];
				filterObj.transform.Find("On").gameObject.SetActive(false);
				filterObj.transform.Find("Off").gameObject.SetActive(true);
				// With disableFlag, the UIButton on every unselected filter is disabled, which
				// locks the list to mode. Nothing in this class enables those buttons again.
				if (disableFlag)
				{
					filterObj = _FilterAscendingObject[i];
					filterObj.transform.Find("On").gameObject.SetActive(false);
					filterObj.transform.Find("Off").gameObject.SetActive(true);
					UIButton btn = filterObj.gameObject.GetComponent<UIButton>();
					btn.enabled = false;
				}
			}
        }
	}
}
