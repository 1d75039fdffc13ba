/*
 * Requests the guild boss attack ranking for one schedule and cycle and opens the ranking popup
 * with the rows. Req fills in the user id and registers Ack. On a successful reply Ack shows
 * PopupGuildBossRanking and passes it the _ranking list, while a failed reply is only logged.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildNewBossRankingParamInput : WWWParamInput
{
    /// <summary>
    /// Sent with the request alongside cycle; the caller fills both before Req.
    /// </summary>
    public int schedule;
    public int cycle;
}
            
public class GetGuildNewBossRankingParamOutput : WWWParamOutput
{
    public List<GetGuildNewBossRankingPramOutPutData> _ranking = new List<GetGuildNewBossRankingPramOutPutData>();
}

[Serializable]
public class GetGuildNewBossRankingPramOutPutData
{
    public int _rank;
    public int _userId;
    public string _userName;
    /// <summary>
    /// Declared long, so attack totals beyond the int range still fit.
    /// </summary>
    public long _attack;
    public int _titleId;
}

public class WWWGetGuildNewBossRanking : WWWData
{
    /** url path */
    private string _baseURL = "content/rank/GetGuildNewBossRanking/";

    public GetGuildNewBossRankingParamInput _inputParam = new GetGuildNewBossRankingParamInput();
    public GetGuildNewBossRankingParamOutput _outputParam = new GetGuildNewBossRankingParamOutput();

    public WWWGetGuildNewBossRanking()
        : base()
    {
    }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<GetGuildNewBossRankingParamOutput>(response);
        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        PopupGuildBossRanking _popup = PopupManager.Instance.Show<PopupGuildBossRanking>(PopupManager.PopupType.GuildBossRanking, Define.PopupAnimation.Open);
        _popup.InitPopup(_outputParam._ranking);

        return _outputParam;
    }
}
