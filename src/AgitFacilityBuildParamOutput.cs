/// <summary>
/// The new facility, and the guild after paying its medals.
/// </summary>
public class AgitFacilityBuildParamOutput : WWWParamOutput
{
	public AgitFacilityPramOutPutData _data = new AgitFacilityPramOutPutData();
	public GetGuildPramOutPutData _dataGuild = new GetGuildPramOutPutData();
}
