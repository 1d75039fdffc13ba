/*
 * Sends a list of user ids to the leader endpoint and returns the leader summaries without storing
 * anything. LeaderInfo is the summary record that the other friend and leader replies also carry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GetLeaderParamInput : WWWParamInput
{
    public List<int> _reqUserList = new List<int>();
}

public class GetLeaderParamOutput : WWWParamOutput
{
    public List<LeaderInfo> _list = new List<LeaderInfo>();
}

/// <summary>
/// Serializable so JsonUtility can fill it from replies; only public fields take part, not the
/// property below.
/// </summary>
[System.Serializable]
public class LeaderInfo
{
    public int _userId;
    public string _userName;
    public int _honorPoint;

    public long _characterIdx;
    public long _monsterIdx;
    public int _characterId;
    public int _monsterId;

    //보여지는 정보.
    public byte _grade;
    public short _level;
    public byte _enchantLevel;

    public short _totalHonorVestiture;

    public string _strChangeTime;
    /// <summary>
    /// Parsed from _strChangeTime on every read. Convert.ToDateTime gives DateTime.MinValue for a
    /// null string and throws FormatException for text it cannot read.
    /// </summary>
    public DateTime _changeTime
    {
        get { return Convert.ToDateTime(_strChangeTime); }
    }

    public int _titleId;
}

public class WWWGetLeader : WWWData
{
    private string _baseURL = "content/leader/getLeader/";
    public GetLeaderParamInput _inputParam = new GetLeaderParamInput();
    public GetLeaderParamOutput _outputParam = new GetLeaderParamOutput();

    public WWWGetLeader()
    {
    }

    public override void Req()
    {
        this._inputParam._userId = Global.Instance._GameData._userId;
        this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam, new WebConnector.WebResult(this.Ack), false, 3, true, string.Empty);
        base.Req();
    }

    /// <summary>
    /// Either way the parsed reply is returned as is; on success callers read its _list, and
    /// nothing global is set.
    /// </summary>
    public WWWParamOutput Ack(string response)
    {
        this._outputParam = JsonUtility.FromJson<GetLeaderParamOutput>(response);
        if (this._outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return this._outputParam;
        }
        return this._outputParam;
    }
}
