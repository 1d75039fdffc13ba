/*
 * Hits each target with damage from Battle.getDamage, using valueList[0] as a damage rate in
 * 1/10000, subtracts it from hp and records each hit in the format. One critical roll is made per
 * action and shared by every target.
 */
using System;
public class FightFunctionTargetAttack : BaseFightFunction
{
    public FightFunctionTargetAttack()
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
        for (int i = 0; i < this._targetList.Count; i++)
        {
            BattleObject battleObject = this._targetList[i];
            // For example, 12000 in valueList[0] gives a rate of 1.2. The full target count is
            // also passed on every call.
            int damage = Battle.getDamage(this._battleObj, battleObject, flag, this._baseSkill, base.getDesignFightFunction(), (decimal)this._designFightFunction._valueList[0] / 10000m, this._targetList.Count);
            battleObject.changeHp(-damage, time);
            this._format._objectList.Add(BattleObject.Copy(battleObject, damage));
        }
        this._format._actionObject = BattleObject.Copy(this._battleObj, 0);
        return true;
    }
}
