/// <summary>
/// Request body for the running facilities of the player's own guild hideout.
/// </summary>
public class AgitFacilityActiveGetParamInput : WWWParamInput
{
	public int _guildId;
}
