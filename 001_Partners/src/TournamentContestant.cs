/*
 * One leaderboard entry holding a display name, unique id, income per second, percentile and an
 * integer sort weight derived from the income. It is built either from raw values or from a social
 * friend.
 */
using UnityEngine;

public class TournamentContestant : ISortable
{
	#region Properties

	public GCFacebookFriend Friend { get; private set; }
	public string DisplayName { get; private set; }
	public double IncomePerSecond { get; private set; }
	public Percentile Percentile { get; set; }
	public int SortWeight { get; private set; }
	public string UniqueID { get; private set; }

	#endregion Properties

	#region Constructors

	/// <summary>
	/// Chains to the raw constructor with empty id and name, so a null friend leaves both empty but
	/// still computes the sort weight.
	/// </summary>
	public TournamentContestant(GCFacebookFriend friend, double income_per_second, Percentile percentile = Percentile.Invalid)
		: this(string.Empty, string.Empty, income_per_second, percentile)
	{
		if (friend == null)
		{
			return;
		}

		Friend = friend;
		DisplayName = friend.FullName;
		UniqueID = TournamentManager.get_sub_id(friend);
	}

	public TournamentContestant(string unique_id, string name, double income_per_second, Percentile percentile = Percentile.Invalid)
	{
		DisplayName = name;
		IncomePerSecond = income_per_second;
		Percentile = percentile;
		UniqueID = unique_id;

		// Packs exponent and mantissa into one integer. Example: 12345.678 formats as
		// "1.2346e+004", giving mantissa 1.2346 and exponent 4, so the weight is 4 * 10000 +
		// floor(1234.6) = 41234.
		string num = income_per_second.ToString("e4");
		float exp10 = float.Parse(num.Substring(0, num.IndexOf("e")));
		int exp1 = int.Parse(num.Substring(num.IndexOf("+") + 1));

		SortWeight = (exp1 * 10000) + Mathf.FloorToInt(exp10 * 1000);
	}

	#endregion Constructors
}
