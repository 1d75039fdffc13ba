/*
 * Submits a new user name and stores the name the server returns. Four name-rejection results each
 * show their own message and are returned as success, so only other failures log an error. On
 * success, Ack updates the global user name and tells the name input popup that the change
 * succeeded.
 */
using System;
using LitJson;
using UnityEngine;

public class ChangeNameParamInput : WWWParamInput
{
	public string _userName;
}

public class ChangeNameParamOutput : WWWParamOutput
{
	public string _userName;
}

public class WWWChangeName : WWWData
{
	private string _baseURL = "content/account/changeName/";
	
	public ChangeNameParamInput _inputParam = new ChangeNameParamInput();
	public ChangeNameParamOutput _outputParam = new ChangeNameParamOutput();

	public WWWChangeName()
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
		_outputParam = JsonUtility.FromJson<ChangeNameParamOutput>(response);

		// Each rejection uses its own string table entry: name exists 54866, prohibited 54863,
		// invalid length 54864, otherwise impossible 54865.
		if( _outputParam._result == WWWData.STATE.STATE_USERNAME_EXIST )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54866));
			_outputParam._result = WWWData.STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if( _outputParam._result == WWWData.STATE.STATE_USERNAME_PROHIBITION )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54863));
			_outputParam._result = WWWData.STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if( _outputParam._result == WWWData.STATE.STATE_USERNAME_IMPOSSIBLE_LENGTH )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54864));
			_outputParam._result = WWWData.STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if( _outputParam._result == WWWData.STATE.STATE_USERNAME_IMPOSSIBLE )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54865));
			_outputParam._result = WWWData.STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The stored name comes from the response, not from _inputParam, so the server's version
		// is the one kept.
		Global.Instance._GameData._userName = _outputParam._userName;

		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.NameInput);
		if( null != popup )
		{
			PopupNameInput script = popup.GetComponent<PopupNameInput>();
			script.ChangeSuccess();
		}

		return _outputParam;
	}
}
