using System.Collections.Generic;


/// <summary>
/// One union perk level and its invest costs per level.
/// </summary>
public class DesignUnionLevel
{
	public int _id;
	/// <summary>
	/// _functionType picks the effect and each level's _functionValue sets how much.
	/// </summary>
	public int _functionCondition;
	public FunctionType _functionType;
	public int _description;
	public int _formatType;
	public Dictionary<int, DesignInvest> _InvestList = new Dictionary<int, DesignInvest>();

	/// <summary>
	/// Values are stored in the table; keep existing numbers.
	/// </summary>
	public enum FunctionType
	{
		None								= 0,		//없음
		
		Industry_Point						= 1,		//시설 운영 비용 감소
		Pub_Time							= 2,		//주막 시간 감소
		Pub_Cost							= 3,       //주막에서 용병 및 몬스터 공급 비용 감소
		Monster_Intimacy					= 4,		//몬스터 친밀도 증가
		Monster_Grade_Catch					= 5,		//몬스터 포획확률
		Search_Time							= 6,		//수색 시간 감소
		Guardman_Hp							= 7,		//경비병 체력 증가
		Guardman_Defence					= 8,		//경비병 방어력 증가 
		Guardman_Move						= 9,		//경비병 이동력 증가
		Sowrdman_Hp							= 10,		//검객 체력 증가 		
		Sowrdman_Attack						= 11,		//검객 물리 공격력 증가
		Sowrdman_Defence					= 12,		//검객 방어력 증가
		Archer_Attack						= 13,		//궁수 공격력 증가
		Archer_Critical_Percent				= 14,		//궁수 크리티컬 확률 증가
		Archer_Critical_Damage				= 15,		//궁수 치명타 데미지 증가
		Mage_Attack							= 16,		//마법사 공격력 증가	
		Mage_Critical_Damage				= 17,		//마법사 크리티컬 확률 증가
		Mage_Hp								= 18,		//마법사 체력 증가
		Healer_Attack						= 19,		//힐러 공격력 증가
		Healer_Critical_Percent				= 20,		//힐러 크리티컬 확률 증가
		Healer_Hp							= 21,		//힐러 체력 증가 
		Auction_Charge						= 22,		//경매소 수수료 감소
		Character_Upgrade					= 23,		//캐릭터 성장 가격 감소

		Dungeon_Max_Count					= 24,		//던전 관리 확장 가능
		Search_Max_Count					= 25,		//던전 수색 확장 가능
		DimensionTower_Tiket				= 26,		//차원의 티켓 변경(N개->보완제)
		Expendtion_Turn						= 27,		//원정 턴 수 증가

		Search_Turn_30						= 28,		//빠른 수색 턴 개방
		Search_Turn_60						= 29,		//완벽한 수색 턴 햇 개방
		Search_Finish_Cost					= 30,		//즉시 수색 완료 비용
		Expedition_Revenue					= 31,		//원정 수익
		Expedition_Cost						= 32,		//원정 비용

		Auction_Free_Charge					= 33,		//경매소 재판매 수수료 면제

		SearchReport_Ticket_Time			= 34,		//조사미션 초기 스태미너 시간 단축 (16분->15분)
		SearchReport_Ticket_Max				= 35,		//조사미션 최대 스태미너 증가 (60분->+60분)

		Free_Gacha_Time						= 36,		//무료 뽑기 사용시간 단축

		Monster_Attack						= 37,		//몬스터 공격력 증가

		TradeCenter_SaleGold				= 38,		//판매시 골드 증가

		GuardPost_ExploreProfit				= 39,		//척후병 발견시 수익 증가

		Lord_Hp								= 40,		//마왕 HP증가
		Lord_Attack							= 41,		//마왕 ATTACK증가
		Lord_AttackM						= 42,		//마왕 ATTACK_M증가
		Lord_Defense						= 43,		//마왕 DEFENSE증가

		Camp_Turn							= 44,		//차원전선야영지 수색턴 감소
		Facility_Gold						= 45,		//특수시설 수익 증가
	}

	/// <summary>
	/// Cost and effect of one invest level.
	/// </summary>
	public class DesignInvest
	{
		public int _level;
		public int _functionValue;
		/// <summary>
		/// Item ID mapped to the needed count.
		/// </summary>
		public Dictionary<int, int>	_needItemList = new Dictionary<int, int>();
	}
}
