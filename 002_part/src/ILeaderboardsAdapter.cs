/*
 * Leaderboard backend contract: scores are posted as level-to-value pairs, outcomes are reported
 * through string events, and loaded boards, completion counts and last-session times are read back
 * per level or user id.
 */
using System;
using System.Collections.Generic;

public interface ILeaderboardsAdapter
{
  event Action<string> LeaderboardsLoadedEvent;

  event Action<string> PostSuccessEvent;

  event Action<string, string> PostFailEvent;

  string AdapterName { get; }

  void init();

  void post_score(Dictionary<string, int> level_value_pairs);

  List<string> get_loaded_level_ids();

  List<LevelUserScorePair> get_level_leaderboard(string level_id);

  int get_user_num_levels_completed(string user_id);

  int get_user_time_of_last_session(string user_id);
}
