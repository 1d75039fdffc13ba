/// <summary>
/// Fragment battle input names the event, the stage and a per-buff on/off list. The output, read by
/// WWWBattleDimensionFragment.Ack, echoes the event and stage and adds gold, changed items and
/// rewards.
/// </summary>
public class BattleDimensionFragmentParamInput : BattleSimulationParamInput
{
    public int _fragmentEventID;
    public short _stage;
    public System.Collections.Generic.List<bool> _activeBuff = new System.Collections.Generic.List<bool>();
    
    public BattleDimensionFragmentParamInput()
    {} // constructor
}
public class BattleDimensionFragmentParamOutput : BattleSimulationParamOutput
{
    public int _fragmentEventID;
    public short _stage;
    public long _gold;
    public System.Collections.Generic.List<Item> _itemList = new System.Collections.Generic.List<Item>();
    public System.Collections.Generic.List<Item> _rewardList = new System.Collections.Generic.List<Item>();
    
    public BattleDimensionFragmentParamOutput()
    {} // constructor
}
