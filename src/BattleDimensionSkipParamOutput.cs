/*
 * Request and response data for skipping dimension tower battles. The input carries the floor, the
 * chosen characters by index and by id, and a skip count. The output returns currencies, AP with
 * its refill time as milliseconds in _apTimeDouble, rewards, and honor and industry point totals,
 * which WWWBattleDimensionSkip.Ack applies to game data.
 */
using System;
using System.Collections.Generic;
using LitJson;


public class BattleDimensionSkipParamInput : WWWParamInput
{
	public int _dimensionEventID;
	public int _dimensionId;
	public List<long> _charIdxList = new List<long>();
	public List<int> _charIdList = new List<int>();
	public short _skipCount;
	
	public BattleDimensionSkipParamInput()
	{} // constructor
}

public class BattleDimensionSkipParamOutput : WWWParamOutput
{
	public int _dimensionEventID;
	public int _dimensionId;
	public short _skipCount;
	public long _gold;
	public int _cash;
	public int _eventCash;
	public short _actionPoint;
	public int _bonusType;
	public long _bonusValue;
	public List<BattleCharacterBonusData> _bonusCharacterValue = new List<BattleCharacterBonusData>();
	public List<Item> _itemList = new List<Item>();
	public List<Item> _rewardList = new List<Item>();
	public short _leftAP;
	/// <summary>
	/// Ack overwrites this with a value built from _apTimeDouble after parsing.
	/// </summary>
	public DateTime _apTime;
	public double _apTimeDouble;
	// honor
	public int _getHonorPoint;
	public int _maxHonorPoint;
	public int _curHonorPoint;
	public int _getEventBonusHonorPoint;

    public BattleDimensionSkipParamOutput()
	{} // constructor
    public int _getIndustryPoint;
    public int _curIndustryPoint;
    public int _maxIndustryPoint;
}
