/*
 * Reply to the accept call, read by WWWAcceptFriends.Ack. Each friend list is paired with a
 * leader-info list, and each pair goes to the friends manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

// OutputParam
public class AcceptFriendsParamOutput : WWWParamOutput
{
	public List<Friends>				_list			= new List<Friends>();
	public List<LeaderInfo>				_leaderList		= new List<LeaderInfo>();
	
	public List<Friends>				_recvlist			= new List<Friends>();
	public List<LeaderInfo>				_recvleaderList		= new List<LeaderInfo>();
}
