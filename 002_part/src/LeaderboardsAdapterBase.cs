/*
 * Abstract ScriptableObject base for leaderboard adapters: the name and events have do-nothing
 * defaults, while every interface operation is left abstract for subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class LeaderboardsAdapterBase : ScriptableObject, ILeaderboardsAdapter
{
	public virtual string AdapterName { get { return string.Empty; } }

	/// <summary>
	/// The empty add and remove accessors discard handlers, so subscribers get nothing unless a
	/// subclass overrides these events.
	/// </summary>
	public virtual event System.Action<string> LeaderboardsLoadedEvent { add { } remove { } }
	public virtual event System.Action<string> PostSuccessEvent { add { } remove { } }
	public virtual event System.Action<string, string> PostFailEvent { add { } remove { } }

	#region ILeaderboardsAdapter implementation

	public abstract void init ();
	public abstract void post_score (Dictionary<string, int> level_value_pairs);
	public abstract void show_leaderboards (string board = null);
	public abstract List<string> get_loaded_level_ids ();
	public abstract List<LevelUserScorePair> get_level_leaderboard (string level_id);
	public abstract int get_user_num_levels_completed (string user_id);
	public abstract int get_user_time_of_last_session (string user_id);
	
	#endregion
}
