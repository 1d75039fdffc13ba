using UnityEngine;


/// <summary>
/// Crittercism integration.
/// </summary>
public class CrittercismIntegration : MonoBehaviour
{
	// Crittercism App ID.
	const string CrittercismAppID = "YOUR_CRITTERCISM_APP_ID";
	
	/// <summary>
	/// Initialize
	/// </summary>
	public void Initialize()
	{
		// The config object is built but never passed to Init, so its settings have no effect on
		// the call below.
		CrittercismConfig config = new CrittercismConfig();
		config.SetLogcatReportingEnabled(true);
		config.SetCustomVersionName(Application.version);
        CrittercismAndroid.Init(CrittercismAppID);
        // With this flag, unhandled exceptions are reported as crashes instead of being logged
        // only.
        CrittercismAndroid.SetLogUnhandledExceptionAsCrash(true);
    }
	
	/// <summary>
	/// Starts the session.
	/// </summary>
	public void StartSession()
	{ }
	
	/// <summary>
	/// Attempt to set a user identifier associated with all crash data.
	/// </summary>
	public void LogUserId(string userId)
	{
		// Called after Initialize, so crash reports carry this user id.
		CrittercismAndroid.SetUsername(userId);
	}
}
