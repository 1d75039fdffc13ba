/*
 * Damages each target and heals the caster by a share of the total damage dealt, optionally
 * passing the same heal on to other living allies. valueList holds: [0] heal rate in 1/10000, [1]
 * damage rate in 1/10000 (floored at 0), and [2] the number of units healed, including the caster.
 * The caster's decrease_heal debuffs and increase_heal buffs are summed once, then applied to each
 * target's heal share. The total is rounded up and stored in _value3.
 */
using System;
using System.Collections.Generic;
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
        int healRate = (int)this._designFightFunction._valueList[0];
        int damageRate = Math.Max(0, (int)this._designFightFunction._valueList[1]);
        int healCount = Math.Max(0, (int)this._designFightFunction._valueList[2]);
        decimal totalHeal = 0m;
        bool isCritical = Battle.isCritical(time, this._battleObj);
        if (isCritical)
        {
            this._format._value2 = 1;
        }
        decimal decreaseHeal = 0m;
        List<decimal> rateList = this._battleObj._data.getDeBuffList(FightFunctionDeBuff.eType.decrease_heal);
        for (int i = 0; i < rateList.Count; i++)
        {
            decreaseHeal += rateList[i];
        }
        // Clamped to 0..10000, so a decrease can at most cancel the heal.
        decreaseHeal = Math.Min(10000m, decreaseHeal);
        decreaseHeal = Math.Max(0m, decreaseHeal);
        decimal increaseHeal = 0m;
        rateList = this._battleObj._data.getBuffList(FightFunctionBuff.eType.increase_heal);
        for (int i = 0; i < rateList.Count; i++)
        {
            increaseHeal += rateList[i];
        }
        for (int j = 0; j < this._targetList.Count; j++)
        {
            BattleObject battleObject = this._targetList[j];
            // The int rate is divided by a decimal, so the result keeps its fraction; 2500 gives
            // 0.25.
            int damage = Battle.getDamage(this._battleObj, battleObject, isCritical, this._baseSkill, base.getDesignFightFunction(), damageRate / 10000m, this._targetList.Count);
            battleObject.changeHp(-damage, time);
            this._format._objectList.Add(BattleObject.Copy(battleObject, damage));
            // For example, damage 800 and healRate 5000 give 400. A decrease of 2500 brings it to
            // 300, and an increase of 1000 then makes 330.
            decimal heal = damage * healRate / 10000m;
            if (decreaseHeal > 0m)
            {
                heal -= heal * decreaseHeal / 10000m;
            }
            if (increaseHeal > 0m)
            {
                // Like decrease, increase_heal is a share of the heal in 1/10000, added to it.
                heal += heal * increaseHeal / 10000m;
            }
            totalHeal += heal;
        }
        this._format._value3 = (int)Math.Ceiling(totalHeal);
        // The caster is copied after healing, so the recorded state includes the heal. The same
        // copy is both _actionObject and an _objectList entry.
        this._battleObj.changeHp(this._format._value3, time);
        this._format._actionObject = BattleObject.Copy(this._battleObj, 0);
        this._format._objectList.Add(this._format._actionObject);
        // A healCount of 1 or less heals only the caster. A healCount of n also heals up to n - 1
        // other living units, picked by slot, in the order BattleObjectSort.SortBySlotHpAsc leaves
        // them.
        if (healCount > 1)
        {
            List<BattleObject> allies = new List<BattleObject>();
            foreach (BattleObject unit in this._battleObj._player._battleObjectList)
            {
                if (!unit.isDeath(time) && unit._slot != this._battleObj._slot)
                {
                    allies.Add(unit);
                }
            }
            if (allies.Count > 0)
            {
                BattleObjectSort.SortBySlotHpAsc(allies);
                for (int j = 0; j < healCount - 1 && j < allies.Count; j++)
                {
                    BattleObject ally = allies[j];
                    ally.changeHp(this._format._value3, time);
                    // Heals on allies are recorded with a negative amount, whereas target hits are
                    // recorded with a positive one.
                    this._format._objectList.Add(BattleObject.Copy(ally, -this._format._value3));
                }
            }
        }
        return true;
    }
}
