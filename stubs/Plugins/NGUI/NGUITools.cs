// Stand-in for NGUI's NGUITools and NGUIMath: adding children, widgets and sprites under a parent
// in the engine's hierarchy, destroying children, and the bounds of the widgets below an object
// (widgets counted as width x height rectangles centred on their positions).
using System;
using UnityEngine;

public static class NGUITools
{
	/// <summary>A new empty child at the parent's origin.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("New Game Object");
		Attach(go, parent);
		return go;
	}

	/// <summary>A copy of the prefab under the parent, at its origin; the copy keeps the prefab's name.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		go.name = prefab.name;
		Attach(go, parent);
		return go;
	}

	/// <summary>A new child holding a T, named after T.</summary>
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = TypeName(typeof(T));
		return go.AddComponent<T>();
	}

	public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
	{
		T widget = AddChild<T>(go);
		widget.depth = depth;
		return widget;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName, int depth)
	{
		UISprite sprite = AddWidget<UISprite>(go, depth);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>Detaches every child at once and destroys it.</summary>
	public static void DestroyChildren(Transform t)
	{
		while (t.childCount != 0)
		{
			Transform child = t.GetChild(0);
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = new Vector3(0f, 0f, 0f);
		t.localScale = new Vector3(1f, 1f, 1f);
	}

	static string TypeName(Type type)
	{
		string name = type.Name;
		return name.StartsWith("UI") ? name.Substring(2) : name;
	}
}

public static class NGUIMath
{
	/// <summary>Bounds, in root's space, of the enabled widgets at and below root.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root)
	{
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		bool any = false;
		foreach (UIWidget w in widgets)
		{
			if (!w.enabled) continue;
			// Walk up to root: the widget's rectangle, scaled and moved by each transform on the way.
			float x0 = -w.width * 0.5f, x1 = w.width * 0.5f, y0 = -w.height * 0.5f, y1 = w.height * 0.5f;
			for (Transform t = w.transform; t != root && t != null; t = t.parent)
			{
				Vector3 s = t.localScale, p = t.localPosition;
				x0 = x0 * s.x + p.x; x1 = x1 * s.x + p.x;
				y0 = y0 * s.y + p.y; y1 = y1 * s.y + p.y;
			}
			minX = Math.Min(minX, Math.Min(x0, x1)); maxX = Math.Max(maxX, Math.Max(x0, x1));
			minY = Math.Min(minY, Math.Min(y0, y1)); maxY = Math.Max(maxY, Math.Max(y0, y1));
			any = true;
		}
		if (!any) return new Bounds(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
		return new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, 0f), new Vector3(maxX - minX, maxY - minY, 0f));
	}
}
