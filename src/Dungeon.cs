/*
 * Describes one owned dungeon and derives its figures from the dungeon table row for _dungeonId.
 * Size, style, resource and relic each grow linearly with _extend, while the Max variants use the
 * grade's maximum extension instead. GetDungeonState recomputes the state from the three monster
 * slots on every call and stores it in _dungeonState.
 */
using System.Collections.Generic;

public class Dungeon
{
    public long _idx;
    public int _dungeonId;
    public short _extend;
    public long _monSlot1;
    public long _monSlot2;
    public long _monSlot3;
    public long _charSlot1;
    public int _worldId;
    public short _expeditionCount;

    public DesignDungeonState _dungeonState;
    public int _reservesRemain;
    public int _reservesLimit;

    public Dungeon()
    {
    }

    public DesignDungeon GetDesignDungeon()
    {
        return TableManager.Instance.GetDungeon(_dungeonId);
    }

    private void CalcDungeonState()
    {
        List<long> monSlotList = new List<long>();
        monSlotList.Add(_monSlot1);
        monSlotList.Add(_monSlot2);
        monSlotList.Add(_monSlot3);

        int SummonValue = 0;
        int[] SummonValues = new int[monSlotList.Count];
        int highestSummonValue = 0;

        Monster monster = null;
        DesignMonster monsterData = null;

        DesignMonsterConditionPenalty[] summonPenaltyList = new DesignMonsterConditionPenalty[monSlotList.Count];

        for (int index = 0; index < monSlotList.Count; ++index)
        {
            SummonValues[index] = 0;
            // A slot whose monster is not in the inventory counts 0 and adds nothing.
            monster = Global.Instance.GetInventory().GetMonsterData(monSlotList[index]);
            if (monster == null)
            {
                continue;
            }

            summonPenaltyList[index] = monster.GetDesignMonsterConditionPenalty(this);

            monsterData = monster.getDesignData();
            SummonValues[index] = monsterData._maxAdventurerValue;
            if (Global.Instance._GameData._inventory.isPopularMonster(monsterData._index) == true)
            {
                SummonValues[index] += monsterData._maxAdventurerPopularValue;
            }

            // The base value plus any popular bonus is scaled by the penalty in parts of 10000.
            // For example, 500 plus 100 with penalty 8000 gives 600*8000/10000 = 480; adding 0.005
            // leaves whole results unchanged after truncation.
            SummonValues[index] = (int)System.Math.Truncate((double)(SummonValues[index] * summonPenaltyList[index]._penalty) / 10000 + 0.005);
            SummonValue += SummonValues[index];
            if (highestSummonValue < SummonValues[index])
            {
                highestSummonValue = SummonValues[index];
            }
        }
        
        // The dungeon's current style is added to the slot total like a further contribution.
        int style = GetStyle();
        SummonValue += style;
        if (highestSummonValue < style)
        {
            highestSummonValue = style;
        }

        highestSummonValue = (int)(highestSummonValue * 1.3);

        int size = GetSize();
        // The total as a percentage of current size picks the state row: a total of 1200 in size
        // 1500 gives 80.
        int SummonPercent = (int)System.Math.Truncate(((double)SummonValue / size) * 100 + 0.005);

        _dungeonState = TableManager.Instance.GetDungeonState(SummonPercent);
    }

    public DesignDungeonState GetDungeonState()
    {
        CalcDungeonState();

        return _dungeonState;
    }

    public int GetSize()
    {
        DesignDungeon dungeon = GetDesignDungeon();

        // For example, size 100 with growSize 20 and _extend 2 gives 140.
        return dungeon._size + _extend * dungeon._growSize;
    }

    public int GetMaxSize()
    {
        DesignDungeon dungeon = GetDesignDungeon();
        DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(dungeon._dungeonGrade);

        // Same formula as GetSize, but uses the grade's _maxExtend in place of the current
        // _extend.
        return dungeon._size + dungeonGrade._maxExtend * dungeon._growSize;
    }

    public int GetStyle()
    {
        DesignDungeon dungeon = GetDesignDungeon();

        return dungeon._style + _extend * dungeon._growStyle;
    }

    public int GetMaxStyle()
    {
        DesignDungeon dungeon = GetDesignDungeon();
        DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(dungeon._dungeonGrade);

        return dungeon._style + dungeonGrade._maxExtend * dungeon._growStyle;
    }

    public int GetResource()
    {
        DesignDungeon dungeon = GetDesignDungeon();

        return dungeon._resource + _extend * dungeon._growResource;
    }

    public int GetMaxResource()
    {
        DesignDungeon dungeon = GetDesignDungeon();
        DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(dungeon._dungeonGrade);

        return dungeon._resource + dungeonGrade._maxExtend * dungeon._growResource;
    }

    public int GetRelic()
    {
        DesignDungeon dungeon = GetDesignDungeon();

        return dungeon._relic + _extend * dungeon._growRelic;
    }

    public int GetMaxRelic()
    {
        DesignDungeon dungeon = GetDesignDungeon();
        DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(dungeon._dungeonGrade);

        return dungeon._relic + dungeonGrade._maxExtend * dungeon._growRelic;
    }

    public bool EmptyReserves()
    {
        // A remaining reserve of zero or below counts as empty.
        return _reservesRemain <= 0 ? true : false;
    }
}
