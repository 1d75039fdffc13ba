/*
 * Plain data row with a type, a level and the items needed to reach that extend level.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignDungeonExtend
{
	public int _index;
	public int _type;
	public int _level;
	public Dictionary<int,int> _needItemList = new Dictionary<int, int>();
}
