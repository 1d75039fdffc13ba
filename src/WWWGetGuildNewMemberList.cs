/*
 * Loads a guild's new member list and refreshes the new member popup with it. Req stamps the user
 * id and registers Ack. Ack deserializes the reply and, on success, passes the whole output to
 * PopupGuildNewMember.UpdateList.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildNewMemberListParamInput : WWWParamInput
{
	/// <summary>
	/// Filled by the caller before Req to choose the guild.
	/// </summary>
	public int								_guildId;
}
            
public class GetGuildNewMemberListParamOutput : WWWParamOutput
{
	public int						        _guildId;	
	public List<GetGuildNewMemberPramOutPutData>		_listData = new List<GetGuildNewMemberPramOutPutData>();
}

[Serializable]
public class GetGuildNewMemberPramOutPutData
{
	public long				                    _idx;
	public int				                    _userId;
	public string			                    _userName;
    public int _honor;
    public int _guildMedal;
}

public class WWWGetGuildNewMemberList : WWWData
{
	/** url path */
	private string _baseURL = "content/guild/getGuildNewMemberList/";

	public GetGuildNewMemberListParamInput 	_inputParam 			= new GetGuildNewMemberListParamInput();
	public GetGuildNewMemberListParamOutput	_outputParam 			= new GetGuildNewMemberListParamOutput();

	public WWWGetGuildNewMemberList()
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
		_outputParam = JsonUtility.FromJson<GetGuildNewMemberListParamOutput>(response);
		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        // When no popup object is found, the parsed reply is only returned to the caller.
        GameObject _popupObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildNewMember);
        if (null != _popupObject)
        {
            PopupGuildNewMember _popup = _popupObject.GetComponent<PopupGuildNewMember>();
            _popup.UpdateList(_outputParam);
        }

		return _outputParam;		
	}
}
