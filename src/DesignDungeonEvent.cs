/// <summary>
/// 던전 사건 테이블
/// </summary>
public class DesignDungeonEvent
{
	/// <summary>
	/// Index 번호
	/// </summary>
	public int _index;
	/// <summary>
	/// 던전 이벤트의 타입
	/// </summary>
	public byte _type;
	/// <summary>
	/// 던전 운영 상태
	/// </summary>
	public byte _dungeonState;
	/// <summary>
	/// 액션 값
	/// </summary>
	public int _actionValue;
	/// <summary>
	/// 던전 사건이 일어나는 시간
	/// </summary>
	public int _time;
}
