// Stand-in for Unity's GameObject (UnityEngine): components, active state, tags, Find and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _dontDestroy;
		/// <summary>A template loaded by Resources: kept out of the scene, never active.</summary>
		internal bool _asset;
		[ThreadStatic] internal static GameObject _constructing;

		/// <summary>
		/// tag is a plain field, so any string can be set here, while setting Unity's tag property
		/// to a tag that is not defined throws.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			_asset = asset;
			AttachRaw(typeof(Transform));
			EngineLoop.Register(this);
		}

		public Transform transform { get { return (Transform)_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!_activeSelf || _destroyed) return false;
				Transform p = transform._parent;
				return p == null ? !_asset : p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			EngineLoop.ActiveChanged(this, was);
		}

		/// <summary>
		/// Tags are compared as plain strings with no check that the tag is defined, unlike Unity,
		/// which reports a tag that is not defined in the project.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		/// <summary>Creates and attaches a component without lifecycle calls.</summary>
		internal Component AttachRaw(Type type)
		{
			GameObject prev = _constructing;
			_constructing = this;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c._gameObject = this;
				_components.Add(c);
				return c;
			}
			finally { _constructing = prev; }
		}

		public Component AddComponent(Type componentType)
		{
			Component c = AttachRaw(componentType);
			if (c is MonoBehaviour mb && activeInHierarchy) mb.Activate();
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return _components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in transform._children)
			{
				c = child.gameObject.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c)) found.Add(c);
			foreach (Transform child in transform._children.ToArray())
				child.gameObject.CollectInChildren(type, includeInactive, found);
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t._parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in _components.ToArray())
				if (c is MonoBehaviour mb && EngineLoop.CallMessage(mb, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		/// <summary>
		/// The options argument is ignored and every level is sent with DontRequireReceiver, so a
		/// broadcast nobody receives logs nothing, unlike Unity, which reports the missing receiver
		/// under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform._children.ToArray())
				child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Finds an active object by name, or by path from a root ("Root/Child").</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject root in EngineLoop.Roots())
			{
				if (parts.Length > 1 || name.StartsWith("/"))
				{
					if (root.name != parts[0]) continue;
					Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					continue;
				}
				GameObject found = FindByName(root, name);
				if (found != null) return found;
			}
			return null;
		}
		static GameObject FindByName(GameObject go, string name)
		{
			if (!go.activeInHierarchy) return null;
			if (go.name == name) return go;
			foreach (Transform child in go.transform._children)
			{
				GameObject found = FindByName(child.gameObject, name);
				if (found != null) return found;
			}
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
