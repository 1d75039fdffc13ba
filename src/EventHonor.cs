using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class EventHonor : EventList
{
	public int _idx;
	public string _strStartTime; //시작시간
	public string _strEndTime; //종료시간
	public string _strJoinEndTime; //참여가능 종료시간
	public int _honorMin;	//최소 버프 허용 공적
	public int _honorMax;	//최대 버프 허용 공적
	public List<rewardData> _honorRewardList = new List<rewardData>();	// 공적 경쟁 획득 공적

	/// <summary>
	/// Parsed from the string on every access. A null string gives DateTime.MinValue, and an
	/// unparsable one throws.
	/// </summary>
	public DateTime _startTime { get { return System.Convert.ToDateTime(_strStartTime); } }	//시작시간
	public DateTime _endTime { get { return System.Convert.ToDateTime(_strEndTime); } }	//종료시간
	public DateTime _joinEndTime { get { return System.Convert.ToDateTime(_strJoinEndTime); } }	//참여가능 종료시간

	public override bool CheckNew()
	{
		// New while unread, or while a reached reward is still unclaimed, even after reading.
		return !GetRead() || isRewardState();
	}

	// 보상이 아직 남아있는지 체크.
	bool isRewardState()
	{
		bool check = false;

		EventHonorUserData userData = (EventHonorUserData) _userData;
		DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

		for (int i = 0; i < _honorRewardList.Count; i++)
		{
			rewardData reward = _honorRewardList[i];
			if (reward != null && honor._index >= reward._rewardHonor)
			{
				if(userData._rewardList.Count < 1)
					check = true;
				else
					check = !userData._rewardList[i]._result;
			}

			if(check)
				return true;
		}

		return check;
	}

	[System.Serializable]
	public class rewardData {
		public int _rewardHonor;	// 보상 공적
		public int _rewardType;	// 보상 타입
		public int _rewardValue;	//보상 수치
		public int _mailId;
		public string _mailMessage;
	}
}
