/*
 * Picks player rewards from a serialized list of tier definitions whose index equals the TierType
 * value, read through the singleton's Data instance. The get_reward overloads return a random or a
 * specific-type reward from one tier, or search the tiers from the lowest, and build each result
 * with its source before returning it. fetch_exchange_reward first follows a forced-exchange
 * sequence parsed by setup and indexed by the saved exchange count, then falls back to a random
 * same-tier reward that excludes the offered type. IsIncentAvailable gates a video reward crate on
 * A/B settings, level, connectivity, cooldown and ad cache.
 */
using UnityEngine;
using System.Collections.Generic;

// A general reward manager
public class RewardManager : MonoBehaviourSingleton<RewardManager>
{
	private const string SAVE_KEY_NUM_REWARDS_EXCHANGED = "RewardManager::NumRewardsExchanged";
	/// <summary>
	/// The crate count must be strictly greater, so 8 or more crates.
	/// </summary>
	private const int MIN_INCENT_NUM = 7;

	[SerializeField]
	private List<RewardTierDefinition> m_reward_tiers = null;

	public static bool IsIncentAvailable
	{
		get 
		{	
			// Every condition must hold; the cooldown counts from the latest of the last purchase,
			// offer wall and video times, and the ad cache check is skipped in the editor or when
			// the variable turns it off.
			return ABVariables.VIDEO_REWARD_CRATE_AVAILABLE.Value
				&& Statistics.NumRewardCrates > MIN_INCENT_NUM
				&& NetworkStateManager.isConnected
				&& PlayerManager.Level >= ABVariables.VIDEO_REWARD_CRATE_REQUIRED_LEVEL.Value
				&& Main.CurrentTime - System.Math.Max(ProductManager.LastPurchaseTime, System.Math.Max(IncentivizeManager.LastTimeOfferWall, IncentivizeManager.LastTimeVideo)) > ABVariables.VIDEO_REWARD_CRATE_COOLDOWN.Value
				&& (Application.isEditor || !ABVariables.VIDEO_CACHE_REQUIRED.Value || AdSystem.has_cached_incentivized("default_video"));
		}
	}

	private static List<PlayerResourceType> s_forced_exchanges = null;
	public static int NumRewardsExchanged
	{
		get { return SaveSystem.get_int(SAVE_KEY_NUM_REWARDS_EXCHANGED); }
		set { SaveSystem.set_int(SAVE_KEY_NUM_REWARDS_EXCHANGED, value); }
	}

	//--------------------------------------------------
	public static RewardBase fetch_exchange_reward(RewardPlayerResource reward, RewardSouce source)
	{
		// Forced exchanges apply only while the saved count indexes an entry; past the list's end,
		// exchanges are random.
		if (s_forced_exchanges.is_index_valid(NumRewardsExchanged))
		{
			// If the offered reward already has the forced type, there is no exchange.
			if (s_forced_exchanges[NumRewardsExchanged] == reward.PlayerResourceType)
			{
				return null;
			}

			List<RewardTierDefinition> tierDefinitions = Data.m_reward_tiers;
			// Searches from the offered reward's tier upward, so a forced type held only by a
			// higher tier is granted from there.
			for (int i = (int)reward.TierType; i < tierDefinitions.Count; i++)
			{
				RewardPlayerResource newReward = tierDefinitions[i].get_reward(s_forced_exchanges[NumRewardsExchanged]);
				if (newReward != null)
				{
					newReward.build(source);

					return newReward;
				}
			}
		}

		// Base on the Tier of the reward
		return get_reward(reward.TierType, source, reward is RewardPlayerResource ? new List<PlayerResourceType>() { ((RewardPlayerResource) reward).PlayerResourceType } : null);
	}

	//--------------------------------------------------
	public static RewardBase get_reward(TierType tier_type, RewardSouce source, List<PlayerResourceType> blacklist = null)
	{
		int index = (int)tier_type;

		List<RewardTierDefinition> tierDefinitions = Data.m_reward_tiers;
		// The tier value indexes the list directly, so a tier outside the list or an empty slot
		// returns null.
		if (!tierDefinitions.is_index_valid(index) || tierDefinitions[index] == null)
		{
			return null;
		}

		// Pick the reward
		RewardBase reward = tierDefinitions[index].get_random_reward(blacklist);
		if (reward == null)
		{
			return null;
		}

		// Only a reward that was actually picked gets built with the source.
		reward.build(source);

		return reward;
	}

	//--------------------------------------------------
	public static RewardPlayerResource get_reward(TierType tier_type, RewardSouce source, PlayerResourceType player_resource_type)
	{
		int index = (int)tier_type;

		List<RewardTierDefinition> tierDefinitions = Data.m_reward_tiers;
		if (!tierDefinitions.is_index_valid(index) || tierDefinitions[index] == null)
		{
			return null;
		}

		RewardPlayerResource reward = tierDefinitions[index].get_reward(player_resource_type);
		if (reward == null)
		{
			return null;
		}

		reward.build(source);

		return reward;
	}

	//--------------------------------------------------
	public static RewardPlayerResource get_reward(RewardSouce source, PlayerResourceType player_resource_type)
	{
		List<RewardTierDefinition> tierDefinitions = Data.m_reward_tiers;
		// Lowest tier index first; the first tier holding the type wins.
		for (int i = 0; i < tierDefinitions.Count; i++)
		{
			RewardPlayerResource reward = get_reward((TierType)i, source, player_resource_type);
			if (reward != null)
			{
				return reward;
			}
		}

		return null;
	}

	//--------------------------------------------------
	public static void setup()
	{
		s_forced_exchanges = new List<PlayerResourceType>(3);

		// Names that resolve to Invalid are skipped; fetch_exchange_reward reads the list built
		// here.
		string[] resources = ABVariables.VIDEO_REWARD_CRATE_FORCED_EXCHANGES.Value.Split('|');
		for (int i = 0; i < resources.Length; i++)
		{
			PlayerResourceType type = PlayerResourceManager.get_player_resource_type(resources[i]);
			if (type != PlayerResourceType.Invalid)
			{
				s_forced_exchanges.Add(type);
			}
		}
	}

	#region Data Methods: TierDefinition
	//--------------------------------------------------
	public override void editor_validate()
	{
		for (int i = 0; i < m_reward_tiers.Count; i++)
		{
			// The list index becomes the tier, keeping list order and TierType in step.
			m_reward_tiers[i].editor_validate((TierType)i);
		}
	}

	//--------------------------------------------------
	[System.Serializable]
	private class RewardTierDefinition : DefinitionBase
	{
		[SerializeField]
		private List<RewardAdvisor> m_advisors = null;
		[SerializeField]
		private List<RewardPlayerResource> m_rewards = null;
		[SerializeField]
		private TierType m_tier_type = TierType.Invalid;

		public override string DisplayName
		{
			get { return EnumCache.TIER_TYPE[m_tier_type]; }
		}

		public override string UniqueID
		{
			get { return m_tier_type.ToString(); }
		}

		public override int SortWeight
		{
			get { return (int)m_tier_type; }
			set {}
		}

		//--------------------------------------------------
		public void editor_validate(TierType tier_type)
		{
			// Overwrites the serialized tier with the one passed in before validating the children
			// with it.
			m_tier_type = tier_type;

			m_advisors.ForEach(x => x.editor_validate(m_tier_type));
			m_rewards.ForEach(x => x.editor_validate(m_tier_type));
		}

		//--------------------------------------------------
		public RewardPlayerResource get_reward(PlayerResourceType player_resource_type)
		{
			// If player only has the first earth kingdom, then give them normal soft currency
			if (player_resource_type == PlayerResourceType.TokenProfitBoost &&
				KingdomManager.get_max_kingdom_unlocked(LineageType.Earth) == KingdomType.DustValley)
			{
				player_resource_type = PlayerResourceType.CurrencySoftA;	
			}
			// Entries with weight 0 are skipped; null when no entry matches.
			return m_rewards.Find(x => x.PlayerResourceType == player_resource_type && x.Weight != 0);
		}

		//--------------------------------------------------
		public RewardBase get_random_reward(List<PlayerResourceType> blacklist)
		{
			// Without a blacklist the full list is used as is.
			List<RewardPlayerResource> rewards = blacklist == null || blacklist.Count == 0 ? m_rewards : m_rewards.FindAll(x => blacklist.IndexOf(x.PlayerResourceType) < 0);

			// Pick the reward
			List<RewardBase> selectedRewards = new List<RewardBase>()
			{
				WeightedObjectHelper.get_random_weighted_entry(rewards),
				WeightedObjectHelper.get_random_weighted_entry(m_advisors)
			};
			
			// One weighted reward and one weighted advisor are drawn, then a weighted draw picks
			// between the two.
			return WeightedObjectHelper.get_random_weighted_entry(selectedRewards);
		}

	}
	#endregion
}
