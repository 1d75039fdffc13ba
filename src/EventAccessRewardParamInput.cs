/*
 * Request body for eventAccessReward. _eventIdx also picks the UI component to refresh, and the
 * double time converts to DateTime through Util.gettimeof64bit.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
//---------------------
// EventAccessRewardParamInput.cs
// 2019-03-25
//---------------------

// InputParam
public class EventAccessRewardParamInput : WWWParamInput
{
	public int		_eventIdx;
	public int		_id;

	public double				_requestTimeDouble;
	public DateTime				_requestTime		{ get { return	Util.gettimeof64bit(_requestTimeDouble); } }
}
