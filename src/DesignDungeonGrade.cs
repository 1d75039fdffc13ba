/*
 * Plain data row for a dungeon grade, holding repair price bounds, a visit fee, sprite asset names
 * and invasion monster grade bounds.
 */
using UnityEngine;

public class DesignDungeonGrade
{
	public int _index;
	public int _name;
	public int _maxExtend;
	public int _repairPriceMin;
	public int _repairPriceMax;
	public int _visitFee;
	public string _nameLabel;
	public string _folder;
	public string _atlas;
	public string _image;
	public byte _invasionMonsterGradeMin;
	public byte _invasionMonsterGradeMax;
}
