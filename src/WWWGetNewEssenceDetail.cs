/*
 * Requests the detail of one essence entry and, on success, opens the sanctum popup initialized
 * with the response. Req fills the user id and passes false as an extra argument to getWebFormat.
 * isIndicator reports the public flag, so callers choose whether an indicator is shown.
 */
using UnityEngine;

public class WWWGetNewEssenceDetail : WWWData 
{
	/// <summary>
	/// Returned by isIndicator; stays false unless the caller sets it before Req.
	/// </summary>
	public bool		isCreateIndicator	= false;

	string					_baseURL		= "content/newEssence/getNewEssenceDetail/";

	public GetNewEssenceDetailParamInput	_inputParam	= new GetNewEssenceDetailParamInput();
	public GetNewEssenceDetailParamOutput	_outputParam	= new GetNewEssenceDetailParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// Unlike the other requests here, this passes a fourth argument of false to getWebFormat.
		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetNewEssenceDetailParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The popup is opened only after a successful result and receives the whole output,
		// including the caller's own record and the user list.
		PopupSanctum popup = PopupManager.Instance.Show<PopupSanctum>( PopupManager.PopupType.Sanctum, Define.PopupAnimation.Open );
		popup.InitPopup( _outputParam );

		return _outputParam;
	}

	public override bool isIndicator()
	{
		return isCreateIndicator;
	}
}
