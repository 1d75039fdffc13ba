/*
 * Request body for eventLoginReward; _day is cast to byte when the reward popup opens.
 */
using UnityEngine;
using System.Security.Cryptography;
//---------------------
// EventLoginRewardParamInput.cs
// 2019-05-13
//---------------------

// InputParam
public class EventLoginRewardParamInput : WWWParamInput
{
	public int			_eventIdx;
    public int			_day;
}
