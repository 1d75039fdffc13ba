/*
 * Plain data holder pairing a count with a skill id.
 */
using UnityEngine;

public class DesignDimensionAdvantage
{
	public int _count;
	public int _skillID;
}
