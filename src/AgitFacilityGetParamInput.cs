/// <summary>
/// Request body for one hideout facility, named by its index, guild, slot and kind.
/// </summary>
public class AgitFacilityGetParamInput : WWWParamInput
{
	public long _idx;
	public int _guildId;
	public short _slot;
	public int _facilityId;
}
