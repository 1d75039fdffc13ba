// Stand-in for Unity's Object.Instantiate (UnityEngine): a deep copy of a hierarchy with its components'
// serialized field values (a field Unity does not serialize keeps what the copy's own initializer made);
// references to objects and components inside the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Instantiator
	{
		internal static Object Copy(Object original, Transform parent)
		{
			if (original is GameObject go) return CopyTree(go, parent, null);
			if (original is Component c) return CopyTree(c.gameObject, parent, c);
			return original?.Clone();
		}

		static Object CopyTree(GameObject src, Transform parent, Component want)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CopyObject(src, null, map, sources);
			root.name = src.name + "(Clone)";
			foreach (Component s in sources) CopyFields(s, (Component)map[s], map);
			if (parent != null)
			{
				root.transform._parent = parent;
				parent._children.Add(root.transform);
			}
			root._asset = false;
			EngineLoop.Activate(root);
			return want == null ? root : (Object)map[want];
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject dst = new GameObject(src.name, parent == null);
			dst._activeSelf = src._activeSelf;
			dst.tag = src.tag;
			map[src] = dst;
			if (parent != null)
			{
				dst.transform._parent = parent;
				parent._children.Add(dst.transform);
			}
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			foreach (Component c in src._components)
			{
				if (c is Transform) continue;
				map[c] = dst.AttachRaw(c.GetType());
				sources.Add(c);
			}
			foreach (Transform child in st._children) CopyObject(child.gameObject, dt, map, sources);
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst)._enabled = sb._enabled;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// The stand-ins' own private fields stand for serialized ones of the engine and plug-ins (NGUI, Spine).
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.DeclaringType.Assembly.GetName().Name is "UnityEngine" or "Plugins";
					if (f.IsInitOnly || !serialized || f.IsDefined(typeof(NonSerializedAttribute)) || !Serializable(f.FieldType, true)) continue;
					if (CloneValue(f.GetValue(src), map, out object v)) f.SetValue(dst, v);
				}
		}

		/// <summary>A type Unity serializes: primitives, enums, strings, engine structs, object references,
		/// [Serializable] classes and structs of the game, and arrays and lists of those; no dictionary,
		/// set, queue, interface or delegate.</summary>
		static bool Serializable(Type t, bool collection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (collection && t.IsArray && t.GetArrayRank() == 1) return Serializable(t.GetElementType(), false);
			if (collection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], false);
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
		}

		/// <summary>Objects are remapped, lists and arrays copied element by element, [Serializable] classes of
		/// the game field by field; other references are shared, delegates left to the copy's own.</summary>
		static bool CloneValue(object v, Dictionary<object, object> map, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Delegate) return false;
			if (map.TryGetValue(v, out object mapped)) { result = mapped; return true; }
			if (v is Object) return true;
			Type type = v.GetType();
			if (v is Array arr)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), arr.Length);
				map[v] = copy;
				for (int i = 0; i < arr.Length; i++)
					if (CloneValue(arr.GetValue(i), map, out object e)) copy.SetValue(e, i);
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				map[v] = copy;
				foreach (object item in (IList)v)
					copy.Add(CloneValue(item, map, out object e) ? e : null);
				result = copy;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable) && type.Namespace?.StartsWith("System") != true)
			{
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				map[v] = copy;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (CloneValue(f.GetValue(v), map, out object e)) f.SetValue(copy, e);
				result = copy;
				return true;
			}
			return true;
		}
	}
}
