/*
 * Tracks the player's saved level and runs prestige: it works out the prestige payout, the soft
 * currency needed to reach a target payout, and whether prestiging now is premature. setup
 * subscribes to advisor, perk and building events and caches a per-lineage income coefficient;
 * get_prestige_income_bonus reads that cache, and it is recomputed whenever advisors or perks
 * change. perform_prestige starts a coroutine that raises the start event and adds the payout. On
 * reset it also rebases soft currency and clears buildings, and it ends by raising the complete
 * event with the payout. Level is read from and written to SaveSystem, and it is only ever raised,
 * by setup and by franchise milestone upgrades.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlayerManager : MonoBehaviourSingleton<PlayerManager>
{
    // PUBLIC DATA TYPES        =============================================================================
    public const string SAVE_KEY_LEVEL = "Player::Level";

    // delay between ui and prestige event
    const float PRESTIGE_EVENT_DELAY = 3f;
    /// <summary>
    /// Used by calculate_prestige_franchise_bonus: each purchased franchise adds max(1, ceil((tier
    /// + 1) / 10)), so tier 14 adds ceil(1.5) = 2 and tier 3 adds 1.
    /// </summary>
    const float PRESTIGE_FRANCHISE_DENOMINATOR = 10f;
    /// <summary>
    /// One static instance is shared by every prestige coroutine; only the reset branch waits on
    /// it.
    /// </summary>
    static readonly YieldInstruction WAIT_FOR_PRESTIGE_EVENT = new WaitForSeconds(PRESTIGE_EVENT_DELAY);

    // PUBLIC EVENTS            =============================================================================
    public static event Action on_player_level_changed_event = null;
    public static event Action<bool> on_player_prestige_start_event = null;
    public static event Action<bool, PlayerResourceChangeData> on_player_prestige_complete_event = null;
    public static event Action<LineageType> on_prestige_income_coefficient_changed_event = null;

    // PUBLIC PROPERTIES        =============================================================================
    public static bool IsPrestigeOccuring { get; private set; } = false;
    public static int Level
    {
        // Values not above the stored level are dropped, so the saved level can never go down; the
        // getter rereads SaveSystem each time and defaults to 0.
        private set
        {
            if (value > Level)
                SaveSystem.set_int(SAVE_KEY_LEVEL, value);
        }
        get { return SaveSystem.get_int(SAVE_KEY_LEVEL, 0); }
    }

    /// <summary>
    /// If the player holds at least one prestige token, the price is that token. Otherwise it is a
    /// premium currency price per active lineage, built from SHOP_PRESTIGE_PRICE the first time
    /// that lineage asks. After that the cached entry is returned instead of rereading the value.
    /// </summary>
    public static PlayerResourceChangeData PremiumPrestigePrice
    {
        get
        {
            if (PlayerResourceManager.has_amount(s_prestige_without_reset))
                return s_prestige_without_reset;

            LineageType active_lineage = KingdomManager.ActiveLineage;
            if (! s_prestige_premium_currency_price.ContainsKey(active_lineage))
                s_prestige_premium_currency_price[active_lineage] = new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, ABVariables.SHOP_PRESTIGE_PRICE.Value);
            return s_prestige_premium_currency_price[active_lineage];
        }
    }
    // PRIVATE/PROTECTED MEMBERS         =============================================================================
    static Dictionary<LineageType, PlayerResourceChangeData> s_prestige_premium_currency_price = new Dictionary<LineageType, PlayerResourceChangeData>();
    /// <summary>
    /// Filled only by update_prestige_income_coefficients and indexed directly by
    /// get_prestige_income_bonus, so setup must run before any income bonus is requested, or the
    /// lookup throws KeyNotFoundException.
    /// </summary>
    static Dictionary<LineageType, double> s_prestige_income_coefficients = new Dictionary<LineageType, double>();
    static PlayerResourceChangeData s_prestige_without_reset = new PlayerResourceChangeData(PlayerResourceType.TokenPrestige, 1.0);

    // UNITY/C# OVERRIDES        =============================================================================
    // PUBLIC METHODS            =============================================================================
    public static void setup()
    {
        add_listeners();
        // Coefficients are computed before anything can ask for an income bonus.
        update_prestige_income_coefficients();

        // Check if we already hit level milestones and therefore need to increase our hired level that we receive upon hire
        int max_earth_tier = Statistics.get_max_franchise_tier(LineageType.Earth);
        // Level is brought up to at least the highest Earth franchise tier plus one; with a max
        // tier of 4, Level becomes 5.
        if (Level < max_earth_tier + 1)
            Level = max_earth_tier + 1;
    }

    public static double calculate_soft_currency_amount_start_after_prestige(LineageType lineage_type)
    {
        double prestige_amount = PlayerResourceManager.get_amount(KingdomManager.CURRENCY_PRESTIGE[lineage_type]);
        double soft_amount = PlayerResourceManager.get_amount_start(KingdomManager.CURRENCY_SOFT[lineage_type]);
        // Start amount is scaled by (1 + held prestige × coefficient): with a start of 100, 50
        // prestige and a coefficient of 0.01, this gives 100 + 100 × 50 × 0.01 = 150. Because of
        // this, the payout must already be in the inventory before this runs.
        soft_amount += soft_amount * prestige_amount * ABVariables.PRESTIGE_CURRENCY_SOFT_COEFFICIENT[(int)lineage_type].Value;

        if (lineage_type == LineageType.Earth)
            soft_amount += ABVariables.PRESTIGE_BONUS_CURRENCY_SOFT.Value;

        return soft_amount;
    }

    public static double get_min_currency_prestige(LineageType lineage_type = LineageType.Invalid)
    {
        if (lineage_type == LineageType.Invalid)
            lineage_type = KingdomManager.ActiveLineage;

        // Invalid is the default and means the active lineage, as in the other query methods.
        return GameHelperTycoon.get_float(ABVariables.RESTIGE_MINIMUM_AMOUNT, lineage_type);
    }

    public static double get_potential_currency_prestige(LineageType lineage_type = LineageType.Invalid
        , bool include_perks_advisor = true
        , bool include_perks_prestige = true
        , bool include_vip_bonus = true
        , bool include_franchise_bonus = true)
    {
        if (lineage_type == LineageType.Invalid)
            lineage_type = KingdomManager.ActiveLineage;

        double soft_amount = PlayerResourceManager.get_amount_since_prestige(KingdomManager.CURRENCY_SOFT[lineage_type]);
        double prestige_amount = PlayerResourceManager.get_amount(KingdomManager.CURRENCY_PRESTIGE[lineage_type]);
        double total_franchise_bonus = include_franchise_bonus ? calculate_prestige_franchise_bonus() : 0;
        double divisor = Math.Pow(10, ABVariables.PRESTIGE_EARNED_EXPONENT[(int)lineage_type].Value);
        double root = 1.0 / ABVariables.PRESTIGE_EARNED_ROOT[(int)lineage_type].Value;
        // Base payout = coefficient × (soft earned since prestige / 10^exponent)^(1/root). With
        // coefficient 1, exponent 6, root 2 and 4e6 soft, that is (4)^(0.5) = 2. The reduction
        // then subtracts held prestige × reduction coefficient, so larger holdings shrink the
        // payout.
        double total = ABVariables.PRESTIGE_EARNED_COEFFICIENT[(int)lineage_type].Value * Math.Pow(soft_amount / divisor, root);
        total -= prestige_amount * ABVariables.PRESTIGE_EARNED_REDUCTION_COEFFICIENT[(int)lineage_type].Value;

        // A non-positive base returns only the franchise bonus, skipping every multiplier,
        // flooring and capping.
        if (total <= 0)
            return total_franchise_bonus;

        if (include_perks_prestige)
        {
            double perk_modifier = PerkManager.get_total_value(PerkType.PrestigePotency, lineage_type);
            if (perk_modifier > double.Epsilon)
            {
                // The perk value is used directly as a multiplier, while the advisor value below
                // is applied as (value + 1); each is skipped unless it is positive.
                total *= perk_modifier;
            }
        }

        if (include_perks_advisor)
        {
            double advisor_modifier = AdvisorManager.get_total_value(PerkType.PrestigePotency, lineage_type);
            if (advisor_modifier > double.Epsilon)
            {
                total *= advisor_modifier + 1;
            }
        }

        if (include_vip_bonus)
        {
            total += total * VIPManager.CoefficientCurrencyPrestige;

            // On overflow this returns the cap minus held prestige, so adding the payout to the
            // holdings lands at 1e308; the franchise bonus and flooring are skipped.
            if (total >= 1e+308)
                return 1e+308 - prestige_amount;
        }

        total += total_franchise_bonus;
        // The payout is a whole number: the total is floored, then capped at 1e308.
        return Math.Min(Math.Floor(total), 1e+308);
    }

    public static double get_prestige_income_bonus(LineageType lineage_type)
    {
        PlayerResourceType prestige_currency_type = KingdomManager.CURRENCY_PRESTIGE[lineage_type];

        // The ceiling assures that the prestige bonus is never lower than if we were to round up to an integer value first
        double prestige_currency_amount = Math.Ceiling(PlayerResourceManager.get_amount(prestige_currency_type));

        return get_prestige_income_bonus(lineage_type, prestige_currency_amount);
    }

    public static double get_prestige_income_bonus(LineageType lineage_type, double prestige_currency_amount)
    {
        // Bonus is the cached coefficient times the amount, capped at 1e306.
        return Math.Min(s_prestige_income_coefficients[lineage_type] * prestige_currency_amount, 1e+306);
    }

    public static double get_required_currency_soft_for_prestige(double desired_prestige, LineageType lineage_type)
    {
        double soft_amount = PlayerResourceManager.get_amount_since_prestige(KingdomManager.CURRENCY_SOFT[lineage_type]);
        double prestige_amount = PlayerResourceManager.get_amount(KingdomManager.CURRENCY_PRESTIGE[lineage_type]);
        double divisor = Math.Pow(10, ABVariables.PRESTIGE_EARNED_EXPONENT[(int)lineage_type].Value);
        double root = 1.0 / ABVariables.PRESTIGE_EARNED_ROOT[(int)lineage_type].Value;
        // Inverts the base payout formula: required = 10^exponent × ((desired + held × reduction)
        // / coefficient)^root. Here 1 / root restores the original root. With desired 2, nothing
        // held, coefficient 1, exponent 6 and root 2, that is 1e6 × 4 = 4e6. Perks, advisors, VIP
        // and franchise bonuses are not included.
        double required_soft = divisor * Math.Pow((desired_prestige + (prestige_amount * ABVariables.PRESTIGE_EARNED_REDUCTION_COEFFICIENT[(int)lineage_type].Value)) / ABVariables.PRESTIGE_EARNED_COEFFICIENT[(int)lineage_type].Value, 1 / root);
        required_soft -= soft_amount;
        // Soft already earned since the last prestige is subtracted, clamped at 0 once the target
        // is reachable.
        return Math.Max(required_soft, 0.0);
    }

    public static bool is_prestige_available(LineageType lineage_type, int stat_requirement = 0)
    {
        // Both checks exclude the franchise bonus, so franchises alone cannot make prestige
        // available; stat_requirement gates on how many prestiges this lineage has done.
        return Statistics.get_num_prestiges(lineage_type) >= stat_requirement
            && PlayerManager.get_potential_currency_prestige(lineage_type, true, true, true, false) >= PlayerManager.get_min_currency_prestige(lineage_type);
    }

    public static bool is_prestige_premature(LineageType lineage_type = LineageType.Invalid, double suggested_coefficient = 1.0)
    {
        if (lineage_type == LineageType.Invalid)
            lineage_type = KingdomManager.ActiveLineage;

        bool is_amount_too_low;
        bool increment_cost_too_high;

        double prestige_amount = PlayerResourceManager.get_amount(KingdomManager.CURRENCY_PRESTIGE[lineage_type]);
        double potential_prestige = PlayerManager.get_potential_currency_prestige(lineage_type, true, true, true, false);
        // Too low means below the suggested amount (held × PRESTIGE_SUGGESTED_AMOUNT ×
        // suggested_coefficient) or below the minimum. With 100 held and a suggested amount of
        // 0.5, anything under 50 is premature.
        is_amount_too_low = potential_prestige <
                            (prestige_amount * ABVariables.PRESTIGE_SUGGESTED_AMOUNT.Value * suggested_coefficient) ||
                            potential_prestige < PlayerManager.get_min_currency_prestige(lineage_type);

        // The cost check is skipped until the first Earth prestige, whatever lineage is being
        // asked about.
        if (Statistics.get_num_prestiges(LineageType.Earth) == 0)
            increment_cost_too_high = false;
        else
        {
            // Compares the cost of buying every perk one more level, with held plus potential
            // currency in hand, against the potential payout alone.
            double double_check_after_cost = PerkManager.calculate_cost_purchase_all_plus_one(KingdomManager.CURRENCY_PRESTIGE[lineage_type], prestige_amount + potential_prestige);
            increment_cost_too_high = double_check_after_cost > potential_prestige;
        }

        return is_amount_too_low || increment_cost_too_high;
    }

    public static double get_suggested_prestige(LineageType lineage_type = LineageType.Invalid, double suggested_coefficient = 1.0)
    {
        if (lineage_type == LineageType.Invalid)
            lineage_type = KingdomManager.ActiveLineage;

        double prestige_amount = PlayerResourceManager.get_amount(KingdomManager.CURRENCY_PRESTIGE[lineage_type]);

        // Suggestion is the larger of the scaled holdings and the minimum, matching the threshold
        // used by is_prestige_premature.
        return Math.Max(prestige_amount * ABVariables.PRESTIGE_SUGGESTED_AMOUNT.Value * suggested_coefficient
            , get_min_currency_prestige(lineage_type));
    }

    public static void perform_prestige(bool reset)
    {
        // Returns at once; the prestige completes frames later, when
        // on_player_prestige_complete_event fires.
        start_coroutine(perform_prestige_coroutine(reset));
    }

    public override void editor_validate()
    {
        return;
    }

    // PRIVATE METHODS           =============================================================================
    static void add_listeners()
    {
        AdvisorManager.on_advisor_activated_event += on_advisor_activated_listener;
        AdvisorBase.on_advisor_count_changed_event += on_advisor_count_changed_listener;
        BuildingBase.on_building_upgraded_event += on_building_upgraded_listener;
        PerkPrestige.on_perk_activated_event += on_perk_activated_listener;
        PerkPrestige.on_perk_deactivated_event += on_perk_deactivated_listener;
    }

    static double calculate_prestige_franchise_bonus()
    {
        // Sums purchased franchises across every kingdom of the active lineage, whatever lineage
        // the caller passed to get_potential_currency_prestige.
        List<KingdomType> lineages = KingdomManager.KINGDOMS[KingdomManager.ActiveLineage];
        double cached_total = 0;
        for (int l = 0; l < lineages.Count; l++)
        {
            List<BuildingFranchise> franchises = BuildingManager.get_franchises(lineages[l]);
            for (int b = 0; b < franchises.Count; b++)
            {
                BuildingFranchise franchise = franchises[b];
                if (! franchise.IsPurchased)
                    continue;
                
                cached_total += Math.Max(1
                                        , Math.Ceiling((franchise.Tier + 1) / PRESTIGE_FRANCHISE_DENOMINATOR));
            }
        }

        return cached_total;
    }

    static double exchange_currencies_for_prestige(bool reset)
    {
        LineageType lineage = KingdomManager.ActiveLineage;
        PlayerResourceType currency_prestige_type = KingdomManager.ActiveCurrencyPrestige;
        // Uses the active lineage with every bonus included, franchise bonus too, unlike the
        // availability checks.
        double currency_prestige = get_potential_currency_prestige();

        // Immediately add payout to inventory so it is included in the soft currency start amount
        PlayerResourceManager.add_amount(currency_prestige_type, currency_prestige, PlayerResourceSource.Prestige);

        if (reset)
        {
            PlayerResourceType currency_soft_type = KingdomManager.CURRENCY_SOFT[lineage];
            // Must be called AFTER adding prestige payout so that the payout is included
            double soft_amount = calculate_soft_currency_amount_start_after_prestige(lineage);;
            PlayerResourceManager.set_amount(currency_soft_type, soft_amount, PlayerResourceSource.Prestige);
        }

        return currency_prestige;
    }

    static void update_prestige_income_coefficients()
    {
        // Starts at index 1, so the first entry of LINEAGE_TYPE never gets a coefficient.
        for (int l = 1; l < EnumList.LINEAGE_TYPE.Length; l++)
        {
            LineageType lineage = EnumList.LINEAGE_TYPE[l];
            double advisor_multiplier = AdvisorManager.get_total_value(PerkType.CurrencyPrestigePotency, lineage);
            double perk_multiplier = PerkManager.get_total_value(PerkType.CurrencyPrestigePotency, lineage);
            // Advisor and perk values are added to the base coefficient, not multiplied.
            double new_income_coefficient = ABVariables.PRESTIGE_INCOME_COEFFICIENT[(int)lineage].Value + advisor_multiplier + perk_multiplier;
            // The event fires only when a lineage's coefficient is set for the first time or
            // actually changes.
            if (s_prestige_income_coefficients.ContainsKey(lineage) && s_prestige_income_coefficients[lineage] == new_income_coefficient)
                continue;

            s_prestige_income_coefficients[lineage] = new_income_coefficient;
            if (on_prestige_income_coefficient_changed_event != null)
                on_prestige_income_coefficient_changed_event(lineage);
        }
    }
    // COROUTINES                =============================================================================
    // does prestige, then activates things based on if the reset happened or not
    static IEnumerator perform_prestige_coroutine(bool reset)
    {
        // Listeners get the start event before IsPrestigeOccuring becomes true.
        if (on_player_prestige_start_event != null)
            on_player_prestige_start_event(reset);

        // The flag stays true across every yield below and is cleared only just before the
        // complete event.
        IsPrestigeOccuring = true;
        SoundManager.play_sound(SoundType.EventActivateBizbots);

        // Do this first so that buildings aren't running enabled that you don't need
        if (reset)
            yield return start_coroutine(UIManager.scroll_to_beginning(PRESTIGE_EVENT_DELAY));

        // Need to grab these before the prestige payout is added which will throw off the change data
        PlayerResourceType currency_prestige_type = KingdomManager.ActiveCurrencyPrestige;
        // Runs after the optional scroll, so the payout and soft reset happen once the view is
        // back at the beginning.
        double currency_prestige = exchange_currencies_for_prestige(reset);
        // intentionally dupe this merge because I need to create an exact copy for notification manager to prevent data overwrite from other sources
        PlayerResourceChangeData currency_prestige_delta = new PlayerResourceChangeData(currency_prestige_type, currency_prestige);

        if (reset)
        {
            // Buildings are cleared only on reset, after the payout has been computed from the
            // current state.
            BuildingManager.clear_buildings(KingdomManager.ActiveLineage);

            yield return GameHelperTycoon.WAIT_FOR_DECISECOND;

            SoundManager.play_sound(SoundType.EventPrestigeChoir);

            yield return WAIT_FOR_PRESTIGE_EVENT;
        }

        // Waiting one more frame means a non-reset prestige also completes on a later frame than
        // it started.
        yield return null;

        IsPrestigeOccuring = false;
        // Listeners receive the separately built delta carrying the type and amount captured
        // above.
        if (on_player_prestige_complete_event != null)
            on_player_prestige_complete_event(reset, currency_prestige_delta);
    }

    // LISTENERS                 =============================================================================
    static void on_advisor_activated_listener(LineageType lineage_type, int slot, AdvisorBase new_advisor, AdvisorBase old_advisor)
    {
        // Any advisor slot change can alter advisor values, so all lineages are recomputed.
        update_prestige_income_coefficients();
    }

    static void on_advisor_count_changed_listener(AdvisorBase advisor, bool is_new_level, bool is_new_unlock, AdvisorSource source)
    {
        // Unlocks without a new level don't trigger a recompute.
        if (is_new_level)
            update_prestige_income_coefficients();
    }

    static void on_building_upgraded_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
    {
        // Only franchise upgrades that hit a milestone can raise the level.
        if (building.BuildingType != BuildingType.Franchise || ! upgrade_info.IsMilestone)
            return;

        BuildingFranchise franchise = building as BuildingFranchise;
        // The level is the franchise type's enum value plus tier plus one; type 2 at tier 3 gives
        // 6.
        int level = (int)franchise.FranchiseType + franchise.Tier + 1;
        // The event is raised only when the level actually rises, matching the setter's own guard.
        if (level <= Level)
            return;

        Level = level;
        if (on_player_level_changed_event != null)
            on_player_level_changed_event();
    }

    static void on_perk_activated_listener(PerkPrestige perk, PerkPrestige.ActivateSource source)
    {
        // Perk activation can change CurrencyPrestigePotency, so coefficients are refreshed.
        update_prestige_income_coefficients();
    }

    static void on_perk_deactivated_listener(PerkPrestige perk)
    {
        // Deactivation is handled the same way, so a removed perk's bonus leaves the cached
        // coefficients.
        update_prestige_income_coefficients();
    }
}
