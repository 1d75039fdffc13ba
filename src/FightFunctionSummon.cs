/*
 * Spawns a monster from the design table onto the target object's side. It is positioned ahead of
 * the caster by an offset but not past the nearest living enemy edge. isConditionCheck gates the
 * summon: the caster's size must be at least the monster's size, and its living summons from this
 * design function must number fewer than valueList[2]. action builds the unit, gives it a new slot
 * and the computed x, and records it in the caster's _dicSummonList under the design function
 * index, which GetSummonCount reads. valueList holds: [0] monster id, [1] x offset, [2] maximum
 * alive.
 */
using System;
using System.Collections.Generic;
public class FightFunctionSummon : BaseFightFunction
{
    public FightFunctionSummon()
    {
    }

    public override bool init(BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction)
    {
        return base.init(baseSkill, battleObj, designFightFunction);
    }

    public override bool action(decimal time)
    {
        base.action(time);
        if (this._format == null)
        {
            return false;
        }
        DesignMonster summonMonster = this.GetSummonMonster();
        decimal posX = this.GetPosX(this._battleObj, summonMonster);
        bool isCritical = Battle.isCritical(time, this._battleObj);
        if (isCritical)
        {
            this._format._value2 = 1;
        }
        BattleObject battleObject = new BattleObject();
        Monster monster = new Monster();
        // Only positive table levels override; otherwise the new Monster keeps its own defaults.
        if (summonMonster._enchantLevel > 0)
        {
            monster._enchantLevel = summonMonster._enchantLevel;
        }
        if (summonMonster._skillLevel > 0)
        {
            monster._skill1EnchantLevel = summonMonster._skillLevel;
            monster._skill2EnchantLevel = summonMonster._skillLevel;
            monster._skill3EnchantLevel = summonMonster._skillLevel;
            monster._skill4EnchantLevel = summonMonster._skillLevel;
            monster._skill5EnchantLevel = summonMonster._skillLevel;
        }
        battleObject._data = monster;
        // Set on the data before initialize is called.
        battleObject._data._designId = summonMonster._index;
        // Joins the target object's player list before initialize and initializePosition run.
        this._targetObject._player._battleObjectList.Add(battleObject);
        int count = this._targetObject._player._battleObjectList.Count;
        battleObject.initialize(this._targetObject._player._battle._battleType, this._targetObject._player);
        // `_maxSlot += 1` evaluates to the incremented value, and the fourth argument then reads
        // the updated field, so both receive the same new slot. For example, 5 becomes 6 for both
        // arguments.
        battleObject.initializePosition(this._targetObject._player, (!this._targetObject._isPlayer1) ? 2 : 1, this._targetObject._player._maxSlot += 1, this._targetObject._player._maxSlot);
        // Overrides the x that initializePosition set.
        battleObject._pos.x = posX;
        battleObject._isSummon = true;
        battleObject._isAdditionObject = true;
        // Start and end are both the current battle time.
        battleObject._moveStartTime = this._targetObject._player._battle._time;
        battleObject._moveEndTime = this._targetObject._player._battle._time;
        this._format._actionObject = BattleObject.Copy(this._battleObj, 0);
        this._format._objectList.Add(BattleObject.Copy(battleObject, 0));
        // Registered under the caster's dictionary even though the unit joins the target object's
        // player list.
        this.AddSummonCount(battleObject);
        return true;
    }

    public long GetSummonIndex()
    {
        return this._designFightFunction._index;
    }

    /// <summary>
    /// Counts only non-null, living entries. Dead summons stay in the list and are skipped.
    /// </summary>
    public int GetSummonCount(decimal time)
    {
        int aliveCount = 0;
        long summonIndex = this.GetSummonIndex();
        List<BattleObject> summonList = null;
        if (this._battleObj._dicSummonList.TryGetValue(summonIndex, out summonList))
        {
            for (int i = 0; i < summonList.Count; i++)
            {
                BattleObject battleObject = summonList[i];
                if (battleObject != null)
                {
                    if (!battleObject.isDeath(time))
                    {
                        aliveCount++;
                    }
                }
            }
        }
        return aliveCount;
    }

    public bool AddSummonCount(BattleObject addObj)
    {
        long summonIndex = this.GetSummonIndex();
        List<BattleObject> summonList = null;
        // The list for an index is created on its first summon.
        if (!this._battleObj._dicSummonList.TryGetValue(summonIndex, out summonList))
        {
            summonList = new List<BattleObject>();
            this._battleObj._dicSummonList.Add(summonIndex, summonList);
        }
        summonList.Add(addObj);
        return true;
    }

    public override bool isConditionCheck()
    {
        // The caster must be at least as large as the monster.
        if (this._battleObj._data.getSize() < this.GetSummonMonster()._monsterSize)
        {
            return false;
        }
        int maxAlive = (int)this._designFightFunction._valueList[2];
        int summonCount = this.GetSummonCount(this._battleObj._player._battle._time);
        // For example, a maximum of 3 allows a summon with 2 alive and refuses it with 3 alive.
        return maxAlive > summonCount;
    }

    public decimal GetPosX(BattleObject pivotObj, DesignMonster designMonster)
    {
        decimal offset = (decimal)this._designFightFunction._valueList[1];
        decimal posX = 0m;
        decimal enemyFrontX = 0m;
        decimal time = pivotObj._player._battle._time;
        List<BattleObject> enemyList = null;
        bool seeded = false;
        if (pivotObj._isPlayer1)
        {
            enemyList = pivotObj._player._battle._player2._battleObjectList;
            // The opposing list must not be empty; element 0 is the fallback used when no unit
            // is alive.
            enemyFrontX = pivotObj._player._battle._player2._battleObjectList[0]._pos.x - pivotObj._player._battle._player2._battleObjectList[0]._data.getSize() / 2m;
        }
        else
        {
            enemyList = pivotObj._player._battle._player1._battleObjectList;
            enemyFrontX = pivotObj._player._battle._player1._battleObjectList[0]._pos.x + pivotObj._player._battle._player1._battleObjectList[0]._data.getSize() / 2m;
        }
        // Living enemies replace the fallback. For player 1 the result is the smallest left edge;
        // for player 2 it is the largest right edge.
        for (int i = 0; i < enemyList.Count; i++)
        {
            BattleObject battleObject = enemyList[i];
            if (battleObject != null)
            {
                if (!battleObject.isDeath(time))
                {
                    if (pivotObj._isPlayer1)
                    {
                        enemyFrontX = seeded ? Math.Min(enemyFrontX, battleObject._pos.x - battleObject._data.getSize() / 2m) : battleObject._pos.x - battleObject._data.getSize() / 2m;
                        seeded = true;
                    }
                    else
                    {
                        enemyFrontX = seeded ? Math.Max(enemyFrontX, battleObject._pos.x + battleObject._data.getSize() / 2m) : battleObject._pos.x + battleObject._data.getSize() / 2m;
                        seeded = true;
                    }
                }
            }
        }
        if (pivotObj._isPlayer1)
        {
            // If the monster placed at pivot x + offset would reach past the enemy front, it goes
            // just behind that front instead. For example, pivot 100, offset 50, size 20 and front
            // 140 give 140 < 160, so posX = 140 - 10 - 1 = 129. Both branches keep at least half
            // the size from _posXMin.
            if (enemyFrontX < pivotObj._pos.x + offset + designMonster._monsterSize / 2m)
            {
                posX = Math.Max(Battle._posXMin + designMonster._monsterSize / 2m, enemyFrontX - designMonster._monsterSize / 2m - 1m);
            }
            else
            {
                posX = Math.Max(Battle._posXMin + designMonster._monsterSize / 2m, pivotObj._pos.x + offset - 1m);
            }
        }
        else if (enemyFrontX > pivotObj._pos.x - offset - designMonster._monsterSize / 2m)
        {
            posX = Math.Min(Battle._posXMax - designMonster._monsterSize / 2m, enemyFrontX + designMonster._monsterSize / 2m + 1m);
        }
        else
        {
            posX = Math.Min(Battle._posXMax - designMonster._monsterSize / 2m, pivotObj._pos.x - offset + 1m);
        }
        return posX;
    }

    public DesignMonster GetSummonMonster()
    {
        // The float id is truncated to int before the table lookup.
        int monsterId = (int)this._designFightFunction._valueList[0];
        return TableManager.Instance.GetMonster(monsterId);
    }
}
