using UnityEngine;

public class TickStopTimer
{
	private int _tickStart;
	private int _tickEnd;
 
	// 생성자
    public TickStopTimer()
    {
		Start();
    }
 
	// 시계 시작
	public void Start()
	{
		_tickStart = System.Environment.TickCount;
		_tickEnd = 0;
	}
 
	// 경과 시간 얻어오기(초 단위)
	public float GetElapsedTime_Second()
	{
		_tickEnd = System.Environment.TickCount;
		// TickCount counts milliseconds, so 2500 ticks give 2.5 seconds; every call re-reads the
		// clock.
		float ret = (_tickEnd - _tickStart) / 1000f;
		return ret;
	}
 
	// 경과 시간 문자열로 얻어오기
	public string GetElapsedTimeString()
	{
		string str = string.Format("Elapsed Time : {0,0:F2} Seconds", GetElapsedTime_Second());
		return str;
	}
}
