/*
 * Base component for one entry card in the dimension entrance list. InitBase stores the event id
 * and entrance type, picks up an optional TimeLabel and the Close child, and Update drives the
 * virtual hooks that subclasses override.
 */
using UnityEngine;

using PopupType = PopupDimensionEntrance.EntranceType;

class DimensionCard : MonoBehaviour
{
	public GameObject _close;

	protected UILabel _timeLabel;

	protected PopupType _entranceType;
	protected int _eventId;

	protected double _lastUpdateTime;
	protected float _updateDelay = 5f;

	public void InitBase(int eventId, PopupType entranceType)
	{
		_eventId = eventId;
		_entranceType = entranceType;

		var transTimeLabel = transform.Find("TimeLabel");

		if(null != transTimeLabel)
		{
			_timeLabel = transTimeLabel.GetComponent<UILabel>();
		}

		_close = transform.Find("Close").gameObject;
	}

	public int GetEventID()
	{
		return _eventId;
	}

	public PopupType GetEntranceType()
	{
		return _entranceType;
	}

	public void SetUpdateDelay(float delay)
	{
		_updateDelay = delay;
	}

	public void Update()
	{
		// The gate runs the hooks at most once per _updateDelay seconds (5 by default), however
		// often Update is called, and the first call runs at once because _lastUpdateTime starts
		// at 0; when CheckEventTime returns true, Reset runs in place of UpdateTime.
		if(_lastUpdateTime > Time.time)
			return;

		_lastUpdateTime = Time.time + _updateDelay;

		if( true == CheckEventTime() )
		{
			Reset();
			return;
		}

		UpdateTime();
	}

	protected virtual void UpdateTime()
	{

	}

	protected virtual bool CheckEventTime()
	{
		return false;
	}

	protected virtual void Reset()
	{
	}

	public void EndTutorial(DesignTutorial.Group tutorial)
	{
		PopupDimensionEntrance popup = PopupManager.Instance.GetPopupScript<PopupDimensionEntrance>(PopupManager.PopupType.DimensionEntrance);
		popup.Invoke("UpdateDimensionList", 0.1f);
	}
}
