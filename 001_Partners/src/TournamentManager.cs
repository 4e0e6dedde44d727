using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using UnityEngine;

public class TournamentManager : MonoBehaviourSingleton<TournamentManager>
{
    #region Constants

    // CONST: Message headers (for logging).
    private const string HEADER_RECEIVING = "//=============================== RECEIVING ===============================\n";
    private const string HEADER_SENDING   = "//================================ SENDING ================================\n";

    // CONST: Default incoming values.
    private const string DEFAULT_USER_NAME = "Player";
    private const string DEFAULT_USER_ID   = "null";

    // CONST: Leaderboard parsing keys.
    private const string KEY_ABOVE     = "above";
    private const string KEY_ACTION    = "action";
    private const string KEY_BELOW     = "below";
    private const string KEY_BOOL_FALSE = "false";
    private const string KEY_BOOL_TRUE  = "true";
    private const string KEY_COUNTRY_CODE       = "country_id";
    private const string KEY_DATE_ACTIVE        = "date_active";
    private const string KEY_DATE_CONCLUDING    = "date_concluding";
    private const string KEY_DATE_END           = "date_end";
    private const string KEY_DATE_PREVIEW       = "date_preview";
    private const string KEY_DATE_SCORING       = "date_scoring";
    private const string KEY_DISPLAY_NAME       = "display_name";
    private const string KEY_GLOBAL             = "global";
    private const string KEY_FRIENDS            = "friends";
    private const string KEY_INCOME_PER_SECOND  = "income_per_second";
    private const string KEY_IS_DEBUG = "is_debug";
    private const string KEY_NEIGHBORS = "same";
    private const string KEY_PERCENTILE = "percentile";
    private const string KEY_RESULTS    = "results";
    private const string KEY_STATE      = "state";
    private const string KEY_SUB_TIER            = "sub_tier";
    private const string KEY_TIER_TYPE           = "tier_type";
    private const string KEY_TOURNAMENT          = "tournament";
    private const string KEY_TOURNAMENT_ID       = "token";
    private const string KEY_USER_ID             = "user_id";
    private const string KEY_USER_SUB_ID         = "user_sub_id";

    // CONST: The time between server calls to check if a new tournament is available.
    private const double LEADERBOARD_DELAY = 5 * 60.0 * 2.0;

    // CONST: File name for the log file.
    private const string LOG_FILE_NAME = "Tournaments.log";

    // CONST: The amount of time between calls to the server.
    private const float HEARTBEAT_DELAY = 2 * 60.0f;

    // CONST: The default friend index before calls to the server.
    private const int DEFAULT_FRIEND_INDEX = 10000;

    // CONST: SaveSystem keys.
    private const string SAVE_KEY_DATE_CACHED      = "TournamentManager::DateCached{0}";
    private const string SAVE_KEY_FRIEND_INDEX     = "TournamentManager::FriendIndex";
    private const string SAVE_KEY_FRIEND_INDEX_PREVIOUS = "TournamentManager::FriendIndexPrevious";
    private const string SAVE_KEY_INCOME_MAX       = "TournamentManager::IncomeMax{0}";
    private const string SAVE_KEY_INCOME_START     = "TournamentManager::IncomeStart{0}";
    private const string SAVE_KEY_IS_DEBUG_SERVER  = "TournamentManager::IsDebugServer";
    private const string SAVE_KEY_IS_EMULATING     = "TournamentManager::IsEmulating";
    private const string SAVE_KEY_LINEAGE_TYPE     = "TournamentManager::LineageType";
    private const string SAVE_KEY_PERCENTILE       = "TournamentManager::Percentile";
    private const string SAVE_KEY_PERCENTILE_PREVIOUS = "TournamentManager::PercentilePrevious";
    private const string SAVE_KEY_REWARD_CLAIMED   = "TournamentManager::RewardClaimed";
    private const string SAVE_KEY_SUB_TIER         = "TournamentManager::SubTier{0}";
    private const string SAVE_KEY_TIER_TYPE        = "TournamentManager::TierType{0}";
    public const string SAVE_KEY_TOURNAMENT_ID     = "TournamentManager::ID";

    // CONST: The amount of time to check out-of-sync values before refreshing.
    private const double OUT_OF_SYNC_SECONDS = 1.0 * 60.0;

    // CONST: Requirements to unlock the feature.
    public const int PLAYER_LEVEL_REQUIREMENT = 9;
    public const int PRESTIGE_REQUIREMENT     = 2;
    public const int SESSION_REQUIREMENT      = 2;

    // CONST: The dedicated asset bundle type for the tournament content.
    public const AssetBundleType ASSET_BUNDLE_TYPE = AssetBundleType.Tournaments;

    #endregion // Constants

    #region Variables

    private static readonly YieldInstruction WAIT_FOR_HEARTBEAT = new WaitForSeconds(HEARTBEAT_DELAY);

    // The active lineage feature (per player).
    public static LineageType ActiveLineage
    {
        get
        {
            return SaveSystem.get_enum<LineageType>(SAVE_KEY_LINEAGE_TYPE, LineageType.Invalid);
        }
        private set
        {
            if (value == ActiveLineage)
            {
                return;
            }

            SaveSystem.set_enum<LineageType>(SAVE_KEY_LINEAGE_TYPE, value);

            // Rebuild the per-lineage save keys.
            string lineage = EnumCache.LINEAGE_TYPE[value];
            s_save_key_current_sub_tier         = string.Format(SAVE_KEY_SUB_TIER, lineage);
            s_save_key_current_tier_type        = string.Format(SAVE_KEY_TIER_TYPE, lineage);
            s_save_key_date_cached              = string.Format(SAVE_KEY_DATE_CACHED, lineage);
            s_save_key_income_per_second_max    = string.Format(SAVE_KEY_INCOME_MAX, lineage);
            s_save_key_income_per_second_start  = string.Format(SAVE_KEY_INCOME_START, lineage);
        }
    }

    // The income before the last prestige.
    private static double  s_income_before_prestige      = 0;

    // The feature state based on dates and the server.
    public static FeatureState FeatureState               { get { return (IsAssetBundleOnDisk) ? (IsEmulating) ? s_feature_state : ((s_feature_state == s_feature_state_server) ? s_feature_state : FeatureState.Invalid) : FeatureState.Invalid; } }

    // Whether the asset bundle is available on disk.
    public static bool        IsAssetBundleOnDisk         { get; private set; }

    // Whether the player is meeting the requirements for the feature.
    public static bool        IsAvailable                 { get { return FeatureState != FeatureState.Invalid && FestivalManager.FeatureState == FeatureState.Invalid; } } 

    // Whether the user has been blacklisted (over usage of the game).
    public static bool        IsBlacklisted               { get
        {
            // Time cheater.
            if (Main.IsTimeCheater == true)
            {
                return true;
            }

            #if UNITY_ANDROID

            // Hacking: Too much premium.
            if (Statistics.get_num_acquired(PlayerResourceType.CurrencyPremium) >= 1000000)
            {
                return true;
            }

            // Hacking: Too much total.
            if (PlayerResourceManager.get_amount(PlayerResourceType.CurrencyPremium) >= 100000)
            {
                return true;
            }

            #endif

            return false;
        }
    }

    // The possible end dates.
    private static DateTime    s_date_preview               = new DateTime();
    private static DateTime    s_date_active                = new DateTime();
    private static DateTime    s_date_concluding            = new DateTime();
    private static DateTime    s_date_scoring               = new DateTime();
    private static DateTime    s_date_end                   = new DateTime();

    // The current list of contestants.
    public static TournamentLeauge CurrentLeague            { get; private set; }

    // The debug settings for a custom server.
    public static bool IsDebugServer                        { get { return (DebugManager.IsDebugBuild == true) ? SaveSystem.get_bool(SAVE_KEY_IS_DEBUG_SERVER, false)  : false; } private set { SaveSystem.set_bool(SAVE_KEY_IS_DEBUG_SERVER, value); } }

    // The debug toggle for using fake servers a user base.
    public static bool IsEmulating                          { get { return (DebugManager.IsDebugBuild == true) ? SaveSystem.get_bool(SAVE_KEY_IS_EMULATING, false)     : false; } private set { SaveSystem.set_bool(SAVE_KEY_IS_EMULATING, value); } }

    // Whether the user has joined the tournament.
    public static bool        IsEnrolled                   { get { return (string.IsNullOrEmpty(s_active_tournament_id) == false && TournamentID == s_active_tournament_id);  } }

    // Whether the reward has been awarded for this tournament.
    public static bool        IsRewardClaimed              { get { return SaveSystem.get_bool(SAVE_KEY_REWARD_CLAIMED, false); } private set { SaveSystem.set_bool(SAVE_KEY_REWARD_CLAIMED, value); } }

    // Whether the device is waiting for the asset bundle to be downloaded (and parsed).
    public static bool IsWaitingForAssetBundle              { get { return (IsAssetBundleOnDisk) ? false : (ActiveLineage != LineageType.Invalid && s_feature_state != FeatureState.Invalid); } }

    // Whether the server is processing or preparing to process.
    public static bool IsWaitingForServer                   { get { return (IsEmulating == true) ? false : (s_server_call_counter > 0 || (s_feature_state != FeatureState.Invalid && s_feature_state_server != FeatureState.Invalid) && (s_feature_state != s_feature_state_server || SecondsRemaining == OUT_OF_SYNC_SECONDS)); } }

    // The description and definition for this tournament.
    private static TournamentDefinition               s_definition         = null;

    // The current tournament id.
    private static string                      s_active_tournament_id = null;

    private static string s_friend_ids            = null;
    private static string s_save_key              = null;
    private static string s_save_key_current_sub_tier = null;
    private static string s_save_key_current_tier_type = null;
    private static string s_save_key_date_cached  = null;
    private static string s_save_key_income_per_second_max = null;
    private static string s_save_key_income_per_second_start = null;

    // StringBuilder for logging communication.
    private static StringBuilder s_sb                    = null;

    // Various time stamps with the serve to limit calls and ensure accuracy.
    private static double s_time_of_request_leaderboard = 0;
    private static double s_time_of_request_dates       = 0;

    // Counter for any RESTful server call.
    private static int s_server_call_counter            = 0;

    // Counter to check for out-of-sync dates, to increase the wait time between checks.
    private static double s_out_of_sync_counter         = 0;

    // Flag to enroll fake contestants once a debug server tournament has been created.
    private static bool s_debug_enroll_contestants = false;

    // Flag to check if the income_per_second_max has been changed since the last call to the server.
    private static bool s_is_dirty                      = false;

    // Callbacks for get_leaderboard() calls.
    private static Action<TournamentLeaderboard> on_request_leaderboard_callback           = null;
    private static Action                        on_request_current_percentile_callback    = null;

    // State of the feature on the client.
    private static FeatureState s_feature_state          = FeatureState.Invalid;
    private static FeatureState s_feature_state_previous = FeatureState.Invalid;
    private static FeatureState s_feature_state_server   = FeatureState.Invalid;

    // Coroutines
    private static Coroutine s_coroutine_update_state;
    private static Coroutine s_coroutine_heartbeat;
    private static Coroutine s_coroutine_debug_enroll_contestants;

    // Keys for SaveSystem upon enrollment.
    public static string TournamentID                       { get { return SaveSystem.get_string(SAVE_KEY_TOURNAMENT_ID, string.Empty); } private set { SaveSystem.set_string(SAVE_KEY_TOURNAMENT_ID, value); } }

    // The difference of sibling contenstants between now and the last heartbeat.
    public static int PreviousFriendIndex                   { get { return SaveSystem.get_int(SAVE_KEY_FRIEND_INDEX_PREVIOUS, DEFAULT_FRIEND_INDEX); } private set { SaveSystem.set_int(SAVE_KEY_FRIEND_INDEX_PREVIOUS, value); } }
    public static Percentile PreviousPercentile             { get { return SaveSystem.get_enum<Percentile>(SAVE_KEY_PERCENTILE_PREVIOUS, Percentile.TopHundred); } private set { SaveSystem.set_enum<Percentile>(SAVE_KEY_PERCENTILE_PREVIOUS, value); } }

    // The tier type played with before prestiging.
    private static TierType CurrentTierType                 { get { return SaveSystem.get_enum<TierType>(s_save_key_current_tier_type, TierType.Bronze); } set { if (value >= CurrentTierType) { SaveSystem.set_enum<TierType>(s_save_key_current_tier_type, value); } } }
    
    // The sub tier played with before prestiging.
    private static SubTier CurrentSubTier                   { get { return SaveSystem.get_enum<SubTier>(s_save_key_current_sub_tier, SubTier.One); } set { SaveSystem.set_enum<SubTier>(s_save_key_current_sub_tier, value); } }
    
    // The date caching the league being played with (between share incomes).
    private static DateTime DateCached                      { get { return SaveSystem.get_date(s_save_key_date_cached, new DateTime()); } set { SaveSystem.set_date(s_save_key_date_cached, value); } }

    [SerializeField] private List<TournamentDefinition> m_tournament_definitions;

    // Their index on the current leaderboard.
    public static int CurrentFriendIndex                    { get { return SaveSystem.get_int(SAVE_KEY_FRIEND_INDEX, DEFAULT_FRIEND_INDEX); } private set { SaveSystem.set_int(SAVE_KEY_FRIEND_INDEX, value); } }
    
    // The current percentile for this player.
    public static Percentile CurrentPercentile              { get { return SaveSystem.get_enum<Percentile>(SAVE_KEY_PERCENTILE, Percentile.Invalid); } private set { if (value != CurrentPercentile) { PreviousPercentile = CurrentPercentile; SaveSystem.set_enum<Percentile>(SAVE_KEY_PERCENTILE, value); } } }

    // The current debug tier type.
    public static TierType DebugTierType                    { get; private set; }        

    // The current debug sub tier.
    public static SubTier DebugSubTier                      { get; private set; }          
    
    // The current debug preview duration in seconds.
    public static int DebugDurationPreview                   { get; private set; }

    // The current debug active duration in seconds.
    public static int DebugDurationActive                    { get; private set; }

    // The key to look up in SaveSystem.
    private static string       SaveKey                     { get { if (FeatureState == FeatureState.Invalid || s_date_active.Equals(GameHelperTycoon.DEFAULT_DATE)) { s_save_key = string.Empty; } else if (string.IsNullOrEmpty(s_save_key)) { s_save_key = string.Format("TournamentManager::{0}", s_date_active.ToShortDateString()); }  return s_save_key; } }

    // The number of seconds remaining in the current state.
    public static double SecondsRemaining
    {
        get
        {
            if (s_feature_state != s_feature_state_server)
            {
                return OUT_OF_SYNC_SECONDS;
            }

            DateTime date = s_date_preview;

            switch (FeatureState)
            {
                case FeatureState.Preview      : date = s_date_active;     break;
                case FeatureState.Active       : date = s_date_scoring;    break;
                case FeatureState.Scoring      : date = s_date_concluding; break;
                case FeatureState.Concluding   : date = s_date_end;        break;
                case FeatureState.Invalid      : 
                {
                    return 86400 * 7;
                }
            }

            if (date > Main.Date)
            {
                s_out_of_sync_counter = 1;
                return (date - Main.Date).TotalSeconds;
            }
            else
            {
                process_out_of_sync();
                return OUT_OF_SYNC_SECONDS;
            }
        }
    }

    // The maximum play session income for the current session.
    public static double IncomePerSecondMax                 { get { return SaveSystem.get_double(s_save_key_income_per_second_max, 0); } set { if (value > IncomePerSecondMax) { SaveSystem.set_double(s_save_key_income_per_second_max, value); s_is_dirty = true; } } }

    // The income when the tournament started.
    public static double IncomePerSecondStart               { get { return SaveSystem.get_double(s_save_key_income_per_second_start, 0); } set { SaveSystem.set_double(s_save_key_income_per_second_start, value); } }

    #endregion // Variables

    #region Methods

    #region Overrides

    protected override void Awake()
    {
        base.Awake();

        DebugDurationPreview = (int)TimeSpan.FromMinutes(2).TotalSeconds;
        DebugDurationActive = (int)TimeSpan.FromMinutes(30).TotalSeconds;
        DebugTierType = TierType.Invalid;
        DebugSubTier = SubTier.Invalid;
    }

    public override void editor_validate()
    {
        m_tournament_definitions.ForEach(x =>
        {

        });
    }

    #endregion // Overrides

    #region Events

    public static event Action on_tournament_assign_league_event;
    public static event Action on_tournament_enroll_event;
    public static event Action<bool> on_tournament_reward_available_event;
    public static event Action on_tournament_state_changed_event;

    #endregion // Events

    public static void setup()
    {
        remove_listeners();
        stop_all_coroutines();

        // Check to see if the asset bundle is on disk.
        check_asset_bundle();
        clear_dates();
        s_out_of_sync_counter = 1;
        s_feature_state = FeatureState.Invalid;

        ActiveLineage = LineageType.Invalid;
        if (ABVariables.TOURNAMENTS_AVAILABLE == false)
        {
            return;
        }

        if (Main.Session < SESSION_REQUIREMENT || Statistics.get_num_prestiges(LineageType.Earth) < PRESTIGE_REQUIREMENT || Statistics.get_num_advisors_unlocked(LineageType.Earth) == 0 || IsBlacklisted == true)
        {
            return;
        }

        // Check if the player is level 9+.
        if (PlayerManager.Level < PLAYER_LEVEL_REQUIREMENT)
        {
            return;
        }

        // Black list
        if (IsBlacklisted == true)
        {
            return;
        }

        start_coroutine(setup_coroutine());
        
        if (ABVariables.DEBUG_TOURNAMENT_LOGGING == true)
        {
            start_coroutine(log_coroutine());
        }
    }

    

    public static void cache_previous_values()
    {
        PreviousFriendIndex = CurrentFriendIndex;
        PreviousPercentile = CurrentPercentile;
    }

    ///////////////////////////////////////////////////////
    ///////////////////////////////////////////////////////
    /////////////////// HELPER METHODS ////////////////////

    public static Percentile calculate_percentile(float percent)
    {
        if (percent <= 0.01f)
        {
            return Percentile.TopOne;
        }

        if (percent <= 0.02f)
        {
            return Percentile.TopTwo;
        }

        if (percent <= 0.03f)
        {
            return Percentile.TopThree;
        }

        if (percent <= 0.1f)
        {
            return Percentile.TopTen;
        }

        if (percent <= 0.25f)
        {
            return Percentile.TopTwentyFive;
        }

        if (percent <= 0.5f)
        {
            return Percentile.TopFifty;
        }

        if (percent <= 0.8f)
        {
            return Percentile.TopEighty;
        }

        if (percent <= 0.9f)
        {
            return Percentile.TopNinety;
        }

        return Percentile.TopHundred;
    }

    /// <summary>
    /// Checks the AssetBundleManager to see if the asset bundle is available on disk.
    /// </summary>
    public static void check_asset_bundle()
    {
        IsAssetBundleOnDisk = AssetBundleManager.is_available_on_disk(AssetBundleType.Tournaments);
    }

    /// <summary>
    /// Claim for reward based on this user's Percentile and current League.
    /// </summary>
    public static bool claim_reward()
    {
        TournamentReward reward = get_unclaimed_reward();

        if (reward == null)
        {
            return false;
        }

        reward.claim();
        IsRewardClaimed = true;
        return true;
    }

    /// <summary>
    /// Iterates through the lineage types to find the first available.
    /// </summary>
    /// <returns></returns>
    public static LineageType find_available_lineage()
    {
        for (int i = 0; i < EnumList.LINEAGE_TYPE.Length; i++)
        {
            LineageType type = EnumList.LINEAGE_TYPE[i];

            if (is_lineage_available(type) == true)
            {
                return type;
            }
        }

        return LineageType.Invalid;
    }

    /// <summary>
    /// A wrapper for Enum.Parse().
    /// </summary>
    /// <returns>The percentile.</returns>
    /// <param name="percentile_string">Percentile string.</param>
    public static Percentile get_percentile(string percentile_string)
    {
        if (string.IsNullOrEmpty(percentile_string) == true)
        {
            return Percentile.Invalid;
        }

        try
        {
            return (Percentile)Enum.Parse(typeof(Percentile), percentile_string, true);
        }
        catch (Exception)
        {
            
        }

        // Fallback to Invalid...
        return Percentile.Invalid;
    }

    public static Percentile get_percentile_above(Percentile percentile)
    {
        switch (percentile)
        {
            case Percentile.TopHundred:     return Percentile.TopNinety;
            case Percentile.TopNinety:      return Percentile.TopEighty;
            case Percentile.TopEighty:      return Percentile.TopFifty;
            case Percentile.TopFifty:       return Percentile.TopTwentyFive;
            case Percentile.TopTwentyFive:  return Percentile.TopTen;
            case Percentile.TopTen:         return Percentile.TopThree;
            case Percentile.TopThree:       return Percentile.TopTwo;
            case Percentile.TopTwo:         return Percentile.TopOne;
        }

        return Percentile.Invalid;
    }

    public static Percentile get_percentile_below(Percentile percentile)
    {
        switch (percentile)
        {
            case Percentile.TopNinety:      return Percentile.TopHundred;
            case Percentile.TopEighty:      return Percentile.TopNinety;
            case Percentile.TopFifty:       return Percentile.TopEighty;
            case Percentile.TopTwentyFive:  return Percentile.TopFifty;
            case Percentile.TopTen:         return Percentile.TopTwentyFive;
            case Percentile.TopThree:       return Percentile.TopTen;
            case Percentile.TopTwo:         return Percentile.TopThree;
            case Percentile.TopOne:         return Percentile.TopTwo;
        }

        return Percentile.Invalid;
    }

    public static AdvisorBase get_random_advisor(Percentile percentile)
    {
        if (s_definition == null)
        {
            return null;
        }

        return s_definition.get_random_advisor(percentile);
    }

    /// <summary>
    /// Gets the reward corresponding with the given percentile.
    /// </summary>
    /// <param name="percentile"></param>
    /// <returns></returns>
    public static TournamentReward get_reward(Percentile percentile)
    {
        if (s_definition == null)
        {
            return null;
        }

        return s_definition.get_reward(CurrentLeague, percentile);
    }

    /// <summary>
    /// Gets the reward corresponding with the given league and percentile.
    /// </summary>
    /// <param name="league"></param>
    /// <param name="percentile"></param>
    /// <returns></returns>
    public static TournamentReward get_reward(TournamentLeauge league, Percentile percentile)
    {
        if (s_definition == null)
        {
            return null;
        }

        return s_definition.get_reward(league, percentile);
    }

    // Returns the full list of rewards for a given league.
    public static List<TournamentReward> get_rewards(TournamentLeauge league)
    {
        if (s_definition == null)
        {
            return null;
        }

        return s_definition.get_rewards(league);
    }

    public static string get_sub_id(GCFacebookFriend user)
    {
        if (user == null)
        {
            return string.Empty;
        }

        return user.Id.Substring(Math.Max(0, user.Id.Length - 4));
    }

    /// <summary>
    /// Gets the reward corresponding with the user's Percentile and League.
    /// </summary>
    /// <returns></returns>
    public static TournamentReward get_unclaimed_reward()
    {
        if (s_definition == null || IsEnrolled == false || FeatureState != FeatureState.Concluding || IsRewardClaimed == true)
        {
            return null;
        }

        TournamentReward reward = s_definition.get_reward(CurrentLeague, CurrentPercentile);
        
        return reward;
    }

    /// <summary>
    /// Returns true if the user can enroll in the tournament.
    /// </summary>
    /// <returns></returns>
    public static bool is_enroll_available()
    {
        if (string.IsNullOrEmpty(s_active_tournament_id) == true)
        {
            process_out_of_sync();
            return false;
        }

        // Do not enroll if the lineage is not active.
        if (ActiveLineage != KingdomManager.ActiveLineage || IsEnrolled == true)
        {
            return false;
        }

        // Make sure the logged in Facebook user is available.
        if (GCFacebookManager.Instance.IsLoggedIn == true && null == (GCFacebookManager.Instance.CurrentUser))
        {
            return false;
        }

        return true;
    }

    public static bool is_lineage_available(LineageType lineage_type)
    {
        switch (lineage_type)
        {
            case LineageType.Earth : return true;
            case LineageType.Space : return false;
            case LineageType.Jungle: return false;
        }

        return false;
    }

    /// <summary>
    /// Requests a list of tournament dates.
    /// </summary>
    public static void request_dates()
    {
        if (IsEmulating == true)
        {
            update_state();
            return;
        }
        
        s_time_of_request_dates = Main.CurrentTime;
        Dictionary<string, object> data = new Dictionary<string, object>();
        send_server_call(RESTfulActionType.TournamentGetState, data, on_get_tournament_state_result);
    }

    public static void request_leaderboard(Action<TournamentLeaderboard> callback)
    {
        s_time_of_request_leaderboard = Main.CurrentTime;

        if (IsEmulating == true)
        {
            TournamentLeaderboard leaderboard = TournamentEmulator.get_leaderboard();
            parse_leaderboard(leaderboard);
            if (callback != null)
            {
                callback(leaderboard);
            }
            return;
        }

        // Build the friend ids to send to the server.
        if (s_friend_ids == null)
        {
            build_friend_ids();
        }

        on_request_leaderboard_callback = callback;

        Dictionary<string, object> data = new Dictionary<string, object> 
        {
            { KEY_FRIENDS, s_friend_ids } 
        };

        send_server_call(RESTfulActionType.TournamentGetLeaderboard, data, on_request_leaderboard_result);
    }

    /// <summary>
    /// Requests the current percentile for this player.
    /// </summary>
    public static void request_current_percentile(Action callback = null)
    {
        // No reason to update if the user isn't enrolled.
        if (IsEnrolled == false)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        if (IsEmulating == true)
        {
            CurrentPercentile = TournamentEmulator.get_percentile(IncomePerSecondMax);
            if (callback != null)
            {
                callback();
            }
            return;
        }

        // Set the callback for parsing the server response for additional operations.
        if (callback != null)
        {
            on_request_current_percentile_callback = callback;
        }

        // Data should contain the current user's CurrentIncome.
        Dictionary<string, object> data = new Dictionary<string, object> {
            { KEY_INCOME_PER_SECOND, IncomePerSecondMax.ToString() }
        };

        // Send to the server.
        send_server_call(RESTfulActionType.TournamentGetPercentile, data, on_request_current_percentile_result);
    }

    /// <summary>
    /// Moves the emulated tournament ahead by a day.
    /// </summary>
    [Conditional("UNITY_EDITOR")][Conditional("DEBUG")]
    public static void debug_advance_to_next()
    {
        if (IsEmulating == true)
        {
            if (string.IsNullOrEmpty(s_save_key_date_cached) == false && DateCached != GameHelperTycoon.DEFAULT_DATE)
            {
                DateCached = DateCached.Subtract(new TimeSpan(24, 0, 0));
            }
            setup();
        }
    }

    [Conditional("DEBUG")][Conditional("UNITY_EDITOR")]
    public static void debug_assign_league()
    {
        if (s_definition == null)
        {
            assign_definition();
        }
        
        CurrentTierType = DebugTierType;
        CurrentSubTier = DebugSubTier;
        CurrentLeague = s_definition.get_league(CurrentTierType, CurrentSubTier);
    }

    /// <summary>
    /// Moves to the next duration in which to move the DEBUG_DURATION_ACTIVE to.
    /// </summary>
    [Conditional("UNITY_EDITOR")][Conditional("DEBUG")]
    public static void debug_cycle_duration_active()
    {
        switch (DebugDurationActive)
        {
            case 5 * 60:        DebugDurationActive = 15 * 60;  break;
            case 15 * 60:       DebugDurationActive = 30 * 60;  break;
            case 30 * 60:       DebugDurationActive = 60 * 60;  break;
            case 60 * 60:       DebugDurationActive = 24 * 60 * 60; break;
            case 24 * 60 * 60:  DebugDurationActive = 5 * 60; break;
            default:            DebugDurationActive = 5 * 60; break;
        }
    }

    /// <summary>
    /// Moves to the next duration in which to move the DEBUG_DURATION_PREVIEW to.
    /// </summary>
    [Conditional("DEBUG")][Conditional("UNITY_EDITOR")]
    public static void debug_cycle_duration_preview()
    {
        switch (DebugDurationPreview)
        {
            case 0 * 60:        DebugDurationPreview = 2 * 60;  break;
            case 2 * 60:        DebugDurationPreview = 5 * 60;  break;
            case 5 * 60:        DebugDurationPreview = 15 * 60; break;
            case 15 * 60:       DebugDurationPreview = 24 * 60 * 60; break;
            case 24 * 60 * 60:  DebugDurationPreview = 0 * 60; break;
            default:            DebugDurationPreview = 0 * 60; break;
        }
    }

    /// <summary>
    /// Increases the debug sub tier so that the person can see the sub_tier.
    /// </summary>
    [Conditional("UNITY_EDITOR")][Conditional("DEBUG")]
    public static void debug_cycle_sub_tier()
    {
        if (DebugSubTier < SubTier.Ten)
        {
            DebugSubTier += 1;
        }
        else
        {
            DebugSubTier = SubTier.Invalid;
        }
    }

    /// <summary>
    /// Increases the debug tier type so that the person can see the tier_type.
    /// </summary>
    [Conditional("DEBUG")][Conditional("UNITY_EDITOR")]
    public static void debug_cycle_tier_type()
    {
        if (DebugTierType < TierType.Gold)
        {
            DebugTierType += 1;
        }
        else
        {
            DebugTierType = TierType.Invalid;
        }
    }

    /// <summary>
    /// Removes the tournament bundle from disk.
    /// </summary>
    [Conditional("DEBUG")][Conditional("UNITY_EDITOR")]
    public static void debug_delete_asset_bundle()
    {
        IsAssetBundleOnDisk = false;
        AssetBundleManager.delete_asset_bundle(AssetBundleType.Tournaments);
    }

    // Returns the raw dates.
    public static void debug_get_dates(out DateTime date_preview, out DateTime date_active, out DateTime date_scoring, out DateTime date_concluding, out DateTime date_end)
    {
        date_preview = s_date_preview;
        date_active = s_date_active;
        date_scoring = s_date_scoring;
        date_concluding = s_date_concluding;
        date_end = s_date_end;
    }

    public static void debug_get_feature_state(out FeatureState feature_state_client, out FeatureState feature_state_server)
    {
        feature_state_client = s_feature_state;
        feature_state_server = s_feature_state_server;
    }

    /// <summary>
    /// Returns the active tournament id.
    /// </summary>
    /// <returns></returns>
    public static string debug_get_server_id()
    {
        return s_active_tournament_id;
    }

    /// <summary>
    /// Manually sets the seconds remaining.
    /// </summary>
    /// <param name="seconds"></param>
    [Conditional("DEBUG")][Conditional("UNITY_EDITOR")]
    public static void debug_set_seconds_remaining(double seconds)
    {
        if (FeatureState == FeatureState.Invalid || IsEmulating == false)
        {
            return;
        }

        TimeSpan span = new TimeSpan(24, 0, 0);

        switch (FeatureState)
        {
            case FeatureState.Preview :
                {
                    s_date_active = Main.Date.AddSeconds(seconds);
                    s_date_preview = s_date_active.Subtract(span);
                    s_date_scoring = s_date_active.AddDays(1);
                    s_date_concluding = s_date_scoring.AddMinutes(1);
                    s_date_end = s_date_concluding.AddDays(3);
                }
                break;

            case FeatureState.Active :
                {
                    s_date_scoring = Main.Date.AddSeconds(seconds);
                    s_date_active = s_date_scoring.Subtract(span);
                    s_date_preview = s_date_active.Subtract(span);
                    s_date_concluding = s_date_scoring.AddMinutes(1);
                    s_date_end = s_date_concluding.AddDays(3);
                }
                break;

            case FeatureState.Scoring :
                {
                    s_date_concluding = Main.Date.AddSeconds(seconds);
                    s_date_scoring = s_date_concluding.Subtract(new TimeSpan(0, 1, 0));
                    s_date_active = s_date_scoring.Subtract(span);
                    s_date_preview = s_date_active.Subtract(span);
                    s_date_end = s_date_concluding.AddDays(3);
                }
                break;

            case FeatureState.Concluding :
                {
                    s_date_end = Main.Date.AddSeconds(seconds);
                    s_date_concluding = s_date_end.Subtract(span).Subtract(span).Subtract(span);
                    s_date_scoring = s_date_concluding.Subtract(new TimeSpan(0, 1, 0));
                    s_date_active = s_date_scoring.Subtract(span);
                    s_date_preview = s_date_active.Subtract(span);
                }
                break;
        }

        wait_to_call(update_state, (float)seconds);
    }

    [Conditional("DEBUG")][Conditional("UNITY_EDITOR")]
    public static void debug_server_calculate()
    {
        if (IsDebugServer == false)
        {
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        send_server_call(RESTfulActionType.TournamentDebugCalculate, data, on_debug_server_calculate_result);
    }

    [Conditional("UNITY_EDITOR")][Conditional("DEBUG")]
    public static void debug_server_create(bool add_fake_users)
    {
        if (IsDebugServer == false)
        {
            return;
        }

        s_debug_enroll_contestants = add_fake_users;

        string format = "yyyy-MM-dd HH':'mm':'ss";
        DateTime date_active = Main.Date.AddSeconds(DebugDurationPreview);
        DateTime date_concluding = date_active.AddSeconds(DebugDurationActive);

        Dictionary<string, object> data = new Dictionary<string, object> {
            { KEY_DATE_ACTIVE, date_active.ToString(format) },
            { KEY_DATE_CONCLUDING, date_concluding.ToString(format) },
            { KEY_IS_DEBUG, KEY_BOOL_TRUE }
        };

        send_server_call(RESTfulActionType.TournamentDebugCreate, data, on_debug_server_create_result);
    }

    [Conditional("DEBUG")][Conditional("UNITY_EDITOR")]
    public static void debug_server_end()
    {
        if (IsDebugServer == false)
        {
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        send_server_call(RESTfulActionType.TournamentDebugEnd, data, on_debug_server_end_result);
    }

    [Conditional("UNITY_EDITOR")][Conditional("DEBUG")]
    public static void debug_server_reset()
    {
        if (IsDebugServer == false)
        {
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        send_server_call(RESTfulActionType.TournamentDebugReset, data, on_debug_server_reset_result);
    }

    [Conditional("UNITY_EDITOR")][Conditional("DEBUG")]
    public static void debug_toggle_debug_server(bool value)
    {
        IsDebugServer = value;
        IsEmulating = false;
        clear_data();
        setup();
    }

    [Conditional("UNITY_EDITOR")][Conditional("DEBUG")]
    public static void debug_toggle_emulation(bool value)
    {
        IsDebugServer = false;
        IsEmulating = value;

        clear_data();
        setup();
        if (IsEmulating == false)
        {
            return;
        }

        s_definition = Data.m_tournament_definitions.Find(x => x.LineageType == KingdomManager.ActiveLineage) ?? Data.m_tournament_definitions[0];
        CurrentLeague = s_definition.get_league(CurrentTierType, CurrentSubTier);
        ActiveLineage = s_definition.LineageType;

        s_date_active = new DateTime(Main.Date.Year, Main.Date.Month, Main.Date.Day, 4, 0, 0, 0, DateTimeKind.Utc).AddDays(1);
        s_date_preview = s_date_active.Subtract(new TimeSpan(24, 0, 0));
        s_date_scoring = s_date_active.AddDays(1);
        s_date_concluding = s_date_scoring.AddMinutes(1);
        s_date_end = s_date_concluding.AddDays(3);
    }

    private static void assign_definition()
    {
        if (ActiveLineage == LineageType.Invalid)
        {
            ActiveLineage = find_available_lineage();
        }

        s_definition = Data.m_tournament_definitions.Find(x => x.LineageType == KingdomManager.ActiveLineage);
    }

    private static void assign_league()
    {
        if (s_definition == null)
        {
            assign_definition();
        }

        TournamentLeauge league = null;

        // This is the debug selection for league.
        if (DebugManager.IsDebugBuild == true && DebugTierType != TierType.Invalid && DebugSubTier != SubTier.Invalid)
        {
            league = s_definition.get_league(DebugTierType, DebugSubTier);
        }
        // This is a players income league based upon save you data.
        else
        {
            // There are player's who play the game many times; however, most people's tipping point is at the time of prestige.
            double income = (IncomePerSecondMax > 0) ? IncomePerSecondMax : BuildingManager.MaxIncomePerSecond;
            league = s_definition.get_league(income);
        }

        // Compare leagues in case something has been messed up (debug) and each new day we want to start in the next league.
        if (league != null)
        {
            if (league.TierType > CurrentTierType)
            {
                CurrentTierType = league.TierType;
                CurrentSubTier = league.SubTier;
            }
            else if (league.TierType == CurrentTierType && league.SubTier > CurrentSubTier)
            {
                CurrentSubTier = league.SubTier;
            }
        }

        CurrentLeague = s_definition.get_league(CurrentTierType, CurrentSubTier);

        if (IsEmulating == true)
        {
            TournamentEmulator.build_contestants(CurrentLeague);
        }

        // Notify subscribers that the league has been assigned.
        if (on_tournament_assign_league_event != null)
        {
            on_tournament_assign_league_event();
        }
    }

    private static TournamentContestant build_contestant(Dictionary<string, object> data)
    {
        if (data == null)
        {
            return null;
        }

        string            display_name = string.Empty;
        string            percentile_string = string.Empty;
        string            sub_id = string.Empty;
        double           income_per_second = 0;

        DictHelper.try_get_string(data, KEY_DISPLAY_NAME, out display_name, false);
        DictHelper.try_get_double(data, KEY_INCOME_PER_SECOND, out income_per_second, false);
        DictHelper.try_get_string(data, KEY_PERCENTILE, out percentile_string, false);
        DictHelper.try_get_string(data, KEY_USER_SUB_ID, out sub_id, false);

        Percentile percentile = get_percentile(percentile_string);

        if (string.IsNullOrEmpty(display_name) == true || income_per_second == 0 || percentile == Percentile.Invalid)
        {
            return null;
        }

        GCFacebookFriend friend = find_friend(sub_id);

        if (friend != null)
        {
            return new TournamentContestant(friend, income_per_second, percentile);
        }

        return new TournamentContestant(sub_id, display_name, income_per_second, percentile);
    }

    private static List<TournamentContestant> build_contestants(List<object> list)
    {
        List<TournamentContestant> contestants = new List<TournamentContestant>();

        if (list == null)
        {
            return contestants;
        }

        for (int i = 0; i < list.Count; i++)
        {
            Dictionary<string, object> data = list[i] as Dictionary<string, object>;

            TournamentContestant contestant = build_contestant(data);
            if (contestant == null)
            {
                continue;
            }

            contestants.Add(contestant);
        }

        return contestants;
    }

    private static void build_friend_ids()
    {
        // Build the comma-delimited list of friends id.
        List<string> friend_ids = new List<string>(GCFacebookManager.Instance.FriendIds);
        if (GCFacebookManager.Instance.CurrentUser != null)
        {
            friend_ids.Add(GCFacebookManager.Instance.CurrentUser.Id);
        }
        s_friend_ids = string.Join(",", friend_ids.ToArray());
    }

    private static void clear_data()
    {
        s_definition = null;
        s_active_tournament_id = null;
        s_feature_state = FeatureState.Invalid;
        s_feature_state_previous = FeatureState.Invalid;
        s_out_of_sync_counter = 1;

        ActiveLineage = LineageType.Invalid;
        CurrentPercentile = Percentile.Invalid;
        IsRewardClaimed = false;
        PreviousFriendIndex = DEFAULT_FRIEND_INDEX;
        PreviousPercentile = Percentile.TopHundred;
        TournamentID = string.Empty;

        // Notify subscribers that the state has changed.
        if (on_tournament_state_changed_event != null)
        {
            on_tournament_state_changed_event();
        }
    }

    // Clears out all the dates and prevents additional calls to the server in the current instance.
    private static void clear_dates()
    {
        s_date_active       = GameHelperTycoon.DEFAULT_DATE;
        s_date_preview      = GameHelperTycoon.DEFAULT_DATE;
        s_date_concluding   = GameHelperTycoon.DEFAULT_DATE;
        s_date_scoring      = GameHelperTycoon.DEFAULT_DATE;
        s_date_end          = GameHelperTycoon.DEFAULT_DATE;
    }

    private static void enroll(string tournament_id)
    {
        if (IsEnrolled == true || FeatureState != FeatureState.Active)
        {
            return;
        }

        CurrentPercentile = Percentile.TopHundred;
        IncomePerSecondStart = s_income_before_prestige;
        PreviousFriendIndex = DEFAULT_FRIEND_INDEX;
        PreviousPercentile = Percentile.TopHundred;
        TournamentID = tournament_id;
        SaveSystem.set_double(s_save_key_income_per_second_max, 0);

        if (IsEmulating == true)
        {
            TournamentEmulator.build_contestants(CurrentLeague);
        }

        if (on_tournament_enroll_event != null)
        {
            on_tournament_enroll_event();
        }
    }

    private static GCFacebookFriend find_friend(string sub_id)
    {
        // Check the current user first.
        GCFacebookFriend friend = GCFacebookManager.Instance.CurrentUser;
        if (friend != null && friend.Id.EndsWith(sub_id) == true)
        {
            return friend;
        }

        // Check the friend list next.
        List<GCFacebookFriend> friends = (GCFacebookManager.Instance.Friends);

        for (int i = 0; i < friends.Count; i++)
        {
            friend = friends[i];
            if (friend != null && friend.Id.EndsWith(sub_id) == true)
            {
                return friend;
            }

        }

        return null;
    }

    private static string get_user_display_name()
    {
        GCFacebookFriend user = GCFacebookManager.Instance.CurrentUser;

        // No logged in user.
        if (user == null)
        {
            return DEFAULT_USER_NAME;
        }

        // First name is empty.
        if (string.IsNullOrEmpty(user.FirstName) == true)
        {
            return DEFAULT_USER_NAME;
        }

        // Last name is empty.
        if (string.IsNullOrEmpty(user.LastName) == true)
        {
            return user.FirstName;
        }

        // Finish off with a format containing the last initial.
        return string.Format("{0} {1}.", user.FirstName, user.LastName[0]);
    }

    private static void log(RESTfulServerCall server_call, string header)
    {
        if (server_call == null || server_call.Data == null)
        {
            return;
        }

        if (s_sb == null)
        {
            s_sb = new StringBuilder(4096);
        }

        s_sb.AppendLine(header);
        s_sb.AppendLine("Date: " + GameHelperTycoon.to_short_long_string(Main.Date));
        s_sb.AppendLine("UTC Now: " + GameHelperTycoon.to_short_long_string(DateTime.UtcNow));
        s_sb.AppendLine("Seconds OOS: " + Main.SecondsOutOfSync);
        s_sb.AppendLine(string.Empty);

        log_dictionary(server_call.Data);
        log_dictionary(server_call.ResponseData);

        s_sb.AppendLine("\n");
    }

    private static void log_dictionary(Dictionary<string, object> data)
    {
        if (data == null || data.Count == 0)
        {
            return;
        }

        foreach (var entry in data)
        {
            if (entry.Value is string)
            {
                s_sb.AppendLine(string.Format("{0} : {1}", entry.Key.ToUpper(), entry.Value));
            }
            else if (entry.Value is List<object>)
            {
                (entry.Value as List<object>).ForEach(x =>
                {
                    s_sb.AppendLine(string.Format("{0} : {1}", entry.Key.ToUpper(), x));
                });
            }
            else if (entry.Value is Dictionary<string, object>)
            {
                log_dictionary(entry.Value as Dictionary<string, object>);
            }
        }
    }

    private static void log_to_file()
    {
        if (s_sb == null)
        {
            return;
        }

        string file_path = string.Empty;

        #if UNITY_ANDROID && !UNITY_EDITOR
        
        file_path = string.Format("{0}/{1}", "/sdcard", LOG_FILE_NAME);

        #endif // UNITY_ANDROID

        #if UNITY_EDITOR

        file_path = string.Format("{0}/{1}", Application.streamingAssetsPath, LOG_FILE_NAME);

        #endif // UNITY_EDITOR

        try
        {
            File.AppendAllText(file_path, s_sb.ToString());
        }
        catch (Exception)
        {
            return;
        }
        
        s_sb.Length = 0;
        s_sb.Capacity = 0;
    }

    private static void parse_leaderboard(TournamentLeaderboard leaderboard)
    {
        GCFacebookFriend        user = GCFacebookManager.Instance.CurrentUser;

        // If the leaderboard is invalid or the user is not logged in we cannot parse data.
        if (leaderboard == null || leaderboard.Friends == null || user == null)
        {
            return;
        }

        for (int i = 0; i < leaderboard.Friends.Count; i++)
        {
            TournamentContestant contestant = leaderboard.Friends[i];
            if (contestant.Friend != null && contestant.Friend.Id == user.Id)
            {
                CurrentFriendIndex = i;
                break;
            }
        }

        if (PreviousFriendIndex == DEFAULT_FRIEND_INDEX)
        {
            PreviousFriendIndex = CurrentFriendIndex;
        }
    }

    /// <summary>
    /// Parses the 'results' from the Server, which hold the user's percentile.
    /// </summary>
    /// <param name="server_call"></param>
    private static void parse_results(RESTfulServerCall server_call)
    {
        Dictionary<string, object>      results_obj = null;
        if (DictHelper.try_get_object<Dictionary<string, object>>(server_call.ResponseData, KEY_RESULTS, out results_obj, false) == false)
        {
            return;
        }

        // Get the percentile for the current user.
        string percentile_str = string.Empty;
        if (DictHelper.try_get_string(results_obj, KEY_PERCENTILE, out percentile_str, false) == false)
        {
            return;
        }

        Percentile percentile = get_percentile(percentile_str);

        if (percentile != Percentile.Invalid)
        {
            CurrentPercentile = percentile;
        }
    }

    private static void post_income()
    {
        if (IsEmulating == true)
        {
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object> {
            { KEY_INCOME_PER_SECOND, IncomePerSecondMax.ToString() }
        };

        send_server_call(RESTfulActionType.TournamentPostIncome, data, on_post_income_result);
    }

    private static void process_out_of_sync()
    {
        if (s_server_call_counter > 0)
        {
            return;
        }

        if (Main.CurrentTime - s_time_of_request_dates >= (OUT_OF_SYNC_SECONDS) * s_out_of_sync_counter)
        {
            s_out_of_sync_counter += 1;
            wait_to_call(request_dates, ref s_coroutine_update_state, 0f);
        }
    }

    private static void send_server_call(RESTfulActionType action_type, Dictionary<string, object> data, Action<GCServerRelay> on_call_finished_event)
    {
        // Always add tournament id as well as a unique user 
        data[KEY_TOURNAMENT_ID] = IsDebugServer == true ? "debug" : (IsEnrolled == true ? TournamentID : s_active_tournament_id ?? string.Empty);

        if (data.ContainsKey(KEY_USER_ID) == false)
        {
            GCFacebookFriend user = GCFacebookManager.Instance.CurrentUser;
            data[KEY_USER_ID] = (user != null) ? user.Id : DEFAULT_USER_ID;
        }

        // Make the post call.
        RESTfulServerCall server_call = new RESTfulServerCall(action_type, data);
        server_call.on_call_finished_event += on_call_finished_event;
        server_call.send();
        s_server_call_counter += 1;

        #if !UNITY_EDITOR || ENABLE_TOURNAMENT_LOGGING
        if (ABVariables.DEBUG_TOURNAMENT_LOGGING == true)
        {
            log(server_call, HEADER_SENDING);
        }
        #endif
    }

    private static void update_state()
    {
        check_asset_bundle();
        
        if (s_definition == null)
        {
            s_feature_state = FeatureState.Invalid;
        }
        else if (Main.Date < s_date_preview)
        {
            s_feature_state = FeatureState.Invalid;
        }
        else if (Main.Date < s_date_active)
        {
            s_feature_state = FeatureState.Preview;
        }
        else if (Main.Date < s_date_scoring)
        {
            s_feature_state = FeatureState.Active;
        }
        else if (Main.Date < s_date_concluding)
        {
            s_feature_state = FeatureState.Scoring;
        }
        else if (Main.Date < s_date_end)
        {
            s_feature_state = FeatureState.Concluding;
        }
        else
        {
            s_feature_state = FeatureState.Invalid;
        }

        if (IsEmulating == true)
        {
            s_feature_state_server = s_feature_state;
        }

        if (s_feature_state != FeatureState.Invalid)
        {
            wait_to_call(request_dates, ref s_coroutine_update_state, (float)SecondsRemaining);
        }

        if (FeatureState == s_feature_state_previous)
        {
            return;
        }

        s_feature_state_previous = FeatureState;

        start_coroutine(heartbeat_coroutine(), ref s_coroutine_heartbeat);

        if (on_tournament_state_changed_event != null)
        {
            on_tournament_state_changed_event();
        }
    }

    private static RESTfulServerCall validate_response(object obj)
    {
        s_server_call_counter -= 1;

        RESTfulServerCall server_call = obj as RESTfulServerCall;

        #if !UNITY_EDITOR || ENABLE_TOURNAMENT_LOGGING
        if (ABVariables.DEBUG_TOURNAMENT_LOGGING == true)
        {
            log(server_call, HEADER_RECEIVING);
        }
        #endif

        if (RESTfulServerCall.validate_response(server_call) == false)
        {
            return null;
        }

        return server_call;
    }

    private static void add_listeners()
    {
        remove_listeners();

        BuildingFranchise.on_franchise_income_changed_event += on_franchise_income_changed_listener;
        DownloadManager.on_bundle_load_succeeded_event += on_bundle_load_succeeded_listener;
        GCFacebookManager.on_friends_loaded_event += on_friends_loaded_listener;
        Main.on_game_unpause_event += on_game_unpause_listener;
        PlayerManager.on_player_prestige_start_event += on_player_prestige_start_listener;
        PlayerManager.on_player_prestige_complete_event += on_player_prestige_complete_listener;
        TapManager.on_tap_streak_complete_event += on_tap_streak_complete_listener;
    }

    private static void remove_listeners()
    {
        BuildingFranchise.on_franchise_income_changed_event -= on_franchise_income_changed_listener;
        DownloadManager.on_bundle_load_succeeded_event -= on_bundle_load_succeeded_listener;
        GCFacebookManager.on_friends_loaded_event -= on_friends_loaded_listener;
        Main.on_game_unpause_event -= on_game_unpause_listener;
        PlayerManager.on_player_prestige_start_event -= on_player_prestige_start_listener;
        PlayerManager.on_player_prestige_complete_event -= on_player_prestige_complete_listener;
        TapManager.on_tap_streak_complete_event -= on_tap_streak_complete_listener;
    }

    private static IEnumerator setup_coroutine()
    {
        request_dates();
        while (s_server_call_counter > 0)
        {
            yield return GameHelperTycoon.WAIT_FOR_SECOND;
        }

        if (s_date_active == GameHelperTycoon.DEFAULT_DATE)
        {
            yield break;
        }

        if (Main.are_dates_consecutive(s_date_preview, s_date_active, s_date_concluding, s_date_end) == false)
        {
            yield break;
        }

        LineageType lineage_type = ActiveLineage;
        if (lineage_type == LineageType.Invalid)
        {
            lineage_type = find_available_lineage();
        }

        TournamentDefinition definition = Data.m_tournament_definitions.Find(x => x.LineageType == lineage_type);
        if (definition == null)
        {
            yield break;
        }

        s_save_key_date_cached = string.Format(SAVE_KEY_DATE_CACHED, EnumCache.LINEAGE_TYPE[lineage_type]);
        if (DateCached < s_date_active)
        {
            string active_tournament_id = s_active_tournament_id;
            clear_data();
            s_active_tournament_id = active_tournament_id;
            DateCached = s_date_active;
        }

        ActiveLineage = lineage_type;
        s_definition = definition;
        s_definition.setup();

        CurrentLeague = s_definition.get_league(CurrentTierType, CurrentSubTier);
        add_listeners();
        update_state();
        request_current_percentile();

        if (IsEmulating == true)
        {
            TournamentEmulator.build_contestants(CurrentLeague);
        }

        if (on_tournament_assign_league_event != null)
        {
            on_tournament_assign_league_event();
        }
    }

    private static IEnumerator heartbeat_coroutine()
    {
        while (FeatureState == FeatureState.Active)
        {
            yield return GameHelperTycoon.WAIT_FOR_SECONDS_05;

            if (IsEnrolled == false || IsWaitingForServer == true)
            {
                continue;
            }

            // Udpate the leaderboard.
            if (Main.CurrentTime - s_time_of_request_leaderboard > LEADERBOARD_DELAY)
            {
                request_leaderboard(null);
            }

            // Update the percentile.
            IncomePerSecondMax = BuildingManager.IncomePerSecond;

            if (s_is_dirty == false)
            {
                continue;
            }

            post_income();
            request_current_percentile();

            // Clean up before looping.
            s_is_dirty = false;
            yield return WAIT_FOR_HEARTBEAT;
        }
    }

    private static IEnumerator log_coroutine()
    {
        while (true)
        {
            yield return GameHelperTycoon.WAIT_FOR_SECONDS_05;

            if (s_sb == null || s_sb.Length == 0)
            {
                continue;
            }

            log_to_file();
        }
    }

    private static IEnumerator debug_enroll_contestants_coroutine()
    {
        while (IsWaitingForServer == true)
        {
            yield return GameHelperTycoon.WAIT_FOR_DECISECOND;
        }

        yield return new WaitForSeconds((float)SecondsRemaining);

        TournamentContestant[]        contestants = TournamentEmulator.build_contestants(CurrentLeague);
        string                        tier_type   = EnumCache.TIER_TYPE[CurrentTierType];
        string                        sub_tier    = EnumCache.SUB_TIER[CurrentSubTier];

        yield return GameHelperTycoon.WAIT_FOR_SECONDS_05;

        for (int i = 0; i < contestants.Length; i++)
        {
            yield return GameHelperTycoon.WAIT_FOR_DECISECOND;
            TournamentContestant contestant = contestants[i];

            Dictionary<string, object> data = new Dictionary<string, object> 
            {
                { KEY_USER_ID, contestant.UniqueID },
                { KEY_COUNTRY_CODE, "NA" },
                { KEY_TIER_TYPE, tier_type },
                { KEY_SUB_TIER, sub_tier },
                { KEY_DISPLAY_NAME, contestant.DisplayName }
            };

            send_server_call(RESTfulActionType.TournamentEnroll, data, on_debug_server_enroll_contestant_result);
        }

        yield return GameHelperTycoon.WAIT_FOR_SECONDS_05;

        for (int i = 0; i < contestants.Length; i++)
        {
            yield return GameHelperTycoon.WAIT_FOR_DECISECOND;
            TournamentContestant contestant = contestants[i];

            Dictionary<string, object> data = new Dictionary<string, object>
            { 
                { KEY_USER_ID, contestant.UniqueID },
                { KEY_INCOME_PER_SECOND, contestant.IncomePerSecond.ToString() }
            };

            send_server_call(RESTfulActionType.TournamentPostIncome, data, on_debug_server_post_income_result);
        }

        yield return GameHelperTycoon.WAIT_FOR_SECONDS_05;
    }

    private static void on_debug_server_calculate_result(object obj)
    {
        #region Validation

        RESTfulServerCall response = validate_response(obj);
        if (response == null)
        {
            return;
        }

        #endregion // Validation
    }

    private static void on_debug_server_create_result(object obj)
    {
        #region Validation

        RESTfulServerCall response = validate_response(obj);
        if (response == null)
        {
            return;
        }

        #endregion // Validation

        setup();

        if (s_debug_enroll_contestants == false)
        {
            return;
        }

        s_debug_enroll_contestants = false;
        start_coroutine(debug_enroll_contestants_coroutine(), ref s_coroutine_debug_enroll_contestants);
    }

    private static void on_debug_server_end_result(object obj)
    {
        #region Validation

        RESTfulServerCall server_call = validate_response(obj);

        if (server_call == null)
        {
            return;
        }

        #endregion // Validation

        setup();
    }

    private static void on_debug_server_enroll_contestant_result(object obj)
    {
        #region Validation

        RESTfulServerCall server_call = validate_response(obj);

        if (server_call == null)
        {
            stop_coroutine(s_coroutine_debug_enroll_contestants);
            return;
        }

        #endregion // Validation
    }

    private static void on_debug_server_post_income_result(object obj)
    {
        #region Validation

        RESTfulServerCall server_call = validate_response(obj);

        if (server_call == null)
        {
            stop_coroutine(s_coroutine_debug_enroll_contestants);
            return;
        }

        #endregion // Validation
    }

    private static void on_debug_server_reset_result(object obj)
    {
        #region Validation

        RESTfulServerCall server_call = validate_response(obj);

        if (server_call == null)
        {
            return;
        }

        #endregion // Validation

        setup();
    }

    private static void on_enroll_result(object obj)
    {
        #region Validation

        RESTfulServerCall server_call = validate_response(obj);

        if (server_call == null)
        {
            return;
        }

        #endregion // Validation

        Dictionary<string, object>      response_data = server_call.ResponseData;
        string                          tournament_id = string.Empty;

        if (DictHelper.try_get_string(response_data, KEY_TOURNAMENT_ID, out tournament_id, false) == false)
        {
            return;
        }

        enroll(tournament_id);
    }

    private static void on_get_tournament_state_result(object obj)
    {
        #region Validation

        RESTfulServerCall server_call = validate_response(obj);

        if (server_call == null)
        {
            update_state();
            return;
        }

        #endregion // Validation

        Dictionary<string, object>      obj_tournament = null;

        if (DictHelper.try_get_object<Dictionary<string, object>>(server_call.ResponseData, KEY_TOURNAMENT, out obj_tournament, false) == false)
        {
            return;
        }

        string      string_preview = string.Empty;
        string      string_active = string.Empty;
        string      string_scoring = string.Empty;
        string      string_concluding = string.Empty;
        string      string_end = string.Empty;
        string      state = string.Empty;
        string      tournament_id = string.Empty;

        if (DictHelper.try_get_string(obj_tournament, KEY_DATE_PREVIEW, out string_preview, false) == false ||
            DictHelper.try_get_string(obj_tournament, KEY_DATE_ACTIVE, out string_active, false) == false ||
            DictHelper.try_get_string(obj_tournament, KEY_DATE_SCORING, out string_scoring, false) == false ||
            DictHelper.try_get_string(obj_tournament, KEY_DATE_CONCLUDING, out string_concluding, false) == false ||
            DictHelper.try_get_string(obj_tournament, KEY_DATE_END, out string_end, false) == false ||
            DictHelper.try_get_string(obj_tournament, KEY_STATE, out state, false) == false ||
            DictHelper.try_get_string(obj_tournament, KEY_TOURNAMENT_ID, out tournament_id, false) == false)
        {
            return;
        }

        s_active_tournament_id = tournament_id;
        s_date_preview = GameHelperTycoon.get_date(string_preview);
        s_date_active = GameHelperTycoon.get_date(string_active);
        s_date_scoring = GameHelperTycoon.get_date(string_scoring);
        s_date_concluding = GameHelperTycoon.get_date(string_concluding);
        s_date_end = GameHelperTycoon.get_date(string_end);
        s_feature_state_server = Main.get_feature_state(state);

        update_state();
    }

    private static void on_post_income_result(object obj)
    {
        #region Validation

        RESTfulServerCall server_call = validate_response(obj);

        if (server_call == null)
        {
            return;
        }

        #endregion // Validation

        parse_results(server_call);
    }

    private static void on_request_current_percentile_result(object obj)
    {
        #region Validation

        RESTfulServerCall server_call = validate_response(obj);

        if (server_call == null)
        {
            return;
        }

        #endregion // Validation

        parse_results(server_call);

        if (on_request_current_percentile_callback != null)
        {
            on_request_current_percentile_callback();
        }
    }

    private static void on_request_leaderboard_result(object obj)
    {
        #region Validation

        RESTfulServerCall server_call = validate_response(obj);

        if (server_call == null)
        {
            return;
        }

        #endregion // Validation

        // Get the list of users from the leaderboard.
        TournamentLeaderboard           leaderboard = new TournamentLeaderboard();
        Dictionary<string, object>      response_data = server_call.ResponseData;
        Dictionary<string, object>      above = null;
        Dictionary<string, object>      below = null;
        Dictionary<string, object>      obj_global = null;
        List<object>                    friends = null;
        List<object>                    global = null;

        if (DictHelper.try_get_object<List<object>>(response_data, KEY_FRIENDS, out friends, false))
        {
            leaderboard.Friends = build_contestants(friends);
        }

        if (DictHelper.try_get_object<Dictionary<string, object>>(response_data, KEY_GLOBAL, out obj_global, false))
        {
            if (DictHelper.try_get_object<List<object>>(obj_global, KEY_NEIGHBORS, out global, false))
            {
                leaderboard.Global = build_contestants(global);
            }

            if (DictHelper.try_get_object<Dictionary<string, object>>(obj_global, KEY_ABOVE, out above, false))
            {
                leaderboard.ContestantAbove = build_contestant(above);
            }

            if (DictHelper.try_get_object<Dictionary<string, object>>(obj_global, KEY_BELOW, out below, false))
            {
                leaderboard.ContestantBelow = build_contestant(below);
            }
        }

        parse_leaderboard(leaderboard);

        if (on_request_leaderboard_callback != null)
        {
            on_request_leaderboard_callback(leaderboard);
        }
    }

    ////////////////////////////////////////
    /// EVENT LISTENERS ////////////////////
    private static void on_bundle_load_succeeded_listener(string bundle_id, AssetBundle bundle)
    {
        update_state();
    }

    private static void on_friends_loaded_listener()
    {
        build_friend_ids();
    }

    private static void on_tap_streak_complete_listener(double income_per_second_peak)
    {
        if (IsEnrolled == false || FeatureState != FeatureState.Active || KingdomManager.ActiveLineage != ActiveLineage)
        {
            return;
        }

        IncomePerSecondMax = BuildingManager.IncomePerSecond + income_per_second_peak;
    }

    private static void on_franchise_income_changed_listener(BuildingFranchise franchise)
    {
        if (IsEnrolled == false || FeatureState != FeatureState.Active || franchise.LineageType != ActiveLineage)
        {
            return;
        }

        IncomePerSecondMax = BuildingManager.IncomePerSecond;
    }

    private static void on_player_prestige_start_listener(bool reset)
    {
        if (reset == false)
        {
            return;
        }

        if (ActiveLineage == KingdomManager.ActiveLineage)
        {
            s_income_before_prestige = BuildingManager.IncomePerSecond;
        }
    }

    private static void on_player_prestige_complete_listener(bool reset, PlayerResourceChangeData currency_prestige_delta)
    {
        if (reset == false || ActiveLineage != KingdomManager.ActiveLineage || IsEnrolled == true)
        {
            return;
        }

        if (GCFacebookManager.Instance.IsLoggedIn == false || GCFacebookManager.Instance.CurrentUser == null)
        {
            return;
        }

        assign_league();

        if (IsEmulating == true)
        {
            enroll(typeof(TournamentEmulator).ToString());
        }
        else
        {
            string        display_name = get_user_display_name();
            string        tier_type = EnumCache.TIER_TYPE[CurrentTierType];
            string        sub_tier = EnumCache.SUB_TIER[CurrentSubTier];

            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { KEY_COUNTRY_CODE, "NA" },
                { KEY_TIER_TYPE, tier_type },
                { KEY_SUB_TIER, sub_tier },
                { KEY_DISPLAY_NAME, display_name }
            };

            send_server_call(RESTfulActionType.TournamentEnroll, data, on_enroll_result);
        }
    }

    private static void on_game_unpause_listener()
    {
        update_state();
    }

    #endregion // Methods
}
