/*
 * Holds the stat bonuses for one monster id at one grade, plus empty needed-item type and value
 * lists.
 */
using System.Collections.Generic;

public class DesignMonsterEnchant
{
	public int _monsterId;
	public byte _grade;
	public int _plusHp;
	public int _plusAttack;
	public int _plusAttack_m;
	public int _plusDefense;

	public List<int> _needItemTypeList = new List<int>();
	public List<int> _needItemValueList = new List<int>();
}
