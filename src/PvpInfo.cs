/*
 * Holds the player's pvp state: rank, points, results, attack count and weekly reward flags. Each
 * DateTime is marked NonSerialized and paired with a string field, so only the string forms
 * survive serialization and the DateTime values must be set separately.
 */
using System;
using UnityEngine;

[Serializable]
public class PvpInfo
{
    [NonSerialized]
    public DateTime _startTime;
    [NonSerialized]
    public DateTime _endTime;

    public string _strStartTime;
    public string _strEndTime;

    public int _rank;
    public int _rankTotalCount;
    public int _rankPoint;
    public int _winCount;
    public int _loseCount;
    public int _drawCount;
    public byte _degradeLoseCount;
    public int _attackCount;

    public bool _isWeeklyGradeReward;
    public bool _isWeeklyRankingReward;
    public bool _isWeeklyPlayReward;

    public long _updateRecordIdx;	//프로필에서 최신 pvp전투 확인용
    public long _lastRecordIdx;

    [NonSerialized]
    public DateTime _dailyGradeRewardTime;
    public string _strDailyGradeRewardTime;

    public PvpInfo()
    {

    }
}
