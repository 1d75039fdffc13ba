/*
 * Holds one login event's texts, time window, event type, day and success settings, success
 * reward, images and a per-day reward map.
 */
using System;
using System.Collections.Generic;

public class DesignLoginEvent
{
	/// <summary>
	/// Values start at 1, so an unset field holding 0 matches none of these names.
	/// </summary>
	public enum EVENT_TYPE
	{
		SuccessiveDay	= 1,   //연속출석
		AccrueDay		= 2,   //누적출석
		TargetDay		= 3,
	}
	

	public int	_id;
	public int	_name;
	public int	_desc;
	public int	_buttonName;
	public DateTime	_startTime;
	public DateTime	_endTime;
	public DateTime	_allEndDate;
	public EVENT_TYPE 	_eventType;
	public int	_eventDay;
	public int	_successCount;
	public int	_successRewardType;
	public int 	_successRewardValue;
	public string	_folder;
	public string	_atlas;
	public string	_image;
	/// <summary>
	/// Keyed by a byte day value. LoginEventData also carries _day, so the key and that field
	/// should agree.
	/// </summary>
	public Dictionary<byte, LoginEventData> _rewardData = new Dictionary<byte, LoginEventData>();
}
/// <summary>
/// One reward entry: a day with a reward type and value.
/// </summary>
public class LoginEventData
{
	public byte _day;
	public int _rewardType;
	public int _rewardValue;
}
