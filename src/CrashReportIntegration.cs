using UnityEngine;

/// <summary>
/// One entry for crash reporting, handed to the Crittercism connector. The connector lives on this
/// object, which is kept across scene loads.
/// </summary>
public class CrashReportIntegration : MonoBehaviour
{
	private static CrashReportIntegration _instance = null;
	private static GameObject _container;
	public static CrashReportIntegration Instance
	{
		get
		{
			if (_instance == null)
			{
				_container = new GameObject("CrashReportIntegration");
				DontDestroyOnLoad(_container);
				_instance = _container.AddComponent(typeof(CrashReportIntegration)) as CrashReportIntegration;
				_instance._crittercism = _container.AddComponent<CrittercismIntegration>();
			}
			return _instance;
		}
	}

	private CrittercismIntegration _crittercism;

	public void Initialize()
	{
		_crittercism.Initialize();
		_crittercism.StartSession();
	}

	/// <summary>
	/// Crash reports sent after this carry the user id.
	/// </summary>
	public void LogUserId(string userId)
	{
		_crittercism.LogUserId(userId);
	}
}
