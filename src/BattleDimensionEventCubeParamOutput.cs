using System;
using System.Collections.Generic;

/// <summary>
/// Request for an event cube battle at a chosen level.
/// </summary>
public class BattleDimensionEventCubeParamInput : BattleSimulationParamInput
{
    public short _level;

    public BattleDimensionEventCubeParamInput()
    { } // constructor

} // class BattleDimensionEventCubeParamInput 

/// <summary>
/// Event cube result, with AP state and a last-played level. Times come both as DateTime and as a
/// double, and the client reads the double form.
/// </summary>
public class BattleDimensionEventCubeParamOutput : BattleSimulationParamOutput
{
    public short _level;
    public DateTime _lastUpdateTime;  /// 차원 큐브 AP 충전 시간
    public double _lastUpdateTimeDouble;  /// 차원 큐브 AP 충전 시간
    public short _lastLevel;  /// 마지막으로 플레이한 단계

    public GetDimensionPramOutPutData.DimensionAPInfo _APInfo = new GetDimensionPramOutPutData.DimensionAPInfo();  /// 차원 큐브 AP 정보

    public List<Item> _itemList = new List<Item>();
    public List<Item> _rewardList = new List<Item>();
    public List<Item> _randomRewardList = new List<Item>();

    public BattleDimensionEventCubeParamOutput()
    { } // constructor

} // class BattleDimensionEventCubeParamOutput 
