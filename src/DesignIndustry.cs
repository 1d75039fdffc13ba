using System.Collections.Generic;

/// <summary>
/// 분류(기능명) 테이블
/// </summary>
public class DesignIndustry
{
	/// <summary>
	/// The numbers are stored in table data. The gaps, such as 21 to 30 and 44 to 98, are not free
	/// to reuse without checking the tables.
	/// </summary>
	public enum FunctionType
	{
		None = 0,

		Search_Cost = 1,			//정보센터에 수색권을 파견할 때 필요한 필요한 자원이 줄어듦
		Monster_Intimacy = 2,		//납치 시 친밀도 얻는 확률이 증가
		Monster_Grade_Catch = 3,	//몬스터 잡을 때 등급 낮아질 확률이 줄어듦
		Search_Time = 4,			//매물 물품 만료 시간이 연장
		Dungeon_Cost = 5,			//탐사기지에 발견권, 굴착권을 파견할 때 필요한 자원이 줄어듦
		Town_Point = 6,				//마을 정거장에 이동권을 파견할 때 필요한 식량이 줄어듦
		Character_Job = 7,			//방어 파견 시 선호하는 능력치에 보너스가 붙음
		Character_Attack = 8,		//공격 파견 시 선호하는 능력치에 보너스가 붙음
		Character_Search = 9,		//수색 파견 시 선호하는 능력치에 보너스가 붙음
		Character_Management = 10,	//관리 파견 시 선호하는 능력치에 보너스가 붙음
		Monster_Sell = 11,			//몬스터를 판매할 때, 판매금이 상승함
		Auction_Charge = 12,		//경매장에서 매물을 등록할 때 수수료가 줄어듦
		Inventory_Character = 13,	//용병 수용 슬롯이 추가
		Inventory_Monster = 14,		//몬스터 수용 슬롯이 추가
		Inventory_Item = 15,		//아이템 수용 슬롯이 추가
		Pub_Time = 16,				//여관 각성자 초빙 연장 시간.
		GeneralStore = 17,			//잡화점 관련 기능
		TownFacility = 18,			//마을 시설 건설에 필요한 가격이 줄어듦
		Character_Upgrade = 19,		//캐릭터 강화 관련 기능
		Character_Sell = 20,		//캐릭터 판매 관련 기능
		Dungeon_Report = 31,		//던전 보고 관련 기능

		Essence_Production_Count = 41,	//열매 생산(횟수 조건)
		Essence_Production_Time = 42,	//열매 생산(시간 조건)
		Essence_Production_Accum = 43,	//열매 생산(누적 조건)

		Limited_Construction = 99,	// 마을 시설 건설 한정 수량

		Dungeon_Destory_Reward = 101,	//던전 파괴 시 획득하는 보상이 증가
		Camp_Inventory = 102,			//캠프 수용 슬롯이 추가
		Camp_BuildPrice = 103,			//캠프 건설 필요 자원이 감소
		Lord_Buff = 104,				//영주 지배에 성공했을 때, 지배력 획득량 증가
		GuardPost_RewardCoin = 105,		//전초기지 보상 골드 증가
		TradeCenter_SaleGold = 106,		//무역센터에서 판매 등록 시 골드 판매 비율 증가

		GuardPost_ExploreProfit = 107,	//(전초기지 전용) 야외 탐사로 얻는 모든 이득이 증가한다.

		Fortress_Find = 108,			//요새 찾기

		OtherWorld_Monster_Catch = 109,	//(다른세계) 납치성공도를 증가시킨다	
		Sanctum_Find = 110,				//(성역 전용) 탐사 성공률을 증가시킨다.
		Sanctum_GetEssence = 111,		//(성역 전용) 열매 발견율을 증가시킨다.
	}

	/// <summary>
	/// 인덱스
	/// </summary>
	public int _index;
	/// <summary>
	/// 기능명 텍스트
	/// </summary>
	public int _name;
	/// <summary>
	/// 기능명 이미지 atlas folder
	/// </summary>
	public string _folder;
	/// <summary>
	/// 기능명 이미지 atlas
	/// </summary>
	public string _atlas;
	/// <summary>
	/// 기능명 이미지 image
	/// </summary>
	public string _image;
	/// <summary>
	/// 기능명 배경 atlas folder
	/// </summary>
	public string _backFolder;
	/// <summary>
	/// 기능명 배경 atlas
	/// </summary>
	public string _backAtlas;
	/// <summary>
	/// 기능명 배경 image
	/// </summary>
	public string _backImage;
	/// <summary>
	/// 개발이 필요한 기업 포인트
	/// </summary>
	public int _needIndustryPoint;
	/// <summary>
	/// 최대 레벨
	/// </summary>
	public int _maxLevel;
	/// <summary>
	/// 프로모션 타입
	/// </summary>
	public int _promotionType;
	/// <summary>
	/// 값 표시 형식(1, 2)
	/// </summary>
	public int _formatType;
	/// <summary>
	/// 기능명
	/// </summary>
	public FunctionType _functionType;
	/// <summary>
	/// 기능값
	/// </summary>
	public int _functionValue;
	/// <summary>
	/// 개발 시 증가되는 기능값
	/// </summary>
	public int _functionPlus;
	/// <summary>
	/// 설계 설명
	/// </summary>
	public int _desc;
	/// <summary>
	/// 레벨 문구
	/// </summary>
	public int _levelDesc;
	/// <summary>
	/// 해금할 산업 ID
	/// </summary>
	public List<int> _openIndustryList = new List<int>();
	/// <summary>
	/// 기능 효과가 발동될 조건
	/// </summary>
	public List<int> _functionCondition = new List<int>();

	/// <summary>
	/// The raw value is _functionValue + (level - 1) * _functionPlus, so level 1 gives the base
	/// value. A level of 0 subtracts one _functionPlus.
	/// </summary>
	public decimal GetIndustryFunctionValue(byte level, bool isDetailInfo = false)
	{
		decimal value = _functionValue + (level - 1) * _functionPlus;

		if(_formatType == 1) 
		{
			// 10000.0 stands for 100%. Format 1 shows the excess, so 11500 gives 15, or 0.15 when
			// isDetailInfo is false.
			value = (value - new decimal(100000, 0, 0, false, 1)) * new decimal(1, 0, 0, false, 2);

			if (!isDetailInfo)
				value *= new decimal(1, 0, 0, false, 2);
		}
		else if(_formatType == 2)
		{
			// Format 2 shows the shortfall below 10000, so 8000 gives 20, or 0.2 when isDetailInfo
			// is false.
			value = (new decimal(100000, 0, 0, false, 1) - value) * new decimal(1, 0, 0, false, 2);

			if (!isDetailInfo)
				value *= new decimal(1, 0, 0, false, 2);
		}

		// Any other format returns the raw value unscaled.
		return value;
	}
}
