/*
 * Requests one guild's details and pushes them into whichever guild popups are open. Req stamps
 * the current user id onto the input and registers Ack as the callback. Ack parses the JSON reply
 * into GetGuildInfoParamOutput and converts the double timestamps into DateTime fields. It then
 * refreshes the guild detail popup with the whole result, and the guild popup with the guild data,
 * position, vote and agit info. A failed result only logs and returns before any popup is touched.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildInfoParamInput : WWWParamInput
{
	public int			_guildId;
    /// <summary>
    /// Ack reads this back after the reply arrives. When true, the open guild popup also runs its
    /// vote refresh, so the caller sets it before Req.
    /// </summary>
    public bool         _isOpenVote;
}
            
public class GetGuildInfoParamOutput : WWWParamOutput
{
	public int						    _guildId;
	public byte						    _position;

    public GetGuildPramOutPutData _data = new GetGuildPramOutPutData();
    public List<GetGuildBossKillPramOutPutData> _listData = new List<GetGuildBossKillPramOutPutData>();
    public GetGuildVotePramOutPutData _voteData = new GetGuildVotePramOutPutData();

    public int _newMemberCount;
    public AgitPramOutPutData _dataAgit = new AgitPramOutPutData();
    public int _rank;
    public bool _isVote;
}

[Serializable]
public class GetGuildBossKillPramOutPutData
{
	public long								_idx;
	public long								_bossIdx;
	public int								_guildId;
	public int								_monsterId;
    public int _medal;

    public DateTime _killTime;
    /// <summary>
    /// JsonUtility does not fill DateTime fields, so the time arrives as this double and Ack
    /// converts it into _killTime.
    /// </summary>
    public double _killTimeDouble;
}

[Serializable]
public class GetGuildVotePramOutPutData
{
    public int _guildId;
    public byte _type;
    public int _proposerUserId;
    public string _proposerUserName;
    public short _agreeCount;
    public short _agreeLimit;

    public DateTime _proposerTime;
    public double _proposerTimeDouble;
    public int _ownerUserId;
    public string _ownerUserName;
    public short _voteCount;
    public short _memberCount;
}


public class WWWGetGuildInfo : WWWData
{
	/** url path */
	private string _baseURL = "content/guild/getGuildInfo/";

	public GetGuildInfoParamInput 	_inputParam 			= new GetGuildInfoParamInput();
	public GetGuildInfoParamOutput	_outputParam 			= new GetGuildInfoParamOutput();

	public WWWGetGuildInfo()
		: base()
	{
	}

	public override void Req()
	{
		// Set on every request, so the input always carries the logged-in user whatever the caller
		// left there.
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetGuildInfoParamOutput>(response);
		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        foreach (GetGuildBossKillPramOutPutData _rowData in _outputParam._listData)
        {
            _rowData._killTime = Util.gettimeof64bit(_rowData._killTimeDouble);
        }

        // Converted even when no vote is pending, so _proposerTime always reflects whatever double
        // the reply held.
        _outputParam._voteData._proposerTime = Util.gettimeof64bit(_outputParam._voteData._proposerTimeDouble);

        GameObject _popupObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail);
        if (null != _popupObject)
        {
            PopupGuildDetail _popup = _popupObject.GetComponent<PopupGuildDetail>();
            _popup.UpdateInformation(_outputParam);
        }

        _popupObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.Guild);
        if (null != _popupObject)
        {
            PopupGuild _popup = _popupObject.GetComponent<PopupGuild>();
            // The byte position goes through its decimal string, so a value of 2 becomes "2" and
            // Enum.Parse returns the ePosition member numbered 2.
            _popup.UpdateInformation(_outputParam._data, (PopupGuildDetail.ePosition)Enum.Parse(typeof(PopupGuildDetail.ePosition), _outputParam._position.ToString()));

            _popup.UpdateVote(_outputParam._voteData, _outputParam._isVote);

            _popup.UpdateAgitInfo(_outputParam._dataAgit);

            if (_inputParam._isOpenVote == true)
            {
                _popup.OnUpdateVote();
            }
        }

		return _outputParam;		
	}
}
