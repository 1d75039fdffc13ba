// Stand-in for Unity's Object (UnityEngine): names, fake null after Destroy, Destroy/DestroyImmediate,
// DontDestroyOnLoad, Instantiate (deep copy of a hierarchy, see Instantiator) and FindObjectOfType.
using System;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		readonly int _id = ++_nextId;
		string _name;
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }
		internal Object Clone() { return (Object)MemberwiseClone(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Unity's fake null: a destroyed object equals null.</summary>
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a)) return IsNull(b);
			return !IsNull(b) && ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && _destroyed); }
		public override int GetHashCode() { return _id; }

		/// <summary>Destroys at the end of the current frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) EngineLoop.QueueDestroy(obj);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj)) EngineLoop.DestroyNow(obj);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// This marks a child's root, while Unity warns that DontDestroyOnLoad only works on
			// root objects.
			if (go != null) go.transform.root.gameObject._dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiator.Copy(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiator.Copy(original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = (T)Instantiator.Copy(original, null);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static Object Instantiate(Object original) { return Instantiator.Copy(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return Instantiator.Copy(original, parent); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate<Object>(original, position, rotation);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in EngineLoop.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go._components)
					if (type.IsInstanceOfType(c) && !c._destroyed) return c;
			}
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	/// <summary>Marks a private field that JsonUtility and Instantiate treat like a public one.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
