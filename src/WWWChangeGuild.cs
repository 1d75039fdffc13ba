/*
 * Submits edited guild details and shows the updated information. Req passes the description and
 * notice through the prohibited-words filter before sending. Ack turns a prohibition result into a
 * message and reports it as success. On a real success it closes the detail popup and refreshes
 * the guild popup with the returned data.
 */
using System;
using LitJson;
using UnityEngine;

public class ChangeGuildParamInput : WWWParamInput
{
	public GetGuildPramOutPutData _data = new GetGuildPramOutPutData();
}

public class ChangeGuildParamOutput : WWWParamOutput
{
	public GetGuildPramOutPutData _data = new GetGuildPramOutPutData();
}

public class WWWChangeGuild : WWWData
{
	private string _baseURL = "content/guild/changeGuild/";
	
	public ChangeGuildParamInput _inputParam = new ChangeGuildParamInput();
	public ChangeGuildParamOutput _outputParam = new ChangeGuildParamOutput();
	
	public WWWChangeGuild()
       	{
       	}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		// The filtered text is written back into _inputParam._data, so the caller's data object is
		// changed in place before it is serialised.
		_inputParam._data._desc = TableManager.Instance.ChangeProhibitedWords(_inputParam._data._desc);
		_inputParam._data._notice = TableManager.Instance.ChangeProhibitedWords(_inputParam._data._notice);

		_webFormat = WebConnector.getWebFormat(_baseURL, 
		                                       _inputParam, new WebConnector.WebResult(Ack), false
		                                       );
		                                       
		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeGuildParamOutput>(response);

		// A prohibited-word rejection shows string 54863 and is returned as success, so only other
		// failures log an error.
		if( _outputParam._result == WWWData.STATE.STATE_USERNAME_PROHIBITION )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54863));
			_outputParam._result = WWWData.STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		PopupManager.Instance.Close(PopupManager.PopupType.GuildDetail);

		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Guild);
		if( null != popup )
		{
			PopupGuild script = popup.GetComponent<PopupGuild>();
			
			// The guild popup is always refreshed with the owner position, whatever the user's
			// actual rank.
			script.UpdateInformation(_outputParam._data, PopupGuildDetail.ePosition.owner);
		}
		
		return _outputParam;
	}
}
