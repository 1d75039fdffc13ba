/*
 * Reply to getFriendsBattleTime: one FriendsBattleTime entry per other user. Its time string is
 * parsed with Convert.ToDateTime on every read of _actionTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;

// OutputParam
public class GetFriendsBattleTimeParamOutput : WWWParamOutput
{
	public List<FriendsBattleTime>				_list		= new List<FriendsBattleTime>();
}

[System.Serializable]
public class FriendsBattleTime
{
	public int			_otherUserId;

	public string		_strActionTime;
	public DateTime		_actionTime				{ get { return   Convert.ToDateTime(_strActionTime); } }
}
