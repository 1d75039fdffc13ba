/*
 * Wait popup that closes itself after autuCloseTime seconds, or stays open if the time is not
 * positive.
 */
using UnityEngine;

public class PopupInteractionWait : PopupBase {

	public void InitPopup(float autuCloseTime) {
		if(0 < autuCloseTime) {
			Invoke("ClosePopup", autuCloseTime);
		}
	}

	public void ClosePopup() {
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
	}
}
