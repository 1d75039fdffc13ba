/*
 * Sends a suppressor boost request for the current user. On success it applies the returned items
 * and suppressor data to the inventory, then refreshes the suppressor popup if it is open. Req
 * stamps the user id and builds the web request with Ack as its callback before handing off to the
 * base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostSuppressorParamInput : WWWParamInput
{
	public long _idx;
	public int _suppressorId;
	public int _worldId;
	public int _stabilityLevel;
}

public class BoostSuppressorParamOutput : WWWParamOutput
{
	public SuppressorData _data = new SuppressorData();
	public List<Item> _itemList = new List<Item>();
}

public class WWWBoostSuppressor : WWWData
{
	private string _baseURL = "content/suppressor/boostSuppressor/";

	public BoostSuppressorParamInput _inputParam = new BoostSuppressorParamInput();
	public BoostSuppressorParamOutput _outputParam = new BoostSuppressorParamOutput();

	public override void Req()
	{
		this._inputParam._userId = Global.Instance._GameData._userId;

		this._webFormat = WebConnector.getWebFormat( this._baseURL, this._inputParam, new WebConnector.WebResult( this.Ack ), false, 3, true, string.Empty );

		base.Req ();
	}

	public WWWParamOutput Ack( string response )
	{
		this._outputParam = JsonUtility.FromJson<BoostSuppressorParamOutput>( response );

		// Any non-success result is logged and returned before inventory or popup are touched.
		if( this._outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{		
			Log.Error( "response content error" );

			return this._outputParam;
		}

		Global.Instance._GameData._inventory.changeItemListData( this._outputParam._itemList );

		Global.Instance.GetInventory().SetSuppressorData(this._outputParam._data);

		PopupSuppressor popup = PopupManager.Instance.GetPopupScript<PopupSuppressor>( PopupManager.PopupType.Suppressor );
		if( popup != null )
		{
			popup.UpdateInfo();
		}

		return this._outputParam;
	}
}
