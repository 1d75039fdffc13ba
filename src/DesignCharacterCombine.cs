public class DesignCharacterCombine
{
    /// <summary>
    /// 캐릭터 조합 가능여부
    /// </summary>
    public int _index;

    /// <summary>
    /// 캐릭터 등급
    /// </summary>
    public int _grade;

    /// <summary>
    /// 가차 아이디
    /// </summary>
    public int _gachaGroupID;
}
