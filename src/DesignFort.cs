/*
 * Plain data for one fort: stage, monster party and boss settings, a boss percentage and time
 * limit, its world, a help price, image paths, and lists of monsters, rewards and boss rewards,
 * all starting empty. RewardItemData and BossRewardData carry the same type/value/seed triple
 * under different field names, so they are separate types and not interchangeable.
 */
using System.Collections.Generic;

public class DesignFort
{
	public class RewardItemData
	{
		public int						_rewardItemType				= 0;
		public int						_rewardItemValue			= 0;
		public int						_rewardItemSeed				= 0;
	}

	public class BossRewardData
	{
		public int						_bossRewardType				= 0;
		public int						_bossRewardValue			= 0;
		public int						_bossRewardSeed				= 0;
	}


	public int							_id							= 0;
	public int							_name						= 0;
	public int							_stage						= 0;
	public int							_monsterSeedSum				= 0;
	public int							_monsterParty				= 0;
	public int							_boss						= 0;

	public int							_bossPercentage				= 0;
	public int							_timeLimit					= 0;

	public string						_folder						= null;
	public string						_atlas						= null;
	public string						_image						= null;

	public int							_worldId					= 0;				// 소속 탐험지

	public int							_helpPrice				= 0;

	// DesignMonsterParty
	public List< int >					_monster					= new List< int >();
	public List< int >					_monsterSeed				= new List< int >();

	// 보상 아이템 리스트
	public List< RewardItemData >		_rewardItemList				= new List< RewardItemData >();

	// 보스 보상 리스트
	public List< BossRewardData >		_bossRewardList				= new List< BossRewardData >();
}
