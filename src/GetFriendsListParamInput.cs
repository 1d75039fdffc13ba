/*
 * Request body for the friends list call, carrying one integer _type field.
 */
using UnityEngine;
using System.Security.Cryptography;


// InputParam
public class GetFriendsListParamInput : WWWParamInput
{
	public int		_type;
}
