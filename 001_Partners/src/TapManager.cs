/*
 * Turns house taps into a smoothed tap income-per-second figure, raises idle and streak-complete
 * events, and manages per-lineage Midas tap tiers and one-time forced critical tap rewards. setup
 * must run first: it parses the tier list, builds the per-lineage save keys that every tier getter
 * indexes, migrates older tier keys, seeds the forced-reward thresholds and starts the polling
 * coroutine. on_house_tap_listener feeds static accumulators, and the coroutine reads them on each
 * tick through calculate_income_per_second. The coroutine also counts down the idle timer that
 * taps and lucky events reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class TapManager : MonoBehaviourSingleton<TapManager>
{
    /// <summary>
    /// One tier parsed from the tier string, holding a whole-number tap multiplier and its price.
    /// </summary>
    private class MidasTier
    {
        public int TapCoefficient { get; set; }
        public int Cost { get; set; }
    }

    public static event Action on_midas_tap_upgraded_event;
    public static event Action on_tap_idle_event;
    public static event Action<double> on_tap_streak_complete_event;

    public static double CriticalTapIncomeCoefficient { get; private set; }
    public static float CriticalTapChance { get; private set; }
    public static double IncomePerSecondNoAdvisors { get; private set; }
    public static double IncomePerSecond { get; private set; }
    public static bool IsSupressed { get; set; }
    public static bool IsTapIdling { get; private set; }
    public static int NumHouseTapsThisSession { get; private set; }
    public static float TapColliderResetDelay { get; private set; }
    /// <summary>
    /// Base 0.02 times the current tier's coefficient: a coefficient of 3 gives 0.06, and a tier
    /// outside the list falls back to 1, giving 0.02.
    /// </summary>
    public static double TapIncomeCoefficient { get { return TAP_INCOME_COEFFICIENT_BASE * MidasTapCoefficient; } }

    public static float CriticalTapPremiumChance
    {
        get
        {
            // Reading this getter has a side effect. The first read after the active lineage's
            // house taps pass the stored threshold sets the saved flag and returns 1, and later
            // reads return the normal chance.
            if (!HasHadForcedCurrencyPremium && Statistics.get_num_taps_house(KingdomManager.ActiveLineage) > NumTapsForcedCurrencyPremium)
            {
                HasHadForcedCurrencyPremium = true;
                return 1;
            }

            float result = Data.m_critical_tap_premium_chance;
            if (QuestManager.is_active(QuestType.PremiumTaps))
            {
                // The quest scales the configured chance by 1.25, so 0.02 becomes 0.025.
                result = result * PREMIUM_TAP_QUEST_COEFFICIENT;
            }
            return result;
        }
    }

    public static float CriticalTapCrateKeyChance
    {
        get
        {
            int num_taps = Statistics.get_num_taps_house(KingdomManager.ActiveLineage);
            // These early exits come before the forced check, so the one-time forced key is never
            // used up while under 50 taps, while Facebook rewards are unavailable or while a lucky
            // event is running.
            if (num_taps < 50 || !FacebookRewardManager.IsAvailable || LuckyEventManager.SecondsRemaining > 0.0)
            {
                return 0;
            }

            if (!HasHadForcedCrateKey && num_taps > NumTapsForcedCrateKey)
            {
                HasHadForcedCrateKey = true;
                return 1;
            }

            return Data.m_critical_tap_crate_key_chance;
        }
    }

    public static float CriticalTapFestivalChance
    {
        get
        {
            if (FestivalManager.FeatureState != FeatureState.Active)
            {
                return 0;
            }

            // Once the player hits the daily tap limit for the active festival currency, the lower
            // configured chance applies instead of zero.
            if (PlayerResourceManager.is_at_daily_limit_tap(FestivalManager.ActiveCurrencyFestival))
            {
                return Data.m_critical_tap_festival_chance_low;
            }

            return Data.m_critical_tap_festival_chance;
        }
    }

    public static float CriticalTapGoldEmpireChance
    {
        get
        {
            if (!GoldEmpireManager.IsAvailable)
            {
                return 0;
            }

            return Data.m_critical_tap_gold_empire_chance;
        }
    }

    /// <summary>
    /// Reads the active lineage's saved tier, which is -1 when nothing has been saved.
    /// </summary>
    public static int MidasTierCurrent { get { return get_midas_tier_current(KingdomManager.ActiveLineage); } }
    /// <summary>
    /// Clamped so it never passes the last tier: with 5 tiers the max is 4, and current 4 gives
    /// next 4.
    /// </summary>
    public static int MidasTierNext { get { return Mathf.Min(MidasTierCurrent + 1, MidasTierMax); } }
    /// <summary>
    /// Is -1 when no tiers were parsed.
    /// </summary>
    public static int MidasTierMax { get { return s_midas_tiers.Count - 1; } }
    public static double MidasTapCoefficient { get { return get_midas_tap_coefficient(MidasTierCurrent); } }
    public static double MidasTapCoefficientNext { get { return get_midas_tap_coefficient(MidasTierNext); } }

    /// <summary>
    /// These four properties are stored in SaveSystem, so forced rewards and their thresholds carry
    /// over between sessions.
    /// </summary>
    public static bool HasHadForcedCurrencyPremium
    {
        get { return SaveSystem.get_bool(SAVE_KEY_FORCED_CURRENCY_PREMIUM); }
        private set { SaveSystem.set_bool(SAVE_KEY_FORCED_CURRENCY_PREMIUM, value); }
    }
    public static int NumTapsForcedCurrencyPremium
    {
        get { return SaveSystem.get_int(SAVE_KEY_NUM_TAPS_FORCED_CURRENCY_PREMIUM); }
        private set { SaveSystem.set_int(SAVE_KEY_NUM_TAPS_FORCED_CURRENCY_PREMIUM, value); }
    }

    public static bool HasHadForcedCrateKey
    {
        get { return SaveSystem.get_bool(SAVE_KEY_FORCED_CRATE_KEY); }
        private set { SaveSystem.set_bool(SAVE_KEY_FORCED_CRATE_KEY, value); }
    }
    public static int NumTapsForcedCrateKey
    {
        get { return SaveSystem.get_int(SAVE_KEY_NUM_TAPS_FORCED_CRATE_KEY); }
        private set { SaveSystem.set_int(SAVE_KEY_NUM_TAPS_FORCED_CRATE_KEY, value); }
    }

    /// <summary>
    /// The coroutine turns these into a per-tick idle decay of exp(-0.1 / 0.2) = exp(-0.5), about
    /// 0.607.
    /// </summary>
    private const double INCOME_PER_SECOND_DECAY_IDLE = 0.2;
    private const float INCOME_PER_SECOND_REFRESH_RATE_ACTIVE = 0.33f;
    private const float INCOME_PER_SECOND_REFRESH_RATE_IDLE = 0.1f;
    private const float PREMIUM_TAP_QUEST_COEFFICIENT = 1.25f;
    private const float TAP_IDLE_DURATION = 60;
    private const float TAP_IDLE_DURATION_LUCKY_EVENT = 1;
    private const double TAP_INCOME_COEFFICIENT_BASE = 0.02;
    private const int NUM_TAPS_FORCED_CRATE_KEY = 500;
    private const int NUM_TAPS_FORCED_CURRENCY_PREMIUM = 1000;
    private const string SAVE_KEY_FORCED_CRATE_KEY = "TapManager::ForcedCrateKey";
    private const string SAVE_KEY_FORCED_CURRENCY_PREMIUM = "TapManager::ForcedCurrencyPremium";
    private const string SAVE_KEY_MIDAS_TIER = "TapManager::MidasTier";
    private const string SAVE_KEY_NUM_TAPS_FORCED_CRATE_KEY = "TapManager::ForcedCrateKeyCount";
    private const string SAVE_KEY_NUM_TAPS_FORCED_CURRENCY_PREMIUM = "TapManager::ForcedCurrencyPremiumCount";

    /// <summary>
    /// Filled in setup with one key per lineage. Tier getters throw on a missing lineage key if
    /// they are called before setup.
    /// </summary>
    private static Dictionary<LineageType, string> s_save_keys_midas_tier = new Dictionary<LineageType, string>(2);
    private static List<MidasTier> s_midas_tiers = new List<MidasTier>();

    /// <summary>
    /// Accumulators for the current tap streak. They are cleared by the idle branch of
    /// calculate_income_per_second and by a lineage change.
    /// </summary>
    private static double s_tap_counter = 0;
    private static double s_tap_idle_decay = 0;
    private static double s_tap_income = 0;
    private static double s_tap_income_no_advisors = 0;
    private static double s_tap_income_peak = 0;
    private static double s_tap_time_first = 0;
    private static double s_tap_time_last = 0;
    /// <summary>
    /// Starts at float.MaxValue so the idle countdown cannot fire before setup calls
    /// set_tap_idle_timer.
    /// </summary>
    private static float s_tap_idle_timer = float.MaxValue;

    /// <summary>
    /// Inspector values read through the singleton's Data in setup and in the chance getters.
    /// </summary>
    [SerializeField] private double m_critical_tap_income_coefficient;
    [SerializeField] private float m_critical_tap_chance;
    [SerializeField] private float m_critical_tap_crate_key_chance;
    [SerializeField] private float m_critical_tap_festival_chance;
    [SerializeField] private float m_critical_tap_festival_chance_low;
    [SerializeField] private float m_critical_tap_gold_empire_chance;
    [SerializeField] private float m_critical_tap_premium_chance;

    /// <summary>
    /// Conditional attributes remove calls to this method unless UNITY_EDITOR or DEBUG is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
    public static void debug_set_midas_tier(LineageType lineage_type, int tier)
    {
        SaveSystem.set_int(s_save_keys_midas_tier[lineage_type], tier);
    }

    public static double get_midas_tap_coefficient(int tier)
    {
        // Only the upper end is clamped, so a tier past the end returns the last tier's
        // coefficient.
        tier = Mathf.Min(tier, MidasTierMax);
        return s_midas_tiers.is_index_valid(tier) ? s_midas_tiers[tier].TapCoefficient : 1;
    }

    public static double get_midas_tap_price(int tier)
    {
        // Unlike the coefficient, the price is not clamped, and an index outside the list costs 0.
        return s_midas_tiers.is_index_valid(tier) ? s_midas_tiers[tier].Cost : 0;
    }

    public static int get_midas_tier_current(LineageType lineage_type)
    {
        // A default of -1 means no tier has been bought for that lineage.
        return SaveSystem.get_int(s_save_keys_midas_tier[lineage_type], -1);
    }

    public static int get_midas_tier_next(LineageType lineage_type)
    {
        return Mathf.Min(get_midas_tier_current(lineage_type) + 1, MidasTierMax);
    }

    public static void increment_midas_tier(LineageType lineage_type)
    {
        int tier = get_midas_tier_current(lineage_type);
        // At the last tier, nothing is saved and no events are raised.
        if (tier >= MidasTierMax)
        {
            return;
        }

        SaveSystem.set_int(s_save_keys_midas_tier[lineage_type], tier + 1);

        // Calling on_tap_idle here sets IsTapIdling and raises on_tap_idle_event, unless
        // suppressed, before the upgrade event fires.
        on_tap_idle();

        if (on_midas_tap_upgraded_event != null)
        {
            on_midas_tap_upgraded_event();
        }
    }

    public static void setup()
    {
        add_listeners();

        // Copies the inspector values into static properties so they can be read without the
        // instance.
        CriticalTapChance = (MonoBehaviourSingleton<TapManager>.Data as TapManager).m_critical_tap_chance;
        CriticalTapIncomeCoefficient = (MonoBehaviourSingleton<TapManager>.Data as TapManager).m_critical_tap_income_coefficient;

        //parse tier string
        string[] tiers = ABVariables.MIDAS_TAP_TIERS.Value.Split('|');
        for (int i = 0; i < tiers.Length; ++i)
        {
            string[] args = tiers[i].Split(' ');
            if (args.Length != 2)
            {
                // Any malformed entry stops parsing. Tiers parsed before it are kept and later
                // ones are dropped, and the rest of setup still runs.
                break;
            }

            int tap_coefficient = 0;
            if (!int.TryParse(args[0], out tap_coefficient))
            {
                break;
            }
            int cost = 0;
            if (!int.TryParse(args[1], out cost))
            {
                break;
            }

            s_midas_tiers.Add(new MidasTier() { TapCoefficient = tap_coefficient, Cost = cost });
        }

        //save keys
        for (int lineage_type_i = 1; lineage_type_i < EnumList.LINEAGE_TYPE.Length; ++lineage_type_i)
        {
            LineageType lineage_type = EnumList.LINEAGE_TYPE[lineage_type_i];
            s_save_keys_midas_tier[lineage_type] = SAVE_KEY_MIDAS_TIER + EnumCache.LINEAGE_TYPE[lineage_type];

            //copy tiers from old save key
            if (lineage_type == LineageType.Earth)
            {
                // Only for Earth, patch_key is asked to copy the older unsuffixed tier key into
                // Earth's suffixed key.
                SaveSystem.patch_key<int>(SAVE_KEY_MIDAS_TIER, s_save_keys_midas_tier[LineageType.Earth], SaveKeyType.Other, SavePatchType.CopyOld);
            }

            //convert from old string based format to current enum based format
            string deprecated_save_key = SAVE_KEY_MIDAS_TIER + EnumCache.DEPRECATED_LINEAGE_TYPE[lineage_type];
            if (!SaveSystem.has_key(deprecated_save_key))
            {
                continue;
            }

            // Merges the old and current tiers: old 2 plus current 1 gives 2 + 1 + 1 = 4. The +1
            // turns the current tier index into a count of bought tiers.
            int calculated_tap_tier = SaveSystem.get_int(deprecated_save_key);
            if (SaveSystem.has_key(s_save_keys_midas_tier[lineage_type]))
            {
                calculated_tap_tier += SaveSystem.get_int(s_save_keys_midas_tier[lineage_type]) + 1;
            }

            //if calculated_tap_tier is invalid (greater than the length of s_midas_tiers), calculate the amount premium currency refunded for each calculated_tap_tier over the max amount allowed
            int index_over_max_tap_tier = calculated_tap_tier - s_midas_tiers.Count;
            if (index_over_max_tap_tier > 0)
            {
                //cap calculated_tap_tier at the number of tiers
                calculated_tap_tier = s_midas_tiers.Count;

                //give an amount of premium currency equal to the total cost of upgrading the excess tap tiers
                double refund_gem_amount = get_midas_tap_price(s_midas_tiers.Count - 1) * index_over_max_tap_tier;
                PlayerResourceManager.add_amount(PlayerResourceType.CurrencyPremium, refund_gem_amount, PlayerResourceSource.Patch);
            }

            //output data to list
            SaveSystem.set_int(s_save_keys_midas_tier[lineage_type], calculated_tap_tier);
            // Deleting the deprecated key makes this migration run at most once per lineage.
            SaveSystem.delete_key(deprecated_save_key);
        }

        //forced currency premium and crate key
        if (!SaveSystem.has_key(SAVE_KEY_NUM_TAPS_FORCED_CURRENCY_PREMIUM))
        {
            reset_forced_currency_premium();
        }

        if (!SaveSystem.has_key(SAVE_KEY_NUM_TAPS_FORCED_CRATE_KEY))
        {
            NumTapsForcedCrateKey = Statistics.get_num_taps_house(KingdomManager.ActiveLineage) + NUM_TAPS_FORCED_CRATE_KEY;
        }

        // Replaces the float.MaxValue sentinel, which starts the real idle countdown.
        set_tap_idle_timer();

        // Runs on the singleton instance for the rest of its life, because the loop never exits.
        MonoBehaviourSingleton<TapManager>.start_coroutine(income_per_second_coroutine());
    }

    public override void editor_validate()
    {
    }

    #region Private

    private static void add_listeners()
    {
        BuildingHouse.on_house_tap_event += on_house_tap_listener;
        KingdomManager.on_lineage_changed_event += on_lineage_changed_listener;
        LuckyEventManager.on_lucky_event_accepted_event += on_lucky_event_accepted_listener;
        LuckyEventManager.on_lucky_event_complete_event += on_lucky_event_complete_listener;
        SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
    }

    private static void on_lineage_changed_listener(LineageType previous_lineage_type, LineageType new_lineage_type)
    {
        // Clears the streak totals, the peak and both published rates, so the new lineage starts
        // from zero. The streak timestamps are kept.
        s_tap_counter = s_tap_income = s_tap_income_no_advisors = s_tap_income_peak = IncomePerSecond = IncomePerSecondNoAdvisors = 0;
    }

    public static void reset_forced_currency_premium()
    {
        HasHadForcedCurrencyPremium = false;
        NumTapsForcedCurrencyPremium = Statistics.get_num_taps_house(KingdomManager.ActiveLineage) + NUM_TAPS_FORCED_CURRENCY_PREMIUM;
    }

    /// <summary>
    /// The countdown is 60 seconds normally and 1 second during a TapIncome or TapCrit lucky event.
    /// </summary>
    private static void set_tap_idle_timer()
    {
        s_tap_idle_timer = TAP_IDLE_DURATION;
        if (LuckyEventManager.CurrentLuckyEventType == LuckyEventType.TapIncome || LuckyEventManager.CurrentLuckyEventType == LuckyEventType.TapCrit)
        {
            s_tap_idle_timer = TAP_IDLE_DURATION_LUCKY_EVENT;
        }
    }

    private static void on_tap_idle()
    {
        //stop idling if tap idle is supressed
        if (TapManager.IsSupressed)
        {
            IsTapIdling = false;
            set_tap_idle_timer();
            return;
        }

        IsTapIdling = true;
        if (on_tap_idle_event != null)
        {
            on_tap_idle_event();
        }
    }

    /// <summary>
    /// There are three cases. Idle: decay both rates by about 0.607 per tick and clear the streak.
    /// One tap so far: the rate equals that tap's income. More taps: income divided by the span
    /// from first to last tap, but only once that span is over 1 second. For example, 300 over 1.5
    /// s gives 200/s.
    /// </summary>
    private static void calculate_income_per_second(bool is_idle)
    {
        if (is_idle)
        {
            IncomePerSecond *= s_tap_idle_decay;
            IncomePerSecondNoAdvisors *= s_tap_idle_decay;

            s_tap_counter = s_tap_income = s_tap_income_no_advisors = 0;
        }
        else if (s_tap_counter == 1)
        {
            IncomePerSecond = s_tap_income;
            IncomePerSecondNoAdvisors = s_tap_income_no_advisors;
            s_tap_income_peak = Math.Max(s_tap_income_peak, IncomePerSecond);
        }
        else
        {
            double delay = s_tap_time_last - s_tap_time_first;
            if (delay > 1)
            {
                IncomePerSecond = s_tap_income / delay;
                IncomePerSecondNoAdvisors = s_tap_income_no_advisors / delay;
                s_tap_income_peak = Math.Max(s_tap_income_peak, IncomePerSecond);
            }
        }

        // Rates below 0.01% of building income are floored to zero, which ends the idle decay.
        // With buildings at 1,000,000/s, anything under 100 is zeroed.
        if (IncomePerSecond < BuildingManager.IncomePerSecond * 0.0001)
        {
            IncomePerSecond = 0;
        }

        if (IncomePerSecondNoAdvisors < BuildingManager.IncomePerSecondNoAdvisors * 0.0001)
        {
            IncomePerSecondNoAdvisors = 0;
        }

        // The streak-complete event fires only once the counter is back to 0 after the idle branch
        // and a positive peak exists. Resetting the peak makes it fire once per streak.
        if (s_tap_income_peak <= 0 || s_tap_counter > 0)
        {
            return;
        }

        if (on_tap_streak_complete_event != null)
        {
            on_tap_streak_complete_event(s_tap_income_peak);
        }
        s_tap_income_peak = 0;
    }

    #endregion

    #region Coroutines

    private static IEnumerator income_per_second_coroutine()
    {
        s_tap_idle_decay = Math.Exp(-INCOME_PER_SECOND_REFRESH_RATE_IDLE / INCOME_PER_SECOND_DECAY_IDLE);
        WaitForSeconds wait_for_active = new WaitForSeconds(INCOME_PER_SECOND_REFRESH_RATE_ACTIVE);
        WaitForSeconds wait_for_idle = new WaitForSeconds(INCOME_PER_SECOND_REFRESH_RATE_IDLE);

        while (true)
        {
            // A tick counts as idle when more than 0.33 s have passed since the last soft-currency
            // tap.
            double delay = Main.CurrentTime - s_tap_time_last;
            bool is_idle = delay > INCOME_PER_SECOND_REFRESH_RATE_ACTIVE;
            float refresh_delay = is_idle ? INCOME_PER_SECOND_REFRESH_RATE_IDLE : INCOME_PER_SECOND_REFRESH_RATE_ACTIVE;

            // Skips the calculation when every total and rate is at or below 1, so nothing is done
            // while income is at rest.
            if (s_tap_income > 1 || IncomePerSecond > 1 || s_tap_income_no_advisors > 1 || IncomePerSecondNoAdvisors > 1)
            {
                calculate_income_per_second(is_idle);
            }

            // Subtracts the same interval this tick is about to wait, so the countdown follows
            // wall time at either refresh rate.
            s_tap_idle_timer -= refresh_delay;
            if (s_tap_idle_timer <= 0)
            {
                on_tap_idle();
            }

            yield return is_idle ? wait_for_idle : wait_for_active;
        }
    }

    #endregion

    #region Listeners

    private static void on_house_tap_listener(BuildingHouse.TapInfo tap_info)
    {
        // Only soft-currency taps feed the income streak. Every tap counts toward the session
        // total and resets idling.
        if (PlayerResourceManager.is_currency_soft(tap_info.PlayerResourceType))
        {
            s_tap_time_last = Main.CurrentTime;
            ++s_tap_counter;
            if (s_tap_counter == 1)
            {
                s_tap_time_first = s_tap_time_last;
            }
            s_tap_income += tap_info.Amount;

            // The no-advisor total includes only taps that advisors did not affect.
            if (!tap_info.IsAffectedByAdvisors)
            {
                s_tap_income_no_advisors += tap_info.Amount;
            }
        }

        ++NumHouseTapsThisSession;
        IsTapIdling = false;
        set_tap_idle_timer();
    }

    private static void on_lucky_event_accepted_listener(LuckyEvent lucky_event)
    {
        // Accepting a tap lucky event marks tapping as idle right away.
        if (lucky_event.LuckyEventType == LuckyEventType.TapIncome || lucky_event.LuckyEventType == LuckyEventType.TapCrit)
        {
            on_tap_idle();
        }
    }

    private static void on_lucky_event_complete_listener(LuckyEventTimedEffect luck_event_effect)
    {
        if (luck_event_effect.LuckyEventType == LuckyEventType.TapIncome || luck_event_effect.LuckyEventType == LuckyEventType.TapCrit)
        {
            // Restarts the countdown using whichever duration set_tap_idle_timer chooses at that
            // moment.
            set_tap_idle_timer();
        }
    }

    private static void on_application_resume_listener(bool is_new_session_on_return)
    {
        // The per-session tap count resets only when the resume starts a new session.
        if (is_new_session_on_return)
        {
            NumHouseTapsThisSession = 0;
        }
    }

    #endregion
}
