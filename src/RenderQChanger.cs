using UnityEngine;

/// <summary>
/// Gives the renderers under this object (particles, Spine meshes) a render queue so they draw
/// between NGUI widgets. Engine stand-ins draw nothing, so the queue is kept here for the renderers.
/// </summary>
public class RenderQChanger : MonoBehaviour
{
	/// <summary> Unity's queue for transparent geometry, where NGUI draws. </summary>
	public const int BASE_RENDER_QUEUE = 3000;

	public int _renderQueue = BASE_RENDER_QUEUE;
	Renderer[] _renderers = new Renderer[0];

	/// <summary>
	/// Collects the renderers under this object, inactive ones too (e.g. after new skeleton data).
	/// </summary>
	public void InitRenderQueue()
	{
		_renderers = GetComponentsInChildren<Renderer>(true);
	}

	/// <summary> Back to the base queue. </summary>
	public void Reset()
	{
		_renderQueue = BASE_RENDER_QUEUE;
	}

	public void SetRenderQueue(int renderQueue)
	{
		_renderQueue = renderQueue;
	}
}
