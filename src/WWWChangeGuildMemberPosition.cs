/*
 * Sets a guild member's position on the server. On success, Ack makes the open guild detail popup
 * request its list again instead of writing the new position into local data. The response fields
 * are read but not applied anywhere locally.
 */
using LitJson;
using UnityEngine;

public class ChangeGuildMemberPositionParamInput : WWWParamInput
{
	public int _guildId = 0;
	public int _guildMemberIdx = 0;
	public int _guildMemberUserId = 0;
	public byte _position = 0;
}

public class ChangeGuildMemberPositionParamOutput : WWWParamOutput
{
	public int _guildId = 0;
	public int _guildMemberIdx = 0;
	public int _guildMemberUserId = 0;
	public byte _position = 0;
}

public class WWWChangeGuildMemberPosition : WWWData
{
	private string _baseURL = "content/guild/changeGuildMemberPosition/";
	
	public ChangeGuildMemberPositionParamInput _inputParam = new ChangeGuildMemberPositionParamInput();
	public ChangeGuildMemberPositionParamOutput _outputParam = new ChangeGuildMemberPositionParamOutput();
	
	public WWWChangeGuildMemberPosition()
       	{
       	}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, 
		                                       _inputParam, new WebConnector.WebResult(Ack), false
		                                       );
		                                       
		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeGuildMemberPositionParamOutput>(response);

		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail);
		if( null != popup )
		{
			PopupGuildDetail script = popup.GetComponent<PopupGuildDetail>();
			
			// The popup's RequestList is the only follow-up; if the detail popup is closed,
			// nothing local changes.
			script.RequestList();
		}
		
		return _outputParam;
	}
}
