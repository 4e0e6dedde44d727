/*
 * Runs one remotely configured festival. setup checks player eligibility, reads four phase dates
 * and the festival type from ABVariables, finds the matching FestivalDefinition and wipes saved
 * progress when a new run has started. update_state maps the current date onto Preview, Active,
 * Concluding or Invalid and reschedules itself at the next boundary. count_unclaimed_rewards
 * recounts rewards and progress, then calls update_state, since Concluding lasts only while
 * rewards stay unclaimed. All state is static; the public FeatureState also reads Invalid until
 * the festival's bundle is on disk. Listeners for currency changes, reward claims, unpause and
 * bundle loads keep counts and state current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FestivalManager : MonoBehaviourSingleton<FestivalManager>
{
    public const int PLAYER_LEVEL_REQUIREMENT = 9;
    /// <summary>
    /// Daily cap on reward videos, checked in IsIncentAvailable.
    /// </summary>
    const int NUM_DAILY_VIDEOS = 3;
    /// <summary>
    /// setup fills {0} with the festival type's name, so each festival keeps its own cached start
    /// date.
    /// </summary>
    const string SAVE_KEY_DATE_CACHED = "FestivalManager::DateCached{0}";
    const string SAVE_KEY_NUM_OBJECTIVES_COMPLETE = "FestivalManager::NumObjectivesComplete";
    const string SAVE_KEY_NUM_VIDEOS = "FestivalManager::NumVideos";
    const string SAVE_KEY_TIME_VIDEO_RESET = "FestivalManager::TimeVideoReset";

    public static readonly Dictionary<FestivalType, AssetBundleType> ASSET_BUNDLE_TYPE = new Dictionary<FestivalType, AssetBundleType>
    {
        { FestivalType.Invalid, AssetBundleType.Invalid },
        { FestivalType.Easter,  AssetBundleType.FestivalEaster },
        { FestivalType.Summer,  AssetBundleType.FestivalSummer },
    };

    public static readonly Dictionary<FestivalType, PlayerResourceType> CURRENCY_FESTIVAL = new Dictionary<FestivalType, PlayerResourceType>
    {
        { FestivalType.Invalid, PlayerResourceType.Invalid },
        { FestivalType.Easter,  PlayerResourceType.CurrencyFestivalEaster },
        { FestivalType.Summer,  PlayerResourceType.CurrencyFestivalSummer },
    };

    /// <summary>
    /// Per-decoration cache of definition lookups; clear_data empties it so a new festival doesn't
    /// reuse old entries.
    /// </summary>
    private static Dictionary<DecorationType, ResourceID> s_decorations = new Dictionary<DecorationType, ResourceID>(10);
    /// <summary>
    /// Handle of the timer that reruns update_state at the next phase boundary.
    /// </summary>
    private static Coroutine s_coroutine_update_state = null;
    private static FestivalDefinition s_definition = null;
    private static FeatureState s_feature_state = FeatureState.Invalid;
    /// <summary>
    /// Last public FeatureState announced, so the change event fires only when it differs.
    /// </summary>
    private static FeatureState s_feature_state_previous = FeatureState.Invalid;
    private static DateTime s_date_preview = new DateTime();
    private static DateTime s_date_active = new DateTime();
    private static DateTime s_date_concluding = new DateTime();
    private static DateTime s_date_end = new DateTime();
    private static string s_save_key_date_cached = null;

    [SerializeField] List<FestivalDefinition> m_festival_definitions;

    // Events: -------------------------------
    public static event Action<bool> on_festival_reward_available_event;
    public static event Action on_festival_state_changed_event;

    // Properties (Public): ------------------
    public static FestivalType ActiveFestival { get; private set; }
    public static int NumUnclaimedRewards { get; private set; }
    public static bool IsAssetBundleOnDisk { get; private set; }

    public static PlayerResourceType ActiveCurrencyFestival { get { return CURRENCY_FESTIVAL[ActiveFestival]; } }
    /// <summary>
    /// Hides the internal state until a festival is active and its bundle is on disk, so callers
    /// see Invalid in both cases.
    /// </summary>
    public static FeatureState FeatureState { get { return ActiveFestival != FestivalType.Invalid && IsAssetBundleOnDisk ? s_feature_state : FeatureState.Invalid; } }
    public static bool IsAvailable { get { return FeatureState != FeatureState.Invalid; } }
    public static bool IsIncentAvailable
    {
        get
        {
            // Reading this property also resets the daily count. Once the stored reset time has
            // passed, videos go back to zero and the reset time moves to Main.Midnight.
            if (TimeVideoReset < Main.CurrentTime)
            {
                NumVideosWatched = 0;
                TimeVideoReset = Main.Midnight;
            }

            // Needs Active state, fewer than 3 videos today and a connection. Outside the editor,
            // a cached default_video is required only when VIDEO_CACHE_REQUIRED is on.
            return  FeatureState == FeatureState.Active &&
                    NumVideosWatched < NUM_DAILY_VIDEOS &&
                    NetworkStateManager.isConnected &&
                    (Application.isEditor || (!ABVariables.VIDEO_CACHE_REQUIRED.Value || AdSystem.has_cached_incentivized("default_video")));
        }
    }
    public static bool IsWaitingForAssetBundle
    {
        get
        {
            if (IsAssetBundleOnDisk)
                return false;

            // True when the internal state is live but the bundle is missing, the case
            // FeatureState masks as Invalid.
            return ActiveFestival != FestivalType.Invalid && s_feature_state != FeatureState.Invalid;
        }
    }
    public static int NumObjectivesComplete
    {
        get { return SaveSystem.get_int(SAVE_KEY_NUM_OBJECTIVES_COMPLETE); }
        private set { SaveSystem.set_int(SAVE_KEY_NUM_OBJECTIVES_COMPLETE, value); }
    }
    public static int NumVideosWatched
    {
        get { return SaveSystem.get_int(SAVE_KEY_NUM_VIDEOS); }
        private set { SaveSystem.set_int(SAVE_KEY_NUM_VIDEOS, value); }
    }
    public static double SecondsRemaining
    {
        get
        {
            // Each phase counts down to the date that ends it, and a passed date gives 0. For
            // example, Active with the concluding date 90 minutes away yields 5400.
            DateTime date = GameHelperTycoon.DEFAULT_DATE;
            switch (FeatureState)
            {
                case FeatureState.Preview:
                    date = s_date_active;
                    break;
                case FeatureState.Active:
                    date = s_date_concluding;
                    break;
                case FeatureState.Concluding:
                    date = s_date_end;
                    break;
            }

            return date < Main.Date ? 0.0 : (date - Main.Date).TotalSeconds;
        }
    }
    public static double TimeVideoReset
    {
        get { return SaveSystem.get_double(SAVE_KEY_TIME_VIDEO_RESET); }
        private set { SaveSystem.set_double(SAVE_KEY_TIME_VIDEO_RESET, value); }
    }

    // Properties (Private): -----------------
    static DateTime DateCached
    {
        get { return SaveSystem.get_date(s_save_key_date_cached); }
        set { SaveSystem.set_date(s_save_key_date_cached, value); }
    }

    // Methods (Public): ---------------------
    public static void setup()
    {
        // State is cleared before the eligibility checks, so any early return leaves the festival
        // off, while IsAssetBundleOnDisk is still refreshed.
        s_feature_state = FeatureState.Invalid;
        ActiveFestival = FestivalType.Invalid;
        check_asset_bundle();

        // Requires player level 9 or more, enough sessions and at least one Earth advisor
        // unlocked.
        if (PlayerManager.Level < PLAYER_LEVEL_REQUIREMENT || Main.Session < ABVariables.FESTIVAL_SESSION_REQUIREMENT.Value || Statistics.get_num_advisors_unlocked(LineageType.Earth) == 0)
            return;

        s_date_preview = GameHelperTycoon.get_date(ABVariables.FESTIVAL_DATE_PREVIEW);
        s_date_active = GameHelperTycoon.get_date(ABVariables.FESTIVAL_DATE_ACTIVE);
        s_date_concluding = GameHelperTycoon.get_date(ABVariables.FESTIVAL_DATE_CONCLUDING);
        s_date_end = GameHelperTycoon.get_date(ABVariables.FESTIVAL_DATE_END);

        if (!Main.are_dates_consecutive(s_date_preview, s_date_active, s_date_concluding, s_date_end))
            return;

        // Parsed case-insensitively; an unrecognized name gives Invalid.
        FestivalType festival_type = get_festival_type(ABVariables.FESTIVAL_TYPE.Value);
        FestivalDefinition definition = Data.m_festival_definitions.Find(x => x.FestivalType == festival_type);
        if (definition == null)
            return;

        s_save_key_date_cached = string.Format(SAVE_KEY_DATE_CACHED, EnumCache.FESTIVAL_TYPE[festival_type]);
        // A stored date earlier than this run's active date marks a new run. Old progress, videos
        // and festival currency are wiped and the new date is stored, so a restart within the same
        // run keeps progress.
        if (DateCached < s_date_active)
        {
            clear_data(festival_type);

            DateCached = s_date_active;
        }

        // ActiveFestival and s_definition are set before update_state and count_unclaimed_rewards,
        // which read both.
        ActiveFestival = festival_type;
        s_definition = definition;
        s_definition.setup();
        add_listeners();
        update_state();
        count_unclaimed_rewards();
    }

    public static void check_asset_bundle()
    {
        // Uses the configured type rather than ActiveFestival, so it works before setup has chosen
        // a festival.
        IsAssetBundleOnDisk = AssetBundleManager.is_available_on_disk(ASSET_BUNDLE_TYPE[get_festival_type(ABVariables.FESTIVAL_TYPE.Value)]);
    }

    public static FestivalType get_festival_type(string festival_string)
    {
        if (string.IsNullOrEmpty(festival_string))
            return FestivalType.Invalid;

        try
        {
            // Enum.Parse throws on names it can't match; the catch turns that into Invalid.
            return (FestivalType)Enum.Parse(typeof(FestivalType), festival_string, true);
        }
        catch (Exception) {}

        return FestivalType.Invalid;
    }

    public static FestivalObjective[] get_objectives()
    {
        return s_definition != null ? s_definition.Objectives : new FestivalObjective[0];
    }

    public static RewardPlayerResource incent_video_successful(bool successful)
    {
        if (!successful)
            return null;

        // The video counts toward the daily cap before a random amount between the two configured
        // bounds is paid in the active festival currency at Bronze tier.
        NumVideosWatched++;
        double num_currency = UnityEngine.Random.Range(ABVariables.FESTIVAL_VIDEO_REWARD_MIN.Value, ABVariables.FESTIVAL_VIDEO_REWARD_MAX.Value);
        return new RewardPlayerResource(ActiveCurrencyFestival, num_currency, RewardSouce.AdVideo, TierType.Bronze);
    }

    /// <summary>
    /// Finds how much festival currency a reward needs and where it sits. Matching sub-objective j
    /// of objective i gives index i + j/10 and that goal. For example, sub-objective 1 of objective
    /// 2, with goals 10/20/30, gives 2.1 and 20. Matching the objective's own reward sums all goals
    /// (60) with index i plus the sub-objective count (5). With no match, the result is -1 and 0.
    /// </summary>
    public static double get_currency_festival_required(RewardBase reward, out float objective_index)
    {
        double currency_festival_required = 0;
        objective_index = -1;

        FestivalObjective[] objectives = get_objectives();
        for (int i = 0; i < objectives.Length; i++)
        {
            FestivalObjective objective = objectives[i];
            FestivalObjective.SubObjective[] sub_objectives = objective.SubObjectives;
            for (int j = 0; j < sub_objectives.Length; j++)
            {
                FestivalObjective.SubObjective sub_objective = sub_objectives[j];

                if (reward == sub_objective.Reward)
                {

                    objective_index = i + j / 10f;
                    currency_festival_required = sub_objective.Goal;
                    break;
                }
                else if (reward == objective.Reward)
                {
                    currency_festival_required += sub_objective.Goal;
                    objective_index = i + sub_objectives.Length;
                }
            }
            // Any match stops the outer loop, so the first matching objective wins.
            if (objective_index != -1f)
                break;
        }

        return currency_festival_required;
    }

    public static ResourceID get_resource_id(DecorationType decoration_type)
    {
        if (!IsAvailable)
            return null;

        ResourceID resource_id = null;
        // The definition is asked once per decoration type; later calls read the cache.
        if (!s_decorations.TryGetValue(decoration_type, out resource_id))
        {
            resource_id = s_definition.get_resource_id(decoration_type);
            s_decorations[decoration_type] = resource_id;
        }

        return resource_id;
    }

    public static PlayerResourceChangeData get_reward_currency(RewardBase reward)
    {
        // Festival currency is given as a reward only while the festival is Active.
        if (FeatureState != FeatureState.Active)
            return null;

        return s_definition.get_reward_currency(reward.TierType);
    }

    // DEBUG: ------------------
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public static void debug_delete_asset_bundle()
    {
        // Marking the bundle missing first makes FeatureState read Invalid at once.
        IsAssetBundleOnDisk = false;
        AssetBundleManager.delete_asset_bundle(ASSET_BUNDLE_TYPE[ActiveFestival]);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public static void debug_set_seconds_remaining(double seconds)
    {
        if (s_feature_state == FeatureState.Invalid)
            return;

        TimeSpan active_time = new TimeSpan(24, 0, 0);
        // Moves the date ending the current phase to now plus seconds, then rebuilds earlier dates
        // backwards in 24-hour steps. The >= tests use the enum's numeric order as phase order.
        // For example, Active with 60 sets concluding to now+60 s, active 24 h earlier and preview
        // 24 h before that.
        switch (s_feature_state)
        {
            case FeatureState.Preview:
                s_date_active = Main.Date.AddSeconds(seconds);
                break;
            case FeatureState.Active:
                s_date_concluding = Main.Date.AddSeconds(seconds);
                break;
            case FeatureState.Concluding:
                s_date_end = Main.Date.AddSeconds(seconds);
                break;
        }
        
        if (s_feature_state == FeatureState.Concluding)
            s_date_concluding = s_date_end.AddSeconds(seconds);

        if (s_feature_state >= FeatureState.Active)
            s_date_active = s_date_concluding.Subtract(active_time);

        if (s_feature_state >= FeatureState.Preview)
            s_date_preview = s_date_active.Subtract(active_time);

        // Reruns update_state when the shortened phase should end.
        wait_to_call(update_state, (float)seconds);
    }

    // Methods (Private): --------------------
    public override void editor_validate()
    {
        m_festival_definitions.ForEach(x => { });
    }

    /// <summary>
    /// Wipes one festival's memory and saved progress: definition, cache, states, objective count,
    /// video keys and its festival currency. It then announces the change.
    /// </summary>
    static void clear_data(FestivalType festival_type)
    {
        s_definition = null;
        s_decorations.Clear();
        s_feature_state = FeatureState.Invalid;
        s_feature_state_previous = FeatureState.Invalid;
        
        ActiveFestival = FestivalType.Invalid;
        
        NumObjectivesComplete = 0;
        PlayerResourceManager.remove_all(CURRENCY_FESTIVAL[festival_type], PlayerResourceSource.Festival);

        SaveSystem.delete_key(SAVE_KEY_NUM_OBJECTIVES_COMPLETE);
        SaveSystem.delete_key(SAVE_KEY_NUM_VIDEOS);
        SaveSystem.delete_key(SAVE_KEY_TIME_VIDEO_RESET);

        FestivalDefinition definition = Data.m_festival_definitions.Find(x => x.FestivalType == festival_type);
        if (definition != null)
            definition.clear_data();

        if (on_festival_state_changed_event != null)
            on_festival_state_changed_event();
    }

    static void count_unclaimed_rewards()
    {
        if (s_definition == null)
        {
            NumUnclaimedRewards = 0;
            return;
        }

        int num_unclaimed_rewards = 0;
        int num_objectives_complete = 0;
        bool is_reward_ready = false;

        foreach (FestivalObjective objective in s_definition.Objectives)
        {
            num_unclaimed_rewards += objective.count_unclaimed_rewards();

            if (objective.IsRewardReady)
                is_reward_ready = true;

            if (objective.Progress >= 1f)
                ++num_objectives_complete;
        }

        // The difference from the last count shows whether rewards appeared. 2 before and 3 now
        // gives 1 and fires the event; a claim dropping 3 to 2 gives -1 and stays silent.
        int num_unseen_rewards = num_unclaimed_rewards - NumUnclaimedRewards;
        // Stored before update_state, which needs the new count to decide whether Concluding still
        // holds.
        NumUnclaimedRewards = num_unclaimed_rewards;
        NumObjectivesComplete = num_objectives_complete;

        update_state();

        if (num_unseen_rewards <= 0)
            return;

        if (on_festival_reward_available_event != null)
            on_festival_reward_available_event(is_reward_ready);
    }

    static void update_state()
    {
        check_asset_bundle();

        // Phases follow the dates in order. Without unclaimed rewards, the festival ends as soon
        // as the concluding date passes.
        if (s_definition == null)
            s_feature_state = FeatureState.Invalid;
        else if (Main.Date < s_date_preview)
            s_feature_state = FeatureState.Invalid;
        else if (Main.Date < s_date_active)
            s_feature_state = FeatureState.Preview;
        else if (Main.Date < s_date_concluding)
            s_feature_state = FeatureState.Active;
        else if (Main.Date < s_date_end && NumUnclaimedRewards > 0)
            s_feature_state = FeatureState.Concluding;
        else
            s_feature_state = FeatureState.Invalid;

        // Reruns itself at the next boundary, tracking the timer through s_coroutine_update_state.
        if (SecondsRemaining > 0)
            MonoBehaviourSingleton<FestivalManager>.wait_to_call(update_state, ref s_coroutine_update_state, (float)SecondsRemaining);

        // Compares the public state, so a bundle arriving also fires the event when the date phase
        // is unchanged.
        if (FeatureState == s_feature_state_previous)
            return;

        s_feature_state_previous = FeatureState;

        if (on_festival_state_changed_event != null)
            on_festival_state_changed_event();
    }

    static void add_listeners()
    {
        // Bundle loads and unpausing re-evaluate state; festival currency changes and festival
        // reward claims recount rewards.
        DownloadManager.on_bundle_load_succeeded_event += on_bundle_load_succeeded_listener;
        Main.on_game_unpause_event += on_game_unpause_listener;
        PlayerResource.on_currency_festival_changed_event += on_currency_festival_changed_listener;
        RewardBase.on_reward_claim_event += on_reward_claim_listener;
    }

    static void on_bundle_load_succeeded_listener(string bundle_id, AssetBundle bundle)
    {
        update_state();
    }

    static void on_currency_festival_changed_listener(PlayerResource player_resouce, double delta, PlayerResourceSource source)
    {
        count_unclaimed_rewards();
    }

    static void on_reward_claim_listener(RewardBase reward)
    {
        if (reward.Source == RewardSouce.Festival)
            count_unclaimed_rewards();
    }

    static void on_game_unpause_listener()
    {
        update_state();
    }
}
