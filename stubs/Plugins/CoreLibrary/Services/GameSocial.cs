// Stand-in for the platform game services (Google Play Games, Game Center, their achievements and
// leaderboards): login makes the local player named by the setting GAME_PLAYER_NAME (default
// "Player"); achievements and scores are kept by local adapters (progress in PlayerPrefs); the
// platforms' own achievement/leaderboard screens do not exist here, so nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GCGooglePlayGamesManager
{
	private static GCGooglePlayGamesManager s_instance = null;

	public static event Action<bool> on_login_complete_event;
	public static event Action<bool> on_login_failed_event;
	public static event Action on_logout_complete_event;

	public static GCGooglePlayGamesManager Instance { get { return s_instance ?? (s_instance = new GCGooglePlayGamesManager()); } }

	public bool IsInitialized { get; private set; }
	public bool IsLoggedIn { get; private set; }
	public string PlayerName { get; private set; }

	/// <summary>
	/// request_cloud_save and request_email are ignored here, whereas Google Play Games sign-in
	/// asks for those extra permissions when they are requested.
	/// </summary>
	public void initialize(bool auto_login, bool request_cloud_save, bool request_email)
	{
		IsInitialized = true;
		if (auto_login)
		{
			login(true);
		}
	}

	/// <summary>
	/// Once initialized, login succeeds whether silent or not, whereas a silent Google Play Games
	/// sign-in fails when the player has not signed in before.
	/// </summary>
	public void login(bool silent)
	{
		ServiceRunner.next_frame(() =>
		{
			if (!IsInitialized)
			{
				if (on_login_failed_event != null) on_login_failed_event(silent);
				return;
			}
			PlayerName = GCFacebookManager.PlayerName;
			IsLoggedIn = true;
			if (on_login_complete_event != null) on_login_complete_event(silent);
		});
	}

	public void logout()
	{
		IsLoggedIn = false;
		if (on_logout_complete_event != null) on_logout_complete_event();
	}
}

public static class GCGameCenterManager
{
	public static event Action on_login_complete_event;
	public static event Action on_login_failed_event;

	public static bool IsLoggedIn { get; private set; }
	public static string PlayerName { get; private set; }

	public static void initialize(bool auto_login)
	{
		if (auto_login)
		{
			login();
		}
	}

	/// <summary>
	/// Login always succeeds here and on_login_failed_event is never raised, whereas a Game Center
	/// sign-in can be declined by the player or fail.
	/// </summary>
	public static void login()
	{
		ServiceRunner.next_frame(() =>
		{
			PlayerName = GCFacebookManager.PlayerName;
			IsLoggedIn = true;
			if (on_login_complete_event != null) on_login_complete_event();
		});
	}
}

public static class AchievementsManager
{
	public class AchievementInfo
	{
		public string Id;
		public float TargetAmount;
		public float Amount;
		public bool IsCompleted { get { return Amount >= TargetAmount; } }
	}

	private static readonly Dictionary<string, AchievementInfo> s_achievements = new Dictionary<string, AchievementInfo>();
	private static List<AchievementsAdapterBase> s_adapters = new List<AchievementsAdapterBase>();

	public static event Action<AchievementInfo> on_achievement_completed_event;

	/// <summary>
	/// Loads the adapters listed in AchievementsAdapterConfig (none when the asset is missing).
	/// </summary>
	public static void initialize()
	{
		s_adapters = (AchievementsAdapterConfig.Instance != null) ? new List<AchievementsAdapterBase>(AchievementsAdapterConfig.AchievementsAdapters) : new List<AchievementsAdapterBase>();
		s_adapters.RemoveAll(adapter => adapter == null);
		s_adapters.ForEach(adapter => adapter.init());
	}

	public static void add_achievement(string id, float target_amount, float amount)
	{
		AchievementInfo info = null;
		if (!s_achievements.TryGetValue(id, out info))
		{
			s_achievements[id] = info = new AchievementInfo { Id = id };
		}
		info.TargetAmount = target_amount;
		info.Amount = Mathf.Max(info.Amount, amount);
		s_adapters.ForEach(adapter => adapter.update_achievement_progress(id, target_amount, info.Amount));
	}

	public static bool is_achievement_completed(string id)
	{
		AchievementInfo info = null;
		return s_achievements.TryGetValue(id, out info) && info.IsCompleted;
	}

	public static void complete_achievement(string id)
	{
		AchievementInfo info = null;
		if (!s_achievements.TryGetValue(id, out info))
		{
			s_achievements[id] = info = new AchievementInfo { Id = id, TargetAmount = 1f };
		}
		info.Amount = info.TargetAmount;
		s_adapters.ForEach(adapter => adapter.complete_achievement(id, info.TargetAmount));
		if (on_achievement_completed_event != null) on_achievement_completed_event(info);
	}
}

/// <summary>
/// Keeps the award progress of one platform (named by m_adapter_name in its asset) in PlayerPrefs.
/// </summary>
public class LocalAchievementsAdapter : AchievementsAdapterBase
{
	[SerializeField] private string m_adapter_name = "Local";

	public override string AdapterName { get { return m_adapter_name; } }

	public override void init() { }

	public override void update_achievement_progress(string id, float target_amount, float new_amount)
	{
		PlayerPrefs.SetFloat(key(id), Mathf.Min(new_amount, target_amount));
	}

	public override void complete_achievement(string id, float target_amount)
	{
		PlayerPrefs.SetFloat(key(id), target_amount);
		Debug.Log("Achievements (" + m_adapter_name + "): " + id + " completed");
	}

	public override void show_achievements()
	{
		Debug.Log("Achievements (" + m_adapter_name + "): no achievements screen here");
	}

	private string key(string id) { return "Achievements::" + m_adapter_name + "::" + id; }
}

public class LevelUserScorePair
{
	public string LevelId;
	public string UserId;
	public int Score;
}

public static class LeaderboardsManager
{
	private static readonly Dictionary<string, LeaderboardsAdapterBase> s_adapters = new Dictionary<string, LeaderboardsAdapterBase>();

	/// <summary>
	/// The adapter is the asset Resources/<adapter_name>; with none, there is nothing to show.
	/// </summary>
	public static void show_leaderboards(string adapter_name, string board = null)
	{
		LeaderboardsAdapterBase adapter = null;
		if (!s_adapters.TryGetValue(adapter_name, out adapter) || adapter == null)
		{
			adapter = Resources.Load(adapter_name) as LeaderboardsAdapterBase;
			if (adapter != null) adapter.init();
			s_adapters[adapter_name] = adapter;
		}
		if (adapter == null)
		{
			Debug.Log("Leaderboards: no adapter " + adapter_name);
			return;
		}
		adapter.show_leaderboards(board);
	}
}

/// <summary>
/// Keeps the scores the local player posts, per level, for this run.
/// </summary>
public class LocalLeaderboardsAdapter : LeaderboardsAdapterBase
{
	[SerializeField] private string m_adapter_name = "Local";
	private readonly Dictionary<string, List<LevelUserScorePair>> m_scores = new Dictionary<string, List<LevelUserScorePair>>();
	private readonly Dictionary<string, int> m_last_session = new Dictionary<string, int>();

	public override string AdapterName { get { return m_adapter_name; } }

	public override void init() { }

	public override void post_score(Dictionary<string, int> level_value_pairs)
	{
		string user = GCFacebookManager.PlayerName;
		foreach (KeyValuePair<string, int> pair in level_value_pairs)
		{
			List<LevelUserScorePair> board = null;
			if (!m_scores.TryGetValue(pair.Key, out board)) m_scores[pair.Key] = board = new List<LevelUserScorePair>();
			LevelUserScorePair entry = board.Find(score => score.UserId == user);
			if (entry == null) board.Add(entry = new LevelUserScorePair { LevelId = pair.Key, UserId = user });
			entry.Score = Math.Max(entry.Score, pair.Value);
		}
		m_last_session[user] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public override void show_leaderboards(string board = null)
	{
		Debug.Log("Leaderboards (" + m_adapter_name + "): no leaderboards screen here");
	}

	public override List<string> get_loaded_level_ids() { return new List<string>(m_scores.Keys); }

	public override List<LevelUserScorePair> get_level_leaderboard(string level_id)
	{
		List<LevelUserScorePair> board = null;
		return m_scores.TryGetValue(level_id, out board) ? new List<LevelUserScorePair>(board) : new List<LevelUserScorePair>();
	}

	public override int get_user_num_levels_completed(string user_id)
	{
		int count = 0;
		foreach (List<LevelUserScorePair> board in m_scores.Values) if (board.Exists(score => score.UserId == user_id)) ++count;
		return count;
	}

	public override int get_user_time_of_last_session(string user_id)
	{
		int time = 0;
		m_last_session.TryGetValue(user_id, out time);
		return time;
	}
}
