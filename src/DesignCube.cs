/// <summary>
/// Plain data for one day-of-week cube: level, honor need, monster id, fixed rewards and random
/// rewards, plus a static maximum level shared by all instances.
/// </summary>
public class DesignCube
{
	public int				_id;
	public int				_name;
	public System.DayOfWeek	_dayOfWeek;
	public short			_level;
	public int				_needHonor;
	public int				_desc;
	public int				_monsterID;
	public int				_sumSeed;
	public System.Collections.Generic.Dictionary< int, int > _rewardList = new System.Collections.Generic.Dictionary< int, int >();		// int = ItemType, int = Seed.
	public System.Collections.Generic.List< DesignCubeRandomReward > _randomRewardList = new System.Collections.Generic.List< DesignCubeRandomReward >();

	/// <summary>
	/// Monday through Friday map to their own icon names; Saturday, Sunday and any other value fall
	/// through to "cube-weekicon-purple", which differs from Monday's "weekicon-purple".
	/// </summary>
	public static string GetCubeMarkName( System.DayOfWeek dayOfWeek )
	{
		switch ( dayOfWeek )
		{
		case System.DayOfWeek.Monday:		return "weekicon-purple";
		case System.DayOfWeek.Tuesday:		return "weekicon-red";
		case System.DayOfWeek.Wednesday:	return "weekicon-blue";
		case System.DayOfWeek.Thursday:		return "weekicon-green";
		case System.DayOfWeek.Friday:		return "weekicon-yellow";
		}

		return "cube-weekicon-purple";
	}

	// 최고 레벨은 CsInfoMonster.cs에 관문 보스중 Level 최대값을 계산해 넣는다.
	public static short	_cubeMaxLevel			= 0;
}
