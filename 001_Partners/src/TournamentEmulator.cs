/*
 * Generates a fake population of 500 tournament contestants for a league, orders them by their
 * income-derived sort weight, and assigns each a percentile from its rank. It then builds
 * leaderboards that mix the enrolled player, friends with random incomes, and emulated global
 * contestants. The generated array sits in a static field shared by every later query.
 * get_global_contestants, get_percentile and get_leaderboard all read the most recent
 * build_contestants result, and before the first build they return an empty list or TopHundred.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TournamentEmulator
{
	#region Constants

	private const int NUM_CONTESTANTS = 500;

	#endregion Constants

	#region Static Fields

	private static readonly string[] NAMES = new string[]
	{
		"Allene", "Alta", "Alysha", "Andre", "Anja", "Antoine", "Arielle", "Arnita", "Augustina", "Azzie",
		"Barney", "Bertha", "Bibi", "Blair", "Bryon", "Carina", "Carlie", "Cassaundra", "Cathie", "Cedrick",
		"Chantelle", "Chu", "Chuck", "Clarence", "Clarice", "Cory", "Darryl", "Delisa", "Dione", "Dixie",
		"Donn", "Ebonie", "Ehtel", "Elissa", "Elizebeth", "Ellena", "Enid", "Esther", "Eugena", "Gemma",
		"Gregorio", "Herb", "Jacqulyn", "Janella", "Jc", "Jolynn", "Josette", "Kassandra", "Kirsten", "Latesha",
		"Layla", "Leatha", "Leroy", "Linnie", "Lorenza", "Lorette", "Mai", "Margarete", "Margie", "Mariela",
		"Maryetta", "Maximina", "Merna", "Meryl", "Monroe", "Natisha", "Reggie", "Reta", "Rivka", "Saul",
		"Selena", "Seth", "Shakita", "Sharron", "Shayla", "Sheri", "Silas", "Sofia", "Somer", "Stefania",
		"Steffanie", "Stephane", "Tamika", "Teddy", "Thora", "Tiffiny", "Timmy", "Tracie", "Tu", "Tyesha",
		"Valentina", "Vance", "Vern", "Vikki", "Waldo", "Ward", "Whitley", "Wilber", "Zenobia", "Zola"
	};

	#endregion Static Fields

	#region Static Variables

	private static TournamentContestant[] s_contestants = null;

	#endregion Static Variables

	#region Static Methods

	public static TournamentContestant[] build_contestants(TournamentLeauge league)
	{
		if (league == null)
		{
			return null;
		}

		// The exponents of the league's minimum and maximum income bound the random incomes below.
		int exp_min = GameHelperTycoon.get_exponent(league.IncomeMin);
		int exp_max = GameHelperTycoon.get_exponent(league.IncomeMax);

		// Each call replaces the shared population, so earlier results no longer reflect later
		// queries.
		s_contestants = new TournamentContestant[NUM_CONTESTANTS];

		for (int i = 0; i < NUM_CONTESTANTS; ++i)
		{
			string name = string.Format("{0} {1}.", NAMES.get_random_entry(), (char)(UnityEngine.Random.Range((int)'A', (int)'Z')));
			double income_per_second = get_random_income_per_second(exp_min, exp_max);

			// Ids are zero-padded creation indices, 00000 to 00499, assigned before sorting, so
			// they do not encode rank.
			s_contestants[i] = new TournamentContestant(i.ToString("00000"), name, income_per_second);
		}
		
		SortingHelper.sort(s_contestants, SortType.Weight, false);
		
		// The rank fraction after sorting sets each percentile. For example, index 25 gives 25 /
		// 500 = 0.05.
		for (int i = 0; i < NUM_CONTESTANTS; ++i)
		{
			TournamentContestant contestant = s_contestants[i];
			contestant.Percentile = TournamentManager.calculate_percentile(i / (float)NUM_CONTESTANTS);
		}

		return s_contestants;
	}

	public static TournamentContestant get_global_contestant(TournamentLeauge league, Percentile percentile, bool is_first)
	{
		List<TournamentContestant> contestants = null;
		// Only the percentile filters the shared population; the league argument does not narrow
		// the result.
		contestants = get_global_contestants(league, percentile);

		SortingHelper.sort(contestants, SortType.Weight, false);

		// After sorting, is_first picks the first entry of the list and otherwise the last.
		return is_first ? contestants.first() : contestants.last();
	}

	public static List<TournamentContestant> get_global_contestants(TournamentLeauge leauge, Percentile percentile)
	{
		List<TournamentContestant> contestants = new List<TournamentContestant>(10);

		if (s_contestants == null)
		{
			return contestants;
		}

		// The scan covers the whole shared array and keeps every contestant whose percentile
		// matches.
		for (int i = 0; i < NUM_CONTESTANTS; ++i)
		{
			TournamentContestant contestant = s_contestants[i];

			if (contestant.Percentile == percentile)
			{
				contestants.Add(contestant);
			}
		}

		return contestants;
	}

	public static TournamentLeaderboard get_leaderboard()
	{
		List<TournamentContestant> contestants = new List<TournamentContestant>(5); // 5 to display on the leaderboard
		TournamentLeaderboard leaderboard = new TournamentLeaderboard();

		Percentile percentile = TournamentManager.CurrentPercentile;
		TournamentLeauge league = TournamentManager.CurrentLeague;
		TournamentContestant current_user = null;

		// The player is added only when enrolled and logged in, with their maximum income and
		// current percentile.
		if (TournamentManager.IsEnrolled && GCFacebookManager.Instance.CurrentUser != null)
		{
			current_user = new TournamentContestant(GCFacebookManager.Instance.CurrentUser, TournamentManager.IncomePerSecondMax, percentile);
			contestants.Add(current_user);
		}

		contestants.AddRange(get_global_contestants(league, percentile));

		SortingHelper.sort(contestants, SortType.Weight, false);
		
		// Chooses a five-entry window. By default it takes the first five. A player near the end
		// gets the last five, and otherwise the player is centred. With 20 entries, a player at
		// index 18 gets 15 to 19, index 10 gets 8 to 12, and index 1 gets 0 to 4.
		int size_contestants = contestants.Count;
		int index_start = 0;
		int index_end = Mathf.Min(size_contestants, 5);
		
		if (current_user != null)
		{
			int index_current = contestants.IndexOf(current_user);

			if (index_current > size_contestants - 3)
			{
				index_start = Mathf.Clamp(size_contestants - (index_end-index_start), 0, size_contestants);
				index_end = size_contestants;
			}
			else if (index_current > 2)
			{
				index_start = Mathf.Clamp(index_current-2, 0, size_contestants);
				index_end = Mathf.Clamp(index_current + 3, 0, size_contestants);
			}
		}

		// With an empty list both indices are 0, so the range copy is skipped and the empty list
		// is used.
		if (index_start < index_end)
		{
			contestants = contestants.GetRange(index_start, index_end-index_start);
		}

		leaderboard.Friends = get_friends();
		leaderboard.Global = contestants;
		// The neighbour above is the last entry of the higher percentile after sorting, and the
		// neighbour below is the first entry of the lower one.
		leaderboard.ContestantAbove = get_global_contestant(league, TournamentManager.get_percentile_above(percentile), false);
		leaderboard.ContestantBelow = get_global_contestant(league, TournamentManager.get_percentile_below(percentile), true);

		return leaderboard;
	}	

	public static List<TournamentContestant> get_friends()
	{
		List<GCFacebookFriend> friends = GCFacebookManager.Instance.Friends;
		List<TournamentContestant> contestants = new List<TournamentContestant>(friends.Count);

		if (TournamentManager.IsEnrolled)
		{
			// The enrolled player is added ahead of the friends. The percentile passed here is
			// then overwritten by the rank pass below.
			contestants.Add(new TournamentContestant(GCFacebookManager.Instance.CurrentUser, TournamentManager.IncomePerSecondMax, TournamentManager.CurrentPercentile));
		}

		for (int i = 0; i < friends.Count; ++i)
		{
			GCFacebookFriend friend = friends[i];

			if(friend == null)
			{
				continue;
			}

			// Friends get random incomes with exponents drawn from 10 up to, but not including,
			// 150.
			contestants.Add(new TournamentContestant(friend, get_random_income_per_second(10, 150), Percentile.Invalid));
		}
		
		SortingHelper.sort(contestants, SortType.Weight, false);
		
		// Percentiles are recomputed from rank within this friend list alone, replacing both the
		// player's and the friends' Invalid values.
		for (int i = 0; i < contestants.Count; ++i)
		{
			TournamentContestant contestant = contestants[i];
			contestant.Percentile = TournamentManager.calculate_percentile(i / (float)contestants.Count);
		}

		return contestants;
	}

	/// <summary>
	/// Returns the percentile of the first contestant in array order whose income is at most the
	/// given one. Without a population, or with no such contestant, it returns TopHundred.
	/// </summary>
	public static Percentile get_percentile(double income_per_second)
	{
		if (s_contestants == null)
		{
			return Percentile.TopHundred;
		}

		for (int i = 0; i < NUM_CONTESTANTS; ++i)
		{
			TournamentContestant contestant = s_contestants[i];

			if(income_per_second >= contestant.IncomePerSecond)
			{
				return contestant.Percentile;
			}
		}

		return Percentile.TopHundred;
	}

	public static double get_random_income_per_second(TournamentLeauge league)
	{
		return get_random_income_per_second(GameHelperTycoon.get_exponent(league.IncomeMin), GameHelperTycoon.get_exponent(league.IncomeMax));
	}

	public static double get_random_income_per_second(int exp_min, int exp_max)
	{
		double income_per_second = 1;
		// The exponent is never below 10. The mantissa is formatted with four decimals and joined
		// as "{m}e{exp}", so 0.5 and 12 parse as 5e11. A failed parse leaves 0.
		int exp = UnityEngine.Random.Range(UnityEngine.Mathf.Max(10, exp_min), exp_max);
		float exp10 = UnityEngine.Random.Range(0.00001f, 0.99999f);

		double.TryParse(string.Format("{0}e{1}", exp10.ToString("N4"), exp), out income_per_second);

		return income_per_second;
	}

	#endregion Static Methods
}
