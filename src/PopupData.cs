/*
 * Popup with no setup whose No and Close buttons both just close it.
 */
using System;
using UnityEngine;

public class PopupData : PopupBase
{
    public void InitPopup()
    {
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
    }
}
