/*
 * Battle input naming an event dungeon by _dungeonIdx along with the enemy monster ids, and its
 * output, which echoes the dungeon plus a _notExists flag.
 */
using System.Collections.Generic;
using LitJson;

public class BattleDungeonEventAttackedParamInput : BattleSimulationParamInput
{
    public long _dungeonIdx;
    public List<int> _enemyMonsterIDList = new List<int>();

    public BattleDungeonEventAttackedParamInput()
    { } // constructor
}

public class BattleDungeonEventAttackedParamOutput : BattleSimulationParamOutput
{
    public long _dungeonIdx;
    public bool _notExists;

    public BattleDungeonEventAttackedParamOutput()
    {} // constructor
}
