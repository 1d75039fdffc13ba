/*
 * Declares three types: the request filters for an auction listing query, the reply that repeats
 * those filters with page totals, and the per-listing record that the reply carries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GetAuctionParamInput : WWWParamInput
{
	public bool _BUY;
	public bool _isBuy;
	public byte _sort;
	public bool _isAscend;
	public byte _mainType;
	public int _type;
	public int _subType;
	public byte _grade;
	public string _search;
	public long _priceMin;
	public long _priceMax;
	public int _enchantMin;
	public int _enchantMax;
	public byte _magicType;
	public int _page;
	public int _countPerPage;
	public List<int> _searchItemIdList = new List<int>();
}
public class GetAuctionParamOutput : WWWParamOutput
{
	public bool _BUY;
	public bool _isBuy;
	public byte _sort;
	public bool _isAscend;
	public byte _mainType;
	public int _type;
	public int _subType;
	public byte _grade;
	public string _search;
	public long _priceMin;
	public long _priceMax;
	public int _enchantMin;
	public int _enchantMax;
	public byte _magicType;
	public int _page;
	public int _countPerPage;
	/// <summary>
	/// _maxPage and _count appear only in the reply; the other fields match the request filters by
	/// name.
	/// </summary>
	public int _maxPage;
	public int _count;

	public List<GetAuctionPramOutPutData> _listData = new List<GetAuctionPramOutPutData>();
}

[System.Serializable]
public class GetAuctionPramOutPutData
{
	public long _idx;
	public int _userId;
	public int _buyUserId;
	/// <summary>
	/// JsonUtility does not fill DateTime fields, so after parsing _registerTime holds its default
	/// value; the registration time arrives in _registerTimeDouble.
	/// </summary>
	public DateTime _registerTime;
	public double _registerTimeDouble;
	public int _itemId;
	public int _itemCount;
	public long _itemPrice;
	/// <summary>
	/// _itemPriceEachCount is a separate field from _itemPrice; it is parsed as sent and not
	/// computed here.
	/// </summary>
	public long _itemPriceEachCount;
	public byte _itemGrade;
	public byte _type;
	public byte _enchantLevel;
	public int _magicId;
	public int _magicClientId;
}
