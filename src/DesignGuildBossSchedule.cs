/*
 * Plain data for one guild boss schedule: boss and world ids, timers, stat balances, a reward id
 * and rage thresholds. FindRageIndex turns a current rage amount into the number of thresholds in
 * _rageEffects that it has reached.
 */
using System;
using System.Collections.Generic;

public class DesignGuildBossSchedule
{
	public int					_id;
	public bool					_isFinish;

	public int					_bossId				= 0;
	public int					_worldGroup			= 0;

	public string				_folder				= null;
	public string				_atlas				= null;
	public string				_image				= null;

	// key = WorldID, Value = BossMonsterId
	public Dictionary< int, int >	_worldIds		= new Dictionary< int, int >();

	public int					_jobBonus			= 0;
	public int					_battleTimer		= 0;
	public int					_forceStartTimer	= 0;
	public int					_restTimer			= 0;
	public int					_minSummonRage		= 0;

	public int					_bossHpBalance		= 0;
	public int					_bossAttBalance		= 0;
	public int					_bossAttMBalance	= 0;
	public int					_bossDefBalance		= 0;

	public int					_guildBossRewardId	= 0;

	public int					_bossLevelBalance	= 0;
	public int					_damageBalance		= 0;
	public int					_battlePointBalance	= 0;

	// key = Rage, Value = Index
	public Dictionary< int, int >	_rageEffects	= new Dictionary< int, int >();

	public int					_rageEffectDivisionMax = 0;

	public List< int >				_guildBossPointCapture	= new List< int >();

	/// <summary>
	/// Counts the keys of _rageEffects at or below curRage, ignoring the stored values, so key
	/// order does not matter. Example: _minSummonRage 10, keys {20, 50, 80} and curRage 60 give 2.
	/// </summary>
	public int FindRageIndex(int curRage)
	{
		// Rage equal to the minimum also returns 0.
		if (curRage <= _minSummonRage)
			return 0;

		int rageIndex = 0;

		foreach (int rage in _rageEffects.Keys)
		{
			if (rage <= curRage)
				rageIndex++;
		}

		return rageIndex;
	}
}
