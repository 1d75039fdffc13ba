// Stand-in for NGUI's UIGrid and UIWrapContent: a grid keeps its children in sibling order and lays
// out nothing; a wrap content places its children one item apart and hands each to onInitializeItem
// with its real index (negative downwards in a vertical list, as in NGUI).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement;
	public bool animateSmoothly;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>The children in sibling order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i) list.Add(transform.GetChild(i));
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	/// <summary>Lays out the children; the order is all that is kept here.</summary>
	public void Reposition() { }
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public OnInitializeItem onInitializeItem;
	public int itemSize = 100;
	public int minIndex;
	public int maxIndex;

	void Start() { SortBasedOnScrollMovement(); }

	/// <summary>Places the children in sibling order along the scroll view's axis, then initializes each.</summary>
	public void SortBasedOnScrollMovement()
	{
		bool horizontal = IsHorizontal();
		for (int i = 0; i < transform.childCount; ++i)
			transform.GetChild(i).localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
		WrapContent();
	}

	/// <summary>Nothing scrolls here, so no item wraps: each child is initialized where it stands.</summary>
	public void WrapContent()
	{
		if (onInitializeItem == null) return;
		bool horizontal = IsHorizontal();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform item = transform.GetChild(i);
			int realIndex = (int)Math.Round((horizontal ? item.localPosition.x : item.localPosition.y) / itemSize);
			onInitializeItem(item.gameObject, i, realIndex);
		}
	}

	bool IsHorizontal()
	{
		UIScrollView scroll = GetComponentInParent<UIScrollView>();
		return scroll == null || scroll.movement == UIScrollView.Movement.Horizontal;
	}
}
