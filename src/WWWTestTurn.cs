/*
 * Test request that sends a turn value to the server and checks only the result. The caller sets
 * _turn before Req, which adds the user id and registers Ack. The reply has no fields of its own.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

/**
 * @brief
 * @date : 2017-02-16 오후 4:30
 */
public class TestTurnParamInput : WWWParamInput
{
    public int _turn;

    public TestTurnParamInput()
    {

    }
}

public class TestTurnParamOutput : WWWParamOutput
{

    public TestTurnParamOutput()
    {
    }
}

public class WWWTestTurn : WWWData
{
    #region 변수

    private string _baseURL = "test/testTurn/";
    #endregion

    #region input output 변수
    public TestTurnParamInput _inputParam = new TestTurnParamInput();
    public TestTurnParamOutput _outputParam = new TestTurnParamOutput();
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
        _outputParam = JsonUtility.FromJson<TestTurnParamOutput>(response);

        #region output param
        // Success and failure differ only in the error log; no local game data is changed either
        // way.
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        #endregion

        return _outputParam;
    }
    #endregion
}
