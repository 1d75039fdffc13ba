/*
 * Holds one world area's requirements, explore settings, monster and buff lists and reward maps as
 * public fields. It adds two small helpers: one reports whether the area has defending monsters,
 * and one returns the world sprite atlas.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignWorld
{
	// _rewardItemList key of the reputation (honor) reward item.
	public enum RewardType
	{
		Reputation = 5,
	}

	public int _index;
	public int _name;
	public int _grade;
	public short _type;
	public short _group;
	public string _imgae;
	public int _extent;
	public int _rugged;
	public int _dangerous;
	public int _extentValue;
	public int _ruggedValue;
	public int _dangerousValue;
	public int _needHonor;
	public int _needIntimacyType;
	public int _needIntimacyValue;
	public int _needExplorePoint;
	public int _needIntimacyPoint1;
	public int _needIntimacyPoint2;
	public int _needIntimacyPoint3;
	public int _needIntimacyPoint4;
	public int _randomExploreType;
	public int _exploreMinTurn;
	public int _needMobilityStat;
	public int _needProduce;
	public int _needTransport;
	public int _needExcavate;
	public int _recommendItem;
	public int _suppressorBuildPrice;
	public List<int> _openAreaList = new List<int>();
	public List<int> _defenseMonsterList = new List<int>();
	public List<int> _buffSkillList = new List<int>();
	public Dictionary<int, int> _needFightItemList = new Dictionary<int, int>();
	public Dictionary<int, int> _exploreNeedItemList = new Dictionary<int, int>();
	public Dictionary<int, int> _rewardItemList = new Dictionary<int, int>();
	public List<int> _needSuppressorValueList = new List<int>();
	public List<int> _suppressorBoostPriceList = new List<int>();

	/// <summary>
	/// True exactly when _defenseMonsterList has at least one entry. An empty list means no
	/// defense.
	/// </summary>
	public bool IsMonsterDefense()
	{
		return (this._defenseMonsterList.Count > 0) ? true : false;
	}

	/// <summary>
	/// Always returns the same fixed atlas, whatever this row holds.
	/// </summary>
	public UIAtlas GetWorldAtlas()
	{
		return ResManager.GetAtlas("World/Atlas/", "Prefab_World_Atlas_1");
	}
}
