/*
 * Plain record for one event essence production: level and share limits, needs, production counts
 * and times, output item, honor and search needs, seed, scenario and image paths. It repeats most
 * of DesignEventEssenceInvite's fields but has no defense monster list and no after-battle
 * scenario.
 */
using System.Collections.Generic;

public class DesignEventEssenceProduction
{
	public int							_id							= 0;
	public int							_name						= 0;

	public int							_level						= 0;		// Level
	public int							_maxShare					= 0;		// MaxShare

	public int							_maxCurrentShare			= 0;
	public int							_needItemValue				= 0;
	public int							_needStat					= 0;
	public int							_makeCount					= 0;
	public int							_makeFirstTime				= 0;
	public int							_makeTime					= 0;
	public int							_makeItemType				= 0;
	public int							_makeItemValue				= 0;
	public string						_animation					= null;
	public List< int >					_needItemGrade				= new List< int >();
	public int							_blockade					= 0;

	// Scenario - 명예
	public int							_needHonor					= 0;
	public int							_maxHonor					= 0;
	public int							_needSearch					= 0;
	public int							_seed						= 0;
	public int							_scenario					= 0;

	public string						_folder						= null;
	public string						_atlas						= null;
	public string						_image						= null;
}
