/// <summary>
/// Request body for raising the hideout to the next town level (_townId is that town's index).
/// </summary>
public class AgitExtendParamInput : WWWParamInput
{
	public int _guildId;
	public int _townId;
}
