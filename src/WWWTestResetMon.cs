/*
 * Test request to the testResetMon endpoint that restarts the client from the Title scene on
 * success. Req stamps the user id and registers Ack. The reply carries only its result.
 */
using UnityEngine;

/**
* @brief
* @date : 2017-03-06 오후 5:30:52
*/
public class TestResetMonParamInput : WWWParamInput
{
    public TestResetMonParamInput()
    {

    }
}

public class TestResetMonParamOutput : WWWParamOutput
{
    public TestResetMonParamOutput()
    {
    }
}

public class WWWTestResetMon : WWWData
{
    #region 변수

    private string _baseURL = "test/testResetMon/";
    #endregion

    #region input output 변수
    public TestResetMonParamInput _inputParam = new TestResetMonParamInput();
    public TestResetMonParamOutput _outputParam = new TestResetMonParamOutput();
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
        _outputParam = JsonUtility.FromJson<TestResetMonParamOutput>(response);

        #region output param
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // No local data is changed. WebConnector is reinitialized before the switch to Title, and
        // a failed result only logs an error.
        WebConnector.Instance.init();
        SceneDirector.ChangeScene("Title");
        #endregion

        return _outputParam;
    }
    #endregion
}
