/*
 * Request and response fields for the test mission reset call made by WWWMissionReset.
 */
using UnityEngine;

public class MissionResetParamInput : WWWParamInput
{
    public bool _isTestComplete = false;
    public int _missionID = 0;
    public bool _isNoReward = false;
}

public class MissionResetParamOutput : WWWParamOutput
{
    public bool _isTestComplete = false;
    public int _missionID = 0;
}
