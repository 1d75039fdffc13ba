// Stand-in for Fabric Crashlytics (Fabric.Crashlytics.Crashlytics): crash report keys and user id.
// Each call writes one log line.
using System;

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static void SetKeyValue(string key, string value)
		{
			Console.WriteLine("[Crashlytics] " + key + "=" + value);
		}

		public static void SetUserIdentifier(string identifier)
		{
			Console.WriteLine("[Crashlytics] user " + identifier);
		}
	}
}
