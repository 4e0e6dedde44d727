using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A structure that generates a Player Resource.
/// </summary>
public abstract class BuildingBase
{
    protected const string SAVE_KEY_BUILDING_PREFIX = "Building";

    private const string SAVE_KEY_LEVEL = "Level";

    private BuildingDefinitionBase m_definition_base;
    private UpgradeInfo m_upgrade_info = new UpgradeInfo();
    protected double m_upgrade_cost_coefficient = 1.0d;
    private double m_milestone_cost_coefficient = 1.0d;
    private bool? m_is_unlocked;

    /// <summary>
    /// Shared sentinel cost used when a building is maxed; its amount of double.MaxValue means such
    /// an upgrade can never be afforded.
    /// </summary>
    private static PlayerResourceChangeData s_max_change_data =
        new PlayerResourceChangeData(PlayerResourceType.Invalid, double.MaxValue);

    /// <summary>
    /// Both dirty flags start set, so the first tick builds the advisor list and the cost
    /// coefficients before any cost is read.
    /// </summary>
    private bool m_is_advisor_dirty = true;
    private bool m_is_coefficient_dirty = true;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="definition">The <see cref="BuildingDefinitionBase"/>.</param>
    /// <param name="save_index">The index used to build the save keys.</param>
    public BuildingBase(BuildingDefinitionBase definition, int save_index)
    {
        // Listeners are attached before the definition is stored, so an override of add_listeners
        // must not read DefinitionBase or anything derived from it.
        add_listeners();
        cache_save_keys(save_index);
        m_definition_base = definition;
        // Buildings without a lineage get an Invalid soft currency, which the currency listener
        // then never matches.
        CurrencySoftType = LineageType != LineageType.Invalid
            ? KingdomManager.CURRENCY_SOFT[LineageType]
            : PlayerResourceType.Invalid;
        AffectingAdvisors = new List<AdvisorBase>(3);
    }

    /// <summary>
    /// Invoked when a <see cref="BuildingBase"/> has reached the maximum possible <see cref="BuildingDefinitionBase.MaxLevel"/>.
    /// </summary>
    public static event Action<BuildingBase> on_building_maxed_event = null;

    /// <summary>
    /// Invoked when a <see cref="BuildingBase"/> is purchased.
    /// </summary>
    public static event Action<BuildingBase, UpgradeInfo> on_building_purchase_event = null;

    /// <summary>
    /// Invoked when a <see cref="BuildingBase"/> is rebuilt.
    /// </summary>
    public static event Action<BuildingBase> on_building_rebuild_event = null;

    /// <summary>
    /// Invoked when a <see cref="BuildingBase"/> is upgraded.
    /// </summary>
    public static event Action<BuildingBase, UpgradeInfo> on_building_upgraded_event = null;

    /// <summary>
    /// Invoked when the <see cref="AdvisorBase"/>s affecting a <see cref="BuildingBase"/> have changed.
    /// </summary>
    public static event Action<BuildingBase> on_building_advisors_changed_event = null;

    /// <summary>
    /// Invoked when a <see cref="BuildingBase"/> is cleared.
    /// </summary>
    public static event Action<BuildingBase> on_building_clear_event = null;

    /// <summary>
    /// The <see cref="ResourceID"/> of the visual representation of a <see cref="BuildingBase"/> stored in <see cref="ResourceManager"/>.
    /// </summary>
    public abstract ResourceID WorldObjectID { get; }

    /// <summary>
    /// The display name of a <see cref="BuildingBase"/>.
    /// </summary>
    public abstract string DisplayName { get; }

    /// <summary>
    /// The <see cref="AdvisorBase"/>s currently affecting this building.
    /// </summary>
    public List<AdvisorBase> AffectingAdvisors { get; protected set; }

    /// <summary>
    /// Flag indicating <see cref="AdvisorBase"/>s have increased milestone cost.
    /// </summary>
    public bool IsMilestoneCostBoostedByAdvisor { get; private set; }

    /// <summary>
    /// Flag indicating <see cref="AdvisorBase"/>s have increased upgrade cost.
    /// </summary>
    public bool IsUpgradeCostBoostedByAdvisor { get; private set; }

    /// <summary>
    /// A flag indicating whether building is affected by lucky event.
    /// </summary>
    public abstract bool IsAffectedByLuckyEvent { get; protected set; }

    /// <summary>
    /// The save key of the level of this specific instance of a <see cref="BuildingBase"/>.
    /// </summary>
    public string SaveKeyLevel { get; private set; }

    /// <summary>
    /// The <see cref="PlayerResourceType"/> that is consumed to upgrade this <see cref="BuildingBase"/>.
    /// </summary>
    public PlayerResourceType CurrencySoftType { get; private set; }

    /// <summary>
    /// The base save key corresponding to this specific instance of a <see cref="BuildingBase"/>.
    /// </summary>
    public string SaveKeyBase { get; private set; }

    /// <summary>
    /// The <see cref="BuildingDefinitionBase"/> of a <see cref="BuildingBase"/> that determines the properties and progression of said <see cref="BuildingBase"/>.
    /// </summary>
    public BuildingDefinitionBase DefinitionBase
    {
        get { return m_definition_base; }
    }

    /// <summary>
    /// The <see cref="PlayerResourceSource"/> used to pay for upgrades.
    /// </summary>
    public abstract PlayerResourceSource UpgradeSource { get; }

    /// <summary>
    /// The <see cref="BuildingType"/> of a <see cref="BuildingBase"/>.
    /// </summary>
    public abstract BuildingType BuildingType { get; }

    /// <summary>
    /// A flag indicating whether a <see cref="BuildingBase"/> has reached the maximum possible <see cref="BuildingDefinitionBase.MaxLevel"/>.
    /// </summary>
    public virtual bool IsMaxed
    {
        get { return false; }
    }

    /// <summary>
    /// A flag indicating whether a <see cref="BuildingBase"/> has <see cref="Level"/> greater than 0.
    /// </summary>
    public virtual bool IsPurchased
    {
        get { return Level > 0; }
    }

    /// <summary>
    /// A flag indicating whether a <see cref="BuildingBase"/>'s <see cref="KingdomType"/> is unlocked.
    /// </summary>
    public virtual bool IsUnlocked
    {
        get
        {
            if (m_is_unlocked.HasValue)
                return m_is_unlocked.Value;

            // The result is cached until clear, rebuild or any building's purchase event resets
            // it, so kingdom unlocks made elsewhere are not seen before one of those.
            m_is_unlocked = IsPurchased || KingdomManager.is_kingdom_unlocked(KingdomType);
            return m_is_unlocked.Value;
        }
    }

    /// <summary>
    /// The <see cref="global::KingdomType"/> of a <see cref="BuildingBase"/>.
    /// </summary>
    public KingdomType KingdomType
    {
        get { return m_definition_base.KingdomType; }
    }

    /// <summary>
    /// The current level of a <see cref="BuildingBase"/>.
    /// </summary>
    public int Level
    {
        // Level lives in the save system rather than a field, so every read and write goes through
        // SaveSystem under SaveKeyLevel.
        get { return SaveSystem.get_int(SaveKeyLevel); }

        protected set { SaveSystem.set_int(SaveKeyLevel, value); }
    }

    /// <summary>
    /// The <see cref="global::LineageType"/> of a <see cref="BuildingBase"/>.
    /// </summary>
    public LineageType LineageType
    {
        get { return m_definition_base.LineageType; }
    }

    /// <summary>
    /// The <see cref="BuildingDefinitionBase.TierBase.Tier"/> of a <see cref="BuildingBase.DefinitionBase"/> based on its current <see cref="Level"/>.
    /// </summary>
    public int Tier
    {
        get { return m_definition_base.get_tier(Level); }
    }

    /// <summary>
    /// The <see cref="Tier"/> shown on a <see cref="BuildingFranchise"/>'s world object.
    /// </summary>
    public int VisualTier
    {
        get { return m_definition_base.get_visual_tier(Level); }
    }

    /// <summary>
    /// Updates a <see cref="BuildingBase"/> based on time.
    /// </summary>
    /// <param name="time">The change in time since the last update.</param>
    public virtual double tick(double time)
    {
        // Advisors are refreshed before coefficients so the advisor flags and the cost factors
        // reflect the same set of active advisors.
        if (m_is_advisor_dirty)
            update_affecting_advisors();

        if (m_is_coefficient_dirty)
            update_cost_coefficients();

        return 0.0d;
    }

    /// <summary>
    /// Clears all save data for a <see cref="BuildingBase"/>.
    /// </summary>
    public virtual void clear()
    {
        // The cached upgrade info and unlock state are reset even when the building was never
        // bought, but the level write and clear event only happen for a purchased building.
        m_upgrade_info.Cost = null;
        m_upgrade_info.IsValid = false;
        m_is_unlocked = null;

        if (!IsPurchased)
            return;

        Level = 0;

        if (on_building_clear_event != null)
            on_building_clear_event(this);
    }

    /// <summary>
    /// Converts an <see cref="UpgradeMode"/> enum to an integer.
    /// </summary>
    /// <param name="upgrade_mode">The <see cref="UpgradeMode"/> to convert.</param>
    /// <returns>An integer representing the count of an <see cref="UpgradeMode"/>.</returns>
    public static int get_count(UpgradeMode upgrade_mode)
    {
        switch (upgrade_mode)
        {
            case UpgradeMode.One:
                return 1;

            case UpgradeMode.Max:
                // Max mode simply tries up to 999 levels; get_upgrade_info stops earlier once the
                // next level is unaffordable.
                return 999;
        }

        // Any other mode yields zero levels, which produces an UpgradeInfo with Count 0 that
        // validate_upgrade rejects.
        return 0;
    }

    /// <summary>
    /// Gets the current progress of the current tier and the next.
    /// </summary>
    public float get_tier_progress()
    {
        // A negative tier means the level is below the first tier, so progress is reported as
        // zero.
        if (Tier < 0)
            return 0f;

        BuildingDefinitionBase.TierBase next_tier = null;
        if (m_definition_base.TiersBase.is_index_valid(Tier + 1))
            next_tier = m_definition_base.TiersBase[Tier + 1];

        // With no next tier the building is on its last tier and progress is shown as full.
        if (next_tier == null)
            return 1f;

        BuildingDefinitionBase.TierBase current_tier = m_definition_base.TiersBase[Tier];
        if (current_tier == null)
            return 1f;

        // Example: tiers at levels 25 and 50 with Level 30 give (30 - 25) / (50 - 25) = 0.2.
        return (Level - current_tier.Level) / (float)(next_tier.Level - current_tier.Level);
    }

    /// <summary>
    /// Upgrades a <see cref="BuildingBase"/>.
    /// </summary>
    /// <param name="upgrade_info">The upgrade information generated by a <see cref="get_upgrade_info()"/>.</param>
    /// <returns>A flag indicating if <see cref="UpgradeInfo.IsMilestone"/>.</returns>
    public bool upgrade(UpgradeInfo upgrade_info)
    {
        if (!validate_upgrade(upgrade_info))
            return false;

        // Works on a copy because the caller's object may be m_upgrade_info, which is invalidated
        // below before the events fire.
        UpgradeInfo new_upgrade_info = new UpgradeInfo();
        new_upgrade_info.copy(upgrade_info);

        // Currency is removed before the level rises, so listeners on the currency change still
        // see the old level.
        PlayerResourceManager.remove_amount(new_upgrade_info.Cost, UpgradeSource);

        int current_level = Level;
        Level += new_upgrade_info.Count;

        // The cached one-level info is stale once the level changes and must be recalculated.
        m_upgrade_info.IsValid = false;
        m_upgrade_info.Cost = null;

        set_level_based_values();

        // A jump from level 0 counts as the purchase; it fires before the upgraded event so
        // listeners see the purchase first.
        if (current_level == 0 && on_building_purchase_event != null)
            on_building_purchase_event(this, new_upgrade_info);

        if (IsMaxed && on_building_maxed_event != null)
            on_building_maxed_event(this);

        if(on_building_upgraded_event != null)
            on_building_upgraded_event(this, new_upgrade_info);

        return new_upgrade_info.IsMilestone;
    }

    /// <summary>
    /// Gets the upgrade information of a <see cref="BuildingBase"/> for a <see cref="UpgradeMode.One"/> <see cref="UpgradeMode"/>.
    /// </summary>
    public UpgradeInfo get_upgrade_info()
    {
        get_upgrade_info(ref m_upgrade_info, UpgradeMode.One);
        return m_upgrade_info;
    }

    /// <summary>
    /// Gets the upgrade information of a <see cref="BuildingBase"/>.
    /// </summary>
    /// <param name="upgrade_info">A previously generated <see cref="UpgradeInfo"/>.</param>
    /// <param name="upgrade_mode">The desired <see cref="UpgradeMode"/>.</param>
    public void get_upgrade_info(ref UpgradeInfo upgrade_info, UpgradeMode upgrade_mode)
    {
        // Reuses the cached result only for the building's own cache with a cost already set and
        // the same mode; any other object is always recalculated.
        if (upgrade_info == m_upgrade_info)
            if (m_upgrade_info.Cost != null)
                if (m_upgrade_info.UpgradeMode == upgrade_mode)
                    return;

        get_upgrade_info(ref upgrade_info, get_count(upgrade_mode));
    }

    /// <summary>
    /// Gets the upgrade information of a <see cref="BuildingBase"/>.
    /// </summary>
    /// <param name="upgrade_info">A previously generated <see cref="UpgradeInfo"/>.</param>
    /// <param name="count_desired">The desired count for upgrading this <see cref="BuildingBase"/>.</param>
    /// <param name="ignore_cost">Whether to ignore the cost of calculating <see cref="UpgradeInfo"/>.</param>
    public void get_upgrade_info(ref UpgradeInfo upgrade_info, int count_desired, bool ignore_cost = false)
    {
        if (upgrade_info == null)
            upgrade_info = new UpgradeInfo();

        // An unbought building can only ever be bought one level at a time, whatever mode was
        // asked for.
        if (!IsPurchased)
            count_desired = 1;

        double total_cost = 0.0d;

        upgrade_info.Count = 0;
        upgrade_info.IsMilestone = false;
        upgrade_info.IsMegaMilestone = false;
        upgrade_info.IsValid = false;

        // A maxed building gets the sentinel cost with Count 0 and IsValid false.
        if (IsMaxed)
        {
            upgrade_info.Cost = s_max_change_data;
            return;
        }

        // Without a base cost the info stays at Count 0 and invalid, with its Cost left as it was.
        if (m_definition_base.CostBase == null)
            return;

        double amount_player = PlayerResourceManager.get_amount(m_definition_base.CostBase.PlayerResourceType);

        switch (count_desired)
        {
            case 1:
                upgrade_info.UpgradeMode = UpgradeMode.One;
                break;

            default:
                upgrade_info.UpgradeMode = UpgradeMode.Max;
                break;
        }

        // Each pass prices the next level, Level + Count, since Count is incremented first.
        for (int i = 0; i < count_desired; i++)
        {
            upgrade_info.Count++;

            double cost = ignore_cost
                ? 0.0d
                : get_upgrade_cost_amount(Level + upgrade_info.Count);

            total_cost += cost;

            // In Max mode the first level is always kept even if unaffordable, so the result shows
            // a real cost; later levels are dropped once the running total exceeds the player's
            // amount.
            if (total_cost > amount_player && upgrade_info.UpgradeMode == UpgradeMode.Max && upgrade_info.Count > 1)
            {
                total_cost -= cost;
                upgrade_info.Count--;
                break;
            }

            // After a mega milestone is found, the remaining levels are still priced but the
            // milestone flags are no longer changed.
            if (upgrade_info.IsMegaMilestone)
                continue;

            // Level + i is the level just before the one being bought, matching the end-of-tier
            // check in get_upgrade_cost_amount.
            if (!upgrade_info.IsMilestone)
                upgrade_info.IsMilestone = m_definition_base.is_end_of_tier(Level + i);

            if (upgrade_info.IsMilestone)
            {
                var target_tier = m_definition_base.get_tier(Level + upgrade_info.Count);
                upgrade_info.IsMegaMilestone = m_definition_base.TiersBase.is_index_valid(target_tier)
                    && m_definition_base.TiersBase[target_tier].IsMegaMilestone;
            }
        }

        // The total is rounded up, e.g. 12.3 becomes 13, so the player never pays less than the
        // fractional sum.
        upgrade_info.Cost = new PlayerResourceChangeData(m_definition_base.CostBase.PlayerResourceType, Math.Ceiling(total_cost));
        // Validity is judged on the unrounded total, so it can be true while the rounded cost is
        // slightly above the player's amount.
        upgrade_info.IsValid = total_cost <= amount_player;
    }

    /// <summary>
    /// Rebuilds a building that has been previously purchased and <see cref="clear()">cleared</see>.
    /// </summary>
    /// <param name="target_level">The desired level to rebuild to.</param>
    public void rebuild(int target_level)
    {
        // Only a cleared building can be rebuilt, and only to a positive level.
        if (Level != 0 || target_level <= 0)
            return;

        Level += target_level;
        m_upgrade_info.Cost = null;
        m_upgrade_info.IsValid = false;
        m_is_unlocked = null;

        update_affecting_advisors();
        set_level_based_values();

        // A building with earlier purchases fires the rebuild event; one never bought before is
        // treated as a first purchase with no upgrade info.
        var num_purchases = Statistics.get_num_purchases(this);

        if (num_purchases > 0 && on_building_rebuild_event != null)
            on_building_rebuild_event(this);

        if (num_purchases == 0 && on_building_purchase_event != null)
            on_building_purchase_event(this, null);
    }

    /// <summary>
    /// Adds listeners.
    /// </summary>
    protected virtual void add_listeners()
    {
        AdvisorManager.on_advisor_activated_event += on_advisor_activated_listener;
        AdvisorBase.on_advisor_count_changed_event += on_advisor_count_changed_listener;
        on_building_purchase_event += on_building_purchase_listener;
        on_building_rebuild_event += on_building_rebuild_listener;
        PerkPrestige.on_perk_activated_event += on_perk_activated_listener;
        PerkPrestige.on_perk_deactivated_event += on_perk_deactivated_listener;
        PlayerResource.on_currency_soft_changed_event += on_currency_soft_changed_listener;
    }

    /// <summary>
    /// Caches save keys.
    /// </summary>
    protected virtual void cache_save_keys(int save_index)
    {
        SaveKeyBase = SAVE_KEY_BUILDING_PREFIX + save_index;
        SaveKeyLevel = SaveKeyBase + SAVE_KEY_LEVEL;
    }

    /// <summary>
    /// Validates the specified <see cref="UpgradeInfo"/>.
    /// </summary>
    /// <param name="upgrade_info">The <see cref="UpgradeInfo"/>.</param>
    /// <returns>The result of the validation.</returns>
    protected virtual bool validate_upgrade(UpgradeInfo upgrade_info)
    {
        // Info that was never filled in, has a zero count or was marked unaffordable is refused
        // before the currency check.
        if (upgrade_info == null || upgrade_info.Count <= 0 || !upgrade_info.IsValid)
            return false;

        // The balance is checked again since currency may have changed after the info was built.
        return PlayerResourceManager.has_amount(upgrade_info.Cost);
    }

    /// <summary>
    /// Whether building is affected by advisor <see cref="AdvisorPerk"/>. Only some perks are supported at this moment by <see cref="BuildingBase"/>.
    /// </summary>
    /// <param name="perk">The advisor <see cref="AdvisorPerk"/></param>
    /// <returns><c>True</c> if building is affected. <c>False</c> otherwise.</returns>
    protected virtual bool is_affected_by_advisor_perk(AdvisorPerk perk)
    {
        if (perk == null)
            return false;

        // An Invalid kingdom on the perk means it applies to every kingdom.
        if (perk.KingdomType != KingdomType.Invalid && perk.KingdomType != KingdomType)
            return false;

        switch (perk.PerkType)
        {
            case PerkType.UpgradeCost:
            case PerkType.MilestoneCost:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Sets level based values.
    /// </summary>
    protected virtual void set_level_based_values()
    {
    }

    /// <summary>
    /// Callback for <see cref="AdvisorManager.on_advisor_activated_event"/>.
    /// </summary>
    protected virtual void on_advisor_activated_listener(LineageType lineage_type, int slot, AdvisorBase new_advisor, AdvisorBase old_advisor)
    {
        if (lineage_type != LineageType)
            return;

        m_is_advisor_dirty = true;
        m_is_coefficient_dirty = true;
    }

    /// <summary>
    /// Callback for <see cref="AdvisorBase.on_advisor_count_changed_event"/>.
    /// </summary>
    protected virtual void on_advisor_count_changed_listener(AdvisorBase advisor, bool is_new_level, bool is_new_unlock, AdvisorSource source)
    {
        if (!is_new_level)
            return;

        m_is_advisor_dirty = true;
        m_is_coefficient_dirty = true;
    }

    /// <summary>
    /// Updates cost coefficients.
    /// </summary>
    protected virtual void update_cost_coefficients()
    {
        m_is_coefficient_dirty = false;
        m_upgrade_info.Cost = null;
        m_upgrade_info.IsValid = false;

        // Coefficients are rebuilt from 1 each time so repeated updates do not compound the
        // reductions.
        m_upgrade_cost_coefficient = 1f;
        m_milestone_cost_coefficient = 1f;

        double perk_value = 0.0d;
        double advisor_value = 0.0d;
        var kingdom_type = KingdomType;
        var franchise = DefinitionBase as BuildingDefinitionFranchise;

        perk_value = PerkManager.get_total_value(PerkType.UpgradeCost, LineageType, kingdom_type, franchise);
        // Only values strictly between 0 and 1 are applied, so a total that would raise the cost
        // or zero it is ignored. Example: perk 0.9 and advisor 0.8 give a coefficient of 0.72.
        if (perk_value > 0.0d && perk_value < 1.0d)
            m_upgrade_cost_coefficient *= perk_value;

        advisor_value = AdvisorManager.get_total_value(PerkType.UpgradeCost, LineageType, kingdom_type, franchise);
        if (advisor_value > 0.0d && advisor_value < 1.0d)
            m_upgrade_cost_coefficient *= advisor_value;

        perk_value = PerkManager.get_total_value(PerkType.MilestoneCost, LineageType, kingdom_type, franchise);
        if (perk_value > 0.0d && perk_value < 1.0d)
            m_milestone_cost_coefficient *= perk_value;

        advisor_value = AdvisorManager.get_total_value(PerkType.MilestoneCost, LineageType, kingdom_type, franchise);
        if (advisor_value > 0.0d && advisor_value < 1.0d)
            m_milestone_cost_coefficient *= advisor_value;
    }

    /// <summary>
    /// Updates properties based on the current <see cref="AffectingAdvisors"/>.
    /// </summary>
    protected virtual void update_advisor_properties()
    {
        IsMilestoneCostBoostedByAdvisor = is_upgrade_cost_boosted_by_advisor(true);
        IsUpgradeCostBoostedByAdvisor = is_upgrade_cost_boosted_by_advisor(false);
    }

    /// <summary>
    /// Updates <see cref="AffectingAdvisors"/>.
    /// </summary>
    protected void update_affecting_advisors()
    {
        m_is_advisor_dirty = false;
        AffectingAdvisors.Clear();

        // Advisors are looked up by slot index 0 to 2, matching the list's initial capacity of 3.
        for (int i = 0; i < 3; i++)
        {
            AdvisorBase active_advisor = AdvisorManager.get_active_advisor(LineageType, i);

            if (active_advisor == null || !active_advisor.Perks.Any(x => is_affected_by_advisor_perk(x)))
                continue;

            AffectingAdvisors.Add(active_advisor);
        }

        update_advisor_properties();
        if(on_building_advisors_changed_event != null)
            on_building_advisors_changed_event(this);
    }

    /// <summary>
    /// Determines if upgrade cost is increased by advisors.
    /// </summary>
    private bool is_upgrade_cost_boosted_by_advisor(bool is_milestone)
    {
        for (int i = 0; i < AffectingAdvisors.Count; i++)
        {
            if (AffectingAdvisors[i] == null)
                continue;

            for (int j = 0; j < AffectingAdvisors[i].Perks.Length; j++)
            {
                var perk = AffectingAdvisors[i].Perks[j];

                if (!is_affected_by_advisor_perk(perk))
                    continue;

                // In milestone mode an upgrade-cost perk also counts, since that reduction applies
                // to milestone levels too.
                if (perk.PerkType == PerkType.UpgradeCost || is_milestone && perk.PerkType == PerkType.MilestoneCost)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gets the cost of an upgrade for the specified level.
    /// </summary>
    /// <param name="target_level">The level.</param>
    /// <returns>The cost.</returns>
    private double get_upgrade_cost_amount(int target_level)
    {
        // Cost grows geometrically: base 10 with coefficient 1.1 gives 10 at level 1 and about
        // 12.1 at level 3.
        double cost = m_definition_base.CostBase.Amount
            * Math.Pow(m_definition_base.UpgradeCoefficient, target_level - 1);

        // The level that follows a tier end is a milestone and takes the milestone multiplier,
        // itself reduced by milestone perks and advisors.
        if (m_definition_base.is_end_of_tier(target_level - 1))
            cost *= m_definition_base.get_milestone_coefficient(target_level) * m_milestone_cost_coefficient;

        cost *= m_upgrade_cost_coefficient;

        return cost;
    }

    /// <summary>
    /// Callback for <see cref="on_building_purchase_event"/>.
    /// </summary>
    private void on_building_purchase_listener(BuildingBase building, UpgradeInfo upgrade_info)
    {
        // Any building's purchase resets this building's unlock cache, because a purchase can
        // unlock other kingdoms.
        m_is_unlocked = null;
    }

    /// <summary>
    /// Callback for <see cref="on_building_rebuild_event"/>.
    /// </summary>
    private void on_building_rebuild_listener(BuildingBase building)
    {
        m_is_unlocked = null;
    }

    /// <summary>
    /// Callback for <see cref="PlayerResource.on_currency_soft_changed_event"/>.
    /// </summary>
    private void on_currency_soft_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
    {
        if (m_upgrade_info.Cost == null || player_resource.PlayerResourceType != CurrencySoftType)
            return;

        // Only the affordability flag is updated; the cost itself stays cached.
        m_upgrade_info.IsValid = player_resource.Amount >= m_upgrade_info.Cost.Amount && !IsMaxed;
    }

    /// <summary>
    /// Callback for <see cref="PerkPrestige.on_perk_activated_event"/>.
    /// </summary>
    private void on_perk_activated_listener(PerkPrestige perk, PerkPrestige.ActivateSource source)
    {
        if (perk.PerkType != PerkType.UpgradeCost && perk.PerkType != PerkType.MilestoneCost)
            return;

        m_is_coefficient_dirty = true;
    }

    /// <summary>
    /// Callback for <see cref="PerkPrestige.on_perk_deactivated_event"/>.
    /// </summary>
    private void on_perk_deactivated_listener(PerkPrestige perk)
    {
        if (perk.PerkType != PerkType.UpgradeCost && perk.PerkType != PerkType.MilestoneCost)
            return;

        m_is_coefficient_dirty = true;
    }

    /// <summary>
    /// Generated by <see cref="BuildingBase"/> when requesting an upgrade.
    /// </summary>
    public class UpgradeInfo
    {
        /// <summary>
        /// The <see cref="UpgradeMode"/> of this upgrade.
        /// </summary>
        public UpgradeMode UpgradeMode { get; set; }

        /// <summary>
        /// The <see cref="PlayerResourceChangeData"/> for this upgrade.
        /// </summary>
        public PlayerResourceChangeData Cost { get; set; }

        /// <summary>
        /// The amount of times to upgrade a <see cref="BuildingBase"/>.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// A flag indicating the upgrade will stop at a <see cref="BuildingDefinitionBase.TierBase.GoalTimer">milestone</see>.
        /// </summary>
        public bool IsMilestone { get; set; }

        /// <summary>
        /// A flag indicating the upgrade will stop at a <see cref="BuildingDefinitionBase.TierBase.GoalTimer">mega milestone</see>.
        /// </summary>
        public bool IsMegaMilestone { get; set; }

        /// <summary>
        /// A flag indicating whether this upgrade can be passed into <see cref="upgrade"/>.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Copies the values from the specified <see cref="UpgradeInfo"/>.
        /// </summary>
        /// <param name="other">The <see cref="UpgradeInfo"/>.</param>
        public void copy(UpgradeInfo other)
        {
            if (other == null)
                return;

            UpgradeMode = other.UpgradeMode;
            Count = other.Count;
            IsMilestone = other.IsMilestone;
            IsMegaMilestone = other.IsMegaMilestone;
            IsValid = other.IsValid;

            // An existing Cost object is reused rather than replaced, so references to it keep
            // seeing the copied values.
            if (other.Cost == null)
                Cost = null;
            else if (Cost == null)
                Cost = new PlayerResourceChangeData(other.Cost.PlayerResourceType, other.Cost.Amount);
            else
                Cost.copy(other.Cost);
        }

        /// <summary>
        /// Determines if the specified <see cref="UpgradeInfo"/> is equal to this.
        /// </summary>
        /// <param name="other">The <see cref="UpgradeInfo"/>.</param>
        /// <returns>The result of the comparison.</returns>
        public bool is_equal(UpgradeInfo other)
        {
            return other != null
                && Cost != null
                && other.Cost != null
                && UpgradeMode == other.UpgradeMode
                && Cost.PlayerResourceType == other.Cost.PlayerResourceType
                && Cost.Amount == other.Cost.Amount
                && Count == other.Count
                && IsMilestone == other.IsMilestone
                && IsMegaMilestone == other.IsMegaMilestone
                && IsValid == other.IsValid;
        }

        /// <summary>
        /// Resets the <see cref="UpgradeInfo"/>.
        /// </summary>
        public void reset(PlayerResourceType player_resource_type)
        {
            UpgradeMode = UpgradeMode.One;
            Count = 0;
            IsMilestone = false;
            IsMegaMilestone = false;
            IsValid = false;

            if (Cost == null)
                Cost = new PlayerResourceChangeData(player_resource_type, -1d);
            else
                Cost.set(player_resource_type, -1d);
        }
    }
}
