public class Industry
{
    public int _industryIdx;	            // 산업시설 고유번호
    public bool _isEnable;                  // 산업시설 해금여부
    public byte _level;                     // 산업시설 레벨

    /// <summary>
    /// Looks up the design row by _industryIdx, not by level.
    /// </summary>
    public DesignIndustry GetDesignIndustry()
    {
        return TableManager.Instance.getIndustry(_industryIdx);
    }
}
