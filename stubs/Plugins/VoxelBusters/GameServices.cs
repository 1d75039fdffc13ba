// Stand-in for Voxel Busters Native Plugins' GameServices and LocalUser (VoxelBusters.NativePlugins):
// Google Play Games / Game Center sign-in and achievements. The service exists only on a phone build
// (Application.platform Android or IPhonePlayer). Its sign-in dialog signs in the account a test names
// in LocalUser.Account (at the start the environment variable GAMESERVICES_ACCOUNT), else the player
// cancels it; a signed-in user has no achievements and the game none published. Every request that
// needs a signed-in user answers without one with an error, so the game's own fallbacks run.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public class GameServices
	{
		const string NotAuthenticated = "Game services are not available: no signed-in user.";

		Dictionary<string, AchievementMetadata> _metadata = new Dictionary<string, AchievementMetadata>();

		public LocalUser LocalUser { get; } = new LocalUser();

		public bool IsAvailable()
		{
			return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		}

		public Achievement CreateAchievementWithGlobalID(string globalID)
		{
			return new Achievement(globalID, 0);
		}

		public void LoadAchievements(Action<Achievement[], string> onCompletion)
		{
			Console.WriteLine("[GameServices] LoadAchievements" + (LocalUser.IsAuthenticated ? "" : ": " + NotAuthenticated));
			if (LocalUser.IsAuthenticated)
				onCompletion(new Achievement[0], null);
			else
				onCompletion(null, NotAuthenticated);
		}

		public void LoadAchievementDescriptions(Action<AchievementDescription[], string> onCompletion)
		{
			Console.WriteLine("[GameServices] LoadAchievementDescriptions" + (LocalUser.IsAuthenticated ? "" : ": " + NotAuthenticated));
			if (LocalUser.IsAuthenticated)
				onCompletion(new Internal.AndroidAchievementDescription[0], null);
			else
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
			Console.WriteLine("[GameServices] ShowAchievementsUI" + (LocalUser.IsAuthenticated ? "" : ": " + NotAuthenticated));
			onCompletion(LocalUser.IsAuthenticated ? null : NotAuthenticated);
		}
	}

	/// The player signed in to the platform game service.
	public class LocalUser
	{
		/// The account the player picks in the sign-in dialog; null cancels it. A test sets it; it starts as GAMESERVICES_ACCOUNT.
		public static string Account = Environment.GetEnvironmentVariable("GAMESERVICES_ACCOUNT");

		public string Identifier { get; private set; } = string.Empty;
		public string Name { get { return Identifier; } }
		public bool IsAuthenticated { get { return Identifier.Length > 0; } }

		public void Authenticate(Action<bool, string> onCompletion)
		{
			Console.WriteLine("[GameServices] Authenticate " + Account);
			if (Account == null)
			{
				onCompletion(false, "The player cancelled the sign-in.");
				return;
			}
			Identifier = Account;
			onCompletion(true, null);
		}

		public void SignOut(Action<bool, string> onCompletion)
		{
			Console.WriteLine("[GameServices] SignOut");
			Identifier = string.Empty;
			onCompletion(true, null);
		}
	}
}
