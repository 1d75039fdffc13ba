/// <summary>
/// Boss battle result: simulation output plus the boss, its finder, gold and HP.
/// </summary>
public class BattleBossMonsterParamOutput : BattleSimulationParamOutput
{
	public long _bossIdx;
	public int _bossId;
	public int _finderUserId;
	public long _gold;
	public long _hp;
}
