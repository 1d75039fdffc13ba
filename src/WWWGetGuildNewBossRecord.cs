/*
 * Fetches the guild's boss record and opens the boss history popup with it. Req stamps the user id
 * on an otherwise empty input and registers Ack. Ack deserializes the reply into a single _data
 * object and, on success, shows PopupGuildBossHistory and initializes it with that object.
 */
using UnityEngine;
using System;

public class GetGuildNewBossRecordParamInput : WWWParamInput
{
}
            
public class GetGuildNewBossRecordParamOutput : WWWParamOutput
{
    public GetGuildNewBossRecordPramOutPutData _data = new GetGuildNewBossRecordPramOutPutData();
}

[Serializable]
public class GetGuildNewBossRecordPramOutPutData
{
    public int _guildId;
    public int _schedule;
    public int _cycle;
    public DateTime _time;
    public double _timeDouble;
    public int _bossId;
    public int _lv;
    public int _medal;
    /// <summary>
    /// The top three entries are flattened into name and attack pairs, _rank1 through _rank3.
    /// </summary>
    public string _rank1Name;
    public int _rank1Atk;
    public string _rank2Name;
    public int _rank2Atk;
    public string _rank3Name;
    public int _rank3Atk;
}

public class WWWGetGuildNewBossRecord : WWWData
{
    /** url path */
    private string _baseURL = "content/guild/GetGuildNewBossRecord/";

    public GetGuildNewBossRecordParamInput _inputParam = new GetGuildNewBossRecordParamInput();
    public GetGuildNewBossRecordParamOutput _outputParam = new GetGuildNewBossRecordParamOutput();

    public WWWGetGuildNewBossRecord()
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
        _outputParam = JsonUtility.FromJson<GetGuildNewBossRecordParamOutput>(jsonData);
        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Failed replies return before this line, so the history popup opens only on success.
        PopupGuildBossHistory _popup = PopupManager.Instance.Show<PopupGuildBossHistory>(PopupManager.PopupType.GuildBossHistory, Define.PopupAnimation.Open);
        _popup.InitPopup(_outputParam._data);

        return _outputParam;
    }
}
