/// <summary>
/// Values of the design tables' attack type columns.
/// </summary>
public static class DefineHelper
{
	/// <summary>
	/// _attackType of characters and monsters: 1 is melee (physical attack).
	/// </summary>
	public enum eATTACKTYPE
	{
		Melee = 1,
	}
}
