/*
 * Test request that asks the server to reset the character book. Req stamps the user id and
 * registers Ack. On success Ack does not edit local data; it reinitializes WebConnector and
 * returns to the Title scene.
 */
using UnityEngine;

/**
* @brief
* @date : 2016
*/
public class TestResetCharBookParamInput : WWWParamInput
{
	public TestResetCharBookParamInput()
	{

	}
}

public class TestResetCharBookParamOutput : WWWParamOutput
{
	public TestResetCharBookParamOutput()
	{
	}
}

public class WWWTestResetCharBook : WWWData
{
	#region 변수

	private string _baseURL = "test/testResetCharBook/";
	#endregion

	#region input output 변수
	public TestResetCharBookParamInput _inputParam = new TestResetCharBookParamInput();
	public TestResetCharBookParamOutput _outputParam = new TestResetCharBookParamOutput();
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
		_outputParam = JsonUtility.FromJson<TestResetCharBookParamOutput>(response);

		#region output param
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The connector is reinitialized before the scene changes to Title. On failure neither
		// happens and only an error is logged.
		WebConnector.Instance.init();
		SceneDirector.ChangeScene("Title");
		#endregion

		return _outputParam;
	}
	#endregion
}
