/*
 * Base class for one effect of a skill: it holds the skill, the caster and the design record,
 * picks targets in getTarget, and logs a skill action record in action. getTarget must run before
 * action and isSkillTarget, since both read the _targetList it fills; BaseBattleSkill calls them
 * in that order. Targets come from the enemy's or the caster's own object list, ordered by
 * priority, filtered, capped at the design target count, and optionally widened to objects in
 * range of the first target.
 */
using System.Collections.Generic;

public class BaseFightFunction
{
    public enum eBattleSkillType
    {
        None = 0,
        TargetAttack = 1,
        KnockBack = 2,
        Sturn = 3,
        Buff = 4,
        PierceDecrease = 5,
        Heal = 6,
        Vampire = 7,
        ConsecutiveAttack = 8,
        DeBuff = 9,
        Provoke = 10, // 도발
        PullEnemy = 11,
        Pull = 12,
        AttackIncrease = 13,
        RemoveBuff = 14,
        RemoveDebuff = 15,
        PercentHeal = 16,
        PierceIncrease = 17,
        AttackDecrease = 18,
        staticField = 19,
        decrease_knockback = 101,
        decrease_sturn = 102,
        decrease_enemy_defense = 103,
        defense_pierce = 104,
        decrease_pierce = 105,
        decrease_enemy_attack_m = 106,
        protection = 107,
        decrease_enemy_attack = 108,
        reflection = 109,
        protection_count = 110,
        igonore_knockback = 111,
        ignore_sturn = 112,
        ignore_pull_enemy = 113,
        bleed = 201,
        poison = 202,
        frame = 203,
        darkness = 204,
        summon = 301,
        addObject = 302,
        eSkillEffectX = 401, // effect-only record (spine values), no battle action
        Size = 303,
    }

    protected BattleActionFormat _format = null;
    protected BaseBattleSkill _baseSkill = null;
    protected DesignFightFunction _designFightFunction = null;
    protected BattleObject _battleObj = null;
    protected BattleObject _targetObject = null;
    protected List<BattleObject> _targetList = new List<BattleObject>();

    public BaseFightFunction()
    {
    }

    /// <summary>
    /// Returns false and stores nothing when any argument is null.
    /// </summary>
    public virtual bool init(BaseBattleSkill baseSkill, BattleObject battleObj, DesignFightFunction designFightFunction)
    {
        if (baseSkill == null)
            return false;

        if (battleObj == null)
            return false;

        if (designFightFunction == null)
            return false;

        _baseSkill = baseSkill;
        _battleObj = battleObj;
        _designFightFunction = designFightFunction;

        return true;
    }

    /// <summary>
    /// Appends one record to the battle's action log, stamped with the battle's own time rather
    /// than the time argument, and returns true.
    /// </summary>
    public virtual bool action(decimal time)
    {
        _format = new BattleActionFormat();
        _format._time = _battleObj._player._battle._time;	// time
        _format._type1 = 2;										// type1 : 2 스킬
        _format._type2 = 2;										// type2 : 2 induce 유발
        _format._value1 = _baseSkill.getDesignSkill()._index;    // value1 : index
        _format._value2 = _designFightFunction._index;           // value2 : slot
        _format._value4 = _baseSkill.getDesignSkill()._level;    // value4 : 스킬 레벨
        _format._value5 = _designFightFunction._index;           // value5 : 슬롯
        _battleObj._player._battle._listData.Add(_format);

        return true;
    }

    /// <summary>
    /// Returns true when at least one target was kept.
    /// </summary>
    public virtual bool getTarget(decimal time)
    {
        _targetList.Clear();

        List<BattleObject> skillTargetList = new List<BattleObject>();
        skillTargetList = getSkillTargetList();
    
        // A Caster priority overrides everything else: the caster alone is the target, and no sort
        // or filter runs.
        if (_designFightFunction._targetPriorityList.Contains((byte)DesignFightFunction.ePriorityTarget.Caster))
        {
            _targetList.Add(_battleObj);
            _targetObject = _targetList[0];
            return true;
        }

        // This sorts the player's actual object list in place, because getSkillTargetList returns
        // it directly; both later exits therefore sort it back by slot.
        BattleObjectSort.SortByPriority(skillTargetList, _designFightFunction, _battleObj, time);

        getTargetList(skillTargetList, time);

        if (_targetList.Count < 1)
        {
            BattleObjectSort.SortBySlotAsc(skillTargetList);
            return false;
        }

        _targetObject = _targetList[0];

        // With a range type, the first pass keeps only the top-priority target. The second pass
        // adds objects within range of it, up to the target count including that first target. For
        // example, a target count of 3 keeps the first target plus at most two nearby ones.
        if (_designFightFunction._rangeType != 0)
        {
            _targetList.Clear();
            _targetList.Add(_targetObject);
            getTargetList(skillTargetList, time, true);
        }

        BattleObjectSort.SortBySlotAsc(skillTargetList);

        return true;
    }

    protected void getTargetList(List<BattleObject> skillTargetList, decimal time, bool isCheckRangeBoundary = false)
    {
        // Dead objects and objects without data are skipped. A target count of 0 stops the loop at
        // once, leaving no targets.
        for (int i = 0; i < skillTargetList.Count; i++)
        {
            BattleObject targetObj = skillTargetList[i];
            if (targetObj.isDeath(time))
                continue;

            AliveObject target = targetObj._data;
            if (target == null)
                continue;

            if (!isCheckRangeBoundary && _designFightFunction._rangeType != 0 && _targetList.Count > 0)
                break;
            
            if (_targetList.Count == _designFightFunction._targetCount)
                break;

            // An empty filter list accepts every object.
            if (_designFightFunction._targetFilterList.Count < 1 || _designFightFunction.OnTargetFilter(target))
            {
                if (!isCheckRangeBoundary)
                {
                    if (!_designFightFunction._isAttackDistance)
                    {
                        _targetList.Add(targetObj);
                    }
                    else
                    {
                        if (_battleObj.isAttackBoundary(targetObj, time))
                            _targetList.Add(targetObj);
                    }
                }
                else
                {
                    // 첫번째 타겟 체크
                    if (_targetObject == targetObj)
                        continue;
                    
                    // 공격범위에서 다른아군을 찾는 타입일 경우 (1bit 적군, 2bit : 아군)
                    byte curRangeType = _designFightFunction._rangeType;
                    // For an object not on player 1's side, the enemy and ally range types are
                    // swapped before the boundary test; other range types pass unchanged.
                    if (!_battleObj._isPlayer1) // 플레이어2번라인
                    {
                        if (curRangeType == (byte)DesignFightFunction.eRangeType.EnemyRange)
                            curRangeType = (byte)DesignFightFunction.eRangeType.AllyRange;
                        else if (curRangeType == (byte)DesignFightFunction.eRangeType.AllyRange)
                            curRangeType = (byte)DesignFightFunction.eRangeType.EnemyRange;
                    }

                    if (_targetObject.isRangeSkillBoundary(targetObj, curRangeType, _designFightFunction._range, time))
                        _targetList.Add(targetObj);
                }
            }
        }
    }

    private List<BattleObject> getSkillTargetList()
    {
        // Team 0 selects the enemy player's objects; any other value selects the caster's own
        // side.
        if (_designFightFunction._targetTeam == 0)
            return _battleObj._player._enemyPlayer._battleObjectList;

        return _battleObj._player._battleObjectList;
    }

    /// <summary>
    /// Reflects only the result of the last getTarget call.
    /// </summary>
    public bool isSkillTarget()
    {
        return _targetList.Count > 0;
    }

    public DesignFightFunction getDesignFightFunction()
    {
        return _designFightFunction;
    }
    
    public virtual bool isConditionCheck()
    {
        return true;
    }

    public List<BattleObject> getTargetList()
    {
        return _targetList;
    }
}
