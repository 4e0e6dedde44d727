/*
 * Decides when interstitial ads may be requested and shown, and tracks each one through the ad
 * system's load, display, fail and dismiss callbacks. All of its state is static, and the
 * timestamps and counts that must survive a restart are stored through SaveSystem under the keys
 * below. setup must run first: it initializes AdSystem, builds the placement alias table,
 * registers the internal waterfalls, subscribes to game and ad events and starts the idle
 * coroutine. Game events call request_interstitial, which checks the global gates, adds an alias
 * to the pending set and caches it. The loaded listener shows only pending aliases, the displayed
 * listener moves the alias to active, and the dismissed listener clears it and updates the
 * cooldowns and frequency caps.
 */
using CoreTech;
using CoreTech.NativeUtilities;
using System;
using System.Collections;
using System.Collections.Generic;
using Tapjoy;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdManager : MonoBehaviourSingleton<AdManager>
{
    /// <summary>
    /// Each persisted timestamp and counter below is read and written through SaveSystem under one
    /// of these keys, so renaming a key makes previously saved values read back as 0.
    /// </summary>
    private const string SAVE_KEY_LAST_EXTERNAL_INTERSTITIAL_TIME = "AdManager::LastExternalInterstitialTime";
    private const string SAVE_KEY_LAST_HOUSE_TAP_INTERSTITIAL_TIME = "AdManager::LastHouseTapInterstitialTime";
    private const string SAVE_KEY_LAST_COURSE_LOCATION_REQUEST_TIME = "AdManager::LastCourseLocationRequestTime";
    private const string SAVE_KEY_LAST_INTERSTITIAL_TIME = "AdManager::LastInterstitialTime";
    private const string SAVE_KEY_LAST_CURRENCY_PREMIUM_SPENT_TIME = "AdManager::LastCurrencyPremiumSpentTime";
    private const string SAVE_KEY_GLOBAL_FREQUENCY_CAP_TIMES_SHOWN = "AdManager::GlobalFrequencyCapTimesShown";
    private const string SAVE_KEY_GLOBAL_FREQUENCY_CAP_TIME = "AdManager::GlobalFrequencyCapTime";
    private const string SAVE_KEY_EXTERNAL_FREQUENCY_CAP_TIMES_SHOWN = "AdManager::ExternalFrequencyCapTimesShown";
    private const string SAVE_KEY_EXTERNAL_FREQUENCY_CAP_TIME = "AdManager::ExternalFrequencyCapTime";
    private const string SAVE_KEY_NUM_COARSE_LOCATION_REQUESTS = "AdManager::NumCorseLocationRequests";
    /// <summary>
    /// check_permissions stops asking for coarse location once NumCourseLocationRequests reaches
    /// this count.
    /// </summary>
    private const int MAX_PERMISSION_REQUESTS = 2;
    /// <summary>
    /// The loaded listener exempts providers whose name starts with this from the external
    /// cooldown.
    /// </summary>
    private const string INTERNAL = "Internal";
    /// <summary>
    /// Appended after the base placement name, so a base name "X" becomes the internal-only alias
    /// "X_Internal".
    /// </summary>
    private const string PLACEMENT_PREFIX_INTERNAL_ONLY = "_Internal";
    /// <summary>
    /// Appended after the base placement name when external networks may also fill the slot, giving
    /// "X_External_Internal" for a base name "X".
    /// </summary>
    private const string PLACEMENT_PREFIX_EXTERNAL_INTERNAL = "_External_Internal";
    /// <summary>
    /// Alias used for InterstitialPlacement.None and by debug_force_show_interstitial.
    /// </summary>
    private const string PLACEMENT_ALIAS_DEFAULT = "default";

    /// <summary>
    /// True from the native permission request until its granted or denied result arrives. While it
    /// is set, IsInterstitialPossible is false and check_permissions does not ask again.
    /// </summary>
    private static bool s_is_requesting_permission = false;
    /// <summary>
    /// Cleared when the prestige screen opens and set when a prestige starts, so the
    /// ScreenPrestigeDismiss interstitial is skipped if the player actually prestiged.
    /// </summary>
    private static bool s_has_prestiged = false;
    /// <summary>
    /// Counted up by interstitial_coroutine once per tick and reset by any touch or interstitial
    /// request.
    /// </summary>
    private static float s_idle_counter = 0f;
    /// <summary>
    /// Alias of the interstitial currently on screen. It is set on display and cleared on dismiss,
    /// and the coroutine pauses idle counting while it is non-null.
    /// </summary>
    private static string s_active_placement_alias = null;
    /// <summary>
    /// Callback stored by show_interstitial_and_quit and invoked at most once, when the quit
    /// interstitial is cancelled.
    /// </summary>
    private static Action s_on_quit_cancelled = null;
    /// <summary>
    /// Aliases that were requested but have not yet been displayed or failed. The loaded listener
    /// shows an ad only when its alias is in this set, and the HashSet collapses repeated requests
    /// for the same alias into one entry.
    /// </summary>
    private static HashSet<string> s_pending_placement_aliases = new HashSet<string>();

    /// <summary>
    /// Per-placement A/B switch deciding whether external networks may fill the placement. The
    /// values are delegates, so each lookup reads the current A/B value. A placement absent from
    /// this table always gets the internal-only alias.
    /// </summary>
    private static Dictionary<InterstitialPlacement, Func<bool>> s_external_interstitial_active_table = new Dictionary<InterstitialPlacement, Func<bool>>()
    {
        { InterstitialPlacement.Debug, () => DebugManager.IsDebugBuild },
        { InterstitialPlacement.AdvisorSwap, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_SWAP_ADVISOR.Value },
        { InterstitialPlacement.BuyHouse, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_BUY_HOUSE.Value },
        { InterstitialPlacement.GameStart, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_GAME_START.Value },
        { InterstitialPlacement.GameQuit, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_GAME_QUIT.Value },
        { InterstitialPlacement.Idle, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_IDLE.Value },
        { InterstitialPlacement.LuckyEventAdDeclined, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_LUCKY_EVENT_AD_DECLINED.Value },
        { InterstitialPlacement.LuckyEventLumpSum, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_LUCKY_EVENT_LUMP_SUM.Value },
        { InterstitialPlacement.LuckyEventTimer, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_LUCKY_EVENT_TIMER.Value },
        { InterstitialPlacement.PopupAdvisorGachaDismiss, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_ADVISOR_GACHA_DISMISS.Value },
        { InterstitialPlacement.PopupConfirmationPremiumDismiss, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_CONFIRMATION_DISMISS.Value },
        { InterstitialPlacement.PopupNotEnoughCurrencyDismiss, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_NOT_ENOUGH_CURRENCY_DISMISS.Value },
        { InterstitialPlacement.PopupProfitBoostDismiss, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_PROFIT_BOOST_DISMISS.Value },
        { InterstitialPlacement.PopupRebuildDismiss, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_POPUP_REBUILD_DISMISS.Value },
        { InterstitialPlacement.ScreenAchievementsShow, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_OPEN_ACHIEVEMENTS.Value },
        { InterstitialPlacement.ScreenAdvisorSelectionDismiss, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_ADVISOR_SELECTION_DISMISS.Value },
        { InterstitialPlacement.ScreenMenuDismiss, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_MENU_DISMISS.Value },
        { InterstitialPlacement.ScreenPrestigeDismiss, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_PRESTIGE_DISMISS.Value },
        { InterstitialPlacement.ScreenSettingsDismiss, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_SETTINGS_DISMISS.Value },
        { InterstitialPlacement.ScreenShopDismiss, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_SCREEN_SHOP_DISMISS.Value },
        { InterstitialPlacement.ScreenStatsShow, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_OPEN_STATS.Value },
        { InterstitialPlacement.ToastHouse, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_TOAST_HOUSE.Value },
        { InterstitialPlacement.ToastLuckyEvent, () => ABVariables.INTERSTITIALS_EXTERNAL_AVAILABLE_TOAST_LUCKY_EVENT.Value },
    };

    /// <summary>
    /// Filled by setup_interstitial_placement_alias_table. Each placement maps to a delegate that
    /// works out the alias at request time, so external eligibility is re-evaluated on every
    /// request. Until setup fills the table, request_interstitial ignores every placement.
    /// </summary>
    private static Dictionary<InterstitialPlacement, Func<string>> s_interstitial_placement_alias_table = new Dictionary<InterstitialPlacement, Func<string>>(30);


    #region Public interface



    /// <summary>
    /// Diagnostic value. Status moves from "Requested" to "Displayed" or "Failed", then to
    /// "Dismissed".
    /// </summary>
    public static string LastPlacementName { get; private set; }

    public static string LastStatus { get; private set; }

    /// <summary>
    /// Number of external interstitials dismissed inside the current external cap window.
    /// </summary>
    public static int ExternalFrequencyCapInterstitialsShownCount
    {
        get
        {
            return SaveSystem.get_int(SAVE_KEY_EXTERNAL_FREQUENCY_CAP_TIMES_SHOWN, 0);
        }

        private set
        {
            SaveSystem.set_int(SAVE_KEY_EXTERNAL_FREQUENCY_CAP_TIMES_SHOWN, value);
        }
    }

    /// <summary>
    /// Absolute time, on the Main.CurrentTime clock, at which the current external cap window ends.
    /// </summary>
    public static double ExternalFrequencyCapTime
    {
        get
        {
            return SaveSystem.get_double(SAVE_KEY_EXTERNAL_FREQUENCY_CAP_TIME, 0f);
        }

        private set
        {
            SaveSystem.set_double(SAVE_KEY_EXTERNAL_FREQUENCY_CAP_TIME, value);
        }
    }

    /// <summary>
    /// Clamped at zero. For example, with a window end of 1000 and a current time of 940 this
    /// returns 60, and once the end has passed it returns 0.
    /// </summary>
    public static double ExternalFrequencyCapSecondsRemaining
    {
        get
        {
            return Math.Max(0d, (ExternalFrequencyCapTime - Main.CurrentTime));
        }
    }

    /// <summary>
    /// Global counterpart of the external count: it counts dismissals from every provider inside
    /// the global cap window.
    /// </summary>
    public static int GlobalFrequencyCapInterstitialsShownCount
    {
        get
        {
            return SaveSystem.get_int(SAVE_KEY_GLOBAL_FREQUENCY_CAP_TIMES_SHOWN, 0);
        }

        private set
        {
            SaveSystem.set_int(SAVE_KEY_GLOBAL_FREQUENCY_CAP_TIMES_SHOWN, value);
        }
    }

    public static double GlobalFrequencyCapTime
    {
        get
        {
            return SaveSystem.get_double(SAVE_KEY_GLOBAL_FREQUENCY_CAP_TIME, 0f);
        }

        private set
        {
            SaveSystem.set_double(SAVE_KEY_GLOBAL_FREQUENCY_CAP_TIME, value);
        }
    }

    public static double GlobalFrequencyCapSecondsRemaining
    {
        get
        {
            return Math.Max(0d, (GlobalFrequencyCapTime - Main.CurrentTime));
        }
    }

    /// <summary>
    /// For example, an idle cooldown of 120 and a counter of 30 give 90. Once the counter passes
    /// the cooldown the result stays at 0.
    /// </summary>
    public static float IdleInterstitialSecondsRemaining
    {
        get
        {
            return Mathf.Max((ABVariables.INTERSTITIALS_COOLDOWN_IDLE.Value - s_idle_counter), 0f);
        }
    }

    /// <summary>
    /// True while fewer than INTERSTITIALS_COOLDOWN_EXTERNAL seconds have passed since
    /// LastExternalInterstitialTime. Because the listeners write that stamp one second into the
    /// future, the first second reads as zero elapsed.
    /// </summary>
    public static bool IsExternalInterstitialOnCooldown
    {
        get
        {
            if (SecondsSinceLastExternalInterstitial < ABVariables.INTERSTITIALS_COOLDOWN_EXTERNAL.Value)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Capped only when the limit is non-negative, the window is still open and the shown count has
    /// reached the limit. For example, with a limit of 3, 200 s left and a count of 3 it is capped,
    /// while a count of 2 is not. A negative limit disables the cap.
    /// </summary>
    public static bool IsExternalInterstitialCappedOut
    {
        get
        {
            if (ABVariables.INTERSTITIALS_EXTERNAL_FREQUENCY_CAP_LIMIT.Value < 0)
            {
                return false;
            }

            if (ExternalFrequencyCapSecondsRemaining <= 0d)
            {
                return false;
            }

            if (ExternalFrequencyCapInterstitialsShownCount < ABVariables.INTERSTITIALS_EXTERNAL_FREQUENCY_CAP_LIMIT.Value)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// External-only gates, added on top of IsInterstitialPossible. Any IAP purchase recorded by
    /// ProductManager blocks external ads for as long as that flag stays true.
    /// </summary>
    public static bool IsExternalInterstitialPossible
    {
        get
        {
            if (PlayerManager.Level < ABVariables.INTERSTITIALS_REQUIRED_LEVEL_EXTERNAL.Value)
            {
                return false;
            }

            if (IsExternalInterstitialOnCooldown)
            {
                return false;
            }

            if (IsExternalInterstitialCappedOut)
            {
                return false;
            }

            if (ProductManager.HasPurchasedProductIAP)
            {
                return false;
            }

            return true;
        }
    }

    public static bool IsGlobalInterstitialCappedOut
    {
        get
        {
            if (ABVariables.INTERSTITIALS_GLOBAL_FREQUENCY_CAP_LIMIT.Value < 0)
            {
                return false;
            }

            if (GlobalFrequencyCapSecondsRemaining <= 0d)
            {
                return false;
            }

            if (GlobalFrequencyCapInterstitialsShownCount < ABVariables.INTERSTITIALS_GLOBAL_FREQUENCY_CAP_LIMIT.Value)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Global gates, checked in order; any one of them blocks every interstitial, internal or
    /// external.
    /// </summary>
    public static bool IsInterstitialPossible
    {
        get
        {
            if (!ABVariables.INTERSTITIALS_ENABLED.Value)
            {
                return false;
            }

            // Adds a 5 second grace period around tutorials. For example, if a tutorial was
            // dismissed at Time.time 97, interstitials stay blocked until 102.
            if (TutorialManager.is_any_active()
                || Time.time - UIBase.get_time_show<TutorialBase>() < 5f
                || Time.time - UIBase.get_time_dismiss<TutorialBase>() < 5f)
            {
                return false;
            }

            if (ScreenManager.is_active<ScreenAdvisorGachaSpin>())
            {
                return false;
            }

            if (PopupManager.is_active<PopupDailyGift>())
            {
                return false;
            }

            if (PopupManager.is_active<PopupReward>())
            {
                return false;
            }

            if (LuckyEventManager.SecondsRemaining > 0d)
            {
                return false;
            }

            if (IsGlobalInterstitialCappedOut)
            {
                return false;
            }

            if(PlayerManager.IsPrestigeOccuring)
            {
                return false;
            }

            if (s_is_requesting_permission)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// The listeners write this as max(old, now + 1), so it never moves backward.
    /// </summary>
    public static double LastExternalInterstitialTime
    {
        get
        {
            return SaveSystem.get_double(SAVE_KEY_LAST_EXTERNAL_INTERSTITIAL_TIME, 0d);
        }

        private set
        {
            SaveSystem.set_double(SAVE_KEY_LAST_EXTERNAL_INTERSTITIAL_TIME, value);
        }
    }

    /// <summary>
    /// Updated only on dismissal, for every provider.
    /// </summary>
    public static double LastInterstitialTime
    {
        get
        {
            return SaveSystem.get_double(SAVE_KEY_LAST_INTERSTITIAL_TIME, 0d);
        }

        private set
        {
            SaveSystem.set_double(SAVE_KEY_LAST_INTERSTITIAL_TIME, value);
        }
    }

    public static double LastHouseTapInterstitialTime
    {
        get
        {
            return SaveSystem.get_double(SAVE_KEY_LAST_HOUSE_TAP_INTERSTITIAL_TIME, 0d);
        }

        private set
        {
            SaveSystem.set_double(SAVE_KEY_LAST_HOUSE_TAP_INTERSTITIAL_TIME, value);
        }
    }

    /// <summary>
    /// Written when premium currency decreases.
    /// </summary>
    public static double LastCurrencyPremiumSpentTime
    {
        get
        {
            return SaveSystem.get_double(SAVE_KEY_LAST_CURRENCY_PREMIUM_SPENT_TIME, 0d);
        }

        private set
        {
            SaveSystem.set_double(SAVE_KEY_LAST_CURRENCY_PREMIUM_SPENT_TIME, value);
        }
    }

    /// <summary>
    /// The clamp matters because this stamp may sit one second in the future; in that case the
    /// result is 0 rather than -1.
    /// </summary>
    public static double SecondsSinceLastExternalInterstitial
    {
        get
        {
            return Math.Max(0d, (Main.CurrentTime - LastExternalInterstitialTime));
        }
    }

    public static double SecondsSinceLastHouseTapInterstitial
    {
        get
        {
            return Math.Max(0d, (Main.CurrentTime - LastHouseTapInterstitialTime));
        }
    }

    public static double SecondsSinceLastInterstitial
    {
        get
        {
            return Math.Max(0d, (Main.CurrentTime - LastInterstitialTime));
        }
    }

    public static double SecondsSinceLastCurrencyPremiumSpent
    {
        get
        {
            return Math.Max(0d, (Main.CurrentTime - LastCurrencyPremiumSpentTime));
        }
    }

    #endregion

    #region Course Location

    static double LastCourseLocationRequestTime
    {
        get => SaveSystem.get_double(SAVE_KEY_LAST_COURSE_LOCATION_REQUEST_TIME, 0d);
        set => SaveSystem.set_double(SAVE_KEY_LAST_COURSE_LOCATION_REQUEST_TIME, value);
    }

    /// <summary>
    /// Number of coarse location requests made on this install; compared against
    /// MAX_PERMISSION_REQUESTS.
    /// </summary>
    static int NumCourseLocationRequests
    {
        get => SaveSystem.get_int(SAVE_KEY_NUM_COARSE_LOCATION_REQUESTS, 0);
        set => SaveSystem.set_int(SAVE_KEY_NUM_COARSE_LOCATION_REQUESTS, value);
    }

    /// <summary>
    /// check_permissions requires at least 86400 seconds, one day, between requests.
    /// </summary>
    public static double SecondsSinceLastCourseLocationRequest
    {
        get
        {
            return Math.Max(0d, Main.CurrentTime - LastCourseLocationRequestTime);
        }
    }

    #endregion

    #region Debug

    /// <summary>
    /// The Conditional attributes strip calls unless UNITY_EDITOR or DEBUG is defined. Moving the
    /// stamp back by exactly the cooldown makes SecondsSinceLastExternalInterstitial equal the
    /// cooldown, so the cooldown check passes at once.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public static void debug_skip_external_interstitial_cooldown()
    {
        LastExternalInterstitialTime = (Main.CurrentTime - ABVariables.INTERSTITIALS_COOLDOWN_EXTERNAL.Value);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public static void debug_skip_global_frequency_cap_cooldown()
    {
        // Setting the window end to now makes the seconds remaining 0, so the cap check passes and
        // the next dismissal opens a fresh window.
        GlobalFrequencyCapTime = Main.CurrentTime;
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public static void debug_skip_external_frequency_cap_cooldown()
    {
        ExternalFrequencyCapTime = Main.CurrentTime;
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void debug_force_show_interstitial()
    {
        // Goes straight to AdSystem and skips every gate and the pending set.
        AdSystem.show_interstitial(
            PLACEMENT_ALIAS_DEFAULT
          , null);
    }

    #endregion


    /// <summary>
    /// Each stage has its own try block, and a thrown exception ends setup at that stage. For
    /// example, if AdSystem.initialize throws, no alias table, listeners or coroutine are set up,
    /// so request_interstitial ignores every placement.
    /// </summary>
    public static void setup()
    {
        try
        {
            SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
            check_permissions();
        }
        catch (Exception exception)
        {
            // Removes the resume subscription again so a failed permission check is not retried on
            // every resume.
            SessionManager.OnApplicationResumeEvent -= on_application_resume_listener;
            return;
        }

        try
        {
            AdSystem.initialize();
        }
        catch (Exception exception)
        {
            return;
        }

        // With interstitials turned off, setup stops after initialization. The alias table stays
        // empty and no listeners or coroutine exist.
        if (!ABVariables.INTERSTITIALS_ENABLED.Value)
        {
            return;
        }

        try
        {
            // Placement name that AdSystem uses for its quit flow started by quit_game.
            AdSystem.quit_interstitial_placement = "GameQuit";

            setup_interstitial_placement_alias_table();
            setup_internal_interstitials();
        }
        catch (Exception exception)
        {
            return;
        }

        try
        {
            if (ABVariables.INTERSTITIALS_CACHING_ENABLED.Value)
            {
                // Starts at index 1, as setup_interstitial_placement_alias_table does, so the
                // placement at index 0 of EnumList is neither cached here nor given an alias.
                for (int i = 1; i < EnumList.INTERSTITIAL_PLACEMENT.Length; ++i)
                {
                    InterstitialPlacement placement = EnumList.INTERSTITIAL_PLACEMENT[i];

                    // The alias is worked out now. A player below the external level therefore
                    // gets the internal-only alias cached.
                    AdSystem.cache_interstitial(get_placement_alias(placement));
                }
            }
        }
        catch (Exception exception)
        {
            return;
        }

        // Listeners are added only after every earlier stage succeeded.
        add_listeners();

        // The idle timer runs as a coroutine on the singleton instance for the rest of the
        // session.
        MonoBehaviourSingleton<AdManager>.start_coroutine(interstitial_coroutine());
    }

    /// <summary>
    /// The callback is stored before the gates are checked. If any gate fails, the app quits at
    /// once without an ad. Otherwise the quit flow is handed to AdSystem.quit_game, and a
    /// cancellation comes back through on_interstitial_quit_cancelled_listener.
    /// </summary>
    public static void show_interstitial_and_quit(Action on_quit_cancelled = null)
    {
        s_on_quit_cancelled = on_quit_cancelled;

        if (!IsInterstitialPossible || !IsExternalInterstitialPossible)
        {
            quit();

            return;
        }

        Func<bool> active_delegate = null;
        // The GameQuit A/B switch also gates the quit ad. Turning it off makes the game quit
        // directly.
        if (s_external_interstitial_active_table.TryGetValue(InterstitialPlacement.GameQuit, out active_delegate))
        {
            if (!active_delegate())
            {
                quit();

                return;
            }
        }

        LastPlacementName = EnumCache.INTERSTITIAL_PLACEMENT[InterstitialPlacement.GameQuit];
        LastStatus = "Requested";

        AdSystem.quit_game();
    }


    /// <summary>
    /// Nothing is shown here. The alias joins the pending set and is cached, and the ad is shown
    /// later by on_interstitial_loaded_listener when the load event for that alias arrives.
    /// Requests blocked by IsInterstitialPossible are dropped, not queued.
    /// </summary>
    public static void request_interstitial(InterstitialPlacement placement)
    {
        if (!IsInterstitialPossible)
        {
            return;
        }

        Func<string> placement_alias_delegate = null;
        if (s_interstitial_placement_alias_table.TryGetValue(placement, out placement_alias_delegate))
        {
            // Evaluated now, so the external or internal suffix reflects the eligibility at the
            // moment of the request.
            string placement_alias = placement_alias_delegate();

            // clear idle counter when a different interstitial will be requested
            s_idle_counter = 0f;

            LastPlacementName = EnumCache.INTERSTITIAL_PLACEMENT[placement];
            LastStatus = "Requested";
            s_pending_placement_aliases.Add(placement_alias);

            AdSystem.cache_interstitial(placement_alias);
        }
    }


    #region Required overrides

    public override void editor_validate()
    {
    }

    #endregion

    /// <summary>
    /// Emptying the pending set means any later load events for those aliases are not shown, and
    /// the coroutine can resume idle counting.
    /// </summary>
    private static void cancel_last_interstitial_request()
    {
        s_pending_placement_aliases.Clear();
    }

    #region Permissions

    /// <summary>
    /// Guards run in order: Amazon builds, a request already in flight, the A/B switch, the
    /// player's level, the request limit, the one-day spacing, permission already granted and an
    /// active tutorial. The level check asks one level early; with a required external level of 10,
    /// asking starts at level 9.
    /// </summary>
    static void check_permissions()
    {
        if (Platforms.IsAmazon)
        {
            return;
        }

        if (s_is_requesting_permission)
        {
            return;
        }

        if (!ABVariables.INTERSTITIALS_REQUEST_COARSE_LOCATION.Value)
        {
            return;
        }

        if (PlayerManager.Level < ABVariables.INTERSTITIALS_REQUIRED_LEVEL_EXTERNAL.Value - 1)
        {
            return;
        }
        
        if (NumCourseLocationRequests >= MAX_PERMISSION_REQUESTS)
        {
            return;
        }

        if (NumCourseLocationRequests > 0)
        {
            if (SecondsSinceLastCourseLocationRequest < 86400d)
            {
                return;
            }
        }

        if (DeviceUtilities.is_permission_granted(AndroidDangerousPermissions.ACCESS_COARSE_LOCATION))
        {
            return;
        }

        if (TutorialManager.is_any_active())
        {
            return;
        }

        // Subscribing before the request ensures the result is not missed.
        // on_request_permission_result removes both handlers again.
        NativeUtilitiesCallbackManager.OnRequestPermissionsResultGranted += on_request_permissions_result_granted_listener;
        NativeUtilitiesCallbackManager.OnRequestPermissionsResultDenied += on_request_permissions_result_denied_listener;

        // The count and timestamp are saved before the request, so a request that is never
        // answered still counts toward the limit and the one-day spacing.
        NumCourseLocationRequests += 1;
        LastCourseLocationRequestTime = Main.CurrentTime;

        // Blocks interstitials until the permission result arrives.
        s_is_requesting_permission = true;

        DeviceUtilities.check_and_request_permission(AndroidDangerousPermissions.ACCESS_COARSE_LOCATION);
    }

    #endregion


    #region Timer Systems

    /// <summary>
    /// One pass per WAIT_FOR_SECOND wait. A tick is skipped while the game is paused, while any
    /// interstitial or Tapjoy view is showing, or while an alias is pending or active. Every other
    /// tick adds 1 to the idle counter. For example, with an idle cooldown of 60 the Idle placement
    /// is requested on the 60th counted tick.
    /// </summary>
    static IEnumerator interstitial_coroutine()
    {
        while (true)
        {
            yield return GameHelperTycoon.WAIT_FOR_SECOND;

            if (Main.IsPaused)
            {
                continue;
            }

            if (AdSystem.is_interstitial_active() || TapjoyAdapter.IsViewShowing)
            {
                continue;
            }

            // wait until our current interstitial has been dismissed
            if (s_pending_placement_aliases.Count > 0 || s_active_placement_alias != null)
            {
                continue;
            }

            s_idle_counter += 1;

            if (IdleInterstitialSecondsRemaining <= 0f)
            {
                // The counter is reset before requesting, so a request refused by
                // IsInterstitialPossible restarts the full wait instead of retrying every tick.
                s_idle_counter = 0f;

                request_interstitial(InterstitialPlacement.Idle);
            }
        }
    }

    #endregion


    #region Setup Interstitials

    /// <summary>
    /// placement is declared inside the loop, so each lambda captures its own value and works out
    /// the alias for its own placement.
    /// </summary>
    private static void setup_interstitial_placement_alias_table()
    {
        for (int i = 1; i < EnumList.INTERSTITIAL_PLACEMENT.Length; ++i)
        {
            InterstitialPlacement placement = EnumList.INTERSTITIAL_PLACEMENT[i];

            s_interstitial_placement_alias_table[placement] = () => get_placement_alias(placement);
        }
    }

    private static void setup_internal_interstitials()
    {
        add_placement(InterstitialPlacement.AdvisorSwap, ABVariables.INTERSTITIALS_WATERFALL_ADVISOR_SWAP);
        add_placement(InterstitialPlacement.BuyHouse, ABVariables.INTERSTITIALS_WATERFALL_BUY_HOUSE);
        add_placement(InterstitialPlacement.GameStart, ABVariables.INTERSTITIALS_WATERFALL_GAME_START);
        add_placement(InterstitialPlacement.Idle, ABVariables.INTERSTITIALS_WATERFALL_IDLE);
        add_placement(InterstitialPlacement.LuckyEventAdDeclined, ABVariables.INTERSTITIALS_WATERFALL_LUCKY_EVENT_AD_DECLINED);
        add_placement(InterstitialPlacement.LuckyEventLumpSum, ABVariables.INTERSTITIALS_WATERFALL_LUCKY_EVENT_LUMP_SUM);
        add_placement(InterstitialPlacement.LuckyEventTimer, ABVariables.INTERSTITIALS_WATERFALL_LUCKY_EVENT_TIMER);
        add_placement(InterstitialPlacement.PopupAdvisorGachaDismiss, ABVariables.INTERSTITIALS_WATERFALL_POPUP_ADVISOR_GACHA_DISMISS);
        add_placement(InterstitialPlacement.PopupConfirmationPremiumDismiss, ABVariables.INTERSTITIALS_WATERFALL_POPUP_CONFIRMATION_DISMISS);
        add_placement(InterstitialPlacement.PopupNotEnoughCurrencyDismiss, ABVariables.INTERSTITIALS_WATERFALL_POPUP_NOT_ENOUGH_CURRENCY_DISMISS);
        add_placement(InterstitialPlacement.PopupProfitBoostDismiss, ABVariables.INTERSTITIALS_WATERFALL_POPUP_PROFIT_BOOST_DISMISS);
        add_placement(InterstitialPlacement.PopupRebuildDismiss, ABVariables.INTERSTITIALS_WATERFALL_POPUP_REBUILD_DISMISS);
        add_placement(InterstitialPlacement.ScreenAchievementsShow, ABVariables.INTERSTITIALS_WATERFALL_POPUP_ACHIEVEMENTS_SHOW);
        add_placement(InterstitialPlacement.ScreenAdvisorSelectionDismiss, ABVariables.INTERSTITIALS_WATERFALL_SCREEN_ADVISORS_DISMISS);
        add_placement(InterstitialPlacement.ScreenMenuDismiss, ABVariables.INTERSTITIALS_WATERFALL_SCREEN_MENU_DISMISS);
        add_placement(InterstitialPlacement.ScreenPrestigeDismiss, ABVariables.INTERSTITIALS_WATERFALL_SCREEN_PRESTIGE_DISMISS);
        add_placement(InterstitialPlacement.ScreenSettingsDismiss, ABVariables.INTERSTITIALS_WATERFALL_POPUP_SETTINGS_DISMISS);
        add_placement(InterstitialPlacement.ScreenShopDismiss, ABVariables.INTERSTITIALS_WATERFALL_SCREEN_SHOP_DISMISS);
        add_placement(InterstitialPlacement.ScreenStatsShow, ABVariables.INTERSTITIALS_WATERFALL_POPUP_STATS_SHOW);
        add_placement(InterstitialPlacement.ToastHouse, ABVariables.INTERSTITIALS_WATERFALL_TOAST_HOUSE);
        add_placement(InterstitialPlacement.ToastLuckyEvent, ABVariables.INTERSTITIALS_WATERFALL_TOAST_LUCKY_EVENT);
    }

    /// <summary>
    /// The A/B string is split on commas into the provider list that the internal adapter uses for
    /// this base placement name; for example, "a,b" becomes ["a", "b"]. No suffix is added here.
    /// </summary>
    private static void add_placement(InterstitialPlacement placement, ABVariableString abv)
    {
        InternalInterstitialAdapter.add_placement(EnumCache.INTERSTITIAL_PLACEMENT[placement], abv.Value.Split(','));
    }

    /// <summary>
    /// For example, when external ads are possible and a placement's switch is on, its base name
    /// gets "_External_Internal". When either check fails it gets "_Internal", and None gets
    /// "default".
    /// </summary>
    private static string get_placement_alias(InterstitialPlacement placement)
    {
        if (placement == InterstitialPlacement.None)
        {
            return PLACEMENT_ALIAS_DEFAULT;
        }

        Func<bool> active_delegate = null;
        // IsExternalInterstitialPossible is checked first, so the A/B table is consulted only when
        // external ads could play at all.
        if (IsExternalInterstitialPossible && s_external_interstitial_active_table.TryGetValue(placement, out active_delegate))
        {
            if (active_delegate())
            {
                return get_external_internal_placement(EnumCache.INTERSTITIAL_PLACEMENT[placement]);
            }
        }

        return get_internal_placement(EnumCache.INTERSTITIAL_PLACEMENT[placement]);
    }

    private static string get_internal_placement(string base_placement)
    {
        return (base_placement + PLACEMENT_PREFIX_INTERNAL_ONLY);
    }

    private static string get_external_internal_placement(string base_placement)
    {
        return (base_placement + PLACEMENT_PREFIX_EXTERNAL_INTERNAL);
    }
    #endregion

    #region Listeners

    /// <summary>
    /// Ties ad callbacks and game events to placements. Each game handler below calls
    /// request_interstitial, which applies the gates.
    /// </summary>
    static void add_listeners()
    {
        AdSystem.OnInterstitialLoadedEvent += on_interstitial_loaded_listener;
        AdSystem.OnInterstitialDisplayedEvent += on_interstitial_displayed_listener;
        AdSystem.OnInterstitialFailedEvent += on_interstitial_failed_event_listener;
        AdSystem.OnInterstitialDismissedEvent += on_interstitial_dismissed_listener;
        AdSystem.OnInterstitialQuitCancelledEvent += on_interstitial_quit_cancelled_listener;

        AdvisorManager.on_advisor_activated_event += on_advisor_activated_listener;

        BuildingBase.on_building_purchase_event += on_building_purchase_listener;

        InputManager.OnTouchResultEvent += on_input_listener;

        LuckyEventManager.on_lucky_event_accepted_event += on_lucky_event_accepted_listener;
        LuckyEventManager.on_lucky_event_complete_event += on_lucky_event_complete_listener;
        LuckyEventManager.on_lucky_event_expired_event += on_lucky_event_expired_listener;


        PlayerManager.on_player_prestige_start_event += on_player_prestige_start_listener;

        PlayerResource.on_currency_premium_changed_event += on_currency_premium_changed_listener;

        PopupConfirmationPremium.on_popup_confirmation_premium_decline_event += on_popup_confirmation_premium_decline_listener;
        PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
        PopupBase.on_popup_show_event += on_popup_show_listener;
        PopupRebuild.on_rebuild_decline_event += on_rebuild_decline_listener;

        ScreenBase.on_screen_show_event += on_screen_show_listener;
        ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;

        ToastBase.on_toast_click_event += on_toast_click_listener;
    }

    #region Permissions

    /// <summary>
    /// Shared by the granted and denied handlers. It removes both subscriptions so each request is
    /// handled once, then lifts the block on interstitials.
    /// </summary>
    static void on_request_permission_result()
    {
        NativeUtilitiesCallbackManager.OnRequestPermissionsResultGranted -= on_request_permissions_result_granted_listener;
        NativeUtilitiesCallbackManager.OnRequestPermissionsResultDenied -= on_request_permissions_result_denied_listener;

        s_is_requesting_permission = false;
    }

    /// <summary>
    /// Every resume retries the request; the guards in check_permissions keep it within the limit
    /// and the one-day spacing.
    /// </summary>
    private static void on_application_resume_listener(bool is_new_session_on_return)
    {
        check_permissions();
    }

    private static void on_request_permissions_result_granted_listener(AndroidDangerousPermissions permission)
    {
        // Results for other permissions are ignored, and the subscription stays in place for the
        // coarse location result.
        if (permission != AndroidDangerousPermissions.ACCESS_COARSE_LOCATION)
        {
            return;
        }

        on_request_permission_result();
    }

    private static void on_request_permissions_result_denied_listener(AndroidDangerousPermissions permission)
    {
        if (permission != AndroidDangerousPermissions.ACCESS_COARSE_LOCATION)
        {
            return;
        }

        on_request_permission_result();
    }

    #endregion


    #region Interstitial

    /// <summary>
    /// Loads from non-internal providers are dropped while the external cooldown runs. Loads
    /// triggered by caching in setup or after a dismissal are shown only if their alias was
    /// requested since.
    /// </summary>
    static void on_interstitial_loaded_listener(string provider, string placement_alias)
    {
        if (!provider.StartsWith(INTERNAL))
        {
            if (IsExternalInterstitialOnCooldown)
            {
                return;
            }
        }

        if (s_pending_placement_aliases.Contains(placement_alias))
        {
            AdSystem.show_interstitial(placement_alias, null);
        }
    }

    static void on_interstitial_displayed_listener(string provider, string placement_alias)
    {
        LastStatus = "Displayed";

        // The alias moves from pending to active, and the coroutine waits until the dismissal.
        s_pending_placement_aliases.Remove(placement_alias);
        s_active_placement_alias = placement_alias;

        // This runs for every provider, internal included, so any display restarts the external
        // cooldown. For example, a stamp of 500 at a current time of 600 becomes 601, and Max
        // keeps any later stamp.
        LastExternalInterstitialTime = Math.Max(LastExternalInterstitialTime, (Main.CurrentTime + 1d));
    }

    static void on_interstitial_failed_event_listener(string provider, string placement_alias)
    {
        LastStatus = "Failed";

        // Removing the alias lets the coroutine resume idle counting; s_active_placement_alias is
        // left as it was.
        s_pending_placement_aliases.Remove(placement_alias);

        LastExternalInterstitialTime = Math.Max(LastExternalInterstitialTime, (Main.CurrentTime + 1d));
    }

    static void on_interstitial_dismissed_listener(string provider, string placement_alias)
    {
        LastStatus = "Dismissed";

        s_active_placement_alias = null;

        // Internal providers are recognised here by containing "InternalInterstitial", unlike the
        // INTERNAL prefix test in the loaded listener.
        if (!provider.Contains("InternalInterstitial"))
        {
            LastExternalInterstitialTime = Math.Max(LastExternalInterstitialTime, (Main.CurrentTime + 1d));

            // update external frequency
            if (ABVariables.INTERSTITIALS_EXTERNAL_FREQUENCY_CAP_TIME.Value > 0f)
            {
                // An open window counts one more dismissal; otherwise a new window of
                // INTERSTITIALS_EXTERNAL_FREQUENCY_CAP_TIME seconds opens with a count of 1. For
                // example, with a 3600 s window and a limit of 3, dismissals at times 0, 100 and
                // 200 leave the external ads capped out until time 3600.
                if (ExternalFrequencyCapSecondsRemaining > 0d)
                {
                    ExternalFrequencyCapInterstitialsShownCount += 1;
                }
                else
                {
                    ExternalFrequencyCapTime = (Main.CurrentTime + ABVariables.INTERSTITIALS_EXTERNAL_FREQUENCY_CAP_TIME.Value);
                    ExternalFrequencyCapInterstitialsShownCount = 1;
                }
            }
        }

        // Set for every provider.
        LastInterstitialTime = Main.CurrentTime;

        // update global frequency
        if (ABVariables.INTERSTITIALS_GLOBAL_FREQUENCY_CAP_TIME.Value > 0f)
        {
            // Same window logic as the external cap, counting all providers.
            if (GlobalFrequencyCapSecondsRemaining > 0d)
            {
                GlobalFrequencyCapInterstitialsShownCount += 1;
            }
            else
            {
                GlobalFrequencyCapTime = (Main.CurrentTime + ABVariables.INTERSTITIALS_GLOBAL_FREQUENCY_CAP_TIME.Value);
                GlobalFrequencyCapInterstitialsShownCount = 1;
            }
        }

        // The same alias is cached again, so its suffix stays the one chosen at request time even
        // if external eligibility has changed since.
        if (ABVariables.INTERSTITIALS_CACHING_ENABLED.Value)
        {
            AdSystem.cache_interstitial(placement_alias);
        }
    }

    /// <summary>
    /// The callback runs once and is then cleared; without one, a cancelled quit does nothing here.
    /// </summary>
    static void on_interstitial_quit_cancelled_listener()
    {
        if (s_on_quit_cancelled != null)
        {
            s_on_quit_cancelled();
            s_on_quit_cancelled = null;
        }
    }
    #endregion

    /// <summary>
    /// Only replacing an existing advisor counts; filling an empty slot does not request an ad.
    /// </summary>
    static void on_advisor_activated_listener(LineageType lineage_type, int slot, AdvisorBase new_advisor, AdvisorBase old_advisor)
    {
        if (old_advisor != null)
        {
            request_interstitial(InterstitialPlacement.AdvisorSwap);
        }
    }

    static void on_building_purchase_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
    {
        if (building.BuildingType == BuildingType.House)
        {
            request_interstitial(InterstitialPlacement.BuyHouse);
        }
    }

    /// <summary>
    /// The two checks are independent, so one event can add two aliases to the pending set.
    /// </summary>
    static void on_lucky_event_accepted_listener(LuckyEvent lucky_event)
    {
        if (lucky_event.IsInstant)
        {
            request_interstitial(InterstitialPlacement.LuckyEventLumpSum);
        }

        if (lucky_event.DoublingType == LuckyEventDoubling.IncentVideo && !lucky_event.IsIncentivized)
        {
            request_interstitial(InterstitialPlacement.LuckyEventAdDeclined);
        }
    }

    static void on_lucky_event_complete_listener(LuckyEventTimedEffect lucky_event_effect)
    {
        request_interstitial(InterstitialPlacement.LuckyEventTimer);
    }

    static void on_lucky_event_expired_listener(LuckyEvent lucky_event)
    {
        request_interstitial(InterstitialPlacement.LuckyEventTimer);
    }

    static void on_player_prestige_start_listener(bool reset)
    {
        s_has_prestiged = true;
    }

    /// <summary>
    /// Only spending, a negative delta, moves the timestamp.
    /// </summary>
    private static void on_currency_premium_changed_listener(double amount, double delta, PlayerResourceSource source)
    {
        if (delta < 0)
        {
            LastCurrencyPremiumSpentTime = Main.CurrentTime;
        }
    }

    static void on_popup_confirmation_premium_decline_listener()
    {
        request_interstitial(InterstitialPlacement.PopupConfirmationPremiumDismiss);
    }

    static void on_popup_dismiss_listener(PopupBase popup)
    {
        if (popup is PopupAdvisorGacha)
        {
            request_interstitial(InterstitialPlacement.PopupAdvisorGachaDismiss);
        }
        else if (popup is PopupNotEnoughCurrency)
        {
            request_interstitial(InterstitialPlacement.PopupNotEnoughCurrencyDismiss);
        }
        else if (popup is PopupOfflineIncome)
        {
            request_interstitial(InterstitialPlacement.GameStart);
        }
        else if (popup is PopupProfitBoost)
        {
            // The dismissal ad is requested only while a refill is available for the active
            // lineage.
            if (ProfitBoostManager.is_refill_available(KingdomManager.ActiveLineage))
            {
                request_interstitial(InterstitialPlacement.PopupProfitBoostDismiss);
            }
        }
    }

    static void on_popup_show_listener(PopupBase popup)
    {
        if (popup is PopupLuckyEvent)
        {
            request_interstitial(InterstitialPlacement.ToastLuckyEvent);
        }
    }

    static void on_screen_show_listener(ScreenBase screen)
    {
        if (screen is ScreenPrestige)
        {
            s_has_prestiged = false;
        }
    }

    /// <summary>
    /// Nothing is requested while any popup is active, so closing a screen under a popup shows no
    /// ad. Each screen below triggers its placement when it closes.
    /// </summary>
    static void on_screen_dismiss_listener(ScreenBase screen)
    {
        if (PopupManager.is_any_active(true))
        {
            return;
        }

        if (screen is ScreenAchievements)
        {
            request_interstitial(InterstitialPlacement.ScreenAchievementsShow);
        }
        else if (screen is ScreenAdvisorSelection)
        {
            request_interstitial(InterstitialPlacement.ScreenAdvisorSelectionDismiss);
        }
        else if (screen is ScreenMenu)
        {
            request_interstitial(InterstitialPlacement.ScreenMenuDismiss);
        }
        else if (screen is ScreenPrestige)
        {
            // Skipped when a prestige started while the screen was open.
            if (!s_has_prestiged)
            {
                request_interstitial(InterstitialPlacement.ScreenPrestigeDismiss);
            }
        }
        else if (screen is ScreenSettings)
        {
            request_interstitial(InterstitialPlacement.ScreenSettingsDismiss);
        }
        else if (screen is ScreenShop)
        {
            request_interstitial(InterstitialPlacement.ScreenShopDismiss);
        }
        else if (screen is ScreenStats)
        {
            request_interstitial(InterstitialPlacement.ScreenStatsShow);
        }
    }

    static void on_rebuild_decline_listener()
    {
        request_interstitial(InterstitialPlacement.PopupRebuildDismiss);
    }

    static void on_toast_click_listener(ToastBase toast)
    {
        if (toast is ToastHouse)
        {
            request_interstitial(InterstitialPlacement.ToastHouse);
        }
    }

    /// <summary>
    /// Any touch restarts the idle wait, so the Idle placement is requested only after a stretch
    /// with no input.
    /// </summary>
    static void on_input_listener(List<TouchResult> touch_result)
    {
        // clear idle counter when a different interstitial will be requested
        s_idle_counter = 0f;
    }

    #endregion

    #region Custom Quit

    /// <summary>
    /// Application.Quit does nothing when running in the Unity editor.
    /// </summary>
    private static void quit()
    {
        Application.Quit();
    }

    #endregion
}
