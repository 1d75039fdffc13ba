/*
 * Plain data for one guild boss reward set: guild rewards, per-rank rewards, and rage-gain and
 * battle bonuses as DesignBossReward dictionaries, plus many integer balance, medal and bonus
 * values.
 */
using System.Collections.Generic;

public class DesignGuildBossReward
{
	public int					_id;

	public Dictionary< int, DesignBossReward >	_guildRewards		= new Dictionary<int, DesignBossReward>();
	/// <summary>
	/// Four dictionaries are created up front, so indexes 0 to 3 are never null; index 4 or more
	/// throws IndexOutOfRangeException.
	/// </summary>
	public Dictionary<int, DesignBossReward>[]	_rankRewards		= new Dictionary<int, DesignBossReward>[]
	{
		new Dictionary<int, DesignBossReward>(), 
		new Dictionary<int, DesignBossReward>(),
		new Dictionary<int, DesignBossReward>(),
		new Dictionary<int, DesignBossReward>(),
	};

	public Dictionary<int, DesignBossReward>	_rageGainBonuss		= new Dictionary<int, DesignBossReward>();
	public Dictionary<int, DesignBossReward>	_battleBonuss		= new Dictionary<int, DesignBossReward>();

	public int					_guildRewardBalance	= 0;

	/// <summary>
	/// Length 4, the same as _rankRewards; _medalRank and _rankRewardBonus below also have four
	/// slots.
	/// </summary>
	public int[]				_rankRewardBalance	= new int[4];

	public int					_rageGainBonusBalance= 0;
	public int					_battleBonusBalance	= 0;

	public int					_medalRewardBalance	= 0;
	public int					_guildMedalRewardBalance = 0;

	public int[]				_medalRank			= new int[4];

	public int					_medalBalance1		= 0;
	public int					_medalBalance2		= 0;
	public int					_medalBalance3		= 0;

	public int[]				_rankRewardBonus	= new int[4];
	public int					_guildRewardBonus	= 0;

	public int					_battleBonusBalance2 = 0;
	public int					_battleBonus		= 0;

	public int					_rageGainBonusBalance2 = 0;
	public int					_rageGainBonusBalance3 = 0;
	public int					_rageGainBonusBalance4 = 0;
}
