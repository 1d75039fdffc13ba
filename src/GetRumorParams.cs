/*
 * Request and response payloads for the rumor call made by WWWGetRumor.
 */
using UnityEngine;


public class GetRumorParamInput : WWWParamInput
{
	public enum eType
	{
		eInit = 0,
		eOpen = 1,
		size
	}

	public eType _type;
}

public class GetRumorParamOutput : WWWParamOutput
{
	public byte _rumorScheduleId;
	public string _strRumorOpenDate;
}
