using UnityEngine;

/// <summary>
/// Short messages that show for a while and go away by themselves (InstanceMsgData). Kept across
/// scene loads. Each message sits under its own container with a panel above every popup.
/// </summary>
public class InstanceMsg : MonoBehaviour
{
	public enum Position
	{
		Top,
		Center,
		Bottom,
	}

	/// <summary>
	/// Above the popups and message boxes.
	/// </summary>
	const int BASE_DEPTH = 200000;

	private static InstanceMsg _instance = null;
	public static InstanceMsg Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("InstanceMsg");
				_instance = go.AddComponent<InstanceMsg>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	UIPanel _lastPanel = null;
	int _count = 0;

	public void AddMsg(string msg, Position position = Position.Top, float duration = 1f)
	{
		GameObject container = NGUITools.AddChild(gameObject);
		container.name = "Msg_" + position.ToString();
		container.transform.localPosition = new Vector3(0, position == Position.Top ? 250f : (position == Position.Bottom ? -250f : 0f), 0);
		_lastPanel = container.AddComponent<UIPanel>();
		_lastPanel.depth = BASE_DEPTH + (_count++ % 1000);

		GameObject obj = NGUITools.AddChild(container, ResManager.GetObject("Common/", "Prefab_InstanceMsg"));
		obj.AddComponent<InstanceMsgData>().Open(msg, duration);
	}

	/// <summary>
	/// The text is the string table entry of stringId.
	/// </summary>
	public void AddMsg(int stringId, Position position = Position.Top, float duration = 1f)
	{
		AddMsg(TableManager.String(stringId), position, duration);
	}

	/// <summary>
	/// The panel of the newest message, to add more to it (e.g. a reward card).
	/// </summary>
	public UIPanel getLastPanel()
	{
		return _lastPanel;
	}
}
