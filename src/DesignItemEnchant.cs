/*
 * Plain data row for one enchant level of an item. It holds a success rate, auction price bounds,
 * skill functions, required items and skill ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignItemEnchant
{
	public int _itemId;
	public byte _enchantLevel;
	public short _successRate;
	public long _auctionValue;
	public long _auctionMin;
	public long _auctionMax;
	public List<DesignSkillFunction> _functionList = new List<DesignSkillFunction>();
	public Dictionary<int,int> _needItemList = new Dictionary<int, int>();
	public List<int> _skillList = new List<int>();
}
