/// <summary>
/// 튜토리얼 테이블
/// </summary>
public class DesignTutorial
{
    /// <summary>
    /// The values are stored in table data. The other-world entries run from 500 to 506, and Max is
    /// 507.
    /// </summary>
    public enum Group
    {
        None = 0,
        FirstWorld = 1,
        Dungeon = 2,
		DungeonManage = 3,
        FastSearch = 4,
        Search = 5,
        Expedition = 6,
		ExpeditionReturn = 7,
        SearchComplete = 8,
        MonsterDefense = 9,
		FindMonster = 10,
		FindDungeon = 11,
		TownGuide = 12,
		HonorLevelUp = 13,
		Industry = 14,
		CharacterPromotion = 15,
		SearchTurn = 16,
		BattleLose = 17,
		BattleMonster = 18,
		Town = 19,
		DungeonEvent = 20,
		Intro = 21,
		ExtendDungeon = 22,
		FindEssence = 23,
		EssenceDefense = 24,
		CharacterUpgrade = 25,
		CharacterPromotion2 = 26,
		TownExtendAble = 27,
		TownWarning = 28,
		PVP_Open = 29,
		CharacterPromotionCheck = 30,
		FirstEssence = 31,
		DimensionTower_Open = 32,
		DimensionTower = 33,
		SearchReport = 34,
		ExpeditionReward = 35,
		DimensionTower_First = 36,
		DimensionCube_Open = 37,
		DimensionCube = 38,
		DimensionCube_First = 39,
		Union = 40,
		Camp = 41,
		FirstEssenceOld = 42,
		ExpeditionQuick = 43,
		GoOtherWorld_Open = 44,
		GoOtherWorld = 45,
		FirstWorldMap = 46,
		TouchWatchHouse = 47,
		FirstWatchHouse = 48,
		FirstFortress = 49,
		FirstSanctum = 50,
		BattleSkip = 51,
		SuppressorTutorial = 52,
		TouchOtherWorldTown = 53,
		FirstOtherWorldTown = 54,
        FindDungeonFortress = 55,


		/// <summary>
		/// OtherWorld_1 to OtherWorld_5 lie between OtherWorldTutorial and OtherWorldTutorial_END.
		/// Range checks depend on that order.
		/// </summary>
		OtherWorldTutorial = 500,
		OtherWorld_1 = 501,
		OtherWorld_2 = 502,
		OtherWorld_3 = 503,
		OtherWorld_4 = 504,
		OtherWorld_5 = 505,
		OtherWorldTutorial_END = 506,
		Max = 507,
    }

	/// <summary>
	/// None, at 0, hides the dialogue.
	/// </summary>
	public enum DescLocation
	{
		None = 0,
		Top = 1,
		Center = 2,
		Bottom = 3,
	}

    /// <summary>
    /// The values start at 1. A default-initialized field holds 0, which is not a defined position.
    /// </summary>
    public enum CharacterPosition
    {
        Left = 1,
        Right = 2,
		Nothing = 3,
		BossRight = 4,
		MonsterRight = 5,
		MonsterLeft = 6,
	}

	/// <summary>
	/// 그룹
	/// </summary>
	public int _group;
	/// <summary>
	/// 단계
	/// </summary>
	public int _step;
	/// <summary>
	/// 대사 위치(0:Hide 1:상단 2:중앙 3:하단) 
	/// </summary>
	public DescLocation _descLocation;
	/// <summary>
	/// 내용(string)
	/// </summary>
	public int _languageID;
	/// <summary>
	/// 등장할 캐릭터 위치
	/// </summary>
	public CharacterPosition _characterPosition;
	/// <summary>
	/// 캐릭터 크기
	/// </summary>
	public float _characterScale;
	/// <summary>
	/// 캐릭터 이미지(폴더명) 
	/// </summary>
	public string _spineFolder;
	/// <summary>
	/// 캐릭터 이미지(스켈레톤 에니메이션 json 파일명) 
	/// </summary>
	public string _spineData;
	/// <summary>
	/// 캐릭터 이미지(스파인 에니메이션) 
	/// </summary>
	public string _spineAnimation;
	/// <summary>
	/// 캐릭터 이미지(파일명) 
	/// </summary>
	public string _characterImage;
	/// <summary>
	/// 캐릭터 이미지 에니메이션
	/// </summary>
	public string _animation;
	/// <summary>
	/// This is the skin name applied to the character's spine data.
	/// </summary>
	public string _characterSkin;
	/// <summary>
	/// 오브젝트 이름
	/// </summary>
	public string _prefab;
	/// <summary>
	/// 캐릭터 이미지(후면에 표시) 
	/// </summary>
	public bool _isBackground;
	/// <summary>
	/// 화면 터치로 진행 가능 여부
	/// </summary>
	public bool _isTouchScreen;
	/// <summary>
	/// 현재 튜토리얼을 스킵할 수 있는지?
	/// </summary>
	public bool _isSkip;
	/// <summary>
	/// 획득 보상
	/// </summary>
	public int _rewardID;
	/// <summary>
	/// 보상으로 획득할 내용물의 갯수
	/// </summary>
	public int _rewardValue;
	/// <summary>
	/// 이름
	/// </summary>
	public int _name;
	/// <summary>
	/// 탭 순서
	/// </summary>
	public int _tabOrder;
	/// <summary>
	/// 탭 이름
	/// </summary>
	public int _tabName;

	/// <summary>
	/// 웹뷰
	/// </summary>
	public string _webviewLink;
}
