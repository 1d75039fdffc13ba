/// <summary>
/// Response flag: true when the guild hideout has a stopped facility.
/// </summary>
public class AgitFacilityDeactiveGetParamOutput : WWWParamOutput
{
	public bool _isExist;
}
