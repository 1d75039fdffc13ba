/*
 * Shows the user's code and stored password, copies both to the clipboard, and lets the user set a
 * new password typed twice. InitPopup must run first: it finds the child labels and inputs by
 * path, binds the input handlers and calls UpdateInfo to fill the labels and reset both inputs.
 * While the user types, each input is forced to upper case, and newlines are stripped on submit.
 * On SetupBtn the first entry must be exactly 8 characters of A-Z or 0-9 and equal the second;
 * only then is an account-move input request sent with the new and the previous word.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class PopupAccountMove : PopupBase
{
    //--------------------------------------------------------------------------------
    // 계정이동
    //--------------------------------------------------------------------------------
    private UILabel _labelId;
    private UILabel _labelPw;                           // 설정된 암호
    private UIInput _inputPw;                           // 설정 암호
    private UIInput _inputPwTry;                        // 암호 확인

    //--------------------------------------------------------------------------------
    // 초기화
    //--------------------------------------------------------------------------------
    public void InitPopup()
    {
        // Each Find returns null for a missing child, so a renamed node in the prefab makes the
        // next call in the chain throw.
        _labelId = transform.Find("TopInfo").Find("IDLabel").GetComponent<UILabel>();
        _labelPw = transform.Find("TopInfo").Find("PWLabel").GetComponent<UILabel>();

        _inputPw = transform.Find("BottomInfo").Find("PWSetup").Find("Input").GetComponent<UIInput>();
        // The 8-character limit matches the exact-length check in Message.
        _inputPw.characterLimit = 8;
        // Clearing before adding keeps a repeated InitPopup from binding the same handler twice.
        _inputPw.onChange.Clear();

        // OnChange
        EventDelegate onChange = new EventDelegate(this, "OnChangePw");
        // The handler is bound by method name, so renaming OnChangePw breaks the binding without a
        // compile error.
        _inputPw.onChange.Add(onChange);

        _inputPw.onSubmit.Clear();

        // onSubmit
        EventDelegate onSubmit = new EventDelegate(this, "OnSubmitPw");
        _inputPw.onSubmit.Add(onSubmit);


        _inputPwTry = transform.Find("BottomInfo").Find("PWConfirm").Find("Input").GetComponent<UIInput>();
        _inputPwTry.characterLimit = 8;
        _inputPwTry.onChange.Clear();

        // OnChange
        onChange = new EventDelegate(this, "OnChangePwTry");
        _inputPwTry.onChange.Add(onChange);

        _inputPwTry.onSubmit.Clear();

        // onSubmit
        onSubmit = new EventDelegate(this, "OnSubmitPwTry");
        _inputPwTry.onSubmit.Add(onSubmit);

        UpdateInfo(true);
    }
    //--------------------------------------------------------------------------------
    // 암호입력
    //--------------------------------------------------------------------------------
    public void OnChangePw()
    {
        // 대문자 변환
        string str = _inputPw.label.text;
        // The label and the value are both set so they stay in step; for example, typed 'ab1'
        // becomes 'AB1' in each.
        str = str.ToUpper();
        _inputPw.label.text = str;
        _inputPw.value = str;
    }

    public void OnSubmitPw()
    {
        if (_inputPw.label.text.Contains(System.Environment.NewLine))
        {
            string str = _inputPw.label.text;
            // Only the exact Environment.NewLine sequence is removed; for example, 'ABCD1234\n'
            // becomes 'ABCD1234' where that sequence is '\n'.
            str = str.Replace(System.Environment.NewLine, string.Empty);
            _inputPw.label.text = str;
            _inputPw.value = str;
        }
    }

    //--------------------------------------------------------------------------------
    // 암호입력
    //--------------------------------------------------------------------------------
    public void OnChangePwTry()
    {
        // 대문자 변환
        string str = _inputPwTry.label.text;
        str = str.ToUpper();
        _inputPwTry.label.text = str;
        _inputPwTry.value = str;
    }

    public void OnSubmitPwTry()
    {
        if (_inputPwTry.label.text.Contains(System.Environment.NewLine))
        {
            string str = _inputPwTry.label.text;
            str = str.Replace(System.Environment.NewLine, string.Empty);
            _inputPwTry.label.text = str;
            _inputPwTry.value = str;
        }
    }

    public void UpdateInfo(bool isInit = false)
    {
        _labelId.text = string.Format(TableManager.String(55102), Global.Instance._GameData._userInfo._userCode);

        // An empty stored word shows text 55103 instead of formatting the word into 55104.
        if (string.IsNullOrEmpty(Global.Instance._GameData._userInfo._word))
            _labelPw.text = TableManager.String(55103);
        else
            _labelPw.text = string.Format(TableManager.String(55104), Global.Instance._GameData._userInfo._word);






        // Message validates label.text, so this placeholder text is what it checks until the user
        // types.
        _inputPw.label.text = TableManager.String(54815);
        _inputPw.value = string.Empty;
        _inputPwTry.label.text = TableManager.String(54815);
        _inputPwTry.value = string.Empty;
    }

    //--------------------------------------------------------------------------------
    // 이벤트 처리
    //--------------------------------------------------------------------------------
    public override void Message(UIButton btn)
    {
        // Buttons are told apart by GameObject name, so these names must match the prefab exactly.
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Copy"))
        {
            // The copied text is the formatted label text, not the raw code and word.
            UniClipboard.SetText(string.Format("{0}\n{1}", _labelId.text, _labelPw.text));
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 55113);
        }
        else if (btn.gameObject.name.Equals("SetupBtn"))
        {
            // 대문자 변환
            string inputStr = _inputPw.label.text;
            inputStr = inputStr.ToUpper();

            string inputTryStr = _inputPwTry.label.text;
            inputTryStr = inputTryStr.ToUpper();



            // Checks run in order and stop at the first failure: emptiness, length and characters
            // of the first entry report 55115, while emptiness and mismatch of the confirmation
            // report 55116.
            if (string.IsNullOrEmpty(inputStr))
            {
                InstanceMsg.Instance.AddMsg(55115, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // Length must be exactly 8, and the next test allows only A-Z and 0-9, so 'ABCD123'
            // fails here and 'ABCD-123' fails the pattern.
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

            if (string.IsNullOrEmpty(inputTryStr))
            {
                InstanceMsg.Instance.AddMsg(55116, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // Both strings were upper-cased above, so 'abcd1234' and 'ABCD1234' count as equal.
            if (!inputStr.Equals(inputTryStr))
            {
                InstanceMsg.Instance.AddMsg(55116, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            // 계정이동 : 다른기기
            WWWAccountMoveInput www = WebConnector.Instance.Add<WWWAccountMoveInput>();
            www._inputParam._userInfo._userCode = Global.Instance._GameData._userInfo._userCode;
            www._inputParam._userInfo._word = inputStr;
            www._inputParam._userInfo._platform = Global.Instance._GameData._userInfo._platform;
            www._inputParam._userInfo._platformId = Global.Instance._GameData._userInfo._platformId;
            // The currently stored word goes along as _prevWord next to the new one.
            www._inputParam._prevWord = Global.Instance._GameData._userInfo._word;
            www._reqButton = btn;
            www.Req();
        }
    }
}
