/*
 * Describes a fragment event: its type, needed item, date range and image and prefab names. Both
 * helpers resolve their data by id through TableManager on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignFragmentEvent
{
	public enum EventType
	{
		None = 0,
		Normal,
		Max
	}

	public int _eventID;
	public EventType _eventType;
	public int _needItemType;
	public int _name;
	public DateTime _startDate;
	public DateTime _endDate;
	public string _folder;
	public string _image;
	public string _entrancePrefabName;

	public DesignItem GetNeedItem()
	{
		return TableManager.Instance.GetDesignItem(_needItemType);
	}

	/// <summary>
	/// Returns the fragments stored under this event's _eventID.
	/// </summary>
	public List<DesignFragment> GetFragmentList()
	{
		return TableManager.Instance.GetFragmentList(_eventID);
	}
}
