/*
 * Request payload naming a world, a trade center, a production id and a craft count.
 */
using UnityEngine;

public class BuyTradeCenterParamInput : WWWParamInput
{
	public int _worldId;
	public long _tradeCenterIdx;
	public int _tradeCenterId;
    public int _productionId;
    public int _craftCount;
};
