/*
 * Runs the lucky event cycle: a persisted next-event time is watched by a coroutine that polls
 * twice a second, and when the time is reached an event is chosen and offered through
 * on_lucky_event_available_event. The offered event is a forced cached definition if one is set,
 * else a fixed first-event list entry while on Earth, else a weighted random pick. The offer then
 * ends with accept_lucky_event or expire_lucky_event, and both call schedule_next_event. That
 * method moves the cooldown tier up or down depending on how long the player took to respond, then
 * restarts the coroutine. Counters for declines, expirations and the video cooldown live in
 * SaveSystem, so they carry over between sessions. setup must run before start_timer, because
 * start_timer and schedule_next_event index the cooldown tiers that setup parses.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class LuckyEventManager : MonoBehaviourSingleton<LuckyEventManager>
{
    #region define
    #region constants
    // Cooldown tier is selected by randomly choosing from within the range of the cooldown tier.
    /// <summary>
    /// A coefficient applied to positive lucky event values if event is doubled via incentivized.
    /// </summary>
    public const double INCENTIVIZED_COEFFICIENT = 2f;
    /// <summary>
    /// Sets the polling interval of timer_coroutine, so an expiry or a trigger can be noticed up to
    /// half a second late.
    /// </summary>
    private const float POLL_RATE = 0.5f;

    // These are used to keep track of down the bonus doubling incentivized cooldown.
    private const string SAVE_KEY_DECLINE_COUNTER = "LuckyEventManager::DeclineCounter";
    private const string SAVE_KEY_DECLINE_SESSION = "LuckyEventManager::DeclineSession";
    private const string SAVE_KEY_DECLINE_SESSION_COUNTER = "LuckyEventManager::DeclineSessionCounter";
    private const string SAVE_KEY_EXPIRED_COUNTER = "LuckyEventManager::ExpiredCounter";
    private const string SAVE_KEY_EXPIRED_SESSION = "LuckyEventManager::ExpiredSession";
    private const string SAVE_KEY_EXPIRED_SESSION_COUNTER = "LuckyEventManager::ExpiredSessionCounter";
    private const string SAVE_KEY_COOLDOWN_TIER = "LuckyEventManager::CooldownTier";
    private const string SAVE_KEY_INCENT_COOLDOWN = "LuckyEventManager::IncentCooldown";
    private const string SAVE_KEY_REWARD_MULTIPLIER = "LuckyEventManager::RewardMultiplier";
    /// <summary>
    /// Holds an absolute time on the Main.CurrentTime scale. Before that time it is when the next
    /// event is due; after it, SecondsSinceCurrentEvent uses it to measure how long the offer has
    /// been waiting.
    /// </summary>
    private const string SAVE_KEY_TIME_NEXT_EVENT = "LuckyEventManager::DateNextEvent";

    /// <summary>
    /// The value is in seconds. A franchise upgrade fires the next event at once when that event is
    /// due within 10 seconds; with 30 seconds left, the upgrade does nothing.
    /// </summary>
    private const double THRESHOLD_BUILDING_UPGRADE = 10f;
    /// <summary>
    /// Premium doubling opens after 3 declined video offers in total, or after declines in 2
    /// back-to-back sessions.
    /// </summary>
    private const int THRESHOLD_DECLINE_INCENT = 3;
    private const int THRESHOLD_DECLINE_SESSIONS = 2;
    #endregion

    #region editor
    ////////
    // Editor
    ////////
    [SerializeField]
    private LuckyEventDefinition[] m_lucky_event_effects_default;
    [SerializeField]
    private LuckyEventDefinition[] m_lucky_event_effects_non_converter;
    #endregion

    #region events
    ////////
    // Action
    ////////
    public static event System.Action<LuckyEvent> on_lucky_event_available_event;
    public static event System.Action<LuckyEvent> on_lucky_event_accepted_event;
    public static event System.Action<LuckyEventTimedEffect> on_lucky_event_complete_event;
    public static event System.Action<LuckyEvent> on_lucky_event_expired_event;
    #endregion

    #region public
    /// <summary>
    /// Is non-null only while a timed effect runs. It is set in accept_lucky_event and cleared in
    /// complete_lucky_event.
    /// </summary>
    public static LuckyEventTimedEffect CurrentTimedEvent { get; private set; }
    /// <summary>
    /// Holds the offered event until it is accepted or expires. select_lucky_event refuses to run
    /// while this is set, and schedule_next_event clears it.
    /// </summary>
    public static LuckyEvent PendingLuckyEvent { get; private set; }
    /// <summary>
    /// A forced definition that select_lucky_event uses ahead of every other source. Only
    /// acceptance clears it, so after an expiry the same forced event is offered again.
    /// </summary>
    public static LuckyEventDefinition CachedLuckyEvent { get; private set; }

    /// <summary>
    /// Returns whether or not a lucky event can currently be doubled.
    /// </summary>
    public static bool IsDoublingAvailable
    {
        get
        {
            // Requires at least one collected Earth event and a history of declining video offers.
            // For example, with DeclineCounter at 2 and DeclineSessionCounter at 1 it is false;
            // one more decline makes DeclineCounter 3 and it becomes true.
            return ABVariables.LUCKY_EVENTS_DOUBLING_AVAILABLE.Value &&
                   PlayerManager.Level >= ABVariables.LUCKY_EVENTS_INCENT_REQUIRED_LEVEL.Value &&
                   Statistics.get_num_lucky_events_collected(LineageType.Earth) > 0 &&
                   (DeclineCounter >= THRESHOLD_DECLINE_INCENT || DeclineSessionCounter >= THRESHOLD_DECLINE_SESSIONS);
        }
    }

    /// <summary>
    /// Returns whether or not a lucky event can currently be doubled via incentivized.
    /// </summary>
    public static bool IsIncentAvailable
    {
        get
        {
            // The video cooldown must have counted down to 0. The cached-video check is skipped in
            // the editor or when the AB variable does not require a cached video.
            return IncentCooldown <= 0 &&
                   ABVariables.LUCKY_EVENTS_INCENT_ENABLED.Value &&
                   PlayerManager.Level >= ABVariables.LUCKY_EVENTS_INCENT_REQUIRED_LEVEL.Value &&
                   NetworkStateManager.isConnected &&
                   Statistics.get_num_lucky_events_collected(LineageType.Earth) > 0 &&
                   (Application.isEditor || !ABVariables.VIDEO_CACHE_REQUIRED.Value || AdSystem.has_cached_incentivized("default_video"));
        }
    }

    /// <summary>
    /// Counts down by one for each accepted event that was offered no doubling. The setter clamps
    /// the value so it never goes below 0.
    /// </summary>
    public static int IncentCooldown
    {
        get { return SaveSystem.get_int(SAVE_KEY_INCENT_COOLDOWN); }
        private set { SaveSystem.set_int(SAVE_KEY_INCENT_COOLDOWN, Mathf.Max(0, value)); }
    }

    public static int CooldownTierCurrent
    {
        // Clamped on both read and write so the value stays a valid index into s_cooldown_tiers.
        // This holds only when setup has parsed at least one tier.
        get { return Mathf.Clamp(SaveSystem.get_int(SAVE_KEY_COOLDOWN_TIER, ABVariables.LUCKY_EVENTS_STARTING_COOLDOWN_TIER.Value), 0, s_cooldown_tiers.Count - 1); }
        private set { SaveSystem.set_int(SAVE_KEY_COOLDOWN_TIER, Mathf.Clamp(value, 0, s_cooldown_tiers.Count - 1)); }
    }

    public static PlayerResourceChangeData DoublingPrice
    {
        get
        {
            // Built once on first read. A later change to LUCKY_EVENTS_DOUBLING_PRICE does not
            // change the price already built.
            if (s_doubling_price == null)
            {
                s_doubling_price = new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium,
                                                                ABVariables.LUCKY_EVENTS_DOUBLING_PRICE.Value);
            }
            return s_doubling_price;
        }
    }

    public static LuckyEventType CurrentLuckyEventType
    {
        get { return CurrentTimedEvent != null ? CurrentTimedEvent.LuckyEventType : LuckyEventType.Invalid; }
    }

    public static LuckyEventType PendingLuckyEventType
    {
        get { return PendingLuckyEvent != null ? PendingLuckyEvent.LuckyEventType : LuckyEventType.Invalid; }
    }

    /// <summary>
    /// Total number of declined video offers. It resets to 0 whenever an accepted event is doubled
    /// by either method.
    /// </summary>
    public static int DeclineCounter
    {
        get { return SaveSystem.get_int(SAVE_KEY_DECLINE_COUNTER); }
        private set { SaveSystem.set_int(SAVE_KEY_DECLINE_COUNTER, value); }
    }

    /// <summary>
    /// Session number of the most recent decline, compared with Main.Session - 1 to detect
    /// back-to-back sessions.
    /// </summary>
    public static int DeclineSession
    {
        get { return SaveSystem.get_int(SAVE_KEY_DECLINE_SESSION); }
        private set { SaveSystem.set_int(SAVE_KEY_DECLINE_SESSION, value); }
    }

    /// <summary>
    /// Rises only when the previous decline came in the session just before. For example, declines
    /// in sessions 4 and 5 give 1. A second decline in session 5 resets it to 0, because
    /// DeclineSession is then 5 rather than 4.
    /// </summary>
    public static int DeclineSessionCounter
    {
        get { return SaveSystem.get_int(SAVE_KEY_DECLINE_SESSION_COUNTER); }
        private set { SaveSystem.set_int(SAVE_KEY_DECLINE_SESSION_COUNTER, value); }
    }

    /// <summary>
    /// These follow the same rules as the decline counters but count expirations, and
    /// accept_lucky_event resets two of them.
    /// </summary>
    public static int ExpiredCounter
    {
        get { return SaveSystem.get_int(SAVE_KEY_EXPIRED_COUNTER); }
        private set { SaveSystem.set_int(SAVE_KEY_EXPIRED_COUNTER, value); }
    }

    public static int ExpiredSession
    {
        get { return SaveSystem.get_int(SAVE_KEY_EXPIRED_SESSION); }
        private set { SaveSystem.set_int(SAVE_KEY_EXPIRED_SESSION, value); }
    }

    public static int ExpiredSessionCounter
    {
        get { return SaveSystem.get_int(SAVE_KEY_EXPIRED_SESSION_COUNTER); }
        private set { SaveSystem.set_int(SAVE_KEY_EXPIRED_SESSION_COUNTER, value); }
    }

    public static double TimeNextEvent
    {
        get { return SaveSystem.get_double(SAVE_KEY_TIME_NEXT_EVENT); }
        private set { SaveSystem.set_double(SAVE_KEY_TIME_NEXT_EVENT, value); }
    }

    /// <summary>
    /// The seconds remaining until the current active timed lucky event will expire.
    /// </summary>
    public static double SecondsRemaining
    {
        get { return CurrentTimedEvent != null ? CurrentTimedEvent.SecondsRemaining : 0; }
    }

    /// <summary>
    /// The seconds remaining until next lucky event is scheduled. Hides coroutine polling exposing to others.
    /// </summary>
    public static double SecondsUntilNextEvent
    {
        // Clamped to 0, so once the due time has passed this reads 0 and the coroutine's second
        // loop ends.
        get { return System.Math.Max(0, TimeNextEvent - Main.CurrentTime); }
    }

    /// <summary>
    /// The seconds passed since the last event occurred.
    /// </summary>
    public static double SecondsSinceCurrentEvent
    {
        // Reads 0 while the next event is still in the future. Once it is due, this counts up the
        // time the offer has been waiting.
        get { return System.Math.Max(0d, Main.CurrentTime - TimeNextEvent); }
    }
    #endregion

    #region public - cache lucky event testing
    /// <summary>
    /// A null argument is ignored. Otherwise the given definition is forced and fired at once;
    /// trigger_lucky_event still requires a purchased franchise, and select_lucky_event still
    /// requires that no event is pending.
    /// </summary>
    public static void set_cached_lucky_event(LuckyEventDefinition set_this_event)
    {
        if (set_this_event == null)
        {
            return;
        }

        CachedLuckyEvent = set_this_event;

        // Stop your timer and trigger ASAP.
        TimeNextEvent = Main.CurrentTime;
        trigger_lucky_event();
    }
    #endregion

    #region public - setup
    /// <summary>
    /// When lucky events are disabled, none of the setup below runs: no listeners, no tiers and no
    /// coefficients.
    /// </summary>
    public static void setup()
    {
        if (!ABVariables.LUCKY_EVENTS_ENABLED.Value)
            return;

        add_listeners();

        // Bonus coefficient.
        for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
        {
            LineageType lineage_type = EnumList.LINEAGE_TYPE[i];
            update_bonus_coefficient(lineage_type);
        }

        // Cooldown tiers.
        string[] cooldown_tiers = ABVariables.LUCKY_EVENTS_COOLDOWN_TIERS.Value.Split('|');
        for (int i = 0; i < cooldown_tiers.Length; ++i)
        {
            string[] tier_range = cooldown_tiers[i].Split(' ');
            if (tier_range.Length != 2)
            {
                Log.print_warning("Cooldown tier needs 2 values per");
                return;
            }

            float min_value = 0, max_value = 0;

            if (!float.TryParse(tier_range[0], out min_value))
            {
                Log.print_warning("Cooldown tier min value invalid");
                return;
            }

            if (!float.TryParse(tier_range[1], out max_value))
            {
                Log.print_warning("Cooldown tier max value invalid");
                return;
            }

            s_cooldown_tiers.Add(new CooldownTier { Min = min_value, Max = max_value });
        }

        // Effect setup - default or non-converter.
        LuckyEventDefinition[] effect_definitions = Data.m_lucky_event_effects_default;
        for (int i = 0; i < effect_definitions.Length; ++i)
        {
            effect_definitions[i].setup();
        }
        effect_definitions = Data.m_lucky_event_effects_non_converter;
        for (int i = 0; i < effect_definitions.Length; ++i)
        {
            effect_definitions[i].setup();
        }

        // Rolls the video cooldown only on a first run; after that the saved value is kept.
        if (!SaveSystem.has_key(LuckyEventManager.SAVE_KEY_INCENT_COOLDOWN))
        {
            reset_incent_cooldown();
        }
    }
    #endregion

    #region public - timer
    /// <summary>
    /// Does nothing for a player who has not collected any Earth events and has no saved time. In
    /// that case on_building_upgraded_listener sets the first due time instead.
    /// </summary>
    public static void start_timer()
    {
        if (Statistics.get_num_lucky_events_collected(LineageType.Earth) == 0 && !SaveSystem.has_key(SAVE_KEY_TIME_NEXT_EVENT))
        {
            return;
        }

        if (IncentCooldown <= 0)
        {
            cache_incentivized();
        }

        // If we ended not by expiring, but while open, then we must of countdown within our range.
        if (TimeNextEvent < Main.CurrentTime ||
            SecondsUntilNextEvent > s_cooldown_tiers[CooldownTierCurrent].Value)
        {
            TimeNextEvent = Main.CurrentTime + s_cooldown_tiers[CooldownTierCurrent].Value;
        }

        MonoBehaviourSingleton<LuckyEventManager>.start_coroutine(timer_coroutine(), ref s_coroutine_timer);
    }
    #endregion

    #region public - run events
    /// <summary>
    /// Does nothing unless an event is pending. The order matters here: the decline counters update
    /// before the IsDoubled reset, and the accepted event is raised while PendingLuckyEvent is
    /// still set, because schedule_next_event clears it.
    /// </summary>
    public static void accept_lucky_event()
    {
        if (PendingLuckyEvent == null)
        {
            return;
        }

        ExpiredCounter = 0;
        ExpiredSessionCounter = 0;
        CachedLuckyEvent = null;

        // Doubling counts.
        if (PendingLuckyEvent.DoublingType == LuckyEventDoubling.IncentVideo)
        {
            if (PendingLuckyEvent.IsIncentivized)
            {
                PendingLuckyEvent.apply_video(true);
            }
            else
            {
                // A decline is counted only when the event offered video doubling and the video
                // was not watched.
                if (DeclineSession == Main.Session - 1)
                {
                    DeclineSessionCounter += 1;
                }
                else
                {
                    DeclineSessionCounter = 0;
                }
                DeclineCounter += 1;
                DeclineSession = Main.Session;
            }
        }
        else if (PendingLuckyEvent.DoublingType == LuckyEventDoubling.None && IncentCooldown > 0)
        {
            IncentCooldown -= 1;
        }

        if (PendingLuckyEvent.IsDoubled)
        {
            DeclineCounter = 0;
            DeclineSessionCounter = 0;
        }

        // An instant event pays out now. A timed event becomes CurrentTimedEvent, and the
        // coroutine polls it until it ends.
        if (PendingLuckyEvent.IsInstant)
        {
            PendingLuckyEvent.claim();
        }
        else
        {
            CurrentTimedEvent = new LuckyEventTimedEffect(PendingLuckyEvent);
            start_coroutine(timer_coroutine(), ref s_coroutine_timer);
        }

        if (LuckyEventManager.on_lucky_event_accepted_event != null)
        {
            LuckyEventManager.on_lucky_event_accepted_event(PendingLuckyEvent);
        }

        // Runs after CurrentTimedEvent is set, so the next due time also adds the remaining
        // duration of the new effect.
        schedule_next_event();
    }

    /// <summary>
    /// Nothing is claimed here. The same-session rule as for declines applies to
    /// ExpiredSessionCounter.
    /// </summary>
    public static void expire_lucky_event()
    {
        if (PendingLuckyEvent == null)
        {
            return;
        }

        if (ExpiredSession == Main.Session - 1)
        {
            ExpiredSessionCounter += 1;
        }
        else
        {
            ExpiredSessionCounter = 0;
        }
        ExpiredCounter += 1;
        ExpiredSession = Main.Session;

        if (LuckyEventManager.on_lucky_event_expired_event != null)
        {
            LuckyEventManager.on_lucky_event_expired_event(PendingLuckyEvent);
        }
        schedule_next_event();
    }
    #endregion

    #region public - random getters
    /// <summary>
    /// Invalid returns 0. A lineage that update_bonus_coefficient never filled throws
    /// KeyNotFoundException from the dictionary indexer.
    /// </summary>
    public static double get_bonus_coefficient(LineageType lineage_type)
    {
        return lineage_type == LineageType.Invalid ? 0 : s_bonus_coefficient[lineage_type];
    }
    #endregion

    #region public - user interractions
    /// <summary>
    /// Returns false, with nothing charged, when no event is pending or doubling is not available.
    /// It also returns false when remove_amount reports failure; otherwise the pending event is
    /// marked doubled.
    /// </summary>
    public static bool double_lucky_event()
    {
        if (PendingLuckyEvent == null || !IsDoublingAvailable)
        {
            return false;
        }

        if (!PlayerResourceManager.remove_amount(DoublingPrice, PlayerResourceSource.LuckyEvent))
        {
            return false;
        }

        PendingLuckyEvent.set_doubled(true);
        return true;
    }

    /// <summary>
    /// The cooldown is rerolled even when the video failed, so a failed attempt still uses up the
    /// offer.
    /// </summary>
    public static void incent_video_successful(bool successful)
    {
        if (PendingLuckyEvent == null)
        {
            return;
        }

        reset_incent_cooldown();

        if (successful)
        {
            PendingLuckyEvent.set_doubled(true);
            PendingLuckyEvent.IsIncentivized = true;
        }
    }

    /// <summary>
    /// When the roll gives 0 or less, the video is cached right away, because the offer is
    /// available again at once.
    /// </summary>
    public static void reset_incent_cooldown()
    {
        IncentCooldown = Random.Range(ABVariables.LUCKY_EVENTS_INCENT_COOLDOWN_MIN.Value, ABVariables.LUCKY_EVENTS_INCENT_COOLDOWN_MAX.Value);

        if (IncentCooldown <= 0)
        {
            cache_incentivized();
        }
    }
    #endregion

    #region public - debug
    /// <summary>
    /// With Conditional, calls to this method are left out of builds that define neither
    /// UNITY_EDITOR nor DEBUG. It shortens the running effect, or else expires the pending offer
    /// after the given delay.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public static void debug_end_early(float time)
    {
        if (CurrentTimedEvent != null)
        {
            CurrentTimedEvent.set_time(time);
        }
        else if (PendingLuckyEvent != null)
        {
            wait_to_call(expire_lucky_event, time);
        }
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void debug_trigger_early(float time)
    {
        // Moves the due time to the given number of seconds from now and restarts the polling
        // coroutine.
        TimeNextEvent = Main.CurrentTime + time;
        MonoBehaviourSingleton<LuckyEventManager>.start_coroutine(timer_coroutine(), ref s_coroutine_timer);
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void debug_set_incent_cooldown(int cooldown)
    {
        IncentCooldown = cooldown;
    }
    #endregion

    #region Unity
    /// <summary>
    /// Sets up both editor arrays so their definitions are ready while editing.
    /// </summary>
    public override void editor_validate()
    {
        System.Array.ForEach(m_lucky_event_effects_default, x => x.setup());
        System.Array.ForEach(m_lucky_event_effects_non_converter, x => x.setup());
    }
    #endregion

    #region internal
    /// <summary>
    /// One shared WaitForSeconds instance is reused by every poll.
    /// </summary>
    private static readonly YieldInstruction WAIT_FOR_POLL = new WaitForSeconds(POLL_RATE);

    private static Dictionary<LineageType, double> s_bonus_coefficient = new Dictionary<LineageType, double>();
    private static List<CooldownTier> s_cooldown_tiers = new List<CooldownTier>(7);
    /// <summary>
    /// Built lazily on first use and then never rebuilt, so a later change to LUCKY_EVENTS_FIRST
    /// has no effect once the list exists.
    /// </summary>
    private static List<LuckyEvent> s_first_lucky_events = null;
    private static Coroutine s_coroutine_timer = null;
    private static PlayerResourceChangeData s_doubling_price = null;

    private static void add_listeners()
    {
        AdvisorManager.on_advisor_activated_event += on_advisor_activated_listener;
        AdvisorBase.on_advisor_count_changed_event += on_advisor_count_changed_listener;
        BuildingBase.on_building_upgraded_event += on_building_upgraded_listener;
        KingdomManager.on_lineage_changed_event += on_lineage_changed_listener;
        PerkPrestige.on_perk_activated_event += on_perk_activated_listener;
        PerkPrestige.on_perk_deactivated_event += on_perk_deactivated_listener;
        PlayerManager.on_player_prestige_complete_event += on_player_prestige_complete_listener;
    }

    /// <summary>
    /// Each entry is "type,size,min,max,doubling", and entries are joined by '|'. An invalid entry
    /// is skipped, which moves later entries to earlier indices. Those indices are matched against
    /// the collected Earth event count.
    /// </summary>
    private static void build_first_events()
    {
        if (s_first_lucky_events != null)
        {
            return;
        }

        string[] lucky_event_entries = ABVariables.LUCKY_EVENTS_FIRST.Value.Split('|');
        s_first_lucky_events = new List<LuckyEvent>(lucky_event_entries.Length);
        for (int i = 0; i < lucky_event_entries.Length; ++i)
        {
            string[] values = lucky_event_entries[i].Split(',');
            if (values.Length != 5)
            {
                Log.print_warning("1st lucky events setting is missing values!");
                continue;
            }

            LuckyEventType event_lev_type = LuckyEventDefinition.get_lucky_event_type(values[0]);
            if (event_lev_type == LuckyEventType.Invalid)
            {
                continue;
            }

            LuckyEventSize event_size_type = LuckyEventDefinition.get_lucky_event_size(values[1]);
            if (event_size_type == LuckyEventSize.Invalid)
            {
                continue;
            }

            double reward_min = 0, reward_max = 0;
            if (!double.TryParse(values[2], out reward_min))
            {
                continue;
            }

            if (!double.TryParse(values[3], out reward_max))
            {
                continue;
            }

            LuckyEventDoubling doubling_type = LuckyEventDefinition.get_lucky_event_doubling_type(values[4]);

            s_first_lucky_events.Add(new LuckyEvent(new LuckyEventDefinition(event_lev_type, event_size_type, reward_min, reward_max),
                                                    LineageType.Earth, doubling_type));
        }
    }

    /// <summary>
    /// Sources are tried in this order: a cached forced definition, then the first-event list
    /// (Earth only), then a weighted random pick.
    /// </summary>
    private static void select_lucky_event()
    {
        if (PendingLuckyEvent != null)
        {
            Log.print_error("Expected no pending lucky event!");
            return;
        }

        if (CachedLuckyEvent != null && CachedLuckyEvent.LuckyEventType != LuckyEventType.Invalid)
        {
            PendingLuckyEvent = new LuckyEvent(CachedLuckyEvent, KingdomManager.ActiveLineage, LuckyEventDoubling.None);
            return;
        }


        // Doubling type depends on whether doubling is available or incentivized is available.
        LuckyEventDoubling doubling_type = (IsDoublingAvailable ? LuckyEventDoubling.CurrencyPremium : (IsIncentAvailable ? LuckyEventDoubling.IncentVideo : LuckyEventDoubling.None));

        // FIRST EARTH EVENTS.
        // If earth, there is an order, and event count is within it.
        if (KingdomManager.ActiveLineage == LineageType.Earth)
        {
            int event_count = Statistics.get_num_lucky_events_collected(LineageType.Earth);

            build_first_events();
            // The count of collected Earth events is the index: with 0 collected, entry 0 is
            // offered. The same LuckyEvent instances are handed out each time, and an entry listed
            // with no doubling keeps None.
            if (s_first_lucky_events.is_index_valid(event_count))
            {
                PendingLuckyEvent = s_first_lucky_events[event_count];
                if (PendingLuckyEvent.DoublingType != LuckyEventDoubling.None)
                {
                    PendingLuckyEvent.DoublingType = doubling_type;
                }
                return;
            }
        }

        // RANDOM EVENTS.
        // Build Lucky Event we'll choose from.
        LuckyEventDefinition[] definition_array = ProductManager.HasPurchasedProductIAP || !ABVariables.LUCKY_EVENTS_NON_CONVERTER.Value ? Data.m_lucky_event_effects_default : Data.m_lucky_event_effects_non_converter;

        // Weight select a lucky event type.
        LuckyEventDefinition selected_definition = WeightedObjectHelper.get_random_weighted_entry(definition_array);

        // An empty or weightless pool gives null. In that case the next attempt is scheduled
        // instead of offering an event.
        if (selected_definition == null)
        {
            schedule_next_event();
            return;
        }

        PendingLuckyEvent = new LuckyEvent(selected_definition, KingdomManager.ActiveLineage, doubling_type);
    }

    /// <summary>
    /// If the active lineage has no purchased franchise, this returns without scheduling. The
    /// coroutine then ends, and nothing fires until start_timer, an upgrade or a lineage change
    /// starts it again.
    /// </summary>
    private static void trigger_lucky_event(BuildingFranchise building_fanchise = null)
    {
        // No lucky events until you have purchased at least one franchise.
        if (BuildingManager.get_purchased_count(BuildingType.Franchise, KingdomManager.ActiveLineage) == 0)
        {
            return;
        }

        select_lucky_event();

        if (PendingLuckyEvent == null)
        {
            return;
        }

        // Records the franchise whose upgrade caused the event. It is null when the timer fired
        // the event.
        PendingLuckyEvent.Franchise = building_fanchise;

        if (LuckyEventManager.on_lucky_event_available_event != null)
        {
            LuckyEventManager.on_lucky_event_available_event(PendingLuckyEvent);
        }
    }

    /// <summary>
    /// Ends any offer and adapts the cooldown tier to the player's response time. For example, with
    /// a high delay setting of 20, an answer 30 s after the event fired moves to the next tier,
    /// while an answer faster than the low setting moves back one tier.
    /// </summary>
    private static void schedule_next_event()
    {
        PendingLuckyEvent = null;

        // Modify cooldown tier determine cooldown - wait for expiration if a timed + add that time w/ new cooldown.
        if (SecondsSinceCurrentEvent > ABVariables.LUCKY_EVENTS_TOAST_INTERACTION_DELAY_HIGH.Value)
        {
            CooldownTierCurrent += 1;
        }
        else if (SecondsSinceCurrentEvent < ABVariables.LUCKY_EVENTS_TOAST_INTERACTION_DELAY_LOW.Value)
        {
            CooldownTierCurrent -= 1;
        }
        // Adding SecondsRemaining makes the next cooldown start only after the running timed
        // effect has ended.
        TimeNextEvent = Main.CurrentTime + s_cooldown_tiers[CooldownTierCurrent].Value + SecondsRemaining;

        // Start the coroutine to tell us when it's time.
        start_coroutine(timer_coroutine(), ref s_coroutine_timer);
    }

    /// <summary>
    /// The coefficient is the product of the perk and advisor totals, and a total at or below
    /// epsilon is ignored. For example, a perk total of 1.5 with no advisor gives 1.5; 1.5 and 2
    /// together give 3.
    /// </summary>
    private static void update_bonus_coefficient(LineageType lineage_type)
    {
        s_bonus_coefficient[lineage_type] = 1f;

        double bonus = PerkManager.get_total_value(PerkType.LuckyEventPotency, lineage_type);
        if (bonus > double.Epsilon)
        {
            s_bonus_coefficient[lineage_type] *= bonus;
        }

        bonus = AdvisorManager.get_total_value(PerkType.LuckyEventPotency, lineage_type);
        if (bonus > double.Epsilon)
        {
            s_bonus_coefficient[lineage_type] *= bonus;
        }
    }

    private static void complete_lucky_event()
    {
        if (CurrentTimedEvent == null)
        {
            return;
        }

        // CurrentTimedEvent is cleared before the event is raised, so handlers already see no
        // active effect.
        LuckyEventTimedEffect completed_event = CurrentTimedEvent;
        CurrentTimedEvent = null;

        if (LuckyEventManager.on_lucky_event_complete_event != null)
        {
            LuckyEventManager.on_lucky_event_complete_event(completed_event);
        }
    }

    /// <summary>
    /// While offline or before AdSystem has initialized, this retries every 5 seconds. Errors from
    /// caching are logged, not rethrown.
    /// </summary>
    private static void cache_incentivized()
    {
        if (!NetworkStateManager.isConnected || !AdSystem.IsInitialized)
        {
            // Let's retry until this is possible.
            wait_to_call(cache_incentivized, 5f);
            return;
        }

        if (AdSystem.has_cached_incentivized("default_video"))
        {
            return;
        }

        try
        {
            AdSystem.cache_incentivized("default_video");
        }
        catch (System.Exception exception)
        {
            Log.print_exception(exception);
        }
    }
    #endregion

    #region internal - coroutine
    /// <summary>
    /// Phase one waits out any timed effect and then completes it. Phase two waits for the due time
    /// and then triggers the next event.
    /// </summary>
    private static IEnumerator timer_coroutine()
    {
        // Poll continuously until the current timed event has run out.
        while (SecondsRemaining > 0)
        {
            yield return WAIT_FOR_POLL;
        }

        complete_lucky_event();

        // Poll continuously until we reach our timed cooldown before calling trigger.
        while (SecondsUntilNextEvent > 0)
        {
            yield return WAIT_FOR_POLL;
        }

        trigger_lucky_event();
    }
    #endregion

    #region internal - listeners
    private static void on_advisor_activated_listener(LineageType lineage_type, int slot, AdvisorBase new_advisor, AdvisorBase old_advisor)
    {
        update_bonus_coefficient(lineage_type);
    }

    /// <summary>
    /// Reacts only to franchise upgrades, and only when no offer is pending. Before the first
    /// event, this also waits until LUCKY_EVENTS_INTRO_BUILDING franchises are owned.
    /// </summary>
    private static void on_building_upgraded_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
    {
        if (building.BuildingType != BuildingType.Franchise || PendingLuckyEvent != null)
        {
            return;
        }

        if (Statistics.get_num_lucky_events_collected(LineageType.Earth) == 0)
        {
            // Until purchased franchise count is sufficient, don't do anything.
            if (BuildingManager.get_purchased_count(BuildingType.Franchise, KingdomManager.ActiveLineage) < ABVariables.LUCKY_EVENTS_INTRO_BUILDING.Value)
            {
                return;
            }

            // Trigger first lucky event ASAP if building threshold achieved.
            TimeNextEvent = Main.CurrentTime;
        }

        // if our next time is in _almost_ reach, then trigger next time.
        if (SecondsUntilNextEvent > THRESHOLD_BUILDING_UPGRADE)
        {
            return;
        }

        // Reset to now and trigger right away.
        TimeNextEvent = Main.CurrentTime;
        trigger_lucky_event(building as BuildingFranchise);
    }

    /// <summary>
    /// Only a new level updates the coefficient, and the update uses the active lineage rather than
    /// the advisor's own lineage.
    /// </summary>
    private static void on_advisor_count_changed_listener(AdvisorBase advisor, bool is_new_level, bool is_new_unlock, AdvisorSource source)
    {
        if (is_new_level)
        {
            update_bonus_coefficient(KingdomManager.ActiveLineage);
        }
    }

    /// <summary>
    /// Ends the timed effect and reschedules. The pending offer is dropped without the expired
    /// event being raised.
    /// </summary>
    private static void on_lineage_changed_listener(LineageType previous_lineage, LineageType new_lineage)
    {
        complete_lucky_event();
        schedule_next_event();
    }

    private static void on_perk_activated_listener(PerkPrestige perk, PerkPrestige.ActivateSource source)
    {
        update_bonus_coefficient(perk.LineageType);
    }

    private static void on_perk_deactivated_listener(PerkPrestige perk)
    {
        update_bonus_coefficient(perk.LineageType);
    }

    /// <summary>
    /// Only a prestige that resets progress ends the effect and reschedules.
    /// </summary>
    private static void on_player_prestige_complete_listener(bool reset, PlayerResourceChangeData currency_prestige_delta)
    {
        if (reset)
        {
            complete_lucky_event();
            schedule_next_event();
        }
    }

    /// <summary>
    /// Value rolls a fresh number between Min and Max on every read.
    /// </summary>
    private class CooldownTier
    {
        public float Min { get; set; }
        public float Max { get; set; }
        public float Value { get { return Random.Range(Min, Max); } }
    }
    #endregion
    #endregion
}
