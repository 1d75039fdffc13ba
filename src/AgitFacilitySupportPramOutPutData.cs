using System;

/// <summary>
/// The player's support of a hideout facility build: the character sent, the last kind of support
/// (1 character, 2 equipment, 3 material), how often and when it can be given again.
/// </summary>
[Serializable]
public class AgitFacilitySupportPramOutPutData
{
	public long _charIdx;
	public int _lastSupportType;
	public int _supportCnt;
	public double _timeSupportDouble;

	public DateTime _timeSupport { get { return Util.gettimeof64bit(_timeSupportDouble); } }

	public void Copy(AgitFacilitySupportPramOutPutData data)
	{
		_charIdx = data._charIdx;
		_lastSupportType = data._lastSupportType;
		_supportCnt = data._supportCnt;
		_timeSupportDouble = data._timeSupportDouble;
	}
}
