/*
 * InitPopup stores a callback, and pressing Close runs it and then closes the popup without
 * animation.
 */
using UnityEngine;
using System;

public class PopupGamePause : PopupBase
{
	public delegate void CallBack();
	private CallBack _pauseCallBack;

	public PopupGamePause()
	{

	}

	public void InitPopup(CallBack del)
	{
		this._pauseCallBack = del;
	}

	public override void Message(UIButton btn)
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			this._pauseCallBack ();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
		}
	}
}
