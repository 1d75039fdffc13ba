/*
 * Request body for removing a friend; WWWDeleteFriends.Req fills _userId before sending.
 */
using UnityEngine;
using System.Security.Cryptography;


// InputParam
public class DeleteFriendsParamInput : WWWParamInput
{
	public int					_otherUserId;
}
