/*
 * Requests a PvP ranking list while a wait popup blocks interaction, and hands the reply to the
 * PvP popup's CallBack if that popup exists. The caller fills the page, my-rank flag and rank
 * range on _inputParam, because Req sets only the user id. The output carries the same four fields
 * alongside the rank entries.
 */
using UnityEngine;

using System.Collections.Generic;

public class GetPvpRank2ParamInput : WWWParamInput
{
	public int			_loadedPageNumber;
	public bool			_isMyRank;
	public int			_startRank;
	public int			_endRank;
}

public class GetPvpRank2ParamOutput : WWWParamOutput
{
	public int			_loadedPageNumber;
	public bool			_isMyRank;
	public int			_startRank;
	public int			_endRank;
	public List< pvpRank2 > _listData = new List<pvpRank2>();
}

[System.Serializable] 
public class pvpRank2
{
	public int			_userId;
	public int			_rank;
	public int			_winCount;
	public int			_loseCount;
	public int			_drawCount;
	public int			_rankPoint;
	public string		_name;
	public string		_guildName;
	public int			_titleId;
	public List<PvpObj>	_objList = new List<PvpObj>();
}

[System.Serializable] 
public class PvpObj
{
	public long			_characterIdx;
	public int			_characterId;
	public byte			_characterGrade;
	public byte			_characterEnchantLevel;
	public byte			_honorVestiture0;
	public byte			_honorVestiture1;
	public byte			_honorVestiture2;
	public byte			_honorVestiture3;
	public byte			_honorVestiture4;
	public byte			_honorVestiture5;
	public int			_type;
}

public class WWWGetPvpRank2 : WWWData 
{
	string					_baseURL		= "content/Pvp/getPvpRank2/";

	public GetPvpRank2ParamInput	_inputParam	= new GetPvpRank2ParamInput();
	public GetPvpRank2ParamOutput	_outputParam	= new GetPvpRank2ParamOutput();

	public override void Req()
	{	
		// The wait popup is shown before the request is built, so it stays up for the whole round
		// trip.
		PopupManager.Instance.Show<PopupInteractionWait>( PopupManager.PopupType.InteractionWait, Define.PopupAnimation.None, false );

		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetPvpRank2ParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			// The wait popup is closed on the failure path as well, so a bad reply does not leave
			// input blocked.
			PopupManager.Instance.Close(PopupManager.PopupType.InteractionWait);
			return _outputParam;
		}

		PopupPvp popup = PopupManager.Instance.GetPopupScript<PopupPvp>( PopupManager.PopupType.Pvp );
		if( null != popup )
		{
			popup.CallBack( _outputParam );
		}

		// Closing only after CallBack keeps input blocked while the PvP popup handles the list.
		PopupManager.Instance.Close(PopupManager.PopupType.InteractionWait);
		return _outputParam;
	}
}
