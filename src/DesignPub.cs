/*
 * Plain data row for one pub level, holding its slot count, reset time and gacha group id.
 */
using UnityEngine;

public class DesignPub
{
	public int _index;
	public int _level;
	public int _slot;
	public int _resetTime;
	public int _gachaGroupId;
}
