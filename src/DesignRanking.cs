using System.Collections.Generic;

/// <summary>
/// 캐릭터 랭킹 그룹
/// </summary>
public class DesignRankingMode
{
    /// <summary>
    /// 랭킹 등급
    /// </summary>
    public byte _rank;
    /// <summary>
    /// 랭킹 이름
    /// </summary>
    public int _rankName;
    /// <summary>
    /// 해당 등급이 되기위한 필요 랭킹 포인트
    /// </summary>
    public int _rankAccumulatePoint;
    /// <summary>
    /// 해당 등급이 되었을 때의 시작 랭킹 포인트
    /// </summary>
    public int _rankResetPoint;
    /// <summary>
    /// 미사용 해당 등급이 되었을 때의 시작 랭킹 포인트
    /// </summary>
    public int _rankNoPlayerResetPoint;
    /// <summary>
    /// 미사용 해당 등급의 매칭 시 플레이 게임 수
    /// </summary>
    public int _rankNoPlayGameCount;
    /// <summary>
    /// AI 매칭 타입(0 : 유저만 매칭, 1 : AI 매칭)
    /// </summary>
    public int _matchAiType;
    /// <summary>
    /// 매칭 시 플레이어 수 조건
    /// </summary>
    public int _matchingLevel;
    /// <summary>
    /// 해당 등급의 참가비
    /// </summary>
    public int _goldPlayPrice;
    /// <summary>
    /// 랭킹 승자가 받는 랭킹 포인트 비중
    /// </summary>
    public float _winValue;
    /// <summary>
    /// 랭킹 패자가 받는 랭킹 포인트 비중
    /// </summary>
    public float _loseValue;
}

/// <summary>
/// 랭킹게임 AI
/// </summary>
public class DesignMatchAi
{
    /// <summary>
    /// 인덱스
    /// </summary>
    public int _id;
    /// <summary>
    /// AI 타입
    /// </summary>
    public int _matchAiType;
    /// <summary>
    /// 이름
    /// </summary>
    public int _name;
    /// <summary>
    /// 얻을 랭킹 포인트
    /// </summary>
    public int _rankPoint;
    /// <summary>
    /// 얻을 명예 포인트
    /// </summary>
    public int _honorPoint;
    /// <summary>
    /// AI 캐릭터 목록
    /// </summary>
    public List<AIData> _aiData = new List<AIData>();
    /// <summary>
    /// One character entry in an AI opponent lineup.
    /// </summary>
    public class AIData
    {
        /// <summary>
        /// 캐릭터 Id
        /// </summary>
        public int _characterId;
        /// <summary>
        /// 등급
        /// </summary>
        public int _characterGrade;
        /// <summary>
        /// 레벨
        /// </summary>
        public int _characterLevel;
    }
}

/// <summary>
/// 캐릭터 랭킹 보상
/// </summary>
public class DesignRankingReward
{
    /// <summary>
    /// size is the count. none marks a reward that does not exist.
    /// </summary>
    public enum eType
    {
        none = 0,  // 존재하지 않는 보상.
        weeklyGrade, // 주간 랭킹 등급 보상.  
        weeklyRank, //  주간 랭킹 순위 달성 보상.
        weeklyPlay, // 주간 첫 랭킹 플레이 보상 
        dailyGrade, // 일간 랭킹 등급 보상 
        size
    }

    /// <summary>
    /// 인덱스
    /// </summary>
    public int _index;
    /// <summary>
    /// 보상 타입
    /// </summary>
    public byte _type;
    /// <summary>
    /// 보상 타입(0:아이템, 1:gold, 2:honor)
    /// </summary>
    public byte _rewardType;
    /// <summary>
    /// 보상 시점 조건
    /// </summary>
    public int _rewardCondition;
    /// <summary>
    /// 보상 설명 텍스트
    /// </summary>
    public int _description;
    /// <summary>
    /// 보상 아이템
    /// </summary>
    public List<int> _rewardItem = new List<int>();
    /// <summary>
    /// 보상 양
    /// </summary>
    public List<int> _rewardValue = new List<int>();
}
