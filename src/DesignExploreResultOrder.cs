/*
 * Plain record: an id, a seed and an ordered list of integers.
 */
using System;
using System.Collections.Generic;

public class DesignExploreResultOrder
{
	/// <summary>
	/// Members after None take the implicit values 1 through 8, so Max equals 9.
	/// </summary>
	public enum Type
	{
		None = 0,
		RumorMonster,
		SpecialDungeon,											// Special Dungeon ID.
		Rumordungeon,
		Monster ,
		Dungeon,
		Essence,
		Sanctum,
		SanctumInvite,
		Max
	};

	public int					_id;
	public int					_seed;

	public List<int>			_exploreResultOrder = new List<int>();

}
