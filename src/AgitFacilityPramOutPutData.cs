using System;
using System.Collections.Generic;

/// <summary>
/// One facility of a guild hideout (아지트): where it stands and how far its building is.
/// </summary>
[Serializable]
public class AgitFacilityPramOutPutData
{
	public long _idx;
	public int _guildId;
	public int _facilityId;
	public short _slot;
	public byte _direction;
	/// <summary>
	/// Built and running until _timeActive; until then it is being built until _timeLimit.
	/// </summary>
	public bool _isActive;
	public double _timeActiveDouble;
	public double _timeLimitDouble;
	/// <summary>
	/// Building progress: work done, equipment and materials given, each against its need.
	/// </summary>
	public int _workCnt;
	public int _workMax;
	public int _workingCnt;
	public int _equipCnt;
	public int _equipMax;
	public List<int> _matCnt = new List<int>();
	public List<int> _matMax = new List<int>();

	/// <summary>
	/// Set from _timeActiveDouble by whoever receives the data.
	/// </summary>
	[NonSerialized]
	public DateTime _timeActive;

	public DateTime _timeLimit { get { return Util.gettimeof64bit(_timeLimitDouble); } }

	public void Copy(AgitFacilityPramOutPutData data)
	{
		_idx = data._idx;
		_guildId = data._guildId;
		_facilityId = data._facilityId;
		_slot = data._slot;
		_direction = data._direction;
		_isActive = data._isActive;
		_timeActiveDouble = data._timeActiveDouble;
		_timeLimitDouble = data._timeLimitDouble;
		_timeActive = data._timeActive;
		_workCnt = data._workCnt;
		_workMax = data._workMax;
		_workingCnt = data._workingCnt;
		_equipCnt = data._equipCnt;
		_equipMax = data._equipMax;
		_matCnt = new List<int>(data._matCnt);
		_matMax = new List<int>(data._matMax);
	}
}
