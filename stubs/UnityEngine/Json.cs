// Stand-in for Unity's JsonUtility and PlayerPrefs (UnityEngine). JsonUtility hands on to Newtonsoft.Json
// over fields only, like Unity: public fields and [SerializeField] private ones, no properties; fields the
// JSON lacks keep their defaults. PlayerPrefs keep their values in memory for the run.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		class FieldsOnly : DefaultContractResolver
		{
			public List<MemberInfo> Members(Type objectType) { return GetSerializableMembers(objectType); }
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly
							&& !members.Exists(m => m.Name == f.Name))
							members.Add(f);
				return members;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };
		/// <summary>Reading: lists are replaced, not appended to; a null keeps the field's default.</summary>
		static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings
		{
			ContractResolver = Settings.ContractResolver,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			NullValueHandling = NullValueHandling.Ignore,
		};

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		/// <summary>
		/// Top-level arrays and lists are deserialized here, whereas Unity's FromJson throws unless
		/// the JSON represents an object type.
		/// </summary>
		public static object FromJson(string json, Type type) { return Fill(JsonConvert.DeserializeObject(json, type, ReadSettings), 0); }
		public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, ReadSettings); Fill(objectToOverwrite, 0); }

		/// <summary>
		/// Like Unity's serializer, leaves no serialized field null: strings become "", lists and arrays
		/// empty, [Serializable] classes a new object (to Unity's depth limit).
		/// </summary>
		static object Fill(object obj, int depth)
		{
			if (obj == null || depth > 7) return obj;
			if (obj is System.Collections.IList list)
			{
				foreach (object item in list) Fill(item, depth + 1);
				return obj;
			}
			Type type = obj.GetType();
			if (type.IsPrimitive || type == typeof(string) || type.IsEnum) return obj;
			foreach (MemberInfo m in ((FieldsOnly)Settings.ContractResolver).Members(type))
			{
				FieldInfo f = (FieldInfo)m;
				object value = f.GetValue(obj);
				if (value == null) value = NewValue(f.FieldType);
				if (value == null) continue;
				Fill(value, depth + 1);
				f.SetValue(obj, value);
			}
			return obj;
		}

		static object NewValue(Type t)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(t);
			return null;
		}
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { _values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { _values[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return _values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { _values[key] = value; }
		public static bool HasKey(string key) { return _values.ContainsKey(key); }
		public static void DeleteKey(string key) { _values.Remove(key); }
		public static void DeleteAll() { _values.Clear(); }
		/// <summary>
		/// Save does nothing, unlike Unity, which writes the values to disk; here they last only as
		/// long as the process.
		/// </summary>
		public static void Save() { }
	}
}
