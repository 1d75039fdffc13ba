using UnityEngine;
using System.Collections.Generic;		// Generic 모두 사용, List 포함.

/////////////////////////////////////////////////
/**
@class GuideRewardParamInput
@brief 파라미터 - input
*/
public class GuideRewardParamInput : WWWParamInput
{
	public int _guideID;
}

/////////////////////////////////////////////////
/**
@class GuideRewardParamOutput
@brief 파라미터 - output
*/
public class GuideRewardParamOutput : WWWParamOutput
{
	public int _guideID;
	public long _gold;
	public int _cash;
	public int _eventCash;
	/// <summary>
	/// Filled from the reply; no handler in this file applies these amounts.
	/// </summary>
	public short _actionPoint;
}
