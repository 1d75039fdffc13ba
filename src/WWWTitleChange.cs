/*
 * Changes the user's displayed title and refreshes the places where it is shown. The caller sets
 * _titleId before Req, which adds the user id and registers Ack. On success Ack stores the
 * server's title id and shows message 50352. It then refreshes the title setting popup if open and
 * updates the top bar of the current world or other-world scene.
 */
using UnityEngine;

/**
 * @brief
 * @date : 2016-09-06 오전 6:21
 */
public class TitleChangeParamInput : WWWParamInput
{
    public int _titleId;

    public TitleChangeParamInput()
    {

    }
}

public class TitleChangeParamOutput : WWWParamOutput
{
    public int _titleId;

    public TitleChangeParamOutput()
    {
    }
}

public class WWWTitleChange : WWWData
{
    #region 변수

    private string _baseURL = "content/title/titleChange/";
    #endregion

    #region input output 변수
    public TitleChangeParamInput _inputParam = new TitleChangeParamInput();
    public TitleChangeParamOutput _outputParam = new TitleChangeParamOutput();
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
        _outputParam = JsonUtility.FromJson<TitleChangeParamOutput>(response);

        #region output param
        // On failure the title, the popup and the top bar are left unchanged.
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }
        // The stored id comes from the response rather than the request, so game data matches what
        // the server accepted.
        Global.Instance._GameData._titleId = _outputParam._titleId;

        InstanceMsg.Instance.AddMsg(50352, InstanceMsg.Position.Top);

        PopupTitleNameSetting titleNameSetting =
            PopupManager.Instance.GetPopupScript<PopupTitleNameSetting>(PopupManager.PopupType.TitleNameSetting);
        if (null != titleNameSetting)
        {
            titleNameSetting.UpdateInfo();
        }

        // Each scene type is checked separately; a scene that is neither gets no top bar update.
        WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
        if (scene != null)
        {
            scene._globalTop.UpdateTitle();
        }
        OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
        if (otherWorldScene != null)
        {
            otherWorldScene._globalTop.UpdateTitle();
        }
        #endregion

        return _outputParam;
    }
    #endregion
}
