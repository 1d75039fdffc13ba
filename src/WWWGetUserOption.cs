/*
 * Reads the user's detailed options from the server and copies the PvP auto-save flag into Global
 * game data.
 */
using UnityEngine;

/////////////////////////////////////////////////
/**
@class WWWGetUserOption
@brief 유저 상세옵션 가져오기
*/
public class WWWGetUserOption : WWWData
{
	private string _baseURL = "content/account/getUserOption/";
	public GetUserOptionParamInput  _inputParam;
	public GetUserOptionParamOutput _outputParam;

	/// <summary>
	/// Input and output are created here rather than where they are declared, so both exist before
	/// Req or Ack run.
	/// </summary>
	public WWWGetUserOption()
	{
		_inputParam  = new GetUserOptionParamInput();
		_outputParam = new GetUserOptionParamOutput();
	}
	
	override public void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// Ack is wrapped explicitly in WebConnector.WebResult, the callback type the other
		// requests get through implicit conversion.
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
	}

	//Web 성공
	public WWWParamOutput Ack(string response)
	{  
		//Json 데이터 파싱
		_outputParam = JsonUtility.FromJson<GetUserOptionParamOutput>(response);
		
		//Data 에러 체크
		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Only a successful reply overwrites the flag; on an error the previous value stays.
		Global.Instance._GameData._isPvpAutoSave = _outputParam._isPvpAutoSave;

		return _outputParam;
	}
}
