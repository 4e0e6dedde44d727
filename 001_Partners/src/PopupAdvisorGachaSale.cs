/*
 * Announces a gacha sale, shows its largest discount as a whole percent and closes itself when the
 * sale timer ends. Other code sets Pending, and show_if_pending opens the popup once for it. The
 * gacha button opens the gacha popup first, then raises on_gacha_click_event for subscribers.
 */
using System;
using UnityEngine;

public class PopupAdvisorGachaSale : PopupBase
{
    public static event Action on_gacha_click_event;

    public static bool Pending { get; set; }

    [SerializeField] UILabel m_label_percent_off;

    /// <!-- Public Static Methods -->
    public static bool show_if_pending()
    {
        if (!Pending)
            return false;

        PopupManager.show<PopupAdvisorGachaSale>();
        // Cleared after showing, so one pending request gives one popup.
        Pending = false;
        return true;
    }

    /// <!-- Event Handlers -->
    public void on_gacha_click()
    {
        dismiss();
        PopupManager.show<PopupAdvisorGacha>(UIShowSource.PopupAdvisorGachaSaleButton);

        if (on_gacha_click_event != null)
            on_gacha_click_event();
    }

    /// <!-- PopupBase -->
    protected override void on_show_start()
    {
        base.on_show_start();

        double percent = AdvisorGachaSale.get_max_percent_off();
        // The value is rounded up after the decimal conversion, so 0.25 shows 25 and 0.255 shows
        // 26.
        UIHelper.set_loc(m_label_percent_off, "LABEL_PERCENT_OFF", Math.Ceiling((decimal)percent * 100).ToString("N0"));

        StartCoroutine(timer_coroutine());
    }

    protected override void fetch_seconds()
    {
        m_seconds = AdvisorGachaSale.SecondsRemaining;
    }

    protected override void on_timer_complete()
    {
        base.on_timer_complete();
        // The popup closes itself once the sale time runs out.
        dismiss();
    }
}
