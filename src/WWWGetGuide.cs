/*
 * Fetches the ids of the guides the player has seen and adds each one to the inventory. Req sends
 * only the user id, so _guideID is not set here.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetGuideParamInput : WWWParamInput
{
	public int _guideID;
}

public class GetGuideParamOutput : WWWParamOutput
{
	public List<int> _guideList = new List<int>();
}

public class WWWGetGuide : WWWData
{
	private string _baseURL = "content/account/getGuide/";
	public GetGuideParamInput _inputParam = new GetGuideParamInput();
	public GetGuideParamOutput _outputParam = new GetGuideParamOutput();

	public override void Req() 
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, new WebConnector.WebResult( Ack ) );

		// 베이스 호출
		base.Req();
	}
	
	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetGuideParamOutput>( response );
		// json -> class
		if ( _outputParam._result != STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			
			return _outputParam;
		}

		// Each id is added in reply order; an empty list changes nothing.
		foreach (int guideID in _outputParam._guideList)
		{
			Global.Instance.GetInventory().AddGuide(guideID);
		}

		return _outputParam;
	}
}
