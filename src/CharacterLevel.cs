/// <summary>
/// Character level bounds.
/// </summary>
public static class CharacterLevel
{
	public enum Id
	{
		Min = 1,
	}
}
