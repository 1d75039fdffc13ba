using System;
using System.Collections.Generic;
public class FightFunctionPullEnemy : BaseFightFunction
{
    public FightFunctionPullEnemy()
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
        bool flag = false;
        if (this._designFightFunction._valueList.Count > 0)
        {
            // A positive first design value makes the pull ignore the ignore_pull_enemy buff.
            flag = (this._designFightFunction._valueList[0] > 0f);
        }
        int num = 0;
        bool flag2 = Battle.isCritical(time, this._battleObj);
        if (flag2)
        {
            this._format._value2 = 1;
        }
        BattleObject battleObj = this._battleObj;
        // Finds the caster's ally whose front edge is farthest forward, the side depending on
        // _isPlayer1; dead units are skipped.
        foreach (BattleObject current in this._battleObj._player._battleObjectList)
        {
            if (!current.isDeath(time))
            {
                if (this._battleObj._isPlayer1)
                {
                    if (battleObj._pos.x + battleObj._data.getSize() / 2m < current._pos.x + current._data.getSize() / 2m)
                    {
                        battleObj = current;
                    }
                }
                else if (battleObj._pos.x - battleObj._data.getSize() / 2m > current._pos.x - current._data.getSize() / 2m)
                {
                    battleObj = current;
                }
            }
        }
        // A target is pulled only when a gap exists between that front edge and the target's near
        // edge.
        for (int i = 0; i < this._targetList.Count; i++)
        {
            BattleObject battleObject = this._targetList[i];
            bool flag3 = false;
            if (this._battleObj._isPlayer1)
            {
                if (battleObj._pos.x + battleObj._data.getSize() / 2m < battleObject._pos.x - battleObject._data.getSize() / 2m)
                {
                    // Both edges are rounded up before subtracting, so the pull distance is a
                    // whole number; for example edges 10.2 and 14.5 give 15 - 11 = 4.
                    decimal d = Math.Ceiling(battleObj._pos.x + battleObj._data.getSize() / 2m);
                    decimal d2 = Math.Ceiling(battleObject._pos.x - battleObject._data.getSize() / 2m);
                    num = (int)Math.Max(0m, Math.Abs(d - d2));
                    flag3 = true;
                }
            }
            else if (battleObject._pos.x + battleObject._data.getSize() / 2m < battleObj._pos.x - battleObj._data.getSize() / 2m)
            {
                decimal d3 = Math.Ceiling(battleObj._pos.x - battleObj._data.getSize() / 2m);
                decimal d4 = Math.Ceiling(battleObject._pos.x + battleObject._data.getSize() / 2m);
                num = (int)Math.Max(0m, Math.Abs(d4 - d3));
                flag3 = true;
            }
            decimal d5 = 0m;
            if (!flag)
            {
                List<decimal> buffList = battleObject._data.getBuffList(FightFunctionBuff.eType.ignore_pull_enemy, battleObject._actionBuffList);
                for (int j = 0; j < buffList.Count; j++)
                {
                    d5 += buffList[j];
                }
            }
            if (flag3)
            {
                // A target with any ignore_pull_enemy buff is not moved, but it is still reported
                // in _objectList.
                if (d5 <= 0m)
                {
                    battleObject.addPull(num, 0.5m);
                }
                this._format._objectList.Add(BattleObject.Copy(battleObject, 0));
            }
        }
        this._format._actionObject = BattleObject.Copy(this._battleObj, 0);
        return true;
    }
}
