/*
 * Plain record for one essence production: level and share limits, item and stat needs, production
 * counts and times, output item, animation and blockade. Unlike DesignEventEssenceProduction, it
 * has no honor, search, seed, scenario or image fields.
 */
using System.Collections.Generic;

public class DesignNewEssenceProduction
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
}
