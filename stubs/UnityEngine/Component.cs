// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): access to the owner object,
// the MonoBehaviour lifecycle (Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy, run by
// EngineLoop), coroutines and Invoke by method name.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		protected Component() { _gameObject = GameObject._constructing; }

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		/// <summary>
		/// Any string is compared here, so a tag that is not defined just gives false; Unity logs
		/// an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string t) { return _gameObject.tag == t; }

		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { _gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { _gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { _gameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && _gameObject != null && _gameObject.activeInHierarchy)
				{
					if (value) mb.Activate();
					else mb.Disable();
				}
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _live, _started;

		/// <summary>Awake once, then OnEnable, when the object is active in the hierarchy.</summary>
		internal void Activate()
		{
			if (_destroyed) return;
			if (!_awoken)
			{
				_awoken = true;
				EngineLoop.Track(this);
				EngineLoop.CallLifecycle(this, "Awake");
			}
			if (_enabled && !_live && !_destroyed && _gameObject.activeInHierarchy)
			{
				_live = true;
				EngineLoop.CallLifecycle(this, "OnEnable");
			}
		}
		internal void Disable()
		{
			if (!_live) return;
			_live = false;
			EngineLoop.CallLifecycle(this, "OnDisable");
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = (IEnumerator)EngineLoop.CallByName(this, methodName, value, true);
			return EngineLoop.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c._routine == routine); }
		public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c._methodName == methodName); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
	}
}
