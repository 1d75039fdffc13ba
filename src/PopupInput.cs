using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class PopupInput : PopupBase {
	public enum InputType {
		None = 0,
		UserName = 1,		// 유저명으로 검색
		UserCode = 2,		// 유저코드로 검색
		Max = 3,
	}
	private InputType _inputType;		// 입력 타입
	private UIInput 	_input;		// 입력 UI

	public void InitPopup(){
		// The search type comes from game config and is parsed as an int, so a missing or
		// non-numeric value throws here.
		_inputType = (InputType)int.Parse(TableManager.Instance.GetGameConfig("USER_SEARCHTYPE"));		// 검색 인풋 설정값 가지고 옴.

		// Defaults to the user-name prompt for any type other than UserName or UserCode.
		int msg = 63512;
		if (_inputType == InputType.UserName) {
			msg = 63512;	// 유저명을 입력하세요.
		} else if (_inputType == InputType.UserCode) {
			msg = 63514;	// 유저코드를 입력하세요
		}

		// Msg
		transform.Find("Msg").GetComponent<UILabel>().text = TableManager.String(msg);

		// Input
		_input = transform.Find("Input").GetComponent<UIInput>();
		// Both types cap input at 8 characters, matching the length checks in Message.
		if (_inputType == InputType.UserName) {
			_input.characterLimit = 8;
		} else if (_inputType == InputType.UserCode) {
			_input.characterLimit = 8;
		}

		// Callback
		_input.onSubmit.Clear();                    
		EventDelegate callback_submit = new EventDelegate (this, "OnSubmit");
		_input.onSubmit.Add(callback_submit);

		_input.onChange.Clear();                    
		EventDelegate callback_change = new EventDelegate (this, "OnChange");
		_input.onChange.Add(callback_change);
	}

	// MARK : 이벤트
	public void OnChange() {
	}  
	/// <summary>
	/// A submitted newline is stripped from both the label and the value so the stored text stays
	/// single-line.
	/// </summary>
	public void OnSubmit() {
		// Enter 제거
		if (_input.label.text.Contains (Environment.NewLine)) {
			string InputText = _input.label.text;									
			InputText = InputText.Replace (Environment.NewLine, string.Empty);				
			_input.label.text = InputText;
			_input.value = InputText;
		}
	}


	// 클릭
	public override void Message(UIButton btn) {
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (_inputType == InputType.UserName) {		// 유저명 검색 타입
			string userName = _input.label.text;					// 검색할 내용	

			// 자기 자신인지 체크
			string sLowerText = userName.ToLower ();
			string sMyName = Global.Instance._GameData._userName.ToLower();
			if (sMyName.Equals(sLowerText)) {
				InstanceMsg.Instance.AddMsg(53660, InstanceMsg.Position.Top, 1f); 		// 자기 자신은 검색할 수 없습니다.
				return;
			}
			// 금지어 체크
			if (TableManager.Instance.CheckProhibitedWords(userName)) {
				InstanceMsg.Instance.AddMsg (53659, InstanceMsg.Position.Top, 1f); 		// 정확하지 않은 유저명입니다.
				return;
			}
			// 글자수 최대값 확인
			if (2 > userName.Length || 8 < userName.Length) {
				InstanceMsg.Instance.AddMsg (53659, InstanceMsg.Position.Top, 1f); 		// 정확하지 않은 유저명입니다.
				return;
			}
			// 특수문자 / 공백 제거
			string expression = TableManager.GameConfig ("INPUTFILTER");
			// Any whitespace fails, and the whole name must also match the configured INPUTFILTER
			// pattern.
			if (Regex.IsMatch(userName, @"[\s]") || !Regex.IsMatch(userName, expression)) {
				InstanceMsg.Instance.AddMsg (53659, InstanceMsg.Position.Top, 1f); 		// 정확하지 않은 유저명입니다.
				return;
			}

			WWWGetUser rs = WebConnector.Instance.Add<WWWGetUser>();
			rs._inputParam._userName = userName;
			rs._reqButton = btn;
			rs.Req();
		}
		else if (_inputType == InputType.UserCode) {		// 유저코드 검색 타입
			string userCode = _input.label.text;					// 검색할 내용	
			// Codes must be exactly 8 characters and are sent upper-cased, so lowercase input
			// still matches.
			if (8 != userCode.Length) {
				InstanceMsg.Instance.AddMsg (53659, InstanceMsg.Position.Top, 1f); 		// 정확하지 않은 유저명입니다.
				return;
			}
			WWWGetUser rs = WebConnector.Instance.Add<WWWGetUser>();
			// The code is sent in the user-name field of the same request.
			rs._inputParam._userName = userCode.ToUpper();
			rs._reqButton = btn;
			rs.Req();
		}
	}
}
