/// <summary>
/// 속성별 스탯 테이블
/// </summary>
public class DesignAttributeStat
{
	/// <summary>
	/// 인덱스
	/// </summary>
	public int _id;
	/// <summary>
	/// 그룹
	/// </summary>
	public int _group;
	/// <summary>
	/// 속성 타입
	/// </summary>
	public int _attributeType;
	/// <summary>
	/// 공격력
	/// </summary>
	public int _attributeAttack;
	/// <summary>
	/// 방어력
	/// </summary>
	public int _attributeDefense;
}
