/// <summary>
/// 잡화점 테이블
/// </summary>
public class DesignGeneralStore
{
	/// <summary>
	/// 인덱스
	/// </summary>
	public int _index;
	/// <summary>
	/// 잡화점안에 리스트가 열릴 명예 레벨
	/// </summary>
	public short _honor;
	/// <summary>
	/// 조각
	/// </summary>
	public int _seed;
	/// <summary>
	/// 보상받을 아이템 타입
	/// </summary>
	public int _itemType;
    /// <summary>
    /// 보상받을 아이템 값
    /// </summary>
    public int _itemValue;
    /// <summary>
	/// 필요한 아이템 타입
	/// </summary>
    public int _needItemType;
    /// <summary>
	/// 필요한 아이템 개수
	/// </summary>
    public int _needItemValue;
}
