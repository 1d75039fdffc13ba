/*
 * Opens a popup by parking it off-screen for one frame, then putting it back, playing an animation
 * clip and an open sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MsgBoxBase : MonoBehaviour
{
	public void OpenAnimation(Define.PopupAnimation openAnimation)
    {
        transform.localPosition = new Vector3(0, 5000, 0);
        StartCoroutine(Open(openAnimation));
    }

    IEnumerator Open(Define.PopupAnimation openAnimation)
    {
        yield return new WaitForEndOfFrame();
        transform.localPosition = Vector3.zero;
        // The animation clip must be named exactly as the enum member.
        gameObject.GetComponent<Animation>().Play(openAnimation.ToString());
        SoundManager.Instance.PlaySE(Sound.SE___UI_PopupOpen);
    }
}
