/*
 * Requests the account's push settings and sends a device-type code and push token with the
 * request. The two byte flags in the reply are stored as booleans on the global game data.
 */
using UnityEngine;



public class GetOptionParamInput : WWWParamInput
{
	/// <summary>
	/// These values are sent as int codes in _pushTokenType. For example, an Android tablet sends 2
	/// and an iPad sends 4.
	/// </summary>
	public enum DeviceTokenType { PC = 0, Android = 1, AndroidTablet = 2, iOS = 3, iOSTablet = 4, Nox = 5 }
	
	public int		_pushTokenType;
	public string	_pushToken;
}

public class GetOptionParamOutput : WWWParamOutput
{
	public byte		_pushEnable;
	public byte		_pushWorldBossEnable;

}

public class WWWGetOption : WWWData 
{
	string					_baseURL		= "content/account/getOption/";

	public GetOptionParamInput	_inputParam	= new GetOptionParamInput();
	public GetOptionParamOutput	_outputParam	= new GetOptionParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		// On mobile, Android is split by Util.IsTablet. Every other mobile platform counts as iOS
		// and is split by whether the device model contains "iPad".
		if (Application.isMobilePlatform == true)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				if (Util.IsTablet() == true)
				{
					_inputParam._pushTokenType = (int)GetOptionParamInput.DeviceTokenType.AndroidTablet;
				}
				else
				{
					_inputParam._pushTokenType = (int)GetOptionParamInput.DeviceTokenType.Android;
				}
			}
			// 태블릿인지 판단
			else if (SystemInfo.deviceModel.IndexOf("iPad") != -1)
			{
				_inputParam._pushTokenType = (int)GetOptionParamInput.DeviceTokenType.iOSTablet;
			}
			else
			{
				_inputParam._pushTokenType = (int)GetOptionParamInput.DeviceTokenType.iOS;
			}

			_inputParam._pushToken = PushHandler.Instance.GetDeviceToken();
		}
		else
		{
			// Mobile 플랫폼이 아니면 PC 입니다
			_inputParam._pushTokenType = (int)GetOptionParamInput.DeviceTokenType.PC;
			// Off mobile, which includes the editor, the type is PC (0) and the token is the fixed
			// text "Editor" instead of a device token.
			_inputParam._pushToken = "Editor";
		}

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, false );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<GetOptionParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Only exactly 1 counts as enabled, so 0 or any other byte value becomes false.
		Global.Instance._GameData._pushEnable = (_outputParam._pushEnable == 1 ? true : false);

		Global.Instance._GameData._pushWorldBossEnable = (_outputParam._pushWorldBossEnable == 1 ? true : false);

		return _outputParam;
	}

}
