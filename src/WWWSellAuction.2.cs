/*
 * Declares the request and reply shapes for an auction sale; the input adds no fields to
 * WWWParamInput, and the reply carries the item, currencies and auction action point state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class SellAuctionParamInput : WWWParamInput
{
}

public class SellAuctionParamOutput : WWWParamOutput
{
	public int _itemId;
	public long _itemIdx;
	public bool _BUY;
	public List<Item> _itemList = new List<Item>();
	public long _gold;
	public int _cash;
	public int _eventCash;
	public short _auctionActionPoint;
	public double _auctionActionPointUpdateTimeDouble;
	public DateTime _auctionActionPointUpdateTime;
}
//경매장 판매.SellAuction
///////////////////////////////////////////////////////////////////////////////////
