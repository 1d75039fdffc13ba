/*
 * Requests one guild tab from the server and applies the answer to global game data and any open
 * guild, boss and battle UI. Req stamps the user id, builds the web call with Ack as its callback
 * and hands it to the base class. On success Ack converts millisecond timestamps to DateTime. For
 * tab 2 it updates the stored boss action points and may show a boss level-up popup. It then
 * compares the old and new boss state, stores the new schedule, refreshes boss icons and the guild
 * popup, and closes any open battle popup. Several checks read the stored schedule before
 * SetGuildNewBossData overwrites it, so their order matters.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;

public class WWWGetGuildTabList : WWWData
{
    /// <summary>
    /// Relative endpoint path that WebConnector.getWebFormat combines with the input parameters.
    /// </summary>
    private string _baseURL = "content/guild/getGuildTabList/";
    public GetGuildTabListParamInput _inputParam = new GetGuildTabListParamInput();
    public GetGuildTabListParamOutput _outputParam = new GetGuildTabListParamOutput();

    public WWWGetGuildTabList() { }

    public override void Req()
    {
        // Overwritten from global game data on every call, so callers set only the guild id, tab
        // and last chat index.
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
        base.Req();
    }

    public WWWParamOutput Ack(string response)
    {
        // Replaces the whole output object, so the instances created by the field initializer do
        // not survive a response.
        _outputParam = UnityEngine.JsonUtility.FromJson<GetGuildTabListParamOutput>(response);

        if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Null when the guild popup is not open; both the boss level check and the final popup
        // refresh are skipped in that case.
        PopupGuild preGuild = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
        foreach (GetGuildTabChatPramOutPutData tmpData in _outputParam._chatList)
        {
            // Milliseconds since 1970-01-01 become a DateTime: 1000 gives 1970-01-01 00:00:01,
            // while anything below 1, such as 0, gives DateTime.MinValue as the no-time value.
            tmpData._addTime = (tmpData._addTimeDouble < 1) ? DateTime.MinValue : new DateTime(1970, 1, 1).AddMilliseconds(tmpData._addTimeDouble);
        }

        foreach (GetGuildTabBossPramOutPutData tmpData in _outputParam._bossList)
        {
            // Same conversion as the chat time: 60000 becomes one minute past 1970-01-01, and
            // values below 1 become DateTime.MinValue.
            tmpData._killLimit = (tmpData._killLimitDouble < 1) ? DateTime.MinValue : new DateTime(1970, 1, 1).AddMilliseconds(tmpData._killLimitDouble);
        }

        if (null != preGuild)
        {
            if(2 == _inputParam._tab)
            {
                // Starts from the stored schedule level and prefers _battleBeforeNewBossLevel when
                // it is positive. For example, a stored level of 3 and a saved pre-battle level of
                // 2 give a beforeLevel of 2.
                int beforeLevel = Global.Instance._GameData._newBossSchedule._lv;
                if (0 < Global.Instance._GameData._battleBeforeNewBossLevel)
                {
                    beforeLevel = Global.Instance._GameData._battleBeforeNewBossLevel;
                }

                // Cleared right after it is read, so a saved pre-battle level is used for one
                // tab-2 response only.
                Global.Instance._GameData._battleBeforeNewBossLevel = 0;
                Global.Instance._GameData._newBossAP = _outputParam._newBossAP;
                // Converts the raw double with Util.gettimeof64bit and stores the result globally;
                // the output's own _newBossAPTime field is not filled here.
                Global.Instance._GameData._newBossAPTime = Util.gettimeof64bit(_outputParam._newBossAPTimeDouble);

                // 보스 레벨 검사
                if (0 < beforeLevel && 0 < _outputParam._newBossSchedule._lv && beforeLevel < _outputParam._newBossSchedule._lv)
                {
                    // Reached only when both levels are positive and the new level is higher: 3 to
                    // 4 shows the popup, while 0 to 4 or 4 to 4 does not. The old boss id still
                    // comes from the stored schedule because SetGuildNewBossData has not run yet.
                    PopupGuildBossKillNew guildBossNewPopup = PopupManager.Instance.Show<PopupGuildBossKillNew>(PopupManager.PopupType.GuildBossKill_New);
                    guildBossNewPopup.InitPopup(Global.Instance._GameData._newBossSchedule._bossId, beforeLevel, _outputParam._newBossSchedule._bossId, _outputParam._newBossSchedule._lv);
                }
            }
        }

        // Compares the stored state, still unchanged at this point, with the new one. A change
        // from 1 to 2 (Explore to Battle in the State enum) shows message 60268, whatever tab was
        // requested.
        if (1 == Global.Instance._GameData._newBossSchedule._state && 2 == _outputParam._newBossSchedule._state)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60268);
        }

        if (2 == _inputParam._tab)
        {
            // Must come after the level and state checks above, because they read the previous
            // schedule from global data.
            Global.Instance._GameData.SetGuildNewBossData(_outputParam._isNewBossReward, _outputParam._newBossSchedule);
        }

        // Boss icons are refreshed on the world scene or the other-world scene, whichever is
        // current, for every tab.
        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (null != worldScene)
        {
            worldScene._globalMenu.UpdateBossIcon();
        }

        OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
        if (null != otherWorldScene)
        {
            otherWorldScene._globalMenu.UpdateBossIcon();
        }

        // 보스 길드 팝업
        if (null != preGuild)
        {
            // Chooses the update by the tab value the server echoed, not the requested one: 1
            // refreshes chat, 2 refreshes boss data and action points.
            if (1 == _outputParam._tab)
            {
                preGuild.UpdateListChat(_outputParam._chatList, _outputParam._lastChatIdx);
            }
            else if (2 == _outputParam._tab)
            {
                preGuild.UpdateBoss(_outputParam._isNewBossReward, _outputParam._newBossSchedule, _outputParam._newBossUser);
                preGuild.UpdateBossAP();
            }
        }

        // 전투 팝업이 떠있는 상태 확인
        PopupBattle battlePopup = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
        // Any open battle popup is closed after message 60595 is shown, on every successful
        // response.
        if (null != battlePopup)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60595);
            PopupManager.Instance.Close(PopupManager.PopupType.Battle);
        }

        return _outputParam;
    }
}

/// <summary>
/// Caller-filled request fields; the inherited user id is set by Req.
/// </summary>
public class GetGuildTabListParamInput : WWWParamInput
{
	public int								_guildId;
	public byte								_tab;
	public long								_lastChatIdx;
}
            
/// <summary>
/// Parsed by JsonUtility; _newBossAPTimeDouble is the raw value that Ack converts into global data.
/// </summary>
public class GetGuildTabListParamOutput : WWWParamOutput
{
	public int						        _guildId;	
	public byte								_tab;
	public long 							_lastChatIdx;

	public List<GetGuildTabChatPramOutPutData>		_chatList	= new List<GetGuildTabChatPramOutPutData>();
	public List<GetGuildTabBossPramOutPutData>		_bossList	= new List<GetGuildTabBossPramOutPutData>();

    public GetGuildTabNewBossPramOutPutData _newBossSchedule = new GetGuildTabNewBossPramOutPutData();
    public GetGuildTabNewBossUserPramOutPutData _newBossUser = new GetGuildTabNewBossUserPramOutPutData();
    public bool _isNewBossReward;
    public int _newBossAP;
    /// <summary>
    /// Not assigned by Ack; only the double below comes from the response.
    /// </summary>
    public DateTime _newBossAPTime;
    public double _newBossAPTimeDouble;
}

/// <summary>
/// Chat row; _addTime is derived by Ack from _addTimeDouble and is not sent by the server.
/// </summary>
[Serializable]
public class GetGuildTabChatPramOutPutData
{
	public long				                    _idx;
	public int				                    _userId;
	public int				                    _guildId;
	public byte				                    _type;
	public string			                    _chat;
	public DateTime			                    _addTime;
	public double			                    _addTimeDouble;
	public string			                    _userName;
}

/// <summary>
/// Boss row; _killLimit is derived by Ack from _killLimitDouble.
/// </summary>
[Serializable]
public class GetGuildTabBossPramOutPutData
{
	public long				                    _idx;
	public int				                    _userId;
	public long				                    _worldIdx;
	public int				                    _guildId;
	public int				                    _monsterId;
	public int				                    _hp;
	public int				                    _helpCount;
	public DateTime			                    _killLimit;
	public double			                    _killLimitDouble;
	public string			                    _userName;
	public short			                    _myHelpCount		= 0;
}

[Serializable]
public class GetGuildTabNewBossPramOutPutData
{
    /// <summary>
    /// Names for the values of the byte _state field, which Ack compares as the raw numbers 1 and
    /// 2.
    /// </summary>
    public enum State
    {
        None = 0,
        Explore = 1,
        Battle = 2,
        Rest = 3
    }
    public int _guildId;
    public int _schedule;
    public int _cycle;
    public byte _state;
    public DateTime _time;
    public double _timeDouble;
    public int _bossId;
    public int _lv;
    public long _hp;
    public int _rage;
    public DateTime _rageTime;
    public double _rageTimeDouble;
    public int _rageTimeValue;
    public int _battleTimeValue;
    public int _restTimeValue;
    public int _rageMin;
}

[Serializable]
public class GetGuildTabNewBossUserPramOutPutData
{
    public int _schedule;
    public int _cycle;
    public DateTime _time;
    public double _timeDouble;
    public int _count;
    public int _rage;
    public long _attack;
}
