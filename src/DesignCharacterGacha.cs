/*
 * Plain data row describing one character gacha offer. It holds a start and end time, price and
 * sale type, group ids and step fields, and has no behavior of its own.
 */
using UnityEngine;
using System;

public class DesignCharacterGacha
{
	public int _index;
	public DateTime _startTime;
	public DateTime _endTime;
	public int _order;
	public int _saleType;
	public int _price;
	public int _freeSaleCoolTime;
	public int _name;
	public int _longDescription;
	public int _gachaGroupId;
	public int _gachaCount;
	public int _lastGachaGroupId;
	public string _buttonUrl;
	public string _bannerUrl;
	public int _stepGroup;
	public int _step;
	public int _stepCompleteValue;
	public int _limitCount;
	public int _groupId;
}
