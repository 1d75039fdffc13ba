/*
 * Plain data for one guard post: exploration costs and stats, reward settings, image paths and
 * several tile, fort and essence-production id lists, with one lookup over its bonus job list.
 */
using System.Collections.Generic;

public class DesignGuardPost
{
	public int						_id;
	public int						_name;
	public int						_guardPostType;
	public int						_needExplorePoint;
	public int						_needExploreStat;
	public int						_rewardItemType;
	public int						_rewardItemValue;
	public int						_rewardMax;
	public int						_exploreCountMax;
	public int						_exploreStat;
	public int						_tileOpenStat;
	public int						_exploreFortStat;
	public int						_exploreFortSeedSum;
	public int						_exploreEssensProductionStat;
	public int						_exploreEssenceSeedSum;

	public string					_folder;
	public string					_atlas;
	public string					_image;

	public List< int >				_groupTileList			= new List< int >();
	public List< int >				_exploreTileList		= new List< int >();
	public List< int >				_exploreBonusJob		= new List< int >();
	public List< int >				_openTile				= new List< int >();
	public List< int >				_exploreFort			= new List< int >();
	public List< int >				_exploreFortSeed		= new List< int >();
	public List< int >				_exploreEssensProduction= new List< int >();
	public List< int >				_exploreEssensProductionSeed		= new List< int >();

	/// <summary>
	/// Scans _exploreBonusJob linearly and returns true at the first equal id; an empty list gives
	/// false. Example: list [3, 7] with jobId 7 gives true, and jobId 5 gives false.
	/// </summary>
	public bool isBonusJob(int jobId)
	{
		foreach (int id in _exploreBonusJob)
		{
			if (id == jobId)
				return true;
		}

		return false;
	}
}
