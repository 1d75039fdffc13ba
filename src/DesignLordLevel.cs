/*
 * Lord level table: for one _lordId, a LordData per key holding a guard post need, hp, attack and
 * defense bonuses and required items.
 */
using System.Collections.Generic;

public class DesignLordLevel
{
	public class LordData
	{
		public short					_level						= 0;
		public short					_needGuardPost				= 0;
		public int						_plusHp						= 0;
		public int						_plusAttack					= 0;
		public int						_plusAttack_m				= 0;
		public int						_plusDefense				= 0;

		public Dictionary< int, int >	_needItemList				= new Dictionary< int, int >();
	}

	// Method : HONOR_LORD_ID 보고 결정합니다.
	public int						_lordId						= 0;    // Honor_Lord_Id        = 1  // 2 
	/// <summary>
	/// Nothing here ties a key to its LordData._level value.
	/// </summary>
	public Dictionary< int, LordData >	_dataList					= new Dictionary< int, LordData >();
}
