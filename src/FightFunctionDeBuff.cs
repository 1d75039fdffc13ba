/*
 * Deals one hit to each target and queues debuff records on it from a design table laid out in
 * groups of eight values. init rejects lists whose length is not a multiple of eight; action reads
 * the groups through getParam, rolls one critical for all targets, applies damage, then builds one
 * Data per group per target in _reserveDeBuffList. Damage-over-time kinds take their tick amount
 * from the damage just dealt and are dropped when the target holds protection_count buffs; other
 * kinds store the table value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FightFunctionDeBuff : BaseFightFunction
{
    /// <summary>
    /// Same fields as the buff record; for damage-over-time kinds _value1 is the tick amount and
    /// _refInterval starts at the interval, for other kinds it starts at 0.
    /// </summary>
    public class Data
    {
        public BattleObject _owner = null;

        public int _skillId = 0;

        public byte _skillLevel = 0;

        public int _fightFunctionId = 0;

        public int _type = 0;

        public byte _overlapType = 0;

        public bool _isRemainTime = false;

        public decimal _remainTime = 0;

        public bool _isInterval = false;

        public decimal _interval = 0;

        public decimal _refInterval = 0;

        public decimal _value1 = 0;

        public decimal _value2 = 0;

        public Data()
        {
        }

        /// <summary>
        /// Takes the raw type modulo OVERRAPED (1000), so 1006 is read as bleed.
        /// </summary>
        public eType GetBuffType()
        {
            return (eType)(_type % (int)eType.OVERRAPED);
        }
    }

    /// <summary>
    /// Debuff kinds, numbered to match the design table; implicit numbering runs to darkness = 15,
    /// then restarts at increase_bleed = 20.
    /// </summary>
    [Serializable]
    public enum eType
    {
        none = 0,
        attack_speed_mul,
        move_speed_mul,
        attack_mul,
        defense_mul,
        attack_m_mul,
        bleed,
        poison,
        frame,
        attack_distance_mul,
        decrease_heal,
        decrease_protection,
        critical_chance_mul,
        critical_damage_mul,
        decrease_hp_mul,
        darkness,
        increase_bleed = 20,
        increase_poison,
        increase_frame,
        increase_darkness,
        attribute1_sum_attk = 101,
        attribute2_sum_attk,
        attribute3_sum_attk,
        attribute4_sum_attk,
        attribute5_sum_attk,
        attribute6_sum_attk,
        attribute7_sum_attk,
        attribute8_sum_attk,
        attribute9_sum_attk,
        attribute10_sum_attk,
        attribute11_sum_attk,
        attribute12_sum_attk,
        attribute13_sum_attk,
        attribute14_sum_attk,
        attribute15_sum_attk,
        attribute16_sum_attk,
        attribute17_sum_attk,
        attribute18_sum_attk,
        attribute19_sum_attk,
        attribute20_sum_attk,
        attribute1_mul_attk = 151,
        attribute2_mul_attk,
        attribute3_mul_attk,
        attribute4_mul_attk,
        attribute5_mul_attk,
        attribute6_mul_attk,
        attribute7_mul_attk,
        attribute8_mul_attk,
        attribute9_mul_attk,
        attribute10_mul_attk,
        attribute11_mul_attk,
        attribute12_mul_attk,
        attribute13_mul_attk,
        attribute14_mul_attk,
        attribute15_mul_attk,
        attribute16_mul_attk,
        attribute17_mul_attk,
        attribute18_mul_attk,
        attribute19_mul_attk,
        attribute20_mul_attk,
        attribute1_sum_def = 201,
        attribute2_sum_def,
        attribute3_sum_def,
        attribute4_sum_def,
        attribute5_sum_def,
        attribute6_sum_def,
        attribute7_sum_def,
        attribute8_sum_def,
        attribute9_sum_def,
        attribute10_sum_def,
        attribute11_sum_def,
        attribute12_sum_def,
        attribute13_sum_def,
        attribute14_sum_def,
        attribute15_sum_def,
        attribute16_sum_def,
        attribute17_sum_def,
        attribute18_sum_def,
        attribute19_sum_def,
        attribute20_sum_def,
        OVERRAPED = 1000,
        OVERRAPED_SIZE = 10000,
        size
    }

    public FightFunctionDeBuff()
    {
    }

    public override bool init(BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction)
    {
        bool ret = base.init(baseSkill, battleObj, designFightFunction);
        if (ret)
        {
            ret = checkValueCount();
        }
        return ret;
    }

    /// <summary>
    /// Each debuff takes eight consecutive values, in the order getParam reads them.
    /// </summary>
    protected virtual bool checkValueCount()
    {
        bool ret = true;
        if (_designFightFunction._valueList.Count % 8 != 0)
        {
            ret = false;
        }
        return ret;
    }

    /// <summary>
    /// Returns false when _format is null; otherwise a single critical roll, flagged as
    /// _format._value2 = 1, applies to every target.
    /// </summary>
    public override bool action(decimal time)
    {
        base.action(time);

        if (_format == null)
        {
            return false;
        }

        List<int> buffTypeList = new List<int>();
        List<byte> overlapTypeList = new List<byte>();
        List<decimal> attackAmountList = new List<decimal>();
        List<decimal> dotDamageAmountList = new List<decimal>();
        List<decimal> remainTimeList = new List<decimal>();
        List<decimal> intervalList = new List<decimal>();
        List<decimal> buffValue1List = new List<decimal>();
        List<decimal> buffValue2List = new List<decimal>();
        getParam(buffTypeList, overlapTypeList, attackAmountList, dotDamageAmountList, remainTimeList, intervalList, buffValue1List, buffValue2List);

        bool isCritical = Battle.isCritical(time, _battleObj);
        if (isCritical)
        {
            _format._value2 = 1;
        }

        for (int i = 0; i < _targetList.Count; i++)
        {
            BattleObject obj = _targetList[i];
            decimal protectionCount = 0;
            // Protection count is read from the current obj's active buffs.
            List<decimal> list = obj._data.getBuffList(FightFunctionBuff.eType.protection_count, obj._actionBuffList);
            // A total of 1 or more blocks the damage-over-time kinds queued below.
            for (int k = 0; k < list.Count; k++)
            {
                protectionCount += list[k];
            }

            // Damage always uses the attack amount of the first group, however many groups there
            // are, and is applied before any debuff is built so the damage-over-time kinds can
            // scale from it.
            int hp = Battle.getDamage(_battleObj, obj, isCritical, _baseSkill, getDesignFightFunction(), attackAmountList[0] / 10000.0m, _targetList.Count);                      obj.changeHp(-hp, time);

            // j moves with k, so both index the same group.
            int j = 0;
            for (int k = 0; k < buffTypeList.Count; k++)
            {
                int buffType = buffTypeList[k];
                List<Data> buffDataList = null;
                // Per raw type list, created on first use and appended to afterwards, so repeated
                // casts stack entries instead of replacing them.
                if (obj._data._reserveDeBuffList.ContainsKey(buffType))
                {
                    obj._data._reserveDeBuffList.TryGetValue(buffType, out buffDataList);
                }
                else
                {
                    buffDataList = new List<Data>();
                    obj._data._reserveDeBuffList.Add(buffType, buffDataList);
                }

                Data data = new Data();
                data._owner = _battleObj;
                data._skillId = _baseSkill.getDesignSkill()._index;
                data._skillLevel = _baseSkill.getDesignSkill()._level;
                data._fightFunctionId = _designFightFunction._index;
                data._type = buffTypeList[j];
                data._overlapType = overlapTypeList[j];
                data._remainTime = remainTimeList[j];
                if (data._remainTime > 0.0m)
                {
                    data._isRemainTime = true;
                }
                data._interval = intervalList[j];
                if (data._interval > 0.0m)
                {
                    data._isInterval = true;
                }
                data._refInterval = 0;

                // For bleed, poison, frame and darkness the tick value is a share of this hit: 200
                // damage with rate 1500 gives 30, and _refInterval is primed with the interval
                // instead of 0.
                if (data.GetBuffType() == eType.bleed || data.GetBuffType() == eType.poison || data.GetBuffType() == eType.frame || data.GetBuffType() == eType.darkness)
                {
                    data._value1 = hp * dotDamageAmountList[j] / 10000.0m;
                    data._refInterval = data._interval;
                }
                else
                {
                    data._value1 = buffValue1List[j];
                }
                data._value2 = buffValue2List[j];
                // A damage-over-time record is built but discarded when protectionCount is 1 or
                // more; every other kind is queued regardless.
                if (data.GetBuffType() == eType.bleed || data.GetBuffType() == eType.poison || data.GetBuffType() == eType.frame || data.GetBuffType() == eType.darkness)
                {
                    if (protectionCount < 1.0m)
                    {
                        buffDataList.Add(data);
                    }
                }
                else
                {
                    buffDataList.Add(data);
                }
                j++;
            }
            // The copy carries the damage dealt to this target.
            _format._objectList.Add(BattleObject.Copy(obj, hp));
        }
        _format._actionObject = BattleObject.Copy(_battleObj);
        return true;
    }

    /// <summary>
    /// Group order: type, overlap type, attack amount, damage-over-time rate, remaining time,
    /// interval, value1, value2. The attack amount is read from every group, but action uses only
    /// the first.
    /// </summary>
    protected virtual void getParam(List<int> buffTypeList, List<byte> overlapTypeList, List<decimal> attackAmountList, List<decimal> dotDamageAmountList, List<decimal> remainTimeList, List<decimal> intervalList, List<decimal> buffValue1List, List<decimal> buffValue2List)
    {
        for (int k = 0; k < _designFightFunction._valueList.Count; k += 8)
        {
            buffTypeList.Add((int)(_designFightFunction._valueList[k]));
            overlapTypeList.Add((byte)(_designFightFunction._valueList[k + 1]));
            attackAmountList.Add((decimal)(_designFightFunction._valueList[k + 2]));
            dotDamageAmountList.Add((decimal)(_designFightFunction._valueList[k + 3]));
            remainTimeList.Add((decimal)(_designFightFunction._valueList[k + 4]));
            intervalList.Add((decimal)(_designFightFunction._valueList[k + 5]));
            buffValue1List.Add((decimal)(_designFightFunction._valueList[k + 6]));
            buffValue2List.Add((decimal)(_designFightFunction._valueList[k + 7]));
        }
    }
}
