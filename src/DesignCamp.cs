/*
 * Plain data row pairing an index with a name id, with no behavior.
 */
using UnityEngine;

public class DesignCamp
{
	public int _index;
	public int _name;
}
