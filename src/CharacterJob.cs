/// <summary>
/// Values of the character job table: the job group (DesignCharacterJob._type) and job grade
/// (DesignCharacterJob._jobGrade).
/// </summary>
public static class CharacterJob
{
	public enum Type
	{
		NONE = 0,
		BATTLE = 1,		// 전투
		SEARCH = 2,		// 탐험
		MANAGEMENT = 3,	// 행정
	}

	public enum Grade
	{
		UNIQUE = 4,
		LEGENDARY = 5,
	}
}
