/// <summary>
/// Job group of DesignCharacterJob._type: MagicGirl is the exploring job (mobility and luck).
/// </summary>
public enum JOB_TYPE
{
	MagicGirl = 2,
}
