using UnityEngine;

/// <summary>
/// Keeps the render queue of this object (its RenderQChanger) a fixed offset from a target widget,
/// so an effect draws just above or below that widget.
/// </summary>
public class TargetRenderQChanger : MonoBehaviour
{
	/// <summary>
	/// Follow: the queue follows the target every frame. Change: it is set only when the target
	/// or the offset changes.
	/// </summary>
	public enum Mode
	{
		Follow,
		Change,
	}

	public Mode _mode = Mode.Follow;
	UIWidget _target;
	int _offset;

	public void SetTarget(UIWidget target, int offset)
	{
		_target = target;
		_offset = offset;
		Apply();
	}

	public void ChangeRenderQ(int offset)
	{
		_offset = offset;
		Apply();
	}

	void LateUpdate()
	{
		if (_mode == Mode.Follow)
			Apply();
	}

	void Apply()
	{
		RenderQChanger changer = GetComponent<RenderQChanger>();
		if (changer == null || _target == null)
			return;

		changer.SetRenderQueue(RenderQChanger.BASE_RENDER_QUEUE + _target.depth + _offset);
	}
}
