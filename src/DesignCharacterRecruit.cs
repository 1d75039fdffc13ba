/*
 * Plain data row for a recruitable character, with its sale price and a map of required items.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignCharacterRecruit
{
	public int _index;
	public int _charId;
	public int _grade;
	public int _saleItemType;
	public long _saleItemValue;
	public Dictionary<int,int> _recruitItemList = new Dictionary<int, int>();
}
