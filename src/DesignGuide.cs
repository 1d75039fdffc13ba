/// <summary>
/// 개인 가이드
/// </summary>
public class DesignGuide
{
	/// <summary>
	/// The implicit values are Text = 0 and Popup = 1, as stored in the table.
	/// </summary>
	public enum GuideType
	{
		Text,
		Popup,
	}

	/// <summary>
	/// ID
	/// </summary>
	public int _id;
	/// <summary>
	/// 가이드 타입
	/// </summary>
	public GuideType _type;
	/// <summary>
	/// 가이드 타이틀
	/// </summary>
	public int _title;
	/// <summary>
	/// 가이드 메시지
	/// </summary>
	public int _msg;
	/// <summary>
	/// 추가 프리팹
	/// </summary>
	public string _popup;
	/// <summary>
	/// 보상타입
	/// </summary>
	public int _rewardType;
	/// <summary>
	/// 보상 수량
	/// </summary>
	public int _rewardCount;
}
