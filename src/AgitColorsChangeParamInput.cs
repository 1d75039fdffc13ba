/// <summary>
/// Request body for the hideout's emblem: the hideout data with the chosen look, pattern and COA.
/// </summary>
public class AgitColorsChangeParamInput : WWWParamInput
{
	public AgitPramOutPutData _data = new AgitPramOutPutData();
}
