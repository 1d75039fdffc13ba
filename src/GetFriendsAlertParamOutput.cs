/*
 * Reply to getFriendsAlert: sent and received friend requests, each passed to the friends manager
 * with its matching leader-info list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

// OutputParam
public class GetFriendsAlertParamOutput : WWWParamOutput
{
    public List<Friends> _reqList = new List<Friends>();
	public List<LeaderInfo> _reqLeaderList = new List<LeaderInfo>();

	public List<Friends> _recvList = new List<Friends>();
	public List<LeaderInfo> _recvLeaderList = new List<LeaderInfo>();
}
