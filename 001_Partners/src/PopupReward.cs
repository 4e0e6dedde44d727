/*
 * Shows a reward in a popup, optionally after a crate-opening animation. On claim it grants the
 * reward, plays resource flyoffs, then sends the player to a screen or popup that matches the
 * resource type. invoke_show stores the reward and picks a callback by show source, and
 * on_show_start either plays the crate animation (whose completion reveals the reward) or reveals
 * it directly. show_reward may fetch an ad-video exchange offer into m_reward_incent. Watching the
 * video dismisses the popup, and a successful redirect swaps the offer into m_reward and sets
 * Pending, so show_if_pending can reopen the popup with the exchanged reward and without the
 * animation.
 */
using System;

using UnityEngine;

public class PopupReward : PopupBase
{
    /// <summary>
    /// Raised by on_watch_click after the popup is dismissed and the redirect is requested,
    /// carrying the reward shown at that moment (not the incent offer).
    /// </summary>
    public static event Action<RewardPlayerResource> on_watch_click_event;

    /// <summary>
    /// Set by on_web_redirect_complete after a successful video and consumed (cleared) by
    /// show_if_pending.
    /// </summary>
    public static bool Pending { get; set; }

    [SerializeField] GameObject m_display_advisor_perk;
    [SerializeField] GameObject m_display_default;
    [SerializeField] GameObject m_display_festival;
    [SerializeField] GameObject m_display_incent_offer;
    [SerializeField] GameObject m_display_incent_success;
    [SerializeField] GameObject m_display_reveal;
    [SerializeField] GameObject m_display_reward_crate;
    [SerializeField] Transform  m_flyoff_origin;
    [SerializeField] UILabel    m_label_currency_festival;
    [SerializeField] UILabel    m_label_description;
    [SerializeField] WidgetPlayerResourceChangeData m_widget_currency;
    [SerializeField] WidgetPlayerResourceChangeData m_widget_token;
    [SerializeField] WidgetPlayerResourceChangeData m_widget_vip;
    [SerializeField] WidgetRewardCrate              m_widget_reward_crate;

    /// <summary>
    /// Chosen in invoke_show from the show source and called right after a successful claim, before
    /// the flyoffs finish and before the popup dismisses.
    /// </summary>
    Action<RewardPlayerResource> m_callback;
    RewardPlayerResource         m_reward;
    /// <summary>
    /// Ad-video exchange offer for m_reward, null when none is offered; on_web_redirect_complete
    /// promotes it into m_reward.
    /// </summary>
    RewardPlayerResource         m_reward_incent;

    /// <summary>
    /// Either a separately created festival crate or m_widget_reward_crate itself as a fallback;
    /// on_dismiss_start returns it to the pool only in the first case.
    /// </summary>
    WidgetRewardCrate            m_widget_festival_crate;

    /// <summary>
    /// Kept across the dismiss-and-redirect so the reopened popup can show the success display;
    /// cleared when the popup starts dismissing.
    /// </summary>
    bool                         m_incent_successful;
    bool                         m_show_animation;

    /// <summary>
    /// Returns true only when a pending reward popup was shown; the flag is cleared after show is
    /// requested, so the popup is requested once per successful video.
    /// </summary>
    public static bool show_if_pending()
    {
        if (!Pending)
            return false;

        PopupManager.show<PopupReward>();
        Pending = false;

        return true;
    }

    /// <summary>
    /// Back acts as claim, but is refused (returns false) while any disable-input requests remain
    /// after validation.
    /// </summary>
    public override bool navigate_backwards()
    {
        validate_disable_input_requests();

        if (m_disable_input_requests.Count > 0)
            return false;

        on_claim_click();

        return true;
    }

    /// <summary>
    /// Arguments are looked up by type and position: the reward, then a bool at index 0 that
    /// decides whether the crate animation plays first. An empty argument list, as show_if_pending
    /// gives, shows the held reward again without the animation.
    /// </summary>
    public override void show(params object[] args)
    {
        // An empty argument list keeps the previously stored reward and turns the animation off;
        // with no stored reward nothing is shown.
        if (args.Length == 0)
        {
            m_show_animation = false;
            if (m_reward != null)
                base.show(args);
            return;
        }

        // The show source is also read from args inside invoke_show; a null reward there means the
        // popup is not shown.
        invoke_show(GameHelperTycoon.get<RewardPlayerResource>(args), GameHelperTycoon.get_bool(args, 0), args);
    }

    public void on_claim_click()
    {
        // If claim fails the popup simply dismisses, with no flyoffs, callback or follow-up
        // navigation.
        disable_input(this);

        if (!m_reward.claim())
        {
            dismiss();

            return;
        }

        // The wait is the longer of the two flyoff durations: a 1.2s resource flyoff and a 0.8s
        // festival flyoff make on_flyoffs_complete run after 1.2s.
        float flyoff_time = FlyoffManager.show_popup_resource_flyoffs(this, m_reward.PlayerResourceType, m_reward.PlayerResourceChangeData.Amount, 0f, m_flyoff_origin);

        if (m_reward.CurrencyFestival != null)
            flyoff_time = Mathf.Max(flyoff_time, FlyoffManager.show_popup_resource_flyoffs(this, m_reward.CurrencyFestival, 0.1f, m_display_festival.transform));

        GameHelper.wait_to_call(this, on_flyoffs_complete, flyoff_time);

        if (m_callback != null)
            m_callback(m_reward);
    }

    public void on_watch_click()
    {
        dismiss();
        PopupManager.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.RewardCrate);

        if (on_watch_click_event != null)
            on_watch_click_event(m_reward);
    }

    public override bool on_web_redirect_complete(int points = 0)
    {
        // Only a positive point count counts as a finished video; otherwise the stored reward and
        // offer are left unchanged.
        bool u = (points > 0);

        if (u)
        {
            RewardManager.NumRewardsExchanged++;
            m_reward = m_reward_incent;
            m_reward_incent = null;
            m_incent_successful = true;
            PopupReward.Pending = true;
        }

        return u;
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        m_incent_successful = false;

        // The fallback case is the inspector-assigned crate, which must stay with the popup rather
        // than go back to the pool.
        if (m_widget_festival_crate != null && m_widget_festival_crate != m_widget_reward_crate)
            m_widget_festival_crate.return_to_pool();

        m_widget_festival_crate = null;
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        // A missing or already claimed reward dismisses straight away, for example when the popup
        // is reopened after the reward was taken.
        if (m_reward == null || m_reward.Claimed)
        {
            dismiss();

            return;
        }

        // These displays are turned on later only by show_reward or the crate-open callback, so
        // each show starts from them hidden.
        NGUITools.SetActive(m_display_advisor_perk, false);
        NGUITools.SetActive(m_display_reveal, false);
        NGUITools.SetActive(m_display_festival, false);

        if (m_show_animation)
            show_reward_crate_animation();
        else
            show_reward();
    }

    void invoke_show(RewardPlayerResource reward, bool show_animation, params object[] args)
    {
        if (reward == null)
            return;

        m_reward = reward;
        m_show_animation = show_animation;
        // The show source defaults to Untracked, which gives no callback.
        UIShowSource resize = GameHelperTycoon.get_enum<UIShowSource>(args, UIShowSource.Untracked);

        // Relies on m_reward already being set above.
        update_currency_pulling();

        switch (resize)
        {
            case UIShowSource.PopupDailyGiftButtonCollect:
                m_callback = DailyGiftManager.on_reward_collected;

                break;

            case UIShowSource.PopupFacebookInviteButtonCollect:
                m_callback = FacebookRewardManager.on_reward_collected;

                break;

            case UIShowSource.ScreenQuestsButtonCollect:
                m_callback = QuestManager.on_reward_collected;

                break;

            default:
                m_callback = null;

                break;
        }

        base.show(args);
    }

    void populate_widget()
    {
        NGUITools.SetActive(m_widget_currency, false);
        NGUITools.SetActive(m_widget_token, false);
        NGUITools.SetActive(m_widget_vip, false);

        // Soft, income-multiplier and festival currencies plus the three listed types use the
        // currency widget, the two VIP types use the VIP widget, and every other type uses the
        // token widget.
        if (PlayerResourceManager.is_currency_soft(m_reward.PlayerResourceType) || PlayerResourceManager.is_income_multiplier(m_reward.PlayerResourceType) || PlayerResourceManager.is_currency_festival(m_reward.PlayerResourceType))
        {
            m_widget_currency.populate(m_reward.PlayerResourceChangeData);
        }
        else switch (m_reward.PlayerResourceType)
        {
            case PlayerResourceType.CrateKey:
            case PlayerResourceType.CurrencyGoldEmpire:
            case PlayerResourceType.CurrencyPremium:
                m_widget_currency.populate(m_reward.PlayerResourceChangeData);

                break;

            case PlayerResourceType.VIP:
            case PlayerResourceType.VIPTime:
                m_widget_vip.populate(m_reward.PlayerResourceChangeData);

                break;

            default:
                m_widget_token.populate(m_reward.PlayerResourceChangeData);

                break;
        }
    }

    void populate_widget_crate()
    {
        // Non-festival rewards always use the inspector crate and hide any festival crate left
        // from earlier.
        if (m_reward.Source != RewardSouce.Festival)
        {
            NGUITools.SetActive(m_widget_festival_crate, false);
            m_widget_reward_crate.populate(m_reward.TierType);

            return;
        }

        // The festival crate is created once per showing and reused until dismiss clears it.
        if (m_widget_festival_crate == null)
        {
            DecorationType decoration_type = DecorationType.Invalid;

            // Tier types other than the three listed leave Invalid as the decoration type.
            switch (m_reward.TierType)
            {
                case TierType.Bronze:
                    decoration_type = DecorationType.CrateBronze;
                    break;

                case TierType.Gold:
                    decoration_type = DecorationType.CrateGold;
                    break;

                case TierType.Silver:
                    decoration_type = DecorationType.CrateSilver;
                    break;
            }

            // If creation returns null, the inspector crate is used instead, and it is parented
            // beside the inspector crate otherwise.
            m_widget_festival_crate = ResourceManager.create<WidgetRewardCrate>(FestivalManager.get_resource_id(decoration_type), m_widget_reward_crate.transform.parent) ?? m_widget_reward_crate;
        }
        NGUITools.SetActive(m_widget_reward_crate, false);
        m_widget_festival_crate.populate(m_reward.TierType);
    }

    void set_text()
    {
        if (PlayerResourceManager.is_currency_soft(m_reward.PlayerResourceType) || PlayerResourceManager.is_currency_festival(m_reward.PlayerResourceType))
            UIHelper.set_loc(m_label_description, "DESCRIPTION_YOU_GOT", StringDefinitions.build_string(m_reward.PlayerResourceChangeData));
        else if (PlayerResourceManager.is_income_multiplier(m_reward.PlayerResourceType) || m_reward.PlayerResourceType == PlayerResourceType.VIPTime)
            UIHelper.set_value(m_label_description, string.Format(StringDefinitions.DESCRIPTIONS_PLAYER_RESOURCE[m_reward.PlayerResourceType], m_reward.PlayerResourceChangeData.Amount));
        else switch (m_reward.PlayerResourceType)
        {
            case PlayerResourceType.CrateKey:
            case PlayerResourceType.CurrencyGoldEmpire:
            case PlayerResourceType.CurrencyPremium:
            case PlayerResourceType.TokenQuest:
            case PlayerResourceType.VIP:
                UIHelper.set_loc(m_label_description, "DESCRIPTION_YOU_GOT", StringDefinitions.build_string(m_reward.PlayerResourceChangeData));

                break;

            case PlayerResourceType.TokenProfitBoost:
                // The AB duration is divided by 3600 before display, so a value of 7200 shows as
                // 2.
                UIHelper.set_loc(m_label_description, "DESCRIPTION_FREE_PROFIT_BOOST", ABVariables.PROFIT_BOOST_DURATION.Value / 3600);

                break;

            default:
                UIHelper.set_value(m_label_description, StringDefinitions.DESCRIPTIONS_PLAYER_RESOURCE[m_reward.PlayerResourceType]);

                break;
        }
    }

    void show_reward()
    {
        populate_widget();
        set_text();
        // Cleared each time so an old offer cannot linger; VIP and VIPTime rewards never get an
        // exchange offer.
        m_reward_incent = null;

        if (RewardManager.IsIncentAvailable && m_reward.PlayerResourceType != PlayerResourceType.VIP && m_reward.PlayerResourceType != PlayerResourceType.VIPTime)
            m_reward_incent = RewardManager.fetch_exchange_reward(m_reward, RewardSouce.AdVideo) as RewardPlayerResource;

        UIHelper.set_value(m_label_currency_festival, m_reward.CurrencyFestival);
        NGUITools.SetActive(m_display_advisor_perk, m_reward.IsAffectedByAdvisorPerk);
        NGUITools.SetActive(m_display_festival, m_reward.CurrencyFestival != null);
        // Priority is success, then offer, then default: exactly one of these three displays ends
        // up active, each line reading the activeSelf set by the one before.
        NGUITools.SetActive(m_display_incent_success, m_incent_successful);
        NGUITools.SetActive(m_display_incent_offer, !m_display_incent_success.activeSelf && m_reward_incent != null);
        NGUITools.SetActive(m_display_default, !m_display_incent_success.activeSelf && !m_display_incent_offer.activeSelf);
        NGUITools.SetActive(m_display_reward_crate, false);
    }

    void show_reward_crate_animation()
    {
        UIHelper.set_loc(m_label_description, "PHRASE_OPENING_REWARD_CRATE");
        NGUITools.SetActive(m_display_incent_success, false);
        NGUITools.SetActive(m_display_incent_offer, false);
        NGUITools.SetActive(m_display_default, false);
        NGUITools.SetActive(m_display_reward_crate, true);
        NGUITools.SetActive(m_widget_currency, false);
        NGUITools.SetActive(m_widget_token, false);
        NGUITools.SetActive(m_widget_vip, false);
        populate_widget_crate();

        // The festival branch relies on populate_widget_crate having just set
        // m_widget_festival_crate.
        float crate_open_time = 0f;

        if (m_reward.Source == RewardSouce.Festival)
            crate_open_time = m_widget_festival_crate.play_open_animation();
        else
            crate_open_time = m_widget_reward_crate.play_open_animation();

        // The reward is revealed only after the open animation's returned duration has elapsed.
        GameHelper.wait_to_call(this, on_reward_crate_open_complete, crate_open_time);
    }

    void update_currency_pulling()
    {
        // Both pull flags are reset and at most one is set: soft for soft currency and income
        // multipliers, premium for premium currency and the VIP types.
        m_pull_currency_premium = m_pull_currency_soft = false;

        if (PlayerResourceManager.is_currency_soft(m_reward.PlayerResourceType) || PlayerResourceManager.is_income_multiplier(m_reward.PlayerResourceType))
        {
            m_pull_currency_soft = true;
        }
        else switch (m_reward.PlayerResourceType)
        {
            case PlayerResourceType.CurrencyPremium:
            case PlayerResourceType.VIP:
            case PlayerResourceType.VIPTime:
                m_pull_currency_premium = true;
                break;
        }
    }

    void on_reward_crate_open_complete()
    {
        // The reveal display appears only after the crate animation, never on a direct show.
        NGUITools.SetActive(m_display_reveal, true);
        show_reward();
    }

    void on_flyoffs_complete()
    {
        // The popup dismisses before navigating. Types not listed below only dismiss, and the VIP
        // types open their screen even if it is not yet instantiated.
        dismiss();

        switch (m_reward.PlayerResourceType)
        {
            case PlayerResourceType.CrateKey:
                ScreenManager.show_if_instantiated<ScreenRewardCrates>();

                break;

            case PlayerResourceType.CurrencyGoldEmpire:
                ScreenManager.show_if_instantiated<ScreenGoldEmpire>();

                break;

            case PlayerResourceType.CurrencyPremium:
                // Premium currency opens the shop at the AB-configured hyperlink, tagged with this
                // popup's claim button as the source.
                ScreenManager.show_if_instantiated<ScreenShop>(ABVariables.SHOP_HYPERLINK_REWARD_CRATE.Value, UIShowSource.PopupRewardButtonClaim);

                break;

            case PlayerResourceType.TokenGachaBronze:
            case PlayerResourceType.TokenGachaGold:
            case PlayerResourceType.TokenGachaSilver:
                PopupManager.show<PopupAdvisorGacha>();

                break;

            case PlayerResourceType.TokenPrestige:
                ScreenManager.show_if_instantiated<ScreenPrestige>();

                break;

            case PlayerResourceType.TokenProfitBoost:
                PopupManager.show<PopupProfitBoost>();

                break;

            case PlayerResourceType.TokenQuest:
                ScreenManager.show_if_instantiated<ScreenQuests>();

                break;

            case PlayerResourceType.VIP:
            case PlayerResourceType.VIPTime:
                ScreenManager.show<ScreenVIP>(UIShowSource.PopupRewardButtonClaim);

                break;
        }
    }
}
