/*
 * Fills the title and message labels from the guide that the AttachPopupGuide provides, and any
 * button closes the popup.
 */
using UnityEngine;
using System;

public class PopupGuide : PopupBase
{
	public PopupGuide()
	{
	}

	public void InitPopup(AttachPopupGuide attach)
	{
		DesignGuide data = attach.GetDesignGuide();

		// Guides of any type other than Popup leave both labels with the text the prefab already
		// holds.
		if(data._type == DesignGuide.GuideType.Popup)
		{
			UILabel Title 	= transform.Find("Title").GetComponent<UILabel>();
			Title.text 		= TableManager.String(data._title);

			UILabel Msg 	= transform.Find("Msg").GetComponent<UILabel>();
			Msg.text 		= TableManager.String(data._msg);
		}
	}
	
	public override void Message(UIButton btn)
	{
		PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
	}
}
