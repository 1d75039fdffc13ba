/*
 * Request body for accepting a friend; WWWAcceptFriends.Req fills _userId before sending.
 */
using UnityEngine;
using System.Security.Cryptography;


// InputParam
public class AcceptFriendsParamInput : WWWParamInput
{
	public int					_otherUserId;
}
