using System;
using System.Collections.Generic;
/// <summary>
/// Pushes the caster back, then damages and stuns each target.
/// </summary>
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
        // The design values are required in this order: knockback pixels, knockback value, base
        // stun, damage scale per 10000, and an optional ignore-resistance flag.
        int knockBackPixel = (int)Math.Ceiling((double)this._designFightFunction._valueList[0]);
        decimal num = (decimal)this._designFightFunction._valueList[1];
        decimal baseSturn = (decimal)this._designFightFunction._valueList[2];
        decimal num2 = (decimal)this._designFightFunction._valueList[3];
        bool flag = false;
        if (this._designFightFunction._valueList.Count > 4)
        {
            flag = (this._designFightFunction._valueList[4] > 0f);
        }
        // The knockback applies to the caster, not the targets, and happens before any damage.
        this._battleObj.addKnockBack(knockBackPixel, num, false);
        bool flag2 = Battle.isCritical(time, this._battleObj);
        if (flag2)
        {
            this._format._value2 = 1;
        }
        for (int i = 0; i < this._targetList.Count; i++)
        {
            BattleObject battleObject = this._targetList[i];
            int damage = Battle.getDamage(this._battleObj, battleObject, flag2, this._baseSkill, base.getDesignFightFunction(), num2 / 10000m, this._targetList.Count);
            decimal baseSturn2 = baseSturn;
            decimal d = 0m;
            decimal d2 = 0m;
            List<decimal> buffList = battleObject._data.getBuffList(FightFunctionBuff.eType.ignore_sturn, battleObject._actionBuffList);
            for (int j = 0; j < buffList.Count; j++)
            {
                d += buffList[j];
            }
            buffList = battleObject._data.getBuffList(FightFunctionBuff.eType.decrease_sturn, battleObject._actionBuffList);
            for (int j = 0; j < buffList.Count; j++)
            {
                d2 += buffList[j];
            }
            // When the flag is set, the dodge checks and buffs are skipped and the full base stun
            // applies.
            if (!flag)
            {
                // A dodge that fits the attack type (type 1 against _isDodge, any other type
                // against _isDodge_m) cancels the stun entirely.
                if (this._battleObj._data.getAttackType() == 1 && battleObject._isDodge)
                {
                    d = 1m;
                }
                if (this._battleObj._data.getAttackType() != 1 && battleObject._isDodge_m)
                {
                    d = 1m;
                }
                if (d > 0m)
                {
                    d2 = 0m;
                    baseSturn2 = 0m;
                }
                else if (d2 > 0m)
                {
                    d2 = Math.Min(10000m, d2);
                    // decrease_sturn is capped at 10000 and scales the stun down: 3000 turns a
                    // 2-second stun into 1.4.
                    baseSturn2 -= baseSturn2 * (d2 / 10000m);
                    baseSturn2 = Math.Max(0m, baseSturn2);
                }
            }
            // Damage is always dealt, even when the stun was cancelled.
            battleObject.changeHp(-damage, time);
            battleObject.addSturnTime(baseSturn2);
            this._format._objectList.Add(BattleObject.Copy(battleObject, damage));
        }
        this._format._actionObject = BattleObject.Copy(this._battleObj, 0);
        return true;
    }
}
