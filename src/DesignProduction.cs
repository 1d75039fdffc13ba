/*
 * Plain data row for one production recipe, holding its output item and value, requirements,
 * limit, fuel penalty and needed items.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignProduction
{
	public int _index;
	public int _level;
	public int _productionType;
	public int _productionItem;
	public int _productionItemValue;
	public int _needIndustry;
	public int _limitCount;
	public int _fuelPenalty;
	public Dictionary<int,int> _needItemList = new Dictionary<int, int>();
}
