/// <summary>
/// 디자인 확률 텍스트
/// </summary>
public class DesignProbabilityText
{
    /// <summary>
    /// Values 1 and 2 are set explicitly, so table data refers to them by number.
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// 탐색 성공 확률
        /// </summary>
        SearchChance = 1,

        /// <summary>
        /// 탐색 위험도 확률
        /// </summary>
        SearchDangerous = 2,
    }

    /// <summary>
    /// _minValue and _maxValue give the probability range that picks the string in _languageId.
    /// </summary>
    public int _index;

    /// <summary>
    /// 타입
    /// </summary>
    public Type _type;

    /// <summary>
    /// 최소값
    /// </summary>
    public int _minValue;

    /// <summary>
    /// 최대값
    /// </summary>
    public int _maxValue;

    /// <summary>
    /// 문자열 ID
    /// </summary>
    public int _languageId;
}
