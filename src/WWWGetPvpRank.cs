/*
 * Pages through the PvP ranking with the global counter _loadedPageNumberPvp. Page 0 stores its
 * list on PopupPvpRanking's static field and fires a guild-id request with _isOpenGuild set. Later
 * pages go to the open ranking popup through recvEnd. Every successful reply advances the counter,
 * so resetting it to 0 restarts paging.
 */
using UnityEngine;

using System.Collections.Generic;

public class GetPvpRankParamInput : WWWParamInput
{
	public int			loadedPageNumber;
}

public class GetPvpRankParamOutput : WWWParamOutput
{
	public List< pvpRank > _listData = new List<pvpRank>();
}

public class WWWGetPvpRank : WWWData 
{
	string					_baseURL		= "content/Pvp/getPvpRank/";

	public GetPvpRankParamInput	_inputParam	= new GetPvpRankParamInput();
	public GetPvpRankParamOutput	_outputParam	= new GetPvpRankParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam.loadedPageNumber = Global.Instance._loadedPageNumberPvp;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetPvpRankParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Later pages are dropped if the ranking popup is not open, but the counter still
		// advances.
		if( Global.Instance._loadedPageNumberPvp == 0 )
		{
			PopupPvpRanking._listData = _outputParam._listData;	//List<PopupPvpRanking.listData>로 형변환 됨으로 static 사용.

			WWWGetGuildId WWWGetGuildId = WebConnector.Instance.Add<WWWGetGuildId>();
			WWWGetGuildId._inputParam._isOpenGuild = true;
			WWWGetGuildId.Req();

		}
		else
		{
			GameObject _goPopup = PopupManager.Instance.GetPopup( PopupManager.PopupType.PvpRanking );
			if( null != _goPopup )
			{
				PopupPvpRanking popup = _goPopup.gameObject.GetComponent<PopupPvpRanking>();
				if( null != popup )
				{
					popup.recvEnd( _outputParam._listData );
				}
			}
		}

		// Failed replies return before this line, so the same page is requested again on the next
		// call.
		Global.Instance._loadedPageNumberPvp++;
		return _outputParam;
	}
}
