/*
 * Reply to eventLoginReward. WWWEventLoginReward.Ack reads entry 0 of both reward lists for the
 * popup, so the two lists match by index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
//---------------------
// EventLoginRewardParamOutput.cs
// 2019-05-13
//---------------------

public class EventLoginRewardParamOutput : WWWParamOutput
{
	public EventLogin					_eventData;
	public List<int> 					_rewardType = new List<int>();
	public List<int> 					_rewardValue = new List<int>();
	public EventLoginUserData			_eventUserData = new EventLoginUserData();

}
