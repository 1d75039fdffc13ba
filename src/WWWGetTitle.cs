/*
 * Fetches the user's current title id and stores it in the global game data. Req stamps the user
 * id and registers Ack as the callback. Ack deserializes the reply and overwrites _titleId only on
 * success.
 */
using UnityEngine;

/**
 * @brief
 * @date : 2016-09-06 오후 2:47
 */
public class GetTitleParamInput : WWWParamInput
{
    public GetTitleParamInput()
    {

    }
}

public class GetTitleParamOutput : WWWParamOutput
{
    /// <summary>
    /// Title id the server reports; copied into game data on success.
    /// </summary>
    public int _titleId;

    public GetTitleParamOutput()
    {
    }
}

public class WWWGetTitle : WWWData
{
    #region 변수

    private string _baseURL = "content/title/getTitle/";
    #endregion

    #region input output 변수
    public GetTitleParamInput _inputParam = new GetTitleParamInput();
    public GetTitleParamOutput _outputParam = new GetTitleParamOutput();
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
        _outputParam = JsonUtility.FromJson<GetTitleParamOutput>(response);

        #region output param
        // On failure the error is logged and the stored title id is left as it was.
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        Global.Instance._GameData._titleId = _outputParam._titleId;

        #endregion

        return _outputParam;
    }
    #endregion
}
