/*
 * A house building whose taps pay out resources and whose level follows the number of buildings
 * bought in its kingdom. on_tap only pays while at least one franchise in the kingdom is
 * purchased. It then rolls premium currency, crate key, festival currency, gold empire and soft
 * income in that order, and stops at the first roll that sets a non-zero amount. The result is
 * written into a single reused TapInfo, credited to PlayerResourceManager and broadcast through
 * on_house_tap_event. Purchase and rebuild events for houses in the same kingdom call
 * update_level, which adds free Auto upgrades that validate_upgrade accepts only with a null cost.
 */
using System;
using System.Collections.Generic;

public class BuildingHouse : BuildingBase
{
	/// <summary>
	/// Result of one tap: which resource is paid, how much, and whether advisors or a critical roll
	/// affected it.
	/// </summary>
	public class TapInfo
	{
		public BuildingHouse House
		{
			get;
			private set;
		}

		public PlayerResourceType PlayerResourceType
		{
			get;
			set;
		}

		public double Amount
		{
			get;
			set;
		}

		public bool IsAffectedByAdvisors
		{
			get;
			set;
		}

		public bool IsCritical
		{
			get;
			set;
		}

		public TapInfo(BuildingHouse house)
		{
			House = house;
		}

		/// <summary>
		/// Restores the zero state: the house's soft currency, amount 0 and both flags false.
		/// on_tap calls it before each tap and again when nothing was won.
		/// </summary>
		public void reset()
		{
			PlayerResourceType = House.CurrencySoftType;
			Amount = 0.0;
			IsAffectedByAdvisors = false;
			IsCritical = false;
		}
	}

	/// <summary>
	/// Created once in the constructor and overwritten on every tap, so listeners receive the same
	/// instance each time.
	/// </summary>
	private BuildingHouse.TapInfo m_tap;

	public static event Action<BuildingHouse.TapInfo> on_house_tap_event;

	public BuildingDefinitionHouse Definition
	{
		get;
		private set;
	}

	public override BuildingType BuildingType => BuildingType.House;

	public override string DisplayName => StringDefinitions.DISPLAY_NAMES_KINGDOM[base.KingdomType];

	public override PlayerResourceSource UpgradeSource => PlayerResourceSource.UpgradeHouse;

	public override ResourceID WorldObjectID => (Definition == null) ? null : Definition.WorldObjectID;

	/// <summary>
	/// True while the current lucky event is TapCrit or TapIncome. The protected setter discards
	/// writes.
	/// </summary>
	public override bool IsAffectedByLuckyEvent
	{
		get
		{
			return LuckyEventManager.CurrentLuckyEventType == LuckyEventType.TapCrit || LuckyEventManager.CurrentLuckyEventType == LuckyEventType.TapIncome;
		}
		protected set
		{
		}
	}

	public override bool IsUnlocked => true;

	public BuildingHouse(BuildingDefinitionHouse definition, int save_index)
		: base(definition, save_index)
	{
		Definition = definition;
		m_tap = new BuildingHouse.TapInfo(this);
	}

	/// <summary>
	/// Auto upgrades pass only when Cost is null, which is how update_level builds them. All other
	/// modes use the base check.
	/// </summary>
	protected override bool validate_upgrade(UpgradeInfo upgrade_info)
	{
		if (upgrade_info.UpgradeMode == UpgradeMode.Auto)
		{
			return upgrade_info.Cost == null;
		}
		return base.validate_upgrade(upgrade_info);
	}

	protected override void add_listeners()
	{
		base.add_listeners();
		BuildingBase.on_building_purchase_event += on_building_purchase_listener;
		BuildingBase.on_building_rebuild_event += on_building_rebuild_listener;
	}

	/// <summary>
	/// Skipped while this house's kingdom is in transition, so its state survives the switch.
	/// </summary>
	public override void clear()
	{
		if (!KingdomManager.is_transition(base.KingdomType))
		{
			base.clear();
		}
	}

	/// <summary>
	/// Does nothing unless the house is purchased and its kingdom is not in transition.
	/// </summary>
	public void on_tap()
	{
		if (base.IsPurchased && !KingdomManager.is_transition(base.KingdomType))
		{
			m_tap.reset();
			// Set when any purchased franchise exists in this kingdom. Without one, no roll runs
			// and the tap pays nothing.
			bool flag = false;
			List<BuildingFranchise> franchises = BuildingManager.get_franchises(base.KingdomType);
			for (int num = 0; num < franchises.Count; num++)
			{
				BuildingFranchise buildingFranchise = franchises[num];
				if (buildingFranchise != null && buildingFranchise.IsPurchased)
				{
					flag = true;
					break;
				}
			}
			// Each later roll runs only if earlier rolls left Amount at 0, so one tap yields at
			// most one special resource. Soft income is paid only when every special roll misses.
			if (flag)
			{
				calculate_tap_currency_premium();
				if (m_tap.Amount == 0.0)
				{
					calculate_tap_crate_key();
				}
				if (m_tap.Amount == 0.0)
				{
					calculate_tap_currency_festival();
				}
				if (m_tap.Amount == 0.0)
				{
					calculate_tap_gold_empire();
				}
				if (m_tap.Amount == 0.0)
				{
					calculate_tap_currency_soft();
				}
			}
			// A zero amount resets the TapInfo so listeners see soft currency with 0. Otherwise
			// the amount is credited with source Tap.
			if (m_tap.Amount == 0.0)
			{
				m_tap.reset();
			}
			else
			{
				PlayerResourceManager.add_amount(m_tap.PlayerResourceType, m_tap.Amount, PlayerResourceSource.Tap);
			}
			// Fires on every tap that passes the first check, including taps that paid nothing.
			if (BuildingHouse.on_house_tap_event != null)
			{
				BuildingHouse.on_house_tap_event(m_tap);
			}
		}
	}

	/// <summary>
	/// Returns null when the current tier is out of range for the definition's tiers.
	/// </summary>
	public BuildingDefinitionHouse.TierHouse get_tier_definition()
	{
		if (Definition.Tiers.is_index_valid(base.Tier))
		{
			return Definition.Tiers[base.Tier];
		}
		return null;
	}

	/// <summary>
	/// Looks up Tier + 1, so it returns null at the last tier.
	/// </summary>
	public BuildingDefinitionHouse.TierHouse get_tier_definition_next()
	{
		int num = base.Tier + 1;
		if (Definition.Tiers.is_index_valid(num))
		{
			return Definition.Tiers[num];
		}
		return null;
	}

	/// <summary>
	/// Returns early when no currency festival is active (Invalid). A hit pays 1 unit of the
	/// festival currency.
	/// </summary>
	private void calculate_tap_currency_festival()
	{
		PlayerResourceType activeCurrencyFestival = FestivalManager.ActiveCurrencyFestival;
		if (activeCurrencyFestival == PlayerResourceType.Invalid)
		{
			return;
		}
		double value = TapManager.CriticalTapFestivalChance;
		// The advisor total multiplies the chance only when above 1.0. For example, base 0.02 with
		// total 1.5 gives 0.03.
		double total_value = AdvisorManager.get_total_value(PerkType.TapFestivalFrequency, base.LineageType, base.KingdomType, null, TierType.Invalid);
		if (total_value > 1.0)
		{
			value *= total_value;
		}
		if (GameHelper.chance_check((float)value))
		{
			m_tap.PlayerResourceType = activeCurrencyFestival;
			m_tap.Amount = 1.0;
			m_tap.IsAffectedByAdvisors = total_value > 1.0;
		}
	}

	/// <summary>
	/// Stops at the premium daily tap limit unless a PremiumTaps quest is active, so such a quest
	/// lets rolls continue past the limit.
	/// </summary>
	private void calculate_tap_currency_premium()
	{
		if (PlayerResourceManager.is_at_daily_limit_tap(PlayerResourceType.CurrencyPremium) && !QuestManager.is_active(QuestType.PremiumTaps))
		{
			return;
		}
		double value = TapManager.CriticalTapPremiumChance;
		double total_value = AdvisorManager.get_total_value(PerkType.TapPremiumFrequency, base.LineageType, base.KingdomType, null, TierType.Invalid);
		if (total_value > 1.0)
		{
			value *= total_value;
		}
		// Unlike the advisor total, the perk total applies whenever it is above 0, including
		// values below 1 that lower the chance. IsAffectedByAdvisors reflects only the advisor
		// total.
		double total_value2 = PerkManager.get_total_value(PerkType.TapPremiumFrequency, base.LineageType, base.KingdomType, null, TierType.Invalid);
		if (total_value2 > 0.0)
		{
			value *= total_value2;
		}
		if (GameHelper.chance_check((float)value))
		{
			m_tap.PlayerResourceType = PlayerResourceType.CurrencyPremium;
			m_tap.Amount = 1.0;
			m_tap.IsAffectedByAdvisors = total_value > 1.0;
		}
	}

	/// <summary>
	/// Skipped at the crate key daily tap limit. A hit pays one key.
	/// </summary>
	private void calculate_tap_crate_key()
	{
		if (PlayerResourceManager.is_at_daily_limit_tap(PlayerResourceType.CrateKey))
		{
			return;
		}
		double value = TapManager.CriticalTapCrateKeyChance;
		double total_value = AdvisorManager.get_total_value(PerkType.TapCrateKeyFrequency, base.LineageType, base.KingdomType, null, TierType.Invalid);
		if (total_value > 1.0)
		{
			value *= total_value;
		}
		if (GameHelper.chance_check((float)value))
		{
			m_tap.PlayerResourceType = PlayerResourceType.CrateKey;
			m_tap.Amount = 1.0;
			m_tap.IsAffectedByAdvisors = total_value > 1.0;
		}
	}

	/// <summary>
	/// Same shape as the crate key roll, for gold empire currency.
	/// </summary>
	private void calculate_tap_gold_empire()
	{
		if (PlayerResourceManager.is_at_daily_limit_tap(PlayerResourceType.CurrencyGoldEmpire))
		{
			return;
		}
		double value = TapManager.CriticalTapGoldEmpireChance;
		double total_value = AdvisorManager.get_total_value(PerkType.TapGoldEmpireFrequency, base.LineageType, base.KingdomType, null, TierType.Invalid);
		if (total_value > 1.0)
		{
			value *= total_value;
		}
		if (GameHelper.chance_check((float)value))
		{
			m_tap.PlayerResourceType = PlayerResourceType.CurrencyGoldEmpire;
			m_tap.Amount = 1.0;
			m_tap.IsAffectedByAdvisors = total_value > 1.0;
		}
	}

	/// <summary>
	/// Always runs when reached. It decides whether the tap is critical, then sums what each
	/// franchise pays for this tap.
	/// </summary>
	private void calculate_tap_currency_soft()
	{
		double value = TapManager.CriticalTapChance;
		double total_value = AdvisorManager.get_total_value(PerkType.TapCritFrequency, base.LineageType, base.KingdomType, null, TierType.Invalid);
		if (total_value > 1.0)
		{
			value *= total_value;
		}
		// Here both the advisor and perk totals apply only above 1.0.
		double total_value2 = PerkManager.get_total_value(PerkType.TapCritFrequency, base.LineageType, base.KingdomType, null, TierType.Invalid);
		if (total_value2 > 1.0)
		{
			value *= total_value2;
		}
		// During a TapCrit lucky event, the event's bonus for the current time replaces the
		// computed chance.
		if (LuckyEventManager.CurrentLuckyEventType == LuckyEventType.TapCrit)
		{
			value = LuckyEventManager.CurrentTimedEvent.get_bonus(value, Main.CurrentTime);
		}
		m_tap.IsCritical = GameHelper.chance_check((float)value);
		if (m_tap.IsCritical)
		{
			m_tap.IsAffectedByAdvisors = total_value > 1.0;
		}
		// Every non-null franchise in the list is asked, purchased or not. Only positive returns
		// add to Amount and can set the advisor flag.
		List<BuildingFranchise> franchises = BuildingManager.get_franchises(base.KingdomType);
		for (int i = 0; i < franchises.Count; i++)
		{
			BuildingFranchise buildingFranchise = franchises[i];
			if (buildingFranchise != null)
			{
				double num = buildingFranchise.on_house_tap(this, m_tap.IsCritical);
				if (num > 0.0)
				{
					m_tap.Amount += num;
					m_tap.IsAffectedByAdvisors |= buildingFranchise.IsTapIncomeBoostedByAdvisor;
				}
			}
		}
	}

	/// <summary>
	/// Keeps Level equal to the kingdom's purchased count. For example, count 5 and level 3 give
	/// one free milestone Auto upgrade with Count 2. A level at or above the count changes nothing.
	/// </summary>
	private void update_level()
	{
		int purchased_count = BuildingManager.get_purchased_count(base.KingdomType);
		int num = purchased_count - base.Level;
		if (num > 0)
		{
			upgrade(new UpgradeInfo
			{
				UpgradeMode = UpgradeMode.Auto,
				Cost = null,
				Count = num,
				IsMilestone = true,
				IsValid = true
			});
		}
	}

	/// <summary>
	/// Reacts to any house purchase in this kingdom, this house included.
	/// </summary>
	private void on_building_purchase_listener(BuildingBase building, UpgradeInfo upgrade_info)
	{
		if (building.BuildingType == BuildingType.House && building.KingdomType == base.KingdomType)
		{
			update_level();
		}
	}

	private void on_building_rebuild_listener(BuildingBase building)
	{
		if (building.BuildingType == BuildingType.House && building.KingdomType == base.KingdomType)
		{
			update_level();
		}
	}
}
