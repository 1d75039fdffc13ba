/*
 * Plain data row linking an item gacha group to an item id and seed.
 */
using UnityEngine;

public class DesignItemGachaGroup
{
	public int _index;
	public int _groupId;
	public int _itemId;
	public int _itemSeed;
}
