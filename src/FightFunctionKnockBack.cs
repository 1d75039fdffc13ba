/*
 * Hits each target and knocks it back, while the caster also gets a knockback. Values: [0] a count
 * and [1] a unit for the caster's knockback, [2] target stiff time (rounded up), [3] target stiff
 * distance, [4] damage rate in 1/10000, and an optional [5] that, when above zero, sets isMul so
 * targets' knockback-resisting buffs are not read. Each target takes damage first, then its
 * knockback is cancelled by ignore_knockback or a dodge, or shortened by decrease_knockback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FightFunctionKnockBack : BaseFightFunction
{
    public FightFunctionKnockBack()
    {
    }

    public override bool init(BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction)
    {
        bool ret = base.init(baseSkill, battleObj, designFightFunction);
        return ret;
    }

    public override bool action(decimal time)
    {
        base.action(time);

        if (_format == null)
        {
            return false;
        }

        int knockBacktlayerCount = (int)(Math.Ceiling((double)_designFightFunction._valueList[0]));
        decimal knockBackUnit = (decimal)_designFightFunction._valueList[1];
        int stiffTime = (int)(Math.Ceiling((double)_designFightFunction._valueList[2]));
        decimal stiffDistance = (decimal)_designFightFunction._valueList[3];

        decimal damageRate = (decimal)_designFightFunction._valueList[4];

        bool isMul = false;
        if (_designFightFunction._valueList.Count > 5)
        {
            isMul = _designFightFunction._valueList[5] > 0 ? true : false;
        }

        // The caster's knockback is added before any target is processed, however many targets
        // there are.
        _battleObj.addKnockBack(knockBacktlayerCount, knockBackUnit, false);

        bool isCritical = Battle.isCritical(time, _battleObj);
        if (isCritical)
        {
            _format._value2 = 1;
        }

        for (int i = 0; i < _targetList.Count; i++)
        {
            BattleObject obj = _targetList[i];

            int tempStiffTime = stiffTime;
            decimal tempStiffDistance = stiffDistance;

            int hp = Battle.getDamage(_battleObj, obj, isCritical, _baseSkill, getDesignFightFunction(), damageRate / 10000.0m, _targetList.Count);

            int bckHp = hp;
            obj.changeHp(-hp, time);

            decimal ignore = 0;
            decimal decrease = 0;

            // With isMul set, both sums stay 0, so only a dodge can cancel the knockback.
            if (isMul == false)
            {
                List<decimal> list = obj._data.getBuffList(FightFunctionBuff.eType.ignore_knockback, obj._actionBuffList);
                for (int j = 0; j < list.Count; j++)
                {
                    ignore += list[j];
                }

                list = obj._data.getBuffList(FightFunctionBuff.eType.decrease_knockback, obj._actionBuffList);
                for (int j = 0; j < list.Count; j++)
                {
                    decrease += list[j];
                }
            }

            // A dodge flag matching the caster's attack type, physical or not, cancels the
            // knockback even when isMul is set.
            if (_battleObj._data.getAttackType() == (int)eFightType.eFT_AttackType.physical && obj._isDodge == true)
            {
                ignore = 1.0m;
            }
            if (_battleObj._data.getAttackType() != (int)eFightType.eFT_AttackType.physical && obj._isDodge_m == true)
            {
                ignore = 1.0m;
            }

            if (ignore > 0.0m)
            {
                tempStiffTime = 0;
                tempStiffDistance = 0;
            }
            else if (decrease > 0.0m)
            {
                decrease = Math.Min(10000.0m, decrease);
                // Time is cut by a rounded-up share and distance by an exact share: decrease 3000
                // turns time 5 into 3 and distance 2.0 into 1.4.
                tempStiffTime -= (int)(Math.Ceiling(tempStiffTime * (decrease / 10000.0m)));
                tempStiffDistance -= tempStiffDistance * (decrease / 10000.0m);
                tempStiffTime = Math.Max(0, tempStiffTime);
                tempStiffDistance = Math.Max(0.0m, tempStiffDistance);
            }

            obj.addKnockBack(tempStiffTime
                , tempStiffDistance
                , true);

            // Records the damage dealt, not the knockback.
            _format._objectList.Add(BattleObject.Copy(obj, bckHp));
        }

        _format._actionObject = BattleObject.Copy(_battleObj);

        return true;
    }
}
