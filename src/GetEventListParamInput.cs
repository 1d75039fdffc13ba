/*
 * Empty request and the full reply of getEventList. The reply holds banners plus three event
 * kinds: login, honor and access. Each kind has a matching user-data list. WWWGetEventList.Ack
 * clears the event manager and then stores each kind together with its user data.
 */
using UnityEngine;
using System.Collections.Generic;

// Input
public class GetEventListParamInput : WWWParamInput
{
}

// Output
public class GetEventListParamOutput : WWWParamOutput
{
	public List<EventLogin>					_listEventLogin			= new List<EventLogin>();
	public List<EventBanner>				_listEventBanner		= new List<EventBanner>();
	public List<EventHonor>					_listEventHonor			= new List<EventHonor>();

	public List<EventLoginUserData>			_listEventLoginUserData	= new List<EventLoginUserData>();
	public List<EventHonorUserData>			_listEventHonorUserData	= new List<EventHonorUserData>();

	public List<EventAccess>				_listEventAccess		= new List<EventAccess>();
	public List<EventAccessUserData>		_listEventAccessUserData= new List<EventAccessUserData>();

	
}
