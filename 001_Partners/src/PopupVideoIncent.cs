/*
 * Offers a reward for watching a video, then shows the same popup again so the player can claim
 * it. on_watch_click dismisses and starts a web redirect. A positive result in
 * on_web_redirect_complete marks success and sets the static Pending flag, and show_if_pending
 * later reopens the popup with no arguments, so it reuses the stored m_incent. Claiming grants the
 * resource, locks input while flyoffs play, then dismisses and opens a screen or popup matching
 * the resource type. Each dismissal clears the success flag, so the next plain show returns to the
 * offer view.
 */
using UnityEngine;
using System;

public class PopupVideoIncent : PopupBase {
    [SerializeField] GameObject         m_display_incent_offer;
    [SerializeField] GameObject         m_display_incent_success;
    [SerializeField] UILabel            m_label_description;
    [SerializeField] WidgetPlayerResourceChangeData m_widget_currency;
    [SerializeField] WidgetPlayerResourceChangeData m_widget_token;
    PlayerResourceChangeData m_incent;
    bool                                m_incent_successful;

    /// <summary>
    /// Set by a successful redirect and cleared by show_if_pending, so one pending reward reopens
    /// the popup once.
    /// </summary>
    public static bool                  Pending                    { get; set; }

    /// <summary>
    /// Returns true only when it requested the popup; clearing Pending afterwards makes later calls
    /// do nothing until another redirect succeeds.
    /// </summary>
    public static bool show_if_pending() {
        if(Pending == false) {
            return false;
        }

        PopupManager.show<PopupVideoIncent>();
        Pending = false;
        return true;
    }
    
    /// <summary>
    /// Without arguments, as show_if_pending calls it, the popup shows again with the m_incent it held.
    /// </summary>
    public override void show(params object[] args) {
        invoke_show(args.Length > 0 ? args.get<PlayerResourceChangeData>() : m_incent, args);
    }

    /// <summary>
    /// While any input lock is held, such as the one taken during claim flyoffs, back navigation is
    /// refused; otherwise back acts as claim after a successful video and as decline before it.
    /// </summary>
    public override bool navigate_backwards() {
        validate_disable_input_requests();
        
        if ( m_disable_input_requests.Count > 0 ) {
            return false; // ignore navigate backwards
        }

        if (m_incent_successful) {
            on_claim_click();
        } else {
            on_decline_click();
        }
        return true;
    }

    public override bool on_web_redirect_complete(int points = 0) {
        // Any positive point count counts as success; zero or negative leaves the popup state
        // untouched and returns false.
        bool success = (points > 0);
        if(success) {
            m_incent_successful = true;
            Pending = true;
        }

        return success;
    }
    
    public static event Action on_decline_click_event;
    public static event Action on_watch_click_event;
    
    public void on_claim_click() {
        // The reward is granted before the flyoffs start; input is locked with this popup as
        // requester and released by enable_input in on_flyoffs_complete, which is scheduled after
        // the delay the flyoff call returns.
        PlayerResourceManager.add_amount(m_incent, PlayerResourceSource.AdVideo);
        disable_input(this);
        float delay = FlyoffManager.show_popup_resource_flyoffs(this, m_incent.PlayerResourceType, (int)m_incent.Amount, -0);
        GameHelper.wait_to_call(this, on_flyoffs_complete, delay);
    }
    public void on_decline_click() {
        dismiss();
        if(on_decline_click_event != null) {
            on_decline_click_event();
        }
    }
    public void on_watch_click() {
        dismiss();
        PopupManager.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.FreeCurrencyPremium);
        if(on_watch_click_event != null) {
            on_watch_click_event();
        }
    }
    protected override void on_show_start() {
        
        base.on_show_start();
        
        // Without a reward there is nothing to display, so the popup dismisses itself at once.
        if (m_incent == null) {
            dismiss();
            return;
        }

        // Currencies and crate keys use the currency widget, every other type uses the token
        // widget, and the unused widget is hidden.
        switch(m_incent.PlayerResourceType){
            case PlayerResourceType.CurrencyPremium:
            case PlayerResourceType.CurrencySoftA:
            case PlayerResourceType.CrateKey:
            case PlayerResourceType.CurrencySoftB:
            case PlayerResourceType.CurrencyGoldEmpire:
            case PlayerResourceType.CurrencySoftC:{
                NGUITools.SetActive(m_widget_token, false);
                m_widget_currency.populate(m_incent, false);
            }break;
            default:{
                NGUITools.SetActive(m_widget_currency, false);
                m_widget_token.populate(m_incent, false);
            }break;
        }

        switch(m_incent.PlayerResourceType){
            case PlayerResourceType.CurrencyPremium:
            case PlayerResourceType.CurrencySoftA:
            case PlayerResourceType.CrateKey:
            case PlayerResourceType.CurrencySoftB:
            case PlayerResourceType.CurrencyGoldEmpire:
            case PlayerResourceType.CurrencySoftC:{
                UIHelper.set_loc(m_label_description, "DESCRIPTION_YOU_GOT", StringDefinitions.build_string(m_incent));
            }break;
            case PlayerResourceType.TokenProfitBoost:{
                // The duration is divided by 3600 before formatting; a value of 7200 shows as 2.
                UIHelper.set_loc(m_label_description, "DESCRIPTION_FREE_PROFIT_BOOST", ABVariables.PROFIT_BOOST_DURATION.Value / 3600);
            }break;
            default:{
                // Any other type falls back to a fixed description looked up by resource type.
                UIHelper.set_value(m_label_description, StringDefinitions.DESCRIPTIONS_PLAYER_RESOURCE[m_incent.PlayerResourceType]);
            }break;
        }

        NGUITools.SetActive(m_display_incent_success, m_incent_successful);
        // The offer view is active exactly when the success view isn't, read back from the success
        // object's own active state.
        NGUITools.SetActive(m_display_incent_offer, !m_display_incent_success.gameObject.activeSelf);
    }
    protected override void on_dismiss_start () {
        base.on_dismiss_start();
        // Because the flag is cleared here, a popup closed without claiming shows the offer view
        // next time.
        m_incent_successful = false;
    }
    void invoke_show(PlayerResourceChangeData player_resource_change_data, params object[] args) {
        m_incent = player_resource_change_data;
        base.show(args);
    }
    void on_flyoffs_complete() {
        enable_input(this);
        dismiss();

        // Follows the claim with the screen or popup tied to the reward type; screens open only if
        // already instantiated, and types not listed here open nothing.
        switch(m_incent.PlayerResourceType) {
            case PlayerResourceType.CurrencyGoldEmpire: {
                ScreenManager.show_if_instantiated<ScreenGoldEmpire>();
            } break;

            case PlayerResourceType.CurrencyPremium: {
                ScreenManager.show_if_instantiated<ScreenShop>(((ABVariable<string>)ABVariables.SHOP_HYPERLINK_VIDEO_INCENT).Value, UIShowSource.PopupVideoIncentButtonClaim);
            } break;
                
            case PlayerResourceType.TokenGachaBronze:
            case PlayerResourceType.TokenGachaSilver:
            case PlayerResourceType.TokenGachaGold: {
                PopupManager.show<PopupAdvisorGacha>();
            } break;
                
            case PlayerResourceType.TokenPrestige: {
                ScreenManager.show_if_instantiated<ScreenPrestige>();
            } break;
                
            case PlayerResourceType.TokenProfitBoost: {
                PopupManager.show<PopupProfitBoost>();
            } break;

            case PlayerResourceType.TokenQuest: {
                ScreenManager.show_if_instantiated<ScreenQuests>();
            } break;

            case PlayerResourceType.CrateKey: {
                ScreenManager.show_if_instantiated<ScreenRewardCrates>();
            } break;
        }
    }
}
