/*
 * Plain data row mapping a stat type and star count to a value.
 */
using UnityEngine;

public class DesignDungeonStat
{
	public enum StatType
	{
		Size = 1,
		Style,
		Resource,
		Relic,
	}

	public int _index;
	public DesignDungeonStat.StatType _statType;
	public int _star;
	public int _value;
}
