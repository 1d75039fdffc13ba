// Stand-in for Unity's platform and device side (UnityEngine): Application (a desktop player unless set; an
// editor platform is the editor), Screen, Input (the touches a test or the host sets), Debug (console, switchable),
// SystemInfo, and their enums.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23 }

	public static class Application
	{
		static string _persistentDataPath;
		/// <summary>The build target: a desktop player unless the start or a test sets a phone or an editor.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		/// <summary>True when the build target is an editor (WindowsEditor, OSXEditor), as Unity's editor reports.</summary>
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string version { get { return "1.0.0"; } }
		public static string unityVersion { get { return "2017.4.0f1"; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		/// <summary>A folder of this run under the temp directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (_persistentDataPath == null)
				{
					_persistentDataPath = Path.Combine(Path.GetTempPath(), "player-" + Environment.ProcessId);
					Directory.CreateDirectory(_persistentDataPath);
				}
				return _persistentDataPath;
			}
		}
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "ja": return SystemLanguage.Japanese;
					case "zh": return SystemLanguage.Chinese;
					default: return SystemLanguage.English;
				}
			}
		}
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 96f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}
	public enum KeyCode { E = 101, W = 119 }

	/// <summary>Touches are the ones a test or the host puts in Touches (none by default); no mouse or keyboard input reaches the game.</summary>
	public static class Input
	{
		/// <summary>The fingers on the screen now, first one first; EngineLoop.Reset lifts them all.</summary>
		public static readonly System.Collections.Generic.List<Touch> Touches = new System.Collections.Generic.List<Touch>();
		public static int touchCount { get { return Touches.Count; } }
		public static Touch GetTouch(int index) { return Touches[index]; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
	}

	public class Logger
	{
		/// <summary>Set false to silence Debug.Log* (tests, host).</summary>
		public bool logEnabled = true;
	}

	public static class Debug
	{
		public static Logger unityLogger { get; } = new Logger();
		static void Write(string kind, object message)
		{
			if (unityLogger.logEnabled) Console.Error.WriteLine(kind + message);
		}
		public static void Log(object message) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Desktop"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	/// <summary>A content hash; only kept as a value.</summary>
	public struct Hash128 { }
}
