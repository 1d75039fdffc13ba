/*
 * Request and response shapes for the essence-occupation battle call: the input names a world and
 * an essence user id, and the output carries the resulting gold, essence gain, essence, world data
 * and items.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleOccupyEssenceParamInput : BattleSimulationParamInput
{
    public int _essenceUserId;
    public long _worldIdx;
    public int _worldId;
}

public class BattleOccupyEssenceParamOutput : BattleSimulationParamOutput
{
    public long _worldIdx;
    public int _worldId;
    public long _gold;
    public long _getEssence;
    public Essence _essence = new Essence();
    public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
    public List<Item> _itemList = new List<Item>();
}
