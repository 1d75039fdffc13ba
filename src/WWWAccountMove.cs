/*
 * Sends an account move request and routes the reply to whichever account move popup is open. Req
 * stamps the current user id and registers Ack as the response callback before the base class
 * sends it. Ack deserializes the reply into _outputParam. On success, an open password popup takes
 * precedence; otherwise an open input popup receives the returned base key.
 */
using UnityEngine;

/**
* @brief
* @date : 2017-04-09 오후 3:00
*/
public class AccountMoveParamInput : WWWParamInput
{
    public UserInfoPramOutPutData _userInfo = new UserInfoPramOutPutData();

    public AccountMoveParamInput()
    {

    }
}

public class AccountMoveParamOutput : WWWParamOutput
{
    /// <summary>
    /// Key returned by the server on success; Ack hands it to the input popup.
    /// </summary>
    public string _baseKey;

    public AccountMoveParamOutput()
    {
    }
}

public class WWWAccountMove : WWWData
{
    #region 변수
    private string _baseURL = "content/account/AccountMove/";
    #endregion

    #region input output 변수
    public AccountMoveParamInput _inputParam = new AccountMoveParamInput();
    public AccountMoveParamOutput _outputParam = new AccountMoveParamOutput();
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
     */
    public WWWParamOutput Ack(string jsonData)
    {
        _outputParam = JsonUtility.FromJson<AccountMoveParamOutput>(jsonData);
        AccountMoveParamOutput output = _outputParam;
        #region output param
        // A failed result shows message 55133 and is then rewritten to success, so whatever reads
        // the returned output sees success.
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            InstanceMsg.Instance.AddMsg(55133, InstanceMsg.Position.Top);
            _outputParam._result = STATE.STATE_SUCCESS;
            return _outputParam;
        }

        // Checked before the input popup: when the password popup is open, the base key is not
        // passed on.
        PopupAccountMovePWInput pwPopup = PopupManager.Instance.GetPopupScript<PopupAccountMovePWInput>(PopupManager.PopupType.AccountMovePWInput);
        if(pwPopup != null)
        {
            InstanceMsg.Instance.AddMsg(55151, InstanceMsg.Position.Top);
            pwPopup.AccountMovePW();
            return _outputParam;
        }

        PopupAccountMoveInput inputPopup = PopupManager.Instance.GetPopupScript<PopupAccountMoveInput>(PopupManager.PopupType.AccountMoveInput);
        if (inputPopup != null)
        {
            inputPopup.AccountMove(output._baseKey);
        }
        #endregion

        return _outputParam;
    }
    #endregion
}
