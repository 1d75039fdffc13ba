/*
 * Pages through the PvP battle record with the global counter _loadedPageNumberPvpRecord. Page 0
 * opens the record popup with the first list, and later pages are appended to it if it is still
 * open. Each successful reply advances the counter, sets the current season's record indexes to
 * _updateRecordIdx, and makes the PvP popup recheck its new-record state.
 */
using UnityEngine;

using System.Collections.Generic;

public class GetPvpRecordParamInput : WWWParamInput
{
	public int			loadedPageNumber;
}

public class GetPvpRecordParamOutput : WWWParamOutput
{
	public long			_updateRecordIdx;
	public List< pvpRecord > _listData = new List<pvpRecord>();
}

public class WWWGetPvpRecord : WWWData 
{
	string					_baseURL		= "content/Pvp/getPvpRecord/";

	public GetPvpRecordParamInput	_inputParam	= new GetPvpRecordParamInput();
	public GetPvpRecordParamOutput	_outputParam	= new GetPvpRecordParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam.loadedPageNumber = Global.Instance._loadedPageNumberPvpRecord;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetPvpRecordParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		GameObject _goPopup = null;
		if( Global.Instance._loadedPageNumberPvpRecord == 0 )
		{
			// Show creates the popup on the first page. On later pages it may have been closed, so
			// that lookup is null-checked.
			PopupPvpRecord popup = PopupManager.Instance.Show<PopupPvpRecord>( PopupManager.PopupType.PvpRecord, Define.PopupAnimation.Open );
			popup.InitPopup( _outputParam._listData );
		}
		else
		{
			_goPopup = PopupManager.Instance.GetPopup( PopupManager.PopupType.PvpRecord );
			if( null != _goPopup )
			{
				PopupPvpRecord popup = _goPopup.gameObject.GetComponent<PopupPvpRecord>();
				if( null != popup )
				{
					popup.recvEnd( _outputParam._listData );
				}

			}
		}

		Global.Instance._loadedPageNumberPvpRecord++;

		// Both indexes on the current season info get the same returned value, for example 120 and
		// 120, before the PvP popup is told to recheck.
		Global.Instance._GameData._curPvpInfo._lastRecordIdx = Global.Instance._GameData._curPvpInfo._updateRecordIdx = _outputParam._updateRecordIdx;
		_goPopup = PopupManager.Instance.GetPopup( PopupManager.PopupType.Pvp );
		if( null != _goPopup )
		{
			PopupPvp popup = _goPopup.gameObject.GetComponent<PopupPvp>();
			if( null != popup )
			{
				popup.checkNewRecord(false);
			}

		}
		return _outputParam;
	}
}
