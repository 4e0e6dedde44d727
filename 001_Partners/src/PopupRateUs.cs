/*
 * Handles the rate-us popup's buttons. Decline, rate and offer-wall support dismiss the popup and
 * open a URL or nothing more, and decline, feedback and rate also raise static events for other
 * code to subscribe to. When the popup starts showing, both button labels are localized with keys
 * read from AB variables.
 */
using UnityEngine;
using System;

public class PopupRateUs : PopupBase {
    [SerializeField] UILabel m_label_feedback;
    [SerializeField] UILabel m_label_rate_us;
    [SerializeField] string m_feedback_email;
    
    public static event Action on_decline_click_event;
    public static event Action on_feedback_click_event;
    public static event Action on_rate_click_event;
    
    public void on_decline_click() {
        dismiss();

        if(on_decline_click_event != null) {
            on_decline_click_event();
        }
    }
    public void on_feedback_click() {
        // When the feedback screen can't be shown, the popup stays open and the serialized
        // feedback address is opened as a URL instead; the event fires in either branch.
        if(ScreenSendFeedback.IsAvailable) {
            dismiss();
            ScreenManager.show<ScreenSendFeedback>();
        } else {
            UIManager.open_url(m_feedback_email);
        }
        
        if(on_feedback_click_event != null) {
            on_feedback_click_event();
        }
    }
    public void on_offer_wall_support_click() {
        dismiss();
        UIManager.open_url(((ABVariable<string>)ABVariables.OFFER_WALL_SUPPORT_URL).Value);
    }
    public void on_rate_us_click() {
        dismiss();
        
        if(on_rate_click_event != null) {
            on_rate_click_event();
        }
        
        UIManager.open_url (Main.WebAddressMarket);
    }
    protected override void on_show_start () {
        base.on_show_start();
        UIHelper.set_loc(m_label_feedback, ((ABVariable<string>)ABVariables.RATE_US_FEEDBACK_LOCALIZATION_KEY).Value);
        UIHelper.set_loc(m_label_rate_us, ((ABVariable<string>)ABVariables.RATE_US_RATE_LOCALIZATION_KEY).Value);
    }
}
