// Stand-in for Voxel Busters Native Plugins' achievement types (VoxelBusters.NativePlugins and
// .Internal): Achievement, AchievementDescription, AchievementMetadata, PlatformValue and the
// Android variants. Plain data holders.
namespace VoxelBusters.NativePlugins
{
	public class Achievement
	{
		public string Identifier { get; private set; }
		public double PercentageCompleted { get; set; }

		public Achievement(string identifier, double percentageCompleted)
		{
			Identifier = identifier;
			PercentageCompleted = percentageCompleted;
		}
	}

	public class AchievementDescription
	{
		public string Identifier { get; protected set; }
		public string GlobalIdentifier { get; protected set; }
		public string InstanceID { get; protected set; }
		public string Title { get; protected set; }
		public string AchievedDescription { get; protected set; }
		public string UnachievedDescription { get; protected set; }
		public bool IsHidden { get; protected set; }
		public int MaximumPoints { get; protected set; }
	}

	public class AchievementMetadata
	{
		public string GlobalID;
		public PlatformValue[] PlatformIDs;
		public int NoOfSteps;
	}

	/// An identifier on one platform.
	public class PlatformValue
	{
		public string Value { get; private set; }

		/// <summary>
		/// Both factories keep only the value, unlike the plugin, where PlatformValue also records
		/// its platform.
		/// </summary>
		public static PlatformValue IOS(string value)
		{
			return new PlatformValue { Value = value };
		}

		public static PlatformValue Android(string value)
		{
			return new PlatformValue { Value = value };
		}
	}
}

namespace VoxelBusters.NativePlugins.Internal
{
	public class AndroidAchievement : Achievement
	{
		public AndroidAchievement(string globalID, string identifier, double percentageCompleted) : base(identifier, percentageCompleted)
		{
		}
	}

	public class AndroidAchievementDescription : AchievementDescription
	{
	}
}
