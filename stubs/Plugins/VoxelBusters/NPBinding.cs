// Stand-in for Voxel Busters Native Plugins' NPBinding (VoxelBusters.NativePlugins): the entry point
// to the platform services. Holds one game services and one notification service object.
namespace VoxelBusters.NativePlugins
{
	public static class NPBinding
	{
		public static GameServices GameServices { get; } = new GameServices();
		public static NotificationService NotificationService { get; } = new NotificationService();
	}
}
