using System;

/// <summary>
/// 상점 이벤트
/// </summary>
public class DesignShopEvent
{
    /// <summary>
    /// The numbers match the _eventType column in the table, as 1 to 4. There is no 0 entry, so a
    /// default-initialized field holds an undefined value.
    /// </summary>
    public enum EventType
    {
        FirstBuy = 1,
        EventTimeBuyCount = 2,
        BuyCash = 3,
        EventTimeBuyCash = 4,
    }

    /// <summary>
    /// 인덱스
    /// </summary>
    public int _id;
    /// <summary>
    /// 이벤트 시작
    /// </summary>
    public DateTime _startTime;
    /// <summary>
    /// 이벤트 종료
    /// </summary>
    public DateTime _endTime;
    /// <summary>
    /// 이벤트 타입(1 : 첫구매, 2 : 이벤트 기간내 구매, 3 : 캐쉬누적구매, 4 : 기간구매 캐쉬누적)
    /// </summary>
    public EventType _eventType;
    /// <summary>
    /// 어떤 구매 아이템에 작용 될지 결정
    /// </summary>
    public int _eventItemType;
    /// <summary>
    /// 이벤트 달성 값
    /// </summary>
    public int _eventSuccess;
    /// <summary>
    /// 보상 번들 그룹
    /// </summary>
    public int _rewardGroup;
}
