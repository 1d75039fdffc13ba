/*
 * Request and response data for a dimension cube battle. The input names the cube by day of week
 * and level. The output echoes that pair and adds cube AP, a completed day and three item lists,
 * which WWWBattleDimensionCube.Ack copies into game data.
 */
using System;
using System.Collections.Generic;

public class BattleDimensionCubeParamInput : BattleSimulationParamInput
{
	public DayOfWeek _dayOfWeek;
	public short _level;
	
	public BattleDimensionCubeParamInput()
	{} // constructor

} // class BattleDimensionCubeParamInput 

public class BattleDimensionCubeParamOutput : BattleSimulationParamOutput
{
	public DayOfWeek _dayOfWeek;
	public short _level;
	public int _dimensionCubeAP;
	public int _completeDimensionCubeDay;

	public List<Item> _itemList = new List<Item>();
	public List<Item> _rewardList = new List<Item>();
	public List<Item> _randomRewardList = new List<Item>();

	public BattleDimensionCubeParamOutput()
	{} // constructor

} // class BattleDimensionCubeParamOutput 
