/*
 * Lazily creates one NGUI label and input pair under the object named "Root", which callers reuse
 * for text entry. Callers reset it, attach a single submit handler and select it to take input.
 * GetString then reads the label text rather than the input value.
 */
using UnityEngine;

public class InstanceInput : MonoBehaviour
{
	private static InstanceInput _instance = null;
	public static InstanceInput Instance
	{
		get
		{
			if (_instance == null) {

				GameObject go = NGUITools.AddChild( GameObject.Find("Root") );
				go.name = "InstantInput";
				_instance = go.AddComponent<InstanceInput>();
				_instance.Initialize();
			}
			
			return _instance;
		}
	}

	UILabel _label;
	UIInput _input;

	public void Initialize()
	{
		this.transform.localPosition = new Vector3(0, 5000, 0);
		_label = this.gameObject.AddComponent<UILabel>();
		_input = this.gameObject.AddComponent<UIInput>();
		_input.label = _label;
		_input.onReturnKey = UIInput.OnReturnKey.Submit;
		_input.inputType = UIInput.InputType.Standard;
		_input.validation = UIInput.Validation.None;
		_input.keyboardType = UIInput.KeyboardType.Default;
		_input.characterLimit = 16;
	}

	/// <summary>
	/// Restores the Initialize settings except keyboardType, and clears both the label text and the
	/// input value.
	/// </summary>
	public void Reset()
	{
		_input.label.text = string.Empty;
		_input.value = string.Empty;
		_input.onReturnKey = UIInput.OnReturnKey.Submit;
		_input.inputType = UIInput.InputType.Standard;
		_input.validation = UIInput.Validation.None;
		_input.characterLimit = 16;
	}

	public UILabel GetLabel()
	{
		return _label;
	}

	public UIInput GetInput()
	{
		return _input;
	}

	public string GetString()
	{
		return _input.label.text;
	}

	public void SetOnSubmit(EventDelegate inputEvent)
	{
		// Clearing first means only the latest handler runs on submit.
		_input.onSubmit.Clear();
		_input.onSubmit.Add( inputEvent );
	}

	public void Select()
	{
		_input.isSelected = true;
	}
}
