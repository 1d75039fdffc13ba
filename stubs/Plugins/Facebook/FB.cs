// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in, the Graph API's friend list and
// the app invite. No Facebook app exists here: the login dialog signs in the account a test names in
// FB.Account (at the start the environment variable FACEBOOK_ACCOUNT), else the player cancels it. The
// access token is kept in PlayerPrefs, as the SDK keeps it on the device, so a later start is still
// logged in until LogOut. /me/friends answers the friends who play the game that a test names in
// FB.AppFriends (at the start those FACEBOOK_FRIENDS names as id=name pairs split by commas, else none);
// an app invite is only logged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result);

	public interface ILoginResult
	{
		bool Cancelled { get; }
	}

	public enum HttpMethod { GET }

	public interface IGraphResult
	{
		/// Null when the call succeeded.
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public class AccessToken
	{
		internal const string Key = "Facebook.AccessToken.UserId";

		public string UserId { get; private set; }

		/// Null while nobody is logged in.
		public static AccessToken CurrentAccessToken
		{
			get
			{
				string userId = PlayerPrefs.GetString(Key, "");
				return userId.Length == 0 ? null : new AccessToken { UserId = userId };
			}
		}
	}

	public static class FB
	{
		class LoginResult : ILoginResult
		{
			public bool Cancelled { get; set; }
		}

		/// The account the player logs in with in the login dialog; null cancels it. A test sets it; it starts as FACEBOOK_ACCOUNT.
		public static string Account = Environment.GetEnvironmentVariable("FACEBOOK_ACCOUNT");

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// A saved token logs in without the dialog.
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Console.WriteLine("[Facebook] LogInWithReadPermissions " + string.Join(",", permissions) + " " + Account);
			if (!IsLoggedIn && Account != null)
				PlayerPrefs.SetString(AccessToken.Key, Account);
			callback(new LoginResult { Cancelled = !IsLoggedIn });
		}

		public static void LogOut()
		{
			Console.WriteLine("[Facebook] LogOut");
			PlayerPrefs.DeleteKey(AccessToken.Key);
		}

		class GraphResult : IGraphResult
		{
			public string Error { get; set; }
			public IDictionary<string, object> ResultDictionary { get; set; }
		}

		/// The logged-in account's friends who play the game, id to name. A test sets them; they start as FACEBOOK_FRIENDS.
		public static Dictionary<string, string> AppFriends = (Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS") ?? "")
			.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split('=', 2)).ToDictionary(f => f[0], f => f[f.Length - 1]);

		/// Answers /me/friends with {"data":[{"id","name"}, ...]}; any other query, or no login, with an error.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Console.WriteLine("[Facebook] API " + method + " " + query);
			if (!IsLoggedIn || !query.StartsWith("/me/friends"))
			{
				callback(new GraphResult { Error = "Not available" });
				return;
			}
			List<object> data = new List<object>();
			foreach (KeyValuePair<string, string> friend in AppFriends)
				data.Add(new Dictionary<string, object> { { "id", friend.Key }, { "name", friend.Value } });
			callback(new GraphResult { ResultDictionary = new Dictionary<string, object> { { "data", data } } });
		}

		public static class Mobile
		{
			/// The invite dialog: logged, nobody picked.
			public static void AppInvite(Uri appLinkUrl)
			{
				Console.WriteLine("[Facebook] AppInvite " + appLinkUrl);
			}
		}
	}
}
