using System.Collections.Generic;

/// <summary>
/// The facility and the player's support after it, and the items changed by giving.
/// </summary>
public class AgitFacilityBuildSupportParamOutput : WWWParamOutput
{
	public AgitFacilityPramOutPutData _data = new AgitFacilityPramOutPutData();
	public AgitFacilitySupportPramOutPutData _dataSupport = new AgitFacilitySupportPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}
