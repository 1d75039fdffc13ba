/// <summary>
/// Fight constants: the attack kind of a unit (getAttackType()).
/// </summary>
public static class eFightType
{
	public enum eFT_AttackType
	{
		physical = 1,
	}
}
