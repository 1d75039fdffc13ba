/*
 * Pulls each target toward the caster side's front-most living unit, closing the gap between that
 * unit's leading edge and the target's near edge. The front ally is found first, then each target
 * is checked for a gap. A target with a gap gets a pull distance computed from rounded-up edges
 * and has it applied through addPull, unless its ignore_pull_enemy buffs sum above zero. Targets
 * with a gap are recorded even when a buff blocks the pull. Targets already touching or
 * overlapping the front ally are neither pulled nor recorded.
 */
using System;
using System.Collections.Generic;
public class FightFunctionPullEnemy : BaseFightFunction
{
    public FightFunctionPullEnemy()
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
        bool ignoreBuff = false;
        if (this._designFightFunction._valueList.Count > 0)
        {
            // A positive valueList[0] makes the pull disregard the target's ignore_pull_enemy
            // buffs.
            ignoreBuff = (this._designFightFunction._valueList[0] > 0f);
        }
        int pullDistance = 0;
        bool isCritical = Battle.isCritical(time, this._battleObj);
        if (isCritical)
        {
            this._format._value2 = 1;
        }
        // Seeded with the caster. For player 1 the front is the largest right edge (x + size/2);
        // for player 2 it is the smallest left edge (x - size/2). Dead units are skipped.
        BattleObject frontAlly = this._battleObj;
        foreach (BattleObject ally in this._battleObj._player._battleObjectList)
        {
            if (!ally.isDeath(time))
            {
                if (this._battleObj._isPlayer1)
                {
                    if (frontAlly._pos.x + frontAlly._data.getSize() / 2m < ally._pos.x + ally._data.getSize() / 2m)
                    {
                        frontAlly = ally;
                    }
                }
                else if (frontAlly._pos.x - frontAlly._data.getSize() / 2m > ally._pos.x - ally._data.getSize() / 2m)
                {
                    frontAlly = ally;
                }
            }
        }
        for (int i = 0; i < this._targetList.Count; i++)
        {
            BattleObject battleObject = this._targetList[i];
            bool hasGap = false;
            if (this._battleObj._isPlayer1)
            {
                // A gap exists only when the ally's front edge lies strictly short of the target's
                // near edge; equal or overlapping edges give no pull.
                if (frontAlly._pos.x + frontAlly._data.getSize() / 2m < battleObject._pos.x - battleObject._data.getSize() / 2m)
                {
                    decimal allyEdge = Math.Ceiling(frontAlly._pos.x + frontAlly._data.getSize() / 2m);
                    decimal targetEdge = Math.Ceiling(battleObject._pos.x - battleObject._data.getSize() / 2m);
                    // Both edges are rounded up before subtracting. For example, an ally edge of
                    // 120.5 becomes 121 and a target edge of 180 stays 180, giving a pull of 59.
                    pullDistance = (int)Math.Max(0m, Math.Abs(allyEdge - targetEdge));
                    hasGap = true;
                }
            }
            else if (battleObject._pos.x + battleObject._data.getSize() / 2m < frontAlly._pos.x - frontAlly._data.getSize() / 2m)
            {
                decimal allyEdge = Math.Ceiling(frontAlly._pos.x - frontAlly._data.getSize() / 2m);
                decimal targetEdge = Math.Ceiling(battleObject._pos.x + battleObject._data.getSize() / 2m);
                pullDistance = (int)Math.Max(0m, Math.Abs(targetEdge - allyEdge));
                hasGap = true;
            }
            decimal ignorePull = 0m;
            if (!ignoreBuff)
            {
                List<decimal> buffList = battleObject._data.getBuffList(FightFunctionBuff.eType.ignore_pull_enemy, battleObject._actionBuffList);
                for (int j = 0; j < buffList.Count; j++)
                {
                    ignorePull += buffList[j];
                }
            }
            // Targets without a gap are left out of the format entirely.
            if (hasGap)
            {
                if (ignorePull <= 0m)
                {
                    // Applied only when no ignore_pull_enemy buff is present, or when buffs are
                    // disregarded.
                    battleObject.addPull(pullDistance, 0.5m);
                }
                this._format._objectList.Add(BattleObject.Copy(battleObject, 0));
            }
        }
        this._format._actionObject = BattleObject.Copy(this._battleObj, 0);
        return true;
    }
}
