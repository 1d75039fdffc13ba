/*
 * Monster is a serializable fighting unit whose battle stats are worked out on each call from a
 * design-table row that getDesignData caches after the first lookup. HP, attack and defense start
 * from the table value, or a positive swap override. They add enchant bonuses and matching skill
 * functions, then flat buffs (attack and defense only), then percentage buffs and percentage
 * debuffs, then floor the result and pass it through CalcUnionValue; the Base variants leave out
 * enchant and union steps. Skill effects come from GetSkillByObject, which scans slotted and
 * addition skills for functions of one type. The condition methods map a table id and
 * first-meeting time to a daily or weekly mood, then shift it for the dungeon's attribute and the
 * likes and dislikes of teammates. Copy and getNextEnchantMonster build detached copies, for
 * example one raised to a higher enchant level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 몬스터, 캐릭터 객체
/// </summary>
[Serializable]
public class Monster : AliveObject
{
	/// <summary>
	/// Id of the condition table row whose 14-entry day table GetMonsterCondition indexes by days
	/// or weeks elapsed since _firstmetTime.
	/// </summary>
	public int			_conditionId;
	public DateTime		_firstmetTime;
	public double		_firstmetTimeDouble;
	public int			_count;
	public bool			_isCondition = false;
	public bool			_isBlind = false;

	/// <summary>
	/// Not serialized, so after deserialization the first getDesignData call fetches the row again
	/// from TableManager.
	/// </summary>
	[NonSerialized]
	DesignMonster		_designData = null;

	public long			_hp = 0;

	/// <summary>
	/// 스왑시 몬스터 HP를 설정한다.
	/// </summary>
	public int			_hp_swap = 0;
	/// <summary>
	/// 스왑시 몬스터 공격력을 설정한다.
	/// </summary>
	public int			_att_swap = 0;
	/// <summary>
	/// 스왑시 몬스터 매직공격력을 설정한다.
	/// </summary>
	public int			_attm_swap = 0;
	/// <summary>
	/// 스왑시 몬스터 방어력을 설정한다.
	/// </summary>
	public int			_def_swap = 0;

	/// <summary>
	/// Looks the row up once and keeps it; later calls return the cached row even if _designId is
	/// changed afterwards, and a failed lookup leaves null so the next call tries again.
	/// </summary>
	public DesignMonster getDesignData()
	{
		if (_designData == null) {
			_designData = TableManager.Instance.GetMonster (_designId);
		}

		return _designData;
	}

	public override int getLevel()
	{
		DesignMonster data = getDesignData ();
		return data._level;
	}

	public override byte getFightType()
	{
		return getDesignData()._fightType;
	}

	public override int getAttackType()
	{
		return getDesignData()._attackType;
	}

	/// <summary>
	/// Looked up on every call, not cached; getHp, getAttack and getDefense treat a null result as
	/// no enchant bonus.
	/// </summary>
	public DesignMonsterEnchant getDesignMonsterEnchant()
	{
		return TableManager.Instance.GetMonsterEnchant (_designId, _enchantLevel);
	}

	/// <summary>
	/// The base slot always returns the level-1 skill; slots 1 to 5 use that slot's enchant level
	/// plus one, so enchant level 0 gives skill level 1. Any other slot number returns null, which
	/// GetSkillByObject skips.
	/// </summary>
	public override DesignSkill getDesignSkill(int slot, bool checkGrade = true)
	{
		DesignSkill			skill = null;

		if (slot == (int)DesignMonster.eSlot.SLOT_BASE) {
			skill = TableManager.Instance.GetLevel1Skill(getDesignData()._baseSkill);

			return skill;
		}

		if (slot == (int)DesignMonster.eSlot.SLOT_1) {
			skill = TableManager.Instance.GetSkill(getDesignData()._skill1, _skill1EnchantLevel + 1);
		}
		else if(slot == (int)DesignMonster.eSlot.SLOT_2) {
			skill = TableManager.Instance.GetSkill(getDesignData()._skill2, _skill2EnchantLevel + 1);
		}
		else if(slot == (int)DesignMonster.eSlot.SLOT_3) {
			skill = TableManager.Instance.GetSkill(getDesignData()._skill3, _skill3EnchantLevel + 1);
		}
		else if(slot == (int)DesignMonster.eSlot.SLOT_4) {
			skill = TableManager.Instance.GetSkill(getDesignData()._skill4, _skill4EnchantLevel + 1);
		}
		else if(slot == (int)DesignMonster.eSlot.SLOT_5) {
			skill = TableManager.Instance.GetSkill(getDesignData()._skill5, _skill5EnchantLevel + 1);
		}

		return skill;
	}

	public override int getHp()
	{
		DesignMonster data = getDesignData ();

		// A positive _hp_swap replaces the table HP, while zero or less keeps it. Example:
		// _hp_swap 500 with table HP 300 starts from 500.
		double		hp = (_hp_swap > 0) ? _hp_swap : data._hp;

		DesignMonsterEnchant monsterEnchant = getDesignMonsterEnchant();
		if(monsterEnchant != null){
			hp += monsterEnchant._plusHp;
		}

		// 스킬적용
		List<DesignSkillFunction>		valueList = null;

		// Each matching skill function adds a flat amount from getValue. stat_battle and stat_all
		// are also read by getAttack and getDefense, so one such function raises all three stats.
		valueList = GetSkill(this, DesignSkill.eSkill.stat_hp, 0);
		for(int i=0; i<valueList.Count; ++i){
			hp += valueList[i].getValue();
		}
		valueList = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
		for(int i=0; i<valueList.Count; ++i){
			hp += valueList[i].getValue();
		}
		valueList = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
		for(int i=0; i<valueList.Count; ++i){
			hp += valueList[i].getValue();
		}

		// 버프 디버프 적용
		decimal mul = 0;
		// Buff multipliers are in units where 10000 means unchanged, and only the part above 10000
		// counts; entries are summed, not chained. Example: 12000 and 11500 give mul 3500, so HP
		// 1000 becomes 1350; an entry of 9000 adds nothing.
		List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.increase_hp_mul);
		for(int i=0; i<buffValueList.Count; ++i) {
			if (buffValueList[i] >= 0) {
				mul += Math.Max (0, buffValueList [i] - 10000.0m);
			}
		}
		if (mul > 0) {
			hp = (double)((decimal)hp + (decimal)hp * (mul / 10000.0m));
		}

		mul = 0;
		// Debuff values are summed as direct reductions and capped at 10000, so HP cannot drop
		// below zero here. Example: 2000 plus 1500 makes 3500, and HP 1350 becomes 877.5.
		buffValueList = getDeBuffList(FightFunctionDeBuff.eType.decrease_hp_mul);
		for(int i=0; i<buffValueList.Count; ++i) {
			if (buffValueList[i] >= 0) {
				mul += Math.Max (0, buffValueList [i]);
			}
		}
		if (mul > 0) {
			hp = (double)((decimal)hp - (decimal)hp * (Math.Min (10000.0m, mul) / 10000.0m));
		}

		// The value is floored before union scaling, so 877.5 becomes 877 and CalcUnionValue works
		// on whole numbers.
		int ret = Convert.ToInt32 (Math.Floor (hp));

		ret = CalcUnionValue (ret, DesignUnionLevel.FunctionType.Monster_Attack);

		return ret;
	}

	/// <summary>
	/// Same steps as getHp without the enchant bonus, the debuff step and union scaling, so it can
	/// come out higher than getHp while debuffs are active.
	/// </summary>
	public int getHpBase()
	{
		DesignMonster		data = getDesignData();

		double				hp = (_hp_swap > 0) ? _hp_swap : data._hp;

		// 스킬적용
		List<DesignSkillFunction>		valueList = null;

		valueList = GetSkill(this, DesignSkill.eSkill.stat_hp, 0);
		for(int i=0; i<valueList.Count; ++i){
			hp += valueList[i].getValue();
		}
		valueList = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
		for(int i=0; i<valueList.Count; ++i){
			hp += valueList[i].getValue();
		}
		valueList = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
		for(int i=0; i<valueList.Count; ++i){
			hp += valueList[i].getValue();
		}

		// 버프 디버프 적용
		decimal mul = 0;
		List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.increase_hp_mul);
		for(int i=0; i<buffValueList.Count; ++i) {
			if (buffValueList[i] >= 0) {
				mul += Math.Max (0, buffValueList [i] - 10000.0m);
			}
		}
		if (mul > 0) {
			hp = (double)((decimal)hp + (decimal)hp * (mul / 10000.0m));
		}

		return Convert.ToInt32 (Math.Floor (hp));
	}

	public override int getBattleHp()
	{
		// Convert.ToInt32 on a double rounds to the nearest integer, with ties going to the even
		// one, rather than flooring. Example: 877 times 1.5 is 1315.5, which becomes 1316.
		int hp = Convert.ToInt32(getHp() * Convert.ToDouble(TableManager.Instance.GetGameConfig("HP_BALANCE")));

		return hp;
	}

	public override int getBattleAttack()
	{
		DesignMonster data = getDesignData();

		int attack = 0;
		// Melee monsters scale by the ATTACK_BALANCE setting and all other attack types by
		// ATTACKM_BALANCE, matching the physical or magic branch inside getAttack.
		if (data._attackType == (int)DefineHelper.eATTACKTYPE.Melee) {
			attack = Convert.ToInt32(getAttack() * Convert.ToDouble(TableManager.Instance.GetGameConfig("ATTACK_BALANCE")));
		} else {
			attack = Convert.ToInt32(getAttack() * Convert.ToDouble(TableManager.Instance.GetGameConfig("ATTACKM_BALANCE")));
		}

		return attack;
	}

	public override int getBattleDefense()
	{
		int defense = Convert.ToInt32(getDefense() * Convert.ToDouble(TableManager.Instance.GetGameConfig("DEFENSE_BALANCE")));

		return defense;
	}

	public override int getAttack()
	{
		DesignMonster			data = getDesignData();
		
		DesignMonsterEnchant 	monsterEnchant = getDesignMonsterEnchant ();

		// Attack starts at zero because stat_battle and stat_all skill bonuses are added before
		// the type-specific base value.
		double		attack = 0.0;
		float		addAttack = 0.0f;
		decimal		rate = 0;

		// 스킬적용
		List<DesignSkillFunction>		valueList = null;

		valueList = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
		for(int i=0; i<valueList.Count; ++i){
			attack += valueList[i].getValue();
		}

		valueList = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
		for(int i=0; i<valueList.Count; ++i){
			attack += valueList[i].getValue();
		}

		// Melee reads the physical base, enchant, skill and buff types; any other attack type
		// reads the magic counterparts. Only one branch contributes, so a monster never mixes the
		// two.
		if (data._attackType == (int)DefineHelper.eATTACKTYPE.Melee) {
			attack += (_att_swap > 0) ? _att_swap : data._attack;

			if (monsterEnchant != null) {
				attack += monsterEnchant._plusAttack;
			}

			valueList = GetSkill(this, DesignSkill.eSkill.stat_attack, 0);
			for(int i=0; i<valueList.Count; ++i){
				attack += valueList[i].getValue();
			}
	

			// Each flat buff entry is cut to an int before it is summed, so 12.9 adds 12.
			List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.attack_sum);
			for (int i = 0; i < buffValueList.Count; ++i) {
				addAttack += (int)buffValueList [i];
			}

			buffValueList = getBuffList(FightFunctionBuff.eType.attack_mul);
			for (int i = 0; i < buffValueList.Count; ++i) {
				if (buffValueList [i] >= 0) {
					rate += Math.Max (0, buffValueList [i] - 10000.0m);
				}
			}
		}else{
			attack += (_attm_swap > 0) ? _attm_swap : data._attack_m;
			

			if (monsterEnchant != null) {
				attack += monsterEnchant._plusAttack_m;
			}

			valueList = GetSkill(this, DesignSkill.eSkill.stat_attack_m, 0);
			for(int i=0; i<valueList.Count; ++i){
				attack += valueList[i].getValue();
			}
			
			List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.attack_m_sum);
			for (int i = 0; i < buffValueList.Count; ++i) {
				addAttack += (int)buffValueList [i];
			}

			buffValueList = getBuffList(FightFunctionBuff.eType.attack_m_mul);
			for (int i = 0; i < buffValueList.Count; ++i) {
				if (buffValueList [i] >= 0) {
					rate += Math.Max (0, buffValueList [i] - 10000.0m);
				}
			}
		}
		

		// Flat buffs are added before the percentage step, so the multiplier scales them too.
		// Example: base 100 plus flat 20 at rate 5000 gives 180, not 170.
		attack += addAttack;

		if (rate > 0) {
			attack = (double)((decimal)attack + (decimal)attack * (rate / 10000.0m));
		}

		rate = 0;

		// 버프 디버프 적용
		if (data._attackType == (int)DefineHelper.eATTACKTYPE.Melee) {
			// Debuff rates are summed from the list that matches the attack type and capped at
			// 10000, so attack ends at zero at most.
			List<decimal> debuffValueList = getDeBuffList(FightFunctionDeBuff.eType.attack_mul);
			for (int i = 0; i < debuffValueList.Count; ++i) {
				if (debuffValueList [i] >= 0) {
					rate += Math.Max (0, debuffValueList [i]);
				}
			}
		} else {
			List<decimal> debuffValueList = getDeBuffList(FightFunctionDeBuff.eType.attack_m_mul);
			for (int i = 0; i < debuffValueList.Count; ++i) {
				if (debuffValueList [i] >= 0) {
					rate += Math.Max (0, debuffValueList [i]);
				}
			}
		}

		if (rate > 0) {
			attack = (double)((decimal)attack - (decimal)attack * (Math.Min (10000.0m, rate) / 10000.0m));
		}

		// Floored, then scaled by CalcUnionValue; this is the value getBattleAttack multiplies by
		// its balance setting.
		int ret = Convert.ToInt32 (Math.Floor (attack));

		ret = CalcUnionValue (ret, DesignUnionLevel.FunctionType.Monster_Attack);

		return ret;
	}

	/// <summary>
	/// Matches getAttack without the enchant bonus and union scaling; the skill, buff and debuff
	/// steps are all still applied.
	/// </summary>
	public int getAttackBase()
	{
		DesignMonster		data = getDesignData();

		double		attack = 0;
		float		addAttack = 0.0f;
		decimal		rate = 0;

		// 스킬적용
		List<DesignSkillFunction>		valueList = null;

		valueList = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
		for(int i=0; i<valueList.Count; ++i){
			attack += valueList[i].getValue();
		}
		valueList = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
		for(int i=0; i<valueList.Count; ++i){
			attack += valueList[i].getValue();
		}

		if (data._attackType == (int)DefineHelper.eATTACKTYPE.Melee) {
			attack += (_att_swap > 0) ? _att_swap : data._attack;

			valueList = GetSkill(this, DesignSkill.eSkill.stat_attack, 0);
			for(int i=0; i<valueList.Count; ++i){
				attack += valueList[i].getValue();
			}
	

			List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.attack_sum);
			for (int i = 0; i < buffValueList.Count; ++i) {
				addAttack += (int)buffValueList [i];
			}

			buffValueList = getBuffList(FightFunctionBuff.eType.attack_mul);
			for (int i = 0; i < buffValueList.Count; ++i) {
				if (buffValueList [i] >= 0) {
					rate += Math.Max (0, buffValueList [i] - 10000.0m);
				}
			}
		}else{
			attack += (_attm_swap > 0) ? _attm_swap : data._attack_m;

			valueList = GetSkill(this, DesignSkill.eSkill.stat_attack_m, 0);
			for(int i=0; i<valueList.Count; ++i){
				attack += valueList[i].getValue();
			}
			
			List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.attack_m_sum);
			for (int i = 0; i < buffValueList.Count; ++i) {
				addAttack += (int)buffValueList [i];
			}

			buffValueList = getBuffList(FightFunctionBuff.eType.attack_m_mul);
			for (int i = 0; i < buffValueList.Count; ++i) {
				if (buffValueList [i] >= 0) {
					rate += Math.Max (0, buffValueList [i] - 10000.0m);
				}
			}
		}


		attack += addAttack;

		if (rate > 0) {
			attack = (double)((decimal)attack + (decimal)attack * (rate / 10000.0m));
		}

		rate = 0;

		// 버프 디버프 적용
		if (data._attackType == (int)DefineHelper.eATTACKTYPE.Melee) {
			List<decimal> debuffValueList = getDeBuffList(FightFunctionDeBuff.eType.attack_mul);
			for (int i = 0; i < debuffValueList.Count; ++i) {
				if (debuffValueList [i] >= 0) {
					rate += Math.Max (0, debuffValueList [i]);
				}
			}
		} else {
			List<decimal> debuffValueList = getDeBuffList(FightFunctionDeBuff.eType.attack_m_mul);
			for (int i = 0; i < debuffValueList.Count; ++i) {
				if (debuffValueList [i] >= 0) {
					rate += Math.Max (0, debuffValueList [i]);
				}
			}
		}
			
		if (rate > 0) {
			attack = (double)((decimal)attack - (decimal)attack * (Math.Min (10000.0m, rate) / 10000.0m));
		}
			
		return Convert.ToInt32(Math.Floor(attack));
	}

	/// <summary>
	/// Same pipeline as getAttack with one set of defense types: the table value or a positive
	/// _def_swap, then enchant, then skill stat_defense, stat_battle and stat_all.
	/// </summary>
	public override int getDefense()
	{
		DesignMonster			data = getDesignData();
		
		DesignMonsterEnchant 	monsterEnchant = getDesignMonsterEnchant ();
		
		double	defense = (_def_swap > 0) ? _def_swap : data._defense;
		
		if (monsterEnchant != null) {
			defense += monsterEnchant._plusDefense;
		}

		List<DesignSkillFunction>		valueList = null;

		valueList = GetSkill(this, DesignSkill.eSkill.stat_defense, 0);
		for(int i=0; i<valueList.Count; ++i){
			defense += valueList[i].getValue();
		}
		valueList = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
		for(int i=0; i<valueList.Count; ++i){
			defense += valueList[i].getValue();
		}
		valueList = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
		for(int i=0; i<valueList.Count; ++i){
			defense += valueList[i].getValue();
		}

		float addDefense = 0.0f;
		decimal rate = 0;
		// Flat defense buffs are cut to int per entry and added before the percentage step, as in
		// getAttack.
		List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.defense_sum);
		for(int i=0; i<buffValueList.Count; ++i) {
			addDefense += (int)buffValueList [i];
		}

		buffValueList = getBuffList(FightFunctionBuff.eType.defense_mul);
		for(int i=0; i<buffValueList.Count; ++i) {
			if (buffValueList [i] >= 0) {
				rate += Math.Max (0, buffValueList [i] - 10000.0m);
			}
		}

		defense += addDefense;

		if (rate > 0) {
			defense = (double)((decimal)defense + (decimal)defense * (rate / 10000.0m));
		}

		rate = 0;
		List<decimal> debuffValueList = getDeBuffList(FightFunctionDeBuff.eType.defense_mul);
		for(int i=0; i<debuffValueList.Count; ++i) {
			if (debuffValueList [i] >= 0) {
				rate += Math.Max (0, debuffValueList [i]);
			}
		}

		if (rate > 0) {
			defense = (double)((decimal)defense - (decimal)defense * (Math.Min (10000.0m, rate) / 10000.0m));
		}

		int ret = Convert.ToInt32 (Math.Floor (defense));

		ret = CalcUnionValue (ret, DesignUnionLevel.FunctionType.Monster_Attack);

		return ret;
	}


	/// <summary>
	/// getDefense without the enchant bonus and union scaling; buffs and debuffs still apply.
	/// </summary>
	public int getDefenseBase()
	{
		DesignMonster data = getDesignData();
		
		double	defense = (_def_swap > 0) ? _def_swap : data._defense;
		
		List<DesignSkillFunction>		valueList = null;

		valueList = GetSkill(this, DesignSkill.eSkill.stat_defense, 0);
		for(int i=0; i<valueList.Count; ++i){
			defense += valueList[i].getValue();
		}
		valueList = GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
		for(int i=0; i<valueList.Count; ++i){
			defense += valueList[i].getValue();
		}
		valueList = GetSkill(this, DesignSkill.eSkill.stat_all, 0);
		for(int i=0; i<valueList.Count; ++i){
			defense += valueList[i].getValue();
		}
		
		float addDefense = 0.0f;
		decimal rate = 0;
		List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.defense_sum);
		for(int i=0; i<buffValueList.Count; ++i) {
			addDefense += (int)buffValueList [i];
		}
		
		buffValueList = getBuffList(FightFunctionBuff.eType.defense_mul);
		for(int i=0; i<buffValueList.Count; ++i) {
			if (buffValueList [i] >= 0) {
				rate += Math.Max (0, buffValueList [i] - 10000.0m);
			}
		}
		
		defense += addDefense;
		
		if (rate > 0) {
			defense = (double)((decimal)defense + (decimal)defense * (rate / 10000.0m));
		}
		
		rate = 0;
		List<decimal> debuffValueList = getDeBuffList(FightFunctionDeBuff.eType.defense_mul);
		for(int i=0; i<debuffValueList.Count; ++i) {
			if (debuffValueList [i] >= 0) {
				rate += Math.Max (0, debuffValueList [i]);
			}
		}
		
		if (rate > 0) {
			defense = (double)((decimal)defense - (decimal)defense * (Math.Min (10000.0m, rate) / 10000.0m));
		}
		
		return Convert.ToInt32(Math.Floor(defense));
	}

	/// <summary>
	/// Move speed has no enchant, flat skill bonus or union step. Skill ratio functions feed the
	/// same rate as percentage buffs.
	/// </summary>
	public override float getMoveSpeed()
	{
		DesignMonster monster = getDesignData();

		float moveSpeed = monster._moveSpeed;

		float addMoveSpeed = 0.0f;
		decimal rate = 0;
		List<DesignSkillFunction>		valueList = null;

		// Reads the raw _value instead of getValue, and counts only the part above 10000, in the
		// same units as buff multipliers.
		valueList = GetSkill(this, DesignSkill.eSkill.battle_stat_move_speed_ratio, 0);
		for(int i=0; i<valueList.Count; ++i){
			rate += Math.Max (0, valueList[i]._value - 10000.0m);
		}

		List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.move_speed_sum);
		for(int i=0; i<buffValueList.Count; ++i) {
			addMoveSpeed += (int)buffValueList [i];
		}

		buffValueList = getBuffList(FightFunctionBuff.eType.move_speed_mul);
		for(int i=0; i<buffValueList.Count; ++i) {
			if (buffValueList [i] >= 0) {
				rate += Math.Max (0, buffValueList [i] - 10000.0m);
			}
		}

		moveSpeed += addMoveSpeed;

		if (rate > 0) {
			moveSpeed = (float)((decimal)moveSpeed + (decimal)moveSpeed * (rate / 10000.0m));
		}

		rate = 0;
		List<decimal> debuffValueList = getDeBuffList(FightFunctionDeBuff.eType.move_speed_mul);
		for(int i=0; i<debuffValueList.Count; ++i) {
			if (debuffValueList [i] >= 0) {
				rate += Math.Max (0, debuffValueList [i]);
			}
		}

		decimal decreaserate = 0;
		// Entries of this buff type reduce the total debuff rate, not the speed itself. Example:
		// debuff rate 4000 with decrease rate 5000 becomes 2000; a decrease rate of 10000 or more
		// cancels all move-speed debuffs.
		debuffValueList = getBuffList(FightFunctionBuff.eType.decrease_move_speed_debuff);
		for(int i=0; i<debuffValueList.Count; ++i) {
			if (debuffValueList [i] >= 0) {
				decreaserate += Math.Max (0, debuffValueList [i]);
			}
		}

		if (decreaserate > 0) {
			decreaserate = Math.Min (decreaserate, 10000.0m);
			rate -= rate * (decreaserate / 10000.0m);
		}

		if (rate > 0) {
			moveSpeed = (float)((decimal)moveSpeed - (decimal)moveSpeed * (Math.Min (10000.0m, rate) / 10000.0m));
		}

		// Clamped so a large negative flat buff cannot give a negative speed.
		return Math.Max(0, moveSpeed);
	}

	/// <summary>
	/// Table value only, clamped at zero, without skills, buffs or debuffs.
	/// </summary>
	public float getMoveSpeedBase()
	{
		DesignMonster monster = getDesignData();

		float moveSpeed = monster._moveSpeed;

		return Math.Max(0, moveSpeed);
	}

	/// <summary>
	/// Runs the move-speed pipeline on attack speed, then returns its reciprocal: attacks per
	/// second become seconds between attacks.
	/// </summary>
	public override float getAttackSpeed() // 연산 초당수치
	{
		DesignMonster monster = getDesignData();
		
		float attackSpeed = monster._attackSpeed;

		float addAttackSpeed = 0.0f;
		decimal rate = 0;
		List<DesignSkillFunction>		valueList = null;
		
		valueList = GetSkill(this, DesignSkill.eSkill.battle_stat_attack_speed_ratio, 0);
		for(int i=0; i<valueList.Count; ++i){
			rate += Math.Max (0, valueList[i]._value - 10000.0m);
		}
		
		List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.attack_speed_sum);
		for(int i=0; i<buffValueList.Count; ++i) {
			addAttackSpeed += (int)buffValueList [i];
		}
		
		buffValueList = getBuffList(FightFunctionBuff.eType.attack_speed_mul);
		for(int i=0; i<buffValueList.Count; ++i) {
			if (buffValueList [i] >= 0) {
				rate += Math.Max (0, buffValueList [i] - 10000.0m);
			}
		}
		
		attackSpeed += addAttackSpeed;
		
		if (rate > 0) {
			attackSpeed = (float)((decimal)attackSpeed + (decimal)attackSpeed * (rate / 10000.0m));
		}
		
		rate = 0;
		List<decimal> debuffValueList = getDeBuffList(FightFunctionDeBuff.eType.attack_speed_mul);
		for(int i=0; i<debuffValueList.Count; ++i) {
			if (debuffValueList [i] >= 0) {
				rate += Math.Max (0, debuffValueList [i]);
			}
		}

		decimal decreaserate = 0;
		debuffValueList = getBuffList(FightFunctionBuff.eType.decrease_attack_speed_debuff);
		for(int i=0; i<debuffValueList.Count; ++i) {
			if (debuffValueList [i] >= 0) {
				decreaserate += Math.Max (0, debuffValueList [i]);
			}
		}
		
		if (decreaserate > 0) {
			decreaserate = Math.Min (decreaserate, 10000.0m);
			rate -= rate * (decreaserate / 10000.0m);
		}

		if (rate > 0) {
			attackSpeed = (float)((decimal)attackSpeed - (decimal)attackSpeed * (Math.Min (10000.0m, rate) / 10000.0m));
		}

		float ret = 0.0f;

		// A speed of 0.01 or below would give a very long or infinite interval, so a fixed 10000
		// is returned. Example: speed 2 gives 0.5.
		if (attackSpeed <= 0.01f) {
			ret = 10000.0f;
		} else {
			ret = Math.Max (0, 1.0f / attackSpeed);
		}

		return ret;
	}

	/// <summary>
	/// Same calculation as getAttackSpeed, but returns the adjusted per-second speed itself without
	/// taking the reciprocal.
	/// </summary>
	public float getAttackSpeed2() // 연산 초당수치
	{
		DesignMonster monster = getDesignData();
		
		float attackSpeed = monster._attackSpeed;
		
		float addAttackSpeed = 0.0f;
		decimal rate = 0;
		List<DesignSkillFunction>		valueList = null;
		
		valueList = GetSkill(this, DesignSkill.eSkill.battle_stat_attack_speed_ratio, 0);
		for(int i=0; i<valueList.Count; ++i){
			rate += Math.Max (0, valueList[i]._value - 10000.0m);
		}
		
		List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.attack_speed_sum);
		for(int i=0; i<buffValueList.Count; ++i) {
			addAttackSpeed += (int)buffValueList [i];
		}
		
		buffValueList = getBuffList(FightFunctionBuff.eType.attack_speed_mul);
		for(int i=0; i<buffValueList.Count; ++i) {
			if (buffValueList [i] >= 0) {
				rate += Math.Max (0, buffValueList [i] - 10000.0m);
			}
		}
		
		attackSpeed += addAttackSpeed;
		
		if (rate > 0) {
			attackSpeed = (float)((decimal)attackSpeed + (decimal)attackSpeed * (rate / 10000.0m));
		}
		
		rate = 0;
		List<decimal> debuffValueList = getDeBuffList(FightFunctionDeBuff.eType.attack_speed_mul);
		for(int i=0; i<debuffValueList.Count; ++i) {
			if (debuffValueList [i] >= 0) {
				rate += Math.Max (0, debuffValueList [i]);
			}
		}

		decimal decreaserate = 0;
		debuffValueList = getBuffList(FightFunctionBuff.eType.decrease_attack_speed_debuff);
		for(int i=0; i<debuffValueList.Count; ++i) {
			if (debuffValueList [i] >= 0) {
				decreaserate += Math.Max (0, debuffValueList [i]);
			}
		}
		
		if (decreaserate > 0) {
			decreaserate = Math.Min (decreaserate, 10000.0m);
			rate -= rate * (decreaserate / 10000.0m);
		}

		if (rate > 0) {
			attackSpeed = (float)((decimal)attackSpeed - (decimal)attackSpeed * (Math.Min (10000.0m, rate) / 10000.0m));
		}

		return attackSpeed;
	}

	/// <summary>
	/// Raw table attack speed per second, before any modifier and before conversion to an interval.
	/// </summary>
	public float getAttackSpeedBase() // 초당수치
	{
		DesignMonster monster = getDesignData();
		
		float attackSpeed = monster._attackSpeed;
		
		return attackSpeed;
	}


	/// <summary>
	/// Follows the move-speed pattern: skill ratio and percentage buffs share one rate, flat buffs
	/// are added first, and debuffs are capped at 10000.
	/// </summary>
	public override int getAttackDistance()
	{
		DesignMonster monster = getDesignData();
		
		float attackDistance = monster._attackDistance;

		float addAttackDistance = 0.0f;
		decimal rate = 0;
		List<DesignSkillFunction>		valueList = null;
		
		valueList = GetSkill(this, DesignSkill.eSkill.battle_stat_attack_distance_ratio, 0);
		for(int i=0; i<valueList.Count; ++i){
			rate += Math.Max (0, valueList[i]._value - 10000.0m);
		}
		
		List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.attack_distance_sum);
		for(int i=0; i<buffValueList.Count; ++i) {
			addAttackDistance += (int)buffValueList [i];
		}
		
		buffValueList = getBuffList(FightFunctionBuff.eType.attack_distance_mul);
		for(int i=0; i<buffValueList.Count; ++i) {
			if (buffValueList [i] >= 0) {
				rate += Math.Max (0, buffValueList [i] - 10000.0m);
			}
		}
		
		attackDistance += addAttackDistance;
		
		if (rate > 0) {
			attackDistance = (float)((decimal)attackDistance + (decimal)attackDistance * (rate / 10000.0m));
		}
		
		rate = 0;
		List<decimal> debuffValueList = getDeBuffList(FightFunctionDeBuff.eType.attack_distance_mul);
		for(int i=0; i<debuffValueList.Count; ++i) {
			if (debuffValueList [i] >= 0) {
				rate += Math.Max (0, debuffValueList [i]);
			}
		}

		if (rate > 0) {
			attackDistance = (float)((decimal)attackDistance - (decimal)attackDistance * (Math.Min (10000.0m, rate) / 10000.0m));
		}

		// Floored after all modifiers, so 7.9 gives 7.
		return Convert.ToInt32(Math.Floor((double)attackDistance));
	}

	public int getAttackDistanceBase()
	{
		DesignMonster monster = getDesignData();
		
		float attackDistance = monster._attackDistance;
		
		return Convert.ToInt32(Math.Floor((double)attackDistance));
	}

	/// <summary>
	/// Same modifier pipeline as getAttackDistance, applied to the table critical chance and its
	/// buff and debuff types.
	/// </summary>
	public override int getCriticalChance()
	{
		DesignMonster monster = getDesignData();

		float criticalChance = monster._criticalChance;

		float addCriticalChance = 0.0f;
		decimal rate = 0;
		List<DesignSkillFunction>		valueList = null;
		
		valueList = GetSkill(this, DesignSkill.eSkill.battle_stat_critical_chance_ratio, 0);
		for(int i=0; i<valueList.Count; ++i){
			rate += Math.Max (0, valueList[i]._value - 10000.0m);
		}
		
		List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.critical_chance_sum);
		for(int i=0; i<buffValueList.Count; ++i) {
			addCriticalChance += (int)buffValueList [i];
		}
		
		buffValueList = getBuffList(FightFunctionBuff.eType.critical_chance_mul);
		for(int i=0; i<buffValueList.Count; ++i) {
			if (buffValueList [i] >= 0) {
				rate += Math.Max (0, buffValueList [i] - 10000.0m);
			}
		}
		
		criticalChance += addCriticalChance;
		
		if (rate > 0) {
			criticalChance = (float)((decimal)criticalChance + (decimal)criticalChance * (rate / 10000.0m));
		}
		
		rate = 0;
		List<decimal> debuffValueList = getDeBuffList(FightFunctionDeBuff.eType.critical_chance_mul);
		for(int i=0; i<debuffValueList.Count; ++i) {
			if (debuffValueList [i] >= 0) {
				rate += Math.Max (0, debuffValueList [i]);
			}
		}

		if (rate > 0) {
			criticalChance = (float)((decimal)criticalChance - (decimal)criticalChance * (Math.Min (10000.0m, rate) / 10000.0m));
		}

		return Convert.ToInt32(Math.Floor((double)criticalChance));
	}

	public int getCriticalChanceBase()
	{
		DesignMonster monster = getDesignData();

		float criticalChance = monster._criticalChance;

		return Convert.ToInt32(Math.Floor((double)criticalChance));
	}

	/// <summary>
	/// Same modifier pipeline as getCriticalChance, using the critical damage table value and its
	/// matching skill, buff and debuff types.
	/// </summary>
	public override int getCriticalDamage()
	{
		DesignMonster monster = getDesignData();

		float criticalDamage = monster._criticalDamage;

		float addCriticalDamage = 0.0f;
		decimal rate = 0;
		List<DesignSkillFunction>		valueList = null;
		
		valueList = GetSkill(this, DesignSkill.eSkill.battle_stat_critical_damage_ratio, 0);
		for(int i=0; i<valueList.Count; ++i){
			rate += Math.Max (0, valueList[i]._value - 10000.0m);
		}
		
		List<decimal> buffValueList = getBuffList(FightFunctionBuff.eType.critical_damage_sum);
		for(int i=0; i<buffValueList.Count; ++i) {
			addCriticalDamage += (int)buffValueList [i];
		}
		
		buffValueList = getBuffList(FightFunctionBuff.eType.critical_damage_mul);
		for(int i=0; i<buffValueList.Count; ++i) {
			if (buffValueList [i] >= 0) {
				rate += Math.Max (0, buffValueList [i] - 10000.0m);
			}
		}
		
		criticalDamage += addCriticalDamage;
		
		if (rate > 0) {
			criticalDamage = (float)((decimal)criticalDamage + (decimal)criticalDamage * (rate / 10000.0m));
		}
		
		rate = 0;
		List<decimal> debuffValueList = getDeBuffList(FightFunctionDeBuff.eType.critical_damage_mul);
		for(int i=0; i<debuffValueList.Count; ++i) {
			if (debuffValueList [i] >= 0) {
				rate += Math.Max (0, debuffValueList [i]);
			}
		}

		if (rate > 0) {
			criticalDamage = (float)((decimal)criticalDamage - (decimal)criticalDamage * (Math.Min (10000.0m, rate) / 10000.0m));
		}

		return Convert.ToInt32(Math.Floor((double)criticalDamage));
	}

	public int getCriticalDamageBase()
	{
		DesignMonster monster = getDesignData();

		float criticalDamage = monster._criticalDamage;

		return Convert.ToInt32(Math.Floor((double)criticalDamage));
	}

    /// <summary>
    /// Averages the full HP, attack and defense, each of which already includes buffs and union
    /// scaling, and floors the result. Example: 100, 50 and 31 give 60.
    /// </summary>
    public override int getAvgStatA()
    {
        float fAvg = (getHp() + getAttack() + getDefense()) / 3f;
        return Convert.ToInt32(Math.Floor(fAvg));
    }

    /// <summary>
    /// Returns the table _maxAdventurerValue directly, the same value getSumStatB returns.
    /// </summary>
    public override int getAvgStatB()
    {
        DesignMonster monster = getDesignData();

        int fvalue = 0;
        fvalue = monster._maxAdventurerValue;

        return fvalue;
    }

	public override int getSumStatA()
	{
		return getHp() + getAttack() + getDefense();
	}
	
	public override int getSumStatB()
	{
		DesignMonster monster = getDesignData();
		
		int fvalue = 0;
		fvalue = monster._maxAdventurerValue;
		
		return fvalue;
	}

	public override string getName()
	{
		DesignMonster data = getDesignData();
		return TableManager.String(data._name);
	}

	/// <summary>
	/// Scales the table size by _sizeRatio; the int cast drops the fraction, so 10 times 1.25 gives
	/// 12.
	/// </summary>
	public override int getSize()
	{
		DesignMonster monster = getDesignData();

		return (int)(monster._monsterSize * _sizeRatio);
	}

	public override int getCamp()
	{
		DesignMonster monster = getDesignData();
		
		return monster._camp;
	}

	public override int getMonsterType()
	{
		DesignMonster data = getDesignData();
		return data._type;
	}
	
	public override int getAttributeType()
	{
		DesignMonster data = getDesignData();
		return data._attribute;
	}
	
	/// <summary>
	/// Starts from the attribute table entry for this attribute and the monster's attribute stat,
	/// or zero when there is none. It adds matching skill values and flat buffs, then subtracts
	/// flat debuffs.
	/// </summary>
	public override int getAttributeAttk(int attributeType)
	{
		DesignMonster monster = getDesignData();
		
		DesignAttributeStat attributeStat = TableManager.Instance.GetAttributeStat (attributeType, monster._attributeStat);
		decimal	value = 0;
		if(attributeStat != null){
			value = attributeStat._attributeAttack;
		}

		// 버프 디버프 적용
		decimal addvalue = 0;
		// Attribute 1 maps to attribute1_sum_attk and each higher attribute to the next enum
		// member, so these members must stay consecutive and in attribute order. The same offset
		// is used for the buff and debuff enums below.
		DesignSkill.eSkill eSEType = DesignSkill.eSkill.attribute1_sum_attk - 1 + attributeType;
		FightFunctionBuff.eType eFType = FightFunctionBuff.eType.none;
		FightFunctionDeBuff.eType	eFDType = FightFunctionDeBuff.eType.none;
		List<DesignSkillFunction>		valueList = null;
	
		valueList = GetSkill(this, eSEType, 0);
		for(int i=0; i<valueList.Count; ++i){
			addvalue += valueList[i]._value;
		}

		eFType = FightFunctionBuff.eType.attribute1_sum_attk - 1 + attributeType;
		List<decimal> buffValueList = getBuffList(eFType);
		for(int i=0; i<buffValueList.Count; ++i) {
			// Buff and debuff entries are cut to int, but skill values are added at full decimal
			// precision.
			addvalue += (int)buffValueList [i];
		}

		value += addvalue;
		addvalue = 0;
		eFDType = FightFunctionDeBuff.eType.attribute1_sum_attk - 1 + attributeType;
		List<decimal> debuffValueList = getDeBuffList(eFDType);
		for(int i=0; i<debuffValueList.Count; ++i) {
			addvalue += (int)debuffValueList [i];
		}

		value -= addvalue;

		// Clamped at zero. Convert.ToInt32 on a decimal rounds to the nearest integer, with ties
		// going to the even one.
		return Math.Max(0, Convert.ToInt32(value));
	}
	
	public override int getAttributeDef(int attributeType)
	{
		DesignMonster			monster = getDesignData();
		
		DesignAttributeStat 	attributeStat = TableManager.Instance.GetAttributeStat (attributeType, monster._attributeStat);
		decimal				value = 0;
		if(attributeStat != null){
			value = attributeStat._attributeDefense;
		}

		// 버프 디버프 적용
		decimal addvalue = 0;
		DesignSkill.eSkill eSEType = DesignSkill.eSkill.attribute1_sum_def - 1 + attributeType;
		FightFunctionBuff.eType eFType = FightFunctionBuff.eType.none;
		FightFunctionDeBuff.eType	eFDType = FightFunctionDeBuff.eType.none;
		List<DesignSkillFunction>		valueList = null;

		valueList = GetSkill(this, eSEType, 0);
		for(int i=0; i<valueList.Count; ++i){
			addvalue += valueList[i]._value;
		}

		eFType = FightFunctionBuff.eType.attribute1_sum_def - 1 + attributeType;
		List<decimal> buffValueList = getBuffList(eFType);
		for(int i=0; i<buffValueList.Count; ++i) {
			addvalue += (int)buffValueList [i];
		}
		
		value += addvalue;
		addvalue = 0;
		eFDType = FightFunctionDeBuff.eType.attribute1_sum_def - 1 + attributeType;
		List<decimal> debuffValueList = getDeBuffList(eFDType);
		for(int i=0; i<debuffValueList.Count; ++i) {
			addvalue += (int)debuffValueList [i];
		}
		
		value -= addvalue;

		// Unlike getAttributeAttk, the result is not clamped, so debuffs larger than the value
		// give a negative number.
		return Convert.ToInt32(value);
	}
	
	public override DesignMonster.BossType getBossType()
	{
		DesignMonster data = getDesignData();
		return data._isBoss;
	}

	public override int getCountry()
	{
		return 0;
	}

	public override decimal getIncreaseDamageForMonsterType(int monsterType)
	{
		return 0;
	}

	/// <summary>
	/// Works out the monster's mood entry for today from the condition table. The
	/// MONSTER_CONDITIONTERM setting picks daily or weekly cycling, and the change day and change
	/// time settings set where each cycle step begins.
	/// </summary>
	public static int GetMonsterCondition(int conditionId, DateTime firstmetTime)
	{
		DesignMonsterCondition condition = TableManager.Instance.GetMonsterCondition (conditionId);

		// int.Parse throws if any of these settings is missing or not numeric.
		int period = int.Parse (TableManager.GameConfig ("MONSTER_CONDITIONTERM"));
		int changeDay = int.Parse (TableManager.GameConfig ("MONSTER_CONDITIONCHANGEDAY"));
		int changeTime = int.Parse (TableManager.GameConfig ("MONSTER_CONDITIONCHANGETIME"));
		int index = 0;

		if (period == (int)Global.eMonsterConditionTime.DAY) {
			DateTime dayUtc9 = Util.gettimeoftruncate (DateTime.UtcNow.AddHours (9), changeTime);
			DateTime fMetUtc9 = Util.gettimeoftruncate (firstmetTime, changeTime);
			// Cycles the daily mood over 14 entries of the condition's day table: days elapsed
			// since first meeting, modulo 14. Both times are truncated at the configured change
			// hour, so the index moves once per game day. Example: 20 days after first meeting
			// gives index 6. A first meeting after the current day (a clock behind the server's)
			// gives a negative remainder, so 14 is added back as in weekly mode.
			int mod = (((dayUtc9 - fMetUtc9).Days % 14) + 14) % 14;

			index = mod;
		} else if (period == (int)Global.eMonsterConditionTime.WEK) {
			// Weekly mode compares week numbers from Util.getweekofyear for now and for the first
			// meeting, using the same change time and day.
			int day = Util.getweekofyear(changeTime, changeDay);
			int fday = Util.getweekofyear(firstmetTime, changeTime, changeDay);
			int c = day - fday;
			// Weekly mode uses the same 14-entry table, indexed by weeks elapsed modulo 14. If the
			// current week number is below the first-met week, c is negative and C# % keeps the
			// sign, so 14 is added back to keep the index in range.
			int mod = ((c % 14) + 14) % 14;

			index = mod;
		}

		// If the term setting matches neither mode, index stays 0 and the first entry is returned.
		return condition._day [index];
	}

	/// <summary>
	/// Base mood only, with no dungeon or teammate adjustments.
	/// </summary>
	public DesignMonsterConditionPenalty GetDesignMonsterConditionPenalty()
	{
		int eConditionId = GetMonsterCondition (_conditionId, _firstmetTime);
		return TableManager.Instance.GetMonsterConditionPenalty (eConditionId);
	}

	/// <summary>
	/// Adjusts the base mood for a dungeon: one step up when the dungeon's attribute equals the
	/// monster's, one step down when that attribute's _winAttribute is the monster's. Both can
	/// apply.
	/// </summary>
	public DesignMonsterConditionPenalty GetDesignMonsterConditionPenalty(Dungeon dungeon)
	{
		DesignDungeon dDungeon = dungeon.GetDesignDungeon ();
		DesignMonster dMonster = getDesignData ();
		int eConditionId = GetMonsterCondition (_conditionId, _firstmetTime);

		//몬스터 속성과 일치시 원래 컨디션보다 1단추가 상승
		if (dDungeon._attribute == dMonster._attribute) {
			eConditionId++;
		}

		//던전이 나의 상성일경우 1단 하락.
		DesignAttribute dAttribute = TableManager.Instance.GetAttribute (dDungeon._attribute);
		if (dAttribute._winAttribute == dMonster._attribute) { 
			eConditionId--;
		}

		//출전 몬스터들의 상성 체크
		List<long> monsterIDList = new List<long> ();
		// Teammates are read from the dungeon's three monster slots.
		monsterIDList.Add (dungeon._monSlot1);
		monsterIDList.Add (dungeon._monSlot2);
		monsterIDList.Add (dungeon._monSlot3);

		//출전 몬스터의 상성총합 만큼 컨디션 수치 변경
		int getEmotionValue = 0;
		for(int i = 0; i < monsterIDList.Count; i++)
		{
			long cMonID = 0;
			cMonID = monsterIDList[i];;

			//자기 자신 몬스터는 체크 할 필요가 없음
			if(cMonID == _idx){ continue; }

			// Teammates not found in the inventory are skipped. Each one found adds the feedback
			// value for this monster's like-minus-dislike score toward it.
			Monster attackMonster = Global.Instance.GetInventory().GetMonsterData(cMonID);
			if(attackMonster == null) { continue; }
			int nMonsterRelationCondition = CheckMonsterRelationCondition (attackMonster._designId);
			DesignMonsterConditionFeedback getFeedBack = TableManager.Instance.GetMonsterConditionFeedback(nMonsterRelationCondition);
			getEmotionValue += getFeedBack._value;
		}

		// Example: base 3, same attribute gives 4, and teammate feedback of +1 and +2 gives 7,
		// which is clamped to 5. The result always falls in 1 to 5 before the penalty lookup.
		eConditionId += getEmotionValue;
		//감정수치가 너무 높을 경우 예외 처리
		eConditionId = Mathf.Max (1, eConditionId);
		eConditionId = Mathf.Min (5, eConditionId);

		return TableManager.Instance.GetMonsterConditionPenalty (eConditionId);
	}

	/// <summary>
	/// Same adjustment as the dungeon-only overload, but teammates come from monList instead of the
	/// dungeon slots, so callers can check a lineup that is not yet saved.
	/// </summary>
	public DesignMonsterConditionPenalty GetDesignMonsterConditionPenalty(Dungeon dungeon, List<long> monList)
	{
		DesignDungeon dDungeon = dungeon.GetDesignDungeon ();
		DesignMonster dMonster = getDesignData ();
		int eConditionId = GetMonsterCondition (_conditionId, _firstmetTime);
		
		//몬스터 속성과 일치시 원래 컨디션보다 1단추가 상승
		if (dDungeon._attribute == dMonster._attribute) {
			eConditionId++;
		}
		
		//던전이 나의 상성일경우 1단 하락.
		DesignAttribute dAttribute = TableManager.Instance.GetAttribute (dDungeon._attribute);
		if (dAttribute._winAttribute == dMonster._attribute) { 
			eConditionId--;
		}
		
		//출전 몬스터들의 상성 체크
		
		//출전 몬스터의 상성총합 만큼 컨디션 수치 변경
		int getEmotionValue = 0;
		for(int i = 0; i < monList.Count; i++)
		{
			long cMonID = 0;
			cMonID = monList[i];;
			
			//자기 자신 몬스터는 체크 할 필요가 없음
			if(cMonID == _idx){ continue; }
			
			Monster attackMonster = Global.Instance.GetInventory().GetMonsterData(cMonID);
			if(attackMonster == null) { continue; }
			int nMonsterRelationCondition = CheckMonsterRelationCondition (attackMonster._designId);
			DesignMonsterConditionFeedback getFeedBack = TableManager.Instance.GetMonsterConditionFeedback(nMonsterRelationCondition);
			getEmotionValue += getFeedBack._value;
		}
		
		eConditionId += getEmotionValue;
		//감정수치가 너무 높을 경우 예외 처리
		eConditionId = Mathf.Max (1, eConditionId);
		eConditionId = Mathf.Min (5, eConditionId);
		
		return TableManager.Instance.GetMonsterConditionPenalty (eConditionId);
	}

	/// <summary>
	/// Maps the like-minus-dislike score toward a monster to the feedback row's image name, for
	/// display.
	/// </summary>
	public string CheckMonsterRelationConditionToArrow(int monsterId)
	{
		int resultValue = 0;
		resultValue = CheckMonsterRelationCondition (monsterId);
		
		DesignMonsterConditionFeedback mFeedBack = TableManager.Instance.GetMonsterConditionFeedback (resultValue);
		return mFeedBack._image;
	}

	/// <summary>
	/// Counts how many of this monster's like conditions and dislike conditions the partner's
	/// design data meets. Each entry's key picks the property to compare, and keys outside 1 to 7
	/// are ignored.
	/// </summary>
	public int CheckMonsterRelationCondition(int monsterID)
	{
		//상대 몬스터의 정보.
		int resultValue = 0;
		
		//자신의 몬스터의 정보.
		int nLikeCount = 0;
		int nDisLikeCount = 0;
		
		DesignMonster mMonster = getDesignData ();
		DesignMonster partnerMon = TableManager.Instance.GetMonster (monsterID);
		
		foreach(KeyValuePair<int, int> likeCondition in mMonster._likeList)
		{
			switch(likeCondition.Key)
			{
			case 1: if(likeCondition.Value == partnerMon._attribute) { nLikeCount++; } break; //속성
			case 2: if(likeCondition.Value == partnerMon._grade) { nLikeCount++; } break; //레어리티
			case 3: if(likeCondition.Value == partnerMon._size) { nLikeCount++; } break; //사이즈
			case 4: if(likeCondition.Value == partnerMon._type) { nLikeCount++; } break; //타입
			case 5: if(likeCondition.Value == partnerMon._nature) { nLikeCount++; } break; //성격
			case 6: if(likeCondition.Value == partnerMon._camp) { nLikeCount++; } break; //진영
			case 7: if(likeCondition.Value == partnerMon._index) { nLikeCount++; } break; //몬스터 확장
			}
		}
		
		foreach(KeyValuePair<int, int> dislikeCondition in mMonster._dislikeList)
		{
			switch(dislikeCondition.Key)
			{
			case 1: if(dislikeCondition.Value == partnerMon._attribute) { nDisLikeCount++; } break; //속성
			case 2: if(dislikeCondition.Value == partnerMon._grade) { nDisLikeCount++; } break; //레어리티
			case 3: if(dislikeCondition.Value == partnerMon._size) { nDisLikeCount++; } break; //사이즈
			case 4: if(dislikeCondition.Value == partnerMon._type) { nDisLikeCount++; } break; //타입
			case 5: if(dislikeCondition.Value == partnerMon._nature) { nDisLikeCount++; } break; //성격
			case 6: if(dislikeCondition.Value == partnerMon._camp) { nDisLikeCount++; } break; //진영
			case 7: if(dislikeCondition.Value == partnerMon._index) { nDisLikeCount++; } break; //몬스터 확장
			}
		}
		
		// Example: liked attribute and liked camp both match and a disliked grade matches, so 2
		// minus 1 gives 1. Zero means neutral or balanced.
		int value = nLikeCount - nDisLikeCount;
		resultValue = value;
		return resultValue;
	}

	/// <summary>
	/// Uses this monster's own union data when it has any. Otherwise, if the player owns a monster
	/// with this _idx, the global union bonuses apply. Otherwise the value comes back unchanged.
	/// </summary>
	public int CalcUnionValue(int value, DesignUnionLevel.FunctionType functionType, int condition = 0)
	{
		if (_unionDataList != null && _unionDataList.Count > 0) {
			return UnionManager.CalcUnionValue (_unionDataList, value, functionType, condition);
		} else {
			if (Global.Instance.GetInventory().GetMonsterDataOnlyOwner(_idx) != null) {
				return UnionManager.CalcUnionValue (value, functionType, condition);
			}
		}

		return value;
	}

	public static List<DesignSkillFunction> GetSkill(Monster monster, DesignSkill.eSkill type, int condition)
	{
		return GetSkillByObject (monster, type, condition);
	}

	/// <summary>
	/// Builds a throwaway monster with every enchant level at zero, so all slotted skills are read
	/// at level 1 for a bare design id.
	/// </summary>
	public static List<DesignSkillFunction> GetSkill(int monId, DesignSkill.eSkill type, int condition)
	{
		return GetSkillByObject (new Monster (){ _designId = monId, _enchantLevel = 0, _skill1EnchantLevel = 0, _skill2EnchantLevel = 0, _skill3EnchantLevel = 0, _skill4EnchantLevel = 0, _skill5EnchantLevel = 0}, type, condition);
	}

	/// <summary>
	/// Collects skill functions of one type from the slotted skills and then the addition skills,
	/// in that order. A design id with no table row gives an empty list.
	/// </summary>
	public static List<DesignSkillFunction> GetSkillByObject(Monster monster, DesignSkill.eSkill type, int condition)
	{
		List<DesignSkillFunction> functionList = new List<DesignSkillFunction>();
		
		DesignMonster data = monster.getDesignData();
		if( data == null ){
			return functionList;
		}
		
		DesignSkill skill = null;

		// 기본 6개 스킬
		for (int slot=1; slot<=6; ++slot){
			// Slots 1 to 6 go through getDesignSkill, so any slot number it does not recognise
			// gives null and is skipped.
			skill = monster.getDesignSkill(slot);
			if(skill == null){
				continue;
			}
			
			for(int j=0; j<skill._functionList.Count; ++j){
				DesignSkillFunction func = skill._functionList[j];
				if((int)type != func._type){
					continue;
				}
				
				// Functions with a positive condition match only when the caller passes the same
				// condition; functions with condition zero or less always match.
				if(0 < func._condition){
					if(condition != func._condition){
						continue;
					}
				}
				
				functionList.Add(func);
				// At most one function per skill is taken, the first match, so a skill listing the
				// same type twice contributes once.
				break;
			}
		}

		// 부가 효과 스킬
		for (int i=0; i<monster._additionSkillList.Count; ++i){
			// Addition skills are always read at level 1, whatever the monster's enchant levels.
			int skillId = monster._additionSkillList[i];
			skill = TableManager.Instance.GetLevel1Skill (skillId);

			if(skill == null){
				continue;
			}

			for(int j=0; j<skill._functionList.Count; ++j){
				DesignSkillFunction func = skill._functionList[j];
				if((int)type != func._type){
					continue;
				}
				
				if(0 < func._condition){
					if(condition != func._condition){
						continue;
					}
				}
				
				functionList.Add(func);
				break;
			}
		}

		return functionList;
	}

	/// <summary>
	/// 복사
	/// </summary>
	/// <returns>The copy.</returns>
	public Monster Copy()
	{
		// Copies only the listed identity, enchant and condition fields. Swap overrides and flags
		// are not copied, and the copy loads its own design data on first use.
		Monster monster = new Monster ()
		{
			_idx = this._idx,
			_designId = this._designId,
			_enchantLevel = this._enchantLevel,
			_conditionId = this._conditionId,
			_firstmetTime = this._firstmetTime,
			_firstmetTimeDouble = this._firstmetTimeDouble,
			_count = this._count,
			_skill1EnchantLevel = this._skill1EnchantLevel,
			_skill2EnchantLevel = this._skill2EnchantLevel,
			_skill3EnchantLevel = this._skill3EnchantLevel,
			_skill4EnchantLevel = this._skill4EnchantLevel,
			_skill5EnchantLevel = this._skill5EnchantLevel,
		};

		return monster;
	}

	/// <summary>
	/// Returns null when no enchant row exists one level up. Otherwise it returns a copy, so the
	/// original is not modified.
	/// </summary>
	public Monster getNextEnchantMonster(int nextEnchantLevel = 1)
	{
		if (!isNextEnchant ()) {
			return null;
		}

		Monster monster = Copy ();
		// The raise is capped at the design's maximum enchant level. Example: level 3 with
		// nextEnchantLevel 5 and maximum 6 gives 6.
		monster._enchantLevel = (byte)Math.Min (TableManager.Instance.GetDesignMonsterMaxEnchant(_designId), monster._enchantLevel + nextEnchantLevel);

		return monster;
	}

	/// <summary>
	/// 다음 단계 승급 가능여부
	/// </summary>
	/// <returns>The next enchant.</returns>
	public override bool isNextEnchant()
	{
		// A design id below 1 never has an enchant row, so it returns false before any table
		// lookup; after that, the answer depends only on whether the row for the next level
		// exists.
		if (_designId < 1) {
			return false;
		}

		DesignMonsterEnchant 			enchant = TableManager.Instance.GetMonsterEnchant (_designId, _enchantLevel + 1);
		if (enchant == null) {
			return false;
		}

		return true;
	}

	public override decimal getItemEnchantTotalValue()
	{
		decimal value = 0;
		// 몬스터에게는 이 기능이 없음
		return value;
	}

	/// <summary>
	/// 십자가
	/// </summary>
	public override DesignHonorVestiture GetHonorVestiture(DesignOtherWorld.WorldID world)
	{
		return null;
	}
}
