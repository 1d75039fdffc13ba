using System;
using System.Collections.Generic;

/// <summary>
/// Attendance event: a reward for each login day, and a bonus reward after _successCount days.
/// </summary>
[Serializable]
public class EventLogin : EventList
{
	public enum EVENT_TYPE
	{
		SuccessiveDay = 1,	// 연속 출석
		AccrueDay = 2,		// 누적 출석
	}

	/// <summary>
	/// Reward of one day (day 0 is the bonus reward).
	/// </summary>
	[Serializable]
	public class LoginEventDataNew
	{
		public byte _day;
		public int _rewardType;
		public int _rewardValue;
	}

	/// <summary>
	/// The player's state of one day: attended, and reward taken.
	/// </summary>
	[Serializable]
	public class EventLoginDayInfo
	{
		public byte _day;
		public bool _checkDay;
		public bool _checkDayReward;
	}

	public EVENT_TYPE _type;
	/// <summary>
	/// Layout of the page: 2 new, 3 returning player, others plain.
	/// </summary>
	public int _conditionType;
	public string _name;
	public string _nameJpn;
	public string _nameEng;
	public string _nameChn;
	public string _desc;
	public string _descJpn;
	public string _descEng;
	public string _descChn;
	public string _strStartTime;
	public string _strEndTime;
	/// <summary>
	/// Days the player's attendance window lasts from its own start.
	/// </summary>
	public int _eventDay;
	/// <summary>
	/// Attended days needed for the bonus reward.
	/// </summary>
	public int _successCount;
	public List<LoginEventDataNew> _rewardData = new List<LoginEventDataNew>();
	public List<LoginEventDataNew> _successRewardData = new List<LoginEventDataNew>();

	public DateTime _startTime { get { return Convert.ToDateTime(_strStartTime); } }
	public DateTime _endTime { get { return Convert.ToDateTime(_strEndTime); } }

	/// <summary>
	/// Days the player has attended.
	/// </summary>
	public int GetLoginEventSuccessCount()
	{
		int count = 0;
		EventLoginUserData userData = _userData as EventLoginUserData;
		if (userData == null)
			return count;

		foreach (EventLoginDayInfo info in userData._listData)
		{
			if (info._checkDay)
				++count;
		}
		return count;
	}

	/// <summary>
	/// New while unread or while an attended day's reward (or the bonus) is not taken.
	/// </summary>
	public override bool CheckNew()
	{
		if (!GetRead())
			return true;

		EventLoginUserData userData = _userData as EventLoginUserData;
		if (userData == null)
			return false;

		foreach (EventLoginDayInfo info in userData._listData)
		{
			if (info._checkDay && !info._checkDayReward)
				return true;
		}

		return _successRewardData.Count > 0 && userData._successRewardData.Count > 0
			&& !userData._successRewardData[0]._checkDayReward && GetLoginEventSuccessCount() >= _successCount;
	}
}
