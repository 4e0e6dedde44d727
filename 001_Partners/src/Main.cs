/*
 * Runs startup, keeps a game clock that is separate from the device clock, counts sessions,
 * detects clock tampering and schedules saves. Start restores play time, calls set_time to anchor
 * the clock, calls Update to fill the derived time values, sets up the managers, and then hands
 * off to finalize_start_coroutine. That coroutine brings up the UI, the network plugins and the
 * save loop. Saving is driven by two countdowns, s_save_delay_local and s_save_delay_cloud:
 * listeners set them to zero to ask for a prompt save, and save_coroutine counts them down. Awake
 * pauses the game, and Update unpauses it only after s_is_unpause_requested is set.
 */
using UnityEngine;
using System;
using System.Collections;

/// Management class for the entire game.
public class Main : MonoBehaviourSingleton<Main> {
    #region Constants
    /// <summary>
    /// Epoch for every "seconds" value in this class: CurrentTime, InstallTime and the
    /// s_login_seconds fields all count seconds from this instant.
    /// </summary>
    public static readonly DateTime DEFAULT_DATE = new DateTime( 2016, 1, 1 );

    public const string GAME_NAME = "Taps to Riches";

    public const double MAX_VALUE = 1e308;
    public const int MINUTES_IN_DAY = 60 * 24;
    public const int SECONDS_IN_HOUR = 60 * 60;
    public const int SECONDS_IN_DAY = SECONDS_IN_HOUR * 24;
    public const int SECONDS_PER_DAY = SECONDS_IN_DAY;
    public const int SECONDS_IN_WEEK = SECONDS_IN_DAY * 7;
    /// <summary>
    /// A fixed 365-day year with no leap days, which gives 31,536,000 seconds.
    /// </summary>
    public const int SECONDS_IN_YEAR = SECONDS_IN_DAY * 365;
    #endregion

    #region Appstore Constants
    private const string APP_URL_IOS      = "https://store.example/ios/app";
    private const string APP_URL_AMAZON   = "https://store.example/amazon/app";
    private const string APP_URL_GOOGLE   = "https://store.example/google/app";
    private const string MARKET_URL_GOOGLE = "https://store.example/google/app";
    #endregion

    #region Save Constants
    public const string SAVE_KEY_APP_VERSION    = "Main::Version";
    public const string SAVE_KEY_APP_REVISION   = "Main::Revision";

    private const string SAVE_KEY_INSTALL_VERSION = "Main::InstallVersion";
    private const string SAVE_KEY_INSTALL_TIME  = "Main::InstallTime";
    private const string SAVE_KEY_TIME_CHEAT_COUNT = "Main::TimeCheatCount";
    private const string SAVE_KEY_LOG_OUT       = "Main::LogOut";
    public const  string SAVE_KEY_PLAY_TIME_SECONDS = "Main::PlayTimeSeconds";
    private const string SAVE_KEY_SESSION       = "Main::Session";

    private const string SAVE_KEY_NOTIFICATIONS = "Main::Notifications";
    private const string SAVE_KEY_VIBRATION     = "Main::Vibration";
    /// <summary>
    /// Seconds between local saves, and the starting value of both save countdowns.
    /// </summary>
    private const float  SAVE_INTERVAL          = 30f;
    /// <summary>
    /// A cloud post counts as pending in IsWaitingForSave for this many seconds. The resume path
    /// also waits this long before fetching cloud patches, and startup waits twice as long.
    /// </summary>
    private const float  CLOUD_SAVE_TIMEOUT     = 10f;
    #endregion

    #region Static Events
    public static event Action       on_game_pause_event;
    public static event Action       on_game_unpause_event;
    public static event Action<bool> on_notifications_toggled_event;
    #endregion

    #region Static Fields
    /// <summary>
    /// Handle passed by ref to wait_to_call for the delayed cloud patch fetch on resume.
    /// </summary>
    private static Coroutine s_coroutine_cloud_patch = null;

    /// <summary>
    /// Countdowns in seconds. A value of zero or less means that kind of save is due.
    /// save_coroutine subtracts Time.deltaTime from each while the game is unpaused, and listeners
    /// set them to 0 to ask for a prompt save.
    /// </summary>
    private static float s_save_delay_cloud = SAVE_INTERVAL;
    private static float s_save_delay_local = SAVE_INTERVAL;

    /// <summary>
    /// s_login_date anchors the game clock and comes from the saved logout date or the device time.
    /// s_login_date_device is always the device UTC time read at the last set_time.
    /// </summary>
    private static DateTime s_login_date            = default(DateTime);
    private static DateTime s_login_date_device     = default(DateTime);

    /// <summary>
    /// The anchors above expressed as seconds since DEFAULT_DATE. Update adds the unscaled time
    /// elapsed since s_time_set to these.
    /// </summary>
    private static double s_login_seconds           = 0;
    private static double s_login_seconds_device    = 0;
    /// <summary>
    /// Time.realtimeSinceStartup of the last cloud post. Zero means no post has been made this run.
    /// </summary>
    private static double s_time_cloud_save         = 0;
    /// <summary>
    /// Debug offset stored by debug_add_time before quitting. The next save adds it to the login
    /// date.
    /// </summary>
    private static double s_time_debug_seconds      = 0;
    private static double s_time_session_set        = 0;
    /// <summary>
    /// Time.unscaledTime at which the anchors were taken. set_time uses Math.Max so this value
    /// never moves backwards.
    /// </summary>
    private static double s_time_set                = 0;

    private static bool s_time_debug_message_sent = false;
    private static bool s_network_required_plugins_setup = false;
    /// <summary>
    /// Set when TimeCheatCounter rises. It pins SecondsOutOfSync to a full year and clamps the
    /// clock in set_time.
    /// </summary>
    private static bool s_is_cheat_session          = false;
    private static bool s_is_cloud_save_forced      = false;
    private static bool s_is_saving_locally         = false;
    /// <summary>
    /// Unpausing is requested here and carried out by Update on its next frame, because
    /// unpause_game is an instance method.
    /// </summary>
    private static bool s_is_unpause_requested      = false;
    #endregion

    #region Static Properties
    public static Camera    Camera                    { get; private set; }
    public static DateTime  Date                      { get; private set; }
    public static DateTime  DateDevice                { get; private set; }
    public static string    AdvertiserID              { get; private set; }
    public static double    Midnight                  { get; private set; }
    public static double    SecondsCurrentSession     { get; private set; }
    public static double    SecondsInGame             { get; private set; }
    public static double    SecondsOutOfSync          { get; private set; }
    public static double    SecondsSinceInstall       { get; private set; }
    public static double    SecondsUntilMidnight      { get; private set; }
    public static double    CurrentTime               { get; private set; }
    public static double    CurrentTimeDevice         { get; private set; }
    public static bool      IsFirstSession            { get; private set; }
    public static bool      IsGameInitialized         { get; private set; }
    public static bool      IsPaused                  { get; private set; }
    public static bool      IsSavingEnabled           { get; set; }
    public static bool      IsTimeCheater             { get; private set; }
    /// <summary>
    /// True while a local save is running or either countdown has run out. Otherwise it is true
    /// only while GCCloudDataHandler post-processing is busy and the last cloud post is under
    /// CLOUD_SAVE_TIMEOUT old. For example, with a post at 100 s and busy post-processing, this is
    /// true at 108 s and false at 111 s.
    /// </summary>
    public static bool      IsWaitingForSave
    {
        get
        {
            if ( s_is_saving_locally )
                return true;

            if ( s_save_delay_local <= 0f || s_save_delay_cloud <= 0f )
                return true;

            if ( s_time_cloud_save == 0 )
                return false;

            if ( !GCCloudDataHandler.IsPostProcessBusy )
                return false;

            return (Time.realtimeSinceStartup - s_time_cloud_save) < CLOUD_SAVE_TIMEOUT;
        }
    }

    public static DateTime InstallDate
    {
        // If no install time has been saved, this returns DEFAULT_DATE itself.
        get { return DEFAULT_DATE.AddSeconds( InstallTime ); }
    }

    public static double InstallTime
    {
        get { return SaveSystem.get_double( SAVE_KEY_INSTALL_TIME, 0.0 ); }
        private set { SaveSystem.set_double( SAVE_KEY_INSTALL_TIME, value ); }
    }

    public static float InstallVersion
    {
        get { return SaveSystem.get_float( SAVE_KEY_INSTALL_VERSION, 0f ); }
        private set { SaveSystem.set_float( SAVE_KEY_INSTALL_VERSION, value ); }
    }

    public static DateTime DateLogin
    {
        get { return s_login_date; }
    }

    public static DateTime DateLoginDevice
    {
        get { return s_login_date_device; }
    }

    public static bool NotificationsOn
    {
        // Notifications default to off.
        get { return SaveSystem.get_bool( SAVE_KEY_NOTIFICATIONS, false ); }
        set
        {
            // Setting the current value again returns early, so the event fires only on a real
            // change.
            if ( NotificationsOn == value )
                return;

            SaveSystem.set_bool( SAVE_KEY_NOTIFICATIONS, value );

            // If the manager call throws, the exception is swallowed, so the setting is still
            // saved and the event still fires.
            try
            {
                NotificationsManager.Instance.NotificationsEnabled = value;
            }
            catch ( System.Exception ) { }

            if ( on_notifications_toggled_event != null )
                on_notifications_toggled_event( value );
        }
    }

    public static Transform RecyclingBin
    {
        get { return MonoBehaviourSingleton<Main>.Data.m_recycling_bin; }
    }
    
    public static float SaveSystemDataAppVersion
    {
        get { return SaveSystem.get_float( SAVE_KEY_APP_VERSION, 0 ); }
        private set { SaveSystem.set_float( SAVE_KEY_APP_VERSION, value ); }
    }

    public static int SaveSystemDataAppRevision
    {
        get { return SaveSystem.get_int( SAVE_KEY_APP_REVISION, 0 ); }
        private set { SaveSystem.set_int( SAVE_KEY_APP_REVISION, value ); }
    }

    public static int Session
    {
        get { return SaveSystem.get_int( SAVE_KEY_SESSION, 0 ); }
        private set
        {
            // Stamping s_time_session_set here feeds the 30-minute new-session rule in
            // on_application_resume_listener. IsFirstSession is true only when the count is
            // exactly 1.
            SaveSystem.set_int( SAVE_KEY_SESSION, value );
            s_time_session_set = Time.realtimeSinceStartup;
            IsFirstSession = value == 1;
        }
    }

    public static int TimeCheatCounter
    {
        get { return SaveSystem.get_int( SAVE_KEY_TIME_CHEAT_COUNT, 0 ); }
        private set
        {
            // The counter only rises: a lower or equal value is ignored. set_time resets it to 0
            // by writing to SaveSystem directly, which bypasses this check.
            if ( value <= TimeCheatCounter )
                return;

            SaveSystem.set_int( SAVE_KEY_TIME_CHEAT_COUNT, value );
            // A rise marks the session as a cheat session and zeroes both countdowns, so the
            // counter is saved locally and posted to the cloud as soon as possible.
            s_is_cheat_session = true;
            s_save_delay_local = 0f;
            s_save_delay_cloud = 0f;
        }
    }

    public static bool VibrationOn
    {
        // Vibration defaults to on.
        get { return SaveSystem.get_bool( SAVE_KEY_VIBRATION, true ); }
        set { SaveSystem.set_bool( SAVE_KEY_VIBRATION, value ); }
    }

    public static string WebAddressApp
    {
        get
        {
            // iOS is checked first, then Amazon; every other platform gets the Google address.
            if ( Platforms.IsiOS )
                return APP_URL_IOS;

            if ( Platforms.IsAmazon )
                return APP_URL_AMAZON;

            return APP_URL_GOOGLE;
        }
    }

    public static string WebAddressMarket
    {
        get
        {
            if ( Platforms.IsiOS )
                return APP_URL_IOS;

            if ( Platforms.IsAmazon )
                return APP_URL_AMAZON;

            return MARKET_URL_GOOGLE;
        }
    }
    #endregion

    #region Member Fields
    [SerializeField]
    private Transform m_recycling_bin;
    #endregion

    #region Static Methods
    public static bool are_dates_consecutive( DateTime preview, DateTime active, DateTime concluding, DateTime end )
    {
        // True only when preview <= active <= concluding < end. For example, 1,2,2,3 passes, while
        // 1,2,3,3 fails because concluding must be strictly before end.
        if ( preview > active || preview > concluding || preview > end )
            return false;

        if ( active > concluding || active > end )
            return false;

        return concluding < end;
    }

    public static FeatureState get_feature_state( string feature_state_string )
    {
        // The parse ignores case. Null, empty or unparseable input returns Invalid instead of
        // throwing.
        if ( string.IsNullOrEmpty( feature_state_string ) )
            return FeatureState.Invalid;
        
        try
        {
            return (FeatureState)Enum.Parse( typeof( FeatureState ), feature_state_string, true );
        }
        catch ( Exception )
        {
        }

        return FeatureState.Invalid;
    }

    public static WebRedirectDestination LastWebRedirectDestination = WebRedirectDestination.Invalid;
    public static WebRedirectSource LastWebRedirectSource = WebRedirectSource.Invalid;

    /// Requests a save: post_to_cloud lets the next save also post to the cloud.
    /// force_cloud: If set, the next save happens on the coming frame and forces the cloud post.
    public static void save( bool post_to_cloud, bool force_cloud = false )
    {
        // post_to_cloud alone does not start a save. save_coroutine saves only when the local
        // countdown is due and data is modified, or when a save is forced, and that save then also
        // posts to the cloud. force_cloud makes save_coroutine save on the next unpaused frame.
        if ( post_to_cloud )
            s_save_delay_cloud = 0f;

        if ( force_cloud )
        {
            s_is_cloud_save_forced = force_cloud;
            s_save_delay_cloud = 0f;
        }
    }
    #endregion

    #region Classic Methods
    #region Debug Methods
    /// <summary>
    /// Compiled only with DEBUG or UNITY_EDITOR; in other builds, calls to it are removed. It
    /// writes a separate "TycoonSeed" state and does nothing when saving is disabled or no data has
    /// changed.
    /// </summary>
    [System.Diagnostics.Conditional( "DEBUG" )]
    [System.Diagnostics.Conditional( "UNITY_EDITOR" )]
    public static void debug_save_seed()
    {
        if ( !IsSavingEnabled )
            return;

        SaveSystemDataAppVersion = AppInfo.Instance.Version;
        SaveSystemDataAppRevision = AppInfo.Instance.Revision;

        if ( !SaveSystem.IsDataModified )
            return;

        if ( DebugManager.IsDebugBuild && s_time_debug_seconds > 0 )
            s_login_date = s_login_date.AddSeconds( s_time_debug_seconds );

        SaveSystem.set_date( SAVE_KEY_LOG_OUT, Date );
        SaveSystem.set_double( SAVE_KEY_PLAY_TIME_SECONDS, SecondsInGame );
        SaveSystem.save_game_state( "TycoonSeed" );
    }

    [System.Diagnostics.Conditional( "UNITY_EDITOR" )]
    [System.Diagnostics.Conditional( "DEBUG" )]
    public static void debug_change_session( int delta )
    {
        // Clamped at 0. The Session setter also restamps the session time.
        Session = Mathf.Max( 0, Session + delta );
    }

    [System.Diagnostics.Conditional( "UNITY_EDITOR" )]
    [System.Diagnostics.Conditional( "DEBUG" )]
    public static void debug_add_time( float seconds, bool quit_on_add )
    {
        // With quit_on_add, the offset is stored for save_logout_date or debug_save_seed to apply
        // during the quit save. Otherwise the clock anchors shift at once and take effect on the
        // next Update.
        if ( quit_on_add )
        {
            s_time_debug_seconds = seconds;
            Application.Quit();
        }
        else
        {
            SecondsCurrentSession += seconds;
            s_login_date = s_login_date.AddSeconds( seconds );
            s_login_seconds = s_login_date.Subtract( DEFAULT_DATE ).TotalSeconds;
            s_login_seconds_device = s_login_seconds;
        }
    }
    #endregion

    public override void editor_validate() { }
    #endregion

    #region Static Functions
    /// <summary>
    /// Subscribed in Start before the managers are set up. Only the resume handler is ever removed,
    /// in on_cloud_save_load_begin_listener.
    /// </summary>
    private static void add_core_listeners()
    {
        CloudSaveHandler.on_load_begin_event += on_cloud_save_load_begin_listener;
        CloudSaveHandler.on_load_complete_event += on_cloud_save_load_complete_listener;
        PlayerManager.on_player_level_changed_event += on_player_level_changed_listener;
        ProductBase.on_purchased_event += on_purchased_listener;
        SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
        SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
        SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
    }

    /// <summary>
    /// Subscribed after setup_global_managers, so events raised while the managers set up do not
    /// zero the save countdowns.
    /// </summary>
    private static void add_save_listeners()
    {
        AdvisorBase.on_advisor_count_changed_event += on_advisor_count_changed_listener;
        GCFacebookManager.on_login_complete_event += on_facebook_login_complete_listener;
        PlayerManager.on_player_prestige_complete_event += on_player_prestige_complete_listener;
        PlayerResource.on_currency_premium_changed_event += on_currency_premium_changed_listener;
        TournamentReward.on_tournament_reward_claim_event += on_tournament_reward_claim_listener;
    }

    /// <summary>
    /// Returns the absolute gap between the game and device anchors; a saved logout 3 hours ahead
    /// of the device gives 10800. It returns 0 when time cheating is allowed, and a full 365 days
    /// during a cheat session.
    /// </summary>
    private static double get_seconds_out_of_sync()
    {
        if ( ABVariables.DEBUG_ALLOW_TIME_CHEATING.Value )
            return 0.0;

        if ( s_is_cheat_session )
            return SECONDS_IN_DAY * 365.0;

        if ( s_login_date_device > s_login_date )
            return (s_login_date_device - s_login_date).TotalSeconds;

        return (s_login_date - s_login_date_device).TotalSeconds;
    }

    private static void pause_game()
    {
        // Repeated calls do nothing, so the pause event fires once per transition.
        if ( IsPaused )
            return;
        
        IsPaused = true;

        if ( on_game_pause_event != null )
            on_game_pause_event();
    }

    private static void save()
    {
        // s_is_saving_locally guards against re-entry. The order matters: version stamps and the
        // logout date are written before save_game_state, so the returned bytes include them.
        if ( s_is_saving_locally || !IsSavingEnabled )
            return;

        s_is_saving_locally = true;

        SaveSystemDataAppVersion = AppInfo.Instance.Version;
        SaveSystemDataAppRevision = AppInfo.Instance.Revision;

        save_logout_date();

        byte[] cloud_data = SaveSystem.save_game_state( "TycoonSave" );

        // The cloud branch runs only when the cloud countdown is due. Scores are posted every
        // time, but the cloud data is posted only when Facebook is logged in and CloudSaveHandler
        // has a primary id.
        if ( s_save_delay_cloud <= 0 )
        {
            LeaderboardManager.post_scores();

            if ( GCFacebookManager.Instance.IsInitialized && GCFacebookManager.Instance.IsLoggedIn &&
                !string.IsNullOrEmpty( CloudSaveHandler.PrimaryId ) )
            {
                CloudSaveHandler.post( cloud_data, s_is_cloud_save_forced );
                s_time_cloud_save = Time.realtimeSinceStartup;
            }

            // The heartbeat is reset even if nothing was posted, so a retry waits a full
            // heartbeat. The forced flag is cleared either way.
            s_save_delay_cloud = ABVariables.CLOUD_SAVE_HEARTBEAT_DURATION.Value;
            s_is_cloud_save_forced = false;
        }

        s_save_delay_local = SAVE_INTERVAL;

        s_is_saving_locally = false;
    }

    /// <summary>
    /// Picks which logout date to persist; the next set_time reads it back as the clock anchor. A
    /// pending debug offset wins. Below the cheat threshold, the earlier of Date and device UTC is
    /// stored. At or above the threshold, Date is stored only while the clocks are within an hour
    /// of each other; otherwise nothing is written and the previous value stays.
    /// </summary>
    private static void save_logout_date()
    {
        SaveSystem.set_double( SAVE_KEY_PLAY_TIME_SECONDS, SecondsInGame );

        if ( DebugManager.IsDebugBuild && s_time_debug_seconds > 0 )
        {
            s_login_date = s_login_date.AddSeconds( s_time_debug_seconds );
            SaveSystem.set_date( SAVE_KEY_LOG_OUT, Date );
        }
        else if ( TimeCheatCounter < ABVariables.TIME_CHEAT_COUNT.Value )
        {
            DateTime utc = DateTime.UtcNow;
            // For example, with Date at 12:00 and the device at 11:00 UTC, 11:00 is stored.
            SaveSystem.set_date( SAVE_KEY_LOG_OUT, (Date < utc) ? Date : utc );
        }
        else if ( SecondsOutOfSync < SECONDS_IN_HOUR )
            SaveSystem.set_date( SAVE_KEY_LOG_OUT, Date );
        else if ( !s_time_debug_message_sent )
        {
            s_time_debug_message_sent = true;
        }
    }

    /// <summary>
    /// Rebuilds the clock anchors at start, on resume and after a cloud load.
    /// </summary>
    private static void set_time()
    {
        s_login_date_device = DateTime.UtcNow;
        s_login_date = SaveSystem.get_date( SAVE_KEY_LOG_OUT, s_login_date_device );
        s_time_set = Math.Max( s_time_set, Time.unscaledTime );

        // If the device clock is ahead of the saved logout, the game follows the device. If the
        // saved date is equal or ahead, it is reset to the device when cheating is allowed;
        // otherwise, for a player not yet flagged, the gap is checked.
        if ( s_login_date_device > s_login_date )
            s_login_date = s_login_date_device;
        else if ( ABVariables.DEBUG_ALLOW_TIME_CHEATING.Value )
        {
            s_login_date = s_login_date_device;
            s_is_cheat_session = false;
            SaveSystem.set_int( SAVE_KEY_TIME_CHEAT_COUNT, 0 );
        }
        else if ( !IsTimeCheater )
        {
            // For example, a saved logout 3 days ahead with TIME_CHEAT_DAYS at 2 raises the
            // counter, and the setter then marks the session as a cheat session.
            double days_offset = (s_login_date - s_login_date_device).TotalDays;

            if ( days_offset >= ABVariables.TIME_CHEAT_DAYS.Value )
                TimeCheatCounter++;
        }

        s_login_seconds_device = s_login_date_device.Subtract( DEFAULT_DATE ).TotalSeconds;

        // In a cheat session the clock uses the earlier anchor, so a future saved date is not
        // carried over. Otherwise Math.Max stops CurrentTime from jumping backwards between
        // resumes.
        if ( s_is_cheat_session )
        {
            DateTime date = (s_login_date_device < s_login_date) ? s_login_date_device : s_login_date;
            s_login_seconds = date.Subtract( DEFAULT_DATE ).TotalSeconds;
        }
        else
            s_login_seconds = Math.Max( s_login_seconds, s_login_date.Subtract( DEFAULT_DATE ).TotalSeconds );

        // Install time and version are written only on the first run that finds no saved install
        // time.
        if ( !SaveSystem.has_key( SAVE_KEY_INSTALL_TIME, SaveKeyType.Other ) )
        {
            InstallTime = s_login_seconds;
            InstallVersion = AppInfo.Instance.Version;
        }
    }

    private static void setup_global_managers()
    {
        // Camera.main is dereferenced immediately, so the scene must have a main camera when Start
        // runs.
        Camera = Camera.main;
        Camera.transparencySortMode = TransparencySortMode.Orthographic;
        UIManager.load_language();

        PlayerResourceManager.setup();
        Statistics.setup();
        AdvisorManager.setup();
        PerkManager.setup();
        PlayerManager.setup();
        KingdomManager.setup();
        ProfitBoostManager.setup();
        GoldEmpireManager.setup();
        BuildingManager.setup();
        LuckyEventManager.setup();
        SoundManager.setup();
        FestivalManager.setup();
        ProductManager.setup();
        RewardManager.setup();
        VisualEffectsManager.setup();
        AchievementManager.setup();
        TapManager.setup();
        DailyGiftManager.setup();
        QuestManager.setup();
        TournamentManager.setup();
        VIPManager.setup();
        AssetBundleManager.setup();
    }

    /// <summary>
    /// Runs its body once. When offline, it subscribes to the connected event and returns, and
    /// on_connected_listener retries on reconnect.
    /// </summary>
    private static void setup_network_required_plugins()
    {
        if ( s_network_required_plugins_setup )
            return;

        if ( !NetworkStateManager.isConnected )
        {
            NetworkStateManager.OnConnectedEvent += on_connected_listener;
            return;
        }

        // Removing the handler before adding it stops repeated calls from stacking duplicate
        // handlers. If subscribing throws, the method returns with the flag unset and the
        // connected listener still attached.
        DeviceUtilities.OnAdvertiserIDObtained -= on_advertiser_id_obtained_listener;

        try
        {
            DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
        }
        catch ( System.Exception )
        {
            return;
        }

        NetworkStateManager.OnConnectedEvent -= on_connected_listener;

        // Exceptions from ad, purchase or profile setup are swallowed, so the remaining plugins
        // still set up.
        try
        {
            AdManager.setup();

            IAPManager.Instance.initialize();

            if ( !Application.isEditor )
            {
                // Platforms other than iOS and Android keep an empty os string.
                string os = string.Empty;

                if ( Platforms.IsiOS )
                    os = "iOS";
                else if ( Platforms.platform == Platform.Android )
                {
                    if ( Platforms.IsAmazon )
                        os = "Amazon";
                    else
                        os = "GooglePlay";
                }

                AdSystem.request_profile( os );
            }
            else
                AdSystem.request_profile( "Editor" );
        }
        catch ( Exception )
        {
        }

        // Any other value leaves TapjoyAdapter.RewardMethod unchanged.
        switch ( ABVariables.OFFER_WALL_METHOD.Value )
        {
            case 1: TapjoyAdapter.RewardMethod = TapjoyAdapter.Method.KeyedByApp; break;
            case 2: TapjoyAdapter.RewardMethod = TapjoyAdapter.Method.KeyedByServer; break;
            case 3: TapjoyAdapter.RewardMethod = TapjoyAdapter.Method.KeyEarnedCurrency; break;
        }
        
        NetworkTime.initialize();
        NetworkTime.update_network_date();

        CrossPromo.setup( new string[] { "toast" } );

        FacebookRewardManager.setup();

        CloudSaveHandler.setup();
        CloudPatchHandler.setup();
        GameSocialManager.setup();
        LeaderboardManager.setup();

        RetentionDecisionTreeManager.setup();

        // Set only after every plugin above has been set up.
        s_network_required_plugins_setup = true;
    }
    #endregion

    #region Classic Co-Routines
    /// <summary>
    /// Continues startup over several frames. It shows the UI and waits for the map to load, then
    /// marks the game initialized and requests an unpause. After that it sets up network plugins,
    /// handles notifications, starts the save loop, and fetches cloud patches 20 seconds later.
    /// </summary>
    private static IEnumerator finalize_start_coroutine()
    {
        yield return null;

        UIManager.setup();
        ProductManager.refresh();

        UIManager.enable_faded_background<Main>( FadedBackgroundType.Popup, true );
        Debug.Log( "--- Game Initialized ---" );
        Debug.Log( "--- Core Initialized --- Time: " + Time.realtimeSinceStartup.ToString( "N4" ) + " ---" );

        // Ensure we're playable before advancing further.
        yield return null;

        UIManager.show();

        while ( ScreenMap.IsLoading )
            yield return null;

        yield return GameHelperTycoon.WAIT_FOR_DECISECOND;

        GameMetrics.setup();

        // These save-on-pause and save-on-quit handlers are attached only here, so a pause or quit
        // earlier in startup does not save.
        SessionManager.OnApplicationPauseEvent += on_application_pause_listener_final;
        SessionManager.OnApplicationQuitEvent += on_application_quit_listener_final;
        IsGameInitialized = true;
        // Update carries out the unpause on its next frame.
        s_is_unpause_requested = true;

        Debug.Log( "--- Game Is Playable --- Time: " + Time.realtimeSinceStartup.ToString( "N4" ) + " ---" );

        PopupManager.queue_pending_popups();
        yield return GameHelperTycoon.WAIT_FOR_SECOND;
        setup_network_required_plugins();
        UIManager.disable_faded_background<Main>( FadedBackgroundType.Popup, false );
        Debug.Log( "--- Network Plugins Ready --- Time: " + Time.realtimeSinceStartup.ToString( "N4" ) + " ---" );

        yield return GameHelperTycoon.WAIT_FOR_SECOND;

        if (NotificationsManager.Instance != null)
        {
            yield return GameHelperTycoon.WAIT_FOR_DECISECOND;
            GameNotificationManager.check_for_push_notifications();
        }
        Debug.Log( "--- Notifications Processed --- Time: " + Time.realtimeSinceStartup.ToString( "N4" ) + " ---" );

        LuckyEventManager.start_timer();

        // Saving starts here; until then the countdowns do not tick.
        MonoBehaviourSingleton<Main>.start_coroutine( save_coroutine() );

        yield return GameHelperTycoon.WAIT_FOR_SECONDS_03;

        Handheld.StopActivityIndicator();

        yield return new WaitForSeconds( CLOUD_SAVE_TIMEOUT * 2 );

        CloudPatchHandler.fetch_new_cloud_data();
    }

    /// <summary>
    /// Runs at the end of every frame until the quit listener stops all coroutines. While paused it
    /// skips its body, so the countdowns freeze.
    /// </summary>
    private static IEnumerator save_coroutine()
    {
        while ( true )
        {
            yield return GameHelper.WAIT_FOR_END_OF_FRAME;

            if ( IsPaused )
                continue;

            float delta = Time.deltaTime;

            s_save_delay_cloud -= delta;
            s_save_delay_local -= delta;

            // && binds tighter than ||, so a save happens when (the local countdown is due and
            // data is modified) or a save is forced. For example, a delay of 0.01 after a 0.016
            // frame becomes -0.006 and saves if data changed.
            if (s_save_delay_local <= 0f && SaveSystem.IsDataModified || s_is_cloud_save_forced)
                save();
        }
    }
    #endregion

    #region Listeners
    private static void on_cloud_save_load_begin_listener()
    {
        // Removing the resume handler stops a resume during the load from re-anchoring the clock
        // or unpausing.
        SessionManager.OnApplicationResumeEvent -= on_application_resume_listener;
        pause_game();
    }

    private static void on_cloud_save_load_complete_listener()
    {
        // Reloads play time, re-anchors the clock from the loaded logout date and saves at once.
        // It does not unpause.
        SecondsInGame = SaveSystem.get_double( SAVE_KEY_PLAY_TIME_SECONDS, 0 );
        set_time();
        save();
    }

    private static void on_connected_listener( bool connected )
    {
        if ( connected )
            setup_network_required_plugins();
    }

    private static void on_advertiser_id_obtained_listener( string id )
    {
        AdvertiserID = id;
        // The advertiser id both sets AdvertiserID and initializes GCCloudDataHandler.
        GCCloudDataHandler.initialize( id );
    }

    private static void on_application_resume_listener( bool is_new_session_on_return )
    {
        // A cheat session keeps its clamped clock and is not re-anchored.
        if ( !s_is_cheat_session )
            set_time();

        // More than 1800 seconds since the last session stamp starts a new session. For example, a
        // stamp at 100 s and a resume at 2000 s gives 1900 s, so Session rises.
        if ( Time.realtimeSinceStartup - s_time_session_set > (SECONDS_IN_HOUR / 2.0) )
        {
            ++Session;
            SecondsCurrentSession = 0;
        }

        if ( ScreenSendFeedback.NumEmailSent > 0 )
            MonoBehaviourSingleton<Main>.wait_to_call( CloudPatchHandler.fetch_new_cloud_data, ref s_coroutine_cloud_patch, CLOUD_SAVE_TIMEOUT, false );

        s_is_unpause_requested = true;
    }
    
    private static void on_application_pause_listener( bool is_new_session_on_return )
    {
        pause_game();
    }

    private static void on_application_quit_listener()
    {
        // C# delegates invoke handlers in subscription order, so this runs before
        // on_application_quit_listener_final's save. Stopping all coroutines ends the save loop.
        pause_game();
        MonoBehaviourSingleton<Main>.stop_all_coroutines();
        NetworkStateManager.stop();
        ErrorManager.shut_down();
        UIManager.shut_down();
    }

    private static void on_application_quit_listener_final()
    {
        save();
    }

    private static void on_application_pause_listener_final( bool is_new_session_on_return )
    {
        save();
    }

    private static void on_advisor_count_changed_listener( AdvisorBase advisor, bool is_new_level, bool is_new_unlock, AdvisorSource source )
    {
        // Advisor changes, purchases, prestige and tournament claims zero both countdowns, so the
        // next frame saves locally and posts to the cloud.
        s_save_delay_local = 0f;
        s_save_delay_cloud = 0f;
    }

    private static void on_currency_premium_changed_listener( double amount, double delta, PlayerResourceSource source )
    {
        // Changes caused by cloud-save resolution are ignored, so applying loaded data does not
        // trigger a save.
        if ( source == PlayerResourceSource.CloudSaveResolution )
            return;

        s_save_delay_local = 0f;
    }

    private static void on_facebook_login_complete_listener()
    {
        // This zeroes only the cloud countdown, so the post rides along with the next local save.
        s_save_delay_cloud = 0f;
    }

    private static void on_purchased_listener( ProductBase product, ProductSource source )
    {
        s_save_delay_local = 0f;
        s_save_delay_cloud = 0f;
    }

    private static void on_player_prestige_complete_listener( bool reset, PlayerResourceChangeData amount )
    {
        s_save_delay_local = 0f;
        s_save_delay_cloud = 0f;
    }

    private static void on_player_level_changed_listener()
    {
        CrossPromo.progression_level = PlayerManager.Level;
    }

    private static void on_tournament_reward_claim_listener( TournamentReward obj )
    {
        s_save_delay_local = 0f;
        s_save_delay_cloud = 0f;
    }
    #endregion

    private void unpause_game()
    {
        if ( !IsPaused )
            return;
        
        IsPaused = false;
        s_is_unpause_requested = false;

        if ( on_game_unpause_event != null )
            on_game_unpause_event();
    }
    #region MonoBehaviour Methods
    private void Update()
    {
        // Update time.
        float time = Time.unscaledTime;

        // Elapsed unscaled time is added to the login anchors. For example, login seconds 1000,
        // s_time_set 5 and unscaledTime 65 give CurrentTime 1060.
        CurrentTime         = s_login_seconds + (time - s_time_set);
        CurrentTimeDevice   = s_login_seconds_device + (time - s_time_set);

        Date = s_login_date.AddSeconds( time - s_time_set );
        DateDevice = s_login_date_device.AddSeconds( time - s_time_set );

        float delta = Time.unscaledDeltaTime;
        SecondsCurrentSession += delta;
        SecondsInGame += delta;
        SecondsOutOfSync = get_seconds_out_of_sync();
        SecondsSinceInstall = CurrentTime - InstallTime;
        SecondsUntilMidnight = Midnight - CurrentTime;


        // When Midnight has passed (it starts at 0), it becomes the next 04:00 UTC. At 22:00 that
        // is 6 hours away, giving CurrentTime plus 21600; at 03:00 it is 1 hour away.
        if ( Midnight - CurrentTime < 0 )
        {
            DateTime midnight_at_4_am = new DateTime( Date.Year, Date.Month, Date.Day, 4, 0, 0, 0, DateTimeKind.Utc );

            if ( midnight_at_4_am < Date )
                midnight_at_4_am = midnight_at_4_am.AddDays( 1 );

            Midnight = CurrentTime + (midnight_at_4_am - Date).TotalSeconds;
        }

        // Recomputed every frame from the cheat session flag and the persisted counter.
        IsTimeCheater = s_is_cheat_session || TimeCheatCounter >= ABVariables.TIME_CHEAT_COUNT.Value;

        if ( s_is_unpause_requested )
            unpause_game();
    }

    private void Start()
    {
        // #Core: Start activity indicator coroutine.
        Debug.Log( "--- Spinning Up Main --- Time: " + Time.realtimeSinceStartup.ToString( "N4" ) + " ---" );
        StartCoroutine( GameHelperTycoon.start_activity_indicator_coroutine() );

        Application.targetFrameRate = 60;
        // fixedDeltaTime of 1 sets the fixed update step to one second.
        Time.fixedDeltaTime = 1;
        Input.multiTouchEnabled = false;
        
        // Play time falls back to a float stored under the same key, then to 0.
        SecondsInGame = SaveSystem.get_double( SAVE_KEY_PLAY_TIME_SECONDS, SaveSystem.get_float( SAVE_KEY_PLAY_TIME_SECONDS, 0 ) );
        // set_time runs before the direct Update call, so Date, CurrentTime and Midnight are valid
        // before any manager starts. SecondsCurrentSession is then reset because that Update added
        // a frame's delta.
        set_time();
        Update();
        SecondsCurrentSession = 0;
        ++Session;

        try
        {
            NotificationsManager.Instance.NotificationsEnabled = NotificationsOn;
        }
        catch ( System.Exception ) { }

        // #Core: Enable listeners before setting up managers.
        add_core_listeners();

        // #Core: Managers.
        setup_global_managers();

        // #Core: Post setup enable listeners
        add_save_listeners();

        // Session equals 1 only on the first launch, which is when starter buildings are created.
        if ( Session == 1 )
            BuildingManager.create_starter_buildings( LineageType.Earth );

        StartCoroutine( finalize_start_coroutine() );
    }

    protected override void Awake()
    {
        // The game starts paused and stays paused until finalize_start_coroutine requests an
        // unpause.
        base.Awake();

        pause_game();
    }
    #endregion
}
