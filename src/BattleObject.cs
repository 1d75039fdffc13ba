/*
 * Holds the runtime state of one combatant in a battle simulated along a single x axis: position,
 * hit points, timers for movement, attack, stun, knockback and pull, and the skills it can fire.
 * initialize builds the skill list from the character or monster data, its equipped items and the
 * player's extra skill ids, then sets hit points and the first attack delay; initializePosition
 * places it by slot on its own side. decreaseDelay counts every timer down by a time step, the
 * boundary checks test reach against another object, and changeHp applies healing and damage.
 * checkDotHeal and checkDotDamage append Copy snapshots to the battle's _listData. Player 1 moves
 * toward larger x and player 2 toward smaller x, so most geometry branches on _isPlayer1.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class BattleObject
{
	public byte _slot;				// 아군 순번값

	public DecimalVector2 _pos;
	public bool _isPlayer1 = true;

	/// <summary>
	/// Last movement type, starting at NONE; Copy carries it into each snapshot.
	/// </summary>
	public BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2 _prevMoveType = BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.NONE;

	public decimal _moveStartTime = 0;
	public decimal _moveEndTime = 0;
	public int _maxHp;
	public int _curHp;
	/// <summary>
	/// -1 means unset; when it is 0 or more, initialize starts current hit points from it instead
	/// of full battle hit points.
	/// </summary>
	public int _realHp = -1;
	/// <summary>
	/// Set only through Copy's argument: the change a snapshot reports, positive for damage and
	/// negative for healing, as checkDotHeal and checkDotDamage pass it.
	/// </summary>
	public int _changeHpAmount = 0;
	/// <summary>
	/// changeHp sets this to the negated rounded amount, so damage is positive; Copy hands it to
	/// the snapshot and then clears it on the owner.
	/// </summary>
	public int _changeHpAmountOver = 0;
	/// <summary>
	/// The hit points actually lost, counting anything below zero as zero: at 30 hp, a change of
	/// -50 gives Over 50 but NotOver 30.
	/// </summary>
	public int _changeHpAmountNotOver = 0;
	public decimal _moveSpeed;

	/// <summary>
	/// Battle time at which hit points first reached zero or less; 0 while alive, and isDeath
	/// compares it with the queried time.
	/// </summary>
	[System.NonSerialized] public decimal _deathTime = 0;

	/// <summary>
	/// addKnockBack raises the remaining time and distance; _knockBackTime is the value isKnockBack
	/// reads and decreaseDelay counts down to zero.
	/// </summary>
	[System.NonSerialized] public decimal _remainKnockBackTime = 0;
	[System.NonSerialized] public decimal _knockBackTime = 0;
	[System.NonSerialized] public int _knockBackDistance = 0;
	[System.NonSerialized] public bool _isKnockBackOwner = false;

	[System.NonSerialized] public decimal _remainPullTime = 0;
	[System.NonSerialized] public decimal _pullTime = 0;
	[System.NonSerialized] public int _pullDistance = 0;

	/// <summary>
	/// addSturnTime raises _remainSturnTime; isSturn reads _sturnTime, which decreaseDelay counts
	/// down to zero.
	/// </summary>
	[System.NonSerialized] public decimal _remainSturnTime = 0;
	[System.NonSerialized] public decimal _sturnTime = 0;

	[System.NonSerialized] public bool _isMoveInvalid = false;

	/// <summary>
	/// While above zero, isMove returns false.
	/// </summary>
	[System.NonSerialized] public decimal _positionDelay = 0;

	/// <summary>
	/// While above zero, isAttack returns false; initialize sets it to the data's attack speed, so
	/// the first attack waits that long.
	/// </summary>
	[System.NonSerialized] public decimal _attackDelay = 0;

	[System.NonSerialized] public bool _prevAttackEnemyPlayer = false;
	[System.NonSerialized] public byte _prevAttackEnemy = 0;
	[System.NonSerialized] public int _prevAttackEnemyCount = 0;

	/// <summary>
	/// Set by increaseHitCount; checkEtcAttack fires checkHit skills only while it is true.
	/// </summary>
	[System.NonSerialized] public bool _isHitOnTime = false;

	[System.NonSerialized] public bool _isDodge = false;
	[System.NonSerialized] public bool _isDodge_m = false;

	/// <summary>
	/// Copied into every snapshot and passed to the buff and debuff lookups in checkDotDamage.
	/// </summary>
	public List<int> _actionBuffList = new List<int>();

	public List<int> _additionSkillList = new List<int>();

	public Dictionary<long, List<BattleObject>> _dicSummonList = new Dictionary<long, List<BattleObject>>();

	/// <summary>
	/// Filled by initializeSkill; decreaseDelay and checkEtcAttack walk it from the last entry to
	/// the first.
	/// </summary>
	[System.NonSerialized] public List<BaseBattleSkill> _battleSkillList = new List<BaseBattleSkill>();

	[System.NonSerialized] public Dictionary<int, List<int>> _checkProtectionCountList = new Dictionary<int, List<int>>();

	/// <summary>
	/// Per-key counters; increaseAttackCount and increaseHitCount only raise keys that already
	/// exist and never add new ones.
	/// </summary>
	[System.NonSerialized] public Dictionary<int, int> _normalAttackCount = new Dictionary<int, int>();
	[System.NonSerialized] public Dictionary<int, int> _normalHitCount = new Dictionary<int, int>();

	/// <summary>
	/// Copy gives each snapshot the battle's counter after incrementing it, so snapshots from one
	/// battle get increasing numbers.
	/// </summary>
	public int _refCount;
	public bool _isSummon = false;
	public bool _isAdditionObject = false;
	public Character _characterData;
	public Monster _monsterData;

	[System.NonSerialized] public BattlePlayer _player;

	/// <summary>
	/// Returns the character data if set, otherwise the monster data, otherwise null. The setter
	/// assigns by runtime type and never clears the other field, so with both set the character
	/// wins; a null value or one of neither type changes nothing.
	/// </summary>
	public AliveObject _data
	{
		get
		{
			if (_characterData != null)
				return _characterData;

			if (_monsterData != null)
				return _monsterData;

			return null;
		}

		set
		{
			if (value is Character)
				_characterData = value as Character;

			if (value is Monster)
				_monsterData = value as Monster;
		}
	}

	/// <summary>
	/// Skills are built first, and that step also adds item and extra skill ids to the data's own
	/// list; the player's extra ids are then appended here. Maximum hp is always full battle hp,
	/// while _realHp overrides only current hp: battle hp 1000 and _realHp 400 give 400 of 1000.
	/// </summary>
	public void initialize(Battle.BattleType battleType, BattlePlayer player)
	{
		initializeSkill(battleType, player._additionSkillList);
		this._additionSkillList.AddRange(player._additionSkillList);

		this._curHp = this._data.getBattleHp();
		this._maxHp = this._curHp;
		this._player = player;

		if (_realHp > -1)
		{
			this._curHp = this._realHp;
		}

		this._attackDelay = (decimal)this._data.getAttackSpeed();
	}

	/// <summary>
	/// Sets the slot from priority and raises the player's _maxSlot to at least it. A playerSlot
	/// other than 1 or 2 leaves _isPlayer1 as it was.
	/// </summary>
	public void initializePosition(BattlePlayer player, int playerSlot, byte priority, int maxObjectCount)
	{
		this._slot = priority;

		if (player != null)
			player._maxSlot = Math.Max(player._maxSlot, this._slot);

		if (playerSlot == 1)
			this._isPlayer1 = true;
		else if (playerSlot == 2)
			this._isPlayer1 = false;

		// Spacing shrinks by 10 for each object past five and never drops below 5: 7 objects give
		// 50 - 20 = 30, and 10 or more give 5.
		int term = 50;
		term -= 10 * (Math.Max(5, maxObjectCount) - 5);
		term = Math.Max(5, term);

		// Counted from the object's own edge, a lower slot stands farther in: with 7 objects,
		// spacing 30 and slot 2, player 1 stands at _posXMin + 150, and player 2 mirrors this from
		// _posXMax.
		if (this._isPlayer1)
			this._pos.x = Battle._posXMin + ((Math.Max(5, maxObjectCount) - this._slot) * term);
		else
			this._pos.x = Battle._posXMax - ((Math.Max(5, maxObjectCount) - this._slot) * term);
	}

	/// <summary>
	/// Assembles skills into a dictionary keyed by a running index, then turns each usable one into
	/// a BaseBattleSkill with that index as its byte slot. The index only ever grows, so no key
	/// repeats and Add cannot collide.
	/// </summary>
	void initializeSkill(Battle.BattleType battleType, List<int> additionSkillList)
	{
		Dictionary<int, DesignSkill> dicSkill = new Dictionary<int, DesignSkill>();

		int index = 0;
		// Keys 1 to 5 always hold the active skills, even when a lookup returns null; nulls are
		// skipped in the final loop. Lord characters map each key through _lordActiveSkillSlot
		// instead of using the index directly.
		for (int i = 1; i <= 5; ++i)
		{
			index++;

			DesignSkill skill = null;
			if (_data is Character && (_data as Character).isLord())
				skill = (_data as Character).getDesignSkill((_data as Character)._lordActiveSkillSlot[index - 1], true);
			else
				skill = _data.getDesignSkill(index, true);
			
			dicSkill.Add(index, skill);
		}

		// The sixth skill is looked up by id 11 for lords and by id 6 otherwise, and it takes a
		// key only when it exists.
		DesignSkill bySkill  = null;
		if (_data is Character)
		{
			if ((_data as Character).isLord())
				bySkill = (_data as Character).getDesignSkill(11, true);
			else
				bySkill = _data.getDesignSkill(6, true);
		}
		else
			bySkill = _data.getDesignSkill(6, true);

		if (bySkill != null)
		{
			index += 1;
			dicSkill.Add(index, bySkill);
		}

		Character character = _data as Character;
		if (character != null)
		{
			// Goes through the five item slots; empty slots and design ids below 1 add nothing.
			for (int i = 0; i < 5; ++i)
			{
				Item item = null;
				if (i == 0)
					item = character._itemSlot1;
				else if (i == 1)
					item = character._itemSlot2;
				else if (i == 2)
					item = character._itemSlot3;
				else if (i == 3)
					item = character._itemSlot4;
				else if (i == 4)
					item = character._itemSlot5;

				if (item == null || item._designId < 1)
					continue;

				List<int> itemSkillList = item.getDesignData()._skillList;

				// When a positive enchant level has a table entry, its skill list replaces the
				// item's base list entirely rather than adding to it.
				if (item._enchantLevel > 0)
				{
					DesignItemEnchant enchant = TableManager.Instance.GetItemEnchant(item._designId, item._enchantLevel);

					if (enchant != null)
					{
						itemSkillList = enchant._skillList;
					}
				}

				for (int j = 0; j < itemSkillList.Count; ++j)
				{
					DesignSkill skill = TableManager.Instance.GetLevel1Skill(itemSkillList[j]);

					// Only skills found in the table take a key, and only their ids are recorded
					// in the data's addition list.
					if (skill != null)
					{
						index += 1;

						dicSkill.Add(index, skill);
						this._data._additionSkillList.Add(itemSkillList[j]);
					}
				}
			}
		}

		// Unlike item skills, extra ids take a key and are recorded even when the lookup returns
		// null.
		for (int i = 0; i < additionSkillList.Count; ++i)
		{
			int skillId = additionSkillList[i];

			index += 1;

			DesignSkill skill = null;

			skill = TableManager.Instance.GetLevel1Skill(skillId);

			dicSkill.Add(index, skill);
			this._data._additionSkillList.Add(skillId);
		}

		// Skips null skills and skills without fight functions, and keeps a skill only when init
		// returns true.
		foreach (KeyValuePair<int, DesignSkill> item in dicSkill)
		{
			if (item.Value == null)
				continue;

			List<DesignFightFunction> allFightFunctionList = item.Value.getFightFunction();
			if (allFightFunctionList.Count < 1)
				continue;

			BaseBattleSkill battleSkill = new BaseBattleSkill();
			if (battleSkill.init(this, battleType, item.Value, (byte)item.Key) == true)
			{
				this._battleSkillList.Add(battleSkill);
			}
		}
	}

	/// <summary>
	/// Makes a snapshot for the action log. It shares the owner's _player and _data and copies
	/// position, hp and report fields, but not skills or timers. _changeHpAmount comes from the
	/// argument rather than from the owner.
	/// </summary>
	public static BattleObject Copy(BattleObject owner, int changeHpAmount = 0)
	{
		BattleObject obj = new BattleObject();
		obj._player = owner._player;
		// When the battle's _order flag is true, the snapshot's side is flipped.
		obj._isPlayer1 = (owner._player._battle._order == false ? owner._isPlayer1 : !owner._isPlayer1);
		obj._slot = owner._slot;
		obj._pos = owner._pos;

		obj._prevMoveType = owner._prevMoveType;
		obj._moveStartTime = owner._moveStartTime;
		obj._moveEndTime = owner._moveEndTime;
		obj._maxHp = owner._maxHp;
		obj._curHp = owner._curHp;
		obj._changeHpAmount = changeHpAmount;
		obj._changeHpAmountOver = owner._changeHpAmountOver;
		obj._changeHpAmountNotOver = owner._changeHpAmountNotOver;
		obj._moveSpeed = (decimal)owner._data.getMoveSpeed();

		obj._refCount = ++owner._player._battle._refCount;

		obj._actionBuffList.AddRange(owner._actionBuffList);

		obj._realHp = owner._realHp;
		obj._isSummon = owner._isSummon;

		obj._data = owner._data;

		// Cleared after copying, so each hp change is reported in only one snapshot.
		owner._changeHpAmountOver = 0;
		owner._changeHpAmountNotOver = 0;
		return obj;
	}

	/// <summary>
	/// A dead enemy is never in reach; unless isMoveCheck is set, an enemy being knocked back or
	/// pulled is not in reach either. The object's own span runs from its back edge to its front
	/// edge plus attack distance: a player 1 object at x 100 with size 40 and distance 60 spans 80
	/// to 180, so an enemy at 190 with size 30 (175 to 205) is in reach by the first test.
	/// </summary>
	public bool isAttackBoundary(BattleObject enemyObj, decimal time, bool isMoveCheck = false)
	{
		if (enemyObj.isDeath(time) == true)
			return false;

		if (isMoveCheck == false)
		{
			if (enemyObj.isKnockBack() == true)
				return false;

			if (enemyObj.isPull() == true)
				return false;
		}

		decimal beginX = 0;
		decimal endX = 0;
		decimal enemyBeginX = (enemyObj._pos.x - (enemyObj._data.getSize() / 2.0m));
		decimal enemyEndX = (enemyObj._pos.x + (enemyObj._data.getSize() / 2.0m));

		if (this._isPlayer1 == true)
		{
			beginX = this._pos.x - (this._data.getSize() / 2.0m);
			endX = this._pos.x + (this._data.getSize() / 2.0m) + this._data.getAttackDistance();
		}
		else
		{
			beginX = this._pos.x - (this._data.getSize() / 2.0m) - this._data.getAttackDistance();
			endX = this._pos.x + (this._data.getSize() / 2.0m);
		}

		if (beginX <= enemyBeginX && endX >= enemyBeginX)
			return true;

		if (endX >= enemyEndX && beginX <= enemyEndX)
			return true;

		if (beginX <= enemyBeginX && endX >= enemyEndX)
			return true;

		if (beginX >= enemyBeginX && endX <= enemyBeginX)
			return true;

		return false;
	}

	/// <summary>
	/// rangeType 1 gives a span of width range centred on this object; 2 reaches range backward
	/// toward smaller x up to its own right edge; 3 reaches range forward from its left edge. Any
	/// other value leaves the span as the single point 0. A hit needs either enemy edge or the
	/// enemy's centre inside the span: at x 500, type 1 with range 200 covers 400 to 600.
	/// </summary>
	public bool isRangeSkillBoundary(BattleObject enemyObj, byte rangeType, int range, decimal time)
	{
		if (enemyObj.isDeath(time) == true)
			return false;

		decimal beginX = 0;
		decimal endX = 0;
		decimal enemyBeginX = (enemyObj._pos.x - (enemyObj._data.getSize() / 2.0m));
		decimal enemyEndX = (enemyObj._pos.x + (enemyObj._data.getSize() / 2.0m));

		if (rangeType == 1)
		{
			beginX = this._pos.x - (range / 2.0m);
			endX = this._pos.x + (range / 2.0m);
		}
		else if (rangeType == 2)
		{
			beginX = this._pos.x - range;
			endX = this._pos.x + (this._data.getSize() / 2.0m);
		}
		else if (rangeType == 3)
		{
			beginX = this._pos.x - (this._data.getSize() / 2.0m);
			endX = this._pos.x + range;
		}

		if (beginX <= enemyBeginX && endX >= enemyBeginX)
			return true;

		if (beginX <= enemyEndX && endX >= enemyEndX)
			return true;

		if (beginX <= enemyObj._pos.x && endX >= enemyObj._pos.x)
			return true;

		return false;
	}

	/// <summary>
	/// True once this object's front edge has reached or passed the target's near edge: player 1 at
	/// 100 with size 40 (front 120) against a target at 140 with size 30 (near edge 125) is false.
	/// </summary>
	public bool isMoveEnemyBoundary(BattleObject obj, decimal time)
	{
		if (obj.isDeath(time) == true)
			return false;

		decimal size = obj._data.getSize();

		if (this._isPlayer1 == true)
		{
			decimal beginX = this._pos.x + (this._data.getSize() / 2.0m);
			decimal endX = obj._pos.x - (size / 2.0m);

			if (beginX >= endX)
				return true;
		}
		else
		{
			decimal beginX = this._pos.x - (this._data.getSize() / 2.0m);
			decimal endX = obj._pos.x + (size / 2.0m);

			if (beginX <= endX)
				return true;
		}

		return false;
	}

	/// <summary>
	/// The amount is rounded up, so -12.3 becomes -12 and 12.3 becomes 13. Hit points are capped at
	/// battle hp but have no lower bound, so they can go negative. With isChangeMaxHp both report
	/// fields stay 0.
	/// </summary>
	public decimal changeHp(decimal amount, decimal time, bool isChangeMaxHp = false)
	{
		this._changeHpAmountOver = 0;
		this._changeHpAmountNotOver = 0;

		int befHp = this._curHp;

		amount = Math.Ceiling(amount);

		this._curHp += (int)amount;
		this._curHp = Math.Min(this._data.getBattleHp(), this._curHp);

		if (isChangeMaxHp == false)
		{
			this._changeHpAmountOver = -(int)amount;
			this._changeHpAmountNotOver = Math.Max(0, befHp) - Math.Max(0, this._curHp);
		}

		// Only the first drop to zero or less records the time; any later positive hp clears it
		// again.
		if (this._curHp <= 0 && this._deathTime <= 0)
		{
			this._deathTime = time;
		}

		if (this._curHp > 0)
			this._deathTime = 0;

		return this._curHp;
	}

	/// <summary>
	/// Keeps the longer of the remaining and new stun; stuns do not add up.
	/// </summary>
	public void addSturnTime(decimal amount)
	{
		this._remainSturnTime = Math.Max(this._remainSturnTime, amount);
	}

	/// <summary>
	/// A new knockback is taken only when none is stored or it is farther than the stored one: with
	/// 50 stored, 30 is ignored and 80 replaces it, while the remaining time keeps the larger
	/// value. The owner flag is set whenever the stored distance equals the new one.
	/// </summary>
	public void addKnockBack(int distance, decimal time, bool isEnemy)
	{
		if (_knockBackDistance <= 0 || (this._knockBackDistance > 0 && _knockBackDistance < distance))
		{
			this._knockBackDistance = Math.Max(this._knockBackDistance, distance);
			this._remainKnockBackTime = Math.Max(this._remainKnockBackTime, time);

			if (this._knockBackDistance == distance)
			{
				if (isEnemy == true)
					this._isKnockBackOwner = false;
				else
					this._isKnockBackOwner = true;
			}
		}
	}

	/// <summary>
	/// Same acceptance rule as knockback, but the stored distance is at least 1.
	/// </summary>
	public void addPull(int distance, decimal time)
	{
		if (_pullDistance <= 0 || (this._pullDistance > 0 && _pullDistance < distance))
		{
			this._pullDistance = Math.Max(1, distance);
			this._remainPullTime = Math.Max(this._remainPullTime, time);
		}
	}

	/// <summary>
	/// Advances toward the enemy side by time times the data's move speed, not _moveSpeed, with no
	/// clamping.
	/// </summary>
	public void movePosition(decimal timeTerm)
	{
		DecimalVector2 move = new DecimalVector2();
		move.x = timeTerm * (decimal)this._data.getMoveSpeed();
		move.y = 0;

		if (this._isPlayer1 == true)
		{
			this._pos.x += move.x;
			this._pos.y += move.y;
		}
		else
		{
			this._pos.x -= move.x;
			this._pos.y += move.y;
		}
	}

	/// <summary>
	/// A positive distance moves forward and a negative one moves back. The distance is cut so the
	/// object's edge stops at _posXMax or _posXMin, truncated to int, and the moved distance is
	/// returned: with the front edge 20 short of _posXMax, a jump of 100 becomes 20.
	/// </summary>
	public int jumpPosition(int distance)
	{
		int resultDist = distance;

		if (this._isPlayer1)
		{
			if (distance > 0)
			{
				if (this._pos.x + (this._data.getSize() / 2.0m) + resultDist >= Battle._posXMax)
				{
					resultDist = Battle._posXMax - (int)(this._pos.x + (this._data.getSize() / 2.0m));
				}
			}
			else
			{
				if (this._pos.x - (this._data.getSize() / 2.0m) + resultDist <= Battle._posXMin)
				{
					resultDist = -(int)(this._pos.x - (this._data.getSize() / 2.0m) - Battle._posXMin);
				}
			}
		}
		else
		{
			if (distance > 0)
			{
				if (this._pos.x - (this._data.getSize() / 2.0m) - resultDist <= Battle._posXMin)
				{
					resultDist = (int)(this._pos.x - (this._data.getSize() / 2.0m) - Battle._posXMin);
				}
			}
			else
			{
				if (this._pos.x + (this._data.getSize() / 2.0m) - resultDist >= Battle._posXMax)
				{
					resultDist = -(Battle._posXMax - (int)(this._pos.x + (this._data.getSize() / 2.0m)));
				}
			}
		}

		movePosition(resultDist);

		return resultDist;
	}

	/// <summary>
	/// Clamps only against fixed values: player 1 x at most 1280 and player 2 x at least 1, not
	/// Battle's bounds.
	/// </summary>
	public void movePosition(int distance)
	{
		DecimalVector2 move = new DecimalVector2();
		move.x = distance;
		move.y = 0;

		if (this._isPlayer1 == true)
		{
			this._pos.x += move.x;
			this._pos.y += move.y;

			this._pos.x = Math.Min(1280, this._pos.x);
		}
		else
		{
			this._pos.x -= move.x;
			this._pos.y += move.y;

			this._pos.x = Math.Max(1, this._pos.x);
		}
	}

	/// <summary>
	/// Advances one time step for every timer, all flagged buff and debuff times, and each skill's
	/// cooldown.
	/// </summary>
	public void decreaseDelay(decimal timeTerm)
	{
		this.decreasePositionDelay(timeTerm);
		this.decreaseAttackDelay(timeTerm);
		this.decreaseSturnDelay(timeTerm);
		this.decreaseKnockBackDelay(timeTerm);
		this.decreasePullDelay(timeTerm);
		this.decreaseBuffTime(timeTerm);

		for (int i = this._battleSkillList.Count; i > 0; --i)
		{
			BaseBattleSkill skill = this._battleSkillList[i - 1];
			skill.decreaseCoolTime(timeTerm);
		}
	}

	public void decreasePositionDelay(decimal timeTerm)
	{
		this._positionDelay -= timeTerm;
		this._positionDelay = Math.Max(0, this._positionDelay);
	}

	public void decreaseAttackDelay(decimal timeTerm)
	{
		this._attackDelay -= timeTerm;
		this._attackDelay = Math.Max(0, this._attackDelay);
	}

	public void decreaseSturnDelay(decimal timeTerm)
	{
		this._sturnTime -= timeTerm;
		this._sturnTime = Math.Max(0, this._sturnTime);
	}

	public void decreaseKnockBackDelay(decimal timeTerm)
	{
		this._knockBackTime -= timeTerm;
		this._knockBackTime = Math.Max(0, this._knockBackTime);
	}

	public void decreasePullDelay(decimal timeTerm)
	{
		this._pullTime -= timeTerm;
		this._pullTime = Math.Max(0, this._pullTime);
	}

	/// <summary>
	/// Only entries with the matching flag count down, and values can fall below zero; nothing is
	/// removed here.
	/// </summary>
	public void decreaseBuffTime(decimal timeTerm)
	{
		foreach (List<FightFunctionBuff.Data> list in this._data._buffList.Values)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				FightFunctionBuff.Data data = list[i];
				if (data._isRemainTime == true)
					data._remainTime -= timeTerm;
				if (data._isInterval == true)
					data._refInterval -= timeTerm;
			}
		}

		foreach (List<FightFunctionDeBuff.Data> list in this._data._deBuffList.Values)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				FightFunctionDeBuff.Data data = list[i];
				if (data._isRemainTime == true)
					data._remainTime -= timeTerm;
				if (data._isInterval == true)
					data._refInterval -= timeTerm;
			}
		}
	}

	public bool isAttack()
	{
		if (this._attackDelay > 0)
			return false;

		return true;
	}

	public bool isMove()
	{
		if (this._positionDelay > 0)
			return false;

		return true;
	}

	/// <summary>
	/// An object whose death time is at or after the queried time still counts as alive: with death
	/// at 5.0, a query at 5.0 is false and one at 5.1 is true. With _deathTime 0 only hit points
	/// decide.
	/// </summary>
	public bool isDeath(decimal time)
	{
		if (this._deathTime >= time)
			return false;

		if (this._curHp <= 0)
			return true;

		return false;
	}

	public bool isSturn()
	{
		return (this._sturnTime > 0);
	}

	public bool isKnockBack()
	{
		return (this._knockBackTime > 0);
	}

	public bool isPull()
	{
		return (this._pullTime > 0);
	}

	/// <summary>
	/// Runs three passes in a fixed order: checkHit skills only if a hit was counted, then checkHp,
	/// then checkDeathCount, each from the last skill to the first.
	/// </summary>
	public void checkEtcAttack()
	{
		if (this._isHitOnTime)
		{
			for (int i = this._battleSkillList.Count; i > 0; --i)
			{
				BaseBattleSkill skill = this._battleSkillList[i - 1];

				if (skill.isSkill(BaseBattleSkill.eSkillActiveType.checkHit, this._player._battle._time))
				{
					skill.action(this._player._battle._time);
				}
			}
		}

		BattleActionFormat tempFormat = new BattleActionFormat();
		tempFormat._time = this._player._battle._time;

		for (int i = this._battleSkillList.Count; i > 0; --i)
		{
			BaseBattleSkill skill = this._battleSkillList[i - 1];

			if (skill.isSkill(BaseBattleSkill.eSkillActiveType.checkHp, this._player._battle._time))
			{
				skill.action(this._player._battle._time);
			}
		}

		for (int i = this._battleSkillList.Count; i > 0; --i)
		{
			BaseBattleSkill skill = this._battleSkillList[i - 1];

			if (skill.isSkill(BaseBattleSkill.eSkillActiveType.checkDeathCount, this._player._battle._time))
			{
				skill.action(this._player._battle._time);
			}
		}
	}

	/// <summary>
	/// Sums the non-negative heal values, rounds up and heals. It then logs an action with type 2/3
	/// and value 40, with the buff's source as actor and a snapshot of this object taken after
	/// healing, carrying the negated amount.
	/// </summary>
	public void checkDotHeal(Battle battle)
	{
		decimal dotHealCount = 0;
		BattleObject targetDotHeal = null;
		List<decimal> dotHealList = this._data.getBuffList(FightFunctionBuff.eType.dotHeal, out targetDotHeal, null, 1);
		for (int i = 0; i < dotHealList.Count; ++i)
		{
			if (dotHealList[i] >= 0)
				dotHealCount += Math.Max(0, dotHealList[i]);
		}

		if (dotHealCount > 0)
		{
			int changeAmount = (int)Math.Ceiling(dotHealCount);

			if (changeAmount != 0)
			{
				this.changeHp(changeAmount, this._player._battle._time);

				BattleActionFormat battleAction = new BattleActionFormat();
				battleAction._time = this._player._battle._time;
				battleAction._type1 = 2;
				battleAction._type2 = 3;
				battleAction._actionObject = Copy(targetDotHeal);
				battleAction._objectList.Add(Copy(this, -changeAmount));
				battleAction._value1 = 40;
				battle._listData.Add(battleAction);
			}
		}
	}

	/// <summary>
	/// For each of the four debuff types, sums the damage and rounds it up. Protection buffs absorb
	/// first, and the absorbed amount is taken from them; modifiers then scale what is left. The
	/// result is applied and logged as action 2/4 with the debuff type in _value1.
	/// </summary>
	public void checkDotDamage(Battle battle)
	{
		List<FightFunctionDeBuff.eType> list = new List<FightFunctionDeBuff.eType>();
		list.Add(FightFunctionDeBuff.eType.bleed);
		list.Add(FightFunctionDeBuff.eType.poison);
		list.Add(FightFunctionDeBuff.eType.frame);
		list.Add(FightFunctionDeBuff.eType.darkness);

		for (int i = 0; i < list.Count; ++i)
		{
			FightFunctionDeBuff.eType type = list[i];

			decimal dotDamageCount = 0;
			BattleObject targetDotDamage = null;
			List<decimal> dotDamageList = this._data.getDeBuffList(type, out targetDotDamage, null, 1);

			for (int j = 0; j < dotDamageList.Count; ++j)
			{
				if (dotDamageList[j] >= 0)
					dotDamageCount += Math.Max(0, dotDamageList[j]);
			}

			if (dotDamageCount > 0)
			{
				int changeAmount = (int)Math.Ceiling(dotDamageCount);

				decimal protectionCount = 0;
				List<decimal> protectionList = this._data.getBuffList(FightFunctionBuff.eType.protection, _actionBuffList, 1);

				for (int j = 0; j < protectionList.Count; ++j)
				{
					protectionCount += protectionList[j];
				}

				// Absorbs up to the protection total: 100 damage against 30 protection leaves 70
				// and uses up 30.
				if (protectionCount > 0)
				{
					decimal checkChangeAmount = 0;
					if (protectionCount - changeAmount >= 0)
					{
						checkChangeAmount = changeAmount;
					}
					else
					{
						checkChangeAmount = protectionCount;
					}
					this._data.decreaseBuffValue(FightFunctionBuff.eType.protection, checkChangeAmount, 0);

					changeAmount = Convert.ToInt32(changeAmount - checkChangeAmount);
				}

				decimal increaseDotDamageCount = 0;
				decimal decreaseDotDamageCount = 0;
				decimal dotDamageCountPercent = 0;

				if (type == FightFunctionDeBuff.eType.bleed)
				{
					protectionList = this._data.getBuffList(FightFunctionBuff.eType.decrease_bleed, _actionBuffList, 1);
					for (int j = 0; j < protectionList.Count; ++j)
					{
						decreaseDotDamageCount += protectionList[j];
					}
				}
				else if (type == FightFunctionDeBuff.eType.poison)
				{
					protectionList = this._data.getBuffList(FightFunctionBuff.eType.decrease_poison, _actionBuffList, 1);
					for (int j = 0; j < protectionList.Count; ++j)
					{
						decreaseDotDamageCount += protectionList[j];
					}
				}
				else if (type == FightFunctionDeBuff.eType.frame)
				{
					protectionList = this._data.getBuffList(FightFunctionBuff.eType.decrease_frame, _actionBuffList, 1);
					for (int j = 0; j < protectionList.Count; ++j)
					{
						decreaseDotDamageCount += protectionList[j];
					}
				}
				else if (type == FightFunctionDeBuff.eType.darkness)
				{
					protectionList = this._data.getBuffList(FightFunctionBuff.eType.decrease_darkness, _actionBuffList, 1);
					for (int j = 0; j < protectionList.Count; ++j)
					{
						decreaseDotDamageCount += protectionList[j];
					}
				}

				if (type == FightFunctionDeBuff.eType.bleed)
				{
					protectionList = this._data.getDeBuffList(FightFunctionDeBuff.eType.increase_bleed, _actionBuffList, 1);
					for (int j = 0; j < protectionList.Count; ++j)
					{
						increaseDotDamageCount += protectionList[j];
					}
				}
				else if (type == FightFunctionDeBuff.eType.poison)
				{
					protectionList = this._data.getDeBuffList(FightFunctionDeBuff.eType.increase_poison, _actionBuffList, 1);
					for (int j = 0; j < protectionList.Count; ++j)
					{
						increaseDotDamageCount += protectionList[j];
					}
				}
				else if (type == FightFunctionDeBuff.eType.frame)
				{
					protectionList = this._data.getDeBuffList(FightFunctionDeBuff.eType.increase_frame, _actionBuffList, 1);
					for (int j = 0; j < protectionList.Count; ++j)
					{
						increaseDotDamageCount += protectionList[j];
					}
				}
				else if (type == FightFunctionDeBuff.eType.darkness)
				{
					protectionList = this._data.getDeBuffList(FightFunctionDeBuff.eType.increase_darkness, _actionBuffList, 1);
					for (int j = 0; j < protectionList.Count; ++j)
					{
						increaseDotDamageCount += protectionList[j];
					}
				}

				// Reduction is capped at 10000 and increase floored at 0, and the net value is
				// applied per 100000: 100 damage with increase 20000 and decrease 5000 becomes 100
				// + 100 × 0.15 = 115. Convert.ToInt32 rounds half to even.
				decreaseDotDamageCount = Math.Min(10000, decreaseDotDamageCount);
				increaseDotDamageCount = Math.Max(0, increaseDotDamageCount);

				dotDamageCountPercent = increaseDotDamageCount - decreaseDotDamageCount;

				if (dotDamageCountPercent != 0)
				{
					changeAmount = Math.Max(0, Convert.ToInt32(changeAmount + (changeAmount * (dotDamageCountPercent / 100000))));
				}

				if (changeAmount != 0)
				{
					this.changeHp(-changeAmount, this._player._battle._time);

					BattleActionFormat battleAction = new BattleActionFormat();
					battleAction._time = this._player._battle._time;
					battleAction._type1 = 2;
					battleAction._type2 = 4;
					battleAction._actionObject = Copy(targetDotDamage);
					battleAction._objectList.Add(Copy(this, changeAmount));
					battleAction._value1 = (int)type;
					battle._listData.Add(battleAction);
				}
			}
		}
	}

	/// <summary>
	/// Pairs every filter type below 7 on this object with every one on the other and collects each
	/// advantage row the table returns for the two codes.
	/// </summary>
	public List<DesignAdvantage> getAdvantage(BattleObject otherObj)
	{
		List<DesignAdvantage> tempList = new List<DesignAdvantage>();

		for (DesignFightFunction.targetFilterType targetType1 = DesignFightFunction.targetFilterType.fightType; (int)targetType1 < 7; ++targetType1)
		{
			int code1 = 0;
			int code2 = 0;

			if (targetType1 == DesignFightFunction.targetFilterType.fightType)
				code1 = this._data.getFightType();
			else if (targetType1 == DesignFightFunction.targetFilterType.campType)
				code1 = this._data.getCamp();
			else if (targetType1 == DesignFightFunction.targetFilterType.monsterType)
				code1 = this._data.getMonsterType();
			else if (targetType1 == DesignFightFunction.targetFilterType.attributeType)
				code1 = this._data.getAttributeType();
			else if (targetType1 == DesignFightFunction.targetFilterType.bossType)
				code1 = (int)this._data.getBossType();
			else if (targetType1 == DesignFightFunction.targetFilterType.country)
				code1 = this._data.getCountry();

			for (DesignFightFunction.targetFilterType targetType2 = DesignFightFunction.targetFilterType.fightType; (int)targetType2 < 7; ++targetType2)
			{
				if (targetType2 == DesignFightFunction.targetFilterType.fightType)
					code2 = otherObj._data.getFightType();
				else if (targetType2 == DesignFightFunction.targetFilterType.campType)
					code2 = otherObj._data.getCamp();
				else if (targetType2 == DesignFightFunction.targetFilterType.monsterType)
					code2 = otherObj._data.getMonsterType();
				else if (targetType2 == DesignFightFunction.targetFilterType.attributeType)
					code2 = otherObj._data.getAttributeType();
				else if (targetType2 == DesignFightFunction.targetFilterType.bossType)
					code2 = (int)otherObj._data.getBossType();
				else if (targetType2 == DesignFightFunction.targetFilterType.country)
					code2 = otherObj._data.getCountry();

				DesignAdvantage tempAdvantage = TableManager.Instance.GetAdvantage((int)targetType1, code1, (int)targetType2, code2);

				if (tempAdvantage != null)
				{
					tempList.Add(tempAdvantage);
				}
			}
		}

		return tempList;
	}

	/// <summary>
	/// Iterates a copy so the writes do not change the dictionary being enumerated; only existing
	/// keys are raised.
	/// </summary>
	public void increaseAttackCount(int count)
	{
		foreach (var item in new Dictionary<int, int>(this._normalAttackCount))
		{
			this._normalAttackCount[item.Key] = this._normalAttackCount[item.Key] + count;
		}
	}

	/// <summary>
	/// Also marks a hit, so the next checkEtcAttack fires checkHit skills.
	/// </summary>
	public void increaseHitCount(int count)
	{
		this._isHitOnTime = true;

		foreach (var item in new Dictionary<int, int>(this._normalHitCount))
		{
			this._normalHitCount[item.Key] = this._normalHitCount[item.Key] + count;
		}
	}
}
