/*
 * Reward of a player resource whose amount is rolled and scaled at build time. build picks a value
 * between min and max, multiplies soft currency by the lineage's max income per second and
 * prestige currency by the player's current amount of it, applies global then tier-specific
 * advisor perks, rounds up and stores the result in PlayerResourceChangeData, which claim pays
 * out. Weight returns zero in many game states so weighted picks skip rewards that do not apply.
 * The constructor builds immediately for rewards created in code.
 */
using System;
using UnityEngine;


[Serializable]
public class RewardPlayerResource : RewardBase
{
	#region Constructor
	public RewardPlayerResource(PlayerResourceType player_resource_type, double amount, RewardSouce source, TierType tier_type = TierType.Bronze, bool has_bonus_currency_festival = false)
	{
		m_player_resource_type	= player_resource_type; 
		// Min and max are both set to amount, so no random roll happens; festival bonus is off by
		// default.
		m_min_value				=
		m_max_value				= (float)amount;
		m_tier_type				= tier_type;

		build(source, has_bonus_currency_festival);
	}
	#endregion
	#region Definition
	public override string UniqueID {
		get {
			// Built once from the tier name and the editor display name and then cached until the
			// base editor_validate clears it.
			if (string.IsNullOrEmpty(m_unique_id))
				m_unique_id = string.Format("{0}: {1}",
						EnumCache.TIER_TYPE[m_tier_type],
						m_editor_display_name);
			return m_unique_id;
		}
	}
	public PlayerResourceType PlayerResourceType { get { return m_player_resource_type; } }
	public override string DisplayName
	{
		get
		{
			if (!Application.isPlaying)
				return m_editor_display_name;

			// Before build, falls back to the resource's name, plural when the minimum exceeds 1.
			if (PlayerResourceChangeData != null)
				return StringDefinitions.build_string(PlayerResourceChangeData, 0, 2, true);
			else
				return (m_min_value > 1 ? StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL : StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE)[m_player_resource_type];
		}
	}
	public override int Weight
	{
		get
		{
			// Each check below zeroes the weight when the resource cannot be used yet or is
			// already capped.
			if (m_player_resource_type == PlayerResourceType.TokenProfitBoost && KingdomManager.get_max_kingdom_unlocked(LineageType.Earth) == KingdomType.Invalid)
				return 0;
			if (m_player_resource_type == PlayerResourceType.TokenPrestige && Statistics.get_num_prestiges() == 0)
				return 0;
			if (m_player_resource_type == PlayerResourceType.TokenQuest && Statistics.NumRewardCratesQuest == 0)
				return 0;
			if (m_player_resource_type == PlayerResourceType.VIPTime)
			{
				// VIP 0, Max VIP or Is active we don't allow it to spawn
				if (VIPManager.Level == 0 || VIPManager.IsMaxLevel || VIPManager.SecondsRemaining > 0)
					return 0;
			}
			// Disable vip if max
			if (m_player_resource_type == PlayerResourceType.VIP && VIPManager.IsMaxLevel)
				return 0;
			if (m_player_resource_type == PlayerResourceType.CurrencyGoldEmpire && !GoldEmpireManager.IsAvailable)
				return 0;

			if (PlayerResourceManager.is_currency_festival(m_player_resource_type) && FestivalManager.FeatureState != FeatureState.Active)
				return 0;

			if (AdvisorManager.is_every_advisor_maxed(m_player_resource_type))
				return 0;


			LineageType lineage = KingdomManager.get_lineage_type(m_player_resource_type);
			// Resources tied to a lineage other than the active one are excluded.
			if (lineage != LineageType.Invalid && lineage != KingdomManager.ActiveLineage)
				return 0;

			return base.Weight;
		}
	}
	#endregion
	#region Building
	public PlayerResourceChangeData PlayerResourceChangeData { get; private set; }
	public bool IsAffectedByAdvisorPerk { get; private set; }

	public override void editor_validate()
	{
		m_editor_display_name = string.Format("{0} [{1}-{2}]",
			EnumCache.PLAYER_RESOURCE_TYPE[m_player_resource_type],
			StringDefinitions.double_to_string(m_min_value),
			StringDefinitions.double_to_string(m_max_value));
	}
	public override void build(RewardSouce source, bool has_bonus_currency_festival = true)
	{
		base.build(source, has_bonus_currency_festival);

		// Clear data
		PlayerResourceChangeData = null;
		IsAffectedByAdvisorPerk = false;

		// A festival currency is swapped for the active one and written into the field, so later
		// builds also use it.
		if(PlayerResourceManager.is_currency_festival(m_player_resource_type))
			m_player_resource_type = FestivalManager.ActiveCurrencyFestival;

		// Build the amount
		double amount = (m_min_value != m_max_value ? UnityEngine.Random.Range(m_min_value, m_max_value) : m_max_value);
		// Equal min and max skip the roll; soft currency then scales by income, e.g. 60 with a max
		// income of 5 per second gives 300.
		if (PlayerResourceManager.is_currency_soft(m_player_resource_type))
		{
			LineageType lineage = KingdomManager.get_lineage_type(m_player_resource_type);
			amount *= BuildingManager.LineageIncomeInfo[lineage].MaxIncomePerSecond;
		}
		else if (PlayerResourceManager.is_currency_prestige(m_player_resource_type))
		{
			amount *= PlayerResourceManager.get_amount(m_player_resource_type);
		}

		// Apply both global & tier specific perk values (if any)
		amount = apply_perk(TierType.Global, source, amount);
		// Global perks apply first, then the tier's; the result is rounded up, so 300.2 becomes
		// 301.
		amount = apply_perk(m_tier_type, source, amount);

		// Then do the rest
		PlayerResourceChangeData = new PlayerResourceChangeData(m_player_resource_type, System.Math.Ceiling(amount));
	}
	public override bool claim()
	{
		if (Claimed)
			return false;
		// A reward that was never built has nothing to pay.
		if (PlayerResourceChangeData == null)
			return false;

		PlayerResourceManager.add_amount(PlayerResourceChangeData, get_player_resource_source());

		return base.claim();
	}
	#endregion
	#region Internal
	[SerializeField]
	private float m_min_value;
	[SerializeField]
	private float m_max_value;

	[SerializeField]
	private PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;


	protected PlayerResourceSource get_player_resource_source()
	{
		switch (Source)
		{
		case RewardSouce.AdVideo:		return PlayerResourceSource.AdVideo;
		case RewardSouce.DailyGift:		return PlayerResourceSource.DailyGift;
		case RewardSouce.Facebook:		return PlayerResourceSource.Facebook;
		case RewardSouce.CrateKey:		return PlayerResourceSource.CrateKey;
		case RewardSouce.Festival:		return PlayerResourceSource.Festival;
		case RewardSouce.Quest:			return PlayerResourceSource.Quest;
		case RewardSouce.Tournament:	return PlayerResourceSource.Tournament;
		default:						return PlayerResourceSource.Invalid;
		}
	}
	private double apply_perk(TierType tier_type, RewardSouce source, double amount)
	{
		PerkType perk_type = PerkBase.get_perk_type(source, m_player_resource_type);

		double perk_value = AdvisorManager.get_total_value(perk_type, KingdomManager.ActiveLineage, KingdomType.Invalid, null, tier_type);
		// Values above 1 multiply and values between 0 and 1 add a fraction: with 100, a perk of 2
		// gives 200, 0.25 gives 125, and exactly 0 or 1 leaves 100.
		if (perk_value > 1)
		{
			amount *= perk_value;
			IsAffectedByAdvisorPerk = true;
		}
		else if (perk_value > 0 && perk_value < 1)
		{
			amount += amount * perk_value;
			IsAffectedByAdvisorPerk = true;
		}

		// Perk apply success or not does not matter...
		return amount;
	}
	#endregion
}
