using UnityEngine;

/// <summary>
/// Passes presses and drags on its object to the ScrollItem above it, so dragging that starts on a
/// child still moves the map.
/// </summary>
public class DragScrollItem : MonoBehaviour
{
	private ScrollItem FindScrollItem()
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			ScrollItem item = t.GetComponent<ScrollItem>();
			if (item != null)
				return item;
		}
		return null;
	}

	void OnPress(bool isPressed)
	{
		ScrollItem item = FindScrollItem();
		if (item != null)
			item.OnPress(isPressed);
	}

	void OnDrag(Vector2 delta)
	{
		ScrollItem item = FindScrollItem();
		if (item != null)
			item.OnDrag(delta);
	}
}
