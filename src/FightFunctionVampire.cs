using System;
using System.Collections.Generic;
/// <summary>
/// Damages the targets, heals the caster for a share of the damage, and can heal the weakest allies
/// the same amount.
/// </summary>
public class FightFunctionVampire : BaseFightFunction
{
    public FightFunctionVampire()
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
        // Design values: heal share per 10000, damage scale per 10000, number of units healed
        // including the caster.
        int num = (int)this._designFightFunction._valueList[0];
        int num2 = Math.Max(0, (int)this._designFightFunction._valueList[1]);
        int num3 = Math.Max(0, (int)this._designFightFunction._valueList[2]);
        decimal num4 = 0m;
        bool flag = Battle.isCritical(time, this._battleObj);
        if (flag)
        {
            this._format._value2 = 1;
        }
        decimal d = 0m;
        List<decimal> list = this._battleObj._data.getDeBuffList(FightFunctionDeBuff.eType.decrease_heal);
        for (int i = 0; i < list.Count; i++)
        {
            d += list[i];
        }
        // decrease_heal is kept within 0 to 10000, so a heal can never turn into damage.
        d = Math.Min(10000m, d);
        d = Math.Max(0m, d);
        decimal d2 = 0m;
        list = this._battleObj._data.getBuffList(FightFunctionBuff.eType.increase_heal);
        for (int i = 0; i < list.Count; i++)
        {
            d2 += list[i];
        }
        for (int j = 0; j < this._targetList.Count; j++)
        {
            BattleObject battleObject = this._targetList[j];
            int damage = Battle.getDamage(this._battleObj, battleObject, flag, this._baseSkill, base.getDesignFightFunction(), num2 / 10000m, this._targetList.Count);
            battleObject.changeHp(-damage, time);
            this._format._objectList.Add(BattleObject.Copy(battleObject, damage));
            decimal num5 = damage * num / 10000m;
            if (d > 0m)
            {
                num5 -= num5 * d / 10000m;
            }
            if (d2 > 0m)
            {
                // Unlike decrease, increase_heal multiplies directly, so 10000 leaves the heal
                // unchanged and values below 10000 shrink it.
                num5 = num5 * d2 / 10000m;
            }
            num4 += num5;
        }
        // The total heal is rounded up once after all targets are summed.
        this._format._value3 = (int)Math.Ceiling(num4);
        this._battleObj.changeHp(this._format._value3, time);
        this._format._actionObject = BattleObject.Copy(this._battleObj, 0);
        this._format._objectList.Add(this._format._actionObject);
        // A value of 1 or less heals only the caster; N heals up to N-1 allies other than the
        // caster.
        if (num3 > 1)
        {
            List<BattleObject> list2 = new List<BattleObject>();
            foreach (BattleObject current in this._battleObj._player._battleObjectList)
            {
                if (!current.isDeath(time) && current._slot != this._battleObj._slot)
                {
                    list2.Add(current);
                }
            }
            if (list2.Count > 0)
            {
                // Allies come in the order set by SortBySlotHpAsc; each one gets the same heal as
                // the caster.
                BattleObjectSort.SortBySlotHpAsc(list2);
                for (int j = 0; j < num3 - 1 && j < list2.Count; j++)
                {
                    BattleObject battleObject2 = list2[j];
                    battleObject2.changeHp(this._format._value3, time);
                    this._format._objectList.Add(BattleObject.Copy(battleObject2, -this._format._value3));
                }
            }
        }
        return true;
    }
}
