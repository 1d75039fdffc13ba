using System;
using System.Collections.Generic;

using UnityEngine;

public class SellAuctionParamInput : WWWParamInput
{
	/// <summary>
	/// True marks a buy order, false a sale. The output echoes the same fields.
	/// </summary>
	public bool _BUY                = false;
    public long _itemIdx            = 0;
    public int _itemId              = 0;
    public int _itemCount           = 0;            
    public byte _mainType           = 0;
    public int _type                = 0;
    public int _subType             = 0;
    public byte _enchantLevel       = 0;
    public int _magicId             = 0;
	public int _magicClientId       = 0;            
	public long _price	            = 0;
}

public class SellAuctionParamOutput : WWWParamOutput
{
	public bool _BUY                        = false;
	public long _itemIdx                    = 0;                  
	public int _itemId                      = 0;
	public int _itemCount                   = 0;
	public byte _mainType                   = 0;
	public int _type                        = 0;
	public int _subType                     = 0;
    public byte _enchantLevel               = 0;
	public int _magicId                     = 0;
	public int _magicClientId               = 0;
    public long _price                      = 0;
	public long _gold                       = 0;
	public int _cash                        = 0;
	public int _eventCash                   = 0;
	public short _auctionActionPoint        = 0;
	public DateTime _auctionActionPointUpdateTime   = DateTime.MinValue;
	/// <summary>
	/// Milliseconds since 1970. The DateTime field above is meant to be filled from this value.
	/// </summary>
	public double _auctionActionPointUpdateTimeDouble	= 0;

	public List<Item> _itemList		= new List<Item>();
}
