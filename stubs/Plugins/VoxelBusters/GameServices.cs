// Stand-in for Voxel Busters Native Plugins' GameServices and LocalUser (VoxelBusters.NativePlugins):
// Google Play Games / Game Center sign-in and achievements. No platform game service exists here:
// it reports not available, the local user is never authenticated, and every request that needs a
// signed-in user answers through its callback with an error, so the game's own fallbacks run.
using System;
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
	public class GameServices
	{
		const string NotAuthenticated = "Game services are not available: no signed-in user.";

		Dictionary<string, AchievementMetadata> _metadata = new Dictionary<string, AchievementMetadata>();

		public LocalUser LocalUser { get; } = new LocalUser();

		public bool IsAvailable()
		{
			return false;
		}

		public Achievement CreateAchievementWithGlobalID(string globalID)
		{
			return new Achievement(globalID, 0);
		}

		public void LoadAchievements(Action<Achievement[], string> onCompletion)
		{
			Console.WriteLine("[GameServices] LoadAchievements: " + NotAuthenticated);
			onCompletion(null, NotAuthenticated);
		}

		public void LoadAchievementDescriptions(Action<AchievementDescription[], string> onCompletion)
		{
			Console.WriteLine("[GameServices] LoadAchievementDescriptions: " + NotAuthenticated);
			onCompletion(null, NotAuthenticated);
		}

		public void SetAchievementMetadataCollection(AchievementMetadata[] metadataCollection)
		{
			_metadata.Clear();
			foreach (AchievementMetadata metadata in metadataCollection)
			{
				if (metadata != null)
					_metadata[metadata.GlobalID] = metadata;
			}
		}

		public int GetNoOfStepsForCompletingAchievement(string globalID)
		{
			AchievementMetadata metadata;
			return _metadata.TryGetValue(globalID, out metadata) ? metadata.NoOfSteps : 0;
		}

		public void ReportProgressWithGlobalID(string globalID, double percentageCompleted, Action<bool, string> onCompletion)
		{
			Console.WriteLine("[GameServices] ReportProgress " + globalID + " " + percentageCompleted + ": " + NotAuthenticated);
			onCompletion(false, NotAuthenticated);
		}

		public void ShowAchievementsUI(Action<string> onCompletion)
		{
			Console.WriteLine("[GameServices] ShowAchievementsUI: " + NotAuthenticated);
			onCompletion(NotAuthenticated);
		}
	}

	/// The player signed in to the platform game service; here never authenticated.
	public class LocalUser
	{
		public string Identifier { get { return string.Empty; } }
		public string Name { get { return string.Empty; } }
		public bool IsAuthenticated { get { return false; } }

		public void Authenticate(Action<bool, string> onCompletion)
		{
			Console.WriteLine("[GameServices] Authenticate: not available");
			onCompletion(false, "Game services are not available on this platform.");
		}

		/// Nobody is signed in, so signing out succeeds at once.
		public void SignOut(Action<bool, string> onCompletion)
		{
			Console.WriteLine("[GameServices] SignOut");
			onCompletion(true, null);
		}
	}
}
