/*
 * Tallies per-slot attack, damage and heal totals for both sides of a battle from a list of action
 * records, then finds the largest total per side. InitData runs only once. It creates an empty
 * record for each non-null object, keyed by its slot, and then walks the actions, crediting damage
 * to targets and attack or heal sums to the acting object. CalcMaxValue must be called after
 * InitData, because before that every method returns early or returns null. Each total is kept
 * twice, once from the over amounts and once from the not-over amounts.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleDamageMeter
{
    /// <summary>
    /// Largest over total per side, and at least 1 once CalcMaxValue has run; outside three battle
    /// types both sides hold the same value.
    /// </summary>
    public int _userMaxValue = 0;
    public int _enemyMaxValue = 0;

    public int _userMaxValueNotOver = 0;
    public int _enemyMaxValueNotOver = 0;

    public Battle.BattleType _battleType;
    /// <summary>
    /// Gates every other method, and keeps InitData from running twice, which would make the
    /// dictionary Add calls throw on keys that already exist.
    /// </summary>
    private bool _init = false;

    /// <summary>
    /// Keyed by BattleObject._slot; two objects on one side with the same slot make Add throw.
    /// </summary>
    private Dictionary<int, BattleDamageMeterData> _userList = new Dictionary<int, BattleDamageMeterData>();
    private Dictionary<int, BattleDamageMeterData> _enemyList = new Dictionary<int, BattleDamageMeterData>();

    /// <summary>
    /// Records are built before the actions are read so that the Damage and Attack lookups find
    /// their slots; a change whose slot has no record is dropped without error.
    /// </summary>
    public void InitData(Battle.BattleType battleType, List<BattleObject> initPlayer1ObjectList, List<BattleObject> initPlayer2ObjectList
        , List<BattleActionFormat> actionFormatList)
    {
        if (_init) return;
        _init = true;

        BattleDamageMeterData newData = null;
        BattleObject newObject = null;
        _battleType = battleType;

        for (int i = 0; i < initPlayer1ObjectList.Count; ++i)
        {
            newObject = initPlayer1ObjectList[i];
            if (newObject == null) continue;
            newData = new BattleDamageMeterData();
            _userList.Add(newObject._slot, newData);
        }

        for (int i = 0; i < initPlayer2ObjectList.Count; ++i)
        {
            newObject = initPlayer2ObjectList[i];
            if (newObject == null) continue;
            newData = new BattleDamageMeterData();
            _enemyList.Add(newObject._slot, newData);
        }

        // Move, size and none actions are skipped; any other action has its HP changes summed per
        // kind.
        for (int i = 0; i < actionFormatList.Count; i++)
        {
            BattleActionFormat eachFormat = actionFormatList[i];
            if (eachFormat == null) continue;
            BattleActionFormat.ACTION_TYPE_1 type1 = (BattleActionFormat.ACTION_TYPE_1)eachFormat._type1;
            if (type1 == BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_MOVE ||
                type1 == BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_SIZE ||
                type1 == BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_NONE)
                continue;

            int sumHpOver = 0;
            int sumHealOver = 0;
            int sumHpNotOver = 0;
            int sumHealNotOver = 0;

            foreach (var changeHpData in eachFormat._objectList)
            {
                // A positive change on the side opposite the actor counts as damage to that
                // target, and a negative change on the actor's own side counts as healing; other
                // combinations are ignored. Example: a player 1 actor hits two player 2 slots for
                // 30 and 50, so each target's _damage grows by its own amount and sumHpOver
                // reaches 80.
                if (changeHpData._changeHpAmountOver > 0 && changeHpData._isPlayer1 != eachFormat._actionObject._isPlayer1)
                {
                    int value = System.Math.Abs(changeHpData._changeHpAmountOver);
                    Damage(changeHpData._isPlayer1, changeHpData._slot, value);
                    sumHpOver += value;

                }
                else if (changeHpData._changeHpAmountOver < 0 && changeHpData._isPlayer1 == eachFormat._actionObject._isPlayer1)
                {
                    int value = System.Math.Abs(changeHpData._changeHpAmountOver);
                    sumHealOver += value;
                }


                // The not-over amount is checked separately from the over amount, so one entry can
                // add to both sets of totals.
                if (changeHpData._changeHpAmountNotOver > 0 && changeHpData._isPlayer1 != eachFormat._actionObject._isPlayer1)
                {
                    int value = System.Math.Abs(changeHpData._changeHpAmountNotOver);
                    DamageNotOver(changeHpData._isPlayer1, changeHpData._slot, value);
                    sumHpNotOver += value;

                }
                else if (changeHpData._changeHpAmountNotOver < 0 && changeHpData._isPlayer1 == eachFormat._actionObject._isPlayer1)
                {
                    int value = System.Math.Abs(changeHpData._changeHpAmountNotOver);
                    sumHealNotOver += value;
                }

            }
            // Crediting the actor after the loop gives it one total per action; the callee drops a
            // sum of zero.
            Attack(eachFormat._actionObject._isPlayer1, eachFormat._actionObject._slot, sumHpOver);
            Heal(eachFormat._actionObject._isPlayer1, eachFormat._actionObject._slot, sumHealOver);

            AttackNotOver(eachFormat._actionObject._isPlayer1, eachFormat._actionObject._slot, sumHpNotOver);
            HealNotOver(eachFormat._actionObject._isPlayer1, eachFormat._actionObject._slot, sumHealNotOver);
        }
    }

    /// <summary>
    /// Without a prior InitData both helpers return at once, and the maxima keep their earlier
    /// values, which start at 0.
    /// </summary>
    public void CalcMaxValue()
    {
        CalcMaxValueOver();
        CalcMaxValueNotOver();
    }

    private void CalcMaxValueOver()
    {
        if (!_init) return;

        // Starting at 1 keeps the result at least 1, even when every total is zero or a side has
        // no slots.
        _userMaxValue = 1;
        foreach (var each in _userList.Values)
        {
            if (_userMaxValue <= each._attack) _userMaxValue = each._attack;
            if (_userMaxValue <= each._damage) _userMaxValue = each._damage;
            if (_userMaxValue <= each._heal) _userMaxValue = each._heal;
        }

        _enemyMaxValue = 1;
        foreach (var each in _enemyList.Values)
        {
            if (_enemyMaxValue <= each._attack) _enemyMaxValue = each._attack;
            if (_enemyMaxValue <= each._damage) _enemyMaxValue = each._damage;
            if (_enemyMaxValue <= each._heal) _enemyMaxValue = each._heal;
        }

        // Except in new boss monster, dimension cube and fortress boss battles, both sides share
        // the larger maximum; for example, user 120 and enemy 300 both become 300.
        if (_battleType != Battle.BattleType.Battle_NewBossMonster && _battleType != Battle.BattleType.Battle_DimensionCube && _battleType != Battle.BattleType.Battle_Other_Fortress_Boss)
        {
            _enemyMaxValue = _userMaxValue = System.Math.Max(_userMaxValue, _enemyMaxValue);
        }
    }

    private void CalcMaxValueNotOver()
    {
        if (!_init) return;

        _userMaxValueNotOver = 1;
        foreach (var each in _userList.Values)
        {
            if (_userMaxValueNotOver <= each._attackNotOver) _userMaxValueNotOver = each._attackNotOver;
            if (_userMaxValueNotOver <= each._damageNotOver) _userMaxValueNotOver = each._damageNotOver;
            if (_userMaxValueNotOver <= each._healNotOver) _userMaxValueNotOver = each._healNotOver;
        }

        _enemyMaxValueNotOver = 1;
        foreach (var each in _enemyList.Values)
        {
            if (_enemyMaxValueNotOver <= each._attackNotOver) _enemyMaxValueNotOver = each._attackNotOver;
            if (_enemyMaxValueNotOver <= each._damageNotOver) _enemyMaxValueNotOver = each._damageNotOver;
            if (_enemyMaxValueNotOver <= each._healNotOver) _enemyMaxValueNotOver = each._healNotOver;
        }

        if (_battleType != Battle.BattleType.Battle_NewBossMonster && _battleType != Battle.BattleType.Battle_DimensionCube && _battleType != Battle.BattleType.Battle_Other_Fortress_Boss)
        {
            // Together these two lines give the same result as the single shared assignment in
            // CalcMaxValueOver: both sides end at the larger value.
            _userMaxValueNotOver = System.Math.Max(_userMaxValueNotOver, _enemyMaxValueNotOver);
            _enemyMaxValueNotOver = System.Math.Max(_userMaxValueNotOver, _enemyMaxValueNotOver);
        }
    }

    /// <summary>
    /// Returns null before InitData or when the chosen side has no record for the slot; isUser true
    /// selects the list built from the player 1 objects.
    /// </summary>
    public BattleDamageMeterData GetData(bool isUser, int slot)
    {
        if (!_init) return null;

        BattleDamageMeterData data = null;

        if (isUser)
            _userList.TryGetValue(slot, out data);
        else
            _enemyList.TryGetValue(slot, out data);

        return data;
    }

    /// <summary>
    /// Each of the six add methods works the same way: return before init, skip a zero value, skip
    /// an unknown slot, then add to one counter. The value is added as given, so a negative value
    /// lowers the total.
    /// </summary>
    public void Attack(bool isUser, int slot, int value)
    {
        if (!_init) return;
        if (value == 0) return;
        BattleDamageMeterData data = GetData(isUser, slot);
        if (data == null) return;

        data._attack += value;
    }

    public void Damage(bool isUser, int slot, int value)
    {
        if (!_init) return;
        if (value == 0) return;
        BattleDamageMeterData data = GetData(isUser, slot);
        if (data == null) return;

        data._damage += value;
    }

    public void Heal(bool isUser, int slot, int value)
    {
        if (!_init) return;
        if (value == 0) return;
        BattleDamageMeterData data = GetData(isUser, slot);
        if (data == null) return;

        data._heal += value;
    }


    public void AttackNotOver(bool isUser, int slot, int value)
    {
        if (!_init) return;
        if (value == 0) return;
        BattleDamageMeterData data = GetData(isUser, slot);
        if (data == null) return;

        data._attackNotOver += value;
    }

    public void DamageNotOver(bool isUser, int slot, int value)
    {
        if (!_init) return;
        if (value == 0) return;
        BattleDamageMeterData data = GetData(isUser, slot);
        if (data == null) return;

        data._damageNotOver += value;
    }

    public void HealNotOver(bool isUser, int slot, int value)
    {
        if (!_init) return;
        if (value == 0) return;
        BattleDamageMeterData data = GetData(isUser, slot);
        if (data == null) return;

        data._healNotOver += value;
    }


}

/// <summary>
/// Running totals for one slot; the NotOver fields mirror the first three but come from
/// _changeHpAmountNotOver.
/// </summary>
public class BattleDamageMeterData
{
    public int _attack = 0;
    public int _damage = 0;
    public int _heal = 0;

    public int _attackNotOver = 0;
    public int _damageNotOver = 0;
    public int _healNotOver = 0;
}
