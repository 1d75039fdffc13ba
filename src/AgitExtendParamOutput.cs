/// <summary>
/// The hideout after the level up, and the guild after paying for it.
/// </summary>
public class AgitExtendParamOutput : WWWParamOutput
{
	public AgitPramOutPutData _data = new AgitPramOutPutData();
	public GetGuildPramOutPutData _dataGuild = new GetGuildPramOutPutData();
}
