using System;
using System.Collections.Generic;

/// <summary>
/// A hot-time event: a named group of buffs active from its start to its end time.
/// </summary>
[Serializable]
public class EventBuffGroup
{
	public string _name;
	public string _name_jpn;	// 일본
	public string _name_eng;	// 영어
	public string _name_chn;	// 중국
	public double _startTimeDouble;
	public double _endTimeDouble;
	/// <summary>
	/// Buffs the client shows and applies.
	/// </summary>
	public List<EventBuff> _clientBuffList = new List<EventBuff>();

	public DateTime _startTime { get { return Util.gettimeof64bit(_startTimeDouble); } }
	public DateTime _endTime { get { return Util.gettimeof64bit(_endTimeDouble); } }
}
