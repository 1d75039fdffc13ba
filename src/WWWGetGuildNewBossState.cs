/*
 * Reads the guild boss state and stores it in the shared game data. Req stamps the user id and
 * registers Ack. On success Ack passes the pending-reward flag and boss schedule to
 * SetGuildNewBossData, then refreshes the global menu's boss icon in whichever world scene is
 * current. Unlike the reward request, it opens no popup.
 */
using UnityEngine;

public class GetGuildNewBossStateParamInput : WWWParamInput
{
}

public class GetGuildNewBossStateParamOutput : WWWParamOutput
{
    public bool _isNewBossReward;
    public GetGuildTabNewBossPramOutPutData _newBossSchedule = new GetGuildTabNewBossPramOutPutData();
}

public class WWWGetGuildNewBossState : WWWData
{
    /** url path */
    private string _baseURL = "content/guild/GetGuildNewBossState/";

    public GetGuildNewBossStateParamInput _inputParam = new GetGuildNewBossStateParamInput();
    public GetGuildNewBossStateParamOutput _outputParam = new GetGuildNewBossStateParamOutput();

    public WWWGetGuildNewBossState()
        : base()
    {
    }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string jsonData)
    {
        _outputParam = JsonUtility.FromJson<GetGuildNewBossStateParamOutput>(jsonData);
        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Stored before the icon refreshes below run.
        Global.Instance._GameData.SetGuildNewBossData(_outputParam._isNewBossReward, _outputParam._newBossSchedule);

        // Each as cast is null when the current scene is not that type, so only the matching
        // scene's menu is updated.
        WorldScene _worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (_worldScene != null)
        {
            _worldScene._globalMenu.UpdateBossIcon();
        }

        OtherWorldScene _otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
        if (_otherWorldScene != null)
        {
            _otherWorldScene._globalMenu.UpdateBossIcon();
        }

        return _outputParam;
    }
}
