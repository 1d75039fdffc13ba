/*
 * Monster event record: an id, start and end dates, and an event group.
 */
using System;

public class DesignMonsterEvent
{
	public int			_id;
	public DateTime		_startDate;
	public DateTime		_endDate;
	public int			_eventGroup;
}
