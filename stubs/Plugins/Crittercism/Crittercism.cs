// Stand-in for the Crittercism crash reporting plugin (CrittercismAndroid, CrittercismConfig).
// Each call writes one log line.
using System;

public static class CrittercismAndroid
{
	public static void Init(string appID)
	{
		Console.WriteLine("[Crittercism] Init " + appID);
	}

	public static void SetLogUnhandledExceptionAsCrash(bool value)
	{
		Console.WriteLine("[Crittercism] SetLogUnhandledExceptionAsCrash " + value);
	}

	public static void SetUsername(string username)
	{
		Console.WriteLine("[Crittercism] SetUsername " + username);
	}
}

public class CrittercismConfig
{
	public void SetLogcatReportingEnabled(bool enabled)
	{
	}

	public void SetCustomVersionName(string versionName)
	{
	}
}
