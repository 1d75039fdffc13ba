/*
 * Plays a single non-looping Spine animation on track 0 and, when it completes, calls the delegate
 * given to Play, or destroys the whole GameObject if none was given.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class SpineAnimationSequence : MonoBehaviour
{
	public delegate void AnimationSequenceDelegate(GameObject obj);
	
	AnimationSequenceDelegate _animationSequenceCallback;
	SkeletonAnimation _skeletonAnimation;
	
	void Awake()
	{
		_skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
	}

	public void Play(string aniName, AnimationSequenceDelegate completeDelegate = null)
	{
		// Each call replaces the previous callback.
		_animationSequenceCallback = completeDelegate;
		
		_skeletonAnimation.state.SetAnimation(0, aniName, false);
		// Removing before adding keeps one handler even when Play is called many times.
		_skeletonAnimation.state.Complete-=DefaultComplete;
		_skeletonAnimation.state.Complete+=DefaultComplete;
	}
	
	void DefaultComplete(TrackEntry trackEntry)
	{
		if (_animationSequenceCallback != null)
			_animationSequenceCallback(gameObject);
		else
			Destroy(gameObject);
	}
}
