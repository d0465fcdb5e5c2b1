// Stand-ins for Unity Analytics (UnityEngine.Analytics), the sign-in service behind Social and
// Google Play Games (UnityEngine.Social, UnityEngine.SocialPlatforms, GooglePlayGames) and the
// SecuredPlayerPrefs store asset. Nothing leaves the machine: sign-in state, reported achievements
// and scores are kept in memory, and the "show" calls log what they would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, new Dictionary<string, object>(eventData)));
			Debug.Log("Analytics " + customEventName + " " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)));
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
	}
}

namespace UnityEngine
{
	public class LocalUser
	{
		public bool authenticated;

		/// <summary>
		/// The callback runs before Authenticate returns, and the result depends only on
		/// Social.refuseSignIn; a real sign-in through Social answers later, once the platform's
		/// service has replied, so code that relies on the answer arriving before the call returns
		/// works only with this stub.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = !Social.refuseSignIn;
			Debug.Log("Social sign-in " + (authenticated ? "accepted" : "refused"));
			callback(authenticated);
		}
	}

	public static class Social
	{
		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
		}

		/// <summary>A test sets it to make the next sign-in fail.</summary>
		public static bool refuseSignIn;
		public static LocalUser localUser = new LocalUser();
		public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		/// <summary>Answers at the end of the frame, as the service answers later.</summary>
		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] lLoaded = achievements.Select(a => (IAchievement)new Achievement { id = a.Key, percentCompleted = a.Value }).ToArray();
			Engine.Later(() => callback(lLoaded));
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (localUser.authenticated)
			{
				achievements[achievementID] = Math.Max(progress, achievements.GetValueOrDefault(achievementID));
				Debug.Log("Social achievement " + achievementID + " " + progress);
			}
			callback(localUser.authenticated);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated && score > scores.GetValueOrDefault(board, long.MinValue))
			{
				scores[board] = score;
			}
			callback(localUser.authenticated);
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social shows achievements: " + string.Join(", ", achievements.Where(a => a.Value >= 100.0).Select(a => a.Key)));
		}

		public static void ShowLeaderboardUI(string board)
		{
			Debug.Log("Social shows leaderboards: " + string.Join(", ", scores.Where(s => board == null || s.Key == board).Select(s => s.Key + " " + s.Value)));
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public void ShowLeaderboardUI(string leaderboardId = null) { UnityEngine.Social.ShowLeaderboardUI(leaderboardId); }
	}
}

/// <summary>Stands in for the SecuredPlayerPrefs asset: the same calls, kept through PlayerPrefs.</summary>
public static class SecuredPlayerPrefs
{
	public static int GetInt(string key, int defaultValue = 0) { return UnityEngine.PlayerPrefs.GetInt(key, defaultValue); }
	public static void SetInt(string key, int value) { UnityEngine.PlayerPrefs.SetInt(key, value); }
	public static string GetString(string key, string defaultValue = "") { return UnityEngine.PlayerPrefs.GetString(key, defaultValue); }
	public static void SetString(string key, string value) { UnityEngine.PlayerPrefs.SetString(key, value); }
	public static void Save() { UnityEngine.PlayerPrefs.Save(); }
}
