/*
 * Knocks the caster back, then hits each target with skill damage and stuns it. valueList holds:
 * [0] knockback pixels, [1] knockback value, [2] base stun time, [3] damage rate in 1/10000, and
 * an optional [4] that, when positive, skips all resistance. When resistance applies, an
 * ignore_sturn buff or a dodge flag matching the caster's attack type cancels the stun; otherwise
 * decrease_sturn buffs shorten it. Damage is dealt either way.
 */
using System;
using System.Collections.Generic;
public class FightFunctionSturn : BaseFightFunction
{
    public FightFunctionSturn()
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
        // Rounded up, so 12.2 gives 13 pixels.
        int knockBackPixel = (int)Math.Ceiling((double)this._designFightFunction._valueList[0]);
        decimal knockBackValue = (decimal)this._designFightFunction._valueList[1];
        decimal baseSturn = (decimal)this._designFightFunction._valueList[2];
        decimal damageRate = (decimal)this._designFightFunction._valueList[3];
        bool ignoreResistance = false;
        if (this._designFightFunction._valueList.Count > 4)
        {
            ignoreResistance = (this._designFightFunction._valueList[4] > 0f);
        }
        // Applied to the caster, not the targets, before the critical roll.
        this._battleObj.addKnockBack(knockBackPixel, knockBackValue, false);
        bool isCritical = Battle.isCritical(time, this._battleObj);
        if (isCritical)
        {
            this._format._value2 = 1;
        }
        for (int i = 0; i < this._targetList.Count; i++)
        {
            BattleObject battleObject = this._targetList[i];
            int damage = Battle.getDamage(this._battleObj, battleObject, isCritical, this._baseSkill, base.getDesignFightFunction(), damageRate / 10000m, this._targetList.Count);
            decimal sturnTime = baseSturn;
            decimal ignoreSturn = 0m;
            decimal decreaseSturn = 0m;
            List<decimal> buffList = battleObject._data.getBuffList(FightFunctionBuff.eType.ignore_sturn, battleObject._actionBuffList);
            for (int j = 0; j < buffList.Count; j++)
            {
                ignoreSturn += buffList[j];
            }
            buffList = battleObject._data.getBuffList(FightFunctionBuff.eType.decrease_sturn, battleObject._actionBuffList);
            for (int j = 0; j < buffList.Count; j++)
            {
                decreaseSturn += buffList[j];
            }
            if (!ignoreResistance)
            {
                // Attack type 1 is checked against _isDodge; every other type is checked against
                // _isDodge_m.
                if (this._battleObj._data.getAttackType() == 1 && battleObject._isDodge)
                {
                    ignoreSturn = 1m;
                }
                if (this._battleObj._data.getAttackType() != 1 && battleObject._isDodge_m)
                {
                    ignoreSturn = 1m;
                }
                if (ignoreSturn > 0m)
                {
                    decreaseSturn = 0m;
                    sturnTime = 0m;
                }
                else if (decreaseSturn > 0m)
                {
                    decreaseSturn = Math.Min(10000m, decreaseSturn);
                    // For example, a base of 2 with decrease 2500 leaves 2 - 0.5 = 1.5. The cap at
                    // 10000 keeps the result at zero or above.
                    sturnTime -= sturnTime * (decreaseSturn / 10000m);
                    sturnTime = Math.Max(0m, sturnTime);
                }
            }
            battleObject.changeHp(-damage, time);
            // Called even when the stun time has been reduced to zero.
            battleObject.addSturnTime(sturnTime);
            this._format._objectList.Add(BattleObject.Copy(battleObject, damage));
        }
        this._format._actionObject = BattleObject.Copy(this._battleObj, 0);
        return true;
    }
}
