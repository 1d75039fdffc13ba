/*
 * Serializable record of a timed dungeon event, holding its dungeon and a completion flag.
 * isEventTime and getSpanTime compare against UTC plus nine hours.
 */
using UnityEngine;
using System;

[System.Serializable]
public class DungeonEvent
{
    public enum eEventType
    {
        none = 0,
        attacked = 1,       //! 공격
        collapse = 2,       //! 무너짐
        strike = 3,         //! 파업
        size = 4,
    }

    public string _strStartTime;
    public string _strEndTime;
    
    /// <summary>
    /// These fields are not serialized, unlike the string forms, so after loading they stay at
    /// their defaults until set. In that state _endTime is before now and isEventTime returns
    /// false.
    /// </summary>
    [NonSerialized]
    public System.DateTime _startTime;
    [NonSerialized]
    public System.DateTime _endTime;
    
    public long _dungeonIdx;
    public int _dungeonId;

    [NonSerialized]
    public bool _isCompleted = false;

    public bool isEventTime(bool checkCompleted = true)
    {
        if (true == checkCompleted && true == _isCompleted)
            return false;

        if (_startTime <= System.DateTime.UtcNow.AddHours(9) && _endTime >= System.DateTime.UtcNow.AddHours(9))
        {
            return true;
        }

        return false;
    }

    public TimeSpan getSpanTime()
    {
        return _endTime - System.DateTime.UtcNow.AddHours(9);
    }

}
