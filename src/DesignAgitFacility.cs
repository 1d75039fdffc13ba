/*
 * Plain data record for one buildable facility: build requirements and limits such as maximum
 * builds and required town grade, work, tool and build-item reward settings, points gained, a
 * skill id and an image path. It has no behavior, and every collection starts empty rather than
 * null, so readers can iterate them without a null check as long as the field is not reassigned.
 */
using System.Collections.Generic;

public class DesignAgitFacility
{
	public int					_id;
	public int					_type;
	public int					_name;

	public int					_canBuild					= 0;
	public int					_needItemValue				= 0;
	public int					_needJobStat				= 0;

	public int					_maxAllianceCount			= 0;
	
	public int					_workCompleteTime			= 0;
	public int					_workRewardValue			= 0;

	public int					_needToolItemValue			= 0;
	public int					_toolRewardValue			= 0;

	public int					_buildItemRewardValue		= 0;

	public int					_canMaxBuild				= 0;
	public int					_needTownGrade				= 0;

	public bool					_canDemolish				= false;

	public int					_facilityActivationTime		= 0;

	public string				_folder						= null;
	public string				_atlas						= null;
	public string				_image						= null;

	public int					_description				= 0;
	public int					_skillId					= 0;

	public int					_workGetPoint				= 0;
	public int					_toolGetPoint				= 0;
	public int					_buildItemGetPoint			= 0;

	public List< int >			_needToolItemType			= new List< int >();
	/// <summary>
	/// Each item type can appear only once here: a second Add with the same key throws, while
	/// indexer assignment overwrites the earlier value.
	/// </summary>
	public Dictionary< int, int >	_needBuildItem			= new Dictionary< int, int >();						// ItemType., ItemValue

	public Dictionary< int, int >	_workRewardItemList		= new Dictionary< int, int >();						// ItemType-ItemValue
	public Dictionary< int, int >	_toolRewardItemList		= new Dictionary< int, int >();						// ItemType-ItemValue
	public Dictionary< int, int >	_buildItemRewardItemList= new Dictionary< int, int >();						// ItemType-ItemValue
	public Dictionary< int, int >	_completeRewardItemList	= new Dictionary< int, int >();				// ItemType-ItemValue
}
