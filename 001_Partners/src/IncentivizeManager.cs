/*
 * Collects offer-wall rewards reported by the ad system, keeping separate pending lists for Tapjoy
 * and IronSource that are persisted as strings joined with ':'. setup must run first: it
 * subscribes to AdSystem's reward event and reloads both lists from save. Each granted offer-wall
 * reward is appended to its provider's list and the whole list is rewritten to save.
 * apply_offer_wall_rewards later pays out every entry, Tapjoy as premium currency and IronSource
 * as crate keys, then clears the list and deletes its save key. It also stores the last offer-wall
 * and video times in the save system.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;


public static class IncentivizeManager
{
	#region Constants
	/// <summary>
	/// These keys address existing saved data, so renaming them loses what players have already
	/// stored.
	/// </summary>
	const string SAVE_KEY_LAST_TIME_OFFER_WALL			= "PlayerResourceManager::LastOfferWallTime";
	const string SAVE_KEY_LAST_TIME_VIDEO				= "PlayerResourceManager::LastVideoTime";
	const string SAVE_KEY_OFFER_WALL_REWARDS			= "PlayerResourceManager::OfferWallRewards";
	const string SAVE_KEY_IRONSOURCE_OFFER_WALL_REWARDS	= "PlayerResourceManager::IronSourceOfferWallRewards";

	const char REWARDS_SEPARATOR = ':';
	#endregion


	#region Static
	public static WebRedirectDestination	LastWebRedirectDestination	= WebRedirectDestination.Invalid;
	public static WebRedirectSource			LastWebRedirectSource		= WebRedirectSource.Invalid;
	public static OfferWallType				LastOfferWallType			= OfferWallType.Invalid;


	/// <summary>
	/// Both properties return the same list instances held in the static fields, so readers such as
	/// the reward vault see later changes, including clearing.
	/// </summary>
	public static List<double> TapjoyOfferWallRewards
	{
		get
		{ return s_tapjoy_offer_wall_rewards; }
	}
	public static List<double> IronsSourceOfferWallRewards
	{
		get
		{ return s_iron_source_offer_wall_rewards; }
	}
	public static bool IsIronSourceAvailable
	{
		get
		{ return ABVariables.IRON_SOURCE_OFFER_WALL_ENABLED.Value && FacebookRewardManager.IsAvailable; }
	}
	public static double LastTimeOfferWall
	{
		get
		{ return SaveSystem.get_double(SAVE_KEY_LAST_TIME_OFFER_WALL, 0); }
		set
		{ SaveSystem.set_double(SAVE_KEY_LAST_TIME_OFFER_WALL, value); }
	}
	public static double LastTimeVideo
	{
		get
		{ return SaveSystem.get_double(SAVE_KEY_LAST_TIME_VIDEO, 0); }
		set
		{ SaveSystem.set_double(SAVE_KEY_LAST_TIME_VIDEO, value); }
	}


	#region Loading
	public static void setup()
	{
		add_listeners();

		load_offer_wall_rewards(TapjoyOfferWallRewards, SAVE_KEY_OFFER_WALL_REWARDS);
		load_offer_wall_rewards(IronsSourceOfferWallRewards, SAVE_KEY_IRONSOURCE_OFFER_WALL_REWARDS);
	}
	#endregion
	#region Support
	public static void apply_offer_wall_rewards(PlayerResourceSource source)
	{
		// Defaults to Tapjoy; any source other than IronSource pays from the Tapjoy list as
		// premium currency.
		PlayerResourceType resource_type = PlayerResourceType.CurrencyPremium;
		List<double> list			= TapjoyOfferWallRewards;
		string save_key				= SAVE_KEY_OFFER_WALL_REWARDS;
		if (source == PlayerResourceSource.IronSource)
		{
			resource_type	= PlayerResourceType.CrateKey;
			list			= IronsSourceOfferWallRewards;
			save_key		= SAVE_KEY_IRONSOURCE_OFFER_WALL_REWARDS;
		}

		for (int i = 0; i < list.Count; ++i)
			PlayerResourceManager.add_amount(resource_type, list[i], source);

		// Clearing the list and deleting its key after payout means a second call pays nothing
		// until new rewards arrive.
		list.Clear();
		SaveSystem.delete_key(save_key, SaveKeyType.Other);
	}
	#endregion
	#region Debug
	/// <summary>
	/// With these Conditional attributes, calls are compiled out unless DEBUG or UNITY_EDITOR is
	/// defined.
	/// </summary>
	[Conditional("DEBUG")]
	[Conditional("UNITY_EDITOR")]
	public static void debug_add_offer_wall_rewards(double amount, PlayerResourceSource source)
	{
		add_offer_wall_reward(amount, source);
	}
	[Conditional("DEBUG")]
	[Conditional("UNITY_EDITOR")]
	public static void debug_reset_offer_wall_rewards(double amount, PlayerResourceSource source)
	{
		// Empties the chosen provider's list and save key without paying anything out.
		List<double> list = TapjoyOfferWallRewards;
		string save_key = SAVE_KEY_OFFER_WALL_REWARDS;
		if (source == PlayerResourceSource.IronSource)
		{
			list = IronsSourceOfferWallRewards;
			save_key = SAVE_KEY_IRONSOURCE_OFFER_WALL_REWARDS;
		}

		list.Clear();
		SaveSystem.delete_key(save_key, SaveKeyType.Other);
	}
	#endregion
	#endregion
	#region Internal
	static List<double> s_tapjoy_offer_wall_rewards = new List<double>(4);
	static List<double> s_iron_source_offer_wall_rewards = new List<double>(4);


	#region Loading
	private static void add_listeners()
	{
		AdSystem.OnRewardGrantedEvent += on_incentivized_reward_granted_listener;
	}
	private static void load_offer_wall_rewards(List<double> list, string save_key)
	{
		// Clearing first keeps a repeated setup from duplicating entries.
		list.Clear();
		string str			= SaveSystem.get_string(save_key);
		// Pieces that fail double.TryParse are skipped, so a saved "10:25.5" loads as [10, 25.5]
		// and a malformed piece is simply dropped.
		string[] str_list	= str.Split(REWARDS_SEPARATOR);
		double  reward		= 0;
		for (int i = 0; i < str_list.Length; ++i)
			if (double.TryParse(str_list[i], out reward))
				list.Add(reward);
	}
	#endregion
	#region Support
	private static void add_offer_wall_reward(double amount, PlayerResourceSource source)
	{
		// Zero and negative amounts are ignored.
		if (amount <= 0)
			return;

		string save_key		= SAVE_KEY_OFFER_WALL_REWARDS;
		List<double> list	= TapjoyOfferWallRewards;

		if (source == PlayerResourceSource.IronSource)
		{
			list = IronsSourceOfferWallRewards;
			save_key = SAVE_KEY_IRONSOURCE_OFFER_WALL_REWARDS;
		}

		list.Add(amount);
		// Rewrites the whole list rather than appending, e.g. [10, 25] is stored as "10:25".
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < list.Count; ++i)
		{
			if (builder.Length > 0)
				builder.Append(REWARDS_SEPARATOR);
			builder.Append(list[i].ToString());
		}
		SaveSystem.set_string(save_key, builder.ToString());
	}
	#endregion
	#region Listeners
	private static void on_incentivized_reward_granted_listener(ref RewardInfo info)
	{
		// Only offer-wall rewards are handled here.
		if (!info.m_is_offerwall)
			return;

		PlayerResourceSource source = PlayerResourceSource.Invalid;
		// The provider is matched by substring with Tapjoy checked first; names matching neither
		// are dropped.
		if (info.m_provider_name.Contains("Tapjoy"))
			source = PlayerResourceSource.Tapjoy;
		else if(info.m_provider_name.Contains("IronSource"))
			source = PlayerResourceSource.IronSource;
		else
			return;

		// The last offer-wall date is updated only when a positive amount was actually queued.
		if (info.m_reward_amount > 0)
		{
			add_offer_wall_reward(info.m_reward_amount, source);

			// Set latest offerwall time
			NoticeManager.LastOfferWallDate = System.DateTime.UtcNow;
		}
	}
	#endregion
	#endregion
}
