/*
 * Reports mission progress to the server and applies the reply. SendProgress scans every mission
 * group active now, finds missions with a given condition, works out a new value from the local
 * record and queues one request per mission. Each reply updates the inventory's mission record. It
 * then adds quick notices when a mission or its whole group is ready for reward, and logs
 * analytics for non-daily groups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// missionProgress
//------------------------------------------------------------------------------
[System.Serializable]
public class MissionProgressParamInput : WWWParamInput
{
	public int _missionID;
	public int _curValue;
};

[System.Serializable]
public class MissionProgressParamOutput : WWWParamOutput
{
	public int _missionID;
	public int _curValue;
	public int _maxValue;
	public bool _isReward;

	public double _rewardTime;
	public double _progressTime;
};

public class WWWMissionProgress : WWWData
{
	string _baseURL = "content/mission/missionProgress/";

	public MissionProgressParamInput _inputParam = new MissionProgressParamInput();
	public MissionProgressParamOutput _outputParam = new MissionProgressParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		// The request span time check is turned off here; a single SendProgress call can queue
		// several of these requests.
		_webFormat._isCheckRequestSpanTime = false;

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<MissionProgressParamOutput>(response);

		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The record is stored first, so the group progress and last step read below include this
		// reply.
		Global.Instance.GetInventory().ChangeMissionProgress(_outputParam._missionID, _outputParam._curValue, _outputParam._maxValue, _outputParam._isReward, _outputParam._rewardTime, _outputParam._progressTime);

		DesignMission designMission = TableManager.Instance.GetMission(_outputParam._missionID);
		// A mission missing from the table stops here, after the inventory update.
		if (null == designMission)
		{
			return _outputParam;
		}

		DesignMissionGroup designGroup = TableManager.Instance.GetMissionGroup(designMission._missionGroupID);
		// This stays true unless the group has _needMissionComplete set, in which case
		// CheckAllMissionGroupReward decides.
		bool isRewardCompltedCheck = true;

		int maxStep = Global.Instance.GetInventory().GetMissionGroupLastStep(designMission._missionGroupID);

		if (designGroup._needMissionComplete > 0)
		{
			isRewardCompltedCheck = Global.Instance.GetInventory().CheckAllMissionGroupReward(designGroup._needMissionComplete);
		}

		// A single mission notice needs three things: its step is no higher than the group's last
		// step, the prerequisite check passes, and the current value is at or over max, for
		// example 3 of 3.
		if ((designMission._step <= maxStep) && (true == isRewardCompltedCheck) && (_outputParam._curValue >= _outputParam._maxValue))
		{
			QuickNotice.AddMission(_outputParam._missionID, false);
		}

		float missionProgress = Global.Instance.GetInventory().GetMissionGroupProgress(designMission._missionGroupID);
		// A group notice follows when the group's progress reaches 1.0, the group has a reward and
		// the prerequisite check passed.
		if (missionProgress >= 1.0f && designGroup._rewardID > 0 && true == isRewardCompltedCheck)
		{
			QuickNotice.AddMission(designMission._missionGroupID, true);
		}

		//Progress 시간이 갱신된 던전 미션 로그ㄹ 쌓기 
		if (designGroup._type != DesignMissionGroup.MissionType.Daily)
		{
			// Analytics are logged for every group type except Daily.
			Global.Instance.GetInventory().MissionAnalytics(_outputParam._missionID);
		}

		return _outputParam;
	}

	/// <summary>
	/// By default curValue is added to the stored value. With isFixValue it is taken as a new value
	/// that never lowers the stored one. A positive checkConditionValue skips missions whose target
	/// exceeds it.
	/// </summary>
	public static void SendProgress(DesignMission.Condition missionCondition, int curValue = 1, bool isFixValue = false, int checkConditionValue = 0)
	{
		Dictionary<int, DesignMissionGroup> designList = TableManager.Instance.GetMissionGroupList();

		// Group time windows and daily resets are both compared against UTC plus nine hours.
		System.DateTime nowTime = System.DateTime.UtcNow.AddHours(9);

		Mission missionData = null;
		Dictionary<int, DesignMission> dailyEventMissionList = null;
		int tempCurvalue = 0;

		foreach (DesignMissionGroup item in designList.Values)
		{
			//////////////////////////////////////////////////////현재 시간보다 이르거나 늦으면 넘어감
			if (item._startTime > nowTime || item._endTime < nowTime)
			{
				// Groups outside their start and end window are skipped.
				continue;
			}

			//////////////////////////////////////////////////////일일 미션인데 명예시련이 완료되지 않으면 넘어감
			if (item._type == DesignMissionGroup.MissionType.Daily)
			{
				// Daily groups are skipped until the honor entry for the user's honor points has
				// an index of at least DAILY_MISSION_HONOR. int.Parse throws on a non-integer
				// config value.
				int missionNumber = int.Parse(TableManager.Instance.GetGameConfig("DAILY_MISSION_HONOR"));
				DesignHonor honorData = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);		//유저의 명예시련 포인트
				if (honorData._index < missionNumber)
				{
					continue;
				}
			}

			dailyEventMissionList = item.GetAllMissionList();
			if (dailyEventMissionList.Count == 0)
			{
				continue;
			}

			foreach (DesignMission sub in dailyEventMissionList.Values)
			{
				if (sub._missionCondition != missionCondition)
				{
					continue;
				}

				// With no local record the new value is simply curValue, and the clamp below still
				// applies.
				missionData = Global.Instance.GetInventory().GetMission(sub._id);
				if (null != missionData)
				{
					//////////////////////////////////////////////////////일일 미션인데 날짜가 다르면 보상 받지 않은것으로 처리
					if (item._type == DesignMissionGroup.MissionType.Daily)
					{
						// A daily record last updated on a different day of this clock is reset in
						// place: the reward flag is cleared, the value set to 0 and the time set
						// to now.
						if (nowTime.Year != missionData._progressTime.Year || nowTime.DayOfYear != missionData._progressTime.DayOfYear)
						{
							missionData._isReward = false;
							missionData._curValue = 0;
							missionData._progressTime = System.DateTime.UtcNow.AddHours(9);	//시간 초기화
						}
					}

					//////////////////////////////////////////////////////미션 클리어 상태면 넘어감
					if (true == missionData._isReward)
					{
						// Missions whose reward is already taken send nothing.
						continue;
					}

					//////////////////////////////////////////////////////미션 조건 만족시 넘어감
					if (missionData._maxValue <= missionData._curValue)
					{
						// Missions already at or over their max value send nothing.
						continue;
					}

					//고정값 처리인 경우
					if (true == isFixValue)
					{
						//현재 미션 조건이 값 이하일 때만 체크함
						if (checkConditionValue > 0 && sub._missionValue > checkConditionValue)
						{
							continue;
						}

						// Fixed mode keeps the larger of the old and new values: with 4 stored, a
						// curValue of 2 gives 4 and a curValue of 7 gives 7.
						tempCurvalue = curValue;
						if (tempCurvalue < missionData._curValue)
						{	//기존 값보다 높아야 함
							tempCurvalue = missionData._curValue;
						}
					}
					else//증가치 처리인 경우
					{
						//현재 미션 조건이 값 이하일 때만 체크함
						if (checkConditionValue > 0 && sub._missionValue > checkConditionValue)
						{
							continue;
						}

						// Increment mode adds to the stored value: 4 stored plus a curValue of 1
						// gives 5.
						tempCurvalue = missionData._curValue + curValue;
					}
				}
				else
				{
					tempCurvalue = curValue;
				}

				//시스템 설계상에서 최대치로 카운팅하게 설계됨
				//맥스값을 넘길 경우 최대치로 카운팅함
				if (tempCurvalue > sub._missionValue)
				{
					// The value is clamped to the mission's target: a target of 5 with a computed
					// 7 sends 5.
					tempCurvalue = sub._missionValue;
				}

				// A Ranking_RankUp mission whose value would not change sends no request.
				if (sub._missionCondition == DesignMission.Condition.Ranking_RankUp && missionData != null && missionData._curValue == tempCurvalue)
				{
					continue;
				}
					
				// One request is queued per matching mission, and its reply is handled by Ack.
				WWWMissionProgress wwwMissionProgress = WebConnector.Instance.Add<WWWMissionProgress>();
				wwwMissionProgress._inputParam._missionID = sub._id;
				wwwMissionProgress._inputParam._curValue = tempCurvalue;

				wwwMissionProgress.Req();
			}
		}	
	}
}
