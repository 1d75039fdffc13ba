using System.Collections.Generic;

#region VECTOR STRUCT
/// <summary>
/// Holds a pair of decimal values.
/// </summary>
public struct DecimalVector2
{
    public decimal x, y;

    public DecimalVector2(decimal _x, decimal _y)
    {
        x = _x;
        y = _y;
    }
}
#endregion VECTOR STRUCT

#region DESIGN TABLE
public class DesignGameConfig		// 게임설정
{
	public string _name;		// 설정명
	public string _value;		// 값
};

public class DesignGuildVote		// 길드 투표
{
	public int _day;		// 일
	public int _rate;		// 율
};

public class DesignLanguage		// 언어
{
	public int _index;		// 인덱스
	public string _string;		// 문자열

	public string GetString()
	{
		return _string;
	}
};

public class DesignMonster		// 몬스터
{
    public enum BossType
    {
        None = 0,
        WorldBoss = 1,
        CubeBoss = 2,
        OtherWorldBoss = 3,
        FieldBoss = 4,

        size = 10,
    }
    // Skill slots of a monster: SLOT_1 to SLOT_5 are the active skills, SLOT_BASE (6) the base skill.
    public enum eSlot
    {
        SLOT_1 = 1,
        SLOT_2 = 2,
        SLOT_3 = 3,
        SLOT_4 = 4,
        SLOT_5 = 5,
        SLOT_BASE = 6,
    }
    public int _index;		// 인덱스
    public int _name;		// 이름
    public int _grade;		// 품질
    public byte _fightType;    // 전투 유형
    public int _attribute;		// 속성
    public int _attributeStat;		// 속성 능력치
    public int _salePrice;		// 판매 가격
    public int _level;		// 레벨
    public int _honorLevel;     // 명예레벨
    public int _invasionSeed;   // 침범 씨앗
    public int _nature;		// 성격
    public int _size;		// 크기
    public int _type;		// 유형
    public int _camp;		// 진영
    public int _popularSeed;		// 인기 씨앗
    public int _intimacyPlus;		// 친밀도 가중치
    public int _attackType;		// 근거리/원거리
    public int _hp;		// 체력
    public int _attack;
    public int _attack_p;		// 물리 공격력
    public int _attack_m;		// 마법 공격력
    public int _defense;		// 방어력
    public int _moveSpeed;		// 이동 속도
    public float _attackSpeed;		// 공격 속력
    public int _attackDistance;		// 공격 사정거리
    public int _criticalChance;		// 치명타 확률
    public int _criticalDamage;		// 치명타 피해량
    public int _baseSkill;		// 기초 스킬
    public int _skill1;		// 스킬1(능력)
    public int _skill2;		// 스킬2(능력)
    public int _skill3;		// 스킬3(능력)
    public int _skill4;		// 스킬4(능력)
    public int _skill5;		// 스킬5(능력)
    public Dictionary<int, int> _likeList = new Dictionary<int, int>();
    public Dictionary<int, int> _dislikeList = new Dictionary<int, int>();
    public List<int> _skillList = new List<int>();
    public Dictionary<int, int> _adventurerList = new Dictionary<int, int>();     // 접근 가능한 용사
    public Dictionary<int, int> _strikeItemList = new Dictionary<int, int>();     // 드랍 가능한 아이템
    public Dictionary<int, int> _popularAdventurerList = new Dictionary<int, int>();     // 인기 용사
    public List<int> _friendMonsterList = new List<int>();     // 친한 몹

    public string _spineFolder;                
    public string _spineData;                  
    public string _folder;                          // 오브젝트 이미지 폴더
    public string _atlas;                           // 이미지 아틀라스
    public string _image;		// 이미지 파일명
    public int _monsterSize;		// 몬스터 크기
    public float _effectSize;		// 이펙트 크기
    public int _capturePercentage;		// 포획 퍼센테이지
    public int _reCapturePercentage;		// 재포획 퍼센테이지
    public BossType _isBoss;
    
    public int _presentItemType;		// 선호 아이템유형(PresentItemCategoryType_)
    public int _presentItemValue;		// 선호 아이템유형 값
    public int _maxAdventurerValue;		// 최대 동료 값
    public int _maxAdventurerPopularValue;		// 최대 인기인원 값
    public byte _enchantLevel;             //강화 레벨
    public byte _skillLevel;               //스킬레벨

    public int _rewardMonster;
    public bool _isAlbum;
    public short _skipBattle;
    public int _winRewardType;
    public int _winRewardValue;
    public int _needExploreSearch; 
    
    public Dictionary<int ,int> _needFightItemList = new Dictionary<int, int>();    // 전에 싸워서 이겨야 하는 조건 리스트
    public Dictionary<int, int> _winRewardCharacter = new Dictionary<int, int>();   // 이겼을때 캐릭터에 따른 추가보상 퍼센트
    public List<int> _captureBattleSkillList = new List<int>();

    /// <summary>
    /// Returns the extra reward percentage for a character, or 0 if that character has none.
    /// </summary>
    public int GetWinRewardCharacterBonus(int characterId)
    {
        if (!_winRewardCharacter.ContainsKey(characterId))
            return 0;

        return _winRewardCharacter[characterId];
    }
};

/// <summary>
/// _day1 to _day14 and the 14-element _day array describe the same turns. Indexes 0..13 of the
/// array match turns 1..14.
/// </summary>
public class DesignMonsterCondition		// 조합_초기값
{
    public int _index;	// 인덱스
    public int _day1;       // 1턴
    public int _day2;       // 2턴
    public int _day3;		// 3턴
    public int _day4;       // 4턴
    public int _day5;       // 5턴
    public int _day6;       // 6턴
    public int _day7;       // 7턴
    public int _day8;		// 8턴
    public int _day9;       // 9턴
    public int _day10;      // 10턴
    public int _day11;      // 11턴
    public int _day12;		// 12턴
    public int _day13;      // 13턴
    public int _day14;      // 14턴

    public int[] _day = new int[14];
};
#endregion DESIGN TABLE
