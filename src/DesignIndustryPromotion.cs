using System.Collections.Generic;

/// <summary>
/// 프로모션 테이블
/// </summary>
public class DesignIndustryPromotion
{
	/// <summary>
	/// index
	/// </summary>
	public int _type;
	/// <summary>
	/// 프로모션 기능으로 추가 소비 될 아이템
	/// ( 프로모션 타입 순서, (필요아이템 타입, 필요아이템 값) )
	/// </summary>
	public Dictionary<int, Dictionary<int, int>> _promotionItemList = new Dictionary<int, Dictionary<int, int>>();
}
