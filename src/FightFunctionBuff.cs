/*
 * Turns a design table's value list into buff records and queues them on each target. init accepts
 * the table only when its values come in whole groups of six. action reads those groups through
 * getParam into parallel lists, then builds one Data per group per target and appends it to the
 * target's _reserveBuffList under the raw type number. Protection and dotHeal groups are turned
 * from a rate into an amount using the caster's battle attack, shrunk by the target's matching
 * debuffs and grown by the caster's matching buffs; other groups keep the table value. Copies of
 * each target and of the caster are recorded in _format.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FightFunctionBuff : BaseFightFunction
{
    /// <summary>
    /// One queued buff: who cast it, from which skill, level and function row, its raw type and
    /// overlap type, optional duration and tick interval, and two values whose meaning depends on
    /// the type.
    /// </summary>
    public class Data
    {
        public BattleObject _owner = null;

        public int _skillId = 0;

        public byte _skillLevel = 0;

        public int _fightFunctionId = 0;

        public int _type = 0;

        public byte _overlapType = 0;

        /// <summary>
        /// action sets _isRemainTime and _isInterval only when the matching time is above zero, so
        /// a zero or negative time leaves the flag false.
        /// </summary>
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
        /// Takes the raw type modulo OVERRAPED (1000), so 1021 and 21 both read as protection,
        /// while _reserveBuffList still keeps them in separate lists by the raw number.
        /// </summary>
        public eType GetBuffType()
        {
            return (eType)(_type % (int)eType.OVERRAPED);
        }
    }

    /// <summary>
    /// Buff kinds, numbered to match the type values in the design table; the stored numbers
    /// matter, not the order, and GetBuffType folds non-negative raw values of OVERRAPED and above
    /// back below it.
    /// </summary>
    [Serializable]
    public enum eType
    {
        none = 0,
        attack_speed_mul,
        move_speed_mul,
        attack_mul,
        defense_mul,
        attack_distance_mul,
        critical_chance_mul,
        critical_damage_mul,
        attack_speed_sum,
        move_speed_sum,
        attack_sum,
        defense_sum,
        attack_distance_sum,
        critical_chance_sum,
        critical_damage_sum,
        decrease_knockback,
        decrease_sturn,
        decrease_enemy_defense,
        defense_pierce,
        decrease_pierce,
        decrease_enemy_attack_m,
        protection,
        attack_m_mul,
        attack_m_sum,
        decrease_enemy_attack,
        reflection,
        protection_count,
        increase_hp_mul,
        decrease_bleed,
        decrease_poison,
        decrease_frame,
        decrease_darkness,
        /// <summary>
        /// Implicit numbering ends at decrease_darkness = 31, so 32 has no name here.
        /// </summary>
        decrease_fightType1Attack = 33,
        decrease_fightType2Attack = 34,
        decrease_fightType3Attack = 35,
        decrease_fightType4Attack = 36,
        decrease_fightType5Attack = 37,
        refelection_mAttack = 38,
        refelection_remoteAttack = 39,
        dotHeal = 40,
        increase_heal = 41,
        increase_protection = 42,
        decrease_move_speed_debuff = 43,
        decrease_attack_speed_debuff = 44,
        decrease_multiple_Attack_2 = 45,
        decrease_multiple_Attack_3 = 46,
        decrease_multiple_Attack_4 = 47,
        decrease_multiple_Attack_5 = 48,
        dodge = 49,
        dodge_m = 50,
        reflection_heal = 51,
        refelection_heal_mAttack = 52,
        refelection_heal_remoteAttack = 53,
        change_attck_attribute = 100,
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
        ignore_knockback = 900,
        ignore_sturn = 901,
        ignore_pull_enemy = 902,
        OVERRAPED = 1000,
        OVERRAPED_SIZE = 10000,
        size
    }

    public FightFunctionBuff()
    {
    }

    /// <summary>
    /// Fails if the base init fails or the value count is not a multiple of six; an empty list
    /// passes, and action then queues no buffs but still records the targets.
    /// </summary>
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
    /// Each buff takes six consecutive values, in the order getParam reads them; being virtual, a
    /// subclass can require another layout.
    /// </summary>
    protected virtual bool checkValueCount()
    {
        bool ret = true;
        if (_designFightFunction._valueList.Count % 6 != 0)
        {
            ret = false;
        }
        return ret;
    }

    /// <summary>
    /// Returns false without touching any target when base.action left _format null. Otherwise it
    /// reads the groups once and applies every group to every target, so a two-group function gives
    /// each target two Data entries.
    /// </summary>
    public override bool action(decimal time)
    {
        base.action(time);

        if (_format == null)
        {
            return false;
        }

        // Index n in every list belongs to the same six-value group.
        List<int> buffTypeList = new List<int>();
        List<byte> overlapTypeList = new List<byte>();
        List<decimal> remainTimeList = new List<decimal>();
        List<decimal> intervalList = new List<decimal>();
        List<decimal> buffValue1List = new List<decimal>();
        List<decimal> buffValue2List = new List<decimal>();
        getParam(buffTypeList, overlapTypeList, remainTimeList, intervalList, buffValue1List, buffValue2List);

        for (int i = 0; i < _targetList.Count; i++)
        {
            BattleObject obj = _targetList[i];

            // j is advanced together with k, so both point at the same group.
            int j = 0;
            for (int k = 0; k < buffTypeList.Count; k++)
            {
                int buffType = buffTypeList[k];
                List<Data> buffDataList = null;
                // The per-type list is created on first use; later buffs of the same raw type,
                // from this or another caster, are appended rather than replacing earlier ones.
                if (obj._data._reserveBuffList.ContainsKey(buffType))
                {
                    obj._data._reserveBuffList.TryGetValue(buffType, out buffDataList);
                }
                else
                {
                    buffDataList = new List<Data>();
                    obj._data._reserveBuffList.Add(buffType, buffDataList);
                }

                Data data = new Data();
                data._owner = _battleObj;
                data._skillId = _baseSkill.getDesignSkill()._index;
                data._skillLevel = _baseSkill.getDesignSkill()._level;
                data._fightFunctionId = _designFightFunction._index;
                // The raw value is stored, overlap offset included; GetBuffType reduces it when
                // the kind is needed.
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

                // Protection turns the table rate (1/10000) into an amount from the caster's
                // battle attack, truncated to a whole number: rate 5000 with attack 301 gives 150.
                if (data.GetBuffType() == eType.protection)
                {
                    decimal protectionValue = (int)(buffValue1List[j] / 10000.0m * _battleObj._data.getBattleAttack());
                    data._value1 = protectionValue;
                    decimal decrease = 0.0m;
                    // The cut comes from the target's decrease_protection debuffs, summed and
                    // clamped to 0..10000: 2000 turns 150 into 120, and 10000 or more leaves 0.
                    List<decimal> list = obj._data.getDeBuffList(FightFunctionDeBuff.eType.decrease_protection);
                    for (int l = 0; l < list.Count; l++)
                    {
                        decrease += list[l];
                    }
                    decrease = Math.Min(10000.0m, decrease);
                    decrease = Math.Max(0.0m, decrease);
                    if (decrease > 0.0m)
                    {
                        data._value1 = protectionValue - protectionValue * decrease / 10000.0m;
                    }

                    decimal increase = 0.0m;
                    // The bonus is read from the caster's own buffs, not the target's, and is not
                    // clamped.
                    list = _battleObj._data.getBuffList(FightFunctionBuff.eType.increase_protection);
                    for (int l = 0; l < list.Count; l++)
                    {
                        increase += list[l];
                    }
                    if (increase > 0.0m)
                    {
                        // The caster's increase is a bonus in 1/10000: 2000 raises 150 to 180.
                        data._value1 = Math.Max(0.0m, data._value1 + data._value1 * increase / 10000.0m);
                    }
                }
                else if (data.GetBuffType() == eType.dotHeal)
                {
                    // dotHeal follows the same steps as protection, with the target's
                    // decrease_heal debuffs and the caster's increase_heal buffs; rate 1000 with
                    // attack 300 gives 30 before those adjustments.
                    decimal dotHealValue = (int)(buffValue1List[j] / 10000.0m * _battleObj._data.getBattleAttack());
                    data._value1 = dotHealValue;
                    decimal decrease = 0.0m;
                    List<decimal> list = obj._data.getDeBuffList(FightFunctionDeBuff.eType.decrease_heal);
                    for (int l = 0; l < list.Count; l++)
                    {
                        decrease += list[l];
                    }
                    decrease = Math.Min(10000.0m, decrease);
                    decrease = Math.Max(0.0m, decrease);
                    if (decrease > 0.0m)
                    {
                        data._value1 = dotHealValue - dotHealValue * decrease / 10000.0m;
                    }

                    decimal increase = 0.0m;
                    list = _battleObj._data.getBuffList(FightFunctionBuff.eType.increase_heal);
                    for (int l = 0; l < list.Count; l++)
                    {
                        increase += list[l];
                    }
                    if (increase > 0.0m)
                    {
                        data._value1 = Math.Max(0.0m, data._value1 + data._value1 * increase / 10000.0m);
                    }
                }
                else
                {
                    // Kinds other than protection and dotHeal keep the fifth table value as is.
                    data._value1 = buffValue1List[j];
                }
                // _value2 is copied from the table for every kind without adjustment.
                data._value2 = buffValue2List[j];
                buffDataList.Add(data);
                j++;
            }
            // One copy per target, taken after all of its groups have been queued.
            _format._objectList.Add(BattleObject.Copy(obj));
        }
        _format._actionObject = BattleObject.Copy(_battleObj);
        return true;
    }

    /// <summary>
    /// Splits the flat list into six-field groups in this order: type, overlap type, remaining
    /// time, interval, value1, value2. Type and overlap type are cast to int and byte, dropping any
    /// fraction; it relies on checkValueCount, since a partial last group would read past the end
    /// of the list.
    /// </summary>
    protected virtual void getParam(List<int> buffTypeList, List<byte> overlapTypeList, List<decimal> remainTimeList, List<decimal> intervalList, List<decimal> buffValue1List, List<decimal> buffValue2List)
    {
        for (int k = 0; k < _designFightFunction._valueList.Count; k += 6)
        {
            buffTypeList.Add((int)(_designFightFunction._valueList[k]));
            overlapTypeList.Add((byte)(_designFightFunction._valueList[k + 1]));
            remainTimeList.Add((decimal)(_designFightFunction._valueList[k + 2]));
            intervalList.Add((decimal)(_designFightFunction._valueList[k + 3]));
            buffValue1List.Add((decimal)(_designFightFunction._valueList[k + 4]));
            buffValue2List.Add((decimal)(_designFightFunction._valueList[k + 5]));
        }
    }
}
