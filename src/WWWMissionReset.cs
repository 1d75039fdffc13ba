/*
 * Asks the test endpoint to reset one mission, then mirrors the result in the local inventory. The
 * reply decides the branch: a completed test sets every mission in the group to its target, and
 * otherwise the mission is removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WWWMissionReset : WWWData {
    private string _baseURL = "test/missionReset/";

    public MissionResetParamInput _inputParam = new MissionResetParamInput();
    public MissionResetParamOutput _outputParam = new MissionResetParamOutput();

    public WWWMissionReset() : base() {
    }
    /// <summary>
    /// Only the user id is filled here; the caller must set _isTestComplete, _missionID and
    /// _isNoReward.
    /// </summary>
    public override void Req() {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL,
                                               _inputParam,
                                               Ack,
                                               true,
                                               3,
                                               true,
                                               string.Empty);
        base.Req();
    }

    public WWWParamOutput Ack(string response) {
        _outputParam = JsonUtility.FromJson<MissionResetParamOutput>(response);

        if (_outputParam._result != STATE.STATE_SUCCESS) {
            Log.Error("response content error");
            return _outputParam;
        }

        //미션 리셋 성공했을경우
        // 완료상태일때
        if(_outputParam._isTestComplete) {
            DesignMissionGroup mission_group = TableManager.Instance.GetMissionGroup(_outputParam._missionID);
            if(mission_group != null) {
                Dictionary<int, DesignMission> mission_list = mission_group.GetAllMissionList();
                // Milliseconds since the Unix epoch for the UTC clock moved forward nine hours;
                // the value serves as both time arguments below.
                double time = (DateTime.UtcNow.AddHours(9.0) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                foreach(DesignMission mission in mission_list.Values ) {
                    // Both value arguments take the mission's target value, and the fourth
                    // argument is true unless _isNoReward was set.
                    Global.Instance.GetInventory().ChangeMissionProgress(mission._id, mission._missionValue, mission._missionValue, _inputParam._isNoReward == false, time, time);
                }
            }
        }
        else // 진행상태일때
        {
            Global.Instance.GetInventory().RemoveMission(_outputParam._missionID);
        }

        return _outputParam;
    }
}
