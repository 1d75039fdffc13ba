/*
 * Plain data row pairing a maximum range value with a table name string.
 */
using UnityEngine;

public class DesignItemMagicRange
{
	public int _rangeMax;
	public string _table;
}
