using UnityEngine;
using System.Security.Cryptography;
//---------------------
// EventLoginRefreshParamInput.cs
// 2019-05-13
//---------------------

// InputParam
public class EventLoginRefreshParamInput : WWWParamInput
{
}
