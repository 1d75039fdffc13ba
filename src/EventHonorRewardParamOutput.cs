/*
 * Reply to eventHonorReward: the refreshed honor event and its user data, which replace the local
 * copies, plus reward type and value lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
//---------------------
// EventHonorRewardParamOutput.cs
// 2019-05-31
//---------------------

public class EventHonorRewardParamOutput : WWWParamOutput
{
	public EventHonor					_eventData;
	public List<int> 					_rewardType = new List<int>();
	public List<int> 					_rewardValue = new List<int>();
	public EventHonorUserData			_eventUserData = new EventHonorUserData();

}
