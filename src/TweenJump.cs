using UnityEngine;

/// <summary>
/// Tween that moves an object from one local position to another along jumpCount arcs of the given
/// height (0 arcs slides it straight), used for knock-back and pull in battle.
/// </summary>
public class TweenJump : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public float height;
	public int jumpCount;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Vector3 pos = Lerp(from, to, factor);
		pos.y += height * Mathf.Abs(Mathf.Sin(Mathf.PI * factor * jumpCount));
		transform.localPosition = pos;
	}

	/// <summary>
	/// Starts (or restarts) the jump on the object.
	/// </summary>
	public static TweenJump Begin(GameObject go, float duration, Vector3 from, Vector3 to, float height, int jumpCount)
	{
		TweenJump comp = go.GetComponent<TweenJump>();
		if (comp == null)
		{
			comp = go.AddComponent<TweenJump>();
		}

		comp.duration = duration;
		comp.from = from;
		comp.to = to;
		comp.height = height;
		comp.jumpCount = jumpCount;
		comp.ResetToBeginning();
		comp.PlayForward();
		return comp;
	}
}
