/*
 * Fetches notices for the current user and, on success, passes each returned NoticeInfo to
 * NoticeMsg in list order. A failed result returns without logging, unlike the other calls here.
 */
using UnityEngine;


using System.Collections.Generic;

public class GetNoticeParamInput : WWWParamInput
{
}

public class GetNoticeParamOutput : WWWParamOutput
{
	public List<NoticeInfo>	_listData		= new List<NoticeInfo>();

}

public class WWWGetNotice : WWWData 
{
	string					_baseURL		= "content/Notice/getNoticeController/";

	public GetNoticeParamInput	_inputParam	= new GetNoticeParamInput();
	public GetNoticeParamOutput	_outputParam	= new GetNoticeParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetNoticeParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			return _outputParam;
		}

		// An empty list adds nothing, and duplicates are passed along as received.
		foreach( var noticeInfo in _outputParam._listData)
		{
			NoticeMsg.Instance.AddNotice(noticeInfo);
		}

		return _outputParam;
	}
}

[System.Serializable]
public class NoticeInfo
{
	public int		_idx;
	/// <summary>
	/// Start and end times stay as strings here, and nothing in this call parses them.
	/// </summary>
	public string	_strStartTime;
	public string	_strEndTime;
	public string	_msg;
}
