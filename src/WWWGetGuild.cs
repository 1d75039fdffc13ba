/*
 * Searches guilds and feeds the results to the guild search popup. The caller sets _search and
 * _countPerPage, and Req adds the user id. On success Ack passes the whole reply to the popup if
 * it is open. Either way the result stays in _outputParam for the caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetGuildParamInput : WWWParamInput
{
	public string _search;
	public int _countPerPage;
}

public class GetGuildParamOutput : WWWParamOutput
{
    /// <summary>
    /// Echoes the search text and page size that were sent.
    /// </summary>
    public string _search;
	public int _countPerPage;
	public List<GetGuildPramOutPutData> _listData = new List<GetGuildPramOutPutData>();
}

[Serializable]
public class GetGuildPramOutPutData
{
	public int _guildId;
	public string _guildName;
	public byte _joinWay;
	public int _nationId;
	public short _member;
	public string _desc;
	public string _notice;
	public long _accumMedal;

	/// <summary>
	/// Copies all eight fields one by one; the string fields end up referring to the same immutable
	/// string objects.
	/// </summary>
	public void Copy(GetGuildPramOutPutData copy)
	{
		_guildId = copy._guildId;
		_guildName = copy._guildName;
		_joinWay = copy._joinWay;
		_nationId = copy._nationId;
		_member = copy._member;
		_desc = copy._desc;
		_notice = copy._notice;
		_accumMedal = copy._accumMedal;
	}
}

public class WWWGetGuild : WWWData
{
	private string _baseURL = "content/guild/getGuild/";
	public GetGuildParamInput _inputParam = new GetGuildParamInput();
	public GetGuildParamOutput _outputParam = new GetGuildParamOutput();
	
	public override void Req() 
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );
		
		// 베이스 호출
		base.Req();
	}
	
	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetGuildParamOutput>( response );
		// json -> class
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			
			return _outputParam;
		}

		// Only an open search popup is refreshed; with no popup the results are just returned.
		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildSearch);
		if(null != popup)
		{
			PopupGuildSearch guildSearch = popup.GetComponent<PopupGuildSearch>();
			
			guildSearch.UpdateList(_outputParam);
		}
		
		return _outputParam;
	}
}
