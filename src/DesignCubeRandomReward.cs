/// <summary>
/// One entry of a cube's random reward pool, weighted by _seed.
/// </summary>
public class DesignCubeRandomReward
{
    public enum RandomRewardEffect //비용 대비 효율 등급
    {
        None = 0,   //소비 보상 없음
        Small,      //최하급
        Large,      //최상급
    }

    public int _itemId;
    public int _itemCount;
    public int _seed;
    public RandomRewardEffect _effectType;
}
