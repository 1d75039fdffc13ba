/*
 * Fetches recalculated suppressor data and copies it into inventory and the related worlds. The
 * request carries only the user id. Ack stores each returned entry, copies its stability point and
 * level onto the world with the same id, and reinitializes the suppressor popup if it is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class CalcSuppressorParamInput : WWWParamInput
{
}

public class CalcSuppressorParamOutput : WWWParamOutput
{
	
	public List<SuppressorData> _suppressorDataList = new List<SuppressorData>();
}


public class WWWCalcSuppressor : WWWData
{
	string _baseURL = "content/suppressor/calcSuppressor/";
	public CalcSuppressorParamInput _inputParam = new CalcSuppressorParamInput ();
	public CalcSuppressorParamOutput _outputParam = new CalcSuppressorParamOutput ();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<CalcSuppressorParamOutput> (response);

		if( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}


		// An empty list stores nothing, but the popup below is still reinitialized.
		foreach (SuppressorData suppressordata in _outputParam._suppressorDataList)
		{
			Global.Instance.GetInventory().SetSuppressorData(suppressordata);

			World _world = Global.Instance.GetInventory().GetWorld(suppressordata._worldId);
			if( _world != null )
			{
				// Worlds missing from inventory are skipped; the suppressor entry itself is still
				// stored.
				_world._stabilityPoint = suppressordata._stabilityPoint;
				_world._stabilityLevel = suppressordata._stabilityLevel;
			}
		}

		// InitPopup runs once after the loop, so it sees every updated entry.
		PopupSuppressor suppressorpopup = PopupManager.Instance.GetPopupScript<PopupSuppressor> (PopupManager.PopupType.Suppressor);
		if (suppressorpopup != null)
			suppressorpopup.InitPopup ();

		return _outputParam;
	}
}
