/*
 * Fetches battle records for the guild boss and opens the damage meter popup with them. The input
 * carries only the user id that Req sets. Each record holds five character slots, each with an id
 * plus attack, damage and heal totals, followed by the same three totals for the boss. Ack
 * deserializes the reply and, on success, opens the popup and initializes it with the record list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildNewBossBattleRecordParamInput : WWWParamInput
{
}
            
public class GetGuildNewBossBattleRecordParamOutput : WWWParamOutput
{
    /// <summary>
    /// One entry per record in the reply; the popup receives this list unchanged.
    /// </summary>
    public List<GetGuildNewBossBattleRecordPramOutPutData> _list = new List<GetGuildNewBossBattleRecordPramOutPutData>();
}

[Serializable]
public class GetGuildNewBossBattleRecordPramOutPutData
{
    public int _userId;
    public int _schedule;
    public int _cycle;
    public int _count;
    public DateTime _time;
    public double _timeDouble;
    public int _guildId;
    /// <summary>
    /// Fields repeat in groups of four per slot: _charN, then _charNAtk, _charNDam and _charNHeal,
    /// for slots one to five.
    /// </summary>
    public int _char1;
    public int _char1Atk;
    public int _char1Dam;
    public int _char1Heal;
    public int _char2;
    public int _char2Atk;
    public int _char2Dam;
    public int _char2Heal;
    public int _char3;
    public int _char3Atk;
    public int _char3Dam;
    public int _char3Heal;
    public int _char4;
    public int _char4Atk;
    public int _char4Dam;
    public int _char4Heal;
    public int _char5;
    public int _char5Atk;
    public int _char5Dam;
    public int _char5Heal;
    public int _boss;
    public int _lv;
    public int _bossAtk;
    public int _bossDam;
    public int _bossHeal;
    public int _attackPoint;
}

public class WWWGetGuildNewBossBattleRecord : WWWData
{
    /** url path */
    private string _baseURL = "content/guild/GetGuildNewBossBattleRecord/";

    public GetGuildNewBossBattleRecordParamInput _inputParam = new GetGuildNewBossBattleRecordParamInput();
    public GetGuildNewBossBattleRecordParamOutput _outputParam = new GetGuildNewBossBattleRecordParamOutput();

    public WWWGetGuildNewBossBattleRecord()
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
        _outputParam = JsonUtility.FromJson<GetGuildNewBossBattleRecordParamOutput>(jsonData);
        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Show opens the popup with its open animation and returns its script, so InitPopup runs
        // on that instance right away; failed replies never reach this point.
        PopupGuildBossBattleResultDamageMeter _popup = PopupManager.Instance.Show<PopupGuildBossBattleResultDamageMeter>(PopupManager.PopupType.GuildBoss_BattleResult_DamageMeter, Define.PopupAnimation.Open);
        _popup.InitPopup(_outputParam._list);

        return _outputParam;
    }
}
