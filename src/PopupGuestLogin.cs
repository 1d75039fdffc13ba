/*
 * Shows a guest-login notice whose text is string 53620. Close just dismisses it. Yes dismisses it
 * and opens the option popup, then calls InitPopup on the popup that Show returns.
 */
using UnityEngine;
using System;

public class PopupGuestLogin : PopupBase
{
	public PopupGuestLogin()
	{
	}

	public void InitPopup()
	{
		UILabel Msg 					= transform.Find("Msg").GetComponent<UILabel>();
		
		Msg.text 						= TableManager.String(53620);
	}

	public override void Message(UIButton btn)
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		} 
		else if(btn.gameObject.name.Equals("Yes") )
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

			PopupOption popup = PopupManager.Instance.Show<PopupOption>(PopupManager.PopupType.Option, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
	}
}
