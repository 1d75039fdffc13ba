/*
 * Test request that asks the server to reset items and then restarts the client from the Title
 * scene. Req stamps the user id and registers Ack as the callback.
 */
using UnityEngine;

/**
* @brief
* @date : 2017-03-06 오후 5:30:52
*/
public class TestResetItemParamInput : WWWParamInput
{
    public TestResetItemParamInput()
    {

    }
}

public class TestResetItemParamOutput : WWWParamOutput
{
    public TestResetItemParamOutput()
    {
    }
}

public class WWWTestResetItem : WWWData
{
    #region 변수

    private string _baseURL = "test/testResetItem/";
    #endregion

    #region input output 변수
    public TestResetItemParamInput _inputParam = new TestResetItemParamInput();
    public TestResetItemParamOutput _outputParam = new TestResetItemParamOutput();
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
        _outputParam = JsonUtility.FromJson<TestResetItemParamOutput>(response);

        #region output param
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Local inventory is not edited here. Success reinitializes WebConnector and changes to
        // the Title scene, while failure only logs an error and stays in place.
        WebConnector.Instance.init();
        SceneDirector.ChangeScene("Title");
        #endregion

        return _outputParam;
    }
    #endregion
}
