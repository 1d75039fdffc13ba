using UnityEngine;
using System.Security.Cryptography;


// InputParam
public class GetFriendsAlertParamInput : WWWParamInput
{
}
