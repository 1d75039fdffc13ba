/*
 * Reply to the delete call: the friend list that WWWDeleteFriends.Ack hands to the friends
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

// OutputParam
public class DeleteFriendsParamOutput : WWWParamOutput
{
	public List<Friends>				_list		= new List<Friends>();
}
