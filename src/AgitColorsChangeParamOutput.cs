/// <summary>
/// The hideout with its new emblem, and the guild after paying for it.
/// </summary>
public class AgitColorsChangeParamOutput : WWWParamOutput
{
	public AgitPramOutPutData _data = new AgitPramOutPutData();
	public GetGuildPramOutPutData _dataGuild = new GetGuildPramOutPutData();
}
