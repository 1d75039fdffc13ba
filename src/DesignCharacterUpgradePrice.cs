/*
 * Plain data row giving an upgrade price for a job grade and level.
 */
using UnityEngine;

public class DesignCharacterUpgradePrice
{
	public int _index;
	public int _jobGrade;
	public int _level;
	public int _upgradePrice;
}
