/*
 * Describes one collection entry: a start and end time kept both as DateTime and as double, a type
 * and display order, required cards as DataCollection items and rewards as DataReward items. Sort
 * orders entries by status, then _order, then _id.
 */
using System;

using System.Collections.Generic;

[Serializable]
public class DesignCollection
{
	public enum eType
	{
		eCharacter				= 1,			// 캐릭터.
		eMonster				= 2,
		eEvent					= 3,
		eSpecial				= 4,
	};

	public enum eCollectType
	{
		eCharacter				= 1,			// 캐릭터.
		eMonster				= 2,
	};
	
	[Serializable]
	public class DataCollection
	{
		public byte				_type				= 0;
		public int				_value				= 0;
		public int				_grade				= 0;
		public int				_level				= 0;
		public byte				_enchant			= 0;
		public bool				_isMatch			= false;

		public static DataCollection getNewObject()
		{
			return new DataCollection()
			{
				_type				= 0,
				_value				= 0,
				_grade				= 0,
				_level				= 0,
				_enchant			= 0,
				_isMatch			= false,
			};
		}
	}
	[Serializable]
	public class DataReward
	{
		public int				_type;
		public int				_value;
	}

	public int					_id;

	public System.DateTime		_startTime;
	public double				_startTimeDouble;

	public System.DateTime		_endTime;
	public double				_endTimeDouble;

	public int					_type;
	public int					_order;
	public int					_name;
	public bool					_isReward;
	public bool					_isComplete;
	public List< DataCollection > _collects = new List<DataCollection>();
	public List< DataReward > _rewards = new List<DataReward>();

	/// <summary>
	/// Status ranks are rewarded 3, completed but unrewarded 1, otherwise 2, and lower sorts first.
	/// Example: completed (1) against rewarded (3) gives -1, so rewarded entries end up last.
	/// </summary>
	public static int Sort(DesignCollection a, DesignCollection b)
	{
		int rt = 0;

		int aa = 0;
		// _isReward is checked first, so an entry with both flags set ranks 3.
		if (a._isReward == true)
			aa = 3;
		else if (a._isComplete == true)
			aa = 1;
		else
			aa = 2;

		int bb = 0;
		if (b._isReward == true)
			bb = 3;
		else if (b._isComplete == true)
			bb = 1;
		else
			bb = 2;

		if (rt == 0)
		{
			rt = aa.CompareTo(bb);
		}

		if (rt == 0)
		{
			rt = a._order.CompareTo(b._order);
		}

		// 정렬.
		if (rt == 0)
		{
			rt = a._id.CompareTo(b._id);
		}
			
		return rt;
	}
}
