// Stand-in for Unity's SceneManager, Android bridge and Analytics (UnityEngine, UnityEngine.SceneManagement,
// UnityEngine.Analytics). Scenes are built by the builders registered with EngineLoop; there is no Java
// runtime, so Android calls reach nothing; analytics events are dropped.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = EngineLoop.ActiveScene }; }
		/// <summary>Loads at the end of the current frame (next frame when called between frames).</summary>
		public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }
	}
}

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected AndroidJavaObject() { }
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}

namespace UnityEngine.Analytics
{
	public enum Gender { Male = 0, Female = 1, Unknown = 2 }

	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) { }
		public static void SetUserId(string userId) { }
		public static void SetUserGender(Gender gender) { }
		public static void SetUserBirthYear(int birthYear) { }
		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) { }
	}
}
