/*
 * Request body for eventHonorReward; after success _rewardHonor is also passed to the honor event
 * component.
 */
using UnityEngine;
using System.Security.Cryptography;
//---------------------
// EventHonorRewardParamInput.cs
// 2019-05-31
//---------------------

// InputParam
public class EventHonorRewardParamInput : WWWParamInput
{
	public int			_eventIdx;
    public int			_rewardHonor;
}
