/*
 * Ends buffs on each target by setting their remaining time to zero rather than deleting them from
 * the target's buff dictionary. Each entry in valueList is read as a buff type, and type none
 * matches every key in the dictionary. All matching buffs are collected per target and then
 * expired together. Only targets with at least one match are added to the format's object list.
 */
using System.Collections.Generic;
public class FightFunctionRemoveBuff : BaseFightFunction
{
    public FightFunctionRemoveBuff()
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
            List<FightFunctionBuff.Data> list = new List<FightFunctionBuff.Data>();
            // Duplicate types, or none alongside other types, can collect the same buff twice.
            // That only writes the same values again.
            for (int j = 0; j < this._designFightFunction._valueList.Count; j++)
            {
                FightFunctionBuff.eType eType = (FightFunctionBuff.eType)((int)this._designFightFunction._valueList[j]);
                foreach (KeyValuePair<int, List<FightFunctionBuff.Data>> current in battleObject._data._buffList)
                {
                    if (eType == FightFunctionBuff.eType.none || eType == (FightFunctionBuff.eType)current.Key)
                    {
                        list.AddRange(current.Value);
                    }
                }
            }
            if (list.Count > 0)
            {
                foreach (FightFunctionBuff.Data item in list)
                {
                    // Each matched entry is marked as timed with no time left. The entries stay in
                    // _buffList.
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
