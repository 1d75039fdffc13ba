/*
 * Deals damage along the target list in order, raising the damage after each hit so that later
 * targets take more. One damage base is computed against the primary target, then carried through
 * the loop and changed in place. For each target it is cut by decrease_pierce buffs (from the
 * second target on), passed through Battle.getStaticDamage, subtracted from hp and recorded in the
 * format. A target whose defense_pierce buff passes a random roll still takes its hit but ends the
 * chain. The critical roll is made once and shared by every hit.
 */
using System;
using System.Collections.Generic;
public class FightFunctionPierceIncrease : BaseFightFunction
{
    public FightFunctionPierceIncrease()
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
        bool flag = Battle.isCritical(time, this._battleObj);
        if (flag)
        {
            this._format._value2 = 1;
        }
        // valueList[1] is a damage rate in 1/10000 and defaults to 10000 (1.0) when absent; for
        // example, 15000 gives a rate of 1.5.
        decimal num = (this._designFightFunction._valueList.Count <= 1) ? 10000m : ((decimal)this._designFightFunction._valueList[1]);
        // Computed once against _targetObject rather than per target. Each later target starts
        // from this value as left by the previous iteration.
        int damage = Battle.getDamage(this._battleObj, this._targetObject, flag, this._baseSkill, base.getDesignFightFunction(), num / 10000m, this._targetList.Count);
        for (int i = 0; i < this._targetList.Count; i++)
        {
            BattleObject battleObject = this._targetList[i];
            decimal d = 0m;
            decimal d2 = 0m;
            List<decimal> buffList = battleObject._data.getBuffList(FightFunctionBuff.eType.defense_pierce, battleObject._actionBuffList);
            for (int j = 0; j < buffList.Count; j++)
            {
                d += buffList[j];
            }
            // The defense_pierce sum is capped at 10000 and kept only when the random roll is at
            // most that cap; otherwise it is zeroed and the chain continues.
            if (d > 0m)
            {
                d = Math.Min(10000m, d);
                if (Battle.getBattleRand(battleObject._isPlayer1, time, battleObject._slot, battleObject._player._battle._startFightRandomSeed) > d)
                {
                    d = 0m;
                }
            }
            // The first target (i = 0) never gets the decrease_pierce reduction.
            if (i >= 1)
            {
                buffList = battleObject._data.getBuffList(FightFunctionBuff.eType.decrease_pierce, battleObject._actionBuffList);
                for (int k = 0; k < buffList.Count; k++)
                {
                    d2 += buffList[k];
                }
            }
            if (d2 > 0m)
            {
                d2 = Math.Min(10000m, d2);
                // The reduction is written into the carried damage, so it also lowers every later
                // hit. For example, damage 1000 with d2 = 2500 loses ceil(250) and becomes 750.
                damage -= (int)Math.Ceiling(damage * (d2 / 10000m));
            }
            int staticDamage = Battle.getStaticDamage(this._battleObj, battleObject, flag, this._baseSkill, base.getDesignFightFunction(), 1m, this._targetList.Count, damage, false);
            battleObject.changeHp(-staticDamage, time);
            this._format._objectList.Add(BattleObject.Copy(battleObject, staticDamage));
            // Grows the carried damage by valueList[0] in 1/10000, rounded up. For example, 750
            // with 2000 gives 750 + 150 = 900 for the next target.
            damage += (int)Math.Ceiling((decimal)this._designFightFunction._valueList[0] / 10000m * damage);
            // Stops after a blocking target has been hit, so the targets behind it are spared.
            if (d > 0m)
            {
                break;
            }
        }
        this._format._actionObject = BattleObject.Copy(this._battleObj, 0);
        return true;
    }
}
