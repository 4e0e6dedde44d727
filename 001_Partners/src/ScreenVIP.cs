/*
 * Scrollable VIP screen showing the player's VIP level, points progress and VIP timer, plus the
 * premium-currency sale while it runs. on_show_start clears the new-level flag and sets the
 * displays and labels from VIPManager. It then rebuilds the list with one entry per level and
 * starts the timer coroutine. fetch_seconds decides which countdown that timer drives, and
 * on_timer_complete refreshes the expiry labels and restarts the coroutine.
 */
using UnityEngine;
using VIP = VIPManager;

public class ScreenVIP : ScreenScrollable
{
    [SerializeField] private GameObject m_display_currency_premium_sale;
    [SerializeField] private GameObject m_display_vip_locked;
    [SerializeField] private GameObject m_display_vip_default;
    [SerializeField] private GameObject m_display_vip_max_level;
    [SerializeField] private GameObject m_display_vip_unlocked;

    [SerializeField] private UISprite m_progress_bar;

    [SerializeField] private UILabel m_label_expired;
    [SerializeField] private UILabel m_label_timer_sale;
    [SerializeField] private UILabel m_label_timer_vip;
    [SerializeField] private UILabel m_label_points;
    [SerializeField] private UILabel m_label_level_value;
    [SerializeField] private UILabel[] m_label_level;

    /// <summary>
    /// Each shop button dismisses this screen before opening ScreenShop at a product variant.
    /// </summary>
    public void on_adivsors_click()
    {
        dismiss();

        ScreenManager.show<ScreenShop>(ProductShop.Variant.AdvisorOne);
    }

    public void on_currency_premium_click()
    {
        dismiss();

        ScreenManager.show<ScreenShop>(ProductIAPCurrencyPremium.Variant.One);
    }

    public void on_multiplier_click()
    {
        dismiss();

        ScreenManager.show<ScreenShop>(ProductShop.Variant.IncomeMultiplierOne);
    }

    public void on_dismiss_click()
    {
        ScreenManager.go_back_to<ScreenMap>();
    }

    #region ScreenScroller
    protected override void on_show_start()
    {
        base.on_show_start();

        VIP.IsNewLevel = false;
        NoticeManager.IsVIPSuppressed = true;

        NGUITools.SetActive(m_display_currency_premium_sale, CurrencyPremiumSale.IsAvailable);

        NGUITools.SetActive(m_display_vip_locked, VIP.Level == 0);
        NGUITools.SetActive(m_display_vip_max_level, VIP.IsMaxLevel);
        // Reads activeSelf of the max-level display set just above, so the default display is its
        // opposite; this order of steps must be kept.
        NGUITools.SetActive(m_display_vip_default, !m_display_vip_max_level.activeSelf);
        NGUITools.SetActive(m_display_vip_unlocked, VIP.Level > 0);

        NGUITools.SetActive(m_label_expired, VIP.SecondsRemaining <= 0);
        NGUITools.SetActive(m_label_timer_vip, VIP.SecondsRemaining > 0);

        UIHelper.set_value(m_label_level_value, VIP.Level);
        UIHelper.set_loc(m_label_level, "LABEL_LEVEL", VIP.Level.ToString());

        if (VIP.IsMaxLevel)
        {
            UIHelper.set_loc(m_label_points, "LABEL_MAX");
            m_progress_bar.fillAmount = 1.0f;
        }
        else
        {
            // Shows the current VIP points over the points required for the next level.
            UIHelper.set_value(m_label_points, string.Format("{0}/{1}", PlayerResourceManager.get_amount(PlayerResourceType.VIP), VIP.get_required_points(VIP.Level + 1)));
            m_progress_bar.fillAmount = (float)VIP.Progress;
        }

        m_scrollable_base.rebuild(fetch_data());
        StartCoroutine(timer_coroutine());
    }

    protected override ISortable[] fetch_data()
    {
        // Returns an empty list when the screen is not showing.
        if (!IsShowing)
        {
            return new ISortable[0];
        }

        int size = VIP.MaxLevel;
        var data = new System.Collections.Generic.List<WidgetScrollableVIP.WidgetData>(size);

        // Entries run from the current level, or from 1 at level 0, up to MaxLevel inclusive; for
        // example, level 3 of 10 gives entries for levels 3 to 10.
        for (int i = System.Math.Max(1, VIP.Level); i <= size; ++i)
        {
            data.Add(new WidgetScrollableVIP.WidgetData(i));
        }

        return data.ToArray();
    }

    protected override void on_timer_changed()
    {
        base.on_timer_changed();

        // Re-checked on each tick so the sale display hides once the sale ends.
        NGUITools.SetActive(m_display_currency_premium_sale, CurrencyPremiumSale.IsAvailable);

        if (VIP.SecondsRemaining > 0.0)
        {
            UIHelper.set_timer(m_label_timer_sale, CurrencyPremiumSale.SecondsRemaining);
        }
    }

    protected override void on_timer_complete()
    {
        base.on_timer_complete();

        NGUITools.SetActive(m_label_expired, VIP.SecondsRemaining <= 0);
        NGUITools.SetActive(m_label_timer_vip, VIP.SecondsRemaining > 0);

        StartCoroutine(timer_coroutine());
    }

    /// <summary>
    /// Uses the VIP countdown while VIP time remains, otherwise the sale countdown. The sale's
    /// SecondsRemaining is 0 while its requirements are unmet.
    /// </summary>
    protected override void fetch_seconds()
    {
        if (VIP.SecondsRemaining > 0)
        {
            m_label_timer = m_label_timer_vip;
            m_seconds = VIP.SecondsRemaining;
        }
        else
        {
            m_label_timer = m_label_timer_sale;
            m_seconds = CurrencyPremiumSale.SecondsRemaining;
        }
    }
    #endregion
}
