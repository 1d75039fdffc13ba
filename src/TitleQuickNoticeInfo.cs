/*
 * Plays a show animation for a quick notice, then closes it three seconds later or when Close is
 * pressed, destroying it and removing it from QuickNotice.
 */
using UnityEngine;
using System;


public class TitleQuickNoticeInfo : MonoBehaviour
{
	bool _isClose = false;

	public void InitInfo()
	{
		SceneDirector.BuildButtonMessage(gameObject, this, "Message");

		AnimationSequence aniSeq = gameObject.AddComponent<AnimationSequence>();
		aniSeq.PlaySequence( "Ani_MissionQuickNotice_Show", EndShow );
	}

	private void EndShow(GameObject obj)
	{
		Invoke ("ClosePopup", 3.0f);
	}

	private void ClosePopup()
	{
		// Keeps the timer and the Close button from both starting the close animation.
		if (_isClose == true)
			return;

		_isClose = true;

		AnimationSequence aniSeq = gameObject.AddComponent<AnimationSequence>();
		aniSeq.PlaySequence( "Ani_MissionQuickNotice_Close", EndClose );
	}

	private void EndClose(GameObject obj)
	{
        UnityEngine.Object.Destroy(gameObject);
        QuickNotice.Remove(gameObject);
    }

    /*==========================Delegate==========================*/

    private void Message( UIButton btn )
	{
        if( ""+btn.gameObject.name == "Close" ) {
            ClosePopup();
        }
	}
}
