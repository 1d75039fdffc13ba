/*
 * Reply to eventAccessKeepReward: the updated event and user records that
 * WWWEventAccessKeepReward.Ack stores in the event manager, plus reward type and value lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
//---------------------
// EventAccessKeepRewardParamOutput.cs
// 2019-03-25
//---------------------

public class EventAccessKeepRewardParamOutput : WWWParamOutput
{
	public EventAccess					_eventData;
	public List<int> 					_rewardType = new List<int>();
	public List<int> 					_rewardValue = new List<int>();
	public EventAccessUserData			_eventUserData = new EventAccessUserData();

}
