/*
 * Request body for eventAccessKeepReward. The request time is sent as a double and read back as a
 * DateTime through Util.gettimeof64bit.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
//---------------------
// EventAccessKeepRewardParamInput.cs
// 2019-03-25
//---------------------

// InputParam
public class EventAccessKeepRewardParamInput : WWWParamInput
{
	public int		_eventIdx;
	public int		_id;

	public double				_requestTimeDouble;
	public DateTime				_requestTime		{ get { return	Util.gettimeof64bit(_requestTimeDouble); } }
}
