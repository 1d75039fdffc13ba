/// <summary>
/// Request body for building a facility of the kind _facilityId in a hideout slot.
/// </summary>
public class AgitFacilityBuildParamInput : WWWParamInput
{
	public int _guildId;
	public short _slot;
	public byte _direction;
	public int _facilityId;
}
