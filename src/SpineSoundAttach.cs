/*
 * Plays sound effects from Spine animation events. Each event named "Sound_Key" plays its string
 * as a Sound value with the "SE___" prefix if one exists, or else by its raw name.
 */
using UnityEngine;
using Spine;

public class SpineSoundAttach : MonoBehaviour {

	private Spine.Unity.SkeletonAnimation _skeletonAnimation;


	// Use this for initialization
	private void Awake() {
		_skeletonAnimation = this.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
		// With no SkeletonAnimation attached, no handler is added and the component does nothing.
		if (_skeletonAnimation == null) {
			return;
		}

		_skeletonAnimation.state.Event += new AnimationState.TrackEntryEventDelegate(EventAnimation);
	}

	private void OnDestroy(){
	}

	public void EventAnimation(Spine.TrackEntry trackEntry, Spine.Event e) {
		if ( e.ToString().Equals("Sound_Key") ) {
			string str = "SE___" + e.String;
			Sound sound = Util.FindEnumValue<Sound>(str);
			if (sound != Sound.None)
			{
				SoundManager.Instance.PlaySE(sound);
			}
			else
			{
				SoundManager.Instance.PlaySE(e.String);
			}
		}
	}
}
