/*
 * Loads the user's mission progress and adds it to the inventory. Req sends only the user id. Ack
 * passes the parsed list to AddMission on success and otherwise logs and returns.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class GetMissionParamInput : WWWParamInput
{
}

public class GetMissionParamOutput : WWWParamOutput
{
    /// <summary>
    /// Each entry is either a single mission or a group, as flagged by _isGroup.
    /// </summary>
    public List<GetMissionPramOutPutData> _listData = new List<GetMissionPramOutPutData>();
}

[Serializable]
public class GetMissionPramOutPutData
{
    public bool _isGroup;
    public int _missionID;
    public int _curValue;
    public int _maxValue;
    public bool _isReward;
    /// <summary>
    /// Reward and progress times stay raw doubles here; nothing in this file converts them.
    /// </summary>
    public double _rewardTime;
    public double _progressTime;
}

public class WWWGetMission : WWWData
{
    private string _baseURL = "content/mission/getMission/";
    public GetMissionParamInput _inputParam = new GetMissionParamInput();
    public GetMissionParamOutput _outputParam = new GetMissionParamOutput();

    public WWWGetMission() { }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        // Parsed into a new output object; the list is read only when the result is a success.
        _outputParam = UnityEngine.JsonUtility.FromJson<GetMissionParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Adds the parsed entries through AddMission; nothing here clears the inventory first.
        Global.Instance.GetInventory().AddMission(_outputParam._listData);
        return _outputParam;
    }
}
