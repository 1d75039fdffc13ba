/// <summary>
/// Boss battle request: simulation input plus the boss, its finder and the last party slot.
/// </summary>
public class BattleBossMonsterParamInput : BattleSimulationParamInput
{
	public long _bossIdx;
	public int _bossId;
	public int _finderUserId;
	public byte _lastPartySlot;
}
