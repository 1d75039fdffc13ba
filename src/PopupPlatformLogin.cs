/*
 * Login-waiting popup that closes itself after the given seconds when the time is positive,
 * otherwise stays open.
 */
using UnityEngine;

public class PopupPlatformLogin : PopupBase
{
	// init
	//------------------------------------------
	public void InitPopup(float autuCloseTime = 0f)
	{
		if (autuCloseTime > 0f)
		{
			Invoke("ClosePopup", autuCloseTime);
		}
	}

	private void ClosePopup()
	{
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
	}
}
