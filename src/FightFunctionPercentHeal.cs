/*
 * Tops each target up to a threshold share of its maximum HP given by valueList[0] in 1/10000; a
 * target already at or above the threshold gets a zero heal, which is still applied and recorded.
 */
using UnityEngine;
using System;

public class FightFunctionPercentHeal : BaseFightFunction
{
    public FightFunctionPercentHeal()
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

        int count = 0;
        for (int i = 0; i < _targetList.Count; i++)
        {
            BattleObject obj = _targetList[i];

            decimal hp = 0.0m;

            decimal curHpRate = obj._curHp / (decimal)obj._maxHp;
            decimal conditionValue = (decimal)_designFightFunction._valueList[0] / 10000.0m;
            if (curHpRate < conditionValue)
            {
                // Heals the gap, rounded up afterwards: max 1000, current 300 and threshold 5000
                // give 200.
                hp = Math.Max(0.0m, (obj._maxHp * conditionValue) - obj._curHp);
            }

            int heal = (int)Math.Ceiling(hp);

            obj.changeHp(heal, time);

            _format._objectList.Add(BattleObject.Copy(obj, -heal));
            count++;
        }

        _format._actionObject = BattleObject.Copy(_battleObj);

        return true;
    }
}
