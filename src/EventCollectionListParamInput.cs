/*
 * Empty request plus the list reply for WWWEventCollectionList; the request carries only inherited
 * fields.
 */
using UnityEngine;
using System.Collections.Generic;

// Input
public class EventCollectionListParamInput : WWWParamInput
{
}

// Output
public class EventCollectionListParamOutput : WWWParamOutput
{
	public List<DesignCollection>		_list	= new List<DesignCollection>();
}
