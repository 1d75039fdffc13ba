/*
 * Sends the account move input request and, on success, applies the word that was sent. Req stamps
 * the user id and registers Ack. If the reply succeeded, Ack updates the stored user info, shows
 * message 55114 and refreshes the account move popup.
 */
using UnityEngine;

/**
* @brief
* @date : 2017-04-09 오후 3:00
*/
public class AccountMoveInputParamInput : WWWParamInput
{
    /// <summary>
    /// Sent with the request and filled in by the caller, since Req sets only the user id.
    /// </summary>
    public string _prevWord;
    public UserInfoPramOutPutData _userInfo = new UserInfoPramOutPutData();

    public AccountMoveInputParamInput()
    {

    }
}

public class AccountMoveInputParamOutput : WWWParamOutput
{

    public AccountMoveInputParamOutput()
    {
    }
}

public class WWWAccountMoveInput : WWWData
{
    #region 변수
    private string _baseURL = "content/account/AccountMoveInput/";
    #endregion

    #region input output 변수
    public AccountMoveInputParamInput _inputParam = new AccountMoveInputParamInput();
    public AccountMoveInputParamOutput _outputParam = new AccountMoveInputParamOutput();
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
        _outputParam = JsonUtility.FromJson<AccountMoveInputParamOutput>(jsonData);
        AccountMoveInputParamInput input = _inputParam;
        #region output param
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }
        // The word comes from the request's user info, not from the response, which carries no
        // fields of its own.
        Global.Instance._GameData._userInfo._word = input._userInfo._word;

        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 55114);

        PopupAccountMove popup = PopupManager.Instance.GetPopupScript<PopupAccountMove>(PopupManager.PopupType.AccountMove);
        // The account move popup is refreshed with false only after the message box has been
        // shown.
        popup.UpdateInfo(false);
        #endregion

        return _outputParam;
    }
    #endregion
}
