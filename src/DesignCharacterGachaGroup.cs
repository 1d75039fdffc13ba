/*
 * Plain data row linking a gacha group id to a character id and seed, with a per-grade map.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignCharacterGachaGroup
{
	public int _index;
	public int _groupId;
	public int _characterId;
	public int _characterSeed;
	public bool _pickUp;
	public Dictionary<int,int> _grade = new Dictionary<int,int>();
}
