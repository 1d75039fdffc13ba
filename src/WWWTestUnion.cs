/*
 * Test request that sets or resets a union value on the server and adds the returned union data to
 * the local manager. The caller sets the target id, current value and reset flag; Req adds the
 * user id and registers Ack.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief
 * @date : 2016-09-30 오전 10:00
 */
public class TestUnionParamInput : WWWParamInput
{
    public int _targetId;
    public long _curValue;
    public bool _isReset;

    public TestUnionParamInput()
    {

    }
}

public class TestUnionParamOutput : WWWParamOutput
{
    /// <summary>
    /// Union entries returned by the server; each is handed to UnionManager.
    /// </summary>
    public List<UnionDataParam> _listData = new List<UnionDataParam>();

    public TestUnionParamOutput()
    {
    }
}

public class WWWTestUnion : WWWData
{
    #region 변수

    private string _baseURL = "test/testUnion/";
    #endregion

    #region input output 변수
    public TestUnionParamInput _inputParam = new TestUnionParamInput();
    public TestUnionParamOutput _outputParam = new TestUnionParamOutput();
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
        _outputParam = JsonUtility.FromJson<TestUnionParamOutput>(response);

        #region output param
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // Entries are added in response order, with one Add call each. An empty list changes
        // nothing, and on failure the list is not read.
        foreach (UnionDataParam union in _outputParam._listData)
        {
            UnionManager.Instance.Add(union);
        }
        #endregion

        return _outputParam;
    }
    #endregion
}
