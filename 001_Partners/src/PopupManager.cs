/*
 * Keeps a stack of showing and tombstoned pop-ups, caches one instance per type and picks which
 * flagged pop-up to show next. Game events set static Pending flags and call queue_pending_popups,
 * which after 0.1 s tries each pop-up's show_if_pending in fixed priority order. It does this only
 * if nothing else is busy, and stops at the first that shows. Web redirects to an offer wall or
 * video dim the screen, start a timed spinner and report the outcome to the requesting UI via ad
 * events or, in the editor, confirmation pop-ups. setup() must run once first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviourSingleton<PopupManager>
{        
    /// <summary>
    /// Cleared on login while no sale is active.
    /// </summary>
    private const string SAVE_KEY_POPUP_SALE_CURRENCY_PREMIUM_VIEWED = "PopupManager::PopupSaleCurrencyPremiumViewed";
    /// <summary>
    /// Both counters must reach their limits, together with the A/B flag, before the lucky event
    /// pop-up is flagged.
    /// </summary>
    private const int LUCKY_EVENT_EXPIRE_LIMIT = 15;
    private const int LUCKY_EVENT_SESSION_LIMIT = 10;
    /// <summary>
    /// Seconds the spinner waits for a redirect outcome; also the elapsed video time, less 0.1 s,
    /// needed before the unpause fallback can grant a reward.
    /// </summary>
    private const float WEB_REDIRECT_TIMEOUT = 20f;

    #region Data
    [SerializeField] private Transform m_popups_root;
    [SerializeField] private UISprite m_loading_spinner;
    #endregion

    #region Properties
    /// <summary>
    /// True from prep_for_web_redirect until stop_web_redirect_timeout clears the coroutine handle.
    /// </summary>
    public static bool IsWebRedirectActive
    {
        get { return s_coroutine_web_redirect != null; }
    }
    #endregion

    /// <summary>
    /// Without this call, shown pop-ups never enter the stack and game or ad events never flag or
    /// queue pop-ups.
    /// </summary>
    public static void setup()
    {
        add_listeners();
        PopupBase.register_on_show(on_popup_show_start);
    }

    /// <summary>
    /// Uses an as cast, so a subclass of T also matches, unlike is_active; entries that are not
    /// showing, including tombstoned ones, are skipped, and null comes back when nothing matches.
    /// </summary>
    public static T get<T>() where T : PopupBase
    {
        for (int i = 0, count = s_popup_stack.Count; i < count; ++i)
        {
            T popup = s_popup_stack[i] as T;
            if (popup != null && popup.IsShowing)
            {
                return popup;
            }
        }
        return null;
    }

    /// <summary>
    /// Advisor rewards open the reveal pop-up only when claim() succeeds; player resource rewards
    /// open PopupReward; null and any other reward type are ignored.
    /// </summary>
    public static void handle_reward(RewardBase reward, bool show_animation = false, UIShowSource source = UIShowSource.Untracked)
    {
        if (reward == null)
        {
            return;
        }

        var advisor_reward = reward as RewardAdvisor;
        if (advisor_reward != null)
        {
            if (advisor_reward.claim())
            {
                show<PopupAdvisorReveal>(advisor_reward.Advisor, source);
            }
            return;
        }

        var player_resource_reward = reward as RewardPlayerResource;
        if (player_resource_reward != null)
        {
            show<PopupReward>(player_resource_reward, show_animation, source);
        }
    }

    /// <summary>
    /// Requires the exact type, and only entries currently showing count.
    /// </summary>
    public static bool is_active<T>() where T : PopupBase
    {
        for (int i = 0, count = s_popup_stack.Count; i < count; ++i)
        {
            if (s_popup_stack[i].IsShowing && s_popup_stack[i].GetType() == typeof(T))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// With include_tombstone, a pop-up hidden under another still counts; a stack holding only a
    /// tombstoned entry returns true only when the flag is set.
    /// </summary>
    public static bool is_any_active(bool include_tombstone = false)
    {
        for (int i = 0, count = s_popup_stack.Count; i < count; ++i)
        {
            if (s_popup_stack[i].IsShowing)
            {
                return true;
            }

            if (include_tombstone && s_popup_stack[i].IsTombstoned)
            {
                return true;
            }
        }
        return false;
    }

    public static bool is_currency_soft_requested()
    {
        // Only the top of the stack is consulted; a null top gives false.
        PopupBase top_popup = s_popup_stack.last();
        if (top_popup == null || !top_popup.PullCurrencySoft)
        {
            return false;
        }
        return top_popup.PullCurrencySoft;
    }

    public static bool is_currency_premium_requested()
    {
        PopupBase top_popup = s_popup_stack.last();
        if (top_popup == null || !top_popup.PullCurrencyPremium)
        {
            return false;
        }
        return top_popup.PullCurrencyPremium;
    }

    /// <summary>
    /// Popping before dismiss means the dismiss listener, if reached, finds the pop-up already gone
    /// and returns before reshowing the one below; on_complete runs after the loop.
    /// </summary>
    public static void dismiss_all(Action on_complete = null)
    {
        while (s_popup_stack.Count > 0)
        {
            PopupBase popup = s_popup_stack.pop();
            popup.dismiss();
        }
        if (on_complete != null)
        {
            on_complete();
        }
    }

    public static void navigate_backwards()
    {
        if (s_popup_stack.Count > 0)
        {
            s_popup_stack[s_popup_stack.Count - 1].navigate_backwards();
        }
    }

    /// <summary>
    /// Debounces requests: while a check is scheduled, further calls are dropped, so several events
    /// in one frame lead to a single check 0.1 s later. show_pending_popups clears the handle
    /// first, so requests made during it can schedule again.
    /// </summary>
    public static void queue_pending_popups()
    {
        if (s_coroutine_pending_popups != null)
        {
            return;
        }
        MonoBehaviourSingleton<PopupManager>.wait_to_call(show_pending_popups, ref s_coroutine_pending_popups, 0.1f);
    }

    /// <summary>
    /// Reuses the cached instance for T, creating and caching it on first use; if no prefab
    /// instance is produced nothing is shown.
    /// </summary>
    public static void show<T>(params object[] args) where T : PopupBase
    {
        PopupBase popup = null;
        if (!s_popups.TryGetValue(typeof(T), out popup))
        {
            popup = instantiate_popup<T>();
        }
        if (popup == null)
        {
            return;
        }
        popup.show(args);
    }

    /// <summary>
    /// Acts only on the top pop-up; returns false when the stack is empty, meaning nothing was
    /// toggled.
    /// </summary>
    public static bool toggle_input_top_popup(MonoBehaviour requester, bool enable)
    {
        if (s_popup_stack.Count > 0)
        {
            PopupBase popup = s_popup_stack[s_popup_stack.Count - 1];
            if (enable)
            {
                popup.enable_input(requester);                
            }
            else
            {
                popup.disable_input(requester);                
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ignored while the ad system is busy. The requester is stored before preparing so the timeout
    /// and ad listeners can report back; other destinations clear it again and do nothing more.
    /// </summary>
    public static void web_redirect(UIBase requester, WebRedirectDestination destination, WebRedirectSource source)
    {
        if (AdSystem.IsBusy)
        {
            return;
        }

        s_requester_web_redirect = requester;
        IncentivizeManager.LastWebRedirectDestination = destination;
        IncentivizeManager.LastWebRedirectSource = source;

        if (destination == WebRedirectDestination.OfferWall)
        {
            prep_for_web_redirect(show_offer_wall);
        }
        else if (destination == WebRedirectDestination.VideoProvider)
        {
            prep_for_web_redirect(show_video_provider);
        }
        else
        {
            s_requester_web_redirect = null;
        }
    }

    public override void editor_validate()
    {
    }

    #region Static Implementation
    private static System.Action mb;
    /// <summary>
    /// Filled lazily by instantiate_popup; instances are kept for reuse after dismissal.
    /// </summary>
    private static Dictionary<Type, PopupBase> s_popups = new Dictionary<Type, PopupBase>();
    /// <summary>
    /// Ordered by show time with the top last; when another pop-up shows, the entry below it is
    /// tombstoned.
    /// </summary>
    private static List<PopupBase> s_popup_stack = new List<PopupBase>();
    /// <summary>
    /// Non-null while a pending check is scheduled.
    /// </summary>
    private static Coroutine s_coroutine_pending_popups = null;
    private static Coroutine s_coroutine_web_redirect = null;
    /// <summary>
    /// UI waiting on the current web redirect, null when none is running; many paths test it to
    /// hold back pending pop-ups or to drop late ad events.
    /// </summary>
    private static UIBase s_requester_web_redirect = null;
    /// <summary>
    /// Huge start value meaning no video is running: now minus 1e+308 is far below 19.9, so the
    /// unpause fallback returns early.
    /// </summary>
    private static double s_video_time_start = 1e+308;
    /// <summary>
    /// Set once the unpause fallback has scheduled its reward; while set, a zero-amount grant is
    /// accepted instead of being turned into a failure, and a second fallback is not scheduled.
    /// </summary>
    private static bool s_has_fallback_video_reward = false;

    /// <summary>
    /// Order is priority: the first show_if_pending returning true ends the pass, and later ones
    /// wait for the next pass, which the dismiss listener runs. PopupDailyGift's, for one, clears
    /// its flag even when it doesn't show.
    /// </summary>
    private static void show_pending_popups()
    {
        s_coroutine_pending_popups = null;
        if(!Main.IsGameInitialized || Main.IsPaused)
        {
            return;
        }
        if(TutorialManager.is_any_active() || ScreenManager.IsInstantiating || !ScreenManager.is_active<ScreenMap>())
        {
            return;
        }
        if(is_any_active() || s_requester_web_redirect != null)
        {
            return;
        }
        if(PopupRebuild.show_if_pending())
        {
            return;
        }
        if(PopupOfflineIncome.show_if_pending())
        {
            return;
        }
        if(PopupNewContent.show_if_pending())
        {
            return;
        }
        if(PopupDailyGift.show_if_pending())
        {
            return;
        }
        if(PopupCurrencyPremiumRefund.show_if_pending())
        {
            return;
        }
        if(PopupCloudPatch.show_if_pending())
        {
            return;
        }
        if (PopupCurrencyPremiumSubscriptionCollect.show_if_pending())
        {
            return;
        }
        if(PopupFestivalState.show_if_pending())
        {
            return;
        }
        if (PopupTournamentState.show_if_pending())
        {
            return;
        }
        if(PopupNotificationRewardCurrencyPremium.show_if_pending())
        {
            return;
        }
        if (PopupNotificationsReminder.show_if_pending())
        {
            return;
        }
        if(PopupCurrencyPremiumSale.show_if_pending())
        {
            return;
        }
        if(PopupCloudSaveRestore.show_if_pending())
        {
            return;
        }
        if(PopupVideoNotReady.show_if_pending())
        {
            return;
        }
        if(PopupLuckyEvent.show_if_pending())
        {
            return;
        }
        if(PopupReward.show_if_pending())
        {
            return;
        }
        if(PopupNotEnoughCurrency.show_if_pending())
        {
            return;
        }
        if(PopupOfferWallRewards.show_if_pending())
        {
            return;
        }
        if(PopupVideoIncent.show_if_pending())
        {
            return;
        }
        if(PopupVideoVIP.show_if_pending())
        {
            return;
        }
        if(PopupProductCoupon.show_if_pending())
        {
            return;
        }
        if(PopupVersionUpdate.show_if_pending())
        {
            return;
        }
    }

    /// <summary>
    /// Stops the timeout and clears the fallback flag first in every case. Returns the requester's
    /// own result, or false when nobody was waiting, which lets the failure listeners go on to flag
    /// the video-not-ready pop-up.
    /// </summary>
    private static bool inform_web_redirect_requester(int points = 0)
    {
        stop_web_redirect_timeout();
        s_has_fallback_video_reward = false;

        if (s_requester_web_redirect == null)
        {
            return false;
        }
        
        bool success = s_requester_web_redirect.on_web_redirect_complete(points);
        s_requester_web_redirect = null;
        return success;
    }

    private static void dismiss_web_redirect_ux()
    {
        UIManager.disable_faded_background<PopupManager>(FadedBackgroundType.Popup);
        NGUITools.SetActive(MonoBehaviourSingleton<PopupManager>.Data.m_loading_spinner, false);
        SoundManager.restore_audio();
    }

    /// <summary>
    /// One-point video grant used by the unpause fallback, sent through the normal grant listener
    /// so the requester is informed the usual way.
    /// </summary>
    private static void create_video_reward()
    {
        RewardInfo info = new RewardInfo("RandomVideoProvider", "default_video", null, false, 1, null, null);
        on_incentivized_reward_granted_listener(ref info);
    }

    /// <summary>
    /// Resetting the start time stops the unpause fallback from firing after the redirect ends. The
    /// fallback passes false to keep the dim and spinner up until its delayed reward arrives.
    /// </summary>
    private static void stop_web_redirect_timeout(bool dismiss_ux = true)
    {
        if (dismiss_ux)
        {
            dismiss_web_redirect_ux();
        }
        if (s_coroutine_web_redirect != null)
        {
            MonoBehaviourSingleton<PopupManager>.stop_coroutine(s_coroutine_web_redirect);
        }
        s_coroutine_web_redirect = null;
        s_video_time_start = 1e+308;
    }

    /// <summary>
    /// Clears every pop-up and any earlier redirect first. With no connection the request is
    /// dropped and the no-internet pop-up is shown. Otherwise audio is suspended, the screen dimmed
    /// and the timeout started, and the destination opens 0.5 s later.
    /// </summary>
    private static void prep_for_web_redirect(Action on_success)
    {
        dismiss_all();
        stop_web_redirect_timeout();
        s_has_fallback_video_reward = false;

        if (!NetworkStateManager.isConnected)
        {
            s_requester_web_redirect = null;
            show<PopupNoInternet>();
            return;
        }

        SoundManager.suspend_audio();
        UIManager.enable_faded_background<PopupManager>(FadedBackgroundType.Popup);
        s_coroutine_web_redirect = MonoBehaviourSingleton<PopupManager>.start_coroutine(web_redirect_timeout_coroutine());
        wait_to_call(on_success, 0.5f);
    }

    private static void show_offer_wall()
    {
        // Flagged before leaving so the rewards pop-up is queued on return.
        PopupOfferWallRewards.Pending = true;
        NoticeManager.IsOfferWallSuppressed = true;

        // In the editor a confirmation pop-up is shown instead, and its title and message must
        // match the strings compared in the editor confirm and decline listeners.
        if (Application.isEditor)
        {
            string show_this_title = "Currency Premium Offer Wall";
            if (IncentivizeManager.LastOfferWallType == OfferWallType.IronSource)
            {
                show_this_title = "Crate Key Offer Wall";
            }
            wait_to_call(()=>
            { 
                show<PopupConfirmation>(show_this_title, "Did you complete\nan offer?");
            }, 1f);
            return;
        }

        string alias = "offer_wall";
        if (IncentivizeManager.LastOfferWallType == OfferWallType.IronSource)
        {
            alias = "iron_source_offer_wall";
        }
        AdSystem.show_incentivized(alias);
    }

    private static void show_video_provider()
    {
        // Start time read by the unpause fallback check.
        s_video_time_start = Time.realtimeSinceStartup;

        if (Application.isEditor)
        {
            wait_to_call(()=> 
            {
                show<PopupConfirmation>("Video Ad", "Did you watch\nthe video ad?");
            }, 1f);            
            return;
        }
        AdSystem.show_incentivized("default_video");
    }

    private static T instantiate_popup<T>() where T : PopupBase
    {
        PopupBase popup = UIPrefabReferences.instantiate<T>();
        if (popup == null)
        {
            return null;
        }

        // Parents the new pop-up under the configured root before caching it under T.
        GameHelper.add_child_to_parent(popup.transform, MonoBehaviourSingleton<PopupManager>.Data.m_popups_root);
        s_popups[typeof(T)] = popup;
        return popup as T;
    }

    private static IEnumerator web_redirect_timeout_coroutine()
    {
        NGUITools.SetActive(MonoBehaviourSingleton<PopupManager>.Data.m_loading_spinner, true);

        float timeout = WEB_REDIRECT_TIMEOUT;
        // Counts down using frame time while a requester waits; any listener that informs the
        // requester clears it and ends the loop early.
        while (timeout > 0 && s_requester_web_redirect != null)
        {
            yield return null;
            timeout -= Time.deltaTime;
        }

        // Timed out with a video still awaiting its result, so the "video not ready" pop-up is
        // flagged and the destination and requester are cleared. That stops later failure events
        // from flagging it again.
        if (s_requester_web_redirect != null
            && IncentivizeManager.LastWebRedirectDestination == WebRedirectDestination.VideoProvider)
        {
            IncentivizeManager.LastWebRedirectDestination = WebRedirectDestination.Invalid;
            PopupVideoNotReady.Pending = true;
            s_requester_web_redirect = null;
        }

        // Runs whether or not the loop timed out, after which pending pop-ups are queued only if
        // none is showing.
        dismiss_web_redirect_ux();

        if (is_any_active())
        {
            yield break;
        }

        queue_pending_popups();
    }

    /// <summary>
    /// Sends ad outcomes to the redirect handling and game events to pending flags plus
    /// queue_pending_popups.
    /// </summary>
    private static void add_listeners()
    {
        AdSystem.OnIncentivizedFailedEvent += on_incentivized_display_failed_listener;
        AdSystem.OnIncentivizedDismissedEvent += on_incentivized_dismissed_listener;

        AdSystem.OnRewardGrantedEvent += on_incentivized_reward_granted_listener;
        AdSystem.OnRewardFailedToGrantEvent += on_incentivized_reward_failed_listener;

        BuildingManager.on_offline_income_event += on_offline_income_listener;
        CloudPatchHandler.on_cloud_data_available_event += on_cloud_data_available_listener;
        CloudSaveHandler.on_cloud_data_available_event += on_cloud_data_available_listener;
        CloudSaveHandler.on_load_complete_event += on_cloud_save_load_complete_listener;
        FestivalManager.on_festival_state_changed_event += on_festival_state_changed_listener;
        GameNotificationManager.on_game_notification_processed_event += on_game_notification_processed_listener;
        LuckyEventManager.on_lucky_event_available_event += on_lucky_event_available_listener;
        Main.on_game_unpause_event += on_game_unpause_listener;
        PlayerManager.on_player_prestige_complete_event += on_player_prestige_complete_listener;
        PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
        PopupConfirmation.editor_on_popup_confirmation_confirm_event += editor_on_popup_confirmation_confirm_listener;
        PopupConfirmation.editor_on_popup_confirmation_decline_event += editor_on_popup_confirmation_decline_listener;
        ProductCoupon.on_product_coupon_start_event += on_product_coupon_start_listener;
        SaveSystem.on_load_game_state_started_event += on_load_game_state_started_listener;
        ScreenBase.on_screen_show_event += on_screen_show_listener;
        ScreenMap.on_load_map_complete_event += on_load_map_complete_listener;
        ToastBase.on_dismiss_tweens_finished_event += on_toast_dismiss_tweens_finished_listener;
        TournamentManager.on_tournament_enroll_event += on_tournament_enrolled_listener;
        TournamentManager.on_tournament_state_changed_event += on_tournament_state_changed_listener;
    }

    /// <summary>
    /// Runs on each show: the previous top is tombstoned unless it is the same pop-up, and the
    /// shown one moves to the top without duplicates. For a stack [A, B], showing A tombstones B
    /// and gives [B, A].
    /// </summary>
    private static void on_popup_show_start(PopupBase popup)
    {
        if (s_popup_stack.Count > 0 && s_popup_stack.last() != popup)
        {
            s_popup_stack.last().tombstone();
        }
        
        if (s_popup_stack.Contains(popup))
        {
            s_popup_stack.Remove(popup);
        }
        s_popup_stack.Add(popup);
    }

    /// <summary>
    /// Pop-ups already off the stack are ignored. After removal, the new top is shown again if it
    /// isn't showing and no screen is being built; otherwise the priority chain runs directly
    /// rather than through the queue. A confirmed confirmation pop-up set to dismiss on confirm
    /// then invokes its callback.
    /// </summary>
    private static void on_popup_dismiss_listener(PopupBase popup)
    {
        if (!s_popup_stack.Contains(popup))
        {
            return;
        }

        PopupConfirmation popup_confirmation = popup as PopupConfirmation;

        s_popup_stack.Remove(popup);

        popup = s_popup_stack.last();
        if (popup != null && !popup.IsShowing && !ScreenManager.IsInstantiating)
        {
            popup.show();
        }
        else
        {
            show_pending_popups();
        }

        if (popup_confirmation != null && 
            popup_confirmation.DismissOnConfirm &&
            popup_confirmation.DescisionState == PopupConfirmation.State.Confirmed)
        {
            popup_confirmation.invoke_confirm_callback();
        }

        System.GC.Collect();
    }

    private static void on_cloud_data_available_listener()
    {
        queue_pending_popups();
    }

    private static void on_cloud_save_load_complete_listener()
    {
        show<PopupCloudSaveRestoreComplete>();
    }
    
    private static void on_festival_state_changed_listener()
    {
        // Overwritten rather than only set, so a festival leaving Scoring or Active clears a
        // request that has not been shown yet.
        PopupFestivalState.Pending = (FestivalManager.FeatureState == FeatureState.Scoring
                                   || FestivalManager.FeatureState == FeatureState.Active);
        queue_pending_popups();
    }
    
    private static void on_game_notification_processed_listener(GameNotificationBase notification)
    {
        // Only sets the flag and source; the pop-up waits for the next queued pass.
        if (notification is GameNotificationCurrencyPremiumSubscriptionExpired ||
            notification is GameNotificationCurrencyPremiumSubscriptionExpiringA ||
            notification is GameNotificationCurrencyPremiumSubscriptionExpiringB ||
            notification is GameNotificationCurrencyPremiumSubscriptionReady)
        {
            PopupCurrencyPremiumSubscriptionCollect.Pending = true;
            PopupCurrencyPremiumSubscriptionCollect.PendingSource = UIShowSource.GameNotificaion;
        }
    }

    /// <summary>
    /// Fallback for a video whose result never arrived. It acts only while a requester waits, the
    /// last destination was video, at least 19.9 s have passed and no fallback is already
    /// scheduled. It stops the timeout but keeps the dim, then grants one point 2 s later; for
    /// example, returning 25 s after the video started schedules that reward.
    /// </summary>
    private static void on_game_unpause_listener()
    {
        if (s_requester_web_redirect == null)
        {
            return;
        }
        if (Main.LastWebRedirectDestination != WebRedirectDestination.VideoProvider)
        {
            return;
        }
        if (Time.realtimeSinceStartup - s_video_time_start < (WEB_REDIRECT_TIMEOUT - 0.1f))
        {
            return;
        }
        
        if (s_requester_web_redirect == null)
        {
            s_has_fallback_video_reward = false;
            return;
        }

        if (s_has_fallback_video_reward)
        {
            return;
        }

        stop_web_redirect_timeout(false);
        s_has_fallback_video_reward = true;
        wait_to_call(create_video_reward, 2);
    }

    /// <summary>
    /// A zero or negative amount becomes a failure with a reason string unless the fallback flag is
    /// set; otherwise the requester receives the points and pending pop-ups are queued.
    /// </summary>
    private static void on_incentivized_reward_granted_listener(ref RewardInfo info)
    {
        if (info.m_reward_amount <= 0 && !s_has_fallback_video_reward)
        {
            RewardInfo new_info = new RewardInfo(info.m_provider_name, info.m_placement_alias, info.m_placement_id, info.m_is_offerwall, 0, "Reward was 0", null);
            on_incentivized_reward_failed_listener(ref new_info);
            return;
        }
        int points = info.m_reward_amount;
        inform_web_redirect_requester(points);
        queue_pending_popups();
    }

    private static void on_incentivized_display_failed_listener(string placement_alias, string placement_id)
    {
        // Returns early only when a requester was waiting and reported success. Otherwise, for a
        // video, the not-ready pop-up is flagged and the destination invalidated so the flag is
        // raised once.
        if (inform_web_redirect_requester())
        {
            return;
        }

        if (IncentivizeManager.LastWebRedirectDestination == WebRedirectDestination.VideoProvider)
        {
            IncentivizeManager.LastWebRedirectDestination = WebRedirectDestination.Invalid;
            PopupVideoNotReady.Pending = true;
        }
        queue_pending_popups();
    }

    private static void on_incentivized_dismissed_listener(string placement_alias, string placement_id)
    {
        // Ends the spinner and timeout only; the requester stays set so a later grant or failure
        // can still reach it.
        stop_web_redirect_timeout();
    }

    private static void on_incentivized_reward_failed_listener(ref RewardInfo info)
    {
        if (inform_web_redirect_requester())
        {
            return;
        }

        if (IncentivizeManager.LastWebRedirectDestination == WebRedirectDestination.VideoProvider)
        {
            IncentivizeManager.LastWebRedirectDestination = WebRedirectDestination.Invalid;
            PopupVideoNotReady.Pending = true;
        }
        queue_pending_popups();
    }

    private static void on_load_game_state_started_listener()
    {
        dismiss_all();
        // Also drops the offer wall flag so a loaded state doesn't show that rewards pop-up.
        PopupOfferWallRewards.Pending = false;
    }

    private static void on_load_map_complete_listener()
    {
        queue_pending_popups();
    }

    private static void on_login_listener()
    {
        if (!IAPHelper.IsSaleActive)
        {
            SaveSystem.set_bool(SAVE_KEY_POPUP_SALE_CURRENCY_PREMIUM_VIEWED, false);
        }
        queue_pending_popups();
    }

    private static void on_lucky_event_available_listener(LuckyEvent lucky_event)
    {
        if (ABVariables.LUCKY_EVENTS_NON_CONVERTER.Value && LuckyEventManager.ExpiredCounter >= LUCKY_EVENT_EXPIRE_LIMIT && 
            LuckyEventManager.ExpiredSessionCounter >= LUCKY_EVENT_SESSION_LIMIT )
        {
            PopupLuckyEvent.Pending = true;
            queue_pending_popups();
        }
    }

    private static void on_offline_income_listener(double offline_time)
    {
        // Skipped for non-positive offline time, during a web redirect or in the first session.
        if (offline_time <= 0 || s_requester_web_redirect != null || Main.IsFirstSession)
        {
            return;
        }

        // The daily gift flag copies current availability, and show_if_pending checks availability
        // again before showing.
        PopupDailyGift.Pending = DailyGiftManager.IsAvailable;
        PopupNewContent.Pending = true;
        PopupVersionUpdate.Pending = true;
        PopupOfflineIncome.Pending = true;
        PopupOfflineIncome.CurrencySoftA = BuildingManager.LineageIncomeInfo[LineageType.Earth].PreviousTickDelta;
        PopupOfflineIncome.CurrencySoftB = BuildingManager.LineageIncomeInfo[LineageType.Space].PreviousTickDelta;
        PopupOfflineIncome.CurrencySoftC = BuildingManager.LineageIncomeInfo[LineageType.Jungle].PreviousTickDelta;
        // Offline seconds add up across calls, while the three soft currency amounts are replaced
        // by the latest tick deltas.
        PopupOfflineIncome.SecondsOffline += offline_time;
        queue_pending_popups();
    }

    /// <summary>
    /// Only resets count. A reset in the active tournament's lineage queues nothing; otherwise the
    /// rebuild pop-up is flagged once Earth has more than one prestige, and pending pop-ups are
    /// queued in either case.
    /// </summary>
    private static void on_player_prestige_complete_listener(bool reset, PlayerResourceChangeData currency_prestige_delta)
    {
        if (!reset)
        {
            return;
        }

        if (TournamentManager.IsAvailable &&
            TournamentManager.FeatureState == FeatureState.Active &&
            KingdomManager.get_lineage_type(currency_prestige_delta.PlayerResourceType) == TournamentManager.ActiveLineage)
        {
            return;
        }

        if(Statistics.get_num_prestiges(LineageType.Earth) > 1)
        {
            PopupRebuild.Pending = true;
        }
        queue_pending_popups();
    }

    private static void on_product_coupon_start_listener()
    {
        PopupProductCoupon.Pending = true;
    }
    
    private static void on_screen_show_listener(ScreenBase screen)
    {
        if (screen is ScreenMap)
        {
            queue_pending_popups();
        }
    }

    private static void on_toast_dismiss_tweens_finished_listener(ToastBase toast)
    {
        queue_pending_popups();
    }
    
    private static void on_tournament_enrolled_listener()
    {
        PopupTournamentState.Pending = true;
        queue_pending_popups();
    }

    private static void on_tournament_state_changed_listener()
    {
        // Preview always flags; Scoring and Concluding flag enrolled players and clear the flag
        // otherwise; any other state leaves it unchanged.
        switch (TournamentManager.FeatureState)
        {
            case FeatureState.Preview:
                PopupTournamentState.Pending = true;
                break;
            case FeatureState.Scoring:
            case FeatureState.Concluding:
                PopupTournamentState.Pending = TournamentManager.IsEnrolled;
                break;
        }
        queue_pending_popups();
    }

    /// <summary>
    /// Editor path: matches the exact title and message of the confirmation pop-ups opened by
    /// show_offer_wall and show_video_provider, and sends a one-point grant. The grant listener
    /// already queues, and the extra queue calls are absorbed by the debounce.
    /// </summary>
    private static void editor_on_popup_confirmation_confirm_listener(string title, string message)
    {
        if(s_requester_web_redirect == null)
        {
            return;
        }

        if(title == "Currency Premium Offer Wall" && message == "Did you complete\nan offer?")
        {
            RewardInfo info = new RewardInfo("Tapjoy", "offer_wall", null, true, 1, null, null);
            on_incentivized_reward_granted_listener(ref info);
            queue_pending_popups();
        }
        else if (title == "Crate Key Offer Wall" && message == "Did you complete\nan offer?")
        {
            RewardInfo info = new RewardInfo("IronSource", "iron_source_offer_wall", null, true, 1, null, null);
            on_incentivized_reward_granted_listener(ref info);
            queue_pending_popups();
        }
        else if(title == "Video Ad" && message == "Did you watch\nthe video ad?")
        {
            RewardInfo info = new RewardInfo("RandomVideoProvider", "default_video", null, false, 1, null, null);
            on_incentivized_reward_granted_listener(ref info);            
        }        
    }

    /// <summary>
    /// Same matching as the confirm listener, but sends a zero-amount failure with a reason string,
    /// which informs the requester or flags the not-ready pop-up.
    /// </summary>
    private static void editor_on_popup_confirmation_decline_listener(string title, string message)
    {
        if (s_requester_web_redirect == null)
        {
            return;
        }

        if (title == "Currency Premium Offer Wall" && message == "Did you complete\nan offer?")
        {
            RewardInfo info = new RewardInfo("Tapjoy", "offer_wall", null, true, 0, "debug user decline", null);
            on_incentivized_reward_failed_listener(ref info);
            queue_pending_popups();
        }
        else if (title == "Crate Key Offer Wall" && message == "Did you complete\nan offer?")
        {
            RewardInfo info = new RewardInfo("IronSource", "iron_source_offer_wall", null, true, 0, "debug user decline", null);
            on_incentivized_reward_failed_listener(ref info);
            queue_pending_popups();
        }
        else if (title == "Video Ad" && message == "Did you watch\nthe video ad?")
        {
            RewardInfo info = new RewardInfo("RandomVideoProvider", "default_video", null, false, 0, "debug user decline", null);
            on_incentivized_reward_failed_listener(ref info);            
        }        
    }
    #endregion
}
