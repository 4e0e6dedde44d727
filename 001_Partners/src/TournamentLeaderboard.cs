/*
 * Plain result container for a leaderboard: friends, a window of global contestants, and single
 * neighbours from the percentiles above and below. IsGlobalEmpty is true only when both neighbours
 * are null and the global list is null or empty.
 */
using System.Collections.Generic;

public class TournamentLeaderboard
{
	public List<TournamentContestant> Friends;
	public List<TournamentContestant> Global;
	public TournamentContestant ContestantAbove;
	public TournamentContestant ContestantBelow;

	public bool IsGlobalEmpty
	{
		get
		{
			return ContestantAbove == null && ContestantBelow == null && (Global == null || Global.Count == 0);
		}
	}
}
