/*
 * Holds the stat bonuses a character id gets at one enchant grade, the character grade needed for
 * it, and two lists of needed item types and values that start empty.
 */
using System.Collections.Generic;

public class DesignCharacterEnchant
{
	public int _characterId;
	public byte _grade; //강화레벨
	public int _needCharacterGrade;	// 필요캐릭터 등급.
	public int _plusHp;
	public int _plusAttack;
	public int _plusAttack_m;
	public int _plusDefense;
	public int _plusMobility;
	public int _plusLucky;
	public int _plusSearch;
	public int _plusProduce;
	public int _plusExcavate;
	public int _plusTransport;

	public List<int> _needItemTypeList = new List<int>();
	public List<int> _needItemValueList = new List<int>();
}
