// Stand-in for the UniAndroidPermission plugin (UniAndroidPermission, AndroidPermission): Android
// runtime permissions. On the desktop every permission is held, and a request is granted at once.
using System;

public enum AndroidPermission
{
	READ_EXTERNAL_STORAGE,
}

public static class UniAndroidPermission
{
	public static bool IsPermitted(AndroidPermission permission)
	{
		return true;
	}

	public static void RequestPremission(AndroidPermission permission, Action onAllow, Action onDeny)
	{
		Console.WriteLine("[UniAndroidPermission] RequestPremission " + permission + ": granted");
		onAllow();
	}
}
