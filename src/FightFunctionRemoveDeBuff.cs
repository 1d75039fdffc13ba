/*
 * Ends debuffs on each target by setting their remaining time to zero; the entries stay in the
 * target's _deBuffList. Each valueList entry is read as a debuff type, and type none matches every
 * key in the dictionary. Matches are gathered per target and expired together. Only targets with
 * at least one match are recorded in the format.
 */
using System.Collections.Generic;
public class FightFunctionRemoveDeBuff : BaseFightFunction
{
    public FightFunctionRemoveDeBuff()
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
        for (int i = 0; i < this._targetList.Count; i++)
        {
            BattleObject battleObject = this._targetList[i];
            List<FightFunctionDeBuff.Data> list = new List<FightFunctionDeBuff.Data>();
            for (int j = 0; j < this._designFightFunction._valueList.Count; j++)
            {
                // The float value is truncated to int before the cast, so 3.7 selects type 3.
                FightFunctionDeBuff.eType eType = (FightFunctionDeBuff.eType)((int)this._designFightFunction._valueList[j]);
                foreach (KeyValuePair<int, List<FightFunctionDeBuff.Data>> current in battleObject._data._deBuffList)
                {
                    // A duplicate type, or none mixed with other types, can add the same debuff
                    // more than once. That just sets the same fields again.
                    if (eType == FightFunctionDeBuff.eType.none || eType == (FightFunctionDeBuff.eType)current.Key)
                    {
                        list.AddRange(current.Value);
                    }
                }
            }
            if (list.Count > 0)
            {
                foreach (FightFunctionDeBuff.Data item in list)
                {
                    item._isRemainTime = true;
                    item._remainTime = 0m;
                }
                this._format._objectList.Add(BattleObject.Copy(battleObject, 0));
            }
        }
        this._format._actionObject = BattleObject.Copy(this._battleObj, 0);
        return true;
    }
}
