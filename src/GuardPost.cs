public class GuardPost
{
    public long _idx;						// 경비대 고유번호
    public int _userId;						// 유저 고유번호
    public int _worldId;					// 월드 고유번호
    public int _cityId;						// 도시 고유번호
    public int _tileId;						// 타일 고유번호
    public int _guardpostId;				// 경비대 테이블 고유번호
    public short _guardpostLevel;			// 경비대 레벨
    public long _charIdx;                   // 유닛 고유 번호
    public int _charId;						// 유닛 테이블 고유번호
    public int _year;
    public byte _cycle;
    public byte _month;
    public byte _turn;
    public long _totalTurn;
    public int _explorePoint;               // 탐색 포인트
    public int _exploreCount;               // 탐색 횟수
    public long _exploreProfit;             // 탐색 수익 합산

    /// <summary>
    /// May return null if the table lacks this id; callers should check.
    /// </summary>
    public DesignGuardPost GetDesignGuardPost()
    {
        return TableManager.Instance.getGuardPost(_guardpostId);
    }

    public DesignGuardPostLevel GetDesignGuardPostLevel()
    {
        return TableManager.Instance.getGuardPost(_guardpostId, _guardpostLevel);
    }

    // 최고 레벨 여부를 체크합니다.
    public bool IsMaxUpgrade()
    {
        return TableManager.Instance.getGuardPost(_guardpostId, (short)(_guardpostLevel + 1)) == null ? true : false;
    }
}
