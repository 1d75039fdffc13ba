using System.Collections.Generic;

/// <summary>
/// 보스 보상 테이블
/// </summary>
public class DesignBossReward
{
	/// <summary>
	/// 제작 필요 조각
	/// </summary>
	public int _seed;
	/// <summary>
	/// 보상 아이템 고유번호
	/// </summary>
	public int _id;
	/// <summary>
	/// 보상 아이템 갯수
	/// </summary>
	public int _count;
}

/// <summary>
/// 임무 파견 몬스터 테이블
/// </summary>
public class DesignBossMonster
{
	/// <summary>
	/// 임무 파견 몬스터 ID 번호
	/// </summary>
	public int _index;
	/// <summary>
	/// 임무 파견 몬스터의 레벨
	/// </summary>
	public int _level;
	/// <summary>
	/// 등급1 획득 가중치
	/// </summary>
	public int _getMedal1;
	/// <summary>
	/// 등급2 획득 가중치
	/// </summary>
	public int _getMedal2;
	/// <summary>
	/// 등급3 획득 가중치
	/// </summary>
	public int _getMedal3;
	/// <summary>
	/// 획득 가중치 합계
	/// </summary>
	public int _getMedal;
	/// <summary>
	/// 등급1 보상 아이템 가중치
	/// </summary>
	public int _rewardItemCount1;
	/// <summary>
	/// 등급2 보상 아이템 가중치
	/// </summary>
	public int _rewardItemCount2;
	/// <summary>
	/// 등급3 보상 아이템 가중치
	/// </summary>
	public int _rewardItemCount3;
	/// <summary>
	/// 보상 아이템 가중치 합계
	/// </summary>
	public int _rewardItemCount;
	/// <summary>
	/// 보상 아이템 목록
	/// </summary>
	public Dictionary<int, DesignBossReward> _rewardItemList = new Dictionary<int, DesignBossReward>();
}

/// <summary>
/// 임무 파견 회수 증가 배수 테이블
/// </summary>
public class DesignBossMonsterFightMoney
{
	/// <summary>
	/// This is a dispatch count threshold.
	/// </summary>
	public int _count;
	/// <summary>
	/// This is the multiplier applied at that count.
	/// </summary>
	public int _multiply;
}
