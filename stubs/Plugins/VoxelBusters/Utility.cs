// Stand-in for Voxel Busters' utility types (VoxelBusters.Utility): PlayerSettings, eRuntimePlatform
// and the string extension GetPrintableString.
namespace VoxelBusters.Utility
{
	public static class PlayerSettings
	{
		public static string GetBundleVersion()
		{
			return UnityEngine.Application.version;
		}
	}

	public enum eRuntimePlatform
	{
		iOSPlayer = 0,
		AndroidPlayer = 1,
	}

	public static class StringExtensions
	{
		/// The string itself, or "NULL" for a null string.
		public static string GetPrintableString(this string value)
		{
			return value ?? "NULL";
		}
	}
}
