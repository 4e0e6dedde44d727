/*
 * Models a purchasable franchise that pays Income each time its Maturation period elapses. Event
 * listeners only set dirty flags, and tick rebuilds income and maturation before paying any
 * matured cycles. Persistent state (last maturity time, gilded level, palette and the
 * previous-tick snapshot) lives in SaveSystem under keys that cache_save_keys builds, so that call
 * must run before those properties are used. Both update paths feed update_income_per_second,
 * which marks the snapshot stale until save_previous_tick copies it. Taps on same-kingdom houses
 * pay extra from the per-second rate, and gilding spends a currency to raise income.
 */
using System;

public class BuildingFranchise : BuildingBase
{
	private const string SAVE_KEY_DATE_MATURE = "DateMature";
	private const string SAVE_KEY_GOLD_LEVEL = "GoldLevel";
	private const string SAVE_KEY_PREVIOUS_TICK_INCOME = "PreviousTickIncome";
	private const string SAVE_KEY_PREVIOUS_TICK_LEVEL = "PreviousTickLevel";
	private const string SAVE_KEY_PALETTE = "Palette";
	/// <summary>
	/// IsConstant treats a franchise as continuous when both its cycle and the time remaining are
	/// at most 0.3 seconds.
	/// </summary>
	private const double CONSTANT_THRESHOLD = 0.3;
	/// <summary>
	/// Caps catch-up time past the due maturity at 7257600 seconds (84 days), so longer absences
	/// pay as if only 84 extra days had passed.
	/// </summary>
	private const double MAX_EXTRA_SECONDS = 7257600.0;

	/// <summary>
	/// Full save keys, filled by cache_save_keys; the SaveSystem-backed properties need them set
	/// first.
	/// </summary>
	private string m_save_key_date_mature;
	private string m_save_key_gold_level;
	private string m_save_key_palette;
	private string m_save_key_previous_tick_income;
	private string m_save_key_previous_tick_level;

	/// <summary>
	/// Both flags start dirty so the first tick computes income and maturation even if no listener
	/// has fired.
	/// </summary>
	private bool m_is_income_dirty = true;
	private bool m_is_maturation_dirty = true;

	public static event Action<BuildingFranchise, PaletteType, PaletteType> on_franchise_palette_changed_event;
	public static event Action<BuildingFranchise, int> on_franchise_gilded_level_event;
	public static event Action<BuildingFranchise, TierType> on_franchise_gilded_tier_event;
	public static event Action<BuildingFranchise> on_franchise_income_changed_event;
	public static event Action<BuildingFranchise> on_franchise_maturation_changed_event;
	public static event Action<BuildingFranchise> on_franchise_maturation_event;
	public static event Action<BuildingFranchise, bool> on_franchise_tap_income_event;

	public BuildingDefinitionFranchise Definition { get; private set; }

	public double Income { get; private set; }
	public double IncomeNoAdvisors { get; private set; }
	public double IncomeNoTimedBonus { get; private set; }
	public double IncomePerSecond { get; private set; }
	public double IncomePerSecondNoAdvisors { get; private set; }
	public double IncomePerSecondNoTimedBonus { get; private set; }
	public double Maturation { get; private set; }
	public double MaturationNoAdvisors { get; private set; }
	public bool IsCriticalIncomeBoostedByAdvisor { get; private set; }
	public bool IsIncomeBoostedByAdvisor { get; private set; }
	/// <summary>
	/// Set whenever per-second rates are recomputed and cleared by save_previous_tick.
	/// </summary>
	public bool IsPreviousDirty { get; private set; }
	public bool IsTapIncomeBoostedByAdvisor { get; private set; }

	public override bool IsAffectedByLuckyEvent { get; protected set; }
	public override BuildingType BuildingType { get { return global::BuildingType.Franchise; } }
	public FranchiseType FranchiseType { get { return (Definition != null) ? Definition.FranchiseType : global::FranchiseType.Invalid; } }
	public override string DisplayName { get { return StringDefinitions.DISPLAY_NAMES_FRANCHISE[FranchiseType]; } }
	public override PlayerResourceSource UpgradeSource { get { return PlayerResourceSource.UpgradeFranchise; } }
	public override ResourceID WorldObjectID { get { return (Definition == null) ? null : Definition.WorldObjectID; } }
	/// <summary>
	/// Both values have saturated: income at the 1e308 cap and maturation at the smallest normal
	/// double.
	/// </summary>
	public override bool IsMaxed { get { return Income >= 1e308 && Maturation <= 1e-308; } }

	public PaletteType ActivePalette
	{
		// Falls back to Default when no palette has been saved.
		get { return SaveSystem.get_enum<PaletteType>(m_save_key_palette, PaletteType.Default); }
		set
		{
			// Assigning the current palette neither writes nor raises the event.
			PaletteType previous = ActivePalette;
			if (previous == value)
				return;

			SaveSystem.set_enum(m_save_key_palette, value);

			if (BuildingFranchise.on_franchise_palette_changed_event != null)
				BuildingFranchise.on_franchise_palette_changed_event(this, previous, value);
		}
	}

	public int GildedLevel
	{
		get { return SaveSystem.get_int(m_save_key_gold_level, 0); }
		private set { SaveSystem.set_int(m_save_key_gold_level, value); }
	}

	public double GildedIncomeBonus { get { return GildedLevel * GoldEmpireManager.IncomeCoefficient; } }

	public double TimeMaturePrevious
	{
		get { return SaveSystem.get_double(m_save_key_date_mature, 0.0); }
		private set { SaveSystem.set_double(m_save_key_date_mature, value); }
	}

	public double PreviousTickIncomePerSecond
	{
		get { return SaveSystem.get_double(m_save_key_previous_tick_income, 0.0); }
		set { SaveSystem.set_double(m_save_key_previous_tick_income, value); }
	}

	public double PreviousTickLevel
	{
		get { return SaveSystem.get_double(m_save_key_previous_tick_level, 0.0); }
		set { SaveSystem.set_double(m_save_key_previous_tick_level, value); }
	}

	/// <summary>
	/// Absolute time the current cycle ends, e.g. previous 1000 plus maturation 60 gives 1060.
	/// </summary>
	public double TimeMatureNext { get { return TimeMaturePrevious + Maturation; } }
	public double SecondsUntilMature
	{
		get
		{
			// With a flagged clock, the earlier of device and game time is used, which gives the
			// larger remaining time; both branches clamp at zero.
			if (Main.IsTimeCheater)
				return Math.Max(0.0, TimeMatureNext - Math.Min(Main.CurrentTimeDevice, Main.CurrentTime));

			return Math.Max(0.0, TimeMatureNext - Main.CurrentTime);
		}
	}
	/// <summary>
	/// The 1e-308 lower bound keeps a zero maturation from counting as constant.
	/// </summary>
	public bool IsConstant { get { return Maturation >= 1e-308 && Maturation <= CONSTANT_THRESHOLD && SecondsUntilMature <= CONSTANT_THRESHOLD; } }

	public BuildingFranchise(BuildingDefinitionFranchise definition, int save_index)
		: base(definition, save_index)
	{
		Definition = definition;
	}

	protected override void set_level_based_values()
	{
		base.set_level_based_values();

		update_income();
		update_maturation();
	}

	public override void clear()
	{
		base.clear();

		// Deleting the maturity key makes update_maturation restart the cycle at the current time.
		SaveSystem.delete_key(m_save_key_date_mature, SaveKeyType.Other);
		update_income();
		update_maturation();
	}

	/// <summary>
	/// Returns the income earned by this call. Example: Income 100, Maturation 60, TimeMatureNext
	/// 1000, time 1130 gives seconds 130, matured floor(130/60) = 2, payout 100 × (1 + 2) = 300,
	/// leftover 10. The new cycle then starts at 1120 and is due at 1180. The "1 +" counts the
	/// cycle ending at TimeMatureNext.
	/// </summary>
	public override double tick(double time)
	{
		base.tick(time);

		if (m_is_income_dirty)
			update_income();

		// Also rebuilds when the remaining time exceeds a whole cycle, e.g. after maturation
		// shortened, so the timer is pulled back.
		if (m_is_maturation_dirty || SecondsUntilMature > Maturation)
			update_maturation();

		// An unpurchased franchise pays nothing and its timer is not moved.
		if (!IsPurchased)
			return 0.0;

		double seconds = Math.Min(time - TimeMatureNext, MAX_EXTRA_SECONDS);
		// Negative means the current cycle has not finished yet.
		if (seconds < 0.0)
			return 0.0;

		double matured = Math.Floor(seconds / Maturation);
		double income = Income * (1.0 + matured);
		double seconds_left_over = seconds % Maturation;
		// Taking the later of the tick time and the current clock keeps the leftover progress
		// relative to now.
		TimeMaturePrevious = Math.Max(time, Main.CurrentTime) - seconds_left_over;

		if (BuildingFranchise.on_franchise_maturation_event != null)
			BuildingFranchise.on_franchise_maturation_event(this);

		return income;
	}

	/// <summary>
	/// Returns null when Tier is outside the definition's tier list.
	/// </summary>
	public BuildingDefinitionFranchise.TierFranchise get_tier_definition()
	{
		if (Definition.Tiers.is_index_valid(Tier))
			return Definition.Tiers[Tier];
		else
			return null;
	}

	/// <summary>
	/// Returns null at the last tier.
	/// </summary>
	public BuildingDefinitionFranchise.TierFranchise get_tier_definition_next()
	{
		int tier = Tier + 1;
		if (Definition.Tiers.is_index_valid(tier))
			return Definition.Tiers[tier];
		else
			return null;
	}

	/// <summary>
	/// Tap income is the per-second rate times the tap coefficient, rounded up before the advisor,
	/// perk and lucky-event multipliers, so the result can be fractional. Multipliers at or below
	/// double.Epsilon are treated as absent rather than as zero. Example: Income 600, Maturation
	/// 60, coefficient 2 gives ceil(20) = 20, and an advisor TapIncome value of 1.5 gives 30.
	/// </summary>
	public double on_house_tap(BuildingHouse house, bool is_critical)
	{
		// Don't count if the house is owned by a different kingdom or if we don't own the franchise
		if (house.KingdomType != KingdomType || !IsPurchased)
			return 0.0;

		double value = 0.0;
		double current_rate = TapManager.TapIncomeCoefficient;

		if (is_critical)
		{
			current_rate *= TapManager.CriticalTapIncomeCoefficient;
			double crit = AdvisorManager.get_total_value(PerkType.TapCritPotency, LineageType, KingdomType, Definition, TierType.Invalid);
			if (crit > double.Epsilon)
				current_rate *= crit;
			value = PerkManager.get_total_value(PerkType.TapCritPotency, LineageType, KingdomType, Definition, TierType.Invalid);
			if (value > double.Epsilon)
				current_rate *= value;
		}

		double income = Math.Ceiling((Income / Maturation) * current_rate);
		value = AdvisorManager.get_total_value(PerkType.TapIncome, LineageType, KingdomType, Definition, TierType.Invalid);
		if (value > double.Epsilon)
			income *= value;
		value = PerkManager.get_total_value(PerkType.TapIncome, LineageType, KingdomType, Definition, TierType.Invalid);
		if (value > double.Epsilon)
			income *= value;

		LuckyEventTimedEffect lucky_event = LuckyEventManager.CurrentTimedEvent;
		if (lucky_event != null && lucky_event.LuckyEventType == LuckyEventType.TapIncome)
			income = lucky_event.get_bonus(income, Main.CurrentTime);

		// The event fires for every counted tap, critical or not.
		if (BuildingFranchise.on_franchise_tap_income_event != null)
			BuildingFranchise.on_franchise_tap_income_event(this, is_critical);

		return income;
	}

	public void save_previous_tick()
	{
		// The snapshot uses the rate without timed bonuses.
		PreviousTickIncomePerSecond = IncomePerSecondNoTimedBonus;
		PreviousTickLevel = Level;
		IsPreviousDirty = false;
	}

	public void upgrade_gilded_level()
	{
		// Stops at the definition's maximum gilded level.
		if (GildedLevel >= Definition.MaxGildedLevel)
			return;

		double cost = Definition.get_gilded_upgrade_cost(GildedLevel + 1);
		// If the payment fails, nothing changes.
		if (!PlayerResourceManager.remove_amount(PlayerResourceType.CurrencyGoldEmpire, cost, PlayerResourceSource.GoldEmpire))
			return;

		TierType previous = Definition.get_gilded_tier(GildedLevel);
		// The pre-increment saves the new level before its tier is looked up.
		TierType current = Definition.get_gilded_tier(++GildedLevel);

		// Income is only flagged here and is recalculated on the next tick.
		set_income_dirty();

		bool are_tiers_different = previous != current;
		// The palette switches only when the gilded tier changes.
		if (are_tiers_different)
			ActivePalette = GoldEmpireManager.PALETTE_TYPE[current];

		if (BuildingFranchise.on_franchise_gilded_level_event != null)
			BuildingFranchise.on_franchise_gilded_level_event(this, GildedLevel);

		if (are_tiers_different && BuildingFranchise.on_franchise_gilded_tier_event != null)
			BuildingFranchise.on_franchise_gilded_tier_event(this, current);
	}

	protected override void update_advisor_properties()
	{
		base.update_advisor_properties();

		// Tap flags are also true whenever an income or maturation advisor applies.
		IsIncomeBoostedByAdvisor = is_income_boosted_by_advisor();
		IsTapIncomeBoostedByAdvisor = is_tap_income_boosted_by_advisor(false);
		IsCriticalIncomeBoostedByAdvisor = is_tap_income_boosted_by_advisor(true);
	}

	/// <summary>
	/// A perk field left Invalid acts as a wildcard, so kingdom, category and franchise type must
	/// each match or be Invalid. Only the listed perk types apply.
	/// </summary>
	protected override bool is_affected_by_advisor_perk(AdvisorPerk perk)
	{
		if (perk == null)
			return false;

		if (perk.KingdomType != global::KingdomType.Invalid && perk.KingdomType != KingdomType)
			return false;
		if (perk.FranchiseCategory != FranchiseCategory.Invalid && perk.FranchiseCategory != Definition.FranchiseCategory)
			return false;
		if (perk.FranchiseType != global::FranchiseType.Invalid && perk.FranchiseType != Definition.FranchiseType)
			return false;

		switch (perk.PerkType)
		{
		case PerkType.Income:
		case PerkType.Maturation:
		case PerkType.UpgradeCost:
		case PerkType.TapIncome:
		case PerkType.TapCritPotency:
		case PerkType.TapCritFrequency:
		case PerkType.MilestoneCost:
			return true;

		default:
			break;
		}

		return false;
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		AdvisorBase.on_advisor_count_changed_event += on_advisor_count_changed_listener;
		AdvisorManager.on_advisor_passive_bonus_changed_event += on_advisor_passive_bonus_changed_listener;
		ProfitBoostManager.on_profit_boost_changed_event += on_profit_boost_changed_listener;
		LuckyEventManager.on_lucky_event_accepted_event += on_lucky_event_accepted_listener;
		LuckyEventManager.on_lucky_event_complete_event += on_lucky_event_complete_listener;
		PerkPrestige.on_perk_activated_event += on_perk_activated_listener;
		PerkPrestige.on_perk_deactivated_event += on_perk_deactivated_listener;
		PlayerManager.on_prestige_income_coefficient_changed_event += on_prestige_income_coefficient_changed_listener;
		PlayerResource.on_currency_prestige_changed_event += on_currency_prestige_changed_listener;
		PlayerResource.on_income_multiplier_changed_event += on_income_multiplier_changed_listener;
	}

	protected override void cache_save_keys(int save_index)
	{
		// The base call runs first because the suffixes are appended to SaveKeyBase.
		base.cache_save_keys(save_index);

		m_save_key_date_mature = SaveKeyBase + SAVE_KEY_DATE_MATURE;
		m_save_key_gold_level = SaveKeyBase + SAVE_KEY_GOLD_LEVEL;
		m_save_key_palette = SaveKeyBase + SAVE_KEY_PALETTE;
		m_save_key_previous_tick_income = SaveKeyBase + SAVE_KEY_PREVIOUS_TICK_INCOME;
		m_save_key_previous_tick_level = SaveKeyBase + SAVE_KEY_PREVIOUS_TICK_LEVEL;
	}

	private void update_maturation()
	{
		// While unpurchased the dirty flag stays set, so maturation is retried on each tick until
		// purchase.
		if (!IsPurchased)
			return;

		m_is_maturation_dirty = false;

		double previous_maturation = Maturation;
		double previous_maturation_no_advisors = MaturationNoAdvisors;

		// The first run starts the cycle now.
		if (!SaveSystem.has_key(m_save_key_date_mature, SaveKeyType.Other))
			TimeMaturePrevious = Main.CurrentTime;

		Maturation = MaturationNoAdvisors = Definition.get_maturation(Level, KingdomType);

		// A positive advisor multiplier divides the cycle, e.g. 60 seconds with a multiplier of 2
		// becomes 30.
		double multiplier = AdvisorManager.get_total_value(PerkType.Maturation, LineageType, KingdomType, Definition, TierType.Invalid);
		if (multiplier > 0.0)
			Maturation = MaturationNoAdvisors / multiplier;

		// When the remaining time exceeds the new cycle, the timer restarts now unless the clock
		// is flagged and out of sync by an hour or more. The flag stays dirty either way, so the
		// next tick checks again.
		if (SecondsUntilMature > Maturation)
		{
			if (Main.SecondsOutOfSync < 3600.0 || !Main.IsTimeCheater)
				TimeMaturePrevious = Main.CurrentTime;
			m_is_maturation_dirty = true;
		}

		// Per-second rates and the event are refreshed only when a value changed.
		bool has_changed = Maturation != previous_maturation || MaturationNoAdvisors != previous_maturation_no_advisors;
		if (!has_changed)
			return;

		update_income_per_second();

		if (BuildingFranchise.on_franchise_maturation_changed_event != null)
			BuildingFranchise.on_franchise_maturation_changed_event(this);
	}

	private void update_income()
	{
		// The flag is cleared before recalculating.
		m_is_income_dirty = false;

		double previous_income = Income;
		double previous_income_no_advisors = IncomeNoAdvisors;
		double previous_income_no_timed_bonus = IncomeNoTimedBonus;

		calculate_income();

		bool has_changed = Income != previous_income || IncomeNoAdvisors != previous_income_no_advisors || IncomeNoTimedBonus != previous_income_no_timed_bonus;
		if (!has_changed)
			return;

		update_income_per_second();

		if (BuildingFranchise.on_franchise_income_changed_event != null)
			BuildingFranchise.on_franchise_income_changed_event(this);
	}

	private void update_income_per_second()
	{
		// A non-positive maturation keeps the old rates, which avoids dividing by zero.
		if (Maturation <= 0.0)
			return;

		IncomePerSecond = IsPurchased ? Math.Min(Income / Maturation, 1e308) : 0.0;
		// The rate without advisors divides by the unboosted cycle, while the rate without timed
		// bonuses uses the boosted one.
		IncomePerSecondNoAdvisors = IsPurchased ? Math.Min(IncomeNoAdvisors / MaturationNoAdvisors, 1e308) : 0.0;
		IncomePerSecondNoTimedBonus = IsPurchased ? Math.Min(IncomeNoTimedBonus / Maturation, 1e308) : 0.0;

		IsPreviousDirty = true;
	}

	/// <summary>
	/// Order: the definition's base income (level, gilded level, kingdom), then a same-lineage
	/// MaturationIncome lucky event if it raises income, then ProfitBoostManager, then the advisor
	/// multiplier. IncomeNoTimedBonus skips the lucky event and profit boost but gets the
	/// multiplier. Example with no events and multiplier 1.5 on base 100: Income 150,
	/// IncomeNoAdvisors 100, IncomeNoTimedBonus 150.
	/// </summary>
	public void calculate_income()
	{
		IncomeNoAdvisors = IncomeNoTimedBonus = Income = 0.0;
		if (!IsPurchased)
			return;

		// Timed bonuses are evaluated at the later of now and the next payout.
		double date_maturing = Math.Max(Main.CurrentTime, TimeMatureNext);
		double base_income = Math.Min(Definition.get_income(Level, GildedLevel, KingdomType), 1e308);
		IncomeNoAdvisors = base_income;
		IncomeNoTimedBonus = base_income;

		// Reset on each recalculation and set only when the lucky bonus raised income.
		IsAffectedByLuckyEvent = false;
		LuckyEventTimedEffect lucky_event = LuckyEventManager.CurrentTimedEvent;
		if (lucky_event != null && lucky_event.LineageType == LineageType && lucky_event.LuckyEventType == LuckyEventType.MaturationIncome)
		{
			double new_income = lucky_event.get_bonus(IncomeNoAdvisors, date_maturing);
			if (new_income > IncomeNoAdvisors)
			{
				IncomeNoAdvisors = new_income;
				IsAffectedByLuckyEvent = true;
			}
		}

		IncomeNoAdvisors = ProfitBoostManager.get_income_bonus(LineageType, IncomeNoAdvisors, date_maturing);
		double multiplier = AdvisorManager.get_total_value(PerkType.Income, LineageType, KingdomType, Definition, TierType.Invalid);
		if (multiplier > double.Epsilon)
		{
			Income = IncomeNoAdvisors * multiplier;
			IncomeNoTimedBonus *= multiplier;
		}
		else
		{
			Income = IncomeNoAdvisors;
		}

		// All three values are floored and capped at 1e308.
		Income = Math.Min(Math.Floor(Income), 1e308);
		IncomeNoAdvisors = Math.Min(Math.Floor(IncomeNoAdvisors), 1e308);
		IncomeNoTimedBonus = Math.Min(Math.Floor(IncomeNoTimedBonus), 1e308);
	}

	private void set_income_dirty()
	{
		m_is_income_dirty = true;
	}

	private void set_maturation_dirty()
	{
		m_is_maturation_dirty = true;
	}

	/// <summary>
	/// True if any affecting advisor has an applicable Income or Maturation perk.
	/// </summary>
	private bool is_income_boosted_by_advisor()
	{
		for (int i = 0; i < AffectingAdvisors.Count; ++i)
		{
			if (AffectingAdvisors[i] == null)
				continue;

			for (int j = 0; j < AffectingAdvisors[i].Perks.Length; ++j)
			{
				AdvisorPerk perk = AffectingAdvisors[i].Perks[j];
				if (!is_affected_by_advisor_perk(perk))
					continue;

				if (perk.PerkType == PerkType.Income || perk.PerkType == PerkType.Maturation)
					return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// TapIncome perks always count, and TapCritPotency counts only for critical taps.
	/// </summary>
	private bool is_tap_income_boosted_by_advisor(bool is_critical)
	{
		if (is_income_boosted_by_advisor())
			return true;

		for (int i = 0; i < AffectingAdvisors.Count; ++i)
		{
			if (AffectingAdvisors[i] == null)
				continue;

			for (int j = 0; j < AffectingAdvisors[i].Perks.Length; ++j)
			{
				AdvisorPerk perk = AffectingAdvisors[i].Perks[j];
				if (!is_affected_by_advisor_perk(perk))
					continue;

				if (perk.PerkType == PerkType.TapIncome)
					return true;

				if (is_critical && perk.PerkType == PerkType.TapCritPotency)
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Only MaturationIncome events change income; other types just clear the lucky-event flag.
	/// </summary>
	private void process_lucky_event(LuckyEventType lucky_event_type)
	{
		IsAffectedByLuckyEvent = false;
		if (lucky_event_type == LuckyEventType.MaturationIncome)
			set_income_dirty();
	}

	protected override void on_advisor_activated_listener(LineageType lineage_type, int slot, AdvisorBase new_advisor, AdvisorBase old_advisor)
	{
		base.on_advisor_activated_listener(lineage_type, slot, new_advisor, old_advisor);

		// Only advisors of this franchise's lineage matter.
		if (lineage_type != LineageType)
			return;

		set_income_dirty();
		set_maturation_dirty();
	}

	protected override void on_advisor_count_changed_listener(AdvisorBase advisor, bool is_new_level, bool is_new_unlock, AdvisorSource source)
	{
		base.on_advisor_count_changed_listener(advisor, is_new_level, is_new_unlock, source);

		// Only level-ups change perk values here.
		if (!is_new_level)
			return;

		set_income_dirty();
		set_maturation_dirty();
	}

	private void on_advisor_passive_bonus_changed_listener()
	{
		set_income_dirty();
	}

	private void on_currency_prestige_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
	{
		// Only this lineage's prestige currency is relevant.
		if (player_resource.PlayerResourceType != KingdomManager.CURRENCY_PRESTIGE[LineageType])
			return;

		set_income_dirty();
	}

	private void on_income_multiplier_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
	{
		// Only this lineage's income multiplier is relevant.
		if (player_resource.PlayerResourceType != KingdomManager.INCOME_MULTIPLIER[LineageType])
			return;

		set_income_dirty();
	}

	private void on_lucky_event_accepted_listener(LuckyEvent lucky_event)
	{
		if (lucky_event.LineageType != LineageType)
			return;

		process_lucky_event(lucky_event.LuckyEventType);
	}

	private void on_lucky_event_complete_listener(LuckyEventTimedEffect lucky_event_effect)
	{
		if (lucky_event_effect.LineageType != LineageType)
			return;

		process_lucky_event(lucky_event_effect.LuckyEventType);
	}

	/// <summary>
	/// Prestige perks are not filtered by lineage: Income flags income, Maturation flags
	/// maturation, and other types are ignored.
	/// </summary>
	private void on_perk_activated_listener(PerkPrestige perk, PerkPrestige.ActivateSource source)
	{
		switch (perk.PerkType)
		{
		case PerkType.Income:
			set_income_dirty();
			break;
		case PerkType.Maturation:
			set_maturation_dirty();
			break;
		}
	}

	private void on_perk_deactivated_listener(PerkPrestige perk)
	{
		switch (perk.PerkType)
		{
		case PerkType.Income:
			set_income_dirty();
			break;
		case PerkType.Maturation:
			set_maturation_dirty();
			break;
		}
	}

	private void on_prestige_income_coefficient_changed_listener(LineageType lineage_type)
	{
		if (lineage_type == LineageType)
			set_income_dirty();
	}

	private void on_profit_boost_changed_listener(LineageType lineage_Type, bool is_active, PlayerResourceChangeData cost)
	{
		if (lineage_Type == LineageType)
			set_income_dirty();
	}
}
