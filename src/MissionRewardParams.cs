/*
 * Holds the request and response fields for claiming a mission reward. The request names a
 * mission, or a group when _isGroup is set, and gives a reward date as year plus day of year. The
 * response returns the reward time, a storage flag and the items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


//------------------------------------------------------------------------------
// missionReward
//------------------------------------------------------------------------------
[System.Serializable]
public class MissionRewardParamInput : WWWParamInput
{
	public bool _isGroup;
	
	public int _missionID;  
    
	public int _rewardYear;
	public int _rewardDayOfYear;

	public int _completedDailyMissionCount;
};

[System.Serializable]
public class MissionRewardParamOutput : WWWParamOutput
{
	public bool _isGroup;
	
	public int _missionID;

	public double _rewardTime;
	
	public bool _isStorageReward;
	public List<Item> _itemList = new List<Item>();
};
