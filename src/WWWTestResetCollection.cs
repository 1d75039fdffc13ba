/*
 * Test request that asks the server to reset collections, then mirrors the reset locally. Req
 * stamps the user id and registers Ack as the callback. Ack deserializes the reply, which has no
 * fields of its own, and checks only its result.
 */
using UnityEngine;

/**
* @brief 
* @date : 2016-10-27
*/
public class TestResetCollectionParamInput : WWWParamInput
{
    public TestResetCollectionParamInput()
    {

    }
}

public class TestResetCollectionParamOutput : WWWParamOutput
{
    public TestResetCollectionParamOutput()
    {
    }
}

public class WWWTestResetCollection : WWWData
{
    #region 변수

    private string _baseURL = "test/testResetCollection/";
    #endregion

    #region input output 변수
    public TestResetCollectionParamInput _inputParam = new TestResetCollectionParamInput();
    public TestResetCollectionParamOutput _outputParam = new TestResetCollectionParamOutput();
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
        _outputParam = JsonUtility.FromJson<TestResetCollectionParamOutput>(response);

        #region output param
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // On success both the collection reward list and the collection list are emptied in game
        // data, with no reload from the server. On failure both are left untouched.
        Global.Instance._GameData._collectionRewards.Clear();
        Global.Instance._GameData._collections.Clear();

        #endregion

        return _outputParam;
    }
    #endregion
}
