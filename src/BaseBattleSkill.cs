/*
 * Drives one skill of a battle object. init turns the skill's design data into a list of fight
 * functions and registers per-slot attack and hit counters on the owner. isSkill decides on each
 * call whether the skill may fire: it latches the activation conditions, then checks the trigger
 * conditions, cooldown, delay, remaining uses, and whether any fight function found a target.
 * action then runs the targeted fight functions, updates hit and attack counters, and restarts
 * itself and any listed sibling skills through releaseSkill. isSkill must run before action,
 * because getTarget fills the target lists that action reads.
 */
using System.Collections.Generic;

/// <summary>
/// One instance serves one skill slot of a battle object; subclasses may override the virtual
/// checks and the release steps.
/// </summary>
public class BaseBattleSkill
{
    /// <summary>
    /// Selects which kind of event is being checked; isConditionCheck tests only the condition
    /// types that belong to the given kind and ignores the rest.
    /// </summary>
    public enum eSkillActiveType
    {
        checkAttack = 0,
        checkHit = 1,
        checkHp = 2,
        checkDeathCount = 3,
    }

    /// <summary>
    /// Activation latch: once changeActiveState sets it, nothing in this class clears it again.
    /// </summary>
    private bool _isActive = false;
    private byte _curSkillSlot;
    protected List<BaseFightFunction> _fightFunctionList = new List<BaseFightFunction>();
    protected DesignSkill _designSkill = null;
    protected BattleObject _battleObj = null;
    protected decimal _durationTime = 0;
    /// <summary>
    /// Remaining uses. It is reloaded from the design count at the end of init, lowered by
    /// releaseCount, or parked at 9999 when the design count is 0.
    /// </summary>
    protected short _activeCount = 0;
    /// <summary>
    /// Battle time of the last isDelayTime call or release; the next isDelayTime call subtracts the
    /// time since then from _delayAmount.
    /// </summary>
    public decimal _lastDelayCheckTime = 0;
    public decimal _delayAmount = 0;
    /// <summary>
    /// Remaining cooldown; the skill counts as ready when this is zero or below.
    /// </summary>
    public decimal _coolTimeAmount = 0;

    //조건형 스킬 원 상태로 돌릴때 체크하기 위해

    public bool _isPrevEnemyAttackCondition = false;
    /// <summary>
    /// Set when condition type 6 passes, so releaseSkill zeroes this slot's normal-attack counter;
    /// the hit flag below does the same for type 7 and the hit counter.
    /// </summary>
    public bool _isNormalAttackCondition = false;
    public bool _isNormalHitCondition = false;
    /// <summary>
    /// Result of CheckVerfTime, taken once at the end of init.
    /// </summary>
    private bool _isVerfTime = false;

    public BaseBattleSkill()
    {
    }

    /// <summary>
    /// Returns false and leaves the skill fields unset when either argument is null, when the
    /// battle type is not allowed, or when no fight function could be built and initialized.
    /// </summary>
    public virtual bool init(BattleObject battleObj, Battle.BattleType battleType, DesignSkill designSkill, byte skillSlot)
    {
        if (battleObj == null)
            return false;

        if (designSkill == null)
            return false;

        // A 0 in the design's battle type list allows every battle type; otherwise battleType
        // itself must appear in the list.
        if (!designSkill._battleTypeList.Contains(0))
        {
            bool isBattleType = false;
            for (int i = 0; i < designSkill._battleTypeList.Count; i++)
            {
                byte desingbattleType = designSkill._battleTypeList[i];
                if (desingbattleType == (byte)battleType)
                {
                    isBattleType = true;
                    break;
                }
            }

            if (!isBattleType)
                return false;
        }

        List<DesignFightFunction> designList = designSkill.getFightFunction();

        for (int i = 0; i < designList.Count; i++)
        {
            DesignFightFunction designFightFunc = designList[i];

            if (designFightFunc == null) continue;

            BaseFightFunction fightFunc = null;

            // Types without a case here, such as Provoke or eSkillEffectX, leave fightFunc null
            // and are skipped below.
            switch ((BaseFightFunction.eBattleSkillType)designFightFunc._type)
            {
                case BaseFightFunction.eBattleSkillType.TargetAttack: fightFunc = new FightFunctionTargetAttack(); break;
                case BaseFightFunction.eBattleSkillType.KnockBack: fightFunc = new FightFunctionKnockBack(); break;
                case BaseFightFunction.eBattleSkillType.Sturn: fightFunc = new FightFunctionSturn(); break;
                case BaseFightFunction.eBattleSkillType.Buff: fightFunc = new FightFunctionBuff(); break;
                case BaseFightFunction.eBattleSkillType.PierceDecrease: fightFunc = new FightFunctionPierceDecrease(); break;
                case BaseFightFunction.eBattleSkillType.Heal: fightFunc = new FightFunctionHeal(); break;
                case BaseFightFunction.eBattleSkillType.Vampire: fightFunc = new FightFunctionVampire(); break;
                case BaseFightFunction.eBattleSkillType.ConsecutiveAttack: fightFunc = new FightFunctionConsecutiveAttack(); break;
                case BaseFightFunction.eBattleSkillType.DeBuff: fightFunc = new FightFunctionDeBuff(); break;
                case BaseFightFunction.eBattleSkillType.PullEnemy: fightFunc = new FightFunctionPullEnemy(); break;
                case BaseFightFunction.eBattleSkillType.Pull: fightFunc = new FightFunctionPull(); break;
                case BaseFightFunction.eBattleSkillType.AttackIncrease: fightFunc = new FightFunctionAttackIncrease(); break;
                case BaseFightFunction.eBattleSkillType.RemoveBuff: fightFunc = new FightFunctionRemoveBuff(); break;
                case BaseFightFunction.eBattleSkillType.RemoveDebuff: fightFunc = new FightFunctionRemoveDeBuff(); break;
                case BaseFightFunction.eBattleSkillType.PercentHeal: fightFunc = new FightFunctionPercentHeal(); break;
                case BaseFightFunction.eBattleSkillType.PierceIncrease: fightFunc = new FightFunctionPierceIncrease(); break;
                case BaseFightFunction.eBattleSkillType.AttackDecrease: fightFunc = new FightFunctionAttackDecrease(); break;
                case BaseFightFunction.eBattleSkillType.staticField: fightFunc = new FightFunctionStaticFiled(); break;
                case BaseFightFunction.eBattleSkillType.decrease_knockback: fightFunc = new FightFunctionDecreaseKnockBack(); break;
                case BaseFightFunction.eBattleSkillType.decrease_sturn: fightFunc = new FightFunctionDecreaseSturn(); break;
                case BaseFightFunction.eBattleSkillType.decrease_enemy_defense: fightFunc = new FightFunctionEnemyDefense(); break;
                case BaseFightFunction.eBattleSkillType.defense_pierce: fightFunc = new FightFunctionDefensePierce(); break;
                case BaseFightFunction.eBattleSkillType.decrease_pierce: fightFunc = new FightFunctionDecreasePierce(); break;
                case BaseFightFunction.eBattleSkillType.decrease_enemy_attack_m: fightFunc = new FightFunctionDecreaseEnemyAttackM(); break;
                case BaseFightFunction.eBattleSkillType.protection: fightFunc = new FightFunctionProtection(); break;
                case BaseFightFunction.eBattleSkillType.decrease_enemy_attack: fightFunc = new FightFunctionDecreaseEnemyAttack(); break;
                case BaseFightFunction.eBattleSkillType.reflection: fightFunc = new FightFunctionReflection(); break;
                case BaseFightFunction.eBattleSkillType.protection_count: fightFunc = new FightFunctionProtectionCount(); break;
                case BaseFightFunction.eBattleSkillType.igonore_knockback: fightFunc = new FightFunctionIgnoreKnockBack(); break;
                case BaseFightFunction.eBattleSkillType.ignore_sturn: fightFunc = new FightFunctionIgnoreSturn(); break;
                case BaseFightFunction.eBattleSkillType.ignore_pull_enemy: fightFunc = new FightFunctionIgnorePullEnemy(); break;
                case BaseFightFunction.eBattleSkillType.bleed: fightFunc = new FightFunctionBleed(); break;
                case BaseFightFunction.eBattleSkillType.poison: fightFunc = new FightFunctionPoison(); break;
                case BaseFightFunction.eBattleSkillType.frame: fightFunc = new FightFunctionFrame(); break;
                case BaseFightFunction.eBattleSkillType.darkness: fightFunc = new FightFunctionDarkness(); break;
                case BaseFightFunction.eBattleSkillType.summon: fightFunc = new FightFunctionSummon(); break;
                case BaseFightFunction.eBattleSkillType.addObject: fightFunc = new FightFunctionAddObject(); break;
            }
            
            if (fightFunc == null) continue;

            // A fight function whose own init fails is dropped rather than kept.
            if (fightFunc.init(this, battleObj, designFightFunc))
                _fightFunctionList.Add(fightFunc);
        }
        
        if (_fightFunctionList.Count < 1)
            return false;

        // These fields must be set before releaseSkill below, which reads _designSkill and
        // _battleObj.
        _designSkill = designSkill;
        _battleObj = battleObj;
        _curSkillSlot = skillSlot;

        // Each slot gets its own normal-attack and normal-hit counter starting at 0; condition
        // types 6 and 7 read them by this slot.
        _battleObj._normalAttackCount.Add(_curSkillSlot, 0);
        _battleObj._normalHitCount.Add(_curSkillSlot, 0);

        // Releasing at time 0 sets the attack delay, delay amount and delay clock. It also runs
        // releaseCount, which is why _activeCount is reloaded afterwards: a design count of 3
        // drops to 2 here, then is set back to 3.
        releaseSkill(0.0m);

        // Clearing the cooldown that releaseSkill just set makes the skill ready at once, while
        // its design delay still applies.
        _coolTimeAmount = 0;
        _activeCount = _designSkill._activeCount;

        // Runs last because it inspects the finished fight function list.
        _isVerfTime = CheckVerfTime();

        return true;
    }

    /// <summary>
    /// Returns false without releasing when no fight function acted. It relies on the target lists
    /// filled by the preceding isSkill call.
    /// </summary>
    public virtual bool action(decimal time)
    {
        byte actionCount = 0;
        List<BattleObject> objList = new List<BattleObject>();
        List<BaseFightFunction> actionFightFunctionList = new List<BaseFightFunction>();

        for (int i = 0; i < _fightFunctionList.Count; i++)
        {
            BaseFightFunction fightFunc = _fightFunctionList[i];

            if (!fightFunc.isConditionCheck())
                continue;
            
            // isSkillTarget reads the list that getTarget filled during isSkill.
            if (!fightFunc.isSkillTarget())
                continue;

            if (fightFunc.action(time))
            {
                actionCount++;
                actionFightFunctionList.Add(fightFunc);

                // Targets are gathered only when the skill adds hits; a target struck by several
                // fight functions is listed once.
                if (_designSkill._hitCount > 0)
                {
                    List<BattleObject> targetList = fightFunc.getTargetList();

                    for (int j = 0; j < targetList.Count; j++)
                    {
                        BattleObject targetObj = targetList[j];

                        if (targetObj != null)
                        {
                            if (!objList.Contains(targetObj))
                                objList.Add(targetObj);
                        }
                    }
                }
            }
        }

        if (actionCount < 1)
            return false;

        // Each distinct target gets _hitCount added once per action, however many fight functions
        // struck it.
        for (int i = 0; i < objList.Count; i++)
        {
            BattleObject targetObj = objList[i];

            if (targetObj != null)
            {
                targetObj.increaseHitCount(_designSkill._hitCount);
            }
        }

        // addEnemyAttackCount runs first because it reads the target lists of the fight functions
        // that acted.
        if (_designSkill._attackCountUp > 0)
        {
            addEnemyAttackCount(actionFightFunctionList);
            _battleObj.increaseAttackCount(_designSkill._attackCountUp);
        }

        // Each index in the reset list releases every other skill of the owner whose design index
        // matches. This restarts that skill's cooldown and delay and consumes one of its uses; a
        // skill never resets itself through this list.
        for (int i = 0; i < _designSkill._resetTargetList.Count; i++)
        {
            int targetIndex = _designSkill._resetTargetList[i];

            for (int j = _battleObj._battleSkillList.Count; j > 0; j--)
            {
                BaseBattleSkill battleSkill = _battleObj._battleSkillList[j - 1];

                if (_designSkill._index == battleSkill._designSkill._index)
                    continue;

                if (targetIndex == battleSkill._designSkill._index)
                    battleSkill.releaseSkill(time);
            }
        }

        // The skill releases itself last, after any sibling skills.
        releaseSkill(time);

        return true;
    }

    /// <summary>
    /// Latches _isActive the first time the activation conditions pass for this event kind; later
    /// calls return at once.
    /// </summary>
    public void changeActiveState(eSkillActiveType type, decimal time) //스킬액션 - ConditionList
    {
        if (_isActive == true)
            return;

        if (isConditionCheck(time, type, true))
            _isActive = true;
    }

    /// <summary>
    /// Runs its checks in order: time, activation latch, trigger conditions, cooldown, delay,
    /// remaining uses, and target search. The first check that fails returns false.
    /// </summary>
    public bool isSkill(eSkillActiveType type, decimal time)
    {
        
        // At time zero or earlier, only skills flagged by CheckVerfTime may go on.
        if (time <= 0.0m && !IsVerfTime())
            return false;

        changeActiveState(type, time);

        if (!_isActive)
            return false;

        if (!isConditionCheck(time, type, false))
            return false;

        if (!isCoolTime())
            return false;

        // This is reached only after the earlier checks pass. Because isDelayTime subtracts all
        // the time since its last call, ticks skipped here still count toward the delay.
        if (!isDelayTime(time))
            return false;

        // A design count of 0 means no limit, so the remaining count is not checked.
        if (_designSkill._activeCount > 0)
        {
            if (_activeCount <= 0)
                return false;
        }

        // Every fight function searches for targets, even after an earlier one found some, so each
        // has a fresh list for action.
        byte targetCount = 0;
        for (int i = 0; i < _fightFunctionList.Count; ++i)
        {
            BaseFightFunction fightFunc = _fightFunctionList[i];

            if (fightFunc.getTarget(time))
                ++targetCount;
        }

        if (targetCount < 1)
            return false;

        return true;
    }

    public virtual bool isCoolTime()
    {
        if (_coolTimeAmount > 0.0m)
            return false;

        return true;
    }

    public int GetSkillSlot()
    {
        return _curSkillSlot;
    }

    /// <summary>
    /// For example, a release at 10 with design delay 3 sets _delayAmount to 3. A call at 11.5
    /// lowers it to 1.5 and returns false; a call at 13 lowers it to 0 and returns true. A design
    /// delay of 0 or less always passes.
    /// </summary>
    public virtual bool isDelayTime(decimal time)
    {
        // 멈춰있는 동안은 _lastDelayCheckTime 갱신
        // 다시 실행될때 까지 (time - _lastDelayCheckTime) 만큼 deleAmount 감소
        decimal timeTerm = time - _lastDelayCheckTime;
        _lastDelayCheckTime = time;

        // If time is earlier than the last check, the step is negative and only the clock moves.
        if (timeTerm > 0.0m)
            decreaseDelayTime(timeTerm);

        if ((decimal)_designSkill._delay > 0.0m && _delayAmount > 0.0m)
            return false;

        return true;
    }
    /// <summary>
    /// Lowers the remaining cooldown; the value may go below zero, which still counts as ready.
    /// </summary>
    public virtual void decreaseCoolTime(decimal timeTerm)
    {
        _coolTimeAmount = _coolTimeAmount - timeTerm;
    }

    public virtual void decreaseDelayTime(decimal timeTerm)
    {
        _delayAmount = _delayAmount - timeTerm;
    }

    //스킬 - ConditionList
    protected virtual bool isConditionCheck(decimal time, eSkillActiveType skillActiveType, bool isCheckActive)
    {
        // Conditions are ORed: the first one that passes returns true, and an empty list returns
        // false. With isCheckActive the activation lists are used, otherwise the trigger lists.
        // For trigger checks of attack events with _attackSpeedOn set, a running attack delay
        // blocks the skill.
        if (!isCheckActive && skillActiveType == eSkillActiveType.checkAttack)
        {
            if (_designSkill._attackSpeedOn && _battleObj._attackDelay > 0.0m)
                return false;
        }

        List<short> conditionList;
        List<float> conditionValueList;
        
        if (isCheckActive)
        {
            conditionList = _designSkill._activeConditionList;
            conditionValueList = _designSkill._activeConditionValueList;
        }
        else
        {
            conditionList = _designSkill._conditionList;
            conditionValueList = _designSkill._conditionValueList;
        }

        for (int i = 0; i < conditionList.Count; ++i)
        {
            // A condition with no value at the same index stops the whole check with false.
            if (conditionValueList.Count < i + 1)
                return false;

            short conditionType = conditionList[i];
            decimal conditionValue = (decimal)conditionValueList[i];

            //데이터간 약속으로 공격시 체크 확률은 1 타입 0 액티브 무조건 받음

            if (skillActiveType == eSkillActiveType.checkAttack)
            {
                // Type 0 passes any attack event unconditionally.
                if (conditionType == 0) /*일반*/
                    return true;
                else if (conditionType == 1) /*약화*/
                {
                    // Passes once the streak of attacks on one enemy, kept by addEnemyAttackCount,
                    // reaches the value; the flag makes releaseSkill clear that streak.
                    if (_battleObj._prevAttackEnemyCount >= (int)conditionValue)
                    {
                        _isPrevEnemyAttackCondition = true;
                        return true;
                    }
                }
                else if (conditionType == 6) /*일반공격*/
                {
                    if (_battleObj._normalAttackCount.ContainsKey(_curSkillSlot) && _battleObj._normalAttackCount[_curSkillSlot] >= (int)conditionValue)
                    {
                        _isNormalAttackCondition = true;
                        return true;
                    }
                }
                else if (conditionType == 8) /*Hp이하*/
                {
                    // HP is scaled to 0–10000. curHp 300 of maxHp 1000 gives 3000, so a value of
                    // 3000 passes at 30% or lower. A maxHp of 0 makes the decimal division throw.
                    decimal curMaxHp = _battleObj._curHp / (decimal)_battleObj._maxHp * 10000.0m;
                    if (curMaxHp <= conditionValue)
                        return true;
                }
                else if (conditionType == 9) /*Hp이상*/
                {
                    decimal curMaxHp = _battleObj._curHp / (decimal)_battleObj._maxHp * 10000.0m;
                    if (curMaxHp >= conditionValue)
                        return true;
                }
                else if (conditionType == 10) /*캐릭터 전투*/
                {
                    // Types 10 to 17 treat every entry of the value list as an id, not only the
                    // value at this index, and pass if any id matches. Types 10 to 13 ask the
                    // owner's player and 14 to 17 ask the enemy player, with true for the include
                    // form and false for the exclude form.
                    for (int j = 0; j < conditionValueList.Count; ++j)
                    {
                        if (_battleObj._player.checkCharacterId(time, (int)conditionValueList[j], true))
                            return true;
                    }
                }
                else if (conditionType == 11) /*캐릭터 전투 제외*/
                {
                    for (int j = 0; j < conditionValueList.Count; ++j)
                    {
                        if (_battleObj._player.checkCharacterId(time, (int)conditionValueList[j], false))
                            return true;
                    }
                }
                else if (conditionType == 12) /*몬스터 전투*/
                {
                    for (int j = 0; j < conditionValueList.Count; ++j)
                    {
                        if (_battleObj._player.checkMonsterId(time, (int)conditionValueList[j], true))
                            return true;
                    }
                }
                else if (conditionType == 13) /*몬스터 전투 제외*/
                {
                    for (int j = 0; j < conditionValueList.Count; ++j)
                    {
                        if (_battleObj._player.checkMonsterId(time, (int)conditionValueList[j], false))
                            return true;
                    }
                }
                else if (conditionType == 14) /*캐릭터 존재*/
                {
                    for (int j = 0; j < conditionValueList.Count; ++j)
                    {
                        if (_battleObj._player._enemyPlayer.checkCharacterId(time, (int)conditionValueList[j], true))
                            return true;
                    }
                }
                else if (conditionType == 15) /*캐릭터 존재 제외*/
                {
                    for (int j = 0; j < conditionValueList.Count; ++j)
                    {
                        if (_battleObj._player._enemyPlayer.checkCharacterId(time, (int)conditionValueList[j], false))
                            return true;
                    }
                }
                else if (conditionType == 16) /*몬스터 존재*/
                {
                    for (int j = 0; j < conditionValueList.Count; ++j)
                    {
                        if (_battleObj._player._enemyPlayer.checkMonsterId(time, (int)conditionValueList[j], true))
                            return true;
                    }
                }
                else if (conditionType == 17) /*몬스터 존재 제외*/
                {
                    for (int j = 0; j < conditionValueList.Count; ++j)
                    {
                        if (_battleObj._player._enemyPlayer.checkMonsterId(time, (int)conditionValueList[j], false))
                            return true;
                    }
                }
                else if (conditionType == 18) /*시간 값 이상*/
                {
                    // Compares battle time with the value truncated to an int, so 12.7 becomes 12.
                    if (time >= (int)conditionValueList[i])
                        return true;
                }
            }
            else if (skillActiveType == eSkillActiveType.checkHit)
            {
                // Passes once this slot's normal-hit counter reaches the value; the flag makes
                // releaseSkill zero the counter.
                if (conditionType == 7) /*일반공격 피격*/
                {
                    if (_battleObj._normalHitCount.ContainsKey(_curSkillSlot) && _battleObj._normalHitCount[_curSkillSlot] >= (int)conditionValue)
                    {
                        _isNormalHitCondition = true;
                        return true;
                    }
                }
            }
            else if (skillActiveType == eSkillActiveType.checkHp)
            {
                if (conditionType == 2) /*Hp이하*/
                {
                    // Uses the same 0–10000 HP scale as types 8 and 9 above.
                    decimal curMaxHp = _battleObj._curHp / (decimal)_battleObj._maxHp * 10000.0m;
                    if (curMaxHp <= conditionValue)
                        return true;
                }
                else if (conditionType == 3) /*Hp이상*/
                {
                    decimal curMaxHp = _battleObj._curHp / (decimal)_battleObj._maxHp * 10000.0m;
                    if (curMaxHp >= conditionValue)
                        return true;
                }
            }
            else if (skillActiveType == eSkillActiveType.checkDeathCount)
            {
                if (conditionType == 4) /*아군사망수 이상*/
                {
                    // The value is cast to byte before it is compared with the death count.
                    if (_battleObj._player.checkDeathCount(time) >= (byte)conditionValue)
                        return true;
                }
                else if (conditionType == 5) /*적군사망수 이상*/
                {
                    if (_battleObj._player._enemyPlayer.checkDeathCount(time) >= (byte)conditionValue)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Restarts the skill after it fires, or when another skill resets it: attack delay, cooldown,
    /// delay, use count, and any counters whose conditions triggered it.
    /// </summary>
    protected virtual void releaseSkill(decimal time)
    {
        // Unless the design sets _resetAttackSpeed, the owner's attack delay restarts at its full
        // attack speed.
        if (!_designSkill._resetAttackSpeed)
            _battleObj._attackDelay = (decimal)_battleObj._data.getAttackSpeed();

        // A design cooldown of 0 or less falls back to the owner's attack speed.
        if ((decimal)_designSkill._coolTime <= 0.0m)
            _coolTimeAmount = (decimal)_battleObj._data.getAttackSpeed();
        else
            _coolTimeAmount = (decimal)_designSkill._coolTime;

        if ((decimal)_designSkill._delay <= 0.0m)
            _delayAmount = 0;
        else
            _delayAmount = (decimal)_designSkill._delay;

        // The delay is counted from the battle time of the release.
        _lastDelayCheckTime = time;

        releaseCount();

        // Only the counters whose conditions actually passed are cleared; other progress toward
        // those conditions is kept.
        if (_isPrevEnemyAttackCondition)
        {
            _isPrevEnemyAttackCondition = false;
            initEnemyAttackCount(false, 100, 0);
        }

        if (_isNormalAttackCondition)
        {
            _isNormalAttackCondition = false;
            _battleObj._normalAttackCount[_curSkillSlot] = 0;
        }
        if (_isNormalHitCondition)
        {
            _isNormalHitCondition = false;
            _battleObj._normalHitCount[_curSkillSlot] = 0;
        }
    }

    /// <summary>
    /// A design count of 3 goes 2, 1, 0 over three releases, after which isSkill refuses; a design
    /// count of 0 is set to 9999 on every release.
    /// </summary>
    protected virtual void releaseCount()
    {
        if (_designSkill._activeCount == 0)
            _activeCount = 9999;
        else
            _activeCount--;
    }

    /// <summary>
    /// Writes the owner's record of the last enemy attacked: its side, slot and streak count. Calls
    /// that pass the same values as the defaults clear the streak.
    /// </summary>
    public void initEnemyAttackCount(bool initPlayer = false, byte initSlot = 100, int initCount = 0)
    {
        _battleObj._prevAttackEnemyPlayer = initPlayer;
        _battleObj._prevAttackEnemy = initSlot;
        _battleObj._prevAttackEnemyCount = initCount;
    }

    /// <summary>
    /// Counts consecutive attacks on one enemy. Any acting fight function aimed at more than one
    /// target, or any number of distinct targets other than one, clears the streak. With exactly
    /// one target, the same slot and side adds _attackCountUp; otherwise the streak restarts at
    /// _attackCountUp. With a count-up of 1, three actions on one enemy give 1, 2, 3.
    /// </summary>
    private void addEnemyAttackCount(List<BaseFightFunction> actionFightFunctionList)
    {
        if (actionFightFunctionList.Count < 1)
            return;

        List<BattleObject> objList = new List<BattleObject>();

        for (int i = 0; i < actionFightFunctionList.Count; i++)
        {
            BaseFightFunction fightFunc = actionFightFunctionList[i];

            if (fightFunc.getDesignFightFunction()._targetCount > 1)
            {
                initEnemyAttackCount(false, 100, 0);
                return;
            }

            for (int j = 0; j < fightFunc.getTargetList().Count; j++)
            {
                BattleObject target = fightFunc.getTargetList()[j];
                if (!objList.Contains(target))
                    objList.Add(target);
            }
        }

        if (objList.Count == 1)
        {
            // 같은 종류의 타겟이면
            if (_battleObj._prevAttackEnemy == objList[0]._slot && _battleObj._prevAttackEnemyPlayer == objList[0]._isPlayer1)
                _battleObj._prevAttackEnemyCount = _battleObj._prevAttackEnemyCount + _designSkill._attackCountUp;
            else
                initEnemyAttackCount(objList[0]._isPlayer1, objList[0]._slot, _designSkill._attackCountUp);
        }
        else
        {
            initEnemyAttackCount(false, 100, 0);
        }
    }

    /// <summary>
    /// Returns the list field itself, so changes made by callers affect this skill.
    /// </summary>
    public List<BaseFightFunction> getFightFunctionList()
    {
        return _fightFunctionList;
    }

    public DesignSkill getDesignSkill()
    {
        return _designSkill;
    }

    public bool IsVerfTime()
    {
        return _isVerfTime;
    }

    /// <summary>
    /// True only when every fight function is a FightFunctionBuff or FightFunctionDeBuff, including
    /// subclasses such as FightFunctionDecreaseSturn. An empty list gives false, and the loop stops
    /// at the first function of any other kind.
    /// </summary>
    private bool CheckVerfTime()
    {
        bool result = false;
        for( int i = 0; i < _fightFunctionList.Count; ++i )
        {
            BaseFightFunction fightFunc = _fightFunctionList[i];
            if( fightFunc as FightFunctionBuff != null) {
                result = true;
            }else if(fightFunc as FightFunctionDeBuff != null) {
                result = true;
            }else {
                result = false;
            }

            if(result == false) break;
        }
        return result;
    }
}
