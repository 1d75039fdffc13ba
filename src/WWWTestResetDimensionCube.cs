/*
 * Test request that resets the dimension cube on the server and updates the local copy from the
 * reply. Req stamps the user id and builds the request with true as an extra argument to
 * getWebFormat. Ack deserializes the reply.
 */
using UnityEngine;

/**
* @brief
* @date : 2016-10-05 오후 7:30:52
*/
public class TestResetDimensionCubeParamInput : WWWParamInput
{
	public TestResetDimensionCubeParamInput()
	{

	}
}

public class TestResetDimensionCubeParamOutput : WWWParamOutput
{
	/// <summary>
	/// Value the server returns after the reset; Ack copies it into _dimensionCubeAP in game data.
	/// </summary>
	public int _dimensionCubeAP;

	public TestResetDimensionCubeParamOutput()
	{
	}
}

public class WWWTestResetDimensionCube : WWWData
{
	#region 변수

	private string _baseURL = "test/testResetDimensionCube/";
	#endregion

	#region input output 변수
	public TestResetDimensionCubeParamInput _inputParam = new TestResetDimensionCubeParamInput();
	public TestResetDimensionCubeParamOutput _outputParam = new TestResetDimensionCubeParamOutput();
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

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), true);
		base.Req();
	}

	/**
	 * @brief 응답 수신
	 * @param response : json 데이터
	 * @ref 응답 실패( 닫기 ), 응답 성공( 변경한다 )
	 */
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<TestResetDimensionCubeParamOutput>(response);

		#region output param
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// On success the AP value comes from the response, while the completed list is simply
		// cleared locally. On failure neither changes.
		Global.Instance._GameData._dimensionCubeAP = _outputParam._dimensionCubeAP;
		Global.Instance._GameData._dimensionCompleteList.Clear();
		#endregion

		return _outputParam;
	}
	#endregion
}
