/*
 * Loads a guild's member list and refreshes the guild detail popup's list with it. Req stamps the
 * user id and registers Ack as the reply handler. Ack deserializes the JSON, turns each member's
 * double logout time into a DateTime, and passes the whole output to PopupGuildDetail.UpdateList
 * when that popup is found.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildMemberListParamInput : WWWParamInput
{
	public int								_guildId;
}
            
public class GetGuildMemberListParamOutput : WWWParamOutput
{
	public int						        _guildId;	
	public List<GetGuildMemberPramOutPutData>		_listData = new List<GetGuildMemberPramOutPutData>();
}

[Serializable]
public class GetGuildMemberPramOutPutData
{
	public long				                    _idx;
	public int				                    _userId;
	public byte				                    _position;
	public string			                    _userName;
    public int _honor;
    public int _guildMedal;

    public DateTime _lastLogoutTime;
    /// <summary>
    /// Carries the logout time in the JSON; Ack converts it into _lastLogoutTime because
    /// JsonUtility does not fill DateTime fields.
    /// </summary>
    public double _lastLogoutTimeDouble;

    public int _titleId;
}

public class WWWGetGuildMemberList : WWWData
{
	/** url path */
	private string _baseURL = "content/guild/getGuildMemberList/";

	public GetGuildMemberListParamInput 	_inputParam 			= new GetGuildMemberListParamInput();
	public GetGuildMemberListParamOutput	_outputParam 			= new GetGuildMemberListParamOutput();

	public WWWGetGuildMemberList()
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
		_outputParam = JsonUtility.FromJson<GetGuildMemberListParamOutput>(response);
		// On failure both the time conversion and the popup update are skipped, and the parsed
		// output is returned as is.
		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        // Runs before the popup update, so every row handed over already has its DateTime set; an
        // empty list simply skips the loop.
        foreach (GetGuildMemberPramOutPutData _rowData in _outputParam._listData)
        {
            _rowData._lastLogoutTime = Util.gettimeof64bit(_rowData._lastLogoutTimeDouble);
        }

        GameObject _popupObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail);
        if (null != _popupObject)
        {
            PopupGuildDetail _popup = _popupObject.GetComponent<PopupGuildDetail>();
            _popup.UpdateList(_outputParam);
        }

		return _outputParam;		
	}
}
