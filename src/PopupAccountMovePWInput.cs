/*
 * Finishes an account move by asking only for the password and sending it with the user code from
 * the global game data and the aos platform. After upper-casing, the password must be 8 characters
 * of A-Z or 0-9, or message 55115 is shown. GuestBtn asks for confirmation and, on Yes, ends the
 * social logins, clears the login and guest IDs, resets the connector and reloads Title. Closing
 * the popup resets the connector. AccountMovePW resets it, closes the popup and calls StartLogin
 * on the current scene 0.2 seconds later.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class PopupAccountMovePWInput : PopupBase
{
    //--------------------------------------------------------------------------------
    // 계정이동
    //--------------------------------------------------------------------------------
    private UIInput _inputPw;

    //--------------------------------------------------------------------------------
    // 초기화
    //--------------------------------------------------------------------------------
    public void InitPopup()
    {
        _inputPw = transform.Find("BottomInfo").Find("PWConfirm").Find("Input").GetComponent<UIInput>();
        _inputPw.characterLimit = 8;
        // Clearing before adding keeps a repeated InitPopup from binding each handler twice.
        _inputPw.onChange.Clear();

        // OnChange
        EventDelegate onChange = new EventDelegate(this, "OnChangePw");
        _inputPw.onChange.Add(onChange);

        _inputPw.onSubmit.Clear();

        // onSubmit
        EventDelegate onSubmit = new EventDelegate(this, "OnSubmitPw");
        _inputPw.onSubmit.Add(onSubmit);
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
            // The connector is reset whether the popup is closed by No or by Close.
            WebConnector.Instance.init();
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("GuestBtn"))
        {
            // This is a two-button message, and OnGuest receives whichever button is pressed.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 55157, OnGuest);
        }
        else if (btn.gameObject.name.Equals("AccountMoveBtn"))
        {
            // 대문자 변환
            string inputStr = _inputPw.label.text;
            inputStr = inputStr.ToUpper();



            // An empty entry, a wrong length and bad characters all report the same 55115.
            if (string.IsNullOrEmpty(inputStr))
            {
                InstanceMsg.Instance.AddMsg(55115, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // For example, 'ABCD1234' passes, while 'ABCD123' stops here with 55115.
            if (inputStr.Length != 8)
            {
                InstanceMsg.Instance.AddMsg(55115, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // 정규화 표현식 : 알파벳 숫자 외는 모두 패스
            const string regexStr = "^[A-Z0-9]*$";

            // 공백문제는 따로 처리함
            if (Regex.IsMatch(inputStr, @"[\s]") || !Regex.IsMatch(inputStr, regexStr))
            {
                InstanceMsg.Instance.AddMsg(55115, InstanceMsg.Position.Top, 1.0f);
                return;
            }



            BuyItemParamInput.ePlatform platform = BuyItemParamInput.ePlatform.none;
            // aos always replaces none, so every request carries that platform.
            platform = BuyItemParamInput.ePlatform.aos;

			// 계정이동 : 다른기기
			WWWAccountMove www = WebConnector.Instance.Add<WWWAccountMove> ();
			// Unlike the other account-move input popup, the code comes from the current game
			// data, not from an input field.
			www._inputParam._userInfo._userCode = Global.Instance._GameData._userInfo._userCode;
			www._inputParam._userInfo._word = inputStr;
            www._inputParam._userInfo._platform = platform.ToString();
            www._inputParam._userInfo._platformId = (byte)platform;
			www._reqButton = btn;
            www.Req();
        }
    }

    //--------------------------------------------------------------------------------
    // 게스트 계정으로 접속
    //--------------------------------------------------------------------------------
    public void OnGuest(GameObject obj, UIButton btn)
    {
        // Only Yes logs out and changes the scene; any button still closes the message below.
        if(btn.gameObject.name.Equals("Yes") == true)
        {
            if (FacebookManager.IsLogin)
            {
                FacebookManager.Instance.Logout(true);
            }

            GameServicesManager.LoginID = string.Empty;

            if (GameServicesManager.Instance.IsAuthenticated())
                GameServicesManager.Instance.Logout();

            // Both IDs are cleared to empty rather than set to a key.
            Global.LastLoginID = string.Empty;
            Global.GuestID = string.Empty;

			// 초기화
			WebConnector.Instance.init();

            SceneDirector.ChangeScene("Title", SceneDirector.LoadingType.FadeEffect);
        }

        MsgBox.Instance.Close(obj);
    }


    public void AccountMovePW()
    {
        // 초기화
        WebConnector.Instance.init();
        // The popup closes first; StartLogin is called by name through Invoke, so the current
        // scene must have that method.
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        // The login goes on with the moved account, as after the terms popup.
        SceneDirector.GetCurScene().Invoke("StartLogin", 0.2f);
    }
}
