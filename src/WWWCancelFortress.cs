/*
 * Cancels a fortress on an other-world tile and cleans up locally. Ack removes the fortress by the
 * index from the request, not the reply. It stores the returned tile only when that tile has a
 * positive index. It then closes the fortress popup and shows a message that names the fortress
 * from the table.
 */
using UnityEngine;

public class CancelFortressParamInput : WWWParamInput
{
	public int _worldId = 0;
	public int _cityId = 0;
	public long _tileIdx = 0;
	public int _tileId = 0;
	public long _fortressIdx = 0;
	public int _fortressId = 0;
}

public class CancelFortressParamOutput : WWWParamOutput
{
	public long _fortressIdx = 0;
	public int _fortressId = 0;
	public int _worldId = 0;
	public TilePramOutPutData _tileData = new TilePramOutPutData();
}


public class WWWCancelFortress : WWWData
{
	string _baseURL = "content/otherworld/cancelFortress/";
	public CancelFortressParamInput _inputParam = new CancelFortressParamInput ();
	public CancelFortressParamOutput _outputParam = new CancelFortressParamOutput ();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<CancelFortressParamOutput> (response);

		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The request's index is used, so the removal does not depend on the reply's fortress
		// fields.
		Global.Instance.GetInventory().RemoveFortress(_inputParam._fortressIdx);

		// A tile with an index of zero or less is not stored; only a positive index replaces the
		// inventory tile.
		if( 0 < _outputParam._tileData._idx )
			Global.Instance.GetInventory().SetOtherWorldTile(_outputParam._tileData);

		PopupManager.Instance.Close(PopupManager.PopupType.Fortress, Define.PopupAnimation.Close);

		// The request's fortress id selects the table entry whose name fills the format string.
		DesignFort fortData = TableManager.Instance.getFort (_inputParam._fortressId);
		string strmsg = string.Format (TableManager.String (106208), TableManager.String (fortData._name));
		InstanceMsg.Instance.AddMsg( strmsg );

		return _outputParam;
	}

}
