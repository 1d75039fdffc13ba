using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the hot-time buff groups from the server and sums the buffs that apply to the player.
/// </summary>
public class EventBuffManager
{
	private List<EventBuffGroup> _buffGroupList = new List<EventBuffGroup>();
	private DateTime _lastGettingTime = DateTime.MinValue;

	private static DateTime Now
	{
		get { return DateTime.UtcNow.AddHours(9); }	// server clock (UTC+9)
	}

	public void SetBuffList(List<EventBuffGroup> list)
	{
		_buffGroupList = list ?? new List<EventBuffGroup>();
		_lastGettingTime = Now;
	}

	/// <summary>
	/// True when the list is older than the given minutes (or was never received) and should be
	/// fetched again.
	/// </summary>
	public bool CheckLastGettingTime(int minutes)
	{
		return (Now - _lastGettingTime).TotalMinutes >= minutes;
	}

	/// <summary>
	/// Groups with buffs; with isActive only those running now.
	/// </summary>
	public List<EventBuffGroup> GetClientBuffGroupList(bool isActive)
	{
		DateTime now = Now;
		List<EventBuffGroup> list = new List<EventBuffGroup>();
		foreach (EventBuffGroup group in _buffGroupList)
		{
			if (group == null || group._clientBuffList.Count < 1)
				continue;

			if (isActive && (now < group._startTime || group._endTime <= now))
				continue;

			list.Add(group);
		}
		return list;
	}

	/// <summary>
	/// Sum of the running buffs of the type whose conditions the player meets.
	/// </summary>
	public int GetBuffValue(EventBuff.type type, EventBuffUserValue userValue)
	{
		int value = 0;
		foreach (EventBuffGroup group in GetClientBuffGroupList(true))
		{
			foreach (EventBuff buff in group._clientBuffList)
			{
				if (buff != null && buff._type == type && buff._valueList.Count > 0 && buff.CheckCondition(userValue))
				{
					value += buff.GetValue();
				}
			}
		}
		return value;
	}
}
