using UnityEngine;

/// <summary>
/// Small motions that draw the eye to a piece of UI.
/// </summary>
public class MotionManager
{
	/// <summary> How far below its place an object starts its spring. </summary>
	const float SPRING_OFFSET = 50f;
	const float SPRING_STRENGTH = 8f;

	private static MotionManager _instance = null;
	public static MotionManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new MotionManager();
			return _instance;
		}
	}

	/// <summary>
	/// The object drops a little and springs back to its place (e.g. a reward panel appearing).
	/// </summary>
	public void SpringPanel(GameObject obj)
	{
		Vector3 pos = obj.transform.localPosition;
		obj.transform.localPosition = new Vector3(pos.x, pos.y - SPRING_OFFSET, pos.z);
		SpringPosition.Begin(obj, pos, SPRING_STRENGTH);
	}
}
