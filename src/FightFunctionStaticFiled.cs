/*
 * Removes a fixed share of each target's current hp, independent of attack stats. valueList[0] is
 * the share in 1/10000. The critical roll is recorded in the format but does not change the
 * amount.
 */
using System;
public class FightFunctionStaticFiled : BaseFightFunction
{
    public FightFunctionStaticFiled()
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
        decimal d = (decimal)this._designFightFunction._valueList[0];
        bool flag = Battle.isCritical(time, this._battleObj);
        if (flag)
        {
            this._format._value2 = 1;
        }
        for (int i = 0; i < this._targetList.Count; i++)
        {
            BattleObject battleObject = this._targetList[i];
            // Truncated, with a minimum of 1. For example, curHp 5000 and d 2000 remove 1000, and
            // curHp 3 with the same d removes 1.
            int num = Math.Max(1, (int)(battleObject._curHp * (d / 10000m)));
            battleObject.changeHp(-num, time);
            this._format._objectList.Add(BattleObject.Copy(battleObject, num));
        }
        this._format._actionObject = BattleObject.Copy(this._battleObj, 0);
        return true;
    }
}
