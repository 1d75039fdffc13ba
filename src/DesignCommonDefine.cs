/// <summary>
/// Values shared with the design tables.
/// </summary>
public static class DesignCommonDefine
{
	/// <summary>
	/// Monster fight types (DesignMonster._fightType), in the order of the fight type filter
	/// buttons 1 to 5.
	/// </summary>
	public enum eMonsterAI
	{
		Tank = 1,
		Warrior = 2,
		Archor = 3,
		Magic = 4,
		Heal = 5,
	}

	/// <summary>
	/// Item ids the code looks up by name. ECHOES is the money (gold, item 1) a field boss
	/// charges per fight in its _needFightItemList.
	/// </summary>
	public enum itemId
	{
		ECHOES = 1,
	}
}
