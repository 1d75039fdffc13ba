using UnityEngine;
using System.Collections;

/// <summary>
/// Plays one clip of the object's Animation and, when it has ended, runs the callback or, without
/// one, destroys the object (one-shot effects). An object without the clip ends at once, a frame
/// later, so a flow never waits on missing art.
/// </summary>
public class AnimationSequence : MonoBehaviour
{
	public delegate void AnimationSequenceDelegate(GameObject obj);

	AnimationSequenceDelegate _callback;

	public void PlaySequence(string aniName, AnimationSequenceDelegate callback = null)
	{
		PlaySequence(aniName, 0f, callback);
	}

	/// <summary>
	/// The clip starts after delay seconds.
	/// </summary>
	public void PlaySequence(string aniName, float delay, AnimationSequenceDelegate callback = null)
	{
		_callback = callback;
		StartCoroutine(Play(aniName, delay));
	}

	IEnumerator Play(string aniName, float delay)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);

		Animation anim = GetComponent<Animation>();
		if (anim != null && anim.GetClip(aniName) != null)
			anim.Play(aniName);

		yield return null;
		while (anim != null && anim.IsPlaying(aniName))
			yield return null;

		if (_callback != null)
			_callback(gameObject);
		else
			Destroy(gameObject);
	}
}
