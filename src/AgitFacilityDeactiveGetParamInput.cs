/// <summary>
/// Request body asking whether the player's guild hideout has a facility that stopped.
/// </summary>
public class AgitFacilityDeactiveGetParamInput : WWWParamInput
{
	public int _guildId;
}
