/*
 * Plain data row pairing an index with a name id.
 */
using UnityEngine;

public class DesignMonsterSize
{
	public int _index;
	public int _name;
}
