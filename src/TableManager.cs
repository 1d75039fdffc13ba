public partial class TableManager
{
    /// <summary>
    /// Counter that starts at zero for each new TableManager.
    /// </summary>
    private int _waitFrameCount = 0;
    private const int FRAME_RATE = 800;
    public int _minGuildVote;
    public int _lastCharacterGrade;
    public int _lastCharacterJobGrade;
    public int _cntProfitFacility;

    public int _lastAttributeIdx;

    /// <summary>
    /// Both fight-money references are null until assigned, so readers must handle an unset first
    /// or last entry.
    /// </summary>
    private DesignBossMonsterFightMoney _firstDesignBossMonsterFightMoney;
    private DesignBossMonsterFightMoney _lastDesignBossMonsterFightMoney;

    public bool _existSpecialDungeon;

    /// <summary>
    /// Defaults to false until set.
    /// </summary>
    public bool _isLoaded;
}
