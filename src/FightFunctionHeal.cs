/*
 * Heals each target by a share of the caster's battle attack. The base amount is valueList[0] in
 * 1/10000 of attack, truncated to a whole number, and is multiplied by the caster's critical
 * damage ratio on a critical roll. Each target then has it reduced by its own decrease_heal
 * debuffs and raised by the caster's increase_heal buffs before it is rounded up and applied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FightFunctionHeal : BaseFightFunction
{
    public FightFunctionHeal()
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

        bool isCritical = Battle.isCritical(time, _battleObj);
        decimal baseHp = (int)((decimal)_designFightFunction._valueList[0] / 10000.0m * _battleObj._data.getBattleAttack());
        if (isCritical)
        {
            decimal criticalDamage = _battleObj._data.getCriticalDamage();
            criticalDamage /= 10000.0m;
            // A critical damage ratio of 1.0 or below leaves the amount unchanged, though the
            // critical flag is still set.
            if (criticalDamage > 1.0m)
            {
                baseHp *= criticalDamage;
            }
            _format._value2 = 1;
        }

        int count = 0;
        for (int i = 0; i < _targetList.Count; i++)
        {
            BattleObject obj = _targetList[i];

            decimal hp = baseHp;

            decimal decrease = 0.0m;
            List<decimal> list = obj._data.getDeBuffList(FightFunctionDeBuff.eType.decrease_heal);
            for (int j = 0; j < list.Count; j++)
            {
                decrease += list[j];
            }
            // The cut is clamped to 0..10000, so debuffs alone never make a heal negative: 5000
            // halves 200 to 100.
            decrease = Math.Min(10000.0m, decrease);
            decrease = Math.Max(0.0m, decrease);

            decimal increase = 0.0m;
            list = _battleObj._data.getBuffList(FightFunctionBuff.eType.increase_heal);
            for (int j = 0; j < list.Count; j++)
            {
                increase += list[j];
            }

            if (decrease > 0.0m)
            {
                hp -= hp * decrease / 10000.0m;
            }
            if (increase > 0.0m)
            {
                // As in the buff code, increase adds hp × increase / 10000 to the amount.
                hp += hp * increase / 10000.0m;
            }

            int heal = (int)(Math.Ceiling(hp));

            obj.changeHp(heal, time);

            // The heal is recorded as a negative amount, the opposite sign to the damage records.
            _format._objectList.Add(BattleObject.Copy(obj, -heal));
            count++;
        }

        _format._actionObject = BattleObject.Copy(_battleObj);

        return true;
    }
}
