// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale) and
// UISpriteAnimation. A tween runs in Update on the engine's simulated time (unscaled, as NGUI's
// ignoreTimeScale) while enabled; at its end it disables itself and runs onFinished, so flows that
// wait on it go on.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseInOut }
	public enum Style { Once }

	/// <summary>The tween whose onFinished list is running.</summary>
	public static UITweener current;

	public Method method;
	public Style style;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float _factor;
	float _direction = 1f;
	bool _started;

	void Update()
	{
		float delta = _started ? Time.unscaledDeltaTime : 0f;
		_started = true;
		_factor += duration == 0f ? _direction : _direction * delta / duration;
		if (duration == 0f || _factor > 1f || _factor < 0f)
		{
			_factor = Math.Clamp(_factor, 0f, 1f);
			Sample(_factor, true);
			enabled = false;
			Finish();
		}
		else Sample(_factor, false);
	}

	/// <summary>Runs onFinished; the delegates stay in the list afterwards, next to any they added.</summary>
	void Finish()
	{
		if (current == this) return;
		UITweener before = current;
		current = this;
		List<EventDelegate> list = onFinished;
		onFinished = new List<EventDelegate>();
		try { EventDelegate.Execute(list); }
		finally
		{
			foreach (EventDelegate del in list) EventDelegate.Add(onFinished, del);
			current = before;
		}
	}

	void Sample(float factor, bool isFinished)
	{
		if (method == Method.EaseInOut) factor -= (float)(Math.Sin(factor * 2.0 * Math.PI) / (2.0 * Math.PI));
		OnUpdate(factor, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Plays from the current point towards the end.</summary>
	public void PlayForward()
	{
		_direction = 1f;
		if (!enabled)
		{
			enabled = true;
			_started = false;
		}
		Update();
	}

	/// <summary>Goes back to the start point of the current direction and shows it.</summary>
	public void ResetToBeginning()
	{
		_started = false;
		_factor = _direction < 0f ? 1f : 0f;
		Sample(_factor, false);
	}

	/// <summary>Replaces onFinished with the callback.</summary>
	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }

	protected static Vector3 Lerp(Vector3 from, Vector3 to, float f)
	{
		return new Vector3(from.x + (to.x - from.x) * f, from.y + (to.y - from.y) * f, from.z + (to.z - from.z) * f);
	}
}

/// <summary>Fades the UIWidget or UIPanel on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = from + (to - from) * factor;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1f, 1f, 1f);
	public Vector3 to = new Vector3(1f, 1f, 1f);

	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Lerp(from, to, factor); }
}

/// <summary>Flips a UISprite through the atlas sprites named namePrefix...; the atlas has no sprites here, so it shows no frame.</summary>
public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix;

	/// <summary>Starts again from the first frame.</summary>
	public void ResetToBeginning() { }
}
