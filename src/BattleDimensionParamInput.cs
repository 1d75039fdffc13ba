/// <summary>
/// Input parameters for a dimension battle simulation, adding event and dimension ids.
/// </summary>
public class BattleDimensionParamInput : BattleSimulationParamInput
{
	public int _dimensionEventID;
	public int _dimensionId;
}
