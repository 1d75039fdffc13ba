/*
 * Per-player event state: a base class holding the event index, plus serializable subclasses for
 * login, honor and access events that convert stored times to DateTime on every property read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventUserData
{
	public int _eventIdx;	// 이벤트 인덱스. EventList 파일 이름

	// 생성자.
	public EventUserData()
	{
	}
}

#region 개별 이벤트별 데이터
[System.Serializable]
public class EventLoginUserData : EventUserData
{
	public string _strLoginEventStartTime;  // 이벤트 시작 시간

	/// <summary>
	/// Convert.ToDateTime returns DateTime.MinValue for a null string and throws FormatException
	/// for text it cannot parse.
	/// </summary>
	public DateTime _loginEventStartTime { get { return Convert.ToDateTime(_strLoginEventStartTime); } }	//시작시간

	public bool _isSuccessReward;   // 출석 완료 보상 처리 여부
	public List<EventLogin.EventLoginDayInfo> _listData = new List<EventLogin.EventLoginDayInfo>();
	public List<EventLogin.EventLoginDayInfo> _successRewardData = new List<EventLogin.EventLoginDayInfo>();
}

[System.Serializable]
public class EventHonorUserData : EventUserData
{
	public string _strStartTime;
	public string _strProgressTime;
	public int startHonor;

	public DateTime _startTime { get { return Convert.ToDateTime(_strStartTime); } }	//시작시간
	public DateTime _progressTime { get { return Convert.ToDateTime(_strProgressTime); } }	//진행시간

	/// <summary>
	/// EventHonor.isRewardState reads these entries by position, so index i must match entry i of
	/// _honorRewardList.
	/// </summary>
	public List<Reward> _rewardList = new List<Reward>();

	[System.Serializable]
	public class Reward {
		public bool _result;
	}
}

[System.Serializable]
public class EventAccessUserData : EventUserData
{
	public List<Reward> _list = new List<Reward>();

	[System.Serializable]
	public class Reward {
		public int rewardId;
		public double _rewardTimeDouble;

		/// <summary>
		/// Converted through Util.gettimeof64bit on each read, not cached.
		/// </summary>
		public DateTime _rewardTime { get { return Util.gettimeof64bit(_rewardTimeDouble); } }	// 보상 시간
	}
}
#endregion
