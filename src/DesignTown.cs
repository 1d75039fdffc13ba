/*
 * Plain data row for a town grade, holding its facility cap, sprite names, requirements for honor,
 * industry and upgrade points, and items needed for a change.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignTown
{
	public int _index;
	public byte _type;
	public int _name;
	public int _grade;
	public short _maxFacility;
	public int _characterEquipment;
	public string _folder;
	public string _atlas;
	public string _image;
	public int _needIndustry;
	public int _needHonor;
	public int _needUpgradePoint;
	public Dictionary<int,int> _needChangeItemList = new Dictionary<int, int>();
}
