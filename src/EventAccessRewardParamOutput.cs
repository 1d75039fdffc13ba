/*
 * Reply to eventAccessReward. WWWEventAccessReward.Ack stores _eventData with _eventUserData in
 * the event manager and then calls UpdateNew on _eventData.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
//---------------------
// EventAccessRewardParamOutput.cs
// 2019-03-25
//---------------------

public class EventAccessRewardParamOutput : WWWParamOutput
{
	public	EventAccess				_eventData;
	public List<int> 				_rewardType			= new List<int>();
	public List<int> 				_rewardValue		= new List<int>();
	public EventAccessUserData		_eventUserData		= new EventAccessUserData();

}
