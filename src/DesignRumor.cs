using System.Collections.Generic;

/// <summary>
/// 소문 테이블
/// </summary>
public class DesignRumor
{
	/// <summary>
	/// The values are persisted. size is the count, and noen is the empty entry at 0.
	/// </summary>
	public enum eType
	{
		noen = 0,
		monster,
		specific_monster,
		specific_item,
		specific_shop,
		region_intimacy,
		dungeon,
		specific_dungeon,
		specialDungeon,
		size,
	}

	/// <summary>
	/// Index
	/// </summary>
	public int _idx;
	/// <summary>
	/// 소문 타입
	/// </summary>
	public byte _type;
	/// <summary>
	/// 소문 획득 조건
	/// </summary>
	public byte _condition;
	/// <summary>
	/// 조건을 만족하고, 걸리는 가중치
	/// </summary>
	public int _value;
	/// <summary>
	/// 최소 지급 갯수
	/// </summary>
	public int _minCount;
	/// <summary>
	/// 최대 지급 갯수
	/// </summary>
	public int _maxCount;
	/// <summary>
	/// Language table Index
	/// </summary>
	public int _languageId;
	/// <summary>
	/// 소문의 조건으로 작용할 타겟 리스트
	/// </summary>
	public List<int> _conditionTargetList = new List<int>();
	/// <summary>
	/// 해금할 소문 리스트 고유번호
	/// </summary>
	public List<int> _targetList = new List<int>();
}
