/*
 * Popup for the active lineage's profit boost: it shows the current and next income multipliers,
 * the price or a free token, and the remaining time, and it activates the boost when clicked. A
 * click with enough resources goes to purchase, which activates the boost and starts
 * refill_coroutine; otherwise the not-enough-currency popup opens instead. While the refill
 * animation runs, m_refilling_coroutine is non-null, and refresh and on_timer_changed leave the
 * timer, bar and button to the animation until it finishes and calls refresh again.
 */
using UnityEngine;
using System.Collections;

public class PopupProfitBoost : PopupBase
{
    [SerializeField] WidgetPlayerResource m_widget_player_resource;
    [SerializeField] UIButton m_button_activate;
    [SerializeField] UILabel m_label_multiplier_current;
    [SerializeField] UILabel m_label_multiplier_next;
    [SerializeField] UILabel m_label_activate_price;
    [SerializeField] UILabel m_label_description;
    [SerializeField] UISprite m_progress_bar;
    [SerializeField] UISprite m_progress_bar_refill;   // Used to animate the refill of the main progress_bar
    /// <summary>
    /// Length of the refill animation in seconds; zero or less skips the animation.
    /// </summary>
    [SerializeField] float m_refill_duration = 0.0f;

    Coroutine m_refilling_coroutine;

    public Transform ButtonActivateTransform
    {
        get { return m_button_activate != null ? m_button_activate.transform : null;  }
    }

    public void on_activate_click()
    {
        PlayerResourceChangeData price = ProfitBoostManager.get_activation_price(KingdomManager.ActiveLineage);

        if (PlayerResourceManager.has_amount(price))
        {
            purchase();
        }
        else 
        {
            PopupManager.show<PopupNotEnoughCurrency>(price, UIShowSource.PopupProfitBoostButtonActivate);
        }
    }

    protected override void on_show_start()
    {
        base.on_show_start();
        refresh();
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        m_refilling_coroutine = null;
    }

    protected override void fetch_seconds()
    {
        // The base popup's timer counts down from this value.
        m_seconds = ProfitBoostManager.get_seconds_remaining(KingdomManager.ActiveLineage);
    }

    protected override void on_timer_complete()
    {
        base.on_timer_complete();
        refresh();
    }

    protected override void purchase()
    {
        ProfitBoostManager.activate_boost(KingdomManager.ActiveLineage);

        m_refilling_coroutine = StartCoroutine(refill_coroutine());

        PopupNotificationsReminder.Pending = true;
    }

    void refresh()
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        LineageType lineage_type = KingdomManager.ActiveLineage;
        double income_coefficient_current = ProfitBoostManager.get_income_coefficient_current(lineage_type);
        double income_coefficient_next = ProfitBoostManager.get_income_coefficient_next(lineage_type);
        bool is_active = ProfitBoostManager.get_seconds_remaining(lineage_type) > 0;
        // Turns the duration from seconds into whole hours by integer division, e.g. 14400 gives 4
        // and 5400 gives 1.
        int duration = ABVariables.PROFIT_BOOST_DURATION.Value / 3600;

        if (is_active)
        {
            UIHelper.set_loc(m_label_description, StringDefinitions.build_key("DESCRIPTION_PROFIT_BOOST_DURATION_ACTIVE", KingdomManager.ActiveLineage), duration);
            UIHelper.set_loc(m_label_multiplier_next, StringDefinitions.build_key("DESCRIPTION_PROFIT_BOOST_MULTIPLIER_ACTIVE", KingdomManager.ActiveLineage), income_coefficient_next);
        }
        else
        {
            UIHelper.set_loc(m_label_description, "DESCRIPTION_PROFIT_BOOST_DURATION_INACTIVE", duration);
            UIHelper.set_loc(m_label_multiplier_next, "DESCRIPTION_PROFIT_BOOST_MULTIPLIER_INACTIVE", income_coefficient_next);
        }

        NGUITools.SetActive(m_progress_bar, is_active);

        // Holding a boost token shows the resource widget and a "free" label in place of the
        // price.
        bool is_free = PlayerResourceManager.get_amount(PlayerResourceType.TokenProfitBoost) > 0;
        NGUITools.SetActive(m_widget_player_resource, is_free);
        UIHelper.set_value(m_label_activate_price, is_free ? Localization.Get("LABEL_FREE") : StringDefinitions.double_to_string(ProfitBoostManager.get_activation_price(lineage_type).Amount, 2, true));

        // While inactive, the current-multiplier label shows the value the boost would give.
        double income_coefficient_current_display = is_active ? income_coefficient_current : income_coefficient_next;
        UIHelper.set_loc(m_label_multiplier_current, "LABEL_MULTIPLIER", income_coefficient_current_display);

        if (m_refilling_coroutine != null)
            return;

        if (is_active)
            StartCoroutine(timer_coroutine());
        else
            UIHelper.set_timer(m_label_timer, 0.0);
    }

    IEnumerator refill_coroutine()
    {
        LineageType active_lineage = KingdomManager.ActiveLineage;

        if (m_refill_duration <= float.Epsilon || ProfitBoostManager.get_seconds_remaining(active_lineage) <= 0.0)
        {
            yield return null;
            m_refilling_coroutine = null;
            refresh();
            yield break;
        }

        m_button_activate.IsAvailable = false;

        m_progress_bar_refill.fillAmount = 0.0f;
        NGUITools.SetActive(m_progress_bar_refill, true);
        SoundManager.play_sound(SoundType.UIFillProfitBoostMeter, 0.0f);

        // Over the animation the displayed time moves from its old value toward the new remaining
        // time, e.g. from 100 to 3700 seconds reads 1900 halfway through.
        double seconds_remaining_start = m_seconds;
        float refill_time = 0.0f;
        while (refill_time < m_refill_duration)
        {
            yield return null;

            refill_time += Time.deltaTime;

            float refill_progress = refill_time / m_refill_duration;
            m_progress_bar_refill.fillAmount = refill_progress;

            m_seconds = seconds_remaining_start + refill_progress * (ProfitBoostManager.get_seconds_remaining(active_lineage) - seconds_remaining_start);
            UIHelper.set_timer(m_label_timer, m_seconds);
        }

        m_progress_bar.fillAmount = 1.0f;
        NGUITools.SetActive(m_progress_bar_refill, false);

        m_refilling_coroutine = null;
        refresh();
    }

    protected override void on_timer_changed()
    {
        // Skipped during the refill animation so the bar and button state set there are not
        // overwritten each tick.
        if (m_refilling_coroutine == null)
        {
            LineageType lineage_type = KingdomManager.ActiveLineage;
            m_progress_bar.fillAmount = (float)ProfitBoostManager.get_percent_remaining(lineage_type);
            m_button_activate.IsAvailable = ProfitBoostManager.is_refill_available(lineage_type);
        }
    }
}
