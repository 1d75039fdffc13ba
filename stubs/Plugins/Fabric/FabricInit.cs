// Stand-in for Fabric's init components (Fabric.Internal.FabricInit,
// Fabric.Internal.Crashlytics.CrashlyticsInit) and Fabric.Runtime.Fabric.Initialize. The components
// do nothing; Initialize writes one log line.
using System;
using UnityEngine;

namespace Fabric.Internal
{
	public class FabricInit : MonoBehaviour
	{
	}
}

namespace Fabric.Internal.Crashlytics
{
	public class CrashlyticsInit : MonoBehaviour
	{
	}
}

namespace Fabric.Runtime
{
	public static class Fabric
	{
		public static void Initialize()
		{
			Console.WriteLine("[Fabric] Initialize");
		}
	}
}
