/// <summary>
/// Request body for the player's characters that support builds in the guild hideout.
/// </summary>
public class AgitFacilityBuildSupporterGetParamInput : WWWParamInput
{
	public int _guildId;
}
