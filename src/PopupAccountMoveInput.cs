/*
 * Moves play onto another account from an entered account code and password, each 8 characters of
 * A-Z or 0-9, and always sends the aos platform. If the connector has no session yet, the built
 * request is stored in Global._AccountMove and a session request is sent instead. AccountMove
 * later receives a key, keeps it in _baseKey and shows a one-button message. Its callback
 * OnAccountMove ends the Facebook and game-service logins, saves the key as the last login and
 * guest ID, resets the connector and returns to the Title scene.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class PopupAccountMoveInput : PopupBase
{
    //--------------------------------------------------------------------------------
    // 계정이동
    //--------------------------------------------------------------------------------
    private UIInput _inputId;                           // 계정명 설정
    private UIInput _inputPw;                           // 계정 암호

    /// <summary>
    /// Empty until AccountMove sets it; OnAccountMove reads it after the message box is answered.
    /// </summary>
    private string _baseKey = string.Empty;

    //--------------------------------------------------------------------------------
    // 초기화
    //--------------------------------------------------------------------------------
    public void InitPopup()
    {
        // The account code input sits under the PWSetup node and the password input under
        // PWConfirm.
        _inputId = transform.Find("BottomInfo").Find("PWSetup").Find("Input").GetComponent<UIInput>();
        _inputId.characterLimit = 8;
        // Clearing first stops a repeated InitPopup from adding each handler a second time.
        _inputId.onChange.Clear();

        // OnChange
        EventDelegate onChange = new EventDelegate(this, "OnChangeId");
        _inputId.onChange.Add(onChange);

        _inputId.onSubmit.Clear();

        // onSubmit
        EventDelegate onSubmit = new EventDelegate(this, "OnSubmitId");
        _inputId.onSubmit.Add(onSubmit);



        _inputPw = transform.Find("BottomInfo").Find("PWConfirm").Find("Input").GetComponent<UIInput>();
        _inputPw.characterLimit = 8;
        _inputPw.onChange.Clear();

        // OnChange
        onChange = new EventDelegate(this, "OnChangePw");
        _inputPw.onChange.Add(onChange);

        _inputPw.onSubmit.Clear();

        // onSubmit
        onSubmit = new EventDelegate(this, "OnSubmitPw");
        _inputPw.onSubmit.Add(onSubmit);
    }

    //--------------------------------------------------------------------------------
    // 계정명 설정
    //--------------------------------------------------------------------------------
    public void OnChangeId()
    {
        // 대문자 변환
        string str = _inputId.label.text;
        // Upper-casing here makes the typed text fit the A-Z pattern used in Message.
        str = str.ToUpper();
        _inputId.label.text = str;
        _inputId.value = str;
    }

    public void OnSubmitId()
    {
        if (_inputId.label.text.Contains(System.Environment.NewLine))
        {
            string str = _inputId.label.text;
            // Only the exact Environment.NewLine sequence is removed from the text.
            str = str.Replace(System.Environment.NewLine, string.Empty);
            _inputId.label.text = str;
            _inputId.value = str;
        }
    }

    //--------------------------------------------------------------------------------
    // 암호 설정
    //--------------------------------------------------------------------------------
    public void OnChangePw()
    {
        // 대문자 변환
        string str = _inputPw.label.text;
        str = str.ToUpper();
        _inputPw.label.text = str;
        _inputPw.value = str;
    }

    public void OnSubmitPw()
    {
        if (_inputPw.label.text.Contains(System.Environment.NewLine))
        {
            string str = _inputPw.label.text;
            str = str.Replace(System.Environment.NewLine, string.Empty);
            _inputPw.label.text = str;
            _inputPw.value = str;
        }
    }




    //--------------------------------------------------------------------------------
    // 이벤트 처리
    //--------------------------------------------------------------------------------
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("AccountMoveBtn"))
        {
            // 대문자 변환
            

            string inputId = _inputId.label.text;
            inputId = inputId.ToUpper();


            string inputPw = _inputPw.label.text;
            inputPw = inputPw.ToUpper();

            // Every failure shows the same message 55133, so the user is not told which field is
            // wrong.
            if (string.IsNullOrEmpty(inputId) || string.IsNullOrEmpty(inputPw))
            {
                InstanceMsg.Instance.AddMsg(55133, InstanceMsg.Position.Top, 1.0f);
                return;
            }
            
            // For example, code 'AB12CD34' passes, while a 7-character code or password stops
            // here.
            if (inputId.Length != 8 || inputPw.Length != 8)
            {
                InstanceMsg.Instance.AddMsg(55133, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // 정규화 표현식 : 알파벳 숫자 외는 모두 패스
            const string regexStr = "^[A-Z0-9]*$";

            // 공백문제는 따로 처리함
            if (Regex.IsMatch(inputId, @"[\s]") || !Regex.IsMatch(inputId, regexStr))
            {
                InstanceMsg.Instance.AddMsg(55133, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // The password goes through the same whitespace and A-Z/0-9 tests as the code.
            if (Regex.IsMatch(inputPw, @"[\s]") || !Regex.IsMatch(inputPw, regexStr))
            {
                InstanceMsg.Instance.AddMsg(55133, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            BuyItemParamInput.ePlatform platform = BuyItemParamInput.ePlatform.none;
            // The platform is overwritten with aos unconditionally, so the none value never
            // reaches the request.
            platform = BuyItemParamInput.ePlatform.aos;

			// 계정이동 : 다른기기
			WWWAccountMove www = WebConnector.Instance.Add<WWWAccountMove> ();
			www._inputParam._userInfo._userCode = inputId;
			www._inputParam._userInfo._word = inputPw;
            // The platform is sent both as its enum name and as its underlying value cast to byte.
            www._inputParam._userInfo._platform = platform.ToString();
            www._inputParam._userInfo._platformId = (byte)platform;
			www._reqButton = btn;

            // Without a session the request is only built and kept in Global._AccountMove; Req is
            // not called on it here.
            if (WebConnector.Instance._isSession)
            {
                www.Req();
            }
            else
            {
                Global.Instance._AccountMove = www;

                // 세션을 발급받기위해 사용
                WWWGetSession wwwSession = WebConnector.Instance.Add<WWWGetSession>();
                wwwSession.Req();
            }
        }
    }





    public void AccountMove(string baseKey)
    {
        _baseKey = baseKey;
        // OnAccountMove runs as the callback of this one-button message.
        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 55132, OnAccountMove);
    }

    public void OnAccountMove(GameObject obj, UIButton btn)
    {
        // The Facebook and game-service logins are ended before the guest identity is stored.
        if (FacebookManager.IsLogin)
        {
            FacebookManager.Instance.Logout(true);
        }
        
        GameServicesManager.LoginID = string.Empty;

        if (GameServicesManager.Instance.IsAuthenticated())
            GameServicesManager.Instance.Logout();

        // The key becomes both the last login ID and the guest ID, and the login type is set to
        // Guest.
        Global.LastLoginID = _baseKey;
        Global.LastLoginType = ConnectParamInput.LoginType.Guest;
        Global.GuestID = _baseKey;

        // 초기화
        WebConnector.Instance.init();

        // The connector was reset just above; the scene changes before the message box is closed.
        SceneDirector.ChangeScene("Title", SceneDirector.LoadingType.FadeEffect);
        MsgBox.Instance.Close(obj);
    }
}
