// Stand-in for Unity's player loop (UnityEngine): the one public entry for the host and the tests.
// Frames advance simulated time by a fixed step; each frame runs Start, trigger events, Update, Invoke, coroutines,
// LateUpdate, end-of-frame coroutines, pending Destroy and a pending scene load, in that order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>Simulated seconds per frame.</summary>
		public static float FrameStep = 1f / 30f;
		/// <summary>Exceptions thrown by game code inside the loop (logged and kept, like Unity's console).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Folder that Resources.Load reads.</summary>
		public static string ResourcesRoot = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string _pendingScene;
		static bool _inEndOfFrame;
		static string _activeScene = "";

		class InvokeEntry { public MonoBehaviour Target; public string Method; public float Due; public float Repeat; }

		// ---- public entry ----

		public static void RegisterScene(string name, Action builder) { _scenes[name] = builder; }

		/// <summary>Drops the scene's objects (not the DontDestroyOnLoad ones) and runs the scene's builder now.</summary>
		public static void LoadScene(string name)
		{
			_pendingScene = null;
			// Roots are dropped before the builder is looked up, so an unregistered name leaves an
			// empty scene and only a warning; Unity's SceneManager.LoadScene logs an error for a
			// scene it cannot load and keeps the current one.
			foreach (GameObject root in Roots())
				if (!root._dontDestroy) DestroyNow(root);
			_activeScene = name;
			if (_scenes.TryGetValue(name, out Action builder)) Run(builder.Invoke);
			else Debug.LogWarning("Scene '" + name + "' has no builder");
		}

		public static string ActiveScene { get { return _activeScene; } }

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void RunSeconds(float seconds)
		{
			float end = Time.unscaledTime + seconds - FrameStep * 0.5f;
			while (Time.unscaledTime < end) Frame();
		}

		/// <summary>Drops every object, sets time to 0, reseeds Random, clears PlayerPrefs and loaded resources.</summary>
		public static void Reset()
		{
			foreach (GameObject go in _objects.ToArray()) DestroyNow(go);
			_objects.Clear(); _behaviours.Clear(); _coroutines.Clear(); _invokes.Clear(); _destroyQueue.Clear();
			_pendingScene = null; _activeScene = ""; Errors.Clear(); _overlaps.Clear(); Input.Touches.Clear();
			Time.Reset();
			Random.InitState(0);
			PlayerPrefs.DeleteAll();
			Resources.Clear();
		}

		/// <summary>Root objects of the running game (scene and DontDestroyOnLoad), in creation order.</summary>
		public static GameObject[] Roots()
		{
			return _objects.FindAll(g => !g._destroyed && !g._asset && g.transform._parent == null).ToArray();
		}
		/// <summary>Every live object of the running game (not the Resources templates), root by root, depth first.</summary>
		public static GameObject[] AllObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in Roots()) Collect(root.transform, all);
			return all.ToArray();
		}
		static void Collect(Transform t, List<GameObject> all)
		{
			all.Add(t.gameObject);
			foreach (Transform child in t._children) Collect(child, all);
		}

		// ---- the frame ----

		static void Frame()
		{
			Time.Advance(FrameStep);
			int frame = Time.frameCount;

			for (int round = 0; round < 10; round++)
			{
				bool any = false;
				foreach (MonoBehaviour b in _behaviours.ToArray())
					if (b._live && !b._started && !b._destroyed)
					{
						b._started = true;
						any = true;
						object r = CallLifecycle(b, "Start");
						if (r is IEnumerator e) StartCoroutine(b, e, null);
					}
				if (!any) break;
			}
			// Trigger events are checked once per frame, whatever FrameStep is, and FixedUpdate is
			// never called; Unity runs its physics step, with FixedUpdate, on its own fixed
			// timestep, zero or more times per rendered frame.
			Triggers();
			CallAll("Update");

			foreach (InvokeEntry e in _invokes.ToArray())
			{
				if (e.Due > Time.time || !_invokes.Contains(e)) continue;
				if (e.Target._destroyed) { _invokes.Remove(e); continue; }
				if (e.Repeat < 0) _invokes.Remove(e);
				else e.Due += Math.Max(e.Repeat, FrameStep * 0.5f);
				Run(() => CallByName(e.Target, e.Method, null, false));
			}

			foreach (Coroutine co in _coroutines.ToArray())
				if (!co._done && co.Ready(frame, false)) Resume(co);

			CallAll("LateUpdate");

			_inEndOfFrame = true;
			foreach (Coroutine co in _coroutines.ToArray())
				if (!co._done && co.Ready(frame, true)) Resume(co);
			_inEndOfFrame = false;

			Object[] doomed = _destroyQueue.ToArray();
			_destroyQueue.Clear();
			foreach (Object o in doomed) DestroyNow(o);

			if (_pendingScene != null) LoadScene(_pendingScene);
		}

		static HashSet<(Collider, Collider)> _overlaps = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// The physics step, trigger events only: a collider on a Rigidbody's object (or below it) and another
		/// collider, one of them isTrigger, whose bounds meet get OnTriggerEnter(other) on both objects when they start
		/// to meet and OnTriggerExit(other) when they part.
		/// </summary>
		static void Triggers()
		{
			// Two colliders meet here when their axis-aligned bounds do, and only Enter and Exit
			// are sent; Unity tests the colliders' real shapes and also sends OnTriggerStay on
			// each physics step while a pair keeps touching.
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<Collider> bodies = new List<Collider>();
			foreach (GameObject go in _objects.ToArray())
				if (go.activeInHierarchy && go.GetComponent<Rigidbody>() != null)
					foreach (Collider c in go.GetComponentsInChildren<Collider>()) if (c.enabled) bodies.Add(c);
			if (bodies.Count > 0 || _overlaps.Count > 0)
				foreach (GameObject go in AllObjects())
					if (go.activeInHierarchy)
						foreach (Collider other in go.GetComponents<Collider>())
							foreach (Collider body in bodies)
								if (other.enabled && other != body && (body.isTrigger || other.isTrigger) && !now.Contains((other, body))
									&& body.GetComponentInParent<Rigidbody>() != other.GetComponentInParent<Rigidbody>() && body.bounds.Intersects(other.bounds))
									now.Add((body, other));
			foreach ((Collider a, Collider b) in now)
				if (!_overlaps.Contains((a, b)) && !_overlaps.Contains((b, a))) SendPair(a, b, "OnTriggerEnter");
			foreach ((Collider a, Collider b) in _overlaps)
				if (!now.Contains((a, b)) && !now.Contains((b, a)) && !a.gameObject._destroyed && !b.gameObject._destroyed) SendPair(a, b, "OnTriggerExit");
			_overlaps = now;
		}
		static void SendPair(Collider a, Collider b, string message)
		{
			a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour b in _behaviours.ToArray())
				if (b._live && b._started && !b._destroyed) CallLifecycle(b, method);
		}

		internal static void RequestScene(string name) { _pendingScene = name; }

		// ---- objects ----

		internal static void Register(GameObject go) { _objects.Add(go); }
		internal static void Track(MonoBehaviour b) { _behaviours.Add(b); }

		/// <summary>After activeSelf or the parent changed: Awake/OnEnable or OnDisable down the subtree.</summary>
		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now == was) return;
			if (now) Activate(go); else Deactivate(go);
		}
		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go._components.ToArray())
				if (c is MonoBehaviour mb) mb.Activate();
			foreach (Transform child in go.transform._children.ToArray())
				if (child.gameObject._activeSelf) Activate(child.gameObject);
		}
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
				if (c is MonoBehaviour mb)
				{
					mb.Disable();
					StopCoroutines(mb, co => true);
				}
			foreach (Transform child in go.transform._children.ToArray())
				if (child.gameObject._activeSelf) Deactivate(child.gameObject);
		}

		internal static void QueueDestroy(Object obj) { _destroyQueue.Add(obj); }

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				go.transform._parent?._children.Remove(go.transform);
				go.transform._parent = null;
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				DestroyComponent(c);
				c._gameObject._components.Remove(c);
			}
			else obj._destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform._children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go._components.ToArray()) DestroyComponent(c);
			go._destroyed = true;
			_objects.Remove(go);
		}
		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				mb.Disable();
				if (mb._awoken) CallLifecycle(mb, "OnDestroy");
				_behaviours.Remove(mb);
				_coroutines.RemoveAll(co => co._owner == mb);
				_invokes.RemoveAll(e => e.Target == mb);
			}
			c._destroyed = true;
		}

		// ---- methods by name ----

		static MethodInfo FindMethod(Type type, string name, int maxArgs)
		{
			var key = (type, name, maxArgs);
			if (_methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= maxArgs && !m.ContainsGenericParameters) { found = m; break; }
			_methods[key] = found;
			return found;
		}

		/// <summary>Calls a lifecycle method (Awake, Start, Update, ...) if the script has one; logs exceptions.</summary>
		internal static object CallLifecycle(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 0);
			if (m == null) return null;
			object result = null;
			Run(() => result = m.Invoke(b, null));
			return result;
		}

		/// <summary>Calls a method by name with no argument or one; throws what the method throws.</summary>
		internal static object CallByName(MonoBehaviour b, string name, object arg, bool required)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 1);
			if (m == null)
			{
				if (required) throw new MissingMethodException(b.GetType().Name, name);
				Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); throw; }
		}

		internal static bool CallMessage(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 1);
			if (m == null) return false;
			Run(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }));
			return true;
		}

		/// <summary>Runs game code the way Unity's loop does: an exception is logged and the loop goes on.</summary>
		static void Run(Action a)
		{
			try { a(); }
			catch (Exception ex)
			{
				while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
				Errors.Add(ex);
				Debug.LogException(ex);
			}
		}

		// ---- invoke ----

		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
		{
			_invokes.Add(new InvokeEntry { Target = b, Method = method, Due = Time.time + time, Repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour b, string method)
		{
			_invokes.RemoveAll(e => e.Target == b && (method == null || e.Method == method));
		}
		internal static bool IsInvoking(MonoBehaviour b, string method)
		{
			return _invokes.Exists(e => e.Target == b && (method == null || e.Method == method));
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { _owner = owner, _routine = routine, _methodName = methodName };
			_coroutines.Add(co);
			Resume(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in _coroutines.ToArray())
				if (co._owner == owner && match(co)) { co._done = true; _coroutines.Remove(co); }
		}

		static void Resume(Coroutine co)
		{
			bool more = false;
			Run(() => more = co._routine.MoveNext());
			if (!more || co._done)
			{
				co._done = true;
				_coroutines.Remove(co);
				return;
			}
			co.Wait(co._routine.Current, Time.frameCount, _inEndOfFrame);
			if (co._routine.Current is IEnumerator nested && !(co._routine.Current is CustomYieldInstruction))
				co._child = StartCoroutine(co._owner, nested, null);
		}
	}
}
