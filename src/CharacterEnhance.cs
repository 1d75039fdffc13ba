/// <summary>
/// Damage kind of a character (DesignCharacter._attackType): 1 physical, otherwise magic.
/// </summary>
public static class CharacterEnhance
{
	public enum DmgType
	{
		PHYSICS = 1,
	}
}
