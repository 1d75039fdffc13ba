/// <summary>
/// The facility and the player's support of it.
/// </summary>
public class AgitFacilityGetParamOutput : WWWParamOutput
{
	public AgitFacilityPramOutPutData _data = new AgitFacilityPramOutPutData();
	public AgitFacilitySupportPramOutPutData _dataSupport = new AgitFacilitySupportPramOutPutData();
}
