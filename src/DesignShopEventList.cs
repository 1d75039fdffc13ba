using System;

/// <summary>
/// 상점 이벤트 리스트
/// </summary>
public class DesignShopEventList
{
    /// <summary>
    /// 기본 인덱스
    /// </summary>
    public int _id;
    /// <summary>
    /// 상점 카테고리
    /// </summary>
    public int _shopCategory;
    /// <summary>
    /// 이벤트 시작 일시
    /// </summary>
    public DateTime _startTime;
    /// <summary>
    /// 이벤트 종료 일시
    /// </summary>
    public DateTime _endTime;
    /// <summary>
    /// 이벤트 리스트에서 정렬 순서
    /// </summary>
    public int _order;
    /// <summary>
    /// 이벤트 리스트에 표시될 방법
    /// </summary>
    public int _saleType;
    /// <summary>
    /// 이벤트 탭 이름 번호
    /// </summary>
    public int _tabName;
}
