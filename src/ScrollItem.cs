using UnityEngine;

/// <summary>
/// Lets the player drag the object it sits on (a map) with the finger and zoom it with the scroll
/// wheel; mStarted is set while a drag is moving it.
/// </summary>
public class ScrollItem : MonoBehaviour
{
	public bool mStarted;

	private bool _isPressed;

	public void OnPress(bool isPressed)
	{
		_isPressed = enabled && isPressed;
		mStarted = false;
	}

	public void OnDrag(Vector2 delta)
	{
		if (!enabled || !_isPressed)
			return;

		mStarted = true;
		Vector3 pos = transform.localPosition;
		pos.x += delta.x;
		pos.y += delta.y;
		transform.localPosition = pos;
	}

	/// <summary>
	/// Zooms by the wheel delta (0.1 makes it 10% larger).
	/// </summary>
	public void OnScroll(float delta)
	{
		if (!enabled)
			return;

		transform.localScale = transform.localScale * (1f + delta);
	}
}
