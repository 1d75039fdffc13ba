/*
 * Deals one damage amount to the targets in list order, shrinking it after each hit. The amount is
 * computed once against _targetObject using valueList[1] as a rate in 1/10000, or 10000 when
 * absent; after each target it drops by valueList[0]/10000 of itself, rounded up. A target whose
 * defense_pierce roll succeeds takes its hit and stops the chain, and from the second target on,
 * decrease_pierce buffs cut the amount further.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FightFunctionPierceDecrease : BaseFightFunction
{
    public FightFunctionPierceDecrease()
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
        if (isCritical)
        {
            _format._value2 = 1;
        }

        decimal damageRate = _designFightFunction._valueList.Count > 1 ? (decimal)_designFightFunction._valueList[1] : 10000.0m;

        int staticDamage = Battle.getDamage(_battleObj, _targetObject, isCritical, _baseSkill, getDesignFightFunction(), damageRate / 10000.0m, _targetList.Count);

        for (int i = 0; i < _targetList.Count; i++)
        {
            BattleObject obj = _targetList[i];
            decimal defencePierce = 0;
            decimal endurePierce = 0;

            List<decimal> list = obj._data.getBuffList(FightFunctionBuff.eType.defense_pierce, obj._actionBuffList);
            for (int j = 0; j < list.Count; j++)
            {
                defencePierce += list[j];
            }

            if (defencePierce > 0.0m)
            {
                defencePierce = Math.Min(10000.0m, defencePierce);
                // The roll succeeds when getBattleRand returns a value not above the clamped sum;
                // otherwise the sum is zeroed and the chain goes on.
                if (Battle.getBattleRand(obj._isPlayer1, time, obj._slot, obj._player._battle._startFightRandomSeed) > defencePierce)
                {
                    defencePierce = 0.0m;
                }
            }

            if (i >= 1)
            {
                list = obj._data.getBuffList(FightFunctionBuff.eType.decrease_pierce, obj._actionBuffList);
                for (int j = 0; j < list.Count; j++)
                {
                    endurePierce += list[j];
                }
            }

            if (endurePierce > 0.0m)
            {
                endurePierce = Math.Min(10000.0m, endurePierce);
                // This cut changes staticDamage itself, so it carries over to every later target.
                staticDamage -= (int)(Math.Ceiling(staticDamage * (endurePierce / 10000.0m)));
            }

            // getStaticDamage receives the amount already computed, with a rate of 1.0.
            int hp = Battle.getStaticDamage(_battleObj, obj, isCritical, _baseSkill, getDesignFightFunction(), 1.0m, _targetList.Count, staticDamage, false);

            obj.changeHp(-hp, time);

            _format._objectList.Add(BattleObject.Copy(obj, hp));

            // With valueList[0] = 2000, 1000 damage becomes 800 for the next target, then 640; it
            // never goes below 0.
            staticDamage = Math.Max(0, staticDamage - (int)Math.Ceiling((decimal)_designFightFunction._valueList[0] / 10000.0m * staticDamage));

            if (defencePierce > 0.0m)
            {
                break;
            }
        }

        _format._actionObject = BattleObject.Copy(_battleObj);

        return true;
    }
}
