/*
 * Fetches the ad state and, on success, stores only the general store refresh flag in the global
 * game data; a failed reply leaves that flag unchanged.
 */
using UnityEngine;

public class GetAdsParamInput : WWWParamInput
{
	/// <summary>
	/// Has no fields of its own; only the user id set in Req is sent.
	/// </summary>
	public GetAdsParamInput() {}
}
public class GetAdsParamOutput : WWWParamOutput
{
	public bool _isGeneralStoreRefresh;
}

public class WWWGetAds : WWWData
{
	string _baseURL = "content/ads/getAds/";

	public GetAdsParamInput _inputParam = new GetAdsParamInput();
	public GetAdsParamOutput _outputParam = new GetAdsParamOutput();

	public WWWGetAds() {}
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetAdsParamOutput>(response);

		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        Global.Instance._GameData._isGeneralStoreRefresh = _outputParam._isGeneralStoreRefresh;

		return _outputParam;
	}
}
