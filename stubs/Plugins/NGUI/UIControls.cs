// Stand-in for NGUI's input classes (UIButtonColor, UIButton, UIProgressBar, UISlider, UIInput,
// UIScrollView, SpringPanel, SpringPosition, UIDragScrollView, UICamera). A tap reaches a button as the "OnClick" message
// (gameObject.SendMessage("OnClick")), which runs its onClick list; setting a slider's or an
// input's value runs its onChange list; UIInput.Submit runs onSubmit. Scrolling has no
// content size here: a scroll view only moves when told by how much (MoveRelative, springs).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	GameObject _tweenTarget;
	State _state;

	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = Color.white;
	public Color defaultColor = Color.white;

	/// <summary>The object whose sprite shows the state; this object unless set.</summary>
	public GameObject tweenTarget
	{
		get { return _tweenTarget != null ? _tweenTarget : gameObject; }
		set { _tweenTarget = value; }
	}

	public State state { get { return _state; } set { SetState(value); } }

	protected virtual void SetState(State value) { _state = value; }
}

public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick list is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string hoverSprite;
	public string pressedSprite;

	string _normalSprite;
	bool _isEnabled = true;

	public bool isEnabled
	{
		get { return enabled && _isEnabled; }
		set
		{
			_isEnabled = value;
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	/// <summary>Shown on the target sprite while the button is in its normal state.</summary>
	public string normalSprite
	{
		get { return _normalSprite; }
		set
		{
			_normalSprite = value;
			if (state == State.Normal) SetSprite(value);
		}
	}

	protected override void SetState(State value)
	{
		base.SetState(value);
		if (value == State.Normal) SetSprite(_normalSprite);
		else if (value == State.Hover) SetSprite(hoverSprite);
		else if (value == State.Pressed) SetSprite(pressedSprite);
	}

	void SetSprite(string sprite)
	{
		UISprite target = tweenTarget.GetComponent<UISprite>();
		if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite;
	}

	/// <summary>A tap: runs onClick in order with current set, unless the button is disabled.</summary>
	public void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft }
	public delegate void OnDragFinished();

	/// <summary>The bar whose onChange list is running.</summary>
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnDragFinished onDragFinished;
	public FillDirection fillDirection;
	public int numberOfSteps;

	float _value = 1f;

	/// <summary>0..1, snapped to numberOfSteps when there are more than one; a change runs onChange.</summary>
	public float value
	{
		get { return numberOfSteps > 1 ? (float)Math.Round(_value * (numberOfSteps - 1), MidpointRounding.ToEven) / (numberOfSteps - 1) : _value; }
		set
		{
			float before = this.value;
			_value = Math.Clamp(value, 0f, 1f);
			if (before == this.value || !isActiveAndEnabled) return;
			UIProgressBar previous = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = previous; }
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard }
	public enum Validation { None }
	public enum KeyboardType { Default }
	public enum OnReturnKey { Submit }

	/// <summary>The input whose onChange or onSubmit list is running.</summary>
	public static UIInput current;

	UILabel _label;
	/// <summary>The label the editor links; unlinked, the input's own child label.</summary>
	public UILabel label
	{
		get { return _label != null ? _label : GetComponentInChildren<UILabel>(true); }
		set { _label = value; }
	}
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public int characterLimit;
	public InputType inputType;
	public Validation validation;
	public KeyboardType keyboardType;
	public OnReturnKey onReturnKey;
	public bool isSelected;

	string _value = "";
	string _defaultText;

	/// <summary>Shown on the label while the value is empty.</summary>
	public string defaultText
	{
		get { return _defaultText; }
		set { _defaultText = value; UpdateLabel(); }
	}

	/// <summary>Cut to characterLimit; a change updates the label and runs onChange.</summary>
	public string value
	{
		get { return _value; }
		set
		{
			string text = value ?? "";
			if (characterLimit > 0 && text.Length > characterLimit) text = text.Substring(0, characterLimit);
			if (text == _value) return;
			_value = text;
			UpdateLabel();
			Run(onChange);
		}
	}

	/// <summary>The return key: runs onSubmit.</summary>
	public void Submit() { Run(onSubmit); }

	void UpdateLabel()
	{
		if (label != null) label.text = _value.Length > 0 ? _value : _defaultText;
	}

	void Run(List<EventDelegate> list)
	{
		UIInput previous = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = previous; }
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }

	public Movement movement;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public void ResetPosition() { }
	public void Press(bool pressed) { }
	public void DisableSpring() { }
	public void SetDragAmount(float x, float y, bool updateScrollbars) { }

	/// <summary>Content has no size here, so it is always within bounds: false, nothing moved.</summary>
	public bool RestrictWithinBounds(bool instant) { return false; }

	/// <summary>Moves the view by the given offset, the panel's clip offset the other way.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}
}

/// <summary>Springs a scroll view's panel to a position; here it gets there on the next frame, then runs onFinished.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	public float strength;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		enabled = false;
		UIScrollView scroll = GetComponent<UIScrollView>();
		if (scroll != null) scroll.MoveRelative(target - transform.localPosition);
		else transform.localPosition = target;
		if (onFinished != null) onFinished();
	}
}

/// <summary>Springs an object to a local position; here it gets there on the next frame.</summary>
public class SpringPosition : MonoBehaviour
{
	public Vector3 target;
	public float strength;

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		enabled = false;
		transform.localPosition = target;
	}
}

/// <summary>Lets drags on an item scroll its scroll view; there is no dragging here.</summary>
public class UIDragScrollView : MonoBehaviour
{
}

/// <summary>NGUI's event camera: lastHit is what the last tap hit (set by whoever passes taps).</summary>
public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;

	static readonly List<UICamera> _list = new List<UICamera>();

	/// <summary>The Camera beside the first enabled UICamera.</summary>
	public static Camera mainCamera { get { return _list.Count > 0 ? _list[0].GetComponent<Camera>() : null; } }

	void OnEnable() { _list.Add(this); }
	void OnDisable() { _list.Remove(this); }
}
