/*
 * Plain data for one time-limited event cube: a level with display name and Unity Color, start and
 * end dates, honor need, monster id, scenarios before and after, win rewards and reward lists. Its
 * static _cubeMaxLevel is a separate field from DesignCube's and is shared by all event cubes.
 */
using System;

using UnityEngine;

using System.Collections.Generic;

public class DesignEventCube
{
	public int				_id;
	public int				_name;
	public short			_level;
	public int				_levelName;
	public Color			_levelColor;
	public DateTime			_startDate;
	public DateTime			_endDate;
	public int				_needHonor;
	public int				_desc;
	public int				_monsterID;
	public int				_sumSeed;
	public int				_scenarioBefore;
	public int				_scenarioAfter;
	public int				_winRewardType;
	public int				_winRewardValue;
	public Dictionary< int, int > _rewardList = new Dictionary< int, int >();		// int = ItemType, int = Seed.
	public List< DesignCubeRandomReward > _randomRewardList = new List< DesignCubeRandomReward >();
	public Dictionary< int, int > _winRewardCharacter = new Dictionary< int, int >();

	// 최고 레벨은 CsInfoMonster.cs에 관문 보스중 Level 최대값을 계산해 넣는다.
	public static short	_cubeMaxLevel			= 0;
}
