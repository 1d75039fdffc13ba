using System.Collections.Generic;

/// <summary>
/// Parallel lists: the facility idx and the character idx supporting its build.
/// </summary>
public class AgitFacilityBuildSupporterGetParamOutput : WWWParamOutput
{
	public List<long> _facilityIdxList = new List<long>();
	public List<long> _charIdxList = new List<long>();
}
