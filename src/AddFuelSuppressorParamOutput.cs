/*
 * Suppressor fuel response: the suppressor's new state and the items left after spending.
 */
using System.Collections.Generic;

public class AddFuelSuppressorParamOutput : WWWParamOutput
{
	public SuppressorData _data = new SuppressorData();
	public List<Item> _itemList = new List<Item>();
}
