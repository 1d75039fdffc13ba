using System.Collections.Generic;

/// <summary>
/// Holds the events of the event list popup, each with the player's own record attached.
/// </summary>
public class EventManager
{
	private List<EventList> _eventList = new List<EventList>();

	public List<EventList> GetEventList()
	{
		return _eventList;
	}

	public EventList GetEvent(int eventIdx)
	{
		return _eventList.Find(e => e._eventIdx == eventIdx);
	}

	public void ClearEventList()
	{
		_eventList.Clear();
	}

	public void RemoveEventList(int eventIdx)
	{
		_eventList.RemoveAll(e => e._eventIdx == eventIdx);
	}

	/// <summary>
	/// Whether the event is new; index 0 asks whether any event is.
	/// </summary>
	public bool CheckNew(int eventIdx)
	{
		if (eventIdx == 0)
		{
			return _eventList.Exists(e => e.CheckNew());
		}

		EventList data = GetEvent(eventIdx);
		return data != null && data.CheckNew();
	}

	/// <summary>
	/// Replaces the event with the same index (or adds it) and attaches the player's record.
	/// </summary>
	public void ChangeEventList(EventList data, EventUserData userData)
	{
		if (data == null)
			return;

		data._userData = userData;
		int index = _eventList.FindIndex(e => e._eventIdx == data._eventIdx);
		if (index < 0)
			_eventList.Add(data);
		else
			_eventList[index] = data;
	}

	public void ChangeEventList(IEnumerable<EventList> list, IEnumerable<EventUserData> userDataList)
	{
		if (list == null)
			return;

		foreach (EventList data in list)
		{
			ChangeEventList(data, FindUserData(userDataList, data._eventIdx));
		}
	}

	public void SetEventBannerList(List<EventBanner> list)
	{
		ChangeEventList(list, null);
	}

	public void SetEventLoginList(List<EventLogin> list, List<EventLoginUserData> userDataList)
	{
		ChangeEventList(list, userDataList);
	}

	public void SetEventHonorList(List<EventHonor> list, List<EventHonorUserData> userDataList)
	{
		ChangeEventList(list, userDataList);
	}

	public void SetEventAccessList(List<EventAccess> list, List<EventAccessUserData> userDataList)
	{
		ChangeEventList(list, userDataList);
	}

	private static EventUserData FindUserData(IEnumerable<EventUserData> userDataList, int eventIdx)
	{
		if (userDataList == null)
			return null;

		foreach (EventUserData userData in userDataList)
		{
			if (userData != null && userData._eventIdx == eventIdx)
				return userData;
		}
		return null;
	}
}
