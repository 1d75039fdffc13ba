/*
 * Reply to eventLoginRefresh: login events with their user data, which WWWEventLoginRefresh.Ack
 * passes as whole lists to the event manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
//---------------------
// EventLoginRefreshParamOutput.cs
// 2019-05-13
//---------------------

public class EventLoginRefreshParamOutput : WWWParamOutput
{
	public List<EventLogin>				_list;
	public List<EventLoginUserData>		_listUserData;
	public List<int> 					_rewardType = new List<int>();
	public List<int> 					_rewardValue = new List<int>();

}
