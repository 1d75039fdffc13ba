using System.Collections.Generic;

/// <summary>
/// The alchemy facility after the fuel is added, and the items left of what was spent.
/// </summary>
public class AddFuelAlchemyFacilityParamOutput : WWWParamOutput
{
	public GetTownPramOutPutData _data = new GetTownPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}
