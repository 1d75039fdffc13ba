/*
 * Test request that sends world, stability and material values to the server and restarts the
 * client on success. The caller sets the four input fields; Req adds only the user id and
 * registers Ack.
 */
using UnityEngine;

/**
* @brief
* @date : 2016-08-10 오후 3:11
*/
public class TestSuppressorParamInput : WWWParamInput
{
    /// <summary>
    /// Sent with the request; nothing in this class reads or checks these values.
    /// </summary>
    public int _worldId;
    public int _stabilityLevel;
    public int _stabilityPoint;
    public int _setMaterial;

    public TestSuppressorParamInput()
    {

    }
}

public class TestSuppressorParamOutput : WWWParamOutput
{

    public TestSuppressorParamOutput()
    {
    }
}

public class WWWTestSuppressor : WWWData
{
    #region 변수

    private string _baseURL = "test/testSuppressor/";
    #endregion

    #region input output 변수
    public TestSuppressorParamInput _inputParam = new TestSuppressorParamInput();
    public TestSuppressorParamOutput _outputParam = new TestSuppressorParamOutput();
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
        _outputParam = JsonUtility.FromJson<TestSuppressorParamOutput>(response);

        #region output param
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // The reply is not applied locally. Success reinitializes WebConnector and moves to the
        // Title scene; failure only logs an error.
        WebConnector.Instance.init();
        SceneDirector.ChangeScene("Title");
        #endregion

        return _outputParam;
    }
    #endregion
}
