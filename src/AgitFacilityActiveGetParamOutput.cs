/*
 * Response holding the guild hideout's running facilities, one entry per facility.
 */
using System.Collections.Generic;

public class AgitFacilityActiveGetParamOutput : WWWParamOutput
{
	public List<AgitFacilityPramOutPutData> _data = new List<AgitFacilityPramOutPutData>();
}
