/*
 * Input carries a collection id; output lists the reward items returned.
 */
using UnityEngine;
using System.Collections.Generic;


public class CollectionRewardParamInput : WWWParamInput
{
	public int		_collectionId;
}

public class CollectionRewardParamOutput : WWWParamOutput
{
	public List<Item> _itemList = new List<Item>(); 
}
