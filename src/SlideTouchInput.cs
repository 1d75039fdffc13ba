using UnityEngine;

/// <summary>
/// Reports a horizontal swipe on the screen (finger or mouse): pressing, moving at least
/// MIN_DISTANCE pixels sideways and lifting gives Left or Right.
/// </summary>
public class SlideTouchInput : MonoBehaviour
{
	public enum Direction
	{
		Left,
		Right,
	}

	public delegate void SlideDelegate(Direction direction);

	private const float MIN_DISTANCE = 50f;

	private SlideDelegate _delegate;
	private bool _isPressed;
	private float _startX;

	public void SetDelegate(SlideDelegate slideDelegate)
	{
		_delegate = slideDelegate;
	}

	void Update()
	{
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
				Press(touch.position.x);
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				Release(touch.position.x);
		}
		else if (Input.GetMouseButtonDown(0))
		{
			Press(Input.mousePosition.x);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			Release(Input.mousePosition.x);
		}
	}

	void Press(float x)
	{
		_isPressed = true;
		_startX = x;
	}

	void Release(float x)
	{
		if (!_isPressed)
			return;

		_isPressed = false;
		float distance = x - _startX;
		if (Mathf.Abs(distance) < MIN_DISTANCE || _delegate == null)
			return;

		_delegate(distance < 0f ? Direction.Left : Direction.Right);
	}
}
