using UnityEngine;
using System;

/// <summary>
/// Base of every event shown in the event list popup (login, honor, banner, access ...). The
/// player's own record for the event is kept in _userData.
/// </summary>
[Serializable]
public class EventList
{
	public enum eventType
	{
		none = 0,
		login,
		mission,
		RandomBox,
		honor,
		Banner,
		access,
		accessKeep,
	}

	public int _eventIdx;
	public eventType _eventType;
	public string _tabName;
	public string _tabNameJpn;	// 일본
	public string _tabNameEng;	// 영어
	public string _tabNameChn;	// 중국

	[NonSerialized]
	public EventUserData _userData;

	private string ReadKey
	{
		get { return "EventRead_" + _eventIdx; }
	}

	/// <summary>
	/// Whether the player has opened this event's page (kept on the device).
	/// </summary>
	public bool GetRead()
	{
		return PlayerPrefs.GetInt(ReadKey, 0) == 1;
	}

	public void SetRead()
	{
		if (GetRead())
			return;

		PlayerPrefs.SetInt(ReadKey, 1);
		PlayerPrefs.Save();
		UpdateNew();
	}

	/// <summary>
	/// New until read; events with rewards also while a reward waits.
	/// </summary>
	public virtual bool CheckNew()
	{
		return !GetRead();
	}

	/// <summary>
	/// Refreshes the new marks: the event's tab in the list popup and the event icon on the top bar.
	/// </summary>
	public void UpdateNew()
	{
		PopupEventList popup = PopupManager.Instance.GetPopupScript<PopupEventList>(PopupManager.PopupType.EventList);
		if (popup != null)
		{
			CompEventTab tab = popup.GetCompEventTab(_eventIdx);
			if (tab != null)
			{
				tab.SetNewMark();
			}
		}

		WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
		if (scene != null)
		{
			scene._globalTop.UpdateNewEvent();
		}
	}
}
