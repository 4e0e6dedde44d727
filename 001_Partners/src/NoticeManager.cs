/*
 * Tracks which UI notices are on, as a static map from notice type to a flag, and raises
 * on_notice_active_event only when a flag actually changes. setup must run first: it subscribes to
 * game events, pads the notice and crate-suppression maps, computes the notices, and starts a
 * coroutine that re-checks the time-dependent notices one at a time, two seconds apart. Each
 * update method derives one notice from manager state. Event listeners call the relevant updates,
 * and a screen being shown or dismissed recomputes every notice except the tournament ones, which
 * only the poll refreshes. Suppression flags keep a notice hidden until an event clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

//--------------------------------------------------------------------------
public class NoticeManager : MonoBehaviourSingleton<NoticeManager>
{
    #region Fields
    //==========
    const float POLL_RATE = 2; // seconds

    /// <summary>
    /// Save keys for the UTC timestamps behind the sale and offer-wall cooldowns.
    /// </summary>
    const string SAVE_KEY_SALE_NOTICE_DATE  = "NoticeManager::SaleNoticeDate";
    const string SAVE_KEY_OFFER_WALL_NOTICE_DATE = "NoticeManager::OfferWallNoticeDate";

    /// <summary>
    /// One shared wait object is reused for every poll step.
    /// </summary>
    static readonly YieldInstruction WAIT_FOR_POLL = new WaitForSeconds( POLL_RATE );

    /// <summary>
    /// set_notice_active and is_reward_crate_suppressed index these maps directly, so they need the
    /// keys that setup pads in before use.
    /// </summary>
    static Dictionary<NoticeType, bool>  s_notices = new Dictionary<NoticeType,  bool>( 10 );
    static Dictionary<TierType,   bool>  s_is_reward_crate_suppressed = new Dictionary<TierType, bool>( 5 );

    static ProductAdvisorGachaSpin      s_product_advisor_gacha_spin = null;
    static ProductCurrencyGoldEmpire    s_product_gold_empire        = null;

    static bool s_is_offer_wall_suppressed = false;
    static bool s_is_prestige_suppressed   = false;
    static bool s_is_vip_suppressed        = false;
    static bool s_is_gold_empire_suppressed = false;

    /// <summary>
    /// Raised with the notice type and its new state, only on a change.
    /// </summary>
    static public event Action<NoticeType, bool> on_notice_active_event = null;
    #endregion

    #region Properties
    //==========
    static public DateTime LastOfferWallDate
    {
        get => SaveSystem.get_date( SAVE_KEY_OFFER_WALL_NOTICE_DATE );
        set => SaveSystem.set_date( SAVE_KEY_OFFER_WALL_NOTICE_DATE, value );
    }

    static public DateTime LastSaleNoticeDate
    {
        get => SaveSystem.get_date( SAVE_KEY_SALE_NOTICE_DATE );
        set => SaveSystem.set_date( SAVE_KEY_SALE_NOTICE_DATE, value );
    }

    /// <summary>
    /// Duration makes both values absolute differences, so a stored date in the future still yields
    /// a positive number of seconds.
    /// </summary>
    static public float SecondsSinceLastOfferWallNotice => (float)( DateTime.UtcNow - LastOfferWallDate ).Duration().TotalSeconds;
    static public float SecondsSinceLastSaleNotice => (float)( LastSaleNoticeDate - DateTime.UtcNow ).Duration().TotalSeconds;

    /// <summary>
    /// Setting this or the prestige flag always recomputes its notice, even when the value is
    /// unchanged.
    /// </summary>
    static public bool IsOfferWallSuppressed
    {
        get => s_is_offer_wall_suppressed;
        set
        {
            s_is_offer_wall_suppressed = value;
            update_offer_wall_notice();
        }
    }

    static public bool IsPrestigeSuppressed
    {
        get => s_is_prestige_suppressed;
        set
        {
            s_is_prestige_suppressed = value;
            update_prestige_notice();
        }
    }

    static public bool IsVIPSuppressed
    {
        get => s_is_vip_suppressed;
        set
        {
            // Unlike the other suppression setters, an unchanged value skips the recompute.
            if ( value == s_is_vip_suppressed )
                return;

            s_is_vip_suppressed = value;
            update_vip_notice();
        }
    }

    static ProductAdvisorGachaSpin ProductAdvisorGachaSpin
    {
        get
        {
            // Cached on first access as the first advisor gacha spin product; later calls reuse
            // it.
            if ( s_product_advisor_gacha_spin == null )
                s_product_advisor_gacha_spin = ProductManager.ProductsAdvisorGachaSpin[0];
            
            return s_product_advisor_gacha_spin;
        }
    }


    static ProductCurrencyGoldEmpire ProductCurrencyGoldEmpire
    {
        get
        {
            // The as-cast yields null if the product found is of another type, and while the cache
            // is null the lookup is retried on every access.
            if ( s_product_gold_empire == null )
                s_product_gold_empire = ProductManager.get_product( PlayerResourceType.CurrencyGoldEmpire, ProductStandardPlayerResource.Variant.GoldEmpireSoft ) as ProductCurrencyGoldEmpire;
            
            return s_product_gold_empire;
        }
    }
    #endregion

    #region Methods
    //==========
    static public void setup()
    {
        add_listeners();

        // Padded with false, so notices start inactive and tiers unsuppressed before
        // update_notices reads and writes them.
        GameHelperTycoon.pad_missing_enums<NoticeType>(  s_notices,                  false );
        GameHelperTycoon.pad_missing_enums<TierType>(    s_is_reward_crate_suppressed, false );
        update_notices();
        
        // Forces the festival notice on while the feature is Active, even if update_notices found
        // no unclaimed rewards.
        if ( FestivalManager.FeatureState == FeatureState.Active )
            set_notice_active( NoticeType.Festival, true );

        // The poll coroutine runs on the singleton instance and loops for as long as it lives.
        MonoBehaviourSingleton<NoticeManager>.start_coroutine( poll_notice_coroutine() );
    }

    /// <summary>
    /// Null input yields false, and an Invalid or unknown type counts as inactive.
    /// </summary>
    static public bool is_any_notice_active( NoticeType[] notice_types )
    {
        if ( notice_types == null )
            return false;

        for ( int i = 0, imax = notice_types.Length; i < imax; ++i )
            if ( is_notice_active( notice_types[i] ) )
                return true;

        return false;
    }

    /// <summary>
    /// Counts entries, so a type listed twice is counted twice.
    /// </summary>
    static public int num_notice_active( NoticeType[] notice_types )
    {
        if ( notice_types == null )
            return 0;

        int num = 0;
        for ( int i = 0, imax = notice_types.Length; i < imax; ++i )
            if ( is_notice_active( notice_types[i] ) )
                num++;

        return num;
    }

    static public bool is_notice_active( NoticeType notice_type )
    {
        // Unlike set_notice_active, this checks for the key before indexing.
        if ( notice_type == NoticeType.Invalid )
            return false;
        if ( !s_notices.ContainsKey( notice_type ) )
            return false;
        return s_notices[notice_type];
    }

    static public bool is_reward_crate_suppressed( TierType tier_type )
    {
        // Direct indexing, so a tier missing from the map throws KeyNotFoundException.
        return s_is_reward_crate_suppressed[tier_type];
    }
    static public void set_reward_crate_suppressed( TierType variant, bool value )
    {
        s_is_reward_crate_suppressed[variant] = value;
    }
    
    public override void editor_validate()
    {
    }

    //--------------------------------------------------------------------------
    /// Private: ----------------------------------------------------------------
    /// 
    
    static void add_listeners()
    {
        Achievement.on_achievement_claimed_event    += on_achievement_claimed_listener;
        Achievement.on_achievement_tier_complete_event += on_achievement_tier_complete_listener;
        AdvisorBase.on_advisor_count_changed_event  += on_advisor_count_changed_listener;
        FestivalManager.on_festival_reward_available_event += on_festival_reward_available_listener;
        ProfitBoostManager.on_profit_boost_changed_event    += on_profit_boost_changed_listener;
        PlayerManager.on_player_prestige_complete_event     += on_player_prestige_complete_listener;
        PlayerResource.on_crate_key_changed_event           += on_crate_key_changed_listener;
        PlayerResource.on_vip_changed_event                 += on_vip_changed_listener;
        ProductBase.on_purchased_event                      += on_product_purchase_listner;
        QuestBase.on_quest_complete_event                   += on_quest_complete_listener;
        QuestManager.on_quests_reward_collected_event       += on_quests_reward_collected_listener;
        QuestManager.on_quests_selected_event               += on_quests_selected_listener;
        ScreenBase.on_screen_dismiss_event                  += on_screen_dismiss_listener;
        ScreenBase.on_screen_show_event                     += on_screen_show_listener;
        GCFacebookManager.on_requests_loaded_event          += on_requests_loaded_listener;
        PopupBase.on_popup_dismiss_event                    += on_popup_dismiss_listener;
    }

    /// <summary>
    /// Tournament notices are not recomputed here; only the poll coroutine refreshes them.
    /// </summary>
    static void update_notices()
    {
        update_achievement_notice();
        update_advisor_gacha_notice();
        update_festival_notice();
        update_gold_empire_notice();
        update_offer_wall_notice();
        update_offer_wall_rewards_notice();
        update_profit_boost_notice();
        update_prestige_notice();
        update_quest_notice();
        update_reward_crate_notice();
        update_sale_notice();
        update_social_notice();
        update_vip_notice();
    }

    static void update_achievement_notice()
    {
        set_notice_active( NoticeType.Achievements, AchievementManager.NumUnclaimedAchievements > 0 );
    }

    static void update_festival_notice()
    {
        set_notice_active( NoticeType.Festival, FestivalManager.NumUnclaimedRewards > 0 );
    }

    static void update_advisor_gacha_notice()
    {
        // A locked spin clears the notice, and a time-based one shows once its timer reaches zero.
        // Any other unlocked spin leaves the notice as it was.
        if ( ProductAdvisorGachaSpin.IsLocked )
        {
            set_notice_active( NoticeType.AdvisorGacha, false );
            return;
        }

        if ( ProductAdvisorGachaSpin.IsTimeBased )
        {
            set_notice_active( NoticeType.AdvisorGacha, ProductAdvisorGachaSpin.SecondsRemaining <= 0 );
            return;
        }
    }

    static void update_gold_empire_notice()
    {
        // Hidden when the feature is unavailable, the product is missing, or no gold empire
        // currency has been spent; these are checked before suppression.
        if ( !GoldEmpireManager.IsAvailable || 
             ProductCurrencyGoldEmpire == null || 
             Statistics.get_num_spent( PlayerResourceType.CurrencyGoldEmpire ) == 0  )
        {
            set_notice_active( NoticeType.GoldEmpire, false );
            return;
        }

        if ( s_is_gold_empire_suppressed )
        {
            set_notice_active( NoticeType.GoldEmpire, false );
            return;
        }
            

        // The product is refreshed first, so the price checked against the player's resources is
        // current.
        ProductCurrencyGoldEmpire.refresh();
        set_notice_active( NoticeType.GoldEmpire, PlayerResourceManager.has_amount( ProductCurrencyGoldEmpire.Price ) );
    }
    static void update_offer_wall_notice()
    {
        // An active Tapjoy rewards notice takes precedence and hides the offer-wall notice.
        if ( IsOfferWallSuppressed || is_notice_active( NoticeType.Tapjoy ) )
        {
            set_notice_active( NoticeType.OfferWall, false );
            return;
        }

        // When offline, disabled by the AB variable, or below the minimum level, this returns
        // without touching the notice, so its previous state stays.
        if ( !NetworkStateManager.isConnected ||
            !ABVariables.OFFER_WALL_SHOW_IN_MENU.Value ||
            PlayerManager.Level < ABVariables.OFFER_WALL_TOAST_MIN_LEVEL.Value )
            return;

        bool show_offer_wall_notice = false;
        var products = ProductManager.get_last_product_purchased<ProductIAPCurrencyPremium>();
        // Only considered when there is no premium purchase or the last one is further away than
        // the AB delay: a purchase 600 seconds ago with a 3600-second delay keeps the notice off.
        if ( products == null || (float)( products.LastPurchaseDate - DateTime.UtcNow ).Duration().TotalSeconds > ABVariables.MENU_IAP_DELAY_TIME.Value )
        {
			show_offer_wall_notice = !PlayerResourceManager.has_amount( PlayerResourceType.CurrencyPremium, ABVariables.MENU_LOW_CURRENCY_PREMIUM_AMOUNT.Value );
			// Both the low-premium check and the offer-wall inactivity time must hold;
			// LastOfferWallDate is not updated here.
			show_offer_wall_notice = show_offer_wall_notice && SecondsSinceLastOfferWallNotice >= ABVariables.MENU_OFFER_WALL_INACTIVE_TIME.Value;
        }
        
        set_notice_active( NoticeType.OfferWall, show_offer_wall_notice );
    }

    static void update_offer_wall_rewards_notice()
    {
        set_notice_active( NoticeType.Tapjoy, IncentivizeManager.TapjoyOfferWallRewards.Count > 0 );
        set_notice_active( NoticeType.IronSource, IncentivizeManager.IronsSourceOfferWallRewards.Count > 0 );
    }

    static void update_profit_boost_notice()
    {
        if ( PlayerResourceManager.has_amount( PlayerResourceType.TokenProfitBoost, 1 ) )
        {
            // With at least one token, the notice shows only when a refill is available for the
            // active lineage; without one, it shows once that lineage's boost timer has run out.
            set_notice_active( NoticeType.ProfitBoost, ProfitBoostManager.is_refill_available( KingdomManager.ActiveLineage ) );
            return;
        }

        bool show = ProfitBoostManager.get_seconds_remaining( KingdomManager.ActiveLineage ) <= 0;
        set_notice_active( NoticeType.ProfitBoost, show );
    }

    static void update_prestige_notice()
    {
        // Shown only after at least one Earth prestige, when not suppressed, and when prestiging
        // now would not be premature.
        bool show = Statistics.get_num_prestiges( LineageType.Earth ) > 0 && 
                   !IsPrestigeSuppressed &&
                   !PlayerManager.is_prestige_premature( LineageType.Invalid, 1 );
        set_notice_active( NoticeType.Prestige, show );
    }


    static void update_quest_notice()
    {
        bool show = false;

        // Nothing is shown while quests are unavailable or the quests screen is active.
        if ( QuestManager.IsAvailable && !ScreenManager.is_active<ScreenQuests>() )
        {
            for ( int i = 0; i < QuestManager.ActiveQuests.Length; ++i )
            {
                QuestBase quest = QuestManager.ActiveQuests[i];
                if ( quest == null )
                    continue;
                
                // A negative last-seen progress marks a quest never viewed. The next check catches
                // a quest that reached its goal since it was last seen, such as goal 10, progress
                // 10 and last seen 7.
                if ( quest.ProgressLastSeen < 0 )
                {
                    show = true;
                    break;
                }
                
                if ( quest.Progress >= quest.Goal && quest.ProgressLastSeen < quest.Goal )
                {
                    show = true;
                    break;
                }
            }

            show = show || QuestManager.IsRewardAvailable;
        }

        set_notice_active( NoticeType.Quest, show );
    }

    static void update_reward_crate_notice()
    {
        bool show = false;

        // Suppressed tiers are skipped; the first affordable crate, checked after refreshing its
        // price, turns the notice on.
        foreach ( var product in ProductManager.ProductsRewardCrate )
        {
            if ( is_reward_crate_suppressed( product.TierType ) )
                continue;

            product.update_price();
            if ( PlayerResourceManager.has_amount( product.Price ) )
            {
                show = true;
                break;
            }
        }

        set_notice_active( NoticeType.RewardCrate, show );
    }

    static void update_sale_notice()
    {
        bool show = false;

        if ( ABVariables.MENU_SALE_ENABLED.Value )
        {
            // Shown when the time since the stored date reaches the AB cooldown; the stored date
            // is then set to now.
            show = SecondsSinceLastSaleNotice >= ABVariables.MENU_SALE_COOLDOWN.Value;
            LastSaleNoticeDate = DateTime.UtcNow;
        }

        set_notice_active( NoticeType.Shop, show );
    }

    static void update_social_notice()
    {
        // Requests are cleaned up before the pending check reads them.
        FacebookRewardManager.clean_up_requests();
        set_notice_active( NoticeType.SocialFriends,  FacebookRewardManager.IsAvailable && FacebookRewardManager.NumFriends > FacebookRewardManager.NumFriendsViewed );
        set_notice_active( NoticeType.SocialRequests, FacebookRewardManager.IsAvailable && GCFacebookManager.Instance.AreRequestsPending );
    }

    static void update_tournament_notice()
    {
        if ( !TournamentManager.IsEnrolled )
        {
            set_notice_active( NoticeType.TournamentFriendIndex, false );
            set_notice_active( NoticeType.TournamentPercentile,  false );
            return;
        }

        // Each tournament notice is on while its current value differs from the previous one.
        set_notice_active( NoticeType.TournamentFriendIndex, TournamentManager.CurrentFriendIndex != TournamentManager.PreviousFriendIndex );
        set_notice_active( NoticeType.TournamentPercentile,  TournamentManager.CurrentPercentile  != TournamentManager.PreviousPercentile );
    }

    static void update_vip_notice()
    {
        bool show = false;

        if ( !IsVIPSuppressed && VIPManager.Level > 0 )
            show = VIPManager.SecondsRemaining <= 60 * 60 * 4 || VIPManager.IsNewLevel;

        set_notice_active( NoticeType.VIP, show );
    }

    static void set_notice_active( NoticeType notice_type, bool active )
    {
        if ( notice_type == NoticeType.Invalid )
            return;
        // An Invalid type is ignored before the lookup, and an unchanged value is a no-op, so
        // listeners hear only real transitions.
        if ( s_notices[notice_type] == active )
            return;

        s_notices[notice_type] = active;

        if ( on_notice_active_event != null )
            on_notice_active_event( notice_type, active );
    }

    //--------------------------------------------------------------------------
    /// Coroutines: -------------------------------------------------------------

    static IEnumerator poll_notice_coroutine()
    {
        // After an initial two-second delay, each loop waits before every step. With nothing
        // suppressed, one cycle spans eight waits, or 16 seconds; with both offer wall and
        // prestige suppressed, it spans six waits, or 12 seconds.
        yield return WAIT_FOR_POLL;

        while ( true )
        {
            yield return WAIT_FOR_POLL;

            if ( !IsOfferWallSuppressed )
            {
                update_offer_wall_notice();
                yield return WAIT_FOR_POLL;
            }
            
            if ( !IsPrestigeSuppressed )
            {
                update_prestige_notice();
                yield return WAIT_FOR_POLL;
            }
            
            update_advisor_gacha_notice();
            yield return WAIT_FOR_POLL;

            update_gold_empire_notice();
            yield return WAIT_FOR_POLL;

            update_offer_wall_rewards_notice();
            yield return WAIT_FOR_POLL;

            update_social_notice();
            yield return WAIT_FOR_POLL;

            update_tournament_notice();
            yield return WAIT_FOR_POLL;
        }
    }

    /// Callbacks: --------------------------------------------------------------
    //--------------------------------------------------------------------------
    static void on_achievement_claimed_listener( Achievement achievement, int tier )
    {
        update_achievement_notice();
    }

    static void on_achievement_tier_complete_listener( Achievement achievement, int tier )
    {
        // Turns the notice on immediately; recomputing from the unclaimed count happens when an
        // achievement is claimed.
        set_notice_active( NoticeType.Achievements, true );
    }

    static void on_advisor_count_changed_listener( AdvisorBase advisor, bool is_new_level, bool is_new_unlock, AdvisorSource source )
    {
        set_notice_active( NoticeType.Advisors, true );
    }

    //--------------------------------------------------------------------------
    static void on_crate_key_changed_listener( double amount, double delta, PlayerResourceSource source )
    {
        // On a key gain, a crate whose price was crossed is unsuppressed: with a price of 5, keys
        // going from 3 to 6 cross it, while 6 to 8 does not. Key losses skip this.
        if ( delta > 0 )
        {
            foreach ( var product in ProductManager.ProductsRewardCrate )
            {
                product.update_price();

                if ( amount - delta < product.Price.Amount &&
                     amount >= product.Price.Amount )
                    set_reward_crate_suppressed( product.TierType, false );
            }
        }

        update_social_notice();
        update_reward_crate_notice();
    }

    static void on_festival_reward_available_listener( bool is_main_objective )
    {
        update_festival_notice();
    }

    static void on_vip_changed_listener( double amount, double delta, PlayerResourceSource source )
    {
        // The setter recomputes only on a change, so the explicit update ensures a recompute
        // either way.
        IsVIPSuppressed = false;
        update_vip_notice();
    }

    static void on_requests_loaded_listener( List<GCFacebookRequest> unprocessed_requests )
    {
        update_social_notice();
    }

    //--------------------------------------------------------------------------
    static void on_player_prestige_complete_listener( bool reset, PlayerResourceChangeData currency_prestige_delta )
    {
        // Clearing the flag recomputes the notice through the setter, and it is then forced off
        // regardless of that result.
        IsPrestigeSuppressed = false;
        set_notice_active( NoticeType.Prestige, false );
    }
    //--------------------------------------------------------------------------
    static void on_profit_boost_changed_listener( LineageType lineage_type, bool is_active, PlayerResourceChangeData cost )
    {
        // Changes to lineages other than the active one are ignored.
        if ( lineage_type == KingdomManager.ActiveLineage )
            update_profit_boost_notice();
    }

    static void on_product_purchase_listner( ProductBase product, ProductSource source )
    {
        if ( product is ProductCurrencyGoldEmpire )
            update_gold_empire_notice();
    }

    static void on_quest_complete_listener( QuestBase quest )
    {
        update_quest_notice();
    }

    static void on_quests_reward_collected_listener( RewardBase reward )
    {
        update_quest_notice();
    }

    static void on_quests_selected_listener()
    {
        update_quest_notice();
    }

    static void on_screen_dismiss_listener( ScreenBase screen )
    {
        update_notices();
    }

    static void on_screen_show_listener( ScreenBase screen )
    {
        update_notices();
    }

    static void on_popup_dismiss_listener( PopupBase popup )
    {
        // Dismissing the gold empire offer while its notice is on suppresses the notice, and the
        // recompute then turns it off.
        if ( popup is PopupCurrencyGoldEmpireOffer && is_notice_active( NoticeType.GoldEmpire ) )
        {
            s_is_gold_empire_suppressed = true;
            update_gold_empire_notice();
        }
    }
    #endregion
}
