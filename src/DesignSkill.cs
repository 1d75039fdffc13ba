using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 스킬-기능 테이블
/// </summary>
public class DesignSkillFunction
{
	/// <summary>
	/// 스킬 타입
	/// </summary>
	public int _type;
	/// <summary>
	/// 스킬 조건
	/// </summary>
	public int _condition;
	/// <summary>
	/// 스킬 적용 값
	/// </summary>
	public int _value;

	/// <summary>
	/// Tells getValue whether _value is stored scaled by 10000. Types not listed, including
	/// stat_mobility, fall through to false and are read
	/// as whole numbers.
	/// </summary>
	public bool IsDecimal()
	{
		switch (_type)
		{
			// Ratio, time, chance and price types are stored as 10000ths.
			case (int)DesignSkill.eSkill.battle_stat_move_speed_ratio :
			case (int)DesignSkill.eSkill.battle_stat_attack_speed_ratio :
			case (int)DesignSkill.eSkill.battle_stat_attack_distance_ratio :
			case (int)DesignSkill.eSkill.battle_stat_critical_chance_ratio :
			case (int)DesignSkill.eSkill.battle_stat_critical_damage_ratio :
			case (int)DesignSkill.eSkill.explore_time :
			case (int)DesignSkill.eSkill.explore_time_condition :
			case (int)DesignSkill.eSkill.explore_time_condition_worldgroup :
			case (int)DesignSkill.eSkill.explore_monster :
			case (int)DesignSkill.eSkill.explore_monster_condition_worldgroup :
			case (int)DesignSkill.eSkill.explore_monster_condition_worldtype :
			case (int)DesignSkill.eSkill.explore_dungeon :
			case (int)DesignSkill.eSkill.explore_dungeon_condition_worldgroup :
			case (int)DesignSkill.eSkill.explore_dungeon_condition_worldtype :
			case (int)DesignSkill.eSkill.explore_item :
			case (int)DesignSkill.eSkill.explore_essence :
			case (int)DesignSkill.eSkill.explore_essence_condition_worldgroup :
			case (int)DesignSkill.eSkill.explore_essence_condition_worldtype :
			case (int)DesignSkill.eSkill.explore_essence_condition_essencetype :
			case (int)DesignSkill.eSkill.deploy_facility :
			case (int)DesignSkill.eSkill.deploy_facility_profit :
			case (int)DesignSkill.eSkill.deploy_facility_condition :
			case (int)DesignSkill.eSkill.deploy_facility_profit_condition :
			case (int)DesignSkill.eSkill.deploy_dungeon_item_condition_itemdetailtype :
			case (int)DesignSkill.eSkill.deploy_dungeon_count_condition_attribute :
			case (int)DesignSkill.eSkill.deploy_dungeon_reservesRemain_decrease_all :
			case (int)DesignSkill.eSkill.deploy_dungeon_reservesRemain_decrease :
			case (int)DesignSkill.eSkill.deploy_essence_production_count_condition :
			case (int)DesignSkill.eSkill.deploy_essence_production_time_condition :
			case (int)DesignSkill.eSkill.deploy_essence_production_accum_condition :
			case (int)DesignSkill.eSkill.deploy_guardpost_explorepost_condition :
			case (int)DesignSkill.eSkill.special_facility_explore_monster_seed_condition :
			case (int)DesignSkill.eSkill.special_facility_explore_item_condition :
			case (int)DesignSkill.eSkill.special_facility_boss_item_seed_condition :
			case (int)DesignSkill.eSkill.dimension_attack :
			case (int)DesignSkill.eSkill.dimensionCube_attack :
			case (int)DesignSkill.eSkill.worldboss_attack :
			case (int)DesignSkill.eSkill.dimension_defense :
			case (int)DesignSkill.eSkill.dimensionCube_defense :
			case (int)DesignSkill.eSkill.worldboss_defense :
			case (int)DesignSkill.eSkill.battle_increase_damage_monsterType :
			case (int)DesignSkill.eSkill.special_facility_newboss_rage_condition :
			return true;
			// These types return false explicitly. The result is the same as the default; the list
			// only records that these were classified on purpose.
			case (int)DesignSkill.eSkill.stat_all :
			case (int)DesignSkill.eSkill.stat_battle :
			case (int)DesignSkill.eSkill.stat_explore :
			case (int)DesignSkill.eSkill.stat_deploy :
			case (int)DesignSkill.eSkill.stat_attack :
			case (int)DesignSkill.eSkill.stat_attack_m :
			case (int)DesignSkill.eSkill.stat_defense :
			case (int)DesignSkill.eSkill.stat_hp :
			case (int)DesignSkill.eSkill.stat_lucky :
			case (int)DesignSkill.eSkill.stat_search :
			case (int)DesignSkill.eSkill.stat_produce :
			case (int)DesignSkill.eSkill.stat_excavate :
			case (int)DesignSkill.eSkill.stat_transport :
			case (int)DesignSkill.eSkill.attribute_red :
			case (int)DesignSkill.eSkill.attribute_blue :
			case (int)DesignSkill.eSkill.attribute_green :
			case (int)DesignSkill.eSkill.attribute_white :
			case (int)DesignSkill.eSkill.attribute_black :
			case (int)DesignSkill.eSkill.attribute1_sum_attk :
			case (int)DesignSkill.eSkill.attribute2_sum_attk :
			case (int)DesignSkill.eSkill.attribute3_sum_attk :
			case (int)DesignSkill.eSkill.attribute4_sum_attk :
			case (int)DesignSkill.eSkill.attribute5_sum_attk :
			case (int)DesignSkill.eSkill.attribute6_sum_attk :
			case (int)DesignSkill.eSkill.attribute7_sum_attk :
			case (int)DesignSkill.eSkill.attribute8_sum_attk :
			case (int)DesignSkill.eSkill.attribute9_sum_attk :
			case (int)DesignSkill.eSkill.attribute10_sum_attk :
			case (int)DesignSkill.eSkill.attribute11_sum_attk :
			case (int)DesignSkill.eSkill.attribute12_sum_attk :
			case (int)DesignSkill.eSkill.attribute13_sum_attk :
			case (int)DesignSkill.eSkill.attribute14_sum_attk :
			case (int)DesignSkill.eSkill.attribute15_sum_attk :
			case (int)DesignSkill.eSkill.attribute16_sum_attk :
			case (int)DesignSkill.eSkill.attribute17_sum_attk :
			case (int)DesignSkill.eSkill.attribute18_sum_attk :
			case (int)DesignSkill.eSkill.attribute19_sum_attk :
			case (int)DesignSkill.eSkill.attribute20_sum_attk :
			case (int)DesignSkill.eSkill.attribute1_sum_def :
			case (int)DesignSkill.eSkill.attribute2_sum_def :
			case (int)DesignSkill.eSkill.attribute3_sum_def :
			case (int)DesignSkill.eSkill.attribute4_sum_def :
			case (int)DesignSkill.eSkill.attribute5_sum_def :
			case (int)DesignSkill.eSkill.attribute6_sum_def :
			case (int)DesignSkill.eSkill.attribute7_sum_def :
			case (int)DesignSkill.eSkill.attribute8_sum_def :
			case (int)DesignSkill.eSkill.attribute9_sum_def :
			case (int)DesignSkill.eSkill.attribute10_sum_def :
			case (int)DesignSkill.eSkill.attribute11_sum_def :
			case (int)DesignSkill.eSkill.attribute12_sum_def :
			case (int)DesignSkill.eSkill.attribute13_sum_def :
			case (int)DesignSkill.eSkill.attribute14_sum_def :
			case (int)DesignSkill.eSkill.attribute15_sum_def :
			case (int)DesignSkill.eSkill.attribute16_sum_def :
			case (int)DesignSkill.eSkill.attribute17_sum_def :
			case (int)DesignSkill.eSkill.attribute18_sum_def :
			case (int)DesignSkill.eSkill.attribute19_sum_def :
			case (int)DesignSkill.eSkill.attribute20_sum_def :
			case (int)DesignSkill.eSkill.deploy_newessence_stat_condition :
			return false;
		}
		return false;
	}

	/// <summary>
	/// Converts the stored integer for display or use. A decimal type with _value 1500 gives 0.15,
	/// while a whole-number type with _value 1500 gives 1500.
	/// </summary>
	public double getValue()
	{
		if (IsDecimal())
		{
            // The 10000d literal forces double division. Integer division would truncate 1500 /
            // 10000 to 0.
            return _value / 10000d;
		}
		return _value;
	}
}

/// <summary>
/// 스킬 테이블
/// </summary>
public class DesignSkill
{
	/// <summary>
	/// Strength of the screen shake on hit. None means no shake.
	/// </summary>
	public enum HitShaking
	{
		None = 0,
		Level_1 = 1,
		Level_2 = 2,
		Level_3 = 3,
	}

	/// <summary>
	/// What happens to a tomb when the skill changes it. SummonDestroy is the only action defined.
	/// </summary>
	public enum TombType
	{
		None = 0,
		SummonDestroy = 1,
	}

	// Fight type (_fightType) of the attacker, 1 to 5 as in the fight type filters.
	public enum FightType
	{
		FIGHT_TYPE_1 = 1,
		FIGHT_TYPE_2 = 2,
		FIGHT_TYPE_3 = 3,
		FIGHT_TYPE_4 = 4,
		FIGHT_TYPE_5 = 5,
	}

	/// <summary>
	/// The numeric values are what the data tables store. Renumbering breaks loaded skills and the
	/// case lists in IsDecimal.
	/// </summary>
	public enum eSkill
	{
		//스텟
		stat_all = 1,												//모든 능력치 강화
		stat_battle = 11,											//전투 능력치 강화
		stat_explore = 12,											//탐사 능력치 강화
		stat_deploy = 13,											//배치 능력치 강화
		stat_attack = 21,											//토지권 파견시 공격력 증가
		stat_attack_m = 22,											//채굴권 파견시 공격력 증가
		stat_defense = 23,											//광산권 파견시 방어력 증가
		stat_hp = 24,												//수비권 파견시 체력 증가
		stat_mobility = 25,											//이동권 파견시 이동력 증가
		stat_lucky = 26,											//운 증가
		stat_search = 27,											//수색권 파견시 수색력 증가
		stat_produce = 28,											//생산권 파견시 생산력 증가
		stat_excavate = 29,											//굴착권 파견시 굴착력 증가
		stat_transport = 30,										//운송권 파견시 운송력 증가

		//전투용 스텟
		battle_stat_move_speed_ratio = 101,							//전투용 기본 스테이터스 이동 속도 ○○○% 증가
		battle_stat_attack_speed_ratio = 102,						//전투용 기본 스테이터스 공격 속도 ○○○% 증가
		battle_stat_attack_distance_ratio = 103,					//전투용 기본 스테이터스 공격 사거리 ○○○% 증가
		battle_stat_critical_chance_ratio = 104,					//전투용 기본 스테이터스 치명타 확률 ○○○% 증가
		battle_stat_critical_damage_ratio = 105,					//전투용 기본 스테이터스 치명타 대미지 ○○○% 증가

		//속성 전용 스킬
		attribute_red = 121,										//레드 캐릭터 보유시 전투력 강화
		attribute_blue = 122,										//블루 캐릭터 보유시 전투력 강화
		attribute_green = 123,										//그린 캐릭터 보유시 전투력 강화
		attribute_white = 124,										//화이트 캐릭터 보유시 전투력 강화
		attribute_black = 125,										//블랙 캐릭터 보유시 전투력 강화

		//1차 던전, 2차 던전 공격력 증가
		dimension_attack = 131,										//1차원 던전 파견 부대의 전투력 ○○○% 증가
		dimensionCube_attack = 132,									//2차원 큐브 파견 부대의 전투력 ○○○% 증가
		worldboss_attack = 133,										//세계수 파견 부대의 전투력 ○○○% 증가

		//1차 던전, 2차 던전 방어력 증가
		dimension_defense = 141,									//1차원 던전 방어 부대의 전투력 ○○○% 증가
		dimensionCube_defense = 142,								//2차원 큐브에 방어 부대의 전투력 ○○○% 증가
		worldboss_defense = 143,									//세계수에 방어 부대의 전투력 ○○○% 증가

		/// <summary>
		/// This is one of the decimal types, so its value is read as 10000ths.
		/// </summary>
		battle_increase_damage_monsterType = 151,					//특정 몬스터가 입힌 대미지 ○○○% 증가

		//속성 부대 공격력 합계 보너스
		attribute1_sum_attk = 161,
		attribute2_sum_attk = 162,
		attribute3_sum_attk = 163,
		attribute4_sum_attk = 164,
		attribute5_sum_attk = 165,
		attribute6_sum_attk = 166,
		attribute7_sum_attk = 167,
		attribute8_sum_attk = 168,
		attribute9_sum_attk = 169,
		attribute10_sum_attk = 170,
		attribute11_sum_attk = 171,
		attribute12_sum_attk = 172,
		attribute13_sum_attk = 173,
		attribute14_sum_attk = 174,
		attribute15_sum_attk = 175,
		attribute16_sum_attk = 176,
		attribute17_sum_attk = 177,
		attribute18_sum_attk = 178,
		attribute19_sum_attk = 179,
		attribute20_sum_attk = 180,

		//속성 부대 방어력 합계 보너스
		attribute1_sum_def = 181,
		attribute2_sum_def = 182,
		attribute3_sum_def = 183,
		attribute4_sum_def = 184,
		attribute5_sum_def = 185,
		attribute6_sum_def = 186,
		attribute7_sum_def = 187,
		attribute8_sum_def = 188,
		attribute9_sum_def = 189,
		attribute10_sum_def = 190,
		attribute11_sum_def = 191,
		attribute12_sum_def = 192,
		attribute13_sum_def = 193,
		attribute14_sum_def = 194,
		attribute15_sum_def = 195,
		attribute16_sum_def = 196,
		attribute17_sum_def = 197,
		attribute18_sum_def = 198,
		attribute19_sum_def = 199,
		attribute20_sum_def = 200,

		//야외 탐사
		explore_time = 201,										//야외 탐사 종류 상관없이 탐사 시간 ○○○% 단축
		explore_time_condition = 211,							//조건을 만족하는 야외 탐사 종류만 탐사 시간 ○○○% 단축
		explore_time_condition_worldgroup = 212,						//조건을 만족하는 세계만 탐사 시간 ○○○% 단축

		explore_monster = 221,									//몬스터 종류 상관없이  야외 탐사 시 몬스터를 발견할 확률 ○○○% 증가
		explore_monster_condition_worldgroup = 222,						//조건을 만족하는 세계만 야외 탐사 시 몬스터를 발견할 확률 ○○○% 증가
		explore_monster_condition_worldtype = 223,						//조건을 만족하는 세계 타입만 야외 탐사 시 몬스터를 발견할 확률 ○○○% 증가

		explore_dungeon = 231,									//던전 종류 상관없이 야외 탐사 시 던전을 발견할 확률 ○○○% 증가
		explore_dungeon_condition_worldgroup = 232,						//조건을 만족하는 세계만 야외 탐사 시 던전을 발견할 확률 ○○○% 증가
		explore_dungeon_condition_worldtype = 233,						//조건을 만족하는 세계 타입만 야외 탐사 시 던전을 발견할 확률 ○○○% 증가

		explore_item = 241,										//아이템을 발견할 확률 ○○○% 증가

		explore_essence = 251,									//야외탐사중 열매 발견율 증가
		explore_essence_condition_worldgroup = 252,						//조건을 만족하는 세계만 야외 탐사 시 열매를 발견할 확률 ○○○% 증가
		explore_essence_condition_worldtype = 253,						//조건을 만족하는 세계 타입만 야외 탐사 시 열매를 발견할 확률 ○○○% 증가
		explore_essence_condition_essencetype = 261,						//특정 열매 종류만 야외 탐사 시 열매를 발견할 확률 ○○○% 증가

		//시설 배치
		deploy_facility = 311,									//시설 종류 상관없이 시설 가격 ○○○% 감소
		deploy_facility_profit = 321,								//시설 매물 가격 ○○○% 증가
		deploy_facility_condition = 331,								//조건을 만족하는 시설 가격 ○○○% 감소
		deploy_facility_profit_condition = 341,							//조건을 만족하는 시설 매물 가격 ○○○% 증가

		deploy_dungeon_item_condition_itemdetailtype = 351,				//던전에서 유물 운영시 유물을 분류에 따라 ○○○% 확률로 유물을 획득
		deploy_dungeon_count_condition_attribute = 361,					//던전 운영에 특정 속성 몬스터가 참가해 있을 때 추가 획득 확률 ○○○% 증가
		deploy_dungeon_reservesRemain_decrease_all = 366,					//발견한 모든 던전의 소멸 시간 ○○○% 증가
		deploy_dungeon_reservesRemain_decrease = 367,						//발견한 던전의 소멸 시간 ○○○% 증가 (특정 던전)

		deploy_essence_production_count_condition = 371,					//열매 생산(횟수 조건)
		deploy_essence_production_time_condition = 381,					//열매 생산(시간 조건)
		deploy_essence_production_accum_condition = 391,					//열매 생산(누적 조건)

		deploy_guardpost_explorepost_condition = 401,					//전초기지 영역권에 탐사기지가 건설되어 있을 경우 효과 증가

		/// <summary>
		/// This is a stat type, so its value is a whole number even though its text speaks of a
		/// percent.
		/// </summary>
		deploy_newessence_stat_condition = 411,							//해당 종류의 열매 생산 기능이 있을 경우 신규 열매 생산 속도 ○○○% 증가

		//특수시설 스킬                                       
		special_facility_explore_monster_seed_condition = 431,			//몬스터로 부터 얻은 조각 관련 효과
		special_facility_explore_item_condition = 432,					//야외탐사 시 발견한 아이템 관련 효과
		special_facility_boss_item_seed_condition = 433,					//임무에서 발견한 아이템 관련 효과

		special_facility_newboss_rage_condition = 434,					//신규 보스 관련 효과
	}

	public int _index;
	public byte _level;
	public int _name;
	/// <summary>
	/// 이미지 폴더
	/// </summary>
	public string _folder;
	/// <summary>
	/// 이미지 Atlas
	/// </summary>
	public string _atlas;
	/// <summary>
	/// 이미지 image
	/// </summary>
	public string _image;
	/// <summary>
	/// 배경 폴더
	/// </summary>
	public string _backFolder;
	/// <summary>
	/// 배경 Atlas
	/// </summary>
	public string _backAtlas;
	/// <summary>
	/// 배경 image
	/// </summary>
	public string _backImage;
	/// <summary>
	/// The fields below come straight from the skill table row. The parallel lists must have
	/// matching lengths where they are read together.
	/// </summary>
	public bool _attackSpeedOn;
	public int _attackCountUp;
	public int _hitCount;
	/// <summary>
	/// 전투 함수 설명 텍스트
	/// </summary>
	public int _fightFunctionDescription;
	public string _actionAnimation;
	public HitShaking _hitShaking;
	public bool _resetAttackSpeed;
	public float _delay;
	public float _coolTime;
	public short _activeCount;
	public string _changeFeature;
	public string _changeFeatureAnimation;
	public TombType _changeTomb;
	public List<DesignSkillFunction> _functionList = new List<DesignSkillFunction>();
	public List<int> _fightFunctionList = new List<int>();
	/// <summary>
	/// These are format arguments for the _fightFunctionDescription string, in {0}, {1} order.
	/// </summary>
	public List<float> _fightFunctionDescriptionValueList = new List<float>();
	public List<byte> _battleTypeList = new List<byte>();
	/// <summary>
	/// Parallel to _conditionValueList. CheckAdditionSkill skips both lists when their counts
	/// differ.
	/// </summary>
	public List<short> _conditionList = new List<short>();
	public List<float> _conditionValueList = new List<float>();
	/// <summary>
	/// Parallel to _activeConditionValueList, with the same count rule.
	/// </summary>
	public List<short> _activeConditionList = new List<short>();
	public List<float> _activeConditionValueList = new List<float>();
	public List<int> _resetTargetList = new List<int>();
	public List<int> _needItemTypeList = new List<int>();
	public List<int> _needItemValueList = new List<int>();

	/// <summary>
	/// Joins the ability text and the fight text. A newline is inserted only when both are present,
	/// so neither can start with a blank line.
	/// </summary>
	public string FunctionDescription()
	{
		string description = getFunctionDescription();
		// A value of 0 or below means there is no fight description string.
		if (_fightFunctionDescription > 0)
		{
			string format = description.Length > 0 ? "\n {0}" : "{0}";
			description += string.Format(format, getFightFunctionDescription());
		}
		return description;
	}

	/// <summary>
	/// Ids with no table row are dropped silently, so the result can be shorter than
	/// _fightFunctionList.
	/// </summary>
	public List<DesignFightFunction> getFightFunction()
	{
		List<DesignFightFunction> result = new List<DesignFightFunction>();
		foreach (int fightFunctionId in _fightFunctionList)
		{
			DesignFightFunction fightFunction = TableManager.Instance.GetDesignFightFunction(fightFunctionId);
			if (fightFunction != null)
			{
				result.Add(fightFunction);
			}
		}
		return result;
	}

	public string getFightFunctionDescription()
	{
		// The string's placeholders must not exceed the number of entries in
		// _fightFunctionDescriptionValueList, or string.Format throws.
		return string.Format(TableManager.String(_fightFunctionDescription), getFightFunctionValue());
	}

	private object[] getFightFunctionValue()
	{
		object[] values = new object[_fightFunctionDescriptionValueList.Count];
		for (int i = 0; i < values.Length; i++)
		{
			// Values are turned into text with the default float ToString, so 1.5f becomes "1.5".
			values[i] = _fightFunctionDescriptionValueList[i].ToString();
		}
		return values;
	}

	public string getFunctionDescription()
	{
		return TableManager.Instance.GetEquipAbilityLanguage(this);
	}

	/// <summary>
	/// A list containing 0 matches every battle type. An empty list matches none.
	/// </summary>
	public bool IsValidBattleType(byte battleType)
	{
		// 0이면 모든 전투 타입에 적용
		return _battleTypeList.Contains(0) || _battleTypeList.Contains(battleType);
	}

	/// <summary>
	/// Returns false only when a condition coded 14 through 17 names a monster id that is not in
	/// monsterIds. All other codes are ignored.
	/// </summary>
	public bool CheckAdditionSkill(List<int> monsterIds)
	{
		// Active conditions are checked before general conditions. Both lists must pass.
		List<short>[] conditionLists = { _activeConditionList, _conditionList };
		List<float>[] conditionValueLists = { _activeConditionValueList, _conditionValueList };

		for (int listIndex = 0; listIndex < conditionLists.Length; listIndex++)
		{
			List<short> conditions = conditionLists[listIndex];
			List<float> conditionValues = conditionValueLists[listIndex];

			// With no conditions or no monsters, this list imposes nothing, so an empty monsterIds
			// always yields true.
			if (conditions.Count <= 0 || monsterIds.Count <= 0)
				continue;
			// A malformed row with mismatched counts is skipped rather than failing the skill.
			if (conditions.Count != conditionValues.Count)
				continue;

			for (int i = 0; i < conditions.Count; i++)
			{
				short condition = conditions[i];
				bool isMonsterCondition = condition >= 14 && condition <= 17;
				// The float value is truncated to an int id, so it must hold a whole number.
				if (isMonsterCondition && !monsterIds.Contains((int)conditionValues[i]))
				{
					return false;
				}
			}
		}
		return true;
	}
}
