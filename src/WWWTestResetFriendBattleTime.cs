/*
 * Test request that resets the friend battle time on the server and then re-fetches it. Req stamps
 * the user id and registers Ack. Ack deserializes the reply, which has no fields beyond the
 * result.
 */
using UnityEngine;

/**
* @brief
* @date : 2017-01-09
*/
public class TestResetFriendBattleTimeParamInput : WWWParamInput
{
    public TestResetFriendBattleTimeParamInput()
    {

    }
}

public class TestResetFriendBattleTimeParamOutput : WWWParamOutput
{
    public TestResetFriendBattleTimeParamOutput()
    {
    }
}

public class WWWTestResetFriendBattleTime : WWWData
{
    #region 변수

    private string _baseURL = "test/testResetFriendBattleTime/";
    #endregion

    #region input output 변수
    public TestResetFriendBattleTimeParamInput _inputParam = new TestResetFriendBattleTimeParamInput();
    public TestResetFriendBattleTimeParamOutput _outputParam = new TestResetFriendBattleTimeParamOutput();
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
        _outputParam = JsonUtility.FromJson<TestResetFriendBattleTimeParamOutput>(response);

        #region output param
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Success does not edit local data; it queues a WWWGetFriendsBattleTime request, so the
        // battle time is reloaded through that request's own handler. On failure nothing is queued
        // and only an error is logged.
        WWWGetFriendsBattleTime tempData = WebConnector.Instance.Add<WWWGetFriendsBattleTime>();
        tempData.Req();
        #endregion

        return _outputParam;
    }
    #endregion
}
