/*
 * Asks the server to reset the current user's characters. On success it reinitialises the web
 * connector and returns to the Title scene.
 */
using UnityEngine;

/**
* @brief
* @date : 2016-12-12 오전 11:52:56
*/
public class WWWTestResetChar : WWWData
{
	#region 변수

	private string _baseURL = "test/testResetChar/";

	#endregion

	#region input output 변수
	/// <summary>
	/// The input and output types are the shared reset parameter classes, which carry only
	/// inherited fields.
	/// </summary>
	public TestResetCharParamInput _inputParam = new TestResetCharParamInput();
	public TestResetCharParamOutput _outputParam = new TestResetCharParamOutput();
	#endregion

	#region 객체 생성, 초기화

	#endregion

	#region UI 갱신

	#endregion

	#region 서버 통신

	public override void Req()
	{
		#region input param
		_inputParam._userId = Global.Instance._GameData._userId;
		#endregion

		// This uses the shorter getWebFormat overload and wraps Ack in a WebConnector.WebResult
		// delegate.
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));
		base.Req();
	}

	/**
	 * @brief 응답 수신
	 * @param response : json 데이터
	 * @ref 응답 실패( 닫기 ), 응답 성공( 변경한다 )
	 */
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<TestResetCharParamOutput>(response);

		#region output param
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The connector is reset before the scene change; on failure neither happens.
		WebConnector.Instance.init();
		SceneDirector.ChangeScene("Title");
		#endregion

		return _outputParam;
	}
	#endregion
}
