/*
 * Holds a player unit's progression state (grade, level, enchant level, five equipped items,
 * status flags, wait time) and derives its combat and idle-mode stats from design tables fetched
 * through TableManager. Most full stat getters build the value in stages. They start from the
 * design base value, add level growth or a lord level-table bonus, then promotion, enchant and
 * honor-vestiture bonuses, then skill functions that GetSkill gathers from skill slots, addition
 * skills and items. Industry and union corrections follow, then buff multipliers and debuff
 * reductions, and the result is floored to an int. The Base variants stop early and skip most of
 * those stages. getDesignData caches the design row in a non-serialized field, and Copy and the
 * getNext methods build preview instances so callers can compare stats before and after an
 * upgrade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 유닛(병사) 정보를 관리
/// </summary>
[System.Serializable]
public class Character : AliveObject
{
    /// <summary>
    /// 성급
    /// </summary>
    public int _grade;
    
    /// <summary>
    /// 레벨
    /// </summary>
    public int _level;
    
    /// <summary>
    /// 장착 아이템 (1번 슬롯 ~ 5번 슬롯)
    /// </summary>
    public Item _itemSlot1 = new Item();
    /// <summary>
    /// Each slot starts as an empty Item instance rather than null, so GetSkillByItem and
    /// getItemEnchantTotalValue still visit unequipped slots and read their design id, enchant
    /// level and magic id.
    /// </summary>
    public Item _itemSlot2 = new Item();
    public Item _itemSlot3 = new Item();
    public Item _itemSlot4 = new Item();
    public Item _itemSlot5 = new Item();

    /// <summary>
    /// 현재 상태 - 상태이상
    /// </summary>
    public bool _isCondition = false;

    /// <summary>
    /// 현재 상태 - 실명
    /// </summary>
    public bool _isBlind = false;

    /// <summary>
    /// 디자인 데이터 (캐시)
    /// </summary>
    [System.NonSerialized]
    private DesignCharacter _designData;

    /// <summary>
    /// 현재 상태 - 대기시간
    /// </summary>
    public DateTime _waitBattleTime;

    /// <summary>
    /// 영주 고유 스킬이며 슬롯번호(1, 2, 3, 4, 5, 6, 7, 8, 9, 10)
    /// </summary>
    public List<int> _lordActiveSkillSlot = new List<int>();

    /// <summary>
    /// 디자인 데이터 가져오기
    /// </summary>
    public DesignCharacter getDesignData()
    {
        // The design row is looked up by _designId on the first call and kept in the cache. Later
        // calls reuse it even if _designId changes, because nothing in this class clears the
        // cache. A null lookup leaves the cache empty, so the next call queries the table again.
        if (_designData == null)
        {
            _designData = TableManager.Instance.GetDesignCharacter(_designId);
        }

        return _designData;
    }

    /// <summary>
    /// level 가져오기(공통)
    /// </summary>
    public override int getLevel()
    {
        return _level;
    }

    /// <summary>
    /// 전투 타입 가져오기(공통)
    /// </summary>
    public override byte getFightType()
    {
        // The fight-type byte read here drives the union-correction branches in getHp, getAttack,
        // getDefense, getMoveSpeed and the two critical getters, which test the values 1 to 5.
        DesignCharacter designCharacter = getDesignData();
        return designCharacter._fightType;
    }

    /// <summary>
    /// 공격 타입 가져오기(공통)
    /// </summary>
    public override int getAttackType()
    {
        // An attack type of 1 selects the normal attack columns, buff types, debuff types and
        // balance key in getAttack, getAttackBase and getBattleAttack. Any other value takes the
        // magic branch.
        DesignCharacter designCharacter = getDesignData();
        return designCharacter._attackType;
    }

    /// <summary>
    /// 데이터 영주 확인
    /// </summary>
    public bool isLord()
    {
        // Besides answering the question, this call fills the design-data cache through
        // getDesignData. getMaxSkillSlot relies on that before it reads _designData directly.
        DesignCharacter designCharacter = getDesignData();
        return designCharacter._isLord;
    }

    /// <summary>
    /// 강화 데이터 가져오기
    /// </summary>
    public DesignCharacterEnchant getDesignCharacterEnchant()
    {
        // The enchant row is looked up by design id and the current enchant level. getHp,
        // getAttack, getDefense and the UI stat getters skip the enchant bonus when this returns
        // null.
        return TableManager.Instance.GetCharacterEnchant(_designId, _enchantLevel);
    }
    
    /// <summary>
    /// 스킬 가져오기
    /// </summary>
    public override DesignSkill getDesignSkill(int slot, bool checkGrade = true)
    {
        // The base skill is returned at level 1 from a fixed slot, 11 for lords and 6 for everyone
        // else. This happens before the grade check, so the base skill is reachable whatever the
        // slot limit. For a non-lord, slot 6 therefore never reaches the _skill6 branch below.
        DesignSkill designSkill = null;

        if (isLord())
        {
            if (slot == 11)
            {
                designSkill = TableManager.Instance.GetLevel1Skill(getDesignData()._baseSkill);
                return designSkill;
            }
        }
        else
        {
            if (slot == 6)
            {
                designSkill = TableManager.Instance.GetLevel1Skill(getDesignData()._baseSkill);
                return designSkill;
            }
        }

        // With checkGrade true, a slot above getMaxSkillSlot returns null, so locked skills
        // contribute nothing to GetSkillByObject. Passing false lets callers inspect skills the
        // current grade has not unlocked yet.
        if (checkGrade && slot > getMaxSkillSlot())
        {
            return null;
        }

        // Slots 1 to 10 map to the design's skill columns, and the skill level asked for is that
        // slot's enchant level plus 1. For example, _skill3EnchantLevel 2 requests level 3 of
        // _skill3. A slot of 0 or above 10 that is not the base-skill slot falls through every
        // branch and returns null.
        if (slot == 1)
        {
            designSkill = TableManager.Instance.GetSkill(this.getDesignData()._skill1, this._skill1EnchantLevel + 1);
        }
        else if (slot == 2)
        {
            designSkill = TableManager.Instance.GetSkill(this.getDesignData()._skill2, this._skill2EnchantLevel + 1);
        }
        else if (slot == 3)
        {
            designSkill = TableManager.Instance.GetSkill(this.getDesignData()._skill3, this._skill3EnchantLevel + 1);
        }
        else if (slot == 4)
        {
            designSkill = TableManager.Instance.GetSkill(this.getDesignData()._skill4, this._skill4EnchantLevel + 1);
        }
        else if (slot == 5)
        {
            designSkill = TableManager.Instance.GetSkill(this.getDesignData()._skill5, this._skill5EnchantLevel + 1);
        }
        else if (slot == 6)
        {
            designSkill = TableManager.Instance.GetSkill(this.getDesignData()._skill6, this._skill6EnchantLevel + 1);
        }
        else if (slot == 7)
        {
            designSkill = TableManager.Instance.GetSkill(this.getDesignData()._skill7, this._skill7EnchantLevel + 1);
        }
        else if (slot == 8)
        {
            designSkill = TableManager.Instance.GetSkill(this.getDesignData()._skill8, this._skill8EnchantLevel + 1);
        }
        else if (slot == 9)
        {
            designSkill = TableManager.Instance.GetSkill(this.getDesignData()._skill9, this._skill9EnchantLevel + 1);
        }
        else if (slot == 10)
        {
            designSkill = TableManager.Instance.GetSkill(this.getDesignData()._skill10, this._skill10EnchantLevel + 1);
        }

        return designSkill;
    }

    /// <summary>
    /// 직업 데이터 가져오기
    /// </summary>
    public DesignCharacterJob getDesignCharacterJob()
    {
        // The job row is keyed by the design's _job value. The same _job is passed as the
        // condition for the Character_Job industry correction in the stat getters.
        DesignCharacter data = this.getDesignData();
        return TableManager.Instance.GetDesignCharacterJob(data._job);
    }

    /// <summary>
    /// 체력(HP)
    /// </summary>
    public override int getHp()
    {
        // HP is built additively in double and floored only at the end. Non-lords gain growth for
        // each level above 1: base 1000, growth 20, level 5 gives 1000 + 20 × 4 = 1080. Level 0 or
        // 1 adds nothing because of Math.Max(0, _level − 1). Lords instead add _plusHp from the
        // lord level table keyed by design index and level.
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._hp;
        if (designCharacter._isLord == false)
        {
            // 영주가 아닌경우
            result += ((double)designCharacter.getGrowHp()) * Math.Max(0, _level - 1);
        }
        else
        {
            // 영주인경우
            DesignLordLevel.LordData lordData = TableManager.Instance.getDesignLordLevel(designCharacter._index, _level);
            result += lordData._plusHp;
        }

        // The promotion row may be null when the grade has no row for this promotion type. The
        // bonus is then skipped rather than treated as an error.
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusHp;
        }

        DesignCharacterEnchant designCharacterEnchant = getDesignCharacterEnchant();
        if (designCharacterEnchant != null)
        {
            result += designCharacterEnchant._plusHp;
        }

        //명예의 장식품 증가 수치 가산
        for (DesignOtherWorld.WorldID worldId = DesignOtherWorld.WorldID.Default; (int)worldId < 6; worldId++)
        {
            // Honor-vestiture bonuses are summed for worlds from Default upward while the world's
            // integer value is below 6. GetHonorVestiture maps each world to its own stored level,
            // and a world whose lookup returns null adds nothing.
            var honorVestiture = GetHonorVestiture(worldId);
            if (honorVestiture != null)
            {
                result += honorVestiture._plusHp;
            }
        }
        
        // 스킬 고유 능력치 계산
        List<DesignSkillFunction> tmpList = null;
        // GetSkill returns matching functions from skill slots, addition skills and equipped
        // items, and each getValue is added flat. stat_battle and stat_all are added on top of
        // stat_hp. A single stat_all function therefore raises HP, attack, defense and the UI
        // stats alike.
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_hp, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // 스킬 배틀중만 있는 추가 능력치 계산
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // 스킬 모든 능력치 th 계산
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // Each correction receives the running value truncated to int, so fractions from earlier
        // steps are dropped here. Non-lords get the industry corrections first and then a union
        // correction chosen by fight type 1, 2, 4 or 5. Lords get union and then industry with
        // isLord true, which bypasses the owner-inventory check in CalcIndustryValue and
        // CalcUnionValue.
        if (designCharacter._isLord == false)
        {
            // 산업 보정
            result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Attack);
            result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Job, designCharacter._job);

            // 연합 보정
            if (designCharacter._fightType == 1)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Guardman_Hp);
            }
            else if (designCharacter._fightType == 2)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Sowrdman_Hp);
            }
            else if (designCharacter._fightType == 4)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Mage_Hp);
            }
            else if (designCharacter._fightType == 5)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Healer_Hp);
            }
        }
        else
        {
            // 연합 보정
            result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Lord_Hp, designCharacter._index, true);

            // 산업 보정
            result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Lord_Buff, 0, true);
        }

        // 버프 계산
        decimal totalValue = 0m;

        // Buff multipliers use 10000 as "unchanged". Each non-negative entry contributes only its
        // part above 10000, and the parts are summed rather than compounded. For example, buffs
        // 12000 and 11000 give 3000, so 1000 HP becomes 1000 + 1000 × 0.3 = 1300. Entries of 10000
        // or less, and negative ones, add nothing.
        List<decimal> buffList = getBuffList(FightFunctionBuff.eType.increase_hp_mul, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i] >= 0m)
            {
                totalValue += Math.Max(0m, buffList[i] - 10000m);
            }
        }

        if (totalValue > 0m)
        {
            // The multiplication is done in decimal and converted back to double. Unlike in
            // getAttack and getDefense, HP buffs are applied after the industry and union
            // corrections.
            result = (double)((decimal)result + (decimal)result * (totalValue / 10000m));
        }

        // totalValue is reused for the debuff sum, so it must be reset here. Debuff entries are
        // plain reductions where 10000 means the whole value, and their sum is capped at 10000 so
        // the result can reach zero but not go below. For example, 1300 HP with debuffs 2000 and
        // 1500 sums to 3500, giving 1300 − 1300 × 0.35 = 845.
        totalValue = 0m;

        // 디버프 계산
        List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.decrease_hp_mul, null, 1);
        for (int i = 0; i < debuffList.Count; i++)
        {
            if (debuffList[i] >= 0m)
            {
                totalValue += Math.Max(0m, debuffList[i]);
            }
        }

        if (totalValue > 0m)
        {
            result = (double)((decimal)result - (decimal)result * (Math.Min(10000m, totalValue) / 10000m));
        }

        // Flooring before the conversion makes 845.9 become 845. Convert.ToInt32 on its own would
        // round it to 846.
        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// 체력(HP) - 방치형 게임 기본 체력 (스킬. 버프 적용 X)
    /// </summary>
    public int getHpBase()
    {
        // Uses the same first stages as getHp: design base, growth or lord level bonus, and
        // promotion. It leaves out enchant, honor, skills, corrections, buffs and debuffs, so it
        // depends only on design tables, level and grade.
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._hp;
        if (designCharacter._isLord == false)
        {
            // 영주가 아닌경우
            result += ((double)designCharacter.getGrowHp()) * Math.Max(0, _level - 1);
        }
        else
        {
            // 영주인경우
            DesignLordLevel.LordData lordData = TableManager.Instance.getDesignLordLevel(designCharacter._index, _level);
            result += lordData._plusHp;
        }

        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusHp;
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// 전투 체력(HP) - 전투 시 주어지는 체력
    /// </summary>
    public override int getBattleHp()
    {
        // Scales getHp by the HP_BALANCE config value converted to double. Convert.ToInt32 on a
        // double rounds to nearest with ties to even, unlike the floors used elsewhere. For
        // example, HP 845 with balance 1.5 gives 1267.5, which becomes 1268.
        int result = Convert.ToInt32(this.getHp() * Convert.ToDouble(TableManager.Instance.GetGameConfig("HP_BALANCE")));

        return result;
    }

    /// <summary>
    /// 전투 공격력 - 전투 시 주어지는 공격력(일반 or 매직)
    /// </summary>
    public override int getBattleAttack()
    {
        DesignCharacter designCharacter = this.getDesignData();
        int result = 0;

        // The balance key follows the same attack-type test getAttack uses to pick normal or magic
        // columns. ATTACK_BALANCE applies to type 1 and ATTACKM_BALANCE to every other type.
        if (designCharacter._attackType == 1)
        {
            //일반
            result = Convert.ToInt32(this.getAttack() * Convert.ToDouble(TableManager.Instance.GetGameConfig("ATTACK_BALANCE")));
        }
        else
        {
            //매직
            result = Convert.ToInt32(this.getAttack() * Convert.ToDouble(TableManager.Instance.GetGameConfig("ATTACKM_BALANCE")));
        }

        return result;
    }

    /// <summary>
    /// 전투 방어력 - 전투 시 주어지는 방어력
    /// </summary>
    public override int getBattleDefense()
    {
        // Defense is scaled by DEFENSE_BALANCE with the same round-to-nearest conversion as
        // getBattleHp.
        int result = Convert.ToInt32(this.getDefense() * Convert.ToDouble(TableManager.Instance.GetGameConfig("DEFENSE_BALANCE")));

        return result;
    }

    /// <summary>
    /// 공격력(일반 or 매직)
    /// </summary>
    public override int getAttack()
    {
        // Unlike getHp, the skill stat_battle and stat_all values are added before the base
        // attack. Buff sums and multipliers are also applied before the industry and union
        // corrections, so reordering these steps changes results. Each branch reads the matching
        // normal or magic columns: base, growth per level above 1 or lord bonus, promotion,
        // enchant, honor, and the type-specific stat skill.
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        DesignCharacterEnchant designCharacterEnchant = getDesignCharacterEnchant();
        double result = 0.0;

        float resultPercent = 0;
        decimal plusValue = 0m;

        // 스킬 배틀중만 있는 추가 능력치 계산
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // 스킬 모든 능력치 th 계산
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        if (designCharacter._attackType == 1)
        {
            //일반
            result += designCharacter._attack;

            if (designCharacter._isLord == false)
            {
                // 영주가 아닌경우
                result += ((double)designCharacter.getGrowAttack()) * Math.Max(0, _level - 1);
            }
            else
            {
                DesignLordLevel.LordData lordData = TableManager.Instance.getDesignLordLevel(designCharacter._index, _level);
                result += lordData._plusAttack;
            }

            if (designCharacterPromotion != null)
            {
                result += designCharacterPromotion._plusAttack;
            }

            if (designCharacterEnchant != null)
            {
                result += designCharacterEnchant._plusAttack;
            }

            //명예의 장식품 증가 수치 가산
            for (DesignOtherWorld.WorldID worldId = DesignOtherWorld.WorldID.Default; (int)worldId < 6; worldId++)
            {
                var honorVestiture = GetHonorVestiture(worldId);
                if (honorVestiture != null)
                {
                    result += honorVestiture._plusAttack;
                }
            }

            // 스킬 고유 능력치 계산
            tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_attack, 0);
            for (int i = 0; i < tmpList.Count; i++)
            {
                result += tmpList[i].getValue();
            }

            // Each attack_sum buff is truncated to int and added flat after the multiplier sum is
            // gathered but before it is applied. For example, base 200 with a sum buff of 30 and a
            // mul buff of 11000 gives (200 + 30) × 1.1 = 253.
            List<decimal> buffList = getBuffList(FightFunctionBuff.eType.attack_sum, null, 1);
            for (int i = 0; i < buffList.Count; i++)
            {
                resultPercent += (int)buffList[i];
            }

            buffList = getBuffList(FightFunctionBuff.eType.attack_mul, null, 1);
            for (int i = 0; i < buffList.Count; i++)
            {
                if (buffList[i] >= 0m)
                {
                    plusValue += Math.Max(0m, buffList[i] - 10000m);
                }
            }
        }
        else
        {
            //매직
            result += designCharacter._attack_m;

            if (designCharacter._isLord == false)
            {
                // 영주가 아닌경우
                result += ((double)designCharacter.getGrowAttack_m()) * Math.Max(0, _level - 1);
            }
            else
            {
                DesignLordLevel.LordData lordData = TableManager.Instance.getDesignLordLevel(designCharacter._index, _level);
                result += lordData._plusAttack_m;
            }

            if (designCharacterPromotion != null)
            {
                result += designCharacterPromotion._plusAttack_m;
            }

            if (designCharacterEnchant != null)
            {
                result += designCharacterEnchant._plusAttack_m;
            }

            //명예의 장식품 증가 수치 가산
            for (DesignOtherWorld.WorldID worldId = DesignOtherWorld.WorldID.Default; (int)worldId < 6; worldId++)
            {
                var honorVestiture = GetHonorVestiture(worldId);
                if (honorVestiture != null)
                {
                    result += honorVestiture._plusAttack_m;
                }
            }

            // 스킬 고유 능력치 계산
            tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_attack_m, 0);
            for (int i = 0; i < tmpList.Count; i++)
            {
                result += tmpList[i].getValue();
            }

            List<decimal> buffList = getBuffList(FightFunctionBuff.eType.attack_m_sum, null, 1);
            for (int i = 0; i < buffList.Count; i++)
            {
                resultPercent += (int)buffList[i];
            }

            buffList = getBuffList(FightFunctionBuff.eType.attack_m_mul, null, 1);
            for (int i = 0; i < buffList.Count; i++)
            {
                if (buffList[i] >= 0m)
                {
                    plusValue += Math.Max(0m, buffList[i] - 10000m);
                }
            }
        }

        // resultPercent holds the flat buff total, not a percentage. It must be added before the
        // multiplier so that flat buffs are scaled too.
        result += resultPercent;

        if (plusValue > 0m)
        {
            result = (double)((decimal)result + (decimal)result * (plusValue / 10000m));
        }

        // Non-lords receive industry corrections and then a union correction for fight types 2 to
        // 5; type 1 gets no union attack correction. Lords pick the union type from their attack
        // type and pass their design index as the condition. Each call truncates the running value
        // to int first.
        if (designCharacter._isLord == false)
        {
            // 산업 보정
            result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Attack);
            result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Job, designCharacter._job);

            // 연합 보정
            if (designCharacter._fightType == 2)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Sowrdman_Attack);
            }
            else if (designCharacter._fightType == 3)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Archer_Attack);
            }
            else if (designCharacter._fightType == 4)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Mage_Attack);
            }
            else if (designCharacter._fightType == 5)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Healer_Attack);
            }
        }
        else
        {
            // 연합 보정
            if (designCharacter._attackType == 1)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Lord_Attack, designCharacter._index, true);
            }
            else
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Lord_AttackM, designCharacter._index, true);
            }

            // 산업 보정
            result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Lord_Buff, 0, true);
        }

        // 디버프 계산
        plusValue = 0m;
        // The debuff type follows the attack type, so magic units ignore normal attack debuffs and
        // the reverse. The sum is capped at 10000 in the final reduction, as in getHp.
        if (designCharacter._attackType == 1)
        {
            // '일반' 데미지 계산식
            List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.attack_mul, null, 1);
            for (int i = 0; i < debuffList.Count; i++)
            {
                if (debuffList[i] >= 0m)
                {
                    plusValue += Math.Max(0m, debuffList[i]);
                }
            }
        }
        else
        {
            // '마법' 데미지 계산식
            List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.attack_m_mul, null, 1);
            for (int i = 0; i < debuffList.Count; i++)
            {
                if (debuffList[i] >= 0m)
                {
                    plusValue += Math.Max(0m, debuffList[i]);
                }
            }
        }

        if (plusValue > 0m)
        {
            result = (double)((decimal)result - (decimal)result * (Math.Min(10000m, plusValue) / 10000m));
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// 공격력(일반 or 매직) - 방치형 게임 기본 공격력 (스킬. 버프 적용 X)
    /// </summary>
    public int getAttackBase()
    {
        // Keeps only base, growth or lord level bonus, and promotion, then applies the attack
        // debuffs for the unit's attack type. An active debuff therefore lowers this base value
        // even though no buff, enchant, honor, skill or correction is included.
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = 0.0;

        float resultPercent = 0;
        decimal plusValue = 0m;

        if (designCharacter._attackType == 1)
        {
            //일반
            result += designCharacter._attack;

            if (designCharacter._isLord == false)
            {
                // 영주가 아닌경우
                result += ((double)designCharacter.getGrowAttack()) * Math.Max(0, _level - 1);
            }
            else
            {
                DesignLordLevel.LordData lordData = TableManager.Instance.getDesignLordLevel(designCharacter._index, _level);
                result += lordData._plusAttack;
            }

            if (designCharacterPromotion != null)
            {
                result += designCharacterPromotion._plusAttack;
            }
        }
        else
        {
            //매직
            result += designCharacter._attack_m;

            if (designCharacter._isLord == false)
            {
                // 영주가 아닌경우
                result += ((double)designCharacter.getGrowAttack_m()) * Math.Max(0, _level - 1);
            }
            else
            {
                DesignLordLevel.LordData lordData = TableManager.Instance.getDesignLordLevel(designCharacter._index, _level);
                result += lordData._plusAttack_m;
            }

            if (designCharacterPromotion != null)
            {
                result += designCharacterPromotion._plusAttack_m;
            }
        }

        result += resultPercent;

        if (plusValue > 0m)
        {
            result = (double)((decimal)result + (decimal)result * (plusValue / 10000m));
        }

        // 디버프 계산
        plusValue = 0m;
        if (designCharacter._attackType == 1)
        {
            // '일반' 데미지 계산식
            List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.attack_mul, null, 1);
            for (int i = 0; i < debuffList.Count; i++)
            {
                if (debuffList[i] >= 0m)
                {
                    plusValue += Math.Max(0m, debuffList[i]);
                }
            }
        }
        else
        {
            // '마법' 데미지 계산식
            List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.attack_m_mul, null, 1);
            for (int i = 0; i < debuffList.Count; i++)
            {
                if (debuffList[i] >= 0m)
                {
                    plusValue += Math.Max(0m, debuffList[i]);
                }
            }
        }

        if (plusValue > 0m)
        {
            result = (double)((decimal)result - (decimal)result * (Math.Min(10000m, plusValue) / 10000m));
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// 방어력
    /// </summary>
    public override int getDefense()
    {
        // Follows getHp's additive stages with defense columns. Then defense_sum flat buffs and
        // defense_mul multipliers are applied before the corrections, as in getAttack. Union
        // correction exists only for fight types 1 and 2 among non-lords, and defense debuffs come
        // last.
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._defense;
        if (designCharacter._isLord == false)
        {
            // 영주가 아닌경우
            result += ((double)designCharacter.getGrowDefense()) * Math.Max(0, _level - 1);
        }
        else
        {
            // 영주인경우
            DesignLordLevel.LordData lordData = TableManager.Instance.getDesignLordLevel(designCharacter._index, _level);
            result += lordData._plusDefense;
        }

        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusDefense;
        }

        DesignCharacterEnchant designCharacterEnchant = getDesignCharacterEnchant();
        if (designCharacterEnchant != null)
        {
            result += designCharacterEnchant._plusDefense;
        }

        //명예의 장식품 증가 수치 가산
        for (DesignOtherWorld.WorldID worldId = DesignOtherWorld.WorldID.Default; (int)worldId < 6; worldId++)
        {
            var honorVestiture = GetHonorVestiture(worldId);
            if (honorVestiture != null)
            {
                result += honorVestiture._plusDefense;
            }
        }

        // 스킬 고유 능력치 계산
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_defense, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // 스킬 배틀중만 있는 추가 능력치 계산
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_battle, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // 스킬 모든 능력치 계산
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // 버프 계산
        float resultBuffValue = 0f;
        decimal plusBuffValue = 0m;

        List<decimal> buffList = getBuffList(FightFunctionBuff.eType.defense_sum, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            resultBuffValue += (int)buffList[i];
        }

        buffList = getBuffList(FightFunctionBuff.eType.defense_mul, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i] >= 0m)
            {
                plusBuffValue += Math.Max(0m, buffList[i] - 10000m);
            }
        }

        // The flat buffs are added before the multiplier is applied. Base 100, a sum buff of 20
        // and a mul buff of 12500 give (100 + 20) × 1.25 = 150.
        result += resultBuffValue;

        if (plusBuffValue > 0m)
        {
            result = (double)((decimal)result + (decimal)result * (plusBuffValue / 10000m));
        }

        if (designCharacter._isLord == false)
        {
            // 산업 보정
            result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Attack);
            result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Job, designCharacter._job);

            // 연합 보정
            if (designCharacter._fightType == 1)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Guardman_Defence);
            }
            else if (designCharacter._fightType == 2)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Sowrdman_Defence);
            }
        }
        else
        {
            // 연합 보정
            result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Lord_Defense, designCharacter._index, true);

            // 산업 보정
            result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Lord_Buff, 0, true);
        }

        // 디버프 계산
        plusBuffValue = 0m;
        List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.defense_mul, null, 1);
        for (int i = 0; i < debuffList.Count; i++)
        {
            if (debuffList[i] >= 0m)
            {
                plusBuffValue += Math.Max(0m, debuffList[i]);
            }
        }

        if (plusBuffValue > 0m)
        {
            result = (double)((decimal)result - (decimal)result * (Math.Min(10000m, plusBuffValue) / 10000m));
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// 방어력 - 방치형 게임 기본 방어력 (스킬. 버프 적용 X)
    /// </summary>
    public int getDefenseBase()
    {
        // Unlike getHpBase, this applies defense buffs and debuffs, so the value moves while buffs
        // or debuffs are active. Enchant, honor, skills and industry or union corrections are left
        // out.
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._defense;
        if (designCharacter._isLord == false)
        {
            // 영주가 아닌경우
            result += ((double)designCharacter.getGrowDefense()) * Math.Max(0, _level - 1);
        }
        else
        {
            // 영주인경우
            DesignLordLevel.LordData lordData = TableManager.Instance.getDesignLordLevel(designCharacter._index, _level);
            result += lordData._plusDefense;
        }

        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusDefense;
        }

        // 버프 계산
        float resultBuffValue = 0f;
        decimal plusBuffValue = 0m;

        List<decimal> buffList = getBuffList(FightFunctionBuff.eType.defense_sum, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            resultBuffValue += (int)buffList[i];
        }

        buffList = getBuffList(FightFunctionBuff.eType.defense_mul, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i] >= 0m)
            {
                plusBuffValue += Math.Max(0m, buffList[i] - 10000m);
            }
        }

        result += resultBuffValue;

        if (plusBuffValue > 0m)
        {
            result = (double)((decimal)result + (decimal)result * (plusBuffValue / 10000m));
        }

        // 디버프 계산
        plusBuffValue = 0m;
        List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.defense_mul, null, 1);
        for (int i = 0; i < debuffList.Count; i++)
        {
            if (debuffList[i] >= 0m)
            {
                plusBuffValue += Math.Max(0m, debuffList[i]);
            }
        }

        if (plusBuffValue > 0m)
        {
            result = (double)((decimal)result - (decimal)result * (Math.Min(10000m, plusBuffValue) / 10000m));
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// 이동속도
    /// </summary>
    public override float getMoveSpeed()
    {
        // Movement speed stays a float throughout. Skill ratio functions contribute their raw
        // _value above 10000 (not getValue) into the same multiplier sum as the move-speed buffs.
        // A skill at 11000 plus a buff at 12000 gives × 1.3 together.
        DesignCharacter designCharacter = this.getDesignData();
        float result = designCharacter._moveSpeed;
        float resultPercent = 0;
        decimal plusValue = 0m;

        // 스킬 고유 능력치 계산(백분율)
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.battle_stat_move_speed_ratio, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            plusValue += Math.Max(0m, tmpList[i]._value - 10000m);
        }

        // 버프 계산
        List<decimal> buffList = getBuffList(FightFunctionBuff.eType.move_speed_sum, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            resultPercent += (int)buffList[i];
        }

        buffList = getBuffList(FightFunctionBuff.eType.move_speed_mul, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i] >= 0m)
            {
                plusValue += Math.Max(0m, buffList[i] - 10000m);
            }
        }

        result += resultPercent;

        if (plusValue > 0m)
        {
            result = (float)((decimal)result + (decimal)result * (plusValue / 10000m));
        }

        // 디버프 계산
        plusValue = 0m;
        List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.move_speed_mul, null, 1);
        for (int i = 0; i < debuffList.Count; i++)
        {
            if (debuffList[i] >= 0m)
            {
                plusValue += Math.Max(0m, debuffList[i]);
            }
        }

        // The decrease_move_speed_debuff entries come from the buff list and shrink the debuff
        // total rather than the speed. Debuffs 4000 with this buff at 5000 leave 4000 − 4000 × 0.5
        // = 2000, so speed is cut by 20%. A value of 10000 or more cancels the debuffs entirely.
        decimal debuffValue = 0m;
        debuffList = getBuffList(FightFunctionBuff.eType.decrease_move_speed_debuff, null, 1);
        for (int i = 0; i < debuffList.Count; i++)
        {
            if (debuffList[i] >= 0m)
            {
                debuffValue += Math.Max(0m, debuffList[i]);
            }
        }

        if (debuffValue > 0m)
        {
            debuffValue = Math.Min(debuffValue, 10000m);
            plusValue = plusValue - (plusValue * (debuffValue / 10000m));
        }

        if (plusValue > 0m)
        {
            result = (float)((decimal)result - (decimal)result * (Math.Min(10000m, plusValue) / 10000m));
        }

        // 컨벤션 연합 스킬(경보) 적용
        if (designCharacter._isLord == false && designCharacter._fightType == 1)
        {
            // The union correction takes an int, so a fractional speed such as 3.7 is cut to 3
            // before it is corrected. This only happens for non-lord fight type 1; other units
            // keep their fractional speed.
            result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Guardman_Move);
        }

        // The final clamp keeps the speed non-negative. Negative flat move_speed_sum buffs could
        // otherwise push it below zero.
        return Math.Max(0f, result);
    }

    /// <summary>
    /// 이동속도 - 방치형 게임 기본 이동속도 (스킬. 버프 적용 X)
    /// </summary>
    public float getMoveSpeedBase()
    {
        // Returns the raw design speed clamped at zero, with no skills, buffs, debuffs or union
        // correction.
        DesignCharacter designCharacter = this.getDesignData();
        float result = designCharacter._moveSpeed;

        return Math.Max(0f, result);
    }

    /// <summary>
    /// 공격속도
    /// </summary>
    public override float getAttackSpeed()
    {
        // Runs the same pipeline as getMoveSpeed with the attack-speed skill, buff and debuff
        // types, including the resist buff that shrinks the debuff total. It has no union
        // correction. The modified value is then converted below.
        DesignCharacter designCharacter = this.getDesignData();
        float result = designCharacter._attackSpeed;
        float resultPercent = 0;
        decimal plusValue = 0m;

        // 스킬 고유 능력치 계산(백분율)
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.battle_stat_attack_speed_ratio, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            plusValue += Math.Max(0m, tmpList[i]._value - 10000m);
        }

        // 버프 계산
        List<decimal> buffList = getBuffList(FightFunctionBuff.eType.attack_speed_sum, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            resultPercent += (int)buffList[i];
        }

        buffList = getBuffList(FightFunctionBuff.eType.attack_speed_mul, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i] >= 0m)
            {
                plusValue += Math.Max(0m, buffList[i] - 10000m);
            }
        }

        result += resultPercent;

        if (plusValue > 0m)
        {
            result = (float)((decimal)result + (decimal)result * (plusValue / 10000m));
        }

        // 디버프 계산
        plusValue = 0m;
        List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.attack_speed_mul, null, 1);
        for (int i = 0; i < debuffList.Count; i++)
        {
            if (debuffList[i] >= 0m)
            {
                plusValue += Math.Max(0m, debuffList[i]);
            }
        }

        decimal debuffValue = 0m;
        debuffList = getBuffList(FightFunctionBuff.eType.decrease_attack_speed_debuff, null, 1);
        for (int i = 0; i < debuffList.Count; i++)
        {
            if (debuffList[i] >= 0m)
            {
                debuffValue += Math.Max(0m, debuffList[i]);
            }
        }

        if (debuffValue > 0m)
        {
            debuffValue = Math.Min(debuffValue, 10000m);
            plusValue = plusValue - (plusValue * (debuffValue / 10000m));
        }

        if (plusValue > 0m)
        {
            result = (float)((decimal)result - (decimal)result * (Math.Min(10000m, plusValue) / 10000m));
        }

        float resultReturn = 0f;

        // The modified value is treated as attacks per second and returned as seconds per attack,
        // so 2.0 gives 0.5. Values at or below 0.01 return 10000 instead, which also avoids
        // dividing by zero or by a negative number.
        if (result <= 0.01f)
        {
            // 현재 시간으로 몇 횟수 못하는 여부 수치
            resultReturn = 10000f;
        }
        else
        {
            // 초단위
            resultReturn = Math.Max(0f, 1f / result);
        }

        return resultReturn;
    }

    /// <summary>
    /// 공격속도 - 방치형 게임 기본 공격속도 (스킬. 버프 적용 X)
    /// </summary>
    public float getAttackSpeedBase()
    {
        // Returns the raw design attack speed without the reciprocal conversion. Its unit
        // therefore differs from getAttackSpeed's seconds-per-attack result.
        DesignCharacter designCharacter = this.getDesignData();
        float result = designCharacter._attackSpeed;

        return result;
    }

    /// <summary>
    /// 공격속도를 계산하여 방어력/공격력의 연산에 넘겨주기 위한 함수
    /// </summary>
    public float getAttackSpeed2()
    {
        // Repeats getAttackSpeed's pipeline step for step but returns the modified rate itself. It
        // skips the reciprocal and the 0.01 threshold, so the value is not clamped.
        DesignCharacter designCharacter = this.getDesignData();
        float result = designCharacter._attackSpeed;
        float resultPercent = 0;
        decimal plusValue = 0m;

        // 스킬 고유 능력치 계산(백분율)
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.battle_stat_attack_speed_ratio, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            plusValue += Math.Max(0m, tmpList[i]._value - 10000m);
        }

        // 버프 계산
        List<decimal> buffList = getBuffList(FightFunctionBuff.eType.attack_speed_sum, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            resultPercent += (int)buffList[i];
        }

        buffList = getBuffList(FightFunctionBuff.eType.attack_speed_mul, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i] >= 0m)
            {
                plusValue += Math.Max(0m, buffList[i] - 10000m);
            }
        }

        result += resultPercent;

        if (plusValue > 0m)
        {
            result = (float)((decimal)result + (decimal)result * (plusValue / 10000m));
        }

        // 디버프 계산
        plusValue = 0m;
        List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.attack_speed_mul, null, 1);
        for (int i = 0; i < debuffList.Count; i++)
        {
            if (debuffList[i] >= 0m)
            {
                plusValue += Math.Max(0m, debuffList[i]);
            }
        }

        decimal debuffValue = 0m;
        debuffList = getBuffList(FightFunctionBuff.eType.decrease_attack_speed_debuff, null, 1);
        for (int i = 0; i < debuffList.Count; i++)
        {
            if (debuffList[i] >= 0m)
            {
                debuffValue += Math.Max(0m, debuffList[i]);
            }
        }

        if (debuffValue > 0m)
        {
            debuffValue = Math.Min(debuffValue, 10000m);
            plusValue = plusValue - (plusValue * (debuffValue / 10000m));
        }

        if (plusValue > 0m)
        {
            result = (float)((decimal)result - (decimal)result * (Math.Min(10000m, plusValue) / 10000m));
        }

        return result;
    }

    /// <summary>
    /// 공격 사거리
    /// </summary>
    public override int getAttackDistance()
    {
        // Uses the same skill-ratio, flat-buff, multiplier-buff and capped-debuff pipeline as the
        // speed getters, with attack-distance types. There is no union correction or resist buff.
        // The float result is floored to int and not clamped at zero.
        DesignCharacter designCharacter = this.getDesignData();
        float result = designCharacter._attackDistance;
        float resultPercent = 0;
        decimal plusValue = 0m;

        // 스킬 고유 능력치 계산(백분율)
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.battle_stat_attack_distance_ratio, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            plusValue += Math.Max(0m, tmpList[i]._value - 10000m);
        }

        // 버프 계산
        List<decimal> buffList = getBuffList(FightFunctionBuff.eType.attack_distance_sum, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            resultPercent += (int)buffList[i];
        }

        buffList = getBuffList(FightFunctionBuff.eType.attack_distance_mul, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i] >= 0m)
            {
                plusValue += Math.Max(0m, buffList[i] - 10000m);
            }
        }

        result += resultPercent;

        if (plusValue > 0m)
        {
            result = (float)((decimal)result + (decimal)result * (plusValue / 10000m));
        }

        // 디버프 계산
        plusValue = 0m;
        List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.attack_distance_mul, null, 1);
        for (int i = 0; i < debuffList.Count; i++)
        {
            if (debuffList[i] >= 0m)
            {
                plusValue += Math.Max(0m, debuffList[i]);
            }
        }

        if (plusValue > 0m)
        {
            result = (float)((decimal)result - (decimal)result * (Math.Min(10000m, plusValue) / 10000m));
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// 공격 사거리 - 방치형 게임 기본 공격 사거리 (스킬. 버프 적용 X)
    /// </summary>
    public int getAttackDistanceBase()
    {
        DesignCharacter designCharacter = this.getDesignData();
        float result = designCharacter._attackDistance;

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// 크리티컬 확률
    /// </summary>
    public override int getCriticalChance()
    {
        // Critical chance follows the common pipeline. Before the debuffs, non-lords of fight type
        // 3 or 5 get a union correction on the value truncated to int.
        DesignCharacter designCharacter = this.getDesignData();
        float result = designCharacter._criticalChance;
        float resultPercent = 0;
        decimal plusValue = 0m;

        // 스킬 고유 능력치 계산(백분율)
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.battle_stat_critical_chance_ratio, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            plusValue += Math.Max(0m, tmpList[i]._value - 10000m);
        }

        // 버프 계산
        List<decimal> buffList = getBuffList(FightFunctionBuff.eType.critical_chance_sum, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            resultPercent += (int)buffList[i];
        }

        buffList = getBuffList(FightFunctionBuff.eType.critical_chance_mul, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i] >= 0m)
            {
                plusValue += Math.Max(0m, buffList[i] - 10000m);
            }
        }

        result += resultPercent;

        if (plusValue > 0m)
        {
            result = (float)((decimal)result + (decimal)result * (plusValue / 10000m));
        }

        if (designCharacter._isLord == false)
        {
            if (designCharacter._fightType == 3)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Archer_Critical_Percent);
            }
            else if (designCharacter._fightType == 5)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Healer_Critical_Percent);
            }
        }

        // 디버프 계산
        plusValue = 0m;
        List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.critical_chance_mul, null, 1);
        for (int i = 0; i < debuffList.Count; i++)
        {
            if (debuffList[i] >= 0m)
            {
                plusValue += Math.Max(0m, debuffList[i]);
            }
        }

        if (plusValue > 0m)
        {
            result = (float)((decimal)result - (decimal)result * (Math.Min(10000m, plusValue) / 10000m));
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// 크리티컬 확률 - 방치형 게임 기본 크리티컬 확률 (스킬. 버프 적용 X)
    /// </summary>
    public int getCriticalChanceBase()
    {
        // Floors the design critical chance with no skills, buffs or corrections.
        DesignCharacter designCharacter = this.getDesignData();
        float result = designCharacter._criticalChance;

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// 크리티컬 피해량
    /// </summary>
    public override int getCriticalDamage()
    {
        // Same structure as getCriticalChance, but the union correction applies to non-lord fight
        // types 3 and 4.
        DesignCharacter designCharacter = this.getDesignData();
        float result = designCharacter._criticalDamage;
        float resultPercent = 0;
        decimal plusValue = 0m;

        // 스킬 고유 능력치 계산(백분율)
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.battle_stat_critical_damage_ratio, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            plusValue += Math.Max(0m, tmpList[i]._value - 10000m);
        }

        // 버프 계산
        List<decimal> buffList = getBuffList(FightFunctionBuff.eType.critical_damage_sum, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            resultPercent += (int)buffList[i];
        }

        buffList = getBuffList(FightFunctionBuff.eType.critical_damage_mul, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i] >= 0m)
            {
                plusValue += Math.Max(0m, buffList[i] - 10000m);
            }
        }

        result += resultPercent;

        if (plusValue > 0m)
        {
            result = (float)((decimal)result + (decimal)result * (plusValue / 10000m));
        }

        if (designCharacter._isLord == false)
        {
            if (designCharacter._fightType == 3)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Archer_Critical_Damage);
            }
            else if (designCharacter._fightType == 4)
            {
                result = CalcUnionValue((int)result, DesignUnionLevel.FunctionType.Mage_Critical_Damage);
            }
        }

        // 디버프 계산
        plusValue = 0m;
        List<decimal> debuffList = getDeBuffList(FightFunctionDeBuff.eType.critical_damage_mul, null, 1);
        for (int i = 0; i < debuffList.Count; i++)
        {
            if (debuffList[i] >= 0m)
            {
                plusValue += Math.Max(0m, debuffList[i]);
            }
        }

        if (plusValue > 0m)
        {
            result = (float)((decimal)result - (decimal)result * (Math.Min(10000m, plusValue) / 10000m));
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// 크리티컬 피해량 - 방치형 게임 기본 크리티컬 피해량 (스킬. 버프 적용 X)
    /// </summary>
    public int getCriticalDamageBase()
    {
        // Floors the design critical damage with no skills, buffs or corrections.
        DesignCharacter designCharacter = this.getDesignData();
        float result = designCharacter._criticalDamage;

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// 이름
    /// </summary>
    public override string getName()
    {
        // The design row stores a string key, which TableManager.String resolves into the display
        // text.
        DesignCharacter data = this.getDesignData();
        return TableManager.String(data._name);
    }

    /// <summary>
    /// 캐릭터 크기
    /// </summary>
    public override int getSize()
    {
        // The product is truncated toward zero by the int cast. Size 120 with ratio 0.75 gives 90,
        // and with ratio 0.8 gives 96.
        DesignCharacter designCharacter = this.getDesignData();
        return (int)(designCharacter._characterSize * _sizeRatio);
    }

    /// <summary>
    /// 진영
    /// </summary>
    public override int getCamp()
    {
        DesignCharacter data = this.getDesignData();
        return data._camp;
    }

    /// <summary>
    /// 몬스터 타입
    /// </summary>
    public override int getMonsterType()
    {
        return 0;
    }

    /// <summary>
    /// 속성 타입
    /// </summary>
    public override int getAttributeType()
    {
        return 0;
    }

    /// <summary>
    /// 속성 공격력
    /// </summary>
    public override int getAttributeAttk(int attributeType)
    {
        // Starts from the attribute stat row for this attribute type and the design's attribute
        // stat id, or 0 if that row is missing. Skill values are added raw, buff values truncated
        // to int, and debuff values, also truncated, are subtracted. The result is clamped at 0:
        // base 50, skill 20, buff 15, debuff 100 gives −15, which becomes 0.
        DesignCharacter designData = getDesignData();
        DesignAttributeStat designAttributeStat = TableManager.Instance.GetAttributeStat(attributeType, designData._attributeStat);
        decimal result = 0m;
        if (designAttributeStat != null)
        {
            result = designAttributeStat._attributeAttack;
        }
        decimal totalValue = 0m;

        // 스킬 능력치
        DesignSkill.eSkill attributeS = (DesignSkill.eSkill)(160 + attributeType);
        // The skill, buff and debuff enum values are formed by adding attributeType to a fixed
        // base for each category. Casting an int to an enum does not throw, so any attributeType
        // produces some enum value.
        FightFunctionBuff.eType attributeB = FightFunctionBuff.eType.none;
        FightFunctionDeBuff.eType attributeDB = FightFunctionDeBuff.eType.none;
        List<DesignSkillFunction> skillList = null;
        skillList = Character.GetSkill(this, attributeS, 0);
        for (int i = 0; i < skillList.Count; i++)
        {
            totalValue += skillList[i]._value;
        }

        // 버프
        attributeB = (FightFunctionBuff.eType)(100 + attributeType);
        List<decimal> buffList = getBuffList(attributeB, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            totalValue += (int)buffList[i];
        }

        result += totalValue;
        totalValue = 0m;

        // 디버프
        attributeDB = (FightFunctionDeBuff.eType)(100 + attributeType);
        List<decimal> deBuffList = getDeBuffList(attributeDB, null, 1);
        for (int i = 0; i < deBuffList.Count; i++)
        {
            totalValue += (int)deBuffList[i];
        }

        result -= totalValue;

        // Convert.ToInt32 on a decimal rounds to nearest with ties to even, so a fractional skill
        // value can round up here instead of being floored.
        return Math.Max(0, Convert.ToInt32(result));
    }

    /// <summary>
    /// 속성 방어력
    /// </summary>
    public override int getAttributeDef(int attributeType)
    {
        // Uses the same construction as getAttributeAttk with the defense row and offsets, but the
        // result is not clamped. Base 10 with a debuff of 30 returns −20.
        DesignCharacter designData = getDesignData();
        DesignAttributeStat designAttributeStat = TableManager.Instance.GetAttributeStat(attributeType, designData._attributeStat);
        decimal result = 0m;
        if (designAttributeStat != null)
        {
            result = designAttributeStat._attributeDefense;
        }
        decimal totalValue = 0m;

        // 스킬 능력치
        DesignSkill.eSkill attributeS = (DesignSkill.eSkill)(180 + attributeType);
        FightFunctionBuff.eType attributeB = FightFunctionBuff.eType.none;
        FightFunctionDeBuff.eType attributeDB = FightFunctionDeBuff.eType.none;
        List<DesignSkillFunction> skillList = null;
        skillList = Character.GetSkill(this, attributeS, 0);
        for (int i = 0; i < skillList.Count; i++)
        {
            totalValue += skillList[i]._value;
        }

        // 버프
        attributeB = (FightFunctionBuff.eType)(200 + attributeType);
        List<decimal> buffList = getBuffList(attributeB, null, 1);
        for (int i = 0; i < buffList.Count; i++)
        {
            totalValue += (int)buffList[i];
        }

        result += totalValue;
        totalValue = 0m;

        // 디버프
        attributeDB = (FightFunctionDeBuff.eType)(200 + attributeType);
        List<decimal> deBuffList = getDeBuffList(attributeDB, null, 1);
        for (int i = 0; i < deBuffList.Count; i++)
        {
            totalValue += (int)deBuffList[i];
        }

        result -= totalValue;

        return Convert.ToInt32(result);
    }

    /// <summary>
    /// 보스 타입
    /// </summary>
    public override DesignMonster.BossType getBossType()
    {
        return DesignMonster.BossType.size;
    }

    /// <summary>
    /// 국가 정보
    /// </summary>
    public override int getCountry()
    {
        DesignCharacter data = this.getDesignData();
        return data._country;
    }

    /// <summary>
    /// 몬스터 타입별 추가 데미지
    /// </summary>
    public override decimal getIncreaseDamageForMonsterType(int monsterType)
    {
        // The monster type is passed as the condition, so only functions whose condition is 0 or
        // equals it count. Each contributes its value above 10000, never a negative amount: 11500
        // adds 1500 and 9000 adds 0. The sum is returned as decimal.
        double result = 0.0;

        List<DesignSkillFunction> skillList = null;
        skillList = GetSkill(this, DesignSkill.eSkill.battle_increase_damage_monsterType, monsterType);
        for (int i = 0; i < skillList.Count; i++)
        {
            result += Math.Max(10000d, skillList[i]._value) - 10000d;
        }

        return (decimal)result;
    }

    #region UI_건물(아레나, 연회장, 수색지점, 요새, 격돌의 방) 를 위한 전투력 관련

    //모빌리티
    public int getMobility()
    {
        // The UI stats apply level growth to lords as well, since there is no lord level table
        // here. They then add promotion, enchant, honor, the stat_mobility skill and the shared
        // stat_explore and stat_all skills. The Character_Search and job industry corrections
        // follow, with no union correction, buffs or debuffs.
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._mobility + ((double)designCharacter.getGrowMobility()) * Math.Max(0, _level - 1);
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusMobility;
        }

        DesignCharacterEnchant designCharacterEnchant = getDesignCharacterEnchant();
        if (designCharacterEnchant != null)
        {
            result += designCharacterEnchant._plusMobility;
        }

        //명예의 장식품 증가 수치 가산
        for (DesignOtherWorld.WorldID worldId = DesignOtherWorld.WorldID.Default; (int)worldId < 6; worldId++)
        {
            var honorVestiture = GetHonorVestiture(worldId);
            if (honorVestiture != null)
            {
                result += honorVestiture._plusMobility;
            }
        }

        // 스킬 고유 능력치 계산
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_mobility, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_explore, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // 산업 보정
        result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Search);
        result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Job, designCharacter._job);

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// Uses growth and promotion only. Base 30, growth 2, level 10 and promotion bonus 5 give 30 +
    /// 18 + 5 = 53.
    /// </summary>
    public int getMobilityBase()
    {
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._mobility + ((double)designCharacter.getGrowMobility()) * Math.Max(0, _level - 1);
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusMobility;
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    //서치
    public int getSearch()
    {
        // Same pipeline as getMobility using search columns and stat_search. stat_explore and
        // stat_all also feed mobility and lucky, so one such function raises all three.
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._search + ((double)designCharacter.getGrowSearch()) * Math.Max(0, _level - 1);
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusSearch;
        }

        DesignCharacterEnchant designCharacterEnchant = getDesignCharacterEnchant();
        if (designCharacterEnchant != null)
        {
            result += designCharacterEnchant._plusSearch;
        }

        //명예의 장식품 증가 수치 가산
        for (DesignOtherWorld.WorldID worldId = DesignOtherWorld.WorldID.Default; (int)worldId < 6; worldId++)
        {
            var honorVestiture = GetHonorVestiture(worldId);
            if (honorVestiture != null)
            {
                result += honorVestiture._plusSearch;
            }
        }

        // 스킬 고유 능력치 계산
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_search, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_explore, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // 산업 보정
        result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Search);
        result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Job, designCharacter._job);

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// Search counterpart of getMobilityBase: design base, growth per level above 1, and promotion.
    /// </summary>
    public int getSearchBase()
    {
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._search + ((double)designCharacter.getGrowSearch()) * Math.Max(0, _level - 1);
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusSearch;
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    //럭키
    public int getLucky()
    {
        // Same pipeline as getMobility using lucky columns and stat_lucky, with the
        // Character_Search industry correction.
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._lucky + ((double)designCharacter.getGrowLucky()) * Math.Max(0, _level - 1);
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusLucky;
        }

        DesignCharacterEnchant designCharacterEnchant = getDesignCharacterEnchant();
        if (designCharacterEnchant != null)
        {
            result += designCharacterEnchant._plusLucky;
        }

        //명예의 장식품 증가 수치 가산
        for (DesignOtherWorld.WorldID worldId = DesignOtherWorld.WorldID.Default; (int)worldId < 6; worldId++)
        {
            var honorVestiture = GetHonorVestiture(worldId);
            if (honorVestiture != null)
            {
                result += honorVestiture._plusLucky;
            }
        }

        // 스킬 고유 능력치 계산
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_lucky, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_explore, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // 산업 보정
        result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Search);
        result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Job, designCharacter._job);

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// Lucky counterpart of getMobilityBase.
    /// </summary>
    public int getLuckyBase()
    {
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._lucky + ((double)designCharacter.getGrowLucky()) * Math.Max(0, _level - 1);
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusLucky;
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    //프로듀서
    public int getProduce()
    {
        // The production-side stats share stat_deploy and stat_all skills and use the
        // Character_Management industry correction instead of Character_Search. Otherwise they
        // follow getMobility's stages.
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._produce + ((double)designCharacter.getGrowProduce()) * Math.Max(0, _level - 1);
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusProduce;
        }

        DesignCharacterEnchant designCharacterEnchant = getDesignCharacterEnchant();
        if (designCharacterEnchant != null)
        {
            result += designCharacterEnchant._plusProduce;
        }

        //명예의 장식품 증가 수치 가산
        for (DesignOtherWorld.WorldID worldId = DesignOtherWorld.WorldID.Default; (int)worldId < 6; worldId++)
        {
            var honorVestiture = GetHonorVestiture(worldId);
            if (honorVestiture != null)
            {
                result += honorVestiture._plusProduce;
            }
        }

        // 스킬 고유 능력치 계산
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_produce, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_deploy, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // 산업 보정
        result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Management);
        result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Job, designCharacter._job);

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// Produce counterpart of getMobilityBase.
    /// </summary>
    public int getProduceBase()
    {
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._produce + ((double)designCharacter.getGrowProduce()) * Math.Max(0, _level - 1);
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusProduce;
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    //익스카베이트
    public int getExcavate()
    {
        // Same pipeline as getProduce using excavate columns and stat_excavate.
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._excavate + ((double)designCharacter.getGrowExcavate()) * Math.Max(0, _level - 1);
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusExcavate;
        }

        DesignCharacterEnchant designCharacterEnchant = getDesignCharacterEnchant();
        if (designCharacterEnchant != null)
        {
            result += designCharacterEnchant._plusExcavate;
        }

        //명예의 장식품 증가 수치 가산
        for (DesignOtherWorld.WorldID worldId = DesignOtherWorld.WorldID.Default; (int)worldId < 6; worldId++)
        {
            var honorVestiture = GetHonorVestiture(worldId);
            if (honorVestiture != null)
            {
                result += honorVestiture._plusExcavate;
            }
        }

        // 스킬 고유 능력치 계산
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_excavate, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_deploy, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // 산업 보정
        result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Management);
        result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Job, designCharacter._job);

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// Excavate counterpart of getMobilityBase.
    /// </summary>
    public int getExcavateBase()
    {
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._excavate + ((double)designCharacter.getGrowExcavate()) * Math.Max(0, _level - 1);
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusExcavate;
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    //트랜스포트
    public int getTransport()
    {
        // Same pipeline as getProduce using transport columns and stat_transport.
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._transport + ((double)designCharacter.getGrowTransport()) * Math.Max(0, _level - 1);
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusTransport;
        }

        DesignCharacterEnchant designCharacterEnchant = getDesignCharacterEnchant();
        if (designCharacterEnchant != null)
        {
            result += designCharacterEnchant._plusTransport;
        }

        //명예의 장식품 증가 수치 가산
        for (DesignOtherWorld.WorldID worldId = DesignOtherWorld.WorldID.Default; (int)worldId < 6; worldId++)
        {
            var honorVestiture = GetHonorVestiture(worldId);
            if (honorVestiture != null)
            {
                result += honorVestiture._plusTransport;
            }
        }

        // 스킬 고유 능력치 계산
        List<DesignSkillFunction> tmpList = null;
        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_transport, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_deploy, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        tmpList = Character.GetSkill(this, DesignSkill.eSkill.stat_all, 0);
        for (int i = 0; i < tmpList.Count; i++)
        {
            result += tmpList[i].getValue();
        }

        // 산업 보정
        result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Management);
        result = CalcIndustryValue((int)result, DesignIndustry.FunctionType.Character_Job, designCharacter._job);

        return Convert.ToInt32(Math.Floor(result));
    }

    /// <summary>
    /// Transport counterpart of getMobilityBase.
    /// </summary>
    public int getTransportBase()
    {
        DesignCharacter designCharacter = this.getDesignData();
        DesignCharacterPromotion designCharacterPromotion = this.getGradePromotion();
        double result = designCharacter._transport + ((double)designCharacter.getGrowTransport()) * Math.Max(0, _level - 1);
        if (designCharacterPromotion != null)
        {
            result += designCharacterPromotion._plusTransport;
        }

        return Convert.ToInt32(Math.Floor(result));
    }

    //체력, 공격력, 방어력 평균
    public override int getAvgStatA()
    {
        // Each call reruns the three full getters, including their skill and item scans. The int
        // sum is divided by 3f and floored: 100 + 50 + 40 = 190, and 190 / 3 = 63.33, which
        // becomes 63.
        float result = (float)((this.getHp() + this.getAttack() + this.getDefense()) / 3f);
        return Convert.ToInt32(Math.Floor(result));
    }

    //모빌리티, 서치, 럭키 평균
    public override int getAvgStatB()
    {
        // Averages the three exploration-side stats with the same divide-by-3f-and-floor rule.
        float result = (float)((this.getMobility() + this.getSearch() + this.getLucky()) / 3f);
        return Convert.ToInt32(Math.Floor(result));
    }

    //프로듀서, 익스카베이트, 트랜스포트 평균
    public int getAvgStatC()
    {
        // Averages the three production-side stats with the same divide-by-3f-and-floor rule.
        float result = (float)((this.getProduce() + this.getExcavate() + this.getTransport()) / 3f);
        return Convert.ToInt32(Math.Floor(result));
    }

    //체력, 공격력, 방어력 합
    public override int getSumStatA()
    {
        // Plain int sum of the three full combat stats, with no averaging.
        return this.getHp() + this.getAttack() + this.getDefense();
    }

    //모빌리티, 서치, 럭키 합
    public override int getSumStatB()
    {
        return this.getMobility() + this.getSearch() + this.getLucky();
    }

    //프로듀서, 익스카베이트, 트랜스포트 합
    public int getSumStatC()
    {
        return this.getProduce() + this.getExcavate() + this.getTransport();
    }

    #endregion

    /// <summary>
    /// 캐릭터 복사
    /// </summary>
    public Character Copy()
    {
        // Copies identity, grade, level, enchant level, lock flag, all ten skill enchant levels
        // and six honor levels. Each item slot is replaced by the result of Item.Copy, and the
        // design-data cache is shared by reference. Fields of this class not assigned here, such
        // as _isCondition, _isBlind, _waitBattleTime and _lordActiveSkillSlot, keep their defaults
        // on the copy.
        Character newClass = new Character();

        newClass._idx = _idx;
        newClass._designId = _designId;

        newClass._designData = _designData;
        newClass._grade = _grade;
        newClass._level = _level;

        newClass._enchantLevel = _enchantLevel;

        newClass._itemSlot1 = _itemSlot1.Copy();
        newClass._itemSlot2 = _itemSlot2.Copy();
        newClass._itemSlot3 = _itemSlot3.Copy();
        newClass._itemSlot4 = _itemSlot4.Copy();
        newClass._itemSlot5 = _itemSlot5.Copy();

        newClass._isLock = _isLock;

        newClass._skill1EnchantLevel = _skill1EnchantLevel;
        newClass._skill2EnchantLevel = _skill2EnchantLevel;
        newClass._skill3EnchantLevel = _skill3EnchantLevel;
        newClass._skill4EnchantLevel = _skill4EnchantLevel;
        newClass._skill5EnchantLevel = _skill5EnchantLevel;
        newClass._skill6EnchantLevel = _skill6EnchantLevel;
        newClass._skill7EnchantLevel = _skill7EnchantLevel;
        newClass._skill8EnchantLevel = _skill8EnchantLevel;
        newClass._skill9EnchantLevel = _skill9EnchantLevel;
        newClass._skill10EnchantLevel = _skill10EnchantLevel;

        newClass._honorVestiture0 = _honorVestiture0;
        newClass._honorVestiture1 = _honorVestiture1;
        newClass._honorVestiture2 = _honorVestiture2;
        newClass._honorVestiture3 = _honorVestiture3;
        newClass._honorVestiture4 = _honorVestiture4;
        newClass._honorVestiture5 = _honorVestiture5;

        return newClass;
    }

    /// <summary>
    /// 캐릭터 레벨 +1 올린값
    /// </summary>
    public Character getNextLevelCharacter()
    {
        // Returns a preview copy one level higher, leaving this instance untouched, or null when
        // isNextLevel says no. The new level is also clamped to the global character max level.
        if (isNextLevel() == false)
        {
            return null;
        }

        Character newClass = this.Copy();
        newClass._level = Math.Min(TableManager.Instance.GetDesignCharacterMaxLevel(), newClass._level + 1);
        return newClass;
    }

    /// <summary>
    /// 캐릭터 등급 +1 올린값
    /// </summary>
    public Character getNextGradeCharacter()
    {
        // Returns a preview copy one grade higher, clamped to the global max grade. Level is kept
        // as is, and null is returned when isNextGrade fails.
        if (isNextGrade() == false)
        {
            return null;
        }

        Character newClass = this.Copy();
        newClass._grade = Math.Min(TableManager.Instance.GetDesignCharacterMaxGrade(), newClass._grade + 1);
        return newClass;
    }

    /// <summary>
    /// 캐릭터 강화 +1 올린값
    /// </summary>
    public Character getNextEnchantCharacter()
    {
        // Returns a preview copy one enchant higher, clamped to the design's max enchant and cast
        // back to byte. Null is returned when no next enchant row exists.
        if (isNextEnchant() == false)
        {
            return null;
        }

        Character newClass = this.Copy();
        newClass._enchantLevel = (byte)Math.Min(TableManager.Instance.GetDesignCharacterMaxEnchant(_designId), newClass._enchantLevel + 1);
        return newClass;
    }

    /// <summary>
    /// 다음 레벨 있는지 확인
    /// </summary>
    public bool isNextLevel()
    {
        // A level or grade of 0 never allows a level-up. Otherwise the next level must not exceed
        // the current grade's _maxLevel: level 30 with a max of 30 returns false, and level 29
        // returns true.
        if (_level == 0 || _grade == 0)
        {
            return false;
        }

        DesignCharacterGrade grade = TableManager.Instance.GetDesignCharacterGrade(_grade);
        if (_level + 1 > grade._maxLevel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 다음 등급 있는지 확인
    /// </summary>
    public bool isNextGrade()
    {
        // Only the existence of a grade row for _grade + 1 is checked. The current level is not
        // compared with the grade's max level here.
        if (_level == 0 || _grade == 0)
        {
            return false;
        }

        DesignCharacterGrade grade = TableManager.Instance.GetDesignCharacterGrade(_grade + 1);
        if (grade == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 다음 강화 있는지 확인
    /// </summary>
    public override bool isNextEnchant()
    {
        // A design id below 1 is rejected outright. Otherwise an enchant is possible exactly when
        // the table has a row for the next enchant level.
        if (_designId < 1)
        {
            return false;
        }

        DesignCharacterEnchant enchant = TableManager.Instance.GetCharacterEnchant(_designId, _enchantLevel + 1);
        if (enchant == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 캐릭터 레벨업 요구 금액
    /// </summary>
    public int getUpgradePrice()
    {
        // The price depends on the job's grade group and the current level, not on the character's
        // own _grade.
        DesignCharacter data = this.getDesignData();
        int gradeId = TableManager.Instance.GetDesignCharacterJob(data._job)._jobGrade;
        return TableManager.Instance.GetUpgradePrice(gradeId, _level);
    }

    /// <summary>
    /// 캐릭터 승급 요구 정보
    /// </summary>
    public DesignCharacterPromotion getGradePromotion()
    {
        // The promotion row is keyed by the design's promotion type and the current grade. It may
        // be null, and every caller here checks for that before adding its bonuses.
        DesignCharacterPromotion designCharacterPromotion = null;

        DesignCharacter data = this.getDesignData();
        designCharacterPromotion = TableManager.Instance.GetGradePromotion(data._promotionType, _grade);

        return designCharacterPromotion;
    }

    /// <summary>
    /// 캐릭터 최대 레벨
    /// </summary>
    public int getMaxLevel()
    {
        // Reads the current grade row; isNextLevel compares against the same _maxLevel.
        DesignCharacterGrade grade = TableManager.Instance.GetDesignCharacterGrade(_grade);
        return grade._maxLevel;
    }

    /// <summary>
    /// 최대 아이템 장착 칸수
    /// </summary>
    public int getMaxItemSlot()
    {
        // Reads the number of equipment slots allowed by the current grade row.
        DesignCharacterGrade grade = TableManager.Instance.GetDesignCharacterGrade(_grade);
        return grade._itemSlot;
    }

    /// <summary>
    /// 최대 스킬 장착 칸수
    /// </summary>
    public int getMaxSkillSlot()
    {
        // Lords take their slot count from the design's own skill list and never consult the grade
        // table. This relies on isLord having just filled _designData. A lord list of 11 entries
        // gives 10 slots. Non-lords use the grade's _skillSlot.
        if (isLord())
        {
            return _designData._skillList.Count - 1; // 0번 인덱스는 계산 제외.
        }

        DesignCharacterGrade grade = TableManager.Instance.GetDesignCharacterGrade(_grade);
        return grade._skillSlot;
    }

    /// <summary>
    /// Sources are tried in order. A non-empty _industryDataList is used first. Otherwise the
    /// isLord parameter (not the isLord method) sends lords to the local inventory's industry
    /// bonuses. Non-lords get those bonuses only when the inventory lists this _idx among the
    /// owner's characters, and other units get value back unchanged.
    /// </summary>
    public int CalcIndustryValue(int value, DesignIndustry.FunctionType functionType, int condition = 0, bool isLord = false)
    {
        //연합 전투리포트용*****
        if (_industryDataList != null && _industryDataList.Count > 0)
        {            
            return GetIndustryController.CalcIndustryValue(_industryDataList, value, functionType, condition);
        }
        //***************************

        if (isLord == true)
        {
            return Global.Instance.GetInventory().CalcIndustryValue(value, functionType, condition);
        }
        else
        {
            if (Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_idx) != null)
            {
                return Global.Instance.GetInventory().CalcIndustryValue(value, functionType, condition);
            }
            else
            {
                return value;
            }
        }
    }

    /// <summary>
    /// Mirrors CalcIndustryValue with union data. A non-empty _unionDataList is used first, then
    /// the global union state for lords or for owned characters, and value is returned unchanged
    /// for anyone else.
    /// </summary>
    public int CalcUnionValue(int value, DesignUnionLevel.FunctionType functionType, int condition = 0, bool isLord = false)
    {
        //연합 전투리포트용*****
        if (_unionDataList != null && _unionDataList.Count > 0)
        {
            return UnionManager.CalcUnionValue(_unionDataList, value, functionType, condition);
        }
        //***************************

        if (isLord == true)
        {
            return UnionManager.CalcUnionValue(value, functionType, condition);
        }
        else
        {
            if (Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_idx) != null)
            {
                return UnionManager.CalcUnionValue(value, functionType, condition);
            }
            else
            {
                return value;
            }
        }
    }

    /// <summary>
    /// 기본 기믹(현재 타입 정보만 넣어 스킬 가져오는 방식)
    /// </summary>
    public static List<DesignSkillFunction> GetSkill(DesignCharacter character, DesignSkill.eSkill type, int condition)
    {
        // 캐릭터 스킬 전체 체크
        return Character.GetSkillByObject(new Character() { _designId = character._index, _grade = 1, _level = 1, _enchantLevel = 0, _skill1EnchantLevel = 0, _skill2EnchantLevel = 0, _skill3EnchantLevel = 0, _skill4EnchantLevel = 0, _skill5EnchantLevel = 0, _skill6EnchantLevel = 0, _skill7EnchantLevel = 0, _skill8EnchantLevel = 0, _skill9EnchantLevel = 0, _skill10EnchantLevel = 0 }, type, condition);
    }

    /// <summary>
    /// 옵션을 붙이기 위한 함수
    /// </summary>
    public static List<DesignSkillFunction> GetSkill(Character character, DesignSkill.eSkill type, int condition)
    {
        // Object-side functions come first, then item-side ones. The list from GetSkillByObject is
        // freshly built, so appending item functions changes no shared state.
        List<DesignSkillFunction> result = GetSkillByObject(character, type, condition);
        result.AddRange(GetSkillByItem(character, type, condition));
        
        return result;
    }

    /// <summary>
    /// Leaves out equipment. With the default condition 0, only functions whose own condition is 0
    /// pass the filter, because a positive condition never equals 0.
    /// </summary>
    public static List<DesignSkillFunction> GetSkillExceptItem(Character character, DesignSkill.eSkill type, int condition = 0)
    {
        return GetSkillByObject(character, type, condition);
    }

    /// <summary>
    /// 스킬 가져오기(오브젝트)
    /// </summary>
    public static List<DesignSkillFunction> GetSkillByObject(Character character, DesignSkill.eSkill type, int condition)
    {
        // Returns an empty list if the design row or the grade row is missing. Slots run from 1 to
        // the grade's _skillSlot through getDesignSkill with the grade check on. A function with
        // condition 0 matches any request, while a positive condition must match exactly: a
        // request for 3 accepts 0 or 3 and rejects 2.
        List<DesignSkillFunction> resultList = new List<DesignSkillFunction>();
        DesignCharacter designCharacter = character.getDesignData();
        if (designCharacter == null)
        {
            return resultList;
        }

        // 캐릭터 스킬 전체 체크
        DesignCharacterGrade designCharacterGrade = TableManager.Instance.GetDesignCharacterGrade(character._grade);
        if (designCharacterGrade == null)
        {
            return resultList;
        }

        // For a non-lord whose grade allows six or more slots, slot 6 yields the base skill at
        // level 1 rather than _skill6, because of the early return in getDesignSkill.
        for (int i = 1; i <= designCharacterGrade._skillSlot; i++)
        {
            int slot = i;
            DesignSkill designSkill = character.getDesignSkill(slot);
            if (designSkill == null)
            {
                continue;
            }

            for (int j = 0; j < designSkill._functionList.Count; j++)
            {
                DesignSkillFunction function = designSkill._functionList[j];
                if ((int)type != function._type)
                {
                    continue;
                }

                // 조건이 0이 아니면서 조건이랑 다를때
                if (0 < function._condition && condition != function._condition)
                {
                    continue;
                }

                resultList.Add(function);
                // Only the first matching function of each skill is taken. A second function of
                // the same type in the same skill is ignored.
                break;
            }
        }

        //추가스킬 적용
        for (int i = 0; i < character._additionSkillList.Count; i++)
        {
            // Addition skills are always read at level 1, with the same type and condition filter
            // and the same first-match rule.
            int skillIndex = character._additionSkillList[i];
            DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(skillIndex);
            if (designSkill == null)
            {
                continue;
            }

            for (int j = 0; j < designSkill._functionList.Count; j++)
            {
                DesignSkillFunction function = designSkill._functionList[j];
                if ((int)type != function._type)
                {
                    continue;
                }

                // 조건이 0이 아니면서 조건이랑 다를때
                if (0 < function._condition && condition != function._condition)
                {
                    continue;
                }

                resultList.Add(function);
                break;
            }
        }

        return resultList;
    }

    /// <summary>
    /// 스킬 가져오기(아이템)
    /// </summary>
    public static List<DesignSkillFunction> GetSkillByItem(Character character, DesignSkill.eSkill type, int condition = 0)
    {
        // For each slot, enchant level 0 reads the item table row and higher levels read the item
        // enchant row for that level, never both, each taking only the first matching function.
        // The condition defaults to 0, so a call without it sees only unconditional functions.
        List<DesignSkillFunction> resultList = new List<DesignSkillFunction> ();

        #region 장비

        List<Item> tmpCharacterItemList = new List<Item>();
        if (character._itemSlot1 != null)
        {
            tmpCharacterItemList.Add(character._itemSlot1);
        }
        if (character._itemSlot2 != null)
        {
            tmpCharacterItemList.Add(character._itemSlot2);
        }
        if (character._itemSlot3 != null)
        {
            tmpCharacterItemList.Add(character._itemSlot3);
        }
        if (character._itemSlot4 != null)
        {
            tmpCharacterItemList.Add(character._itemSlot4);
        }
        if (character._itemSlot5 != null)
        {
            tmpCharacterItemList.Add(character._itemSlot5);
        }
        
        DesignItem tmpDesignItem = null;
        for (int i = 0; i < tmpCharacterItemList.Count; i++)
        {
            Item tmpItem = tmpCharacterItemList[i];
            if(tmpItem == null)
            {
                continue;
            }
            
            if (tmpItem._enchantLevel == 0)
            {
                // 강화 0단계는 아이템 데이블에서 잡음
                tmpDesignItem = TableManager.Instance.GetDesignItem(tmpItem._designId);
                if (tmpDesignItem != null)
                {
                    for (int j = 0; j < tmpDesignItem._functionList.Count; j++)
                    {
                        DesignSkillFunction function = tmpDesignItem._functionList[j];
                        if ((int)type != function._type)
                        {
                            continue;
                        }

                        // 조건이 0이 아니면서 조건이랑 다를때
                        if (0 < function._condition && condition != function._condition)
                        {
                            continue;
                        }

                        resultList.Add(function);
                        break;
                    }
                }
            }
            else
            {
                // 강화 단계는 강화 테이블에서 잡는다
                DesignItemEnchant designItemEnchant = TableManager.Instance.GetItemEnchant(tmpItem._designId, tmpItem._enchantLevel);

                if (designItemEnchant != null)
                {
                    for (int j = 0; j < designItemEnchant._functionList.Count; j++)
                    {
                        DesignSkillFunction function = designItemEnchant._functionList[j];
                        if ((int)type != function._type)
                        {
                            continue;
                        }

                        // 조건이 0이 아니면서 조건이랑 다를때
                        if (0 < function._condition && condition != function._condition)
                        {
                            continue;
                        }

                        resultList.Add(function);
                        break;
                    }
                }
            }

            // A zero _magicId skips the magic lookup, but the lookup itself is keyed by
            // _magicClientId. Unlike the base and enchant rows, every matching magic function is
            // added, with no break after the first.
            if(tmpItem._magicId == 0)
            {
                continue;
            }

            DesignItemMagic tmpItemMagic = TableManager.Instance.GetItemMagic(tmpItem._magicClientId);
            if(tmpItemMagic == null)
            {
                continue;
            }

            for (int j = 0; j < tmpItemMagic._functionList.Count; j++)
            {
                DesignSkillFunction function = tmpItemMagic._functionList[j];
                if ((int)type != function._type)
                {
                    continue;
                }

                // 조건이 0이 아니면서 조건이랑 다를때
                if (0 < function._condition && condition != function._condition)
                {
                    continue;
                }

                resultList.Add(function);
            }
        }

        #endregion
        

        return resultList;
    }
    
    public override decimal getItemEnchantTotalValue()
    {
        // Sums the enchant levels of all non-null slots, so slots at +3, +0 and +5 give 8.
        decimal result = 0m;
        List<Item> tmpCharacterItemList = new List<Item>();
        if (_itemSlot1 != null)
        {
            tmpCharacterItemList.Add(_itemSlot1);
        }
        if (_itemSlot2 != null)
        {
            tmpCharacterItemList.Add(_itemSlot2);
        }
        if (_itemSlot3 != null)
        {
            tmpCharacterItemList.Add(_itemSlot3);
        }
        if (_itemSlot4 != null)
        {
            tmpCharacterItemList.Add(_itemSlot4);
        }
        if (_itemSlot5 != null)
        {
            tmpCharacterItemList.Add(_itemSlot5);
        }

        for (int i = 0; i < tmpCharacterItemList.Count; i++)
        {
            Item tmpItem = tmpCharacterItemList[i];
            result += tmpItem._enchantLevel;
        }

        return result;
    }

    /// <summary>
    /// Rebuilds the lord slot list from scratch. For each position i from 1 to 5, the skill id
    /// activeSkiiList[i − 1] is matched first against design skill column i, then column i + 5, and
    /// the slot found or 0 is stored. For example, entry 0 equal to _skillList[6] stores 6. The
    /// input needs at least five entries, and the design list is read at indexes up to 10.
    /// </summary>
    public void SetActiveSkillList(List<int> activeSkiiList)
    {
        _lordActiveSkillSlot.Clear();

        DesignCharacter designCharacter = this.getDesignData();
        for (int i = 1; i <= 5; i++)
        {
            if (designCharacter._skillList[i] == activeSkiiList[i - 1])
            {
                _lordActiveSkillSlot.Add(i);
            }
            else if (designCharacter._skillList[i+ 5] == activeSkiiList[i - 1])
            {
                _lordActiveSkillSlot.Add(i + 5);
            }
            else
            {
                _lordActiveSkillSlot.Add(0);
            }
        }
    }

    // 캐릭터 명예의 장식품 가져오기
    public override DesignHonorVestiture GetHonorVestiture(DesignOtherWorld.WorldID world)
    {
        // Each world reads its own stored honor level. A world not listed here keeps level 0 for
        // the lookup. The row is keyed by world, the design's honor vestiture type and that level,
        // and may be null, which every stat getter here checks.
        DesignHonorVestiture honorVestiture = null;
        byte honorVestituteLv = 0;

        if (world == DesignOtherWorld.WorldID.Default)
        {
            honorVestituteLv = _honorVestiture0;
        }
        else if (world == DesignOtherWorld.WorldID.Akeatalos)
        {
            honorVestituteLv = _honorVestiture1;
        }
        else if (world == DesignOtherWorld.WorldID.Grana)
        {
            honorVestituteLv = _honorVestiture2;
        }
        else if (world == DesignOtherWorld.WorldID.Liveruna)
        {
            honorVestituteLv = _honorVestiture3;
        }
        else if (world == DesignOtherWorld.WorldID.EledenMora)
        {
            honorVestituteLv = _honorVestiture4;
        }
        else if (world == DesignOtherWorld.WorldID.Mion)
        {
            honorVestituteLv = _honorVestiture5;
        }

        honorVestiture = TableManager.Instance.GetDesignHonorVestiture(world, getDesignData()._honorVestitureType, honorVestituteLv);
        return honorVestiture;
    }
}
