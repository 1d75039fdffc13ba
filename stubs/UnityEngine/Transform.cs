// Stand-in for Unity's Transform (UnityEngine): the hierarchy (parent, children in order, Find by name
// or "a/b" path) and position/scale/rotation kept as plain values (rotation is not applied to positions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		Vector3 _localPosition;
		Vector3 _localScale = Vector3.one;
		Quaternion _localRotation = Quaternion.identity;

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		/// <summary>
		/// The world rotation is the local one here, with parents ignored, while Unity combines the
		/// parents' rotations.
		/// </summary>
		public Quaternion rotation { get { return _localRotation; } set { _localRotation = value; } }

		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}
		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition); }
			set { _localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale); }
		}
		static Vector3 Divide(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x != 0 ? v.x / s.x : v.x, s.y != 0 ? v.y / s.y : v.y, s.z != 0 ? v.z / s.z : v.z);
		}

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount { get { return _children.Count; } }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t._parent) if (t == p) return true; return false; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			Vector3 pos = position, scale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			_parent?._children.Remove(this);
			_parent = p;
			p?._children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				_localScale = p == null ? scale : Divide(scale, p.lossyScale);
			}
			EngineLoop.ActiveChanged(gameObject, was);
		}

		public Transform GetChild(int index) { return _children[index]; }

		/// <summary>A direct child by name, or a descendant by "a/b" path.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t._children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }

		public void SetAsFirstSibling()
		{
			if (_parent == null) return;
			_parent._children.Remove(this);
			_parent._children.Insert(0, this);
		}

		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
	}
}
