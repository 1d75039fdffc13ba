/// <summary>
/// Dimension tower battle result read by WWWBattleDimension.Ack, which looks up the floor by
/// _dimensionId and copies gold and item changes into game data.
/// </summary>
public class BattleDimensionParamOutput : BattleSimulationParamOutput {
	public int _dimensionEventID;
	public int _dimensionId;
	public long _gold;
	public System.Collections.Generic.List<Item> _itemList = new System.Collections.Generic.List<Item>();
	public System.Collections.Generic.List<Item> _rewardList = new System.Collections.Generic.List<Item>();
	
	public BattleDimensionParamOutput()
	{} // constructor
}
