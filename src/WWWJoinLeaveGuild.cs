/*
 * Sends three guild requests: join a guild, accept or reject an applicant, and leave a guild. Each
 * Req fills in the user id, builds a web format bound to its Ack and calls base.Req. Each Ack
 * parses the JSON reply with JsonUtility and then updates the shared Global game data and any open
 * popups. Some known failure codes show a message and are rewritten to STATE_SUCCESS before
 * returning, while other non-success codes are logged and returned unchanged. A successful direct
 * join also queues a guild boss state request and reports Guild_Join mission progress.
 */
using UnityEngine;
using System;

//------------------------------------------------------------------------------
// joinGuild
//------------------------------------------------------------------------------
public class WWWJoinGuild : WWWData
{
    /// <summary>
    /// Endpoint path handed to WebConnector.getWebFormat together with the input and the Ack
    /// callback.
    /// </summary>
    string _baseURL = "content/guild/joinGuild/";

    public JoinGuildParamInput _inputParam = new JoinGuildParamInput();
    public JoinGuildParamOutput _outputParam = new JoinGuildParamOutput();

    //------------------------------------------------------------------------------
    // Request HTTP
    //------------------------------------------------------------------------------
    public override void Req()
    {
        // The user id is filled in from the global game data on every call, so callers only set
        // the guild-specific fields.
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }


    //------------------------------------------------------------------------------
    // Process response
    //------------------------------------------------------------------------------
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<JoinGuildParamOutput>(response);

        // When the user is already a member, a message is shown, all four guild popups close and
        // the result is turned into success, so the generic error log below is skipped.
        if(_outputParam._result == WWWData.STATE.STATE_GUILD_ALREADY_JOIN) // 이미 가입한 길드
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60230);

            PopupManager.Instance.Close(PopupManager.PopupType.Guild, Define.PopupAnimation.Close);
            PopupManager.Instance.Close(PopupManager.PopupType.GuildDetail, Define.PopupAnimation.Close);
            PopupManager.Instance.Close(PopupManager.PopupType.GuildCreate, Define.PopupAnimation.Close);
            PopupManager.Instance.Close(PopupManager.PopupType.GuildSearch, Define.PopupAnimation.Close);

            // After this rewrite the returned output no longer carries the error code.
            _outputParam._result = global::WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }
        else if(_outputParam._result == WWWData.STATE.STATE_GUILD_MEMBER_FULL) // 해당 길드 정원 초과
        {
            // When the guild is full, only a message is shown and the popups stay open.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60409);

            _outputParam._result = global::WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }
        else if(_outputParam._result == WWWData.STATE.STATE_GUILD_JOIN_COOLTIME) // 길드 가입 제한시간
        {
            // The server sends the join timestamp as a double. It is converted to DateTime before
            // the user info is stored globally, because the cooldown math below reads the DateTime
            // field.
            _outputParam._userGameInfo._guildJoinCntDate = Util.gettimeof64bit(_outputParam._userGameInfo._guildJoinCntDateDouble);
            Global.Instance._GameData._userGameInfo = _outputParam._userGameInfo;
        
            // The current time is UTC shifted by nine hours, the same shift SendProgress uses for
            // its day checks.
            System.DateTime curTime = System.DateTime.UtcNow.AddHours(9);	// 현재 시간
            System.TimeSpan diffTime = curTime - Global.Instance._GameData._userGameInfo._guildJoinCntDate;
            // This is the number of seconds elapsed since the last join. A timestamp in the future
            // gives a negative value, which is clamped to 0.
            int time = (int)diffTime.TotalSeconds;
            time = Math.Max(0, time);
		
            // The remaining cooldown is the configured GUILDLEAVE_COOLTIME minus the elapsed time,
            // floored at 0. int.Parse throws if the config value is not an integer.
            int guildJoinCoolTime = int.Parse(TableManager.GameConfig("GUILDLEAVE_COOLTIME"));
            time = guildJoinCoolTime - time;
            time = Math.Max(0, time);
			
            string text = string.Empty;
            // The unit is chosen by size, using integer division. For example, a cooldown of 86400
            // with 3000 seconds elapsed leaves 83400, which is at least 3600, so 23 hours is
            // shown; 90 seconds left would show 1 minute.
            if( 3600 <= time)
            {
                text = string.Format(TableManager.String(60235) + "\n\n" + TableManager.String(60232), time / 3600);
            }
            else if( 60 <= time)
            {
                text = string.Format(TableManager.String(60235) + "\n\n" + TableManager.String(60233), time / 60);
            }
            else
            {
                text = string.Format(TableManager.String(60235) + "\n\n" + TableManager.String(60234), time);
            }

            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, text);

            _outputParam._result = global::WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }

        // Any other non-success code is logged and returned with its code intact.
        if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // This is the same timestamp conversion as in the cooldown branch, done on every
        // successful reply.
        _outputParam._userGameInfo._guildJoinCntDate = Util.gettimeof64bit(_outputParam._userGameInfo._guildJoinCntDateDouble);
        Global.Instance._GameData._userGameInfo = _outputParam._userGameInfo;

        // For join way 2 the Ack ends here with a message: the guild id and name are not stored
        // and no popups change.
        if(_outputParam._joinWay == 2) // 길드 가입 신청 성공
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60401);

            _outputParam._result = global::WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }

        // Other join ways store the new guild before PopupGuild opens, because InitPopup is given
        // the stored id.
        Global.Instance._GameData._guildId = _outputParam._guildId;
        Global.Instance._GameData._guildName = _outputParam._guildName;
       
        // The search and detail popups close, and the main guild popup opens in their place.
        PopupManager.Instance.Close(PopupManager.PopupType.GuildSearch, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.GuildDetail, Define.PopupAnimation.Close);

        PopupGuild popupGuild = PopupManager.Instance.Show<PopupGuild>(PopupManager.PopupType.Guild, Define.PopupAnimation.Open);
        popupGuild.InitPopup(Global.Instance._GameData._guildId);

        // A follow-up request for the guild's boss state is queued through WebConnector.
        WWWGetGuildNewBossState wwwRequest = WebConnector.Instance.Add<WWWGetGuildNewBossState>();
        wwwRequest.Req();

        // With isFixValue true, Guild_Join missions are set to 1 rather than increased by 1, so a
        // stored 1 stays 1 after another join.
        WWWMissionProgress.SendProgress(DesignMission.Condition.Guild_Join, 1, true);

        return _outputParam;
    }
}


/// <summary>
/// The input and output have the same fields; the output echoes which applicant was handled and
/// whether they were accepted.
/// </summary>
[System.Serializable]
public class JoinGuildMemberParamInput : WWWParamInput
{
    public int _guildId;
    public int _guildMemberIdx;
    public int _guildMemberUserId;
    /// <summary>
    /// Setting this to true accepts the applicant. The Ack reloads the detail member list only when
    /// the reply says accepted.
    /// </summary>
    public bool _isAccept;
}

[System.Serializable]
public class JoinGuildMemberParamOutput : WWWParamOutput
{
    public int _guildId;
    public int _guildMemberIdx;
    public int _guildMemberUserId;
    public bool _isAccept;
}


//------------------------------------------------------------------------------
//joinGuildMember
//------------------------------------------------------------------------------
public class WWWJoinGuildMember : WWWData
{
    string _baseURL = "content/guild/joinGuildMember/";

    public JoinGuildMemberParamInput _inputParam = new JoinGuildMemberParamInput();
    public JoinGuildMemberParamOutput _outputParam = new JoinGuildMemberParamOutput();

    //------------------------------------------------------------------------------
    // Request HTTP
    //------------------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }


    //------------------------------------------------------------------------------
    // Process response
    //------------------------------------------------------------------------------
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<JoinGuildMemberParamOutput>(response);

        GameObject go = null;

        // If the applicant has already joined a guild, their name is read from the open new-member
        // popup before that list reloads. If the popup is not open, the name in the message stays
        // empty.
        if(_outputParam._result == WWWData.STATE.STATE_GUILD_ALREADY_JOIN)
        {
            string joinName = string.Empty;

            go = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildNewMember);
            if(null != go)
            {
                PopupGuildNewMember script = go.GetComponent<PopupGuildNewMember>();
                joinName = script.GetUserName(_outputParam._guildMemberUserId);
                script.RequestList();
            }

            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, string.Format(TableManager.String(60408), joinName));

            _outputParam._result = global::WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }
        else if(_outputParam._result == WWWData.STATE.STATE_GUILD_MEMBER_FULL)
        {
            // When the guild is full, only a message is shown and the result is rewritten to
            // success.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60409);

            _outputParam._result = global::WWWData.STATE.STATE_SUCCESS;
            return _outputParam;
        }

        if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // This stays null when the detail popup is not open, and the refreshes below then skip it.
        PopupGuildDetail guildDetailScript = null;

        go = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail);
        if(null != go)
        {
            guildDetailScript = go.GetComponent<PopupGuildDetail>();
        }

        // Only an accepted applicant changes the member list, so the detail list is re-requested
        // only in that case.
        if(true == _outputParam._isAccept)
        {
            if(null != guildDetailScript)
            {
                guildDetailScript.RequestList();
            }
        }

        // The new-member list is reloaded whether the applicant was accepted or rejected.
        go = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildNewMember);
        if(null != go)
        {
            PopupGuildNewMember script = go.GetComponent<PopupGuildNewMember>();
            script.RequestList();
        }

        // Guild information is re-requested whenever the detail popup is open, regardless of
        // _isAccept.
        if(null != guildDetailScript)
        {
            guildDetailScript.RequestInformation();    
        }        

        return _outputParam;
    }
}


[System.Serializable]
public class LeaveGuildMemberParamInput : WWWParamInput
{
    public int _guildId;
}

[System.Serializable]
public class LeaveGuildMemberParamOutput : WWWParamOutput
{
    public int _guildId;
}


//------------------------------------------------------------------------------
//leaveGuildMember
//------------------------------------------------------------------------------
public class WWWLeaveGuildMember : WWWData
{
    string _baseURL = "content/guild/leaveGuildMember/";

    public LeaveGuildMemberParamInput _inputParam = new LeaveGuildMemberParamInput();
    public LeaveGuildMemberParamOutput _outputParam = new LeaveGuildMemberParamOutput();

    //------------------------------------------------------------------------------
    // Request HTTP
    //------------------------------------------------------------------------------
    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

        base.Req();
    }


    //------------------------------------------------------------------------------
    // Process response
    //------------------------------------------------------------------------------
    public WWWParamOutput Ack(string response)
    {
        _outputParam = JsonUtility.FromJson<LeaveGuildMemberParamOutput>(response);

        // On failure no local guild state is changed.
        if(_outputParam._result != WWWData.STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The guild popups close first. Then the local guild data is cleared: the id is set to 0,
        // the name is emptied, the agit data is cleared and the new boss reward flag is reset.
        PopupManager.Instance.Close(PopupManager.PopupType.Guild, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.GuildDetail, Define.PopupAnimation.Close);

        Global.Instance._GameData._guildId = 0;
        Global.Instance._GameData._guildName = string.Empty;

        Global.Instance._GameData._agit.Clear();

        Global.Instance._GameData._isNewBossReward = false;

        // The current scene is cast to both world scene types. A failed cast yields null, so only
        // a scene that matches a cast gets its boss icon and agit notice updated.
        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;

        if( null != worldScene)
        {
            worldScene._globalMenu.UpdateBossIcon();
            worldScene._globalMenu.UpdateAgitNotice();
        }

        if( null != otherWorldScene)
        {
            otherWorldScene._globalMenu.UpdateBossIcon();
            otherWorldScene._globalMenu.UpdateAgitNotice();
        }
					
        return _outputParam;
    }
}
