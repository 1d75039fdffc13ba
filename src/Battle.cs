/*
 * Runs a whole two-sided fight as a fixed-step simulation and records what happened as a list of
 * BattleActionFormat entries in _listData. Initialize prepares both BattlePlayer sides, links them
 * to each other and to this battle, snapshots their starting objects and picks a seed offset.
 * Start then loads the damage tuning from game config, runs Play tick by tick until isBattleEnd
 * sets the _win codes, removes added objects, grants the reward and hands the snapshots and log to
 * the damage meter. Inside each tick the objects act in phases (skill or basic attack, movement,
 * damage and heal over time, extra attacks, then jumps and buff changes), and each phase writes to
 * the shared log. The static damage helpers read static tuning fields that loadConfigValue fills
 * on every Start, and the random rolls made here come from a seed table indexed by time, slot,
 * side and the battle's start seed.
 */
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Instance fields hold one fight's state and log. The static fields below are shared by every
/// Battle and are overwritten whenever any battle calls Start.
/// </summary>
public class Battle 
{
	/// <summary>
	/// isBattleEnd and CalcDamage branch on specific members, and isServerBattle treats every value
	/// except the two TEST members as a server battle. The numbers are not contiguous: after 19 the
	/// next members are 101 and 130.
	/// </summary>
	public enum BattleType
	{
		Battle_None								= 0,
		Battle_PVP								= 1,
		Battle_Occupy_Essence					= 2,
		NOT_USE_Battle_BossMonster				= 3,
		Battle_PVP_FriendShip					= 4,
		Battle_PVP_TEST							= 5,
		Battle_Other_TEST						= 6,
		Battle_Catch_Monster					= 7,
		Battle_Occupy_Dungeon					= 8,
		Battle_Open_Region						= 9,
		Battle_DungeonEventAttacked				= 10,
		Battle_Expedition						= 11,
		Battle_DimensionTower					= 12,
		Battle_DimensionCube					= 13,
		Battle_CoercionCancelOccupyDungeon		= 14,
		Battle_Other_Open_Region				= 15,
		Battle_Other_Fortress					= 16,
		Battle_Other_Fortress_Boss				= 17,
		Battle_Occupy_EventEssence				= 18,
		Battle_DimensionFragment				= 19,
		Battle_NewBossMonster					= 101,
		Battle_Size								= 130,
	}

	// _win of a player: 1 win, 2 loss, 0 draw (also the value before a result).
	public enum BattleResult
	{
		Lose = 2,
	}

	public enum BattleResultState
	{
		NONE = 0,
	}

	/// <summary>
	/// Passed to both players' initialize calls, so it has to be set before Initialize. Play,
	/// isBattleEnd and CalcDamage read it afterwards.
	/// </summary>
	public BattleType _battleType;
	public static int _posXMax = 1260;
	public static int _posXMin = 21;
	/// <summary>
	/// Play keeps stepping while _time is at or below this, and isBattleEnd forces a result once
	/// _time reaches it. With 90.0 and a 0.1 step, actions run at 0.0 through 89.9 (900 ticks) and
	/// the fight ends at 90.0. getStartFightRandomSeed also reserves ceil(_timeLimit * 10) seed
	/// entries from it.
	/// </summary>
	public static decimal _timeLimit = 90.0m;
	/// <summary>
	/// Length of one tick. Being decimal, 0.1 is exact, so 900 additions reach 90.0 exactly and the
	/// comparisons against _timeLimit hold. It is also the amount handed to decreaseDelay and
	/// movePosition each tick.
	/// </summary>
	public static decimal _timeTerm = 0.1m;
	/// <summary>
	/// Simulation clock, reset to 0 by Play. The static helpers read it through
	/// obj._player._battle._time, so they see the tick that is currently being run.
	/// </summary>
	public decimal _time;
	public bool _order;
	/// <summary>
	/// The result log. Every phase of every tick appends to it in the order the work is done, and
	/// Start passes it to the damage meter.
	/// </summary>
	public List<BattleActionFormat> _listData = new List<BattleActionFormat>();
	/// <summary>
	/// Seed offset into the fight random table. -1 means not chosen yet. getStartFightRandomSeed
	/// only draws a new one when the value is negative, so a non-negative value set before
	/// Initialize is kept.
	/// </summary>
	public int _startFightRandomSeed = -1;

	/// <summary>
	/// NonSerialized tells serializers that honor the attribute to leave this counter out.
	/// </summary>
	[System.NonSerialized]
	public int _refCount;

	/// <summary>
	/// Damage tuning values. All are static and are set by loadConfigValue at the start of every
	/// Start call, so the defense, enchant, level and honor helpers give config-dependent results
	/// only after some battle has started.
	/// </summary>
	private static decimal _defenceMin;
	private static decimal _defenceMax;
	private static decimal _defenceDefaultMin;
	private static decimal _defenceDefaultMax;
	private static decimal _enchantDefenceBalance;
	private static decimal _enchantDefenceGapBalance;
	private static decimal _enchantDefenceMin;
	private static decimal _enchantDefenceMax;
	private static decimal _levelBalance;
	private static decimal _elapseLevelBalance;
	private static decimal _defenceLevelMin;
	private static decimal _defenceLevelMax;
	private static decimal _rangeBalnace;
	private static decimal _curveBalance;
	private static decimal _defenceItemEnchantBalance;
	private static decimal _defenceItemEnchantGapBalance;
	private static decimal _defenceItemEnchantMin;
	private static decimal _defenceItemEnchantMax;
	private static decimal _defenceItemAttributeBalance;
	private static decimal _defenceItemAttributeGapBalance;
	private static decimal _defenceItemAttributeMin;
	private static decimal _defenceItemAttributeMax;
	private static decimal _defenceHonorbalance;
	private static decimal _defenceHonorGapBalance;
	private static decimal _defenceHonorMin;
	private static decimal _defenceHonorMax;

	/// <summary>
	/// Side 1 and side 2. Initialize gives them the numbers 1 and 2, and each is given the other as
	/// its enemy.
	/// </summary>
	public BattlePlayer _player1 = new BattlePlayer();
	public BattlePlayer _player2 = new BattlePlayer();

	/// <summary>
	/// Snapshots of each side's objects, taken in Initialize before any tick runs. Start passes
	/// them to the damage meter along with the log.
	/// </summary>
	public List<BattleObject> _initPlayer1ObjectList = new List<BattleObject>();
	public List<BattleObject> _initPlayer2ObjectList = new List<BattleObject>();

	public BattleDamageMeter _battleDamageMeter = new BattleDamageMeter();

	/// <summary>
	/// Sets up player 1, then player 2, and returns false as soon as either initialize call fails,
	/// leaving the later steps undone. Player 1 receives a reference to _player2 before _player2
	/// has been initialized. The defaults let a caller pass only player 1's values, which leaves
	/// player 2 at id 0 with an empty name and zero points.
	/// </summary>
	public virtual bool Initialize (	int 	player1	,string	player1Name
										,int	player1HonorPoint,	int		player1MaxHonorPoint,	int		player1IndustryPoint,	int		player1MaxIndustryPoint
										,int 	player2	= 0			,string	player2Name	= ""
										,int	player2HonorPoint	= 0			,int		player2MaxHonorPoint	= 0			,int		player2IndustryPoint	= 0		,int		player2MaxIndustryPoint	= 0	
										,long	param1	= 0			,long	param2		= 0			,long	param3			= 0		, long	param4 = 0
										)
	{
		if ( _player1.initialize(_battleType, 1, player1,	player1Name		,player1HonorPoint, player1MaxHonorPoint, player1IndustryPoint, player1MaxIndustryPoint
									,_player2, param1,param2,param3) == false )
		{
			return false;
		}
		
		if ( _player2.initialize(_battleType, 2, player2,	player2Name		,player2HonorPoint, player2MaxHonorPoint, player2IndustryPoint, player2MaxIndustryPoint
									,_player1, param1,param2,param3) == false )
		{
			return false;
		}

		// Back-references are set only after both sides succeed. Static helpers such as getDamage
		// reach the battle, its clock and its seed through obj._player._battle, so they need these
		// links.
		_player1._battle = this;
		_player2._battle = this;

		foreach (BattleObject obj in _player1._battleObjectList)
		{
			// Each snapshot is a Copy of the live object, followed by an explicit AddRange of its
			// addition skills and its current industry and union data into the copy's init lists.
			// This way the snapshot keeps what the object had before the fight.
			BattleObject tmpObj = BattleObject.Copy(obj);
			tmpObj._additionSkillList.AddRange(obj._additionSkillList);
			tmpObj._data._initIndustryDataList.AddRange(obj._data._industryDataList);
			tmpObj._data._initUnionDataList.AddRange(obj._data._unionDataList);

			_initPlayer1ObjectList.Add(tmpObj);
		}
		foreach (BattleObject obj in _player2._battleObjectList)
		{
			BattleObject tmpObj = BattleObject.Copy(obj);
			tmpObj._additionSkillList.AddRange(obj._additionSkillList);
			tmpObj._data._initIndustryDataList.AddRange(obj._data._industryDataList);
			tmpObj._data._initUnionDataList.AddRange(obj._data._unionDataList);

			_initPlayer2ObjectList.Add(tmpObj);
		}

		// Seed selection comes last and leaves an already set non-negative seed unchanged.
		getStartFightRandomSeed(ref _startFightRandomSeed);
		return true;
	}

	/// <summary>
	/// Order matters here. Config has to load before Play because the damage helpers read the
	/// static tuning fields. Added objects are removed only after the fight, so they take part in
	/// it. Start returns false only when Play does; otherwise it always finishes the reward and
	/// damage-meter steps.
	/// </summary>
	public virtual bool Start()
	{
		loadConfigValue();

		if (Play() == false)
			return false;

		RemoveAdditionObj();

		CalcBattleReward();

		_battleDamageMeter.InitData(_battleType, _initPlayer1ObjectList, _initPlayer2ObjectList, _listData);

		return true;
	}

	/// <summary>
	/// The base reward only asks player 1 for honor points for this battle type. The method is
	/// virtual, so a battle subclass can replace it.
	/// </summary>
	public virtual void CalcBattleReward()
	{
		_player1.getHonorPoint(_battleType);
	}

	void RemoveAdditionObj()
	{
		_player1.RemoveAdditionObject();
		_player2.RemoveAdditionObject();
	}

	/// <summary>
	/// Runs the fixed-step loop. Each tick clears per-tick flags, checks for an end, then runs
	/// phases over every object: skill or basic attack, movement, damage and heal over time, five
	/// passes of extra attacks, then jumps, buffs and delay countdown, and finally advances the
	/// clock. Objects are visited slot by slot, side 1 before side 2 in each slot (p1[0], p2[0],
	/// p1[1], ...), so side 1 acts first at equal slots. The byte loop counters mean the loops rely
	/// on each side holding at most 255 objects.
	/// </summary>
	bool Play()
	{
		_time = 0.0m;

		// With the default limit this condition never ends the loop by itself. At 90.0 isBattleEnd
		// returns true first and the loop breaks.
		while(_time <= _timeLimit)
		{			
			// Taken from the longer list and recomputed each tick. A side with fewer objects is
			// simply skipped at the higher slots.
			int maxIndex = System.Math.Max(_player1._battleObjectList.Count, _player2._battleObjectList.Count);			
			
			// Per-tick flags are cleared before the end check and before any action. This keeps
			// dodge, hit and protection bookkeeping from the previous tick out of this one.
			initRefData(_player1);
			initRefData(_player2);

			// 매복 처리를 위해 먼저 isBattleEnd 확인
			if (isBattleEnd())
			{
				// When the fight is over, every living object whose last move state was GO gets
				// its _moveEndTime set and a HOLD entry at the end time. As a result the log never
				// ends with an object still walking.
				for(byte i = 0; i < maxIndex; i++)
				{					
					BattleObject obj = null;
					
					for(byte j = 0; j < 2; j++)
					{
						if(j == 0 && i < _player1._battleObjectList.Count)
							obj = _player1._battleObjectList[i];
						else if(j == 1 && i < _player2._battleObjectList.Count)
							obj = _player2._battleObjectList[i];
						else continue;
						
						if (obj == null) continue;

						if (obj._prevMoveType != BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_GO)
						{
							continue;
						}
						if (obj.isDeath(_time))
						{
							continue;
						}
						
						// 멈춘 녀석에 대해 필웅대 처리 시작
						obj._moveEndTime = _time;
						// 이동 패킷을 넣어준다.
						BattleActionFormat format2 = new BattleActionFormat();
						format2._time = _time;
						format2._type1 = 1;   //ACTION_TYPE_1_MOVE;
						format2._type2 = 2;   //ACTION_TYPE_1_MOVE_TYPE_2_HOLD;
						format2._actionObject = BattleObject.Copy(obj);
						_listData.Add(format2);
						// 멈춘 녀석에 대해 필웅대 처리 끝
					}
				}

				// Leaving here skips the clock increment, so _time stays at the tick where the
				// result was decided.
				break;
			}

			// Action phase. Dead, stunned, knocked back and pulled objects do nothing this tick;
			// for the rest, a fired skill replaces the basic attack.
			for(byte i = 0; i < maxIndex; i++)
			{					
				BattleObject obj = null;

				for(byte j = 0; j < 2; j++)
				{
					if(j == 0 && i < _player1._battleObjectList.Count)
						obj = _player1._battleObjectList[i];
					else if(j == 1 && i < _player2._battleObjectList.Count)
						obj = _player2._battleObjectList[i];
					else continue;
					
					if (obj == null) continue;
					
					if ( obj.isDeath(_time) )
						continue;

					// 스턴이면 아예 state 변경이 일어나질 못하게 처리.
					if (obj.isSturn())
						continue;

					if (obj.isKnockBack())
						continue;

					if (obj.isPull())
						continue;

					// 스킬 캐스팅이 리턴 값이 true 일고, 스킬 액션이 Stealth일 경우에만 Attack을 선택한다.
					if (setSkillFormat(obj, _time) == false)
					{
						// Reached only when no skill fired this tick, or at time 0.0, where
						// setSkillFormat always returns false.
						setAttackFormat(obj, _time);
					}
				}
			}

			// Movement runs after every object has acted, so it sees the HP changes and attack
			// delays produced in this tick's action phase.
			for(byte i = 0; i < maxIndex; i++)
			{				
				BattleObject obj = null;
				
				for(byte j = 0; j < 2; j++)
				{
					if(j == 0 && i < _player1._battleObjectList.Count)
						obj = _player1._battleObjectList[i];
					else if(j == 1 && i < _player2._battleObjectList.Count)
						obj = _player2._battleObjectList[i];
					else continue;

					if (obj == null) continue;

					if ( obj.isDeath(_time) )
						continue;
				
					setMoveFormat(obj, _time);
				}
			}

			// Damage and heal over time run for every object still alive. Each call is given this
			// battle so it can read the clock and write to the log.
			for(byte i = 0; i < maxIndex; i++)
			{				
				BattleObject obj = null;
				
				for(byte j = 0; j < 2; j++)
				{
					if(j == 0 && i < _player1._battleObjectList.Count)
						obj = _player1._battleObjectList[i];
					else if(j == 1 && i < _player2._battleObjectList.Count)
						obj = _player2._battleObjectList[i];
					else continue;
					
					if (obj == null) continue;
					
					if ( obj.isDeath(_time) )
						continue;
					
					obj.checkDotDamage(this);
					obj.checkDotHeal(this);
				}
			}

			// 5단계의 차례내에 우선순위를 정해준다.
			for (byte i = 0; i < 5; i++)
			{
				// The outer loop runs this whole pass five times. So checkEtcAttack is called five
				// times per living object per tick, in the same interleaved order each pass.
				for(byte j = 0; j < maxIndex; j++)
				{				
					BattleObject obj = null;
					
					for(byte k = 0; k < 2; k++)
					{
						if(k == 0 && j < _player1._battleObjectList.Count)
							obj = _player1._battleObjectList[j];
						else if(k == 1 && j < _player2._battleObjectList.Count)
							obj = _player2._battleObjectList[j];
						else continue;
						
						if (obj == null) continue;
						
						if ( obj.isDeath(_time) )
							continue;
						
						obj.checkEtcAttack();
					}
				}
			}
			
			// 스킬로 인한 점프와 버프 처리 필요.
			for(byte i = 0; i < maxIndex; i++)
			{				
				BattleObject obj = null;
				
				for(byte j = 0; j < 2; j++)
				{
					if(j == 0 && i < _player1._battleObjectList.Count)
						obj = _player1._battleObjectList[i];
					else if(j == 1 && i < _player2._battleObjectList.Count)
						obj = _player2._battleObjectList[i];
					else continue;
					
					if (obj == null) continue;
					
					// There is no death check here. Dead objects still have pending stun and pull
					// state settled, their buff start and end entries written, and their delay
					// reduced.
					setJumpFormat(obj, _time);
					setBuffFormat(obj, _time);
					// Called last in the tick with one step length, after the attack and skill
					// phases that may have set a delay.
					obj.decreaseDelay(_timeTerm);
				}
			}
		
			_time += _timeTerm;
		}

		// Play has no failure path of its own. The outcome of the fight is read from the players'
		// _win codes.
		return true;
	}

	/// <summary>
	/// Decides whether the fight is over from both sides' total HP and writes the _win codes
	/// described on BattleResult. At or past the time limit it always decides; before that, it
	/// decides only when a side is wiped out. Several boss-like battle types treat player 2
	/// surviving as player 1's failure.
	/// </summary>
	bool isBattleEnd()
	{
		decimal player1TotalHp = _player1.getTotalHp();
		decimal player2TotalHp = _player2.getTotalHp();
		bool isFieldBoss = false;

		// Only for Catch_Monster. It reads slot 0 of player 2, so such a battle needs player 2's
		// list to hold at least one entry. A field boss changes the rules below so that player 1
		// must kill it.
		if (_battleType == BattleType.Battle_Catch_Monster && _player2._battleObjectList[0] != null && _player2._battleObjectList[0]._data != null && _player2._battleObjectList[0]._data is Monster)
		{
			Monster monster = _player2._battleObjectList[0]._data as Monster;
			if (monster != null)
			{
				DesignMonster designMonster = monster.getDesignData();
				if (designMonster != null && designMonster._isBoss == DesignMonster.BossType.FieldBoss) // 초토벌에서 필드보스인 경우
					isFieldBoss = true;
			}
		}

		if(_time >= _timeLimit)
		{
			//HP Check가 다 끝났는데 시간이 경과되었을때는 정의 안됨 어쩔??
			//무조건 이제 HP 체크.
			if (_battleType == BattleType.Battle_PVP && player1TotalHp == player2TotalHp)
			{
				_player1._win	= 0;
				_player2._win 	= 0;
			}
			else if (_battleType == BattleType.Battle_Other_Fortress || _battleType == BattleType.Battle_Other_Fortress_Boss)
			{
				// Fortress types: player 1 loses on time while player 2 has any HP. With player 2
				// at 0, player 1 wins only if its own total is above 0; a mutual 0 goes to player
				// 2.
				if (player2TotalHp > 0)
				{
					_player1._win	= 2;
					_player2._win	= 1;
				}
				else if(player1TotalHp > player2TotalHp)
				{
					_player1._win	= 1;
					_player2._win 	= 2;
				}
				else
				{
					_player1._win	= 2;
					_player2._win 	= 1;
				}
			}
			else if (_battleType == BattleType.Battle_NewBossMonster && player2TotalHp > 0) //세계수 보스몬스터 토벌전은 실패조건 우선
			{
				// For Battle_NewBossMonster, and below for a field-boss Catch_Monster and for
				// Battle_Occupy_EventEssence, player 2 keeping any HP on time is player 1's loss,
				// whatever player 1's own HP.
				_player1._win	= 2;
				_player2._win	= 1;
			}
			else if (_battleType == BattleType.Battle_Catch_Monster && isFieldBoss && player2TotalHp > 0) //필드보스 토벌전의 경우 실패조건 우선
			{
				_player1._win	= 2;
				_player2._win	= 1;
			}
			else if (_battleType == BattleType.Battle_Occupy_EventEssence && player2TotalHp > 0) //쟁탈전 요구 아이템은 무조건 실패조건 우선
			{
				_player1._win	= 2;
				_player2._win	= 1;
			}
			else if(player1TotalHp > player2TotalHp)
			{
				// The remaining time-out cases compare totals; e.g. 800 against 650 makes player 1
				// the winner.
				_player1._win	= 1;
				_player2._win 	= 2;
			}
			else
			{
				_player2._win 	= 1;
				_player1._win	= 2;
			}
			
			return true;
		}
		else
		{
			// Before the limit, these boss-like types end as soon as player 2 reaches 0. Player 1
			// wins even if its own total is also 0, which skips the draw below.
			if (_battleType == BattleType.Battle_Other_Fortress || _battleType == BattleType.Battle_Other_Fortress_Boss)
			{
				if (0 >= player2TotalHp)
				{
					_player1._win 	= 1;
					_player2._win	= 2;
					return true;
				}
			}
			else if (_battleType == BattleType.Battle_NewBossMonster)
			{
				if (0 >= player2TotalHp)
				{
					_player1._win 	= 1;
					_player2._win	= 2;
					return true;
				}
			}
			else if (_battleType == BattleType.Battle_Catch_Monster && isFieldBoss)
			{
				if (0 >= player2TotalHp)
				{
					_player1._win 	= 1;
					_player2._win	= 2;
					return true;
				}
			}
			// Shared rules, also reached by the boss-like types while player 2 still has HP. Both
			// sides at 0 is a draw; otherwise the side with HP left wins.
			if(0 >= player1TotalHp && 0 >= player2TotalHp)
			{
				_player1._win	= 0;
				_player2._win 	= 0;
				return true;
			}
			else if(0 >= player2TotalHp)
			{
				_player1._win 	= 1;
				_player2._win	= 2;
				return true;
			}
			else if(0 >= player1TotalHp)
			{
				_player2._win 	= 1;
				_player1._win	= 2;
				return true;
			}
		}
		
		// Nobody is out and time remains, so the _win codes are left untouched.
		return false;
	}

	/// <summary>
	/// Resets the flags that are meant to last one tick. Clearing _checkProtectionCountList here
	/// means CheckProtection remembers which attacker skills a protection charge already absorbed
	/// only until the next tick.
	/// </summary>
	void initRefData(BattlePlayer player)
	{
		if(player == null) return;
		
		for(int i = 0; i < player._battleObjectList.Count; i++)
		{
			BattleObject obj = player._battleObjectList[i];
			if(obj == null) continue;
			
			obj._isDodge = false;
			obj._isDodge_m = false;
			obj._isHitOnTime = false;
			obj._actionBuffList.Clear();
			obj._checkProtectionCountList.Clear();
		}
	}
	
	/// <summary>
	/// Looks at the object's skills from last to first, so later entries win. It stops at the first
	/// skill whose isSkill check for checkAttack passes and whose action succeeds. At time 0.0 the
	/// isStart test comes last, so every skill that passes isSkill still runs action, but no early
	/// return happens. The method then returns false, which lets Play also try a basic attack.
	/// </summary>
	bool setSkillFormat(BattleObject obj, decimal time)
	{
		// 각 무기별(즉, 필웅대의 경우 아군 같은 경우 2명이 같은 스킬을 했을때 각각에 대해서 별도록 처리해야됨)로 별도의 스킬 처리가 되어야 한다.
		bool isStart = (time <= 0.0m);

		for (int i = obj._battleSkillList.Count; 0 < i; i--)
		{
			BaseBattleSkill skill = obj._battleSkillList[i-1];
			if (skill.isSkill(BaseBattleSkill.eSkillActiveType.checkAttack, time) && skill.action(time) && isStart == false )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Attempts one basic attack when isAttack allows it. Enemies are scanned in list order and
	/// only the first one inside attack range is hit. Damage comes from getDamage with no skill or
	/// fight function, a 1.0 percent and one target. An entry is logged only when a target was hit.
	/// </summary>
	bool setAttackFormat(BattleObject obj, decimal time)
	{
		if(obj.isAttack()) //공격 대상이 적합한 시간인가 
		{
			// 공격 success 패킷을 넣어준다.
			BattleActionFormat format1 = new BattleActionFormat();
			format1._time = obj._player._battle._time;
			format1._actionObject = obj;
			format1._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_ATTACK;
			format1._type2 = (int)BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_ATTACK;
			
			List<BattleObject> enemyObjectList = obj._player._enemyPlayer._battleObjectList;
			for(int idx = 0; idx < enemyObjectList.Count; idx++)
			{
				BattleObject enemyObj = enemyObjectList[idx];
				if(obj.isAttackBoundary(enemyObj, time))
				{
					// Critical roll from the shared seed table. A critical is marked by _value2 =
					// 1.
					bool critical = isCritical(time, obj);
					if ( critical == true )
					{								
						format1._value2 = 1;
					}

					int hp = getDamage(obj, enemyObj, critical, null, null, 1.0m, 1);

					// The hit is applied at once, so later objects acting in the same tick see the
					// reduced HP.
					enemyObj.changeHp( -hp, time);
					
					// The copied target carries the damage dealt. A damage of 0 from a dodge or
					// shield is still logged as a hit.
					format1._objectList.Add(BattleObject.Copy(enemyObj, hp)); //this is param->value
					
					// The attack delay restarts from the attacker's current attack speed after
					// every hit.
					obj._attackDelay = (decimal)obj._data.getAttackSpeed();

					obj.increaseAttackCount(1);
					enemyObj.increaseHitCount(1);
					
					// Tracks a streak on the same target slot: hitting slots 2, 2, then 3 gives
					// counts 1, 2, then 1.
					if(enemyObj._slot == obj._prevAttackEnemy)
					{
						obj._prevAttackEnemyCount++;
					}
					else
					{
						obj._prevAttackEnemy = enemyObj._slot;
						obj._prevAttackEnemyCount = 1;
					}

					break;
				}
			}
			if ( format1._objectList.Count > 0 )
			{
				// The actor is replaced by a copy taken after the hit, so the entry shows the
				// attacker with its new delay and counts.
				format1._actionObject = BattleObject.Copy(obj);
				obj._player._battle._listData.Add(format1);
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Turns isMove's decision into state changes and a log entry. A decision equal to the previous
	/// move state is dropped. A switch to GO only sets _moveStartTime and the new state, with no
	/// entry; a switch to HOLD sets _moveEndTime and logs a HOLD entry. For example, GO to HOLD at
	/// 12.3 logs one entry at 12.3, while HOLD to GO at 12.8 logs nothing.
	/// </summary>
	bool setMoveFormat(BattleObject obj, decimal time)
	{
		BattleActionFormat format = new BattleActionFormat();

		bool isMoveResult = isMove(format, obj, time);

		if(isMoveResult == true)
		{
			// 이전 이동 상태와 같으면 패킷을 넣지 않는다.
			if ((int)obj._prevMoveType == format._type2)
				return false;

			if (format._type2 == (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_GO)
				obj._moveStartTime = time;

			if (format._type2 == (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_HOLD)
				obj._moveEndTime = time;

			obj._prevMoveType = (BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2)format._type2;

			if (format._type2 != (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_HOLD)
				return false;

			// 이동 패킷을 넣어준다.
			format._time = time;
			format._actionObject = BattleObject.Copy(obj);
			_listData.Add(format);

			return true;
		}
	
		return false;
	}

	/// <summary>
	/// Settles pending stun, pull and knockback for this tick. A pending stun only extends the
	/// current one, so a 1.5 stun does not shorten a running 3.0. A pending pull wins over
	/// knockback: while _remainPullTime is above 0 the knockback branch is not taken, and a pull
	/// with a distance clears the pending knockback too.
	/// </summary>
	void setJumpFormat(BattleObject obj, decimal time)
	{
		if (obj._remainSturnTime > 0.0m)
		{
			obj._sturnTime = System.Math.Max(obj._sturnTime, obj._remainSturnTime);
			obj._remainSturnTime = 0.0m;
		}

		if (obj._remainPullTime > 0)
		{
			// Pull time is replaced by the pending value, whereas knockback time below is added
			// to.
			obj._pullTime = obj._remainPullTime;

			// 점프 패킷을 넣어준다.
			if (obj._pullDistance != 0)
			{
				// jumpPosition gets the pull distance as is and returns the distance actually
				// moved, which is what the entry records.
				obj._pullDistance = obj.jumpPosition(obj._pullDistance);

				BattleActionFormat format = new BattleActionFormat();
				format._time = _time;
				format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_MOVE;
				format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_JUMP;
				format._value1 = obj._pullDistance;
				// Remaining time in hundredths, truncated: 0.35 becomes 35.
				format._value2 = (int)(obj._remainPullTime * 100);
				format._value3 = obj._isKnockBackOwner == true ? 1 : 0;
				
				// All pending movement fields are cleared after use, so the same jump is not
				// logged twice. If the pull distance is 0, no entry is written and these fields
				// keep their values.
				obj._knockBackDistance = 0;
				obj._remainKnockBackTime = 0;
				obj._pullDistance = 0;
				obj._remainPullTime = 0;
				
				format._actionObject = BattleObject.Copy(obj);
				_listData.Add(format);
			}
		}
		else
		{
			if (obj._remainKnockBackTime > 0)
			{
				// Knockback time accumulates across pending knockbacks.
				obj._knockBackTime += obj._remainKnockBackTime;
			}

			// 점프 패킷을 넣어준다.
			if (obj._knockBackDistance > 0)
			{
				// The knockback distance is negated before jumpPosition, the opposite sign from a
				// pull, and the moved distance is logged.
				obj._knockBackDistance = obj.jumpPosition(-obj._knockBackDistance);
				
				BattleActionFormat format = new BattleActionFormat();
				format._time = _time;
				format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_MOVE;
				format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_JUMP;
				format._value1 = obj._knockBackDistance;
				format._value2 = (int)(obj._remainKnockBackTime * 100);
				format._value3 = obj._isKnockBackOwner == true ? 1 : 0;
				
				obj._knockBackDistance = 0;
				obj._remainKnockBackTime = 0;
				obj._pullDistance = 0;
				obj._remainPullTime = 0;
				
				format._actionObject = BattleObject.Copy(obj);
				_listData.Add(format);
			}
		}
	}
	
	/// <summary>
	/// Start entries are always written before end entries for the same object in a tick.
	/// </summary>
	void setBuffFormat(BattleObject obj, decimal time)
	{
		setBuffStartFormat(obj, time);
		setBuffEndFormat(obj, time);
	}
	
	/// <summary>
	/// Moves reserved buffs and debuffs into the active lists and writes a start entry for each,
	/// then rescales delays if the attack speed value dropped. Each loop runs over a copy of the
	/// reserve dictionary because keys are removed inside the loop. Removing from a Dictionary
	/// while enumerating it throws InvalidOperationException.
	/// </summary>
	void setBuffStartFormat(BattleObject obj, decimal time)
	{	
		// Attack speed before any new buff applies, compared with the value after both loops.
		decimal _oldAttackSpeed = (decimal)obj._data.getAttackSpeed();

		//버프가 시작되는 경우에 버프를 이동시킨다.
		foreach(var item in new Dictionary<int, List<FightFunctionBuff.Data>>(obj._data._reserveBuffList))
		{				
			List<FightFunctionBuff.Data> tmpBuffList = null;

			// Buffs are grouped by key. New buffs are appended to an existing group, or a new
			// group is created.
			if(obj._data._buffList.ContainsKey(item.Key) == true)
			{
				obj._data._buffList.TryGetValue(item.Key, out tmpBuffList);
			}
			else
			{
				tmpBuffList = new List<FightFunctionBuff.Data>();
				obj._data._buffList.Add(item.Key, tmpBuffList);
			}

			for(int idx = 0; idx < item.Value.Count; idx++)
			{
				FightFunctionBuff.Data buff = item.Value[idx];
				tmpBuffList.Add(buff);


				int applydHp = 0;

				// 대상에 대한 최대 체력에 대한 계산 필요.
				if(buff.GetBuffType() == FightFunctionBuff.eType.increase_hp_mul)
				{
					// Keeps the HP ratio when a buff changes max HP. With 400 of 1000 HP the ratio
					// is 0.4; if max HP becomes 1200, ceil(0.4*1200 - 400) = 80 is healed and
					// logged. The ratio is capped at 1.0, and _maxHp must be nonzero here.
					decimal hpRate = System.Math.Min(1.0m, obj._curHp / (decimal)obj._maxHp);

					obj._maxHp = obj._data.getBattleHp();

					applydHp = (int)System.Math.Ceiling(hpRate * obj._maxHp - obj._curHp);
					obj.changeHp(applydHp, obj._player._battle._time, true);
				}
				
				BattleActionFormat format = new BattleActionFormat();
				format._time = _time;
				format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_STATE;
				format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_STATE_TYPE_2.ACTION_TYPE_1_STATE_TYPE_2_BUFF_START;
				format._value1 = buff._skillId;
				// Values are capped at 20000 before the *10000 scaling, so the largest result,
				// 200,000,000, fits an int.
				format._value2 = (int)((System.Math.Min(20000.0m, buff._value1) * 10000));
				format._value3 = (int)((System.Math.Min(20000.0m, buff._value2) * 10000));
				format._value4 = buff._skillLevel;
				format._value5 = buff._fightFunctionId;

				// The actor is the buff's owner, and the target entry is the buffed object
				// carrying any HP change.
				format._actionObject = BattleObject.Copy(buff._owner);
				format._objectList.Add(BattleObject.Copy(obj, applydHp));
				_listData.Add(format);
			}
			
			// Only the processed key is removed from the reserve.
			obj._data._reserveBuffList.Remove(item.Key);
		}
		
		//디버프가 시작되는 경우에 디버프를 이동시킨다.
		foreach(var item in new Dictionary<int, List<FightFunctionDeBuff.Data>>(obj._data._reserveDeBuffList))
		{				
			List<FightFunctionDeBuff.Data> tmpBuffList = null;

			if(obj._data._deBuffList.ContainsKey(item.Key) == true)
			{
				obj._data._deBuffList.TryGetValue(item.Key, out tmpBuffList);
			}
			else
			{
				tmpBuffList = new List<FightFunctionDeBuff.Data>();
				obj._data._deBuffList.Add(item.Key, tmpBuffList);
			}
			
			for(int idx = 0; idx < item.Value.Count; idx++)
			{
				FightFunctionDeBuff.Data deBuff = item.Value[idx];
				tmpBuffList.Add(deBuff);

				int applydHp = 0;

				// 대상에 대한 최대 체력에 대한 계산 필요.
				if(deBuff.GetBuffType() == FightFunctionDeBuff.eType.decrease_hp_mul)
				{
					// The same ratio rule applies to debuffs that change max HP. E.g. 600 of 1000
					// (0.6) with max HP falling to 800 gives ceil(480 - 600) = -120.
					decimal hpRate = System.Math.Min(1.0m, obj._curHp / (decimal)obj._maxHp);

					obj._maxHp = obj._data.getBattleHp();
					
					applydHp = (int)System.Math.Ceiling(hpRate * obj._maxHp - obj._curHp);
					obj.changeHp(applydHp, obj._player._battle._time, true);
				}
				
				BattleActionFormat format = new BattleActionFormat();
				format._time = _time;
				format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_STATE;
				format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_STATE_TYPE_2.ACTION_TYPE_1_STATE_TYPE_2_DEBUFF_START;
				format._value1 = deBuff._skillId;
				format._value2 = (int)((System.Math.Min(20000.0m, deBuff._value1) * 10000));
				format._value3 = (int)((System.Math.Min(20000.0m, deBuff._value2) * 10000));
				format._value4 = deBuff._skillLevel;
				format._value5 = deBuff._fightFunctionId;
				
				format._actionObject = BattleObject.Copy(deBuff._owner);
				format._objectList.Add(BattleObject.Copy(obj, applydHp));
				_listData.Add(format);
			}
			
			obj._data._reserveDeBuffList.Remove(item.Key);
		}

		// A lower attack speed value shrinks existing waits by new/old. Going from 2.0 to 1.5
		// gives 0.75, so a remaining delay of 1.2 becomes 0.9. A higher value leaves delays alone.
		decimal attackSpeed = (decimal)obj._data.getAttackSpeed();
		// 버프로 스킬 쿨타임 감소 , 서킷0 인 기본 스킬 ㅎ딜레이 감소 처리를 한다.
		if (_oldAttackSpeed - attackSpeed > 0.0m)
		{
			decimal ratio = attackSpeed / _oldAttackSpeed;

			obj._attackDelay *= ratio;

			for( int i = 0 ; i < obj._battleSkillList.Count ; i ++)
			{
				BaseBattleSkill skill = obj._battleSkillList[i];
				// Only skills whose design cool time is 0 or less get the ratio. Skills with a
				// real cool time keep their remaining amount.
				if (skill.getDesignSkill()._coolTime <= 0 )
				{
					// 쿨타임 없는 스킬에 비율을 적용.
					skill._coolTimeAmount *= ratio;
				}
			}
		}
	}

	/// <summary>
	/// Writes an end entry for each buff and debuff that getBuffEndList and getDeBuffEndList
	/// return. This method does not remove them from any list itself.
	/// </summary>
	void setBuffEndFormat(BattleObject obj, decimal time)
	{
		List<FightFunctionBuff.Data> buffList = obj._data.getBuffEndList();
				
		for(int idx = 0; idx < buffList.Count; idx++)
		{
			FightFunctionBuff.Data buff = buffList[idx];

			int applydHp = 0;
			
			// 대상에 대한 최대 체력에 대한 계산 필요.
			if(buff.GetBuffType() == FightFunctionBuff.eType.increase_hp_mul)
			{
				// Undoes a max HP change while keeping the ratio. With 480 of 1200 (0.4) and max
				// HP back to 1000, ceil(400 - 480) = -80. Ceiling rounds up, so a loss of 80.4
				// becomes a loss of 80.
				decimal hpRate = System.Math.Min(1.0m, obj._curHp / (decimal)obj._maxHp);
				
				obj._maxHp = obj._data.getBattleHp();
				
				applydHp = (int)System.Math.Ceiling(hpRate * obj._maxHp - obj._curHp);
				obj.changeHp(applydHp, obj._player._battle._time, true);
			}
			
			BattleActionFormat format = new BattleActionFormat();
			format._time = _time;
			format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_STATE;
			format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_STATE_TYPE_2.ACTION_TYPE_1_STATE_TYPE_2_BUFF_END;
			format._value1 = buff._skillId;
			format._value2 = (int)((System.Math.Min(20000.0m, buff._value1) * 10000));
			format._value3 = (int)((System.Math.Min(20000.0m, buff._value2) * 10000));
			format._value4 = buff._skillLevel;
			format._value5 = buff._fightFunctionId;
			
			format._actionObject = BattleObject.Copy(buff._owner);
			format._objectList.Add(BattleObject.Copy(obj, applydHp));
			_listData.Add(format);
		}

		List<FightFunctionDeBuff.Data> deBuffList = obj._data.getDeBuffEndList();
		
		for(int idx = 0; idx < deBuffList.Count; idx++)
		{
			FightFunctionDeBuff.Data buff = deBuffList[idx];
			
			int applydHp = 0;
			
			// 대상에 대한 최대 체력에 대한 계산 필요.
			if(buff.GetBuffType() == FightFunctionDeBuff.eType.decrease_hp_mul)
			{
				decimal hpRate = System.Math.Min(1.0m, obj._curHp / (decimal)obj._maxHp);
				
				obj._maxHp = obj._data.getBattleHp();
				
				applydHp = (int)System.Math.Ceiling(hpRate * obj._maxHp - obj._curHp);
				obj.changeHp(applydHp, obj._player._battle._time, true);
			}
			
			BattleActionFormat format = new BattleActionFormat();
			format._time = _time;
			format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_STATE;
			format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_STATE_TYPE_2.ACTION_TYPE_1_STATE_TYPE_2_DEBUFF_END;
			format._value1 = buff._skillId;
			format._value2 = (int)((System.Math.Min(20000.0m, buff._value1) * 10000));
			format._value3 = (int)((System.Math.Min(20000.0m, buff._value2) * 10000));
			format._value4 = buff._skillLevel;
			format._value5 = buff._fightFunctionId;
			
			format._actionObject = BattleObject.Copy(buff._owner);
			format._objectList.Add(BattleObject.Copy(obj, applydHp));
			_listData.Add(format);
		}
	}

	/// <summary>
	/// Chooses HOLD, GO or no change for one object, and reports true only when _type2 ends
	/// nonzero; _type1 is always set to MOVE. Crowd control produces one HOLD on the first tick and
	/// then no change until it ends. A dead object holds. Otherwise the object walks unless an
	/// enemy stops it or it has something to do.
	/// </summary>
	bool isMove(BattleActionFormat format, BattleObject obj, decimal time)
	{
		format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_MOVE;
		
		//스턴 걸렸으면 강제 멈춤.
		if(obj._isMoveInvalid == false)
		{
			// _isMoveInvalid records that the HOLD for the current stun, knockback or pull was
			// already produced. Later ticks under the same control reach the early return false
			// below and log nothing.
			if(obj.isSturn() == true ||
			   obj.isKnockBack() == true ||
			   obj.isPull() == true)
			{
				obj._isMoveInvalid = true;
				format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_HOLD;
				return 0 != format._type2;
			}
		}
		
		// An object at 0 HP or below is held.
		if(obj._curHp <= 0)
		{
			format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_HOLD;
			return 0 != format._type2;
		}
		
		if(obj.isSturn() == true ||
		   obj.isKnockBack() == true ||
		   obj.isPull() == true)
		{
			return false;
		}
		
		// Control has ended, so the next control will again produce a HOLD.
		obj._isMoveInvalid = false;
		
		// 이동 대상들을 현재 체크해준다.
		if(obj.isMove() )
		{
			// Enemies are checked in list order. Being within the move boundary stops the scan and
			// leads to HOLD; being within attack range gives HOLD at once; any skill whose
			// checkAttack test passes also gives HOLD. The skill test sits inside the enemy loop,
			// so it is only reached while at least one enemy is listed.
			List<BattleObject> enemyObjectList = obj._player._enemyPlayer._battleObjectList;
			bool isMoveEnemy = false;
			
			for(int i = 0; i < enemyObjectList.Count; i++)
			{
				BattleObject enemyObj = enemyObjectList[i];
				
				if(obj.isMoveEnemyBoundary(enemyObj, time) == true)
				{
					isMoveEnemy = true;
					break;
				}
				
				// 공격 대상이 지정되었으면 홀드 상태에 대한 패킷을 전달해준다.
				if(obj.isAttackBoundary(enemyObj, time, true))
				{
					format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_HOLD;
					return 0 != format._type2;
				}

				for (int idx = obj._battleSkillList.Count; 0 < idx; idx--)
				{
					BaseBattleSkill skill = obj._battleSkillList[idx-1];

					if (skill.isSkill(BaseBattleSkill.eSkillActiveType.checkAttack, time))
					{
						format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_HOLD;
						return 0 != format._type2;
					}
				}
			}
			
			if(isMoveEnemy == false)
			{
				// No enemy stopped the object, so it moves one step's worth and reports GO. When
				// obj.isMove() is false, no _type2 is set here.
				obj.movePosition(_timeTerm);
				format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_GO;
			}
			else
			{
				format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2.ACTION_TYPE_1_MOVE_TYPE_2_HOLD;
			}
		}
		
		return 0 != format._type2;
	}
	
	public BattlePlayer getPlayer1()
	{
		return _player1;
	}
	public BattlePlayer getPlayer2()
	{
		return _player2;
	}
	
	/// <summary>
	/// Reads one entry of the fight random table. The row is ceil(time*10) plus the start seed; the
	/// column is the slot for player 1 and slot+5 for player 2, so the two sides read different
	/// columns. For example, player 2 slot 2 at 12.3 with seed 500 reads row 623, column 7.
	/// </summary>
	public static int getBattleRand(bool isPlayer1, decimal time = 0.0m, byte slot = 0, int startRandom = 0)
	{
		int index = (int)System.Math.Ceiling(time * 10.0m) + startRandom;
		return TableManager.Instance.GetFightRandomSeed(index, (byte)( slot + (isPlayer1 == true? 0 : 5) ) ); // 내 위치가 적군 리스트에 노출되므로 위치 변경
	}

	/// <summary>
	/// Scales the level gap into a defense term. With defaults, attacker 30 and target 20 give (6 -
	/// 4) * 0.02 = 0.04, and the result is clamped to -0.6..0.6. The int levels are divided as
	/// decimals, so 33 / 5 is 6.6.
	/// </summary>
	public static decimal getBattleLevelDefense(int hitObjLevel , int attackObjLevel )
	{
		decimal levelDefense = 0.0m;

		levelDefense = (attackObjLevel / _levelBalance - hitObjLevel / _levelBalance) * _elapseLevelBalance;
		levelDefense = System.Math.Max(levelDefense, _defenceLevelMin);
		levelDefense = System.Math.Min(levelDefense, _defenceLevelMax);

		return levelDefense;
	}

	/// <summary>
	/// With the default balance of -1 the gap is reversed: (target - attacker) * 0.05. So attacker
	/// 5 against target 2 gives -0.15, at the lower clamp. A configured balance of 0 would divide
	/// by zero.
	/// </summary>
	public static decimal getBattleEnchantLevelDefense(int hitObjEnchantLevel , int attackObjEnchantLevel )
	{
		decimal enchantLevelDefense = 0.0m;

		enchantLevelDefense = (attackObjEnchantLevel / _enchantDefenceBalance - hitObjEnchantLevel / _enchantDefenceBalance) * _enchantDefenceGapBalance;
		enchantLevelDefense = System.Math.Max(enchantLevelDefense, _enchantDefenceMin);
		enchantLevelDefense = System.Math.Min(enchantLevelDefense, _enchantDefenceMax);

		return enchantLevelDefense;
	}

	/// <summary>
	/// Turns a defense stat into a ratio: stat / (stat + 2500 - stat^1.05) with defaults. A stat of
	/// 1000 gives about 1000 / 2087 = 0.479, inside the 0.01..0.7 clamp; a stat of 0 gives 0 and is
	/// raised to 0.01. The power is taken in double and cast back to decimal.
	/// </summary>
	public static decimal getBattleDefaultDefense(decimal defenseStat)
	{
		decimal defaultDefense = 0.0m;

		defaultDefense = defenseStat / ( defenseStat + _rangeBalnace - (decimal)System.Math.Pow((double)defenseStat , (double)_curveBalance));			
		defaultDefense = System.Math.Max(defaultDefense, _defenceDefaultMin);
		defaultDefense = System.Math.Min(defaultDefense, _defenceDefaultMax);

		return defaultDefense;
	}	

	/// <summary>
	/// Skill defense uses the level and enchant terms only, clamped to 0.01..0.95 by default; no
	/// defense stat takes part.
	/// </summary>
	public static decimal getBattleMDefense(BattleObject hitObj , BattleObject attackObj )
	{
		decimal damage = 0.0m;

		damage = getBattleLevelDefense( hitObj._data.getLevel() , attackObj._data.getLevel() ) +
					getBattleEnchantLevelDefense(hitObj._data._enchantLevel , attackObj._data._enchantLevel );

		damage = System.Math.Max(damage, _defenceMin);
		damage = System.Math.Min(damage, _defenceMax);

		return damage;

	}

	/// <summary>
	/// Basic-attack defense is the stat term plus the level and enchant terms, e.g. 0.479 + 0.04 +
	/// 0 = 0.519, clamped to 0.01..0.95 by default.
	/// </summary>
	public static decimal getBattleDefense(BattleObject hitObj , BattleObject attackObj , decimal defenseStat)
	{
		decimal damage = 0.0m;

		damage = getBattleDefaultDefense(defenseStat) +
					getBattleLevelDefense( hitObj._data.getLevel() , attackObj._data.getLevel() ) +
					getBattleEnchantLevelDefense(hitObj._data._enchantLevel , attackObj._data._enchantLevel );
		
		damage = System.Math.Max(damage, _defenceMin);
		damage = System.Math.Min(damage, _defenceMax);

		return damage;

	}
	
	/// <summary>
	/// Same as getDamage, except the caller must give the static damage and the divide flag
	/// explicitly.
	/// </summary>
	public static int getStaticDamage(BattleObject attackObj , BattleObject hitObj , bool isCritical, BaseBattleSkill baseSkill , DesignFightFunction designFightFunction , decimal calcPercent, int targetCount, decimal staticDamage, bool isDivide)
	{
		return getDamage(attackObj, hitObj, isCritical, baseSkill, designFightFunction, calcPercent, targetCount, staticDamage, isDivide);
	}

	// 0to1 데미지 퍼센트. 100% 로 1.0 줌.
	public static int getDamage(BattleObject attackObj , BattleObject hitObj , bool isCritical, BaseBattleSkill baseSkill , DesignFightFunction designFightFunction , decimal calcPercent, int targetCount, decimal staticDamage = 0.0m, bool isDivide = true)
	{
		// 최종 데미지
		decimal totalDamage = 0;

		// getDamage works in stages. First the attack stat is multiplied by the percent and any
		// critical multiplier, then split among targets and cut by area reduction buffs. Next come
		// the basic-attack or skill formula with defense, balances, reduction and dodge, then
		// static or attribute replacement, the shield, fight-type reduction and finally reflection
		// effects. It returns the damage without changing the target's HP itself, but its
		// reflection step may change HP and write log entries.
		List<decimal> values = null;

		// A positive staticDamage is carried alongside the stat-based value and receives the same
		// percentage cuts and dodge. It then replaces the total, and the attribute stage is
		// skipped for it.
		bool isStaticDamage = staticDamage > 0.0m ? true : false;

		decimal dodgeValue = 0.0m;

		// 평타 스탯 공식.
		decimal baseDamage = attackObj._data.getBattleAttack();

		// 스킬 스탯 계산.
		baseDamage *= calcPercent;

		// 크리티컬 적용.
		if(isCritical  == true)
		{
			// Critical damage is in units of 10000 and applies only above 1.0. So 15000 multiplies
			// by 1.5, and 9000 changes nothing.
			decimal criticalDamage = attackObj._data.getCriticalDamage();
			
			criticalDamage /= 10000.0m;
			
			if(criticalDamage > 1.0m)
			{
				//(스킬 스탯 / 일반 스탯) x (캐릭터 치명타 적용 / 10000) //그외
				baseDamage *= criticalDamage;
			}
		}

		// Basic attacks from setAttackFormat pass no fight function, so this stage is skipped for
		// them.
		if (designFightFunction != null)
		{
			// 인원 수만큼 나눠줌.
			if (designFightFunction._isDivide == true && isDivide == true)
			{
				// Damage is split between targets only when both the design and the caller allow
				// it: 1200 over 3 targets is 400 each. targetCount must not be 0 here.
				baseDamage /= targetCount;
			}

			// 범위 버프 디버프.
			decimal maxTempDamage = 0.0m;

			decimal tempDamage = 0.0m;
			
			// Area reduction: for a function hitting N targets, the reduction buffs for 2 up to N
			// are each summed and the largest sum is used. With 3 targets, sums of 1000 for _2 and
			// 2500 for _3 give 2500, a 25% cut.
			if( designFightFunction._targetCount >= 2 )
			{
				tempDamage = 0;
				values = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_multiple_Attack_2, hitObj._actionBuffList, 1);
				
				for(int i = 0; i < values.Count; i++)
				{
					// 여러개가 있으면 어쩔?? 값을 총합 처리하는데 ㅡㅡ;;
					tempDamage += values[i];
				}
				maxTempDamage = System.Math.Max(tempDamage, maxTempDamage);
			}
			if( designFightFunction._targetCount >= 3 )
			{
				tempDamage = 0;
				values = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_multiple_Attack_3, hitObj._actionBuffList, 1);
				
				for(int i = 0; i < values.Count; i++)
				{
					// 여러개가 있으면 어쩔?? 값을 총합 처리하는데 ㅡㅡ;;
					tempDamage += values[i];
				}
				maxTempDamage = System.Math.Max(tempDamage, maxTempDamage);
			}
			if( designFightFunction._targetCount >= 4 )
			{
				tempDamage = 0;
				values = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_multiple_Attack_4, hitObj._actionBuffList, 1);
				
				for(int i = 0; i < values.Count; i++)
				{
					// 여러개가 있으면 어쩔?? 값을 총합 처리하는데 ㅡㅡ;;
					tempDamage += values[i];
				}
				maxTempDamage = System.Math.Max(tempDamage, maxTempDamage);
			}
			if( designFightFunction._targetCount >= 5 )
			{
				tempDamage = 0;
				values = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_multiple_Attack_5, hitObj._actionBuffList, 1);
				
				for(int i = 0; i < values.Count; i++)
				{
					// 여러개가 있으면 어쩔?? 값을 총합 처리하는데 ㅡㅡ;;
					tempDamage += values[i];
				}
				maxTempDamage = System.Math.Max(tempDamage, maxTempDamage);
			}

			// 상한을 걸어준다.
			if(maxTempDamage > 0.0m)
			{
				maxTempDamage = System.Math.Min(10000.0m, maxTempDamage);
				// Capped at 10000 (100%). The cut amount is truncated to an int, so 25% of 1234.5
				// removes 308 and leaves 926.5.
				baseDamage -= (int)(baseDamage * (maxTempDamage / 10000.0m));

				if( isStaticDamage == true && staticDamage > 0.0m )
				{
					staticDamage -= (int)(staticDamage * (maxTempDamage / 10000.0m));
				}
			}
		}

		// 평타의 경우는 방어력 계산 식이 적용되야 된다.
		if(attackObj._data.getAttackType() == (int)SkillConsts.SKILL_ATTACK_TYPE.BASIC_ATTACK)
		{
			// 기본 스탯에 대한 데미지 계산 필요.

			// 일반 공격에 대해 데미지 퍼센트를 감소 시킴.   //감소...
			// 구 스킬 전용 : (1.0 - 데미지 퍼센트)
			decimal normalAttackDecreaseDamage = 0.0m;
			
			// Basic attack path, chosen by the attacker's attack type. The attacker's
			// decrease_enemy_defense buffs lower the target's defense stat first; e.g. 1000 with
			// 3000 becomes 700.
			values = attackObj._data.getBuffList(FightFunctionBuff.eType.decrease_enemy_defense, attackObj._actionBuffList, 1);
			
			for(int i = 0; i < values.Count; i++)
			{
				// 여러개가 있으면 어쩔?? 값을 총합 처리하는데 ㅡㅡ;;
				normalAttackDecreaseDamage += values[i];
			}

			// 디버프의 경우...
			int tempDefense = hitObj._data.getBattleDefense();

			if(normalAttackDecreaseDamage > 0.0m)
			{
				normalAttackDecreaseDamage = System.Math.Min(10000.0m, normalAttackDecreaseDamage);
				tempDefense -= (int)(tempDefense * (normalAttackDecreaseDamage / 10000.0m));
			}

			// Defense ratio from the reduced stat, then the shared formula in CalcDamage with the
			// enchant and honor balances.
			decimal defense = getBattleDefense(hitObj, attackObj, tempDefense);
			decimal enchBalance = getBattleEnchantBalance(attackObj, hitObj);
			decimal honorBalance = getHonorBalance(attackObj, hitObj);
			baseDamage = CalcDamage(attackObj, hitObj, baseDamage, defense, enchBalance, honorBalance);

			// 일반 공격에 대해 호전된 데미지를 감소 시킴.
			// 구 스킬 전용 : (100% - 호전된 데미지 감소 퍼센트)
			decimal decreaseDamageValue = 0;
			// The target's decrease_enemy_attack buffs cut the result by their summed percentage,
			// capped at 100%.
			values = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_enemy_attack, hitObj._actionBuffList, 1);
			
			for(int i = 0; i < values.Count; i++)
			{
				decreaseDamageValue += values[i];
			}

			if(decreaseDamageValue > 0.0m)
			{
				decreaseDamageValue = System.Math.Min(10000.0m, decreaseDamageValue);
				baseDamage -= (int)(baseDamage * (decreaseDamageValue / 10000.0m));

				if( isStaticDamage == true &&  staticDamage > 0.0m )
				{
					staticDamage -= (int)(staticDamage * (decreaseDamageValue / 10000.0m));
				}
			}

			// 회피 확률 체크
			// 서버와 클라가 다름
			values = hitObj._data.getBuffList(FightFunctionBuff.eType.dodge, hitObj._actionBuffList, 1);
			
			for(int i = 0; i < values.Count; i++)
			{
				// 여러개가 있으면 어쩔?? 값을 총합 처리하는데 ㅡㅡ;;
				dodgeValue += values[i];
			}

			// Any positive dodge value from the target's dodge buffs zeroes the damage. There is
			// no chance roll here.
			if(dodgeValue > 0.0m)
			{
				baseDamage = 0.0m;

				if( isStaticDamage == true  && staticDamage > 0.0m )
				{
					staticDamage = 0.0m;
				}
			}

			totalDamage = baseDamage;
		}
		// 스킬 사용일 경우 최소 데미지에 대한 체크를 한다.
		else
		{
			// Skill path: defense from level and enchant only, the same balances, then a random
			// spread, followed by the target's skill damage reduction and skill dodge.
			decimal defense = getBattleMDefense(hitObj, attackObj);
			decimal enchBalance = getBattleEnchantBalance(attackObj, hitObj);
			decimal honBalance = getHonorBalance(attackObj, hitObj);
			baseDamage = CalcDamage(attackObj, hitObj, baseDamage, defense, enchBalance, honBalance);
			
			// 비 스킬 전용 : 스킬 데미지를 감소 시킴.
			values = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_enemy_attack_m, hitObj._actionBuffList, 1);
			decimal decreaseDamageValue = 0;
			for(int i = 0; i < values.Count; i++)
			{
				decreaseDamageValue += values[i];
			}

			// 스킬 데미지 편차 적용.
			int randomValue = (int)System.Math.Ceiling(getBattleRand(attackObj._isPlayer1, attackObj._player._battle._time, attackObj._slot, attackObj._player._battle._startFightRandomSeed) / 10000.0m * 2000.0m);
			baseDamage -= baseDamage * (randomValue - 1000) / 10000.0m;
			
			if(decreaseDamageValue > 0.0m)
			{
				decreaseDamageValue = System.Math.Min(10000.0m, decreaseDamageValue);
				baseDamage -= (int)(baseDamage * (decreaseDamageValue / 10000.0m));

				if( isStaticDamage == true && staticDamage > 0.0m )
				{
					staticDamage -= (int)(staticDamage * (decreaseDamageValue / 10000.0m));
				}
			}

			// 회피 확률 체크
			// 서버와 클라가 다름
			values = hitObj._data.getBuffList(FightFunctionBuff.eType.dodge_m, hitObj._actionBuffList, 1);
			
			for(int i = 0; i < values.Count; i++)
			{
				// 여러개가 있으면 어쩔?? 값을 총합 처리하는데 ㅡㅡ;;
				dodgeValue += values[i];
			}
			
			if(dodgeValue > 0.0m)
			{
				baseDamage = 0.0m;

				if( isStaticDamage == true && staticDamage > 0.0m )
				{
					staticDamage = 0.0m;
				}
			}

			totalDamage = baseDamage;
		}

		if(isStaticDamage == true)
		{
			// 이미 static이 적용되었으리라 판단됨
			totalDamage = staticDamage;
		}
		else if ( calcPercent > 0.0m )
		{
			// 극성 데미지.
			int maxAttributeValue = 0;
			int maxAttributeType = 0;
			List<decimal> attributeValues = null;
			List<decimal> attributeTypes = null;
			BattleObject ownerObj = null;
			
			// Attribute stage, run only when calcPercent is positive. Two parallel lists are read
			// from the change_attck_attribute buffs (parameters 1 and 2). When their counts match,
			// the loop keeps the pair with the largest parameter-2 value, with ties going to the
			// later entry, taking maxAttributeType from list 1 and maxAttributeValue from list 2.
			attributeValues = attackObj._data.getBuffList ( FightFunctionBuff.eType.change_attck_attribute , out ownerObj ,  hitObj._actionBuffList ,1  );
			attributeTypes = attackObj._data.getBuffList ( FightFunctionBuff.eType.change_attck_attribute , hitObj._actionBuffList ,2  );

			if ( attributeValues.Count == attributeTypes.Count)
			{
				for (int i = 0 ; i < attributeValues.Count ; i++)
				{
					if ( maxAttributeValue <= attributeTypes[i] )
					{
						maxAttributeType =  (int)attributeValues[i];
						maxAttributeValue = (int)attributeTypes[i];
					}
				}
			}

			// With a chosen attribute and no dodge, the total is replaced. It becomes the
			// attacker's attack for every table attribute plus its base attack, raised by the
			// matching attribute buff, then cut by the target's defense for that attribute. For
			// 2000 with a buff of 12000 and target defense 2500: 2000 * 1.2 = 2400, then 2400 -
			// 600 = 1800.
			if ( dodgeValue <= 0.0m  && maxAttributeType > 0 )
			{
				//극성스탯.
				decimal attributeValue = 0.0m;

				// 극성 맥시멈.
				DesignAttribute designAttribute = null;
				for (int i = 1; i<= TableManager.Instance._lastAttributeIdx; i++ )
				{
					designAttribute = TableManager.Instance.GetAttribute( i );

					if ( designAttribute == null )
						continue;

					attributeValue += attackObj._data.getAttributeAttk( designAttribute._index );
				}					
				attributeValue += attackObj._data.getAttack();

				//강화 증가.
				designAttribute = TableManager.Instance.GetAttribute( maxAttributeType );
				if ( designAttribute != null && attributeValue > 0.0m )
				{
					decimal attributeBuffAttackValue = 0.0m;
					
					// The buff type is found by offset, so attribute index k maps to
					// attribute1_mul_attk + k - 1. This relies on those enum members being
					// consecutive.
					FightFunctionBuff.eType buffType = (FightFunctionBuff.eType)( (int)FightFunctionBuff.eType.attribute1_mul_attk - 1 + designAttribute._index);
					values = attackObj._data.getBuffList(buffType, null, 1);
					for(int i = 0; i < values.Count; i++)
					{						
						if(values[i] >= 0.0m)
						{
							// Only the part above 10000 counts, so 12000 adds 2000 and 9000 adds
							// nothing.
							attributeBuffAttackValue += System.Math.Max(0.0m, (values[i] - 10000.0m) );
						}
					}
					
					if(attributeBuffAttackValue > 0.0m)
					{
						attributeValue += attributeValue * (attributeBuffAttackValue / 10000.0m);
					}

					// 극성 방어.
					decimal defAttrValue = hitObj._data.getAttributeDef( designAttribute._index );
					
					decimal attrValue = attributeValue - attributeValue * defAttrValue / 10000.0m;

					// 기본 공격 데미지 승수 제외됨 / 극성의 경우 호전이 적용 안됨.? 
					totalDamage = 0.0m;

					totalDamage += attrValue;
				}
			}
			else if ( dodgeValue <= 0.0m )
			{
				// 모든 극성의 공격 버프의 합에 대한 연산..
				for (int idx = 1; idx<= TableManager.Instance._lastAttributeIdx; idx++ )
				{
					// Without a chosen attribute and without dodge, each attribute with positive
					// attack adds its own defended value on top of the total. In this case
					// attributes stack with the stat damage instead of replacing it. Attack 500
					// against defense 2000 adds 500 - 100 = 400.
					DesignAttribute designAttr = TableManager.Instance.GetAttribute( idx );
					
					if ( designAttr == null )
						continue;
					
					decimal skillAttributeValue =  attackObj._data.getAttributeAttk( designAttr._index );
					if ( skillAttributeValue > 0.0m )
					{

						//강화 증가.
						decimal attributeBuffAttackValue = 0.0m;

						FightFunctionBuff.eType bType = (FightFunctionBuff.eType)( (int)FightFunctionBuff.eType.attribute1_mul_attk - 1 + designAttr._index);
						values = attackObj._data.getBuffList(bType, null, 1);
						for(int i = 0; i < values.Count; i++)
						{
							if(values[i] >= 0.0m)
							{
								attributeBuffAttackValue += System.Math.Max(0.0m, (values[i] - 10000.0m) );
							}
						}

						if(attributeBuffAttackValue > 0.0m)
						{
							skillAttributeValue += skillAttributeValue * (attributeBuffAttackValue / 10000.0m);
						}


						// 극성 방어.
						decimal defAttrValue = hitObj._data.getAttributeDef( designAttr._index );

						decimal attrValue = skillAttributeValue - skillAttributeValue * defAttrValue / 10000.0m;


						// 기본 공격 데미지 승수 제외됨 / 극성의 경우 호전이 적용 안됨.? 2015/08/21 극성데미지 호전 적용 됨? ㅡㅡ;; 서버와 틀림
						totalDamage += attrValue;
					}
				}
			}
		}

		// 보호막 감소 처리.
		CheckProtection(hitObj, attackObj, ref totalDamage, baseSkill);

		// 피해감소 속성 처리.
		if(totalDamage > 0.0m)
		{
			// Fight-type reduction runs after the shield, on whatever damage is left. Only the
			// buff matching the attacker's fight type (1 to 5) is read, summed and capped at 100%.
			decimal decreaseFightTypeDamage = 0;
			
			// 이넘값으로 직접 비교!! 아니면 함수 따로 적용?? 어쩔??
			if(attackObj._data.getFightType() == (int)DesignSkill.FightType.FIGHT_TYPE_1)
			{
				values = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_fightType1Attack, hitObj._actionBuffList, 1);
				for(int i = 0; i < values.Count; i++)
				{
					decreaseFightTypeDamage += values[i];
				}
			}
			else if(attackObj._data.getFightType() == (int)DesignSkill.FightType.FIGHT_TYPE_2)
			{
				values = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_fightType2Attack, hitObj._actionBuffList, 1);
				for(int i = 0; i < values.Count; i++)
				{
					decreaseFightTypeDamage += values[i];
				}
			}
			else if(attackObj._data.getFightType() == (int)DesignSkill.FightType.FIGHT_TYPE_3)
			{
				values = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_fightType3Attack, hitObj._actionBuffList, 1);
				for(int i = 0; i < values.Count; i++)
				{
					decreaseFightTypeDamage += values[i];
				}
			}
			else if(attackObj._data.getFightType() == (int)DesignSkill.FightType.FIGHT_TYPE_4)
			{
				values = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_fightType4Attack, hitObj._actionBuffList, 1);
				for(int i = 0; i < values.Count; i++)
				{
					decreaseFightTypeDamage += values[i];
				}
			}
			else if(attackObj._data.getFightType() == (int)DesignSkill.FightType.FIGHT_TYPE_5)
			{
				values = hitObj._data.getBuffList(FightFunctionBuff.eType.decrease_fightType5Attack, hitObj._actionBuffList, 1);
				for(int i = 0; i < values.Count; i++)
				{
					decreaseFightTypeDamage += values[i];
				}
			}

			if(decreaseFightTypeDamage > 0.0m)
			{
				decreaseFightTypeDamage = System.Math.Min(10000.0m, decreaseFightTypeDamage);
				// The reduction applies to totalDamage, after the shield, static and attribute
				// results above. The (int) cast drops the fraction.
				totalDamage = (int)( totalDamage - totalDamage * (decreaseFightTypeDamage / 10000.0m) );
			}
		}

		// 가시 계산
		CheckReflectionHeal(hitObj, attackObj, totalDamage);
		// Both reflection steps see the final total, and the heal runs before the reflected
		// damage. Both return at once when the total is 0, e.g. after a dodge or a full shield.
		CheckReflection(hitObj, attackObj, totalDamage);

		// Convert.ToInt32 rounds to the nearest integer with ties to even, so 10.5 becomes 10 and
		// 11.5 becomes 12.
		return System.Convert.ToInt32(totalDamage);
	}

	// 호전 회복
	public static void CheckReflectionHeal(BattleObject hitObj , BattleObject attackObj , decimal totalDamage)
	{
		// Heals the hit object by a share of the damage it took when the attacker is closer than a
		// buff's range. Basic attacks of fight type 1 or 2 use reflection_heal; fight types 3 and
		// 4 use their own buffs with any attack type. Ranges come from parameter 1 and ratios from
		// parameter 2, and they are read only when both lists have the same length.
		if (totalDamage <= 0.0m)
			return;

		// Distance is taken on the x axis only.
		decimal distance = System.Math.Abs( hitObj._pos.x - attackObj._pos.x);
		decimal reflectionRatio = 0.0m;

		List<decimal> values = null;
		List<decimal> ratios = null;

		if(attackObj._data.getAttackType() == (int)SkillConsts.SKILL_ATTACK_TYPE.BASIC_ATTACK)
		{
			int fightType = attackObj._data.getFightType();

			if ( fightType == (int)DesignSkill.FightType.FIGHT_TYPE_1 ||
				fightType == (int)DesignSkill.FightType.FIGHT_TYPE_2 )
			{
				BattleObject ownerObj = null;
				
				values = hitObj._data.getBuffList(FightFunctionBuff.eType.reflection_heal, out ownerObj, hitObj._actionBuffList, 1);
				ratios = hitObj._data.getBuffList(FightFunctionBuff.eType.reflection_heal, hitObj._actionBuffList, 2);
				
				if(values.Count == ratios.Count)
				{
					for(int i = 0; i < values.Count; i++)
					{
						// Each entry whose range exceeds the distance adds its ratio. At distance
						// 150, entries (200, 1000) and (100, 500) give 1000; with 333 damage the
						// heal is ceil(33.3) = 34.
						if(distance < values[i])
						{
							reflectionRatio += ratios[i];
						}
					}
				}
				
				if(reflectionRatio > 0.0m)
				{

					decimal healValue = System.Math.Ceiling(totalDamage * reflectionRatio / 10000.0m);
					// HP is changed on the hit object, while the entry names the buff owner as
					// actor and target and carries the heal as a negative value.
					hitObj.changeHp(healValue, hitObj._player._battle._time, false);

					BattleActionFormat format = new BattleActionFormat();
					format._time = hitObj._player._battle._time;
					format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_ATTACK;
					format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_ATTACKED;
					format._actionObject = BattleObject.Copy(ownerObj);
					format._objectList.Add(BattleObject.Copy(ownerObj, -(int)healValue));
					format._value1 = (int)FightFunctionBuff.eType.reflection_heal;							
					
					hitObj._player._battle._listData.Add(format);	
					
				}
			}
		}
		
		if(attackObj._data.getFightType() == (int)DesignSkill.FightType.FIGHT_TYPE_3)
		{
			BattleObject ownerObj = null;
			
			values = hitObj._data.getBuffList(FightFunctionBuff.eType.refelection_heal_remoteAttack, out ownerObj, hitObj._actionBuffList, 1);
			ratios = hitObj._data.getBuffList(FightFunctionBuff.eType.refelection_heal_remoteAttack, hitObj._actionBuffList, 2);
			
			
			if(values.Count == ratios.Count)
			{
				for(int i = 0; i < values.Count; i++)
				{
					if(distance < values[i])
					{
						reflectionRatio += ratios[i];
					}
				}
			}
			
			if(reflectionRatio > 0.0m)
			{
				decimal healValue = System.Math.Ceiling(totalDamage * reflectionRatio / 10000.0m);
				hitObj.changeHp(healValue, hitObj._player._battle._time, false);

				BattleActionFormat format = new BattleActionFormat();
				format._time = hitObj._player._battle._time;
				format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_ATTACK;
				format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_ATTACKED;
				format._actionObject = BattleObject.Copy(ownerObj);
				format._objectList.Add(BattleObject.Copy(ownerObj,-(int)healValue));
				format._value1 = (int)FightFunctionBuff.eType.refelection_heal_remoteAttack;
				
				hitObj._player._battle._listData.Add(format);
			}
		}

		if(attackObj._data.getFightType() == (int)DesignSkill.FightType.FIGHT_TYPE_4)
		{
			BattleObject ownerObj = null;
			
			values = hitObj._data.getBuffList(FightFunctionBuff.eType.refelection_heal_mAttack, out ownerObj, hitObj._actionBuffList, 1);
			ratios = hitObj._data.getBuffList(FightFunctionBuff.eType.refelection_heal_mAttack, hitObj._actionBuffList, 2);
			
			
			if(values.Count == ratios.Count)
			{
				for(int i = 0; i < values.Count; i++)
				{					
					if(distance < values[i])
					{
						reflectionRatio += ratios[i];
					}
				}
			}
			
			if(reflectionRatio > 0.0m)
			{
				decimal healValue = System.Math.Ceiling(totalDamage * reflectionRatio / 10000.0m);
				hitObj.changeHp(healValue, hitObj._player._battle._time, false);

				BattleActionFormat format = new BattleActionFormat();
				format._time = hitObj._player._battle._time;
				format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_ATTACK;
				format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_ATTACKED;
				format._actionObject = BattleObject.Copy(ownerObj);
				format._objectList.Add(BattleObject.Copy(ownerObj, -(int)healValue));
				format._value1 = (int)FightFunctionBuff.eType.refelection_heal_mAttack;
				
				hitObj._player._battle._listData.Add(format);
			}
		}
	}

	// 호전
	public static void CheckReflection(BattleObject hitObj , BattleObject attackObj , decimal totalDamage)
	{
		// Sends a share of the damage back to the attacker, using the same range and ratio rules
		// as CheckReflectionHeal. Here the fight type 3 and 4 buffs are chosen with else-if.
		if (totalDamage <= 0.0m)
			return;

		decimal distance = System.Math.Abs( hitObj._pos.x - attackObj._pos.x);
		decimal reflectionRatio = 0.0m;
		
		List<decimal> values = null;
		List<decimal> ratios = null;

		if(attackObj._data.getAttackType() == (int)SkillConsts.SKILL_ATTACK_TYPE.BASIC_ATTACK)
		{
			int fightType = attackObj._data.getFightType();
			if ( fightType == (int)DesignSkill.FightType.FIGHT_TYPE_1 ||
			     fightType == (int)DesignSkill.FightType.FIGHT_TYPE_2 )
			{
				BattleObject ownerObj = null;
				
				values = hitObj._data.getBuffList(FightFunctionBuff.eType.reflection, out ownerObj, hitObj._actionBuffList, 1);
				ratios = hitObj._data.getBuffList(FightFunctionBuff.eType.reflection, hitObj._actionBuffList, 2);
				
				if(values.Count == ratios.Count)
				{
					for(int i = 0; i < values.Count; i++)
					{
						if(distance < values[i])
						{
							reflectionRatio += ratios[i];
						}
					}
				}
				
				if(reflectionRatio > 0.0m)
				{
					decimal reflectDamage = System.Math.Ceiling(totalDamage * reflectionRatio / 10000.0m);

					// The reflected amount first passes through the attacker's own protection,
					// with the roles swapped and no skill, so a protection charge or shield on the
					// attacker absorbs it. Damage 333 with ratio 1500 reflects ceil(49.95) = 50
					// before that check.
					CheckProtection(attackObj, hitObj, ref reflectDamage);
					attackObj.changeHp(0 -reflectDamage, hitObj._player._battle._time, false);																	
					BattleActionFormat format = new BattleActionFormat();
					format._time = hitObj._player._battle._time;
					format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_ATTACK;
					format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_ATTACKED;
					format._actionObject = BattleObject.Copy(ownerObj);
					// Unlike the heal entry, the target here is the attacker and the value is
					// positive damage.
					format._objectList.Add(BattleObject.Copy(attackObj, (int)reflectDamage));	
					format._value1 = (int)FightFunctionBuff.eType.reflection;
					
					hitObj._player._battle._listData.Add(format);						
				}
			}
		}

		if(attackObj._data.getFightType() == (int)DesignSkill.FightType.FIGHT_TYPE_3)
		{
			BattleObject ownerObj = null;
			
			values = hitObj._data.getBuffList(FightFunctionBuff.eType.refelection_remoteAttack, out ownerObj, hitObj._actionBuffList, 1);
			ratios = hitObj._data.getBuffList(FightFunctionBuff.eType.refelection_remoteAttack, hitObj._actionBuffList, 2);
			
			
			if(values.Count == ratios.Count)
			{
				for(int i = 0; i < values.Count; i++)
				{
					if(distance < values[i])
					{
						reflectionRatio += ratios[i];
					}
				}
			}
			
			if(reflectionRatio > 0.0m)
			{
				decimal reflectDamage = System.Math.Ceiling(totalDamage * reflectionRatio / 10000.0m);
				CheckProtection(attackObj, hitObj, ref reflectDamage);
				attackObj.changeHp(0 -reflectDamage, hitObj._player._battle._time, false);

				BattleActionFormat format = new BattleActionFormat();
				format._time = hitObj._player._battle._time;
				format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_ATTACK;
				format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_ATTACKED;
				format._actionObject = BattleObject.Copy(ownerObj);
				format._objectList.Add(BattleObject.Copy(attackObj,(int)reflectDamage));
				format._value1 = (int)FightFunctionBuff.eType.refelection_remoteAttack;
				
				hitObj._player._battle._listData.Add(format);
			}
		}
		else if(attackObj._data.getFightType() == (int)DesignSkill.FightType.FIGHT_TYPE_4)
		{
			BattleObject ownerObj = null;
			
			values = hitObj._data.getBuffList(FightFunctionBuff.eType.refelection_mAttack, out ownerObj, hitObj._actionBuffList, 1);
			ratios = hitObj._data.getBuffList(FightFunctionBuff.eType.refelection_mAttack, hitObj._actionBuffList, 2);
					
			if(values.Count == ratios.Count)
			{
				for(int i = 0; i < values.Count; i++)
				{
					if(distance < values[i])
					{
						reflectionRatio += ratios[i];
					}
				}
			}
			
			if(reflectionRatio > 0.0m)
			{
				decimal reflectDamage = System.Math.Ceiling(totalDamage * reflectionRatio / 10000.0m);
				CheckProtection(attackObj, hitObj, ref reflectDamage);
				attackObj.changeHp(0 -reflectDamage, hitObj._player._battle._time, false);

				BattleActionFormat format = new BattleActionFormat();
				format._time = hitObj._player._battle._time;
				format._type1 = (int)BattleActionFormat.ACTION_TYPE_1.ACTION_TYPE_1_ATTACK;
				format._type2 = (int)BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_ATTACKED;
				format._actionObject = BattleObject.Copy(ownerObj);
				format._objectList.Add(BattleObject.Copy(attackObj, (int)reflectDamage));
				format._value1 = (int)FightFunctionBuff.eType.refelection_mAttack;
				
				hitObj._player._battle._listData.Add(format);
				}
			}
	}

	// 보호막 계산.
	//곱연산!!?? ㅡㅡ;;
	public static void CheckProtection(BattleObject hitObj , BattleObject attackObj , ref decimal totalDamage, BaseBattleSkill baseSkill = null)
	{
		// Applies the hit object's protection. If its protection_count buffs sum to at least 1, or
		// this attacker's skill was already absorbed this tick, the damage becomes 0. Otherwise
		// the protection buffs act as a shield that absorbs up to their summed value.
		List<decimal> protectionCount = null;
		decimal protectionCountValue = 0;

		protectionCount = hitObj._data.getBuffList(FightFunctionBuff.eType.protection_count, hitObj._actionBuffList, 1);
		for(int i = 0; i < protectionCount.Count; i++)
		{
			protectionCountValue += protectionCount[i];
		}


		bool isCheckedSkill = false;
		
		// 스킬을 체크인 한 상대인지 확인.
		// 실제 클라의 경우 클라의 index를 최대 5개까지만 사용.?
		List<int> indexList = null;
		// Key for the per-tick absorbed-skill memory: the attacker's slot, plus 10000 when both
		// objects are on the same side, so allied and enemy slots do not collide.
		int SInex = attackObj._slot + ( hitObj._isPlayer1 != attackObj._isPlayer1 ? 0 : 10000 );
		if (baseSkill != null && hitObj._checkProtectionCountList.TryGetValue(SInex, out indexList) && indexList.Contains(baseSkill.getDesignSkill()._index))
		{
			isCheckedSkill = true;
		}

		// 보호막 카운팅을 충족했거나 이미 해당 스킬이 체크되었던 상태이면 최종 데미지를 0으로 처리
		if(protectionCountValue >= 1 || 
			isCheckedSkill == true)			
		{
			// 스킬을 체크에 추가
			if (baseSkill != null)
			{
				if (indexList != null)
				{
					if (indexList.Contains(baseSkill.getDesignSkill()._index) == false)
					{
						indexList.Add(baseSkill.getDesignSkill()._index);
					}
				}
				else
				{
					indexList = new List<int>();
					indexList.Add(baseSkill.getDesignSkill()._index);
					hitObj._checkProtectionCountList.Add(SInex, indexList);
				}
			}

			// The charge is spent only on the first absorbed hit of a skill from this attacker in
			// the tick. It is reduced by the skill's _hitCount, or by 1 when no skill is given. So
			// a skill with 3 hits costs 3 charges once and its further hits that tick are absorbed
			// for free, while each basic attack costs 1.
			if(isCheckedSkill == false)
			{
				// 스킬은 체크에 추가 하고 보호막 카운팅에서 스킬 히트수 만큼 감소
				decimal skillHitValue = 1;
				if (baseSkill != null)
				{
					skillHitValue = baseSkill.getDesignSkill()._hitCount;
				}
				
				hitObj._data.decreaseBuffValue(FightFunctionBuff.eType.protection_count, skillHitValue, 0.0m);
			}
			totalDamage = 0.0m;
			return;
		}
		
		decimal shieldValue = 0;
		
		// 보호막의 경우 타입별로 체크하지 않음.
		List<decimal> values = hitObj._data.getBuffList(FightFunctionBuff.eType.protection, hitObj._actionBuffList, 1);
		for(int i = 0; i < values.Count; i++)
		{
			shieldValue += values[i];
		}
		
		if(shieldValue > 0.0m)
		{
			decimal subValue = 0.0m;
			
			// Shield 800 against 500 damage absorbs 500 and leaves 0; shield 300 against 500
			// absorbs 300 and leaves 200.
			if(shieldValue - totalDamage >= 0.0m)
			{
				subValue = totalDamage;
			}
			//한방에 보호막이 날라감 일단은 그렇게 처리함.
			else
			{
				subValue = shieldValue;
			}
			
			// 보호막 감소
			hitObj._data.decreaseBuffValue(FightFunctionBuff.eType.protection, subValue, 0.0m);
			
			// 보호막 감소에 따른 최종 데미지 재계산
			totalDamage = totalDamage - subValue;
		}
	}

	/// <summary>
	/// Critical when the table roll is below the critical chance. When called with the current
	/// battle time, it reads the same table entry that getDamage's skill spread reads for that
	/// object.
	/// </summary>
	public static bool isCritical(decimal time , BattleObject obj)
	{
		return getBattleRand(obj._isPlayer1, time, obj._slot, obj._player._battle._startFightRandomSeed) < obj._data.getCriticalChance();
	}

	/// <summary>
	/// Draws a seed offset only when none is set. The upper bound is the table size minus
	/// ceil(_timeLimit*10), which is 900 by default, leaving room for the time-based part of the
	/// row index. The bound is floored at 0 for small tables.
	/// </summary>
	public static void getStartFightRandomSeed( ref int seed )
	{
		if ( seed < 0 )
		{
			// 최소한 시작 데이터라도 넣어줌. 이녀석이 Max를 넘는 순간 최초 생성 데이터의 랜덤이 활용되므로.. 버그가 발생될 여지가 많음...
			int max = System.Math.Max(0, TableManager.Instance.GetFightRandomSeedTotalCount() - (int)System.Math.Ceiling(_timeLimit * 10));

			seed = Util.Next(max);
		}
	}

	/// <summary>
	/// Shared damage formula: (attack - attack*defence) * enchantBalance * honorBalance, e.g. 1000
	/// with 0.519, 1.05 and 1.0 gives 505.05. Some battle types then add attacker bonuses and
	/// defender reductions from skill values, monster targets add type bonuses, and CalcAdvantage
	/// applies last. The result is never below 0.
	/// </summary>
	public static decimal CalcDamage(BattleObject attackObj, BattleObject defenceObj, decimal attackAmount, decimal defenceValue, decimal enchantBalance, decimal honorBalance)
	{
		decimal damage = 0.0m;

		decimal decreaseRateAmount = 0.0m;	// 상대 방어 무시		(뜯는힘 * 뜯는힘재능 - 방어력 * 방어력재능)
		decimal increaseRateAmount = 0.0m;	// 상대 공격력 반사	  (방어력 * 방어력재능 - 뜯는힘 * 뜯는힘재능)

		damage = (attackAmount - attackAmount * defenceValue) * enchantBalance * honorBalance;

		decimal decreaseRatetotalAmount = 0.0m;
		decimal increaseRatetotalAmount = 0.0m;

		int addSkillIndex = 0;

		switch (attackObj._player._battle._battleType)
		{
			// Here and in the cube and boss cases, attacker skill values above 10000 add their
			// excess as a bonus, and defender skill values below 10000 add the shortfall as a
			// reduction, in units of 10000. Attack 11500 and defense 8000 on 505.05 give 505.05 +
			// 75.76 - 101.01 = 479.8.
			case BattleType.Battle_DimensionTower:

				List<DesignSkillFunction> skillAttackList = null;

				// Object data is treated as a Character when it is one, and as a Monster
				// otherwise.
				if (attackObj._data is Character)
				{
					skillAttackList = Character.GetSkill(attackObj._data as Character, DesignSkill.eSkill.dimension_attack, addSkillIndex);
				}
				else
				{
					skillAttackList = Monster.GetSkill(attackObj._data as Monster, DesignSkill.eSkill.dimension_attack, addSkillIndex);
				}
	
				for (int i = 0; i < skillAttackList.Count; i++)
				{
					decreaseRatetotalAmount += System.Math.Max(10000.0m, skillAttackList[i]._value) - 10000.0m;
				}

				List<DesignSkillFunction> skillDefenceList = null;

				if (defenceObj._data is Character)
				{
					skillDefenceList = Character.GetSkill(defenceObj._data as Character, DesignSkill.eSkill.dimension_defense, addSkillIndex);	
				}
				else
				{
					skillDefenceList = Monster.GetSkill(defenceObj._data as Monster, DesignSkill.eSkill.dimension_defense, addSkillIndex);	
				}

				for (int i = 0; i < skillDefenceList.Count; i++)
				{
					increaseRatetotalAmount += 10000.0m - System.Math.Min(10000.0m, skillDefenceList[i]._value);
				}
				break;

			case BattleType.Battle_DimensionCube:

				List<DesignSkillFunction> skillCubeAttackList = null;

				if (attackObj._data is Character)
				{					
					skillCubeAttackList = Character.GetSkill(attackObj._data as Character, DesignSkill.eSkill.dimensionCube_attack, addSkillIndex);
				}
				else
				{					
					skillCubeAttackList = Monster.GetSkill(attackObj._data as Monster, DesignSkill.eSkill.dimensionCube_attack, addSkillIndex);
				}

				for (int i = 0; i < skillCubeAttackList.Count; i++)
				{
					decreaseRatetotalAmount += System.Math.Max(10000.0m, skillCubeAttackList[i]._value) - 10000.0m;
				}

				List<DesignSkillFunction> skillCubeDefenceList = null;

				if (defenceObj._data is Character)
				{
					skillCubeDefenceList = Character.GetSkill(defenceObj._data as Character, DesignSkill.eSkill.dimensionCube_defense, addSkillIndex);	
				}
				else
				{
					skillCubeDefenceList = Monster.GetSkill(defenceObj._data as Monster, DesignSkill.eSkill.dimensionCube_defense, addSkillIndex);	
				}

				for (int i = 0; i < skillCubeDefenceList.Count; i++)
				{
					increaseRatetotalAmount += 10000.0m - System.Math.Min(10000.0m, skillCubeDefenceList[i]._value);
				}
				break;

			//세계수 보스몬스터 토벌전 PVE
			case BattleType.Battle_NewBossMonster:

				List<DesignSkillFunction> skillWorldBossAttackList = null;

				if (attackObj._data is Character)
				{					
					skillWorldBossAttackList = Character.GetSkill(attackObj._data as Character, DesignSkill.eSkill.worldboss_attack, addSkillIndex);
				}
				else
				{					
					skillWorldBossAttackList = Monster.GetSkill(attackObj._data as Monster, DesignSkill.eSkill.worldboss_attack, addSkillIndex);
				}

				for (int i = 0; i < skillWorldBossAttackList.Count; i++)
				{
					decreaseRatetotalAmount += System.Math.Max(10000.0m, skillWorldBossAttackList[i]._value) - 10000.0m;
				}

				List<DesignSkillFunction> skillWorldBossDefenceList = null;

				if (defenceObj._data is Character)
				{
					skillWorldBossDefenceList = Character.GetSkill(defenceObj._data as Character, DesignSkill.eSkill.worldboss_defense, addSkillIndex);	
				}
				else
				{
					skillWorldBossDefenceList = Monster.GetSkill(defenceObj._data as Monster, DesignSkill.eSkill.worldboss_defense, addSkillIndex);	
				}

				for (int i = 0; i < skillWorldBossDefenceList.Count; i++)
				{
					increaseRatetotalAmount += 10000.0m - System.Math.Min(10000.0m, skillWorldBossDefenceList[i]._value);
				}

				break;

			default:
				break;
		}

		// Against a monster, the attacker's monster-type skills are looked up with the monster's
		// design type as the index and add their excess over 10000 as a bonus. GetMonster has to
		// find the design entry here.
		if (defenceObj._data is Monster)
		{
			DesignMonster designMonster = TableManager.Instance.GetMonster(defenceObj._data._designId);

			List<DesignSkillFunction> skillDefenceList = null;

			if (attackObj._data is Character)
			{
				skillDefenceList = Character.GetSkill(attackObj._data as Character, DesignSkill.eSkill.battle_increase_damage_monsterType, designMonster._type);
			}
			else
			{
				skillDefenceList = Monster.GetSkill(attackObj._data as Monster, DesignSkill.eSkill.battle_increase_damage_monsterType, designMonster._type);
			}

			for (int i = 0; i < skillDefenceList.Count; i++)
			{
				decreaseRatetotalAmount += System.Math.Max(10000.0m, skillDefenceList[i]._value) -  10000.0m;
			}

		}

		// Both adjustments are fractions of the same base damage, so they add rather than
		// compound.
		if (decreaseRatetotalAmount > 0.0m)
		{
			decreaseRateAmount = damage * ( decreaseRatetotalAmount / 10000.0m );
			decreaseRateAmount = System.Math.Max(0.0m, decreaseRateAmount); ;
		}

		if (increaseRatetotalAmount > 0.0m)
		{
			increaseRateAmount = damage * ( increaseRatetotalAmount / 10000.0m );
			increaseRateAmount = System.Math.Max(0.0m, increaseRateAmount); ;
		}

		damage = System.Math.Max(0.0m, damage + decreaseRateAmount - increaseRateAmount);

		return CalcAdvantage(damage, attackObj, defenceObj);
	}

	/// <summary>
	/// Applies type advantages. The attacker's advantages over the defender add their damage
	/// values, and the defender's advantages over the attacker add their decline values, both in
	/// units of 10000 of the input. 500 with 2000 and 1000 gives 500 + 100 - 50 = 550. Zero or
	/// negative input returns 0, and the result is floored at 0.
	/// </summary>
	public static decimal CalcAdvantage(decimal val, BattleObject attackObj, BattleObject defenceObj)
	{
		if (val <= 0.0m)
			return 0.0m;

		decimal damage = 0.0m;
		decimal decreaseDamage = 0.0m;

		decimal increaseDamageTotal = 0.0m;
		decimal decreaseDamageTotal = 0.0m;


		increaseDamageTotal = 0.0m;
		decreaseDamageTotal = 0.0m;

		List<DesignAdvantage> advantageList = attackObj.getAdvantage(defenceObj);
		for (int i = 0; i < advantageList.Count; i++)
		{
			DesignAdvantage advantage = advantageList[i];
			increaseDamageTotal += advantage._damageValue;
		}

		advantageList = defenceObj.getAdvantage(attackObj);
		for (int i = 0; i < advantageList.Count; i++)
		{
			DesignAdvantage advantage = advantageList[i];
			decreaseDamageTotal += advantage._declineValue;
		}

		if (increaseDamageTotal > 0.0m)
		{
			damage = val * (increaseDamageTotal / 10000.0m);
			damage = System.Math.Max(0.0m, damage);
		}

		if (decreaseDamageTotal > 0.0m)
		{
			decreaseDamage = val * (decreaseDamageTotal / 10000.0m);
			decreaseDamage = System.Math.Max(0.0m, decreaseDamage);
		}

		val = val + damage - decreaseDamage;
		return val = System.Math.Max(0.0m, val);
	}

	// 강화계산. (추가 스킬 버전 제외 됨.. )
	public static decimal getBattleEnchantBalance(BattleObject attackObj, BattleObject defenceObj)
	{
		// Returns 1 plus the item enchant term (held in honorStat) plus the clamped sum of the
		// five item attribute terms. With defaults, enchant totals 40 against 35 give min(0.15,
		// 5*0.03) = 0.15, and attributes summing to 0.06 make 1.21.
		decimal honorStat = 0.0m;
		decimal itemAttributeStat = 0.0m;

		// 강화도
		honorStat = GetEnchantValue(attackObj, defenceObj);

		// 아이템 속성의 총합 계산법.
		itemAttributeStat += GetAttributeValue ( DesignSkill.eSkill.attribute_red , attackObj , defenceObj );
		itemAttributeStat += GetAttributeValue ( DesignSkill.eSkill.attribute_blue , attackObj , defenceObj );
		itemAttributeStat += GetAttributeValue ( DesignSkill.eSkill.attribute_green , attackObj , defenceObj );
		itemAttributeStat += GetAttributeValue ( DesignSkill.eSkill.attribute_white , attackObj , defenceObj );
		itemAttributeStat += GetAttributeValue ( DesignSkill.eSkill.attribute_black , attackObj , defenceObj );
		// Only the sum is clamped, to ±0.1 by default; single attribute terms can exceed it.
		itemAttributeStat = System.Math.Min(itemAttributeStat, _defenceItemAttributeMax);
		itemAttributeStat = System.Math.Max(itemAttributeStat, _defenceItemAttributeMin);

		return 1.0m + honorStat + itemAttributeStat;
	}


	// 강화도 밸런스.
	public static decimal GetEnchantValue(BattleObject attackObj, BattleObject defenceObj)
	{
		// The enchant gap is multiplied by 0.03 by default and clamped to ±0.15: totals 12 against
		// 10 give 0.06.
		decimal enchantValue = 0.0m;
		
		enchantValue = (attackObj._data.getItemEnchantTotalValue() / _defenceItemEnchantBalance - defenceObj._data.getItemEnchantTotalValue() / _defenceItemEnchantBalance)  * _defenceItemEnchantGapBalance;
		enchantValue = System.Math.Min(enchantValue, _defenceItemEnchantMax);
		enchantValue = System.Math.Max(enchantValue, _defenceItemEnchantMin);

		return enchantValue;
	}

	// 각 속성에 대한 영향력.
	public static decimal GetAttributeValue(DesignSkill.eSkill attributeSkill, BattleObject attackObj, BattleObject defenceObj)
	{
		// Per-attribute term, not clamped here. With defaults, skill values summing to 10 against
		// 7 give (10 - 7) * 0.02 = 0.06.
		decimal attrValue = 0.0m;

		decimal attackAttribute = 0.0m;
		decimal defenceAttribute = 0.0m;

		List<DesignSkillFunction> skillAttributeList = null;

		if (attackObj._data is Character)
		{
			skillAttributeList = Character.GetSkill(attackObj._data as Character, attributeSkill, (int)SkillConsts.SKILL_ADD_INDEX.ADD_NOT_EXIST);	
		}
		else
		{
			skillAttributeList = Monster.GetSkill(attackObj._data as Monster, attributeSkill, (int)SkillConsts.SKILL_ADD_INDEX.ADD_NOT_EXIST);	
		}

		for (int i = 0; i < skillAttributeList.Count; i++)
		{
			attackAttribute += skillAttributeList[i]._value;
		}

		if (defenceObj._data is Character)
		{
			skillAttributeList = Character.GetSkill(defenceObj._data as Character, attributeSkill, (int)SkillConsts.SKILL_ADD_INDEX.ADD_NOT_EXIST);	
		}
		else
		{
			skillAttributeList = Monster.GetSkill(defenceObj._data as Monster, attributeSkill, (int)SkillConsts.SKILL_ADD_INDEX.ADD_NOT_EXIST);	
		}

		for (int i = 0; i < skillAttributeList.Count; i++)
		{
			defenceAttribute += skillAttributeList[i]._value;
		}

		attrValue = (attackAttribute / _defenceItemAttributeBalance - defenceAttribute / _defenceItemAttributeBalance) * _defenceItemAttributeGapBalance;


		return attrValue;
	}

	public static decimal getHonorBalance(BattleObject attackobj, BattleObject defenceObj)
	{
		// Sums the honor term for every world id below Size, clamps it to ±0.15 by default and
		// returns 1 plus it, so equal honor gives 1.0.
		decimal honorValue = 0.0m;

		for (DesignOtherWorld.WorldID index = 0; index < DesignOtherWorld.WorldID.Size; index++)
		{
			honorValue += GetHonorValue (index, attackobj._data, defenceObj._data );
		}
		
		honorValue = System.Math.Min(honorValue, _defenceHonorMax);
		honorValue = System.Math.Max(honorValue, _defenceHonorMin);
		
		return 1.0m + honorValue;
	}

	public static decimal GetHonorValue(DesignOtherWorld.WorldID world, AliveObject attackobj, AliveObject defenceObj)
	{
		// An object without a vestiture for the world counts as honor 0. Honor 5 against 3 gives
		// (5 - 3) * 0.03 = 0.06.
		decimal honorValue = 0.0m;
		byte attackObjHonor = 0;
		byte defenceObjHonor = 0;

		DesignHonorVestiture attackobjVest =  attackobj.GetHonorVestiture (world);
		DesignHonorVestiture defenceobjVest =  defenceObj.GetHonorVestiture (world);

		if (attackobjVest != null) {
			attackObjHonor = attackobjVest._honor;
		}

		if (defenceobjVest != null) {
			defenceObjHonor =  defenceobjVest._honor;
		}

		honorValue = (attackObjHonor / _defenceHonorbalance - defenceObjHonor / _defenceHonorbalance) * _defenceHonorGapBalance;
		
		return honorValue;
	}

	void loadConfigValue()
	{
		// Defaults are written first and then overridden by any game config key that exists. So a
		// key missing from config falls back to the default on the next Start instead of keeping
		// an earlier value. The fields are static, so each Start resets them for every battle.
		_defenceMin = 0.01m;
		_defenceMax = 0.95m;
		_defenceDefaultMin = 0.01m;
		_defenceDefaultMax = 0.7m;
		_levelBalance = 5.0m;
		_elapseLevelBalance = 0.02m;
		_defenceLevelMin = -0.6m;
		_defenceLevelMax = 0.6m;
		_rangeBalnace = 2500.0m;
		_curveBalance = 1.05m;
		_enchantDefenceBalance = -1m;
		_enchantDefenceGapBalance = 0.05m;
		_enchantDefenceMin = -0.15m;
		_enchantDefenceMax = 0.15m;
		_defenceItemEnchantBalance = 1m;
		_defenceItemEnchantGapBalance = 0.03m;
		_defenceItemEnchantMin = -0.15m;
		_defenceItemEnchantMax = 0.15m;
		_defenceItemAttributeBalance = 1m;
		_defenceItemAttributeGapBalance = 0.02m;
		_defenceItemAttributeMin = -0.1m;
		_defenceItemAttributeMax = 0.1m;
		_defenceHonorbalance = 1.0m;
		_defenceHonorGapBalance = 0.03m;
		_defenceHonorMin = -0.15m;
		_defenceHonorMax = 0.15m;

		// decimal.Parse uses the current culture's number format and throws FormatException on
		// text it cannot read, which would stop Start before Play.
		if ( TableManager.Instance.GetGameConfig( "DEFENCE_MIN" ) != null )
			_defenceMin = decimal.Parse( TableManager.Instance.GetGameConfig( "DEFENCE_MIN" ) );

		if(TableManager.Instance.GetGameConfig("DEFENCE_MAX") != null)
			_defenceMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_MAX"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_DEFAULTMIN") != null)
			_defenceDefaultMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_DEFAULTMIN"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_DEFAULTMAX") != null)
			_defenceDefaultMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_DEFAULTMAX"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_LEVELBALANCE") != null)
			_levelBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_LEVELBALANCE"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_GAPBALANCE") != null)
			_elapseLevelBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_GAPBALANCE"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_LEVELMIN") != null)
			_defenceLevelMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_LEVELMIN"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_LEVELMAX") != null)
			_defenceLevelMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_LEVELMAX"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_RANGEBALANCE") != null)
			_rangeBalnace = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_RANGEBALANCE"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_CURVEBALANCE") != null)
			_curveBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_CURVEBALANCE"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTBALANCE") != null)
			_enchantDefenceBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTBALANCE"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTGAPBALANCE") != null)
			_enchantDefenceGapBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTGAPBALANCE"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTMIN") != null)
			_enchantDefenceMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTMIN"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTMAX") != null)
			_enchantDefenceMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ENCHANTMAX"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTBALANCE") != null)
			_defenceItemEnchantBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTBALANCE"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTGAPBALANCE") != null)
			_defenceItemEnchantGapBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTGAPBALANCE"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTMIN") != null)
			_defenceItemEnchantMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTMIN"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTMAX") != null)
			_defenceItemEnchantMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMENCHANTMAX"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEBALANCE") != null)
			_defenceItemAttributeBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEBALANCE"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEGAPBALANCE") != null)
			_defenceItemAttributeGapBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEGAPBALANCE"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEMIN") != null)
			_defenceItemAttributeMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEMIN"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEMAX") != null)
			_defenceItemAttributeMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_ITEMATTRIBUTEMAX"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_HONORBALANCE") != null)
			_defenceHonorbalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_HONORBALANCE"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_HONORGAPBALANCE") != null)
			_defenceHonorGapBalance = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_HONORGAPBALANCE"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_HONORMIN") != null)
			_defenceHonorMin = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_HONORMIN"));
		
		if(TableManager.Instance.GetGameConfig("DEFENCE_HONORMAX") != null)
			_defenceHonorMax = decimal.Parse(TableManager.Instance.GetGameConfig("DEFENCE_HONORMAX"));

	  }
       
    /// <summary>
    /// Only the two TEST types return false. Every other value, including Battle_None and numbers
    /// without a name, counts as a server battle.
    /// </summary>
    public static bool isServerBattle(BattleType type)
    {
        switch (type)
        {
			case BattleType.Battle_PVP_TEST: return false;
			case BattleType.Battle_Other_TEST: return false;
			default: return true;
        }
	}
}
