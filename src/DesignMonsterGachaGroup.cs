/*
 * Plain data row linking a monster gacha group to a monster id and seed.
 */
using UnityEngine;

public class DesignMonsterGachaGroup
{
	public int _index;
	public int _groupId;
	public int _monsterId;
	public int _monsterSeed;
}
