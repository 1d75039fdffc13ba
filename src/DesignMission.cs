/// <summary>
/// One row of the mission design table; a mission belongs to a group and unlocks by step within it.
/// </summary>
public class DesignMission
{
	public int	_id;
	public int	_missionGroupID;
	public int	_step;
	public int	_desc;
	public Condition _missionCondition;
	public int	_missionValue;
	public int	_rewardID;
	public int	_rewardValue;
	public LinkType	_linkType;
	public string	_linkValue;

	/// <summary>
	/// Builds the display text from the localized description. Most conditions format the text with
	/// _missionValue as {0}; the listed ones instead resolve _missionValue to a named row first.
	/// </summary>
	public string GetDesc()
	{
		// These conditions show the description as is, so a {0} in their text stays unformatted.
		if (_missionCondition == Condition.Find_Dungeon ||
			_missionCondition == Condition.Guild_Join ||
			_missionCondition == Condition.Book_Character ||
			_missionCondition == Condition.Book_Monster ||
			_missionCondition == Condition.Book_Dungeon ||
			_missionCondition == Condition.Rumor_Show)
		{
			return TableManager.String(_desc);
		}

		if (_missionCondition == Condition.Honor_LevelUp)
		{
			// Here _missionValue is an honor ID and the text takes name as {0} and sub-name as
			// {1}. A missing row throws when its fields are read.
			DesignHonor honor = TableManager.Instance.GetDesignHonor(_missionValue);
			return string.Format(TableManager.String(_desc), TableManager.String(honor._name), TableManager.String(honor._subName));
		}

		if (_missionCondition == Condition.Ranking_RankUp)
		{
			// The value is cast to byte, so a ranking mode ID above 255 wraps, e.g. 257 becomes 1.
			DesignRankingMode rankingMode = TableManager.Instance.getRankingMode((byte)_missionValue);
			return string.Format(TableManager.String(_desc), TableManager.String(rankingMode._rankName));
		}

		if (_missionCondition == Condition.Intimacy)
		{
			// The value is passed as is and the lookup turns it into the intimacy text.
			return string.Format(TableManager.String(_desc), TableManager.Instance.GetIntimacyString(_missionValue));
		}

		if (_missionCondition == Condition.Dungeon_Remodel)
		{
			// Here _missionValue is a dungeon grade ID, not a count.
			DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(_missionValue);
			return string.Format(TableManager.String(_desc), TableManager.String(dungeonGrade._name));
		}

		if (_missionCondition == Condition.Monster_Catch_Grade)
		{
			// Here _missionValue is a monster grade ID, not a count.
			DesignMonsterGrade monsterGrade = TableManager.Instance.GetMonsterGrade(_missionValue);
			return string.Format(TableManager.String(_desc), TableManager.String(monsterGrade._name));
		}

		// Default: {0} receives the raw target number, e.g. "Win {0} battles" with 5 reads "Win 5
		// battles".
		return string.Format(TableManager.String(_desc), _missionValue);
	}

	/// <summary>
	/// True for conditions whose _missionValue is a target level, grade or ID to reach rather than
	/// a count to accumulate.
	/// </summary>
	public bool IsFixedValue()
	{
		if (_missionCondition == Condition.Dungeon_Remodel ||
			_missionCondition == Condition.Dungeon_LevelUp ||
			_missionCondition == Condition.Town_LevelUp ||
			_missionCondition == Condition.Intimacy ||
			_missionCondition == Condition.Character_Grade ||
			_missionCondition == Condition.Area_Open ||
			_missionCondition == Condition.Character_Upgrade ||
			_missionCondition == Condition.Ranking_RankUp ||
			_missionCondition == Condition.Facility_Upgrade_Level)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Numeric values come from the design table, so existing numbers must not be renumbered.
	/// </summary>
	public enum Condition
	{
		None = 0,
		Search_Complete = 1,
		Battle_Monster = 2,
		Find_Dungeon = 3,
		Battle_MonsterDefense = 4,
		Greeting = 5,
		Dungeon_Change_Monster = 6,
		Dungeon_Change_Character = 7,
		Get_Gold_Report = 8,
		Town_Facility = 9,
		Town_Change_Character = 10,
		New_Area = 11,
		Guild_Join = 12,
		Auction_Buy = 13,
		Book_Character = 14,
		Book_Monster = 15,
		Book_Dungeon = 16,
		Rumor_Show = 17,
		Rumor_Item = 18,
		Ranking_Win = 19,
		Expedition_Win = 20,
		Get_Gold = 21,
		Character_Get = 22,
		Character_Promotion = 23,
		Character_Combine = 24,
		Character_Upgrade = 25,
		Character_Grade = 26,
		Monster_Catch = 27,
		Monster_Catch_Grade = 28,
		Intimacy = 29,
		Area_Open = 30,
		EquipItem_Equip = 31,
		EquipItem_Make = 32,
		EquipItem_Enchant = 33,
		Town_LevelUp = 34,
		Dungeon_LevelUp = 35,
		Dungeon_Remodel = 36,
		Find_Essence = 37,		// 정수 나오는 조건 : 콜로나 사막
		Honor_LevelUp = 38,		// 명예도가 레벨오를때
		Ranking_RankUp = 39,		// 랭킹 모드에서 랭크가 오를때
		Item_Make = 40,		// 아이템을 만들때
		Scroll_Make = 41,          // 스크롤을 만드는 조건(mission_id:163,2709)
		HonorInfo_Show = 42,		// 명예도 확인하기
		Dungeon_Occupy = 43,		//던전 점령도가 오를때		
		Town_Change_Name = 44,          // 촌장이름 바꾸기
		Ranking_Reward_Day = 45,
		Auction_SELL = 46,		// 경매등록 하는 조건
		Facility_Upgrade= 47,		// 건물 업그레이드 조건
		Town_Facility_Production = 48,	// 마을시설당 특정갯수이상 생산
		GeneralStore_Leave = 49,	// 잡화점에서 아이템사거나 안사고 나가면됨
		Skill_Enchant = 50,		// 스킬 강화하기.
		Pub_Refresh = 51,		// 주막 갱신하기.
		Monster_Enchant = 52,		//몬스터 강화하기
		Search_30_Turn = 53,		//30턴 짜리 수색 보상받기
		Dungeon_Get_Grade_3 = 54,	//공적 3즘따기
		Search_Immediately = 55,	//즉시 수색 하기
		Dungeon_Close = 56,		// 점령도가 모두 떨어지면 된다.
		Ranking_Reward_Week = 57,	// 주차 보상받기
		Battle_Boss = 58,		//보스몹 토벌하기
		Inventory_Character_Extend = 59,	// 캐릭터 가방 늘리기
		Inventory_Monster_Extend = 60,		// 몬스터 가방 늘리기
		Inventory_Item_Extend = 61,		// 아이템 가방 늘리기
		Search_Popup_Show = 62,			// 수색팝업 열기.
		Find_Boss_Monster = 63,			// 시크릿몹 보상처리 TutorialMissionSystem에 세팅해줌..
		Get_Boss_Reward = 64,			// 보스 처치보상 받기.
		Get_Boss_Reward_Up_2 = 65,		// 보스 처치보상 1차강화받기.
		Enchant_Character = 66,			// 캐릭터 강화하기.		newMission_value는 목표값
		Enchant_Character_2 = 67,		// 캐릭터 강화하기 2레벨 이상.
		Enchant_Character_5 = 68,		// 캐릭터 강화하기 5레벨 이상.
		Enchant_Character_8 = 69,		// 캐릭터 강화하기 8레벨 이상.
		Enchant_Monster_5 = 70,			// 몬스터 강화하기 5레벨.
		Enchant_Monster_7 = 71,			// 몬스터 강화하기 7레벨.
		Enchant_Monster_10 = 72,		// 몬스터 강화하기 10레벨.
		Dungeon_Get_Grade_5 = 73,		//공적 5즘따기
		Facility_Upgrade_Level = 74,		//건물 레벨업하기
		Facility_Upgrade_Up_10 = 75,		//건물 레벨업 10회 달성

        Play_DimensionTower = 76,       //차원 타워 도전
        Play_DimensionCube = 77,        //차원 큐브 도전
        Play_Ranking = 78,              //랭킹던전 도전

		OtherWorld_MonsterBattle = 79,		// 타겟전투몬스터 처치

		Item_Magic = 80,                    //아이템 매직
		Enchant_Item_5 = 81,		// 장비 강화하기 5레벨 이상.
		Enchant_Item_10 = 82,		// 장비 강화하기 10레벨 이상.
		Enchant_Character_10 = 83,  //캐릭터 강화 10회 달성
		Clear_DimensionCube_3 = 84, //차원 큐브 3스탭 클리어
		Clear_DimensionCube_4 = 85, //차원 큐브 4스탭 클리어
		ConstructWorldCamp = 86,
		Dungeon_Nagotiate	=87,	//던전 협상 성공
		Show_Ads=88, // 광고보기
		Fortress_Find = 89,	// 요새 발견하기
		Fortress_Reward = 90,	// 요새 공략 보상받기
		Battle_Friend = 91,	// 친구 토벌하기
		Battle_Friend_Win = 92,	// 친구 토벌 승리하기
	}

	public enum LinkType
	{
		None = 0,
		Popup = 1,
		Scene = 2,
		Tutorial = 3,
	}

	public enum PopupLinkType
	{
		None = 0,
		Pvp = 1,
		FastSearch = 2,
		Scroll_Shop = 3,
		Inventory_Character = 4,
		Inventory_Monster = 5,
		Inventory_Item = 6,
		Character_Combine = 7,
		Search = 8,			
		DungeonManage = 9,
		Auction_Sell = 10,
		Guild = 11,	
		Industry = 12,
		Expedition = 13,
		Rumor = 14,
		Pub = 15,		
		Auction_State = 16,
		Auction_Buy = 17,
		Collection = 18,
	}
}
