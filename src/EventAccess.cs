using System;
using System.Collections.Generic;

/// <summary>
/// Connection event: access gives each reward for logging in within its time window, accessKeep
/// gives its rewards one after another for staying connected _keepMinute minutes each.
/// </summary>
[Serializable]
public class EventAccess : EventList
{
	[Serializable]
	public class EventAccessData
	{
		public int _id;
		public int _itemId;
		public int _itemValue;
		public double _startTimeDouble;
		public double _endTimeDouble;
		/// <summary>
		/// accessKeep: minutes to stay connected after the previous reward.
		/// </summary>
		public int _keepMinute;

		public DateTime _startTime { get { return Util.gettimeof64bit(_startTimeDouble); } }
		public DateTime _endTime { get { return Util.gettimeof64bit(_endTimeDouble); } }

		[NonSerialized]
		public bool _isComplete;
		[NonSerialized]
		public bool _isReward;
		/// <summary>
		/// accessKeep: seconds still to wait.
		/// </summary>
		[NonSerialized]
		public int _remainSeconds;

		public static int Sort(EventAccessData a, EventAccessData b)
		{
			return a._id.CompareTo(b._id);
		}
	}

	public double _eventStartTimeDouble;
	public double _eventEndTimeDouble;
	public List<EventAccessData> _list = new List<EventAccessData>();

	public DateTime _eventStartTime { get { return Util.gettimeof64bit(_eventStartTimeDouble); } }
	public DateTime _eventEndTime { get { return Util.gettimeof64bit(_eventEndTimeDouble); } }

	private static DateTime Now
	{
		get { return DateTime.UtcNow.AddHours(9.0); }	// server clock (UTC+9)
	}

	private static EventAccessUserData.Reward FindReward(EventAccessUserData userData, int id)
	{
		if (userData == null)
			return null;

		return userData._list.Find(r => r.rewardId == id);
	}

	/// <summary>
	/// Marks the rewards taken and those whose window the player is in (or was in when taking it).
	/// updated is set when any state changed.
	/// </summary>
	public static void CalcAccess(EventAccess data, EventAccessUserData userData, ref bool updated)
	{
		DateTime now = Now;
		foreach (EventAccessData r in data._list)
		{
			bool isReward = FindReward(userData, r._id) != null;
			bool isComplete = isReward || (r._startTime <= now && now <= r._endTime);
			if (r._isReward != isReward || r._isComplete != isComplete)
				updated = true;

			r._isReward = isReward;
			r._isComplete = isComplete;
		}
	}

	/// <summary>
	/// Rewards in order: each is complete once _keepMinute minutes have passed since the previous
	/// reward was taken (the first since the event list was received this session).
	/// </summary>
	public static void CalcAccessKeep(EventAccess data, EventAccessUserData userData, ref bool updated)
	{
		DateTime now = Now;
		DateTime from = WWWGetEventList._lastGetTime;
		bool prevReward = true;
		foreach (EventAccessData r in data._list)
		{
			EventAccessUserData.Reward reward = FindReward(userData, r._id);
			bool isReward = reward != null;
			bool isComplete = isReward;
			int remain = 0;
			if (!isReward)
			{
				remain = prevReward ? (int)Math.Max(0.0, (from.AddMinutes(r._keepMinute) - now).TotalSeconds) : r._keepMinute * 60;
				isComplete = prevReward && remain == 0;
			}
			else
			{
				from = reward._rewardTime;
			}

			if (r._isReward != isReward || r._isComplete != isComplete)
				updated = true;

			r._isReward = isReward;
			r._isComplete = isComplete;
			r._remainSeconds = remain;
			prevReward = isReward;
		}
	}

	/// <summary>
	/// New while unread or while a complete reward is not taken.
	/// </summary>
	public override bool CheckNew()
	{
		if (!GetRead())
			return true;

		bool updated = false;
		if (_eventType == eventType.accessKeep)
			CalcAccessKeep(this, (EventAccessUserData)_userData, ref updated);
		else
			CalcAccess(this, (EventAccessUserData)_userData, ref updated);

		return _list.Exists(r => r._isComplete && !r._isReward);
	}
}
