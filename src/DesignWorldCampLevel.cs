/*
 * World camp level table: for one id, a Level per int key with explore time, item count, inventory
 * and required items.
 */
using System.Collections.Generic;

public class DesignWorldCampLevel
{
	public class Level
	{
		public int						_exploreTime		= 0;
		public int						_exploreItemCount	= 0;
		public int						_inventory			= 0;
		public Dictionary< int, int >	_needItemList		= new Dictionary< int, int >();
	}

	public int						_id						= 0;
	public Dictionary< int, Level >	_levelList				= new Dictionary< int, Level >();
}
