/*
 * Required items and explore point for one guard post at one level.
 */
using System.Collections.Generic;

public class DesignGuardPostLevel
{
	public int						_guardPostId;
	public short					_level;
	public int						_explorePoint;

	public Dictionary< int, int >	_needItemList			= new Dictionary< int, int >();
}
