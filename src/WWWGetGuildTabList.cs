using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// _tab picks chat or boss rows; _lastChatIdx pages the chat list.
/// </summary>
public class GetGuildTabListParamInput : WWWParamInput
{
	public int								_guildId;
	public byte								_tab;
	public long								_lastChatIdx;
}
            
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
    public DateTime _newBossAPTime;
    public double _newBossAPTimeDouble;
}

[Serializable]
public class GetGuildTabChatPramOutPutData
{
	public long				                    _idx;
	/// <summary>
	/// Chat times stay default here; Ack does not convert _addTimeDouble.
	/// </summary>
	public int				                    _userId;
	public int				                    _guildId;
	public byte				                    _type;
	public string			                    _chat;
	public DateTime			                    _addTime;
	public double			                    _addTimeDouble;
	public string			                    _userName;
}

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

/// <summary>
/// _state holds a State value as a byte; None 0, Explore 1, Battle 2, Rest 3.
/// </summary>
[Serializable]
public class GetGuildTabNewBossPramOutPutData
{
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
    /// <summary>
    /// These plain ints are copied as given, unlike the DateTime fields, which the parser does not
    /// fill.
    /// </summary>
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

public class WWWGetGuildTabList : WWWData
{
	/** url path */
	private string _baseURL = "content/guild/getGuildTabList/";

	public GetGuildTabListParamInput 	_inputParam 			= new GetGuildTabListParamInput();
	public GetGuildTabListParamOutput	_outputParam 			= new GetGuildTabListParamOutput();

	public WWWGetGuildTabList()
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
		_outputParam = JsonUtility.FromJson<GetGuildTabListParamOutput>(response);
		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        GameObject _popupObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildChat);
        // Chat rows are applied only when the response is for the chatting tab, so a boss tab
        // reply never touches the chat view.
        if (null != _popupObject && _outputParam._tab == (byte)PopupGuildChat.eGuildTab.Chatting)
        {
            PopupGuildChat _popup = _popupObject.GetComponent<PopupGuildChat>();
            // A positive last index marks a paged reply, e.g. 0 for the first page and 120 when
            // loading rows before index 120.
            _popup.UpdateList(_outputParam._chatList, 0 < _outputParam._lastChatIdx);
        }

        _popupObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildBoss);
		// Boss rows likewise go only to the record tab of an open boss popup.
		if(null != _popupObject && _outputParam._tab == (byte)PopupGuildBoss.eGuildTab.Record)
		{
			PopupGuildBoss _popup = _popupObject.GetComponent<PopupGuildBoss>();
			_popup.UpdateList(_outputParam._bossList);
		}

        // Boss state is stored only when the reply is for the player's own guild, so viewing
        // another guild does not overwrite it.
        if (Global.Instance._GameData._guildId == _outputParam._guildId)
        {
            // Stored data must be set before UpdateBossAP and the icon refresh, which read it.
            Global.Instance._GameData.SetGuildNewBossData(_outputParam._isNewBossReward, _outputParam._newBossSchedule);

            // _newBossAP and its time are not stored here; the popup refresh reads whatever stored
            // AP already holds.
            PopupGuild _guildPopup = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
            if (null != _guildPopup)
            {
                _guildPopup.UpdateBossAP();
            }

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
        }

		return _outputParam;		
	}
}
