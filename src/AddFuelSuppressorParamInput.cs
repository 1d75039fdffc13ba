using System.Collections.Generic;

/// <summary>
/// The suppressor and the items put into it as fuel.
/// </summary>
public class AddFuelSuppressorParamInput : WWWParamInput
{
	public long _idx;
	public int _suppressorId;
	public List<Item> _listData = new List<Item>();
}
