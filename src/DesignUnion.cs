/// <summary>
/// One union perk and the condition that unlocks it.
/// </summary>
public class DesignUnion
{
	public enum Condition
	{
		None								= 0,
		Search_Complete						= 1,  
		Battle_Monster						= 2,	
		Find_Dungeon						= 3,
		Battle_MonsterDefense				= 4,
		Greeting							= 5,	
		Dungeon_Change_Monster				= 6,	
		Dungeon_Change_Character			= 7,	
		Get_Gold_Report						= 8,	
		Town_Facility						= 9,
		Town_Change_Character				= 10,	
		New_Area							= 11,	
		Guild_Join							= 12,
		Auction_Buy							= 13,	
		Book_Character						= 14,	
		Book_Monster						= 15,	
		Book_Dungeon						= 16,	
		Rumor_Show							= 17,		//루머쇼
		Rumor_Item							= 18,		//루머아이템
		Ranking_Win							= 19,		//랭킹전 우승	
		Expedition_Win						= 20,		//원정 우승
		Get_Gold							= 21,		//골드 획득
		Character_Get						= 22,		//용병 획득
		Character_Promotion					= 23,		//용병 승급
		Character_Combine					= 24,		//용병 조합
		Character_Upgrade					= 25,		//용병 성장
		Character_Grade						= 26,		//용병 획득
		Monster_Catch						= 27,		//몬스터 포획
		Monster_Catch_Grade					= 28,		//몬스터 포획
		Intimacy							= 29,		//개척도 획득
		Area_Open							= 30,		//지역 개척 성공
		EquipItem_Equip						= 31,		//장비 장착 
		EquipItem_Make						= 32,		//장비 제작
		EquipItem_Enchant					= 33,		//장비 강화
		Town_LevelUp						= 34,		//본부 레벨 업
		Dungeon_LevelUp						= 35,		//던전 레벨 업
		Dungeon_Remodel						= 36,		//던전 개조
		Essence_Production_Take				= 37,		//정수 생산
		Honor_LevelUp						= 38,		//명예도 레벨 업
		Ranking_RankUp						= 39,		//랭킹 랭크 승급
		Item_Make							= 40,		//아이템 제작
		Scroll_Make							= 41,		//스토리 제작
		HonorInfo_Show						= 42,		//명예도 상세 확인
		Dungeon_Occupy						= 43,		//던전 점령
		Town_Change_Name					= 44,		//본부 촌장 이름 변경
		Ranking_Reward_Day					= 45,		//랭킹 일일보상 받기
		Auction_SELL						= 46,		//경매 등록하기
		Facility_Upgrade					= 47,		//마을 건물 업그레이드
		Town_Facility_Production			= 48,		//본부 생산시설 관련(mission_value=몇개를지었는지, newMission_value=목표값, mission_type=48)
		GeneralStore_Leave					= 49,		//잡화점 나가면 완료
		Skill_Enchant						= 50,		//스킬 강화하기.
		Pub_Refresh							= 51,		//주막 갱신하기.
		Monster_Enchant						= 52,		//몬스터 강화하기
		Search_30_Turn						= 53,		//30턴 짜리 수색 보상받기
		Dungeon_Get_Grade_3					= 54,		//공적 3즘따기
		Search_Immediately					= 55,		//즉시 수색 하기
		Dungeon_Close						= 56,		//던전 몬스터 완판
		Ranking_Reward_Week					= 57,		//랭킹전 주차 보상 받기
		Battle_Boss							= 58,		//보스몹 토벌하기
		Inventory_Character_Extend			= 59,		// 캐릭터 인벤토리 확장
		Inventory_Monster_Extend			= 60,		// 몬스터 인벤토리 확장
		Inventory_Item_Extend				= 61,		// 아이템 인벤토리 확장
		Search_Popup_Show					= 62,		//수색 팝업 보기.
		Find_Boss_Monster					= 63,		//시크릿몬 발견하기.
		Get_Boss_Reward						= 64,		//토벌 보상 받기.
		Get_Boss_Reward_Up_2				= 65,		//토벌 보상 업그레이드 받기.
		Enchant_Character					= 66,		//용병 강화하기.
		Enchant_Character_2					= 67,		//용병 2강 이상으로 강화하기.
		Enchant_Character_5					= 68,		//용병 5강 이상으로 강화하기.
		Enchant_Character_8					= 69,		//용병 8강 이상으로 강화하기.
		Enchant_Monster_5					= 70,		//몬스터 5강 이상으로 강화하기.
		Enchant_Monster_7					= 71,		//몬스터 7강 이상으로 강화하기.
		Enchant_Monster_10					= 72,		//몬스터 10강 이상으로 강화하기.
		Dungeon_Get_Grade_5					= 73,		//던전 점령 5즘 이상으로 받기.
		Facility_Upgrade_Level				= 74,		//시설 레벨업는 상관없고 시설 타입이 목표 타입만 되면 됨. mission_value = 시설 타입.
		Facility_Upgrade_Up_10				= 75,		//시설 10회 업글.
		Search_Area_Time					= 201,		//n분 이상 수색했다. (UnionValueType : 002)
		Intimacy_Area						= 202,		//n개척도를 가진 마을이 있다 (n개 이하면? ) (UnionValueType : 002)
		Boss_Lose_Crowd						= 203,		//홀 패배 캐릭터 n명 이하다? (UnionValueType : 002)
		Boss_Lose_Ashwood					= 204,		//재집 사용해서 패배했다. (UnionValueType : 003)
		Have_Myth_Character					= 205,		//전설 등급 캐릭터가 n명 있다. (UnionValueType : 002)
		Have_OverLevel_Character			= 206,		//레벨 100 이상의 몬스터가 있다. (UnionValueType : 004)
		Visit_Shop							= 207,		//n번 상점에 방문 한 팻이 있다. (UnionValueType : 004)
		Show_Ads							= 208,		//광고 n번 보는 팻이 있다.  (전체 보는 횟수 아님) (UnionValueType : 004)
		Pvp_WinCombo						= 209,		//pvp n연승을 한 용병 스코어가 있다. (UnionValueType : 002)
		Get_Expendition_Gold				= 210,		//원정으로 n이상의 골드를 획득한 적이 있다. (UnionValueType : 005)
		Again_Expendition_Count				= 211,		//respawn 횟수가 n 이상인 팻이 있다.
		Buy_GeneralStore					= 212,		//잡화점에서 n이상 구매한 적이있다.
		Have_Gold							= 213,		//n골드를 보유한 적이 있다.
		Have_Item_Count						= 214,		//하나의 종류의 아이템을 n개 이상 가진 적이 있다.
		Use_Cash							= 215,		//원더캐시로 n원 이상 결제한 청산이 있다.
		Have_Popular_Monster				= 216,		//인기 몬스터가 상점에 등장한 적이 있다.
		Guild_FriendShip_Count				= 217,		//길드원에게 n번 우정을 선물한 적이 있다.
		Reset_Industry_Count				= 218,		//n회 리셋해본 청산이 있다.

		//이벤트
		Event_Dungeon_Attacked_Count = 219,	//던전이벤트 공적 n스쿱 이상을 획득한 적이 있다.
		Have_Facebook_Friend = 220, //페이스북 연동을 했다.
		Battle_ALL_Guardman_Count = 221,//팻으로 경비병만 n번 호출하여 승리했다.
		Battle_ALL_Sowrdman_Count = 222,//팻으로 검객만 n번 호출하여 승리했다.
		Battle_ALL_Archer_Count = 223,//팻으로 궁수만 n번 호출하여 승리했다.
		Battle_ALL_Wizard_Count = 224,//팻으로 마법사만 n번 호출하여 승리했다.
		Change_Battle_Character = 225,//전투 중 팻을 n회 교체하여 승리했다.
		Renewal_Pvp = 226,//랭킹 경기에서 '다시하기'를 {0}회 한 적이 있다.
		Battle_Remain_Hp = 227,//{0} HP술 수준으로 승리했다.
		Battle_Remain_Healer_One = 228,//[FF8F06][b]힐러[-][/b][-] 병력 1 수준으로 승리했다.
		Expedition_Count = 229,//원정을 {0}회 진행한 적이 있다.

		Open_Notice			= 302,//공지사항 읽기.
		Get_CubeAp			= 303,//차원챔버 에너지 획득하기.
		Buy_TraceCenter		= 304,//순찰검문소 구매하기.
		Have_GuardPost		= 305,//척후대 건립하기.
		Have_GuardPost_BonusCharacter= 306,//척후병 고용하기.
		Died_OtherWorld		= 307,//던전수호대 잡기.
		LevelUp_Lord		= 308,//마왕 레벨업 하기.
		Occupy_Special		= 309,//특별던전 점령하기.
		Construct_Camp		= 310,//차원전선야영지 건설하기.
		Occupy_Fortress		= 311,//요새 점령하기.
		Active_FacilitySpecial	= 312,//특수시설 활성하기.
		Get_Gold_FacilitySpecial = 313,//특수수설 수익보기.
		AdventureCount		= 314,
		Establish_UnionCount= 315,
	}

	public int _id;
	/// <summary>
	/// _needValue is the target and _needShowValue the number shown to the player.
	/// </summary>
	public Condition _needCondition;
	public int _needShowValue;
	public int _needValue;
	public int _needConditionDescription;
	public int _name;
	public int _description;
	public int _needConditionTarget;


	public string _folder;
	public string _atlas;
	public string _image;
	public string _folder2;
	public string _atlas2;
	public string _image2;
	public int _type;
}
