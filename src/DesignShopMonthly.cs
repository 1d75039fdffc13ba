using System.Collections.Generic;

/// <summary>
/// 월정액 상품
/// </summary>
public class DesignShopMonthly
{
    /// <summary>
    /// 기본 인덱스
    /// </summary>
    public int _id;
    /// <summary>
    /// 상점 테이블 연결 번호
    /// </summary>
    public int _shopID;
    /// <summary>
    /// 달력 보상일
    /// </summary>
    public byte _rewardDay;
    /// <summary>
    /// 우편 메일 번호
    /// </summary>
    public int _mailID;
    /// <summary>
    /// 보상 목록
    /// </summary>
    public Dictionary<int, int> _rewardList = new Dictionary<int, int>();
}
