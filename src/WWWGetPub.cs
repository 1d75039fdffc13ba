/*
 * Fetches the pub's character slots and its last update time and stores them in the inventory. It
 * then refreshes the pub popup if it is open and the town scene's pub indicator if the town is
 * showing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetPubParamInput : WWWParamInput
{
}

public class GetPubParamOutput : WWWParamOutput
{
	public DateTime			_updateTime			= new DateTime(); //pub 업데이트 된 시간
	/// <summary>
	/// Milliseconds since 1970-01-01, which Ack uses to rebuild _updateTime.
	/// </summary>
	public double			_updateTimeDouble	= 0d;
	public List<GetPubPramOutPutData> _charList		= new List<GetPubPramOutPutData>();
}

[System.Serializable]
public class GetPubPramOutPutData
{
	public byte				_slot;			//슬롯번호
	public int				_charId;		//캐릭터Id
	public byte				_charGrade;		//캐릭터등급
}

public class WWWGetPub : WWWData 
{
	string					_baseURL		= "content/world/getPub/";

	public GetPubParamInput		_inputParam		= new GetPubParamInput();
	public GetPubParamOutput	_outputParam	= new GetPubParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetPubParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Values below 1 mean there is no update time and yield a default DateTime. Otherwise, for
		// example, 86400000 becomes 1970-01-02 00:00 with Unspecified kind.
		_outputParam._updateTime = _outputParam._updateTimeDouble < 1d ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._updateTimeDouble);
		Global.Instance._GameData._inventory.setPubUpdateTime(_outputParam._updateTime, _outputParam._updateTimeDouble);
		Global.Instance._GameData._inventory.setPubListData(_outputParam._charList);

		GameObject	goPopup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Pub);
		if( null != goPopup )
		{
			PopupPub PopupPub = goPopup.GetComponent<PopupPub>();
			PopupPub.PubUpdate(true);
		}

		// Only a TownScene is updated, so in other scenes this step is skipped.
		TownScene	curScene = SceneDirector.GetCurScene() as TownScene;
		if(curScene != null)
		{
			curScene.UpdatePubNew();
		}

		return _outputParam;
	}
}
