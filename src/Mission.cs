/*
 * Holds one mission's progress, reward state and times. _isGroup selects whether _missionID is
 * looked up in the mission-group table or the mission table, and each getter returns null for the
 * other kind.
 */
using System;
using UnityEngine;

public class Mission
{
    public bool _isGroup;
    public int _missionID;
    public int _curValue;
    public int _maxValue;
    public bool _isReward;
    public DateTime _rewardTime;
    public DateTime _progressTime;

    public Mission()
    {

    }

    public DesignMissionGroup GetDesignMissionGroup()
    {
        if (_isGroup == false)
            return null;

        return TableManager.Instance.GetMissionGroup(_missionID);
    }

    public DesignMission GetDesignMission()
    {
        if (_isGroup == true)
            return null;

        return TableManager.Instance.GetMission(_missionID);
    }
}
