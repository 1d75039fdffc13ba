using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Message boxes: a text with one button (MsgBox_One: "Yes") or two ("Yes", "No"). A box is built
/// from Common/Prefab_MsgBox_One or _Two over the popups of the current scene. A press goes to the
/// box's callback, which closes the box itself; without a callback any press closes it.
/// </summary>
public class MsgBox : MonoBehaviour
{
	public enum MSGBOXTYPE
	{
		MsgBox_One,
		MsgBox_Two,
	}

	public delegate void PopupMessage(GameObject popupObj, UIButton btn);

	/// <summary>
	/// Boxes sit above every popup of the normal stack (PopupManager starts it at 5000).
	/// </summary>
	const int BASE_DEPTH = 100000;

	private static MsgBox _instance = null;
	public static MsgBox Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("MsgBox");
				_instance = go.AddComponent<MsgBox>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	Dictionary<GameObject, PopupMessage> _list = new Dictionary<GameObject, PopupMessage>();

	/// <summary>
	/// The box object is returned so its button labels can be changed (ChangeLabelButton) and is the
	/// object the callback receives.
	/// </summary>
	public GameObject Show(MSGBOXTYPE type, string msg, PopupMessage callback = null, Define.PopupAnimation openAnimation = Define.PopupAnimation.Open)
	{
		GameObject prefab = ResManager.GetObject("Common/", "Prefab_" + type.ToString());
		GameObject box = NGUITools.AddChild(PopupManager.Instance.gameObject, prefab);
		box.name = type.ToString();

		BoxCollider collider = box.AddComponent<BoxCollider>();
		collider.size = new Vector3(2560, 1440, 0);

		UIPanel panel = box.GetComponent<UIPanel>();
		if (panel == null)
			panel = box.AddComponent<UIPanel>();
		panel.depth = BASE_DEPTH + _list.Count;

		box.transform.Find("Msg").GetComponent<UILabel>().text = msg;

		foreach (UIButton button in box.GetComponentsInChildren<UIButton>(true))
		{
			EventDelegate del = new EventDelegate();
			del.Set(this, "Message");
			del.parameters[0] = Util.MakeParameter(button, typeof(UIButton));
			button.onClick.Add(del);
		}

		_list.Add(box, callback);

		MsgBoxBase msgBoxBase = box.AddComponent<MsgBoxBase>();
		if (openAnimation != Define.PopupAnimation.None)
		{
			if (box.GetComponent<Animation>() == null)
				box.AddComponent<Animation>();
			msgBoxBase.OpenAnimation(openAnimation);
		}

		return box;
	}

	/// <summary>
	/// The text is the string table entry of stringId.
	/// </summary>
	public GameObject Show(MSGBOXTYPE type, int stringId, PopupMessage callback = null, Define.PopupAnimation openAnimation = Define.PopupAnimation.Open)
	{
		return Show(type, TableManager.String(stringId), callback, openAnimation);
	}

	/// <summary>
	/// The text is TableManager.String(stringId, stringType); no callback.
	/// </summary>
	public GameObject Show(MSGBOXTYPE type, int stringId, int stringType)
	{
		return Show(type, TableManager.String(stringId, stringType));
	}

	void Message(UIButton btn)
	{
		GameObject box = null;
		foreach (GameObject obj in _list.Keys)
		{
			if (obj != null && System.Array.IndexOf(obj.GetComponentsInChildren<UIButton>(true), btn) >= 0)
				box = obj;
		}
		if (box == null)
			return;

		PopupMessage callback = _list[box];
		if (callback != null)
			callback(box, btn);
		else
			Close(box);
	}

	/// <summary>
	/// A box already closed is ignored.
	/// </summary>
	public void Close(GameObject popupObj)
	{
		if (popupObj == null || !_list.Remove(popupObj))
			return;

		Destroy(popupObj);
		SoundManager.Instance.PlaySE(Sound.SE___UI_PopupClose);
	}

	public bool IsMsgBoxOpen()
	{
		foreach (GameObject box in _list.Keys)
		{
			if (box != null)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Relabels the box's buttons with string table entries: "Yes" gets yesStringId, "No" (on a
	/// two-button box) noStringId.
	/// </summary>
	public void ChangeLabelButton(GameObject popupObj, int yesStringId, int noStringId)
	{
		popupObj.transform.Find("Yes/Label").GetComponent<UILabel>().text = TableManager.String(yesStringId);

		Transform no = popupObj.transform.Find("No/Label");
		if (no != null)
			no.GetComponent<UILabel>().text = TableManager.String(noStringId);
	}
}
