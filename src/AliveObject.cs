/*
 * Abstract base for combat participants that stores enchant and honor-vestiture levels plus the
 * live buff and debuff lists, and works out which effects apply at a given moment. Callers ask
 * getBuffList or getDeBuffList for a type. These query the base type key and every overlap offset
 * key through BuffList or DeBuffList, which drop expired and cooling entries, usually keep only
 * the strongest, and return its values. decreaseBuffValue and decreaseDeBuffValue drain entry
 * values in place, and getBuffEndList and getDeBuffEndList then remove finished entries and return
 * them. Interval entries restart their cooldown when they are read, so every query changes state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// 전투시 대상이 되만한 모든 objects들의 최상위 클래스 이다.
/// </summary>
public abstract class AliveObject : BaseObject
{
    /// <summary>
    /// 주력만들기 스텟 적용
    /// </summary>
    public byte _skill1EnchantLevel = 0;
    public byte _skill2EnchantLevel = 0;
    public byte _skill3EnchantLevel = 0;
    public byte _skill4EnchantLevel = 0;
    public byte _skill5EnchantLevel = 0;
    public byte _skill6EnchantLevel = 0;
    public byte _skill7EnchantLevel = 0;
    public byte _skill8EnchantLevel = 0;
    public byte _skill9EnchantLevel = 0;
    public byte _skill10EnchantLevel = 0;
    /// <summary>
    /// The six honor-vestiture bytes map to worlds in GetHonorVestitureLevel: 0 Default, 1
    /// Akeatalos, 2 Grana, 3 Liveruna, 4 EledenMora and 5 Mion.
    /// </summary>
    public byte _honorVestiture0 = 0;
    public byte _honorVestiture1 = 0;
    public byte _honorVestiture2 = 0;
    public byte _honorVestiture3 = 0;
    public byte _honorVestiture4 = 0;
    public byte _honorVestiture5 = 0;

    public bool _isLock = false;
    public int _friendsUserId = 0;

    public decimal _sizeRatio = 1.0m;

    /// <summary>
    /// Only the fields directly after a NonSerialized attribute are excluded from serialization;
    /// the _init copies of the industry and union lists carry no attribute and are serialized.
    /// </summary>
    [NonSerialized]

    public List<GetIndustryPramOutPutData> _industryDataList = new List<GetIndustryPramOutPutData>();
    public List<GetIndustryPramOutPutData> _initIndustryDataList = new List<GetIndustryPramOutPutData>();
    [NonSerialized]

    public List<UnionDataParam> _unionDataList = new List<UnionDataParam>();
    public List<UnionDataParam> _initUnionDataList = new List<UnionDataParam>();
    /// <summary>
    /// The buff and debuff dictionaries are keyed by an integer type, either a plain eType value or
    /// that value plus an overlap offset as built in getBuffList. Each list holds the stacked
    /// entries for its key, and the methods below read and modify those lists in place.
    /// </summary>
    [NonSerialized]

    /// <summary>
    /// 유닛 전투시 포지티브 효과 버프 정보.
    /// </summary>
    public Dictionary<int, List<FightFunctionBuff.Data>> _buffList = new Dictionary<int, List<FightFunctionBuff.Data>>();
    /// <summary>
    /// 유닛 전투시 네가티브 효과 버프 정보.
    /// </summary>
    [NonSerialized]
    public Dictionary<int, List<FightFunctionDeBuff.Data>> _deBuffList = new Dictionary<int, List<FightFunctionDeBuff.Data>>();
    /// <summary>
    /// 유닛 전투시 포지티브 효과 버프 정보.
    /// </summary>
    [NonSerialized]
    public Dictionary<int, List<FightFunctionBuff.Data>> _reserveBuffList = new Dictionary<int, List<FightFunctionBuff.Data>>();
    /// <summary>
    /// 유닛 전투시 네가티브 효과 버프 정보.
    /// </summary>
    [NonSerialized]
    public Dictionary<int, List<FightFunctionDeBuff.Data>> _reserveDeBuffList = new Dictionary<int, List<FightFunctionDeBuff.Data>>();

    [NonSerialized]
    /// <summary>
    /// 유닛 전투시 추가 발동되는 스킬
    /// </summary>
    public List<int> _additionSkillList = new List<int>();

    /// <summary>
    /// Concrete subclasses supply every stat, identity and design lookup declared below; the buff
    /// logic in this class does not call them.
    /// </summary>
    public abstract int getLevel();
    public abstract int getHp();

    // 전투시 최대 값을 확인하기 위한 용도
    public abstract int getBattleHp();
    public abstract int getBattleAttack();
    public abstract int getBattleDefense();
    public abstract int getAttack();
    public abstract int getDefense();

    public abstract float getMoveSpeed();
    public abstract float getAttackSpeed();
    public abstract int getAttackDistance();

    public abstract int getCriticalChance();
    public abstract int getCriticalDamage();

    public abstract byte getFightType();
    public abstract int getAttackType();

    public abstract int getAvgStatA();
    public abstract int getAvgStatB();
    public abstract int getSumStatA();
    public abstract int getSumStatB();

    public abstract DesignSkill getDesignSkill(int slot, bool checkGrade = true);

    public abstract decimal getItemEnchantTotalValue();
    public abstract int getSize();

    public abstract int getCamp();
    public abstract int getMonsterType();
    public abstract int getAttributeType();
    public abstract DesignMonster.BossType getBossType();
    public abstract int getCountry();
    public abstract int getAttributeAttk(int attributeType);
    public abstract int getAttributeDef(int attributeType);
    public abstract decimal getIncreaseDamageForMonsterType(int monsterType);
    public abstract DesignHonorVestiture GetHonorVestiture(DesignOtherWorld.WorldID world);

    /// <summary>
    /// Maps a world to its vestiture field; any WorldID other than the six handled here returns 0
    /// rather than throwing.
    /// </summary>
    public byte GetHonorVestitureLevel(DesignOtherWorld.WorldID world)
    {
        if (world == DesignOtherWorld.WorldID.Default)
        {
            return _honorVestiture0;
        }
        else if ( world == DesignOtherWorld.WorldID.Akeatalos )
        {
            return _honorVestiture1;
        }
        else if ( world == DesignOtherWorld.WorldID.Grana )
        {
            return _honorVestiture2;
        }
        else if ( world == DesignOtherWorld.WorldID.Liveruna )
        {
            return _honorVestiture3;
        }
        
        else if ( world == DesignOtherWorld.WorldID.EledenMora )
        {
            return _honorVestiture4;
        }
        else if(world == DesignOtherWorld.WorldID.Mion)
        {
            return _honorVestiture5;
        }
        return 0;
    }

    /// <summary>
    /// Six bytes sum to at most 6 × 255 = 1530, so the cast to short cannot overflow.
    /// </summary>
    public short GetSumHonorVestitureLevel()
    {
        return (short)(_honorVestiture0 + _honorVestiture1 + _honorVestiture2 + _honorVestiture3 + _honorVestiture4 + _honorVestiture5);
    }

    /// <summary>
    /// Collects values for one buff type across its base key and all overlap keys. The base key is
    /// queried first. The loop then adds OVERRAPED to the type and raises the offset by 1000 until
    /// it passes 10000, querying each derived key, so stacked variants of the same buff end up in
    /// one list in key order. activeFightFunctionList gathers the ids of every contributing entry.
    /// </summary>
    public List<decimal> getBuffList(FightFunctionBuff.eType type, out BattleObject actionObject, List<int> activeFightFunctionList = null, byte slot = 1)
    {
        actionObject = null;

        var valueList = new List<decimal>();

        BattleObject battleObject = null;
        valueList.AddRange(BuffList((int)type, out actionObject, activeFightFunctionList, slot));
        for (var multiType = FightFunctionBuff.eType.OVERRAPED; (int)multiType <= 10000; multiType += 1000)
        {
            valueList.AddRange(BuffList((int)type + (int)multiType, out battleObject, activeFightFunctionList, slot));
            // actionObject starts as the owner returned for the base key and is replaced by the
            // owner from the last offset key that produced one; keys with no result leave it
            // unchanged.
            if (battleObject != null)
            {
                actionObject = battleObject;
            }
        }

        return valueList;
    }

    /// <summary>
    /// Overload for callers that don't need the acting object; the out value is discarded.
    /// </summary>
    public List<decimal> getBuffList(FightFunctionBuff.eType type, List<int> activeFightFunctionList = null, byte slot = 1)
    {
        BattleObject actionObject = null;
        return getBuffList(type, out actionObject, activeFightFunctionList, slot);
    }

    /// <summary>
    /// Resolves the effective buffs for one exact key. slot chooses which field is compared and
    /// returned: 1 uses _value1 and 2 uses _value2, and any other slot yields an empty list.
    /// </summary>
    public List<decimal> BuffList(int type, out BattleObject actionObject, List<int> activeFightFunctionList = null, byte slot = 1)
    {
        var valueList = new List<decimal>();
        actionObject = null;
        var tempList = new List<FightFunctionBuff.Data>();
        var fightFunctionList = new List<FightFunctionBuff.Data>();

        if (_buffList.ContainsKey(type))
        {
            // The ContainsKey guard keeps fightFunctionList as the initial empty list for a
            // missing key, so the loop never sees null.
            _buffList.TryGetValue(type, out fightFunctionList);
        }

        bool isValidRemainTime = true;
        FightFunctionBuff.Data refData = null;

        for (var i = 0; i < fightFunctionList.Count; i++)
        {
            FightFunctionBuff.Data temp = fightFunctionList[i];
            if (temp._isRemainTime)
            {
                if (temp._remainTime <= 0.0m)
                {
                    continue;
                }
            }
            
            // refData tracks the strongest unexpired entry, including entries still cooling down,
            // because it is updated before the interval check below.
            if (refData == null)
            {
                refData = temp;
            }

            if (slot == 1)
            {
                if (temp._value1 > refData._value1)
                {
                    refData = temp;
                }
            }
            else if (slot == 2)
            {
                if (temp._value2 > refData._value2)
                {
                    refData = temp;
                }
            }

            // 인터벌인게 유효하다 여부 체크.
            if (temp._isInterval)
            {
                // An interval entry whose cooldown is still running is skipped. A ready one is
                // admitted and its cooldown restarts here, so reading the list uses up the tick
                // even if this entry is not chosen later.
                if (temp._refInterval > 0.0m)
                {
                    continue;
                }
                else
                {
                    temp._refInterval = temp._interval;
                }
            }

            // 효과 계산.
            if (slot == 1)
            {
                tempList.Add(temp);
            }
            else if (slot == 2)
            {
                tempList.Add(temp);
            }
        }
        
        // 슬롯0은 시간이 남아 있든 없던지 효과 계산 해야함. 현재 동일 타입. 가장 큰 효과인것을 찾아 냄.
        if (isValidRemainTime)
        {
            // isValidRemainTime is never cleared in this method, so this reduction runs on every
            // call and keeps at most one entry: the first one holding the largest value in the
            // chosen slot, with ties keeping the earlier entry.
            FightFunctionBuff.Data findData = null;

            for (var i = 0; i < tempList.Count; i++)
            {
                FightFunctionBuff.Data temp = tempList[i];

                if (findData == null)
                {
                    findData = temp;
                }

                if (slot == 1)
                {
                    if (temp._value1 > findData._value1)
                    {
                        findData = temp;
                    }
                }
                else if (slot == 2)
                {
                    if (temp._value2 > findData._value2)
                    {
                        findData = temp;
                    }
                }
            }
            
            bool isValid = false;

            if (findData != null)
            {
                // A winning interval entry counts only if it is also the strongest entry overall.
                // For example, if A has _value1 10 but is cooling and B has 5 and is ready with an
                // interval, refData is A and findData is B, so nothing is returned. If B had no
                // interval, 5 would be returned.
                if (findData._isInterval)
                {
                    isValid = (refData == findData)? true : false;
                }
                else
                {
                    isValid = true;
                }

            }
            
            // tempList is cleared and refilled with the winner only, so the final loop sees zero
            // or one entry.
            tempList.Clear();

            if (isValid)
            {
                tempList.Add(findData);
            }
        }
                
        for (var i = 0; i < tempList.Count; i++)
		{
            FightFunctionBuff.Data temp = tempList[i];

            if (slot == 1)
            {
                bool isValid = false;

                // A dodge buff applies only when a battle roll seeded from the owner's side, slot,
                // battle time and start seed comes out below _value1. A success also sets the
                // owner's matching dodge flag as a side effect.
                if ((temp.GetBuffType() == FightFunctionBuff.eType.dodge ||
                    temp.GetBuffType() == FightFunctionBuff.eType.dodge_m))
                {
                    if (Battle.getBattleRand(temp._owner._isPlayer1, temp._owner._player._battle._time, temp._owner._slot, temp._owner._player._battle._startFightRandomSeed) < temp._value1)
                    {
                        isValid = true;

                        
                        if (temp.GetBuffType() == FightFunctionBuff.eType.dodge)
                        {
                            temp._owner._isDodge = true;
                        }
                        else
                        {
                            temp._owner._isDodge_m = true;
                        }
                    }
                    
                }
                else
                {
                    isValid = true;
                }

                if (isValid)
                {
                    // 값.
                    actionObject = temp._owner;
                    valueList.Add(temp._value1);
                    if (activeFightFunctionList != null)
                    {
                        activeFightFunctionList.Add(temp._fightFunctionId);
                    }
                }
                
            }
            else if (slot == 2)
            {
                // Slot 2 applies the surviving entry without any dodge roll.
                bool isValid = false;

                if (true)
                {
                    isValid = true;
                }

                if (isValid)
                {
                    // 값.
                    actionObject = temp._owner;
                    valueList.Add(temp._value2);
                    if (activeFightFunctionList != null)
                    {
                        activeFightFunctionList.Add(temp._fightFunctionId);
                    }
                }
            }
		}

        return valueList;
    }

    /// <summary>
    /// Debuff counterpart of getBuffList, with the same base-plus-offset key walk and the same rule
    /// that the last non-null owner becomes actionObject.
    /// </summary>
    public List<decimal> getDeBuffList(FightFunctionDeBuff.eType type, out BattleObject actionObject, List<int> activeFightFunctionList = null, byte slot = 1)
    {
        actionObject = null;

        var valueList = new List<decimal>();

        BattleObject battleObject = null;
        valueList.AddRange(DeBuffList((int)type, out actionObject, activeFightFunctionList, slot));
        for (var multiType = FightFunctionDeBuff.eType.OVERRAPED; (int)multiType <= 10000; multiType += 1000)
        {
            valueList.AddRange(DeBuffList((int)type + (int)multiType, out battleObject, activeFightFunctionList, slot));
            if (battleObject != null)
            {
                actionObject = battleObject;
            }
        }

        return valueList;
    }

    public List<decimal> getDeBuffList(FightFunctionDeBuff.eType type, List<int> activeFightFunctionList = null, byte slot = 1)
    {
        BattleObject actionObject = null;
        return getDeBuffList(type, out actionObject, activeFightFunctionList, slot);
    }

    /// <summary>
    /// Resolves the effective debuffs for one exact key, like BuffList but skipping null entries
    /// and making no random roll on slot 1.
    /// </summary>
    public List<decimal> DeBuffList(int type, out BattleObject actionObject, List<int> activeFightFunctionList = null, byte slot = 1)
    {
        var valueList = new List<decimal>();
        actionObject = null;
        var tempList = new List<FightFunctionDeBuff.Data>();
        var fightFunctionList = new List<FightFunctionDeBuff.Data>();

        if (_deBuffList.ContainsKey(type))
        {
            _deBuffList.TryGetValue(type, out fightFunctionList);
        }

        bool isValidRemainTime = true;
        FightFunctionDeBuff.Data refData = null;
        
        for (var i = 0; i < fightFunctionList.Count; i++)
        {
            FightFunctionDeBuff.Data temp = fightFunctionList[i];
            if (temp == null)
            {
                continue;
            }

            // 중독 / 출혈 / 공포 / 어둠 은 가장 큰 효과 하나만 고르지 않고 모두 적용함.
            if (temp.GetBuffType() == FightFunctionDeBuff.eType.bleed ||
                temp.GetBuffType() == FightFunctionDeBuff.eType.poison ||
                temp.GetBuffType() == FightFunctionDeBuff.eType.frame ||
                temp.GetBuffType() == FightFunctionDeBuff.eType.darkness 
                )
            {
                // One bleed, poison, frame or darkness entry anywhere in the list, checked even
                // before expiry, turns off the strongest-only reduction for the whole call. Every
                // ready entry of the key then contributes; two ready poison entries of 3 and 4
                // return [3, 4].
                isValidRemainTime = false;
            }

            if (temp._isRemainTime)
			{
                if (temp._remainTime <= 0.0m)
                {
                    continue;
                }
			}

            if (refData == null)
            {
                refData = temp;
            }
    
            if (slot == 1)
            {
                if (temp._value1 > refData._value1)
                {
                    refData = temp;
                }
            }
            else if (slot == 2)
            {
                if (temp._value2 > refData._value2)
                {
                    refData = temp;
                }
            }

            // 인터벌인게 유효하다 여부 체크.
            if (temp._isInterval)
            {
                if (temp._refInterval > 0.0m)
                {
                    continue;
                }
                else
                {
                    temp._refInterval = temp._interval;
                }
            }

            // 효과 계산.
            if (slot == 1)
            {
                    tempList.Add(temp);
            }
            else if (slot == 2)
            {
                    tempList.Add(temp);
            }
        }
        
        // 슬롯0은 시간이 남아 있든 없던지 효과 계산 해야함.
        if (isValidRemainTime)
        {
            // When the reduction does run, it follows the same tie and interval rules as BuffList.
            FightFunctionDeBuff.Data findData = null;

            for (var i = 0; i < tempList.Count; i++)
            {
                FightFunctionDeBuff.Data temp = tempList[i];

                if (findData == null)
                {
                    findData = temp;
                }

                if (slot == 1)
                {
                    if (temp._value1 > findData._value1)
                    {
                        findData = temp;
                    }
                }
                else if (slot == 2)
                {
                    if (temp._value2 > findData._value2)
                    {
                        findData = temp;
                    }
                }
            }

            bool isValid = false;

            if (findData != null)
            {
                if (findData._isInterval)
                {
                    isValid = (refData == findData) ? true : false;
                }
                else
                {
                    isValid = true;
                }
            }

            tempList.Clear();

            if (isValid)
            {
                tempList.Add(findData);
            }
        }

        for (var i = 0; i < tempList.Count; i++)
		{
            FightFunctionDeBuff.Data temp = tempList[i];

            // Both slots add the value and record the owner and id without further checks, so
            // actionObject ends as the owner of the last entry added.
            if (slot == 1)
            {
                valueList.Add(temp._value1);
                actionObject = temp._owner;
                if (activeFightFunctionList != null)
                {
                    activeFightFunctionList.Add(temp._fightFunctionId);
                }
            }
            else if (slot == 2)
            {
                valueList.Add(temp._value2);
                actionObject = temp._owner;
                if (activeFightFunctionList != null)
                {
                    activeFightFunctionList.Add(temp._fightFunctionId);
                }
            }
		}

        return valueList;
    }

    /// <summary>
    /// Drains an amount from the buffs under this exact key only, ignoring overlap keys. Expired
    /// and cooling entries are skipped, and the remainder is taken from each ready entry in list
    /// order. For example, entries of 30 and 50 with value1 40 end up at 0 and 40. value2 drains
    /// _value2 independently in the same pass.
    /// </summary>
    public void decreaseBuffValue(FightFunctionBuff.eType type, decimal value1, decimal value2 = 0.0m)
    {
        var fightFunctionList = new List<FightFunctionBuff.Data>();

        _buffList.TryGetValue((int)type, out fightFunctionList);
        // TryGetValue sets the out list to null for a missing key, replacing the initial empty
        // list, so this check is what protects the loop.
        if (fightFunctionList == null)
        {
            return;
        }

        for (var i = 0; i < fightFunctionList.Count; ++i)
		{
            FightFunctionBuff.Data temp = fightFunctionList[i];

            if (temp._isRemainTime)
            {
                if (temp._remainTime <= 0.0m)
                {
                    continue;
                }
            }

            // 인터벌인게 유효하다 여부 체크.
            if (temp._isInterval)
            {
                if (temp._refInterval > 0.0m)
                {
                    continue;
                }
            }

            // Entries already at zero or below are passed over so they absorb none of the amount.
            if (temp._value1 > 0.0m && value1 > 0.0m)
            {
                if (temp._value1 >= value1)
                {
                    temp._value1 -= value1;
                    value1 = 0;
                }
                else
                {
                    value1 -= temp._value1;
                    temp._value1 = 0;
                }
            }

            if (temp._value2 > 0.0m && value2 > 0.0m)
            {
                if (temp._value2 >= value2)
                {
                    temp._value2 -= value2;
                    value2 = 0;
                }
                else
                {
                    value2 -= temp._value2;
                    temp._value2 = 0;
                }

            }
		}
    }

    /// <summary>
    /// Debuff counterpart of decreaseBuffValue, with identical skipping and draining rules.
    /// </summary>
    public void decreaseDeBuffValue(FightFunctionDeBuff.eType type, decimal value1, decimal value2 = 0.0m)
    {
        var fightFunctionList = new List<FightFunctionDeBuff.Data>();

        _deBuffList.TryGetValue((int)type, out fightFunctionList);
        if (fightFunctionList == null)
        {
            return;
        }

        for (var i = 0; i < fightFunctionList.Count; ++i)
        {
            FightFunctionDeBuff.Data temp = fightFunctionList[i];

            if (temp._isRemainTime)
            {
                if (temp._remainTime <= 0.0m)
                {
                    continue;
                }
            }
            

            // 인터벌인게 유효하다 여부 체크.
            if (temp._isInterval)
            {
                if (temp._refInterval > 0.0m)
                {
                    continue;
                }
            }

            if (temp._value1 > 0.0m && value1 > 0.0m)
            {
                if (temp._value1 >= value1)
                {
                    temp._value1 -= value1;
                    value1 = 0;
                }
                else
                {
                    value1 -= temp._value1;
                    temp._value1 = 0;
                }
                
            }

            if (temp._value2 > 0.0m && value2 > 0.0m)
            {
                if (temp._value2 >= value2)
                {
                    temp._value2 -= value2;
                    value2 = 0;
                }
                else
                {
                    value2 -= temp._value2;
                    temp._value2 = 0;
                }                
            }
        }
    }

    /// <summary>
    /// 끝난 버프
    /// 1. 시간 만료. - 경과시간 적용 체크.
    /// 2. 누적 체크
    /// </summary>
    public List<FightFunctionBuff.Data> getBuffEndList()
    {
        var valueList = new List<FightFunctionBuff.Data>();

        foreach (List<FightFunctionBuff.Data> tempDataList in _buffList.Values)
        {
            if (tempDataList.Count < 1)
            {
                continue;
            }
            
            // Iterating over a copy allows entries to be removed from the live list during the
            // loop; lists that become empty stay in the dictionary under their key.
            var tempDataList2 = new List<FightFunctionBuff.Data>(tempDataList);

            for (var i = 0; i < tempDataList2.Count; i++)
		    {
                FightFunctionBuff.Data tempData = tempDataList2[i];

                if (tempData._isRemainTime)
                {
                    if (tempData._remainTime <= 0.0m)
                    {
                        valueList.Add(tempData);
                        tempDataList.Remove(tempData);
                    }
                }
           
                // time 외에 체크 조건.
                if ((tempData.GetBuffType() == FightFunctionBuff.eType.protection ||
                    tempData.GetBuffType() == FightFunctionBuff.eType.protection_count))
                {
                    // Protection buffs also end once decreaseBuffValue has drained _value1 to
                    // zero, whatever time they have left.
                    if (tempData._value1 <= 0.0m)
                    {
                        valueList.Add(tempData);
                        tempDataList.Remove(tempData);                        
                    }
                }
            }
        }

        return valueList;
    }


    /// <summary>
    /// Removes and returns only timed debuffs whose time has reached zero. Debuffs drained to zero
    /// by decreaseDeBuffValue, and untimed debuffs, stay in their lists.
    /// </summary>
    public List<FightFunctionDeBuff.Data> getDeBuffEndList()
    {
        var valueList = new List<FightFunctionDeBuff.Data>();

        foreach (List<FightFunctionDeBuff.Data> tempDataList in _deBuffList.Values)
        {
            if (tempDataList.Count < 1)
            {
                continue;
            }

            var tempDataList2 = new List<FightFunctionDeBuff.Data>(tempDataList);

            for (var i = 0; i < tempDataList2.Count; i++)
            {
                FightFunctionDeBuff.Data tempData = tempDataList2[i];

                if (tempData._isRemainTime)
                {
                    if (tempData._remainTime <= 0.0m)
                    {
                        valueList.Add(tempData);
                        tempDataList.Remove(tempData);
                    }
                }
            }
        }

        return valueList;
    }
}
