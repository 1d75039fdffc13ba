/// <summary>
/// Request body for supporting a facility build with a character (_charIdx), an equipment item
/// (_itemIdx and its look) or materials (_itemId, _itemCnt); the unused fields are 0.
/// </summary>
public class AgitFacilityBuildSupportParamInput : WWWParamInput
{
	public long _idx;
	public int _guildId;
	public short _slot;
	public int _facilityId;
	public long _charIdx;
	public long _itemIdx;
	public int _itemId;
	public long _itemCnt;
	public byte _enchantLevel;
	public int _magicId;
	public int _magicClientId;
	public bool _isAttribution;
}
