/// <summary>
/// Holds one achievement row: its type, level, text identifier and goal count.
/// </summary>
public class DesignAchievement
{
	public enum eAchievementType
	{
		none = 0,
		openWorld,
		completeExplore,
		greeting,
		catching,
		battleWin,
		battlePvp,
		expedition,
		findDungeon,
		pub,
		battleEssence,

		size
	}
	public eAchievementType _type;
	public short _level;
	public string _identifier;
	/// <summary>
	/// Joins the enum name and the level with an underscore, so battleWin at level 3 gives
	/// "battleWin_3".
	/// </summary>
	public string _globalID { get { return string.Format("{0}_{1}", _type.ToString(), _level); } }
	public int _goal;
}
