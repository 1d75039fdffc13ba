using System.Collections.Generic;

/// <summary>
/// 소문 리스트 스케줄링 테이블
/// </summary>
public class DesignRumorSchedule
{
	/// <summary>
	/// 특정 일
	/// </summary>
	public byte _date;
	/// <summary>
	/// 해당 날짜의 가중치 계산을 위한 소문 리스트
	/// </summary>
	public List<int> _rumorList = new List<int>();
}
