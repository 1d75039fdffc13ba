/*
 * Deals a skill's damage to each target several times in one action: valueList[0] is the hit count
 * and valueList[1] the damage rate in 1/10000. One critical roll covers every hit on every target,
 * the hits are summed and applied as a single HP change, and the count is stored in
 * _format._value3.
 */
using UnityEngine;
using System;

public class FightFunctionConsecutiveAttack : BaseFightFunction
{
    public FightFunctionConsecutiveAttack()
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

        int consecutiveCount = (int)(_designFightFunction._valueList[0]);
        decimal damageRate = (decimal)(_designFightFunction._valueList[1]);

        bool isCritical = Battle.isCritical(time, _battleObj);
        if (isCritical)
        {
            _format._value2 = 1;
        }

        for (int i = 0; i < _targetList.Count; i++)
        {
            BattleObject obj = _targetList[i];
            int hp = 0;
            // A count of zero or less deals no damage, but the target is still recorded.
            for (int j = 0; j < consecutiveCount; j++)
            {
                hp += Battle.getDamage(_battleObj, obj, isCritical, _baseSkill, getDesignFightFunction(), damageRate / 10000.0m, _targetList.Count);
            }

            obj.changeHp(-hp, time);

            _format._objectList.Add(BattleObject.Copy(obj, hp));
        }

        _format._value3 = consecutiveCount;

        _format._actionObject = BattleObject.Copy(_battleObj);

        return true;
    }
}
