/// <summary>
/// Request body for removing a hideout facility.
/// </summary>
public class AgitFacilityDestroyParamInput : WWWParamInput
{
	public long _idx;
	public int _guildId;
	public int _facilityId;
}
