/*
 * Shows the active lineage's profit boost multiplier and countdown; relevant once the highest
 * unlocked Earth kingdom's value is above zero. refresh restarts a single timer coroutine. That
 * coroutine counts cached seconds down by 0.5 per tick and switches the active, inactive and
 * warning displays. When time runs out it asks the manager again, and if there is still nothing,
 * it shows 0:00 and calls refresh again. Boost changes and unpausing resync the cached seconds.
 */
using System.Collections;
using UnityEngine;

public class ToastProfitBoost : ToastBase
{
    [SerializeField] GameObject m_display_active;
    [SerializeField] GameObject m_display_inactive;
    [SerializeField] GameObject m_display_warning;
    [SerializeField] UILabel m_label_multiplier;
    [SerializeField] UILabel m_label_timer;

    /// <summary>
    /// Handle of the running timer, so refresh can stop it before starting another one.
    /// </summary>
    private Coroutine m_timer_coroutine;
    private double m_seconds;

    public override void on_click()
    {
        base.on_click();
        PopupManager.show<PopupProfitBoost>();
    }
    public override void show()
    {
        base.show();
        refresh();
    }
    public override bool is_relevant()
    {
        return (int)KingdomManager.get_max_kingdom_unlocked(LineageType.Earth) > 0;
    }
    public override void add_listeners()
    {
        base.add_listeners();
        Main.on_game_unpause_event += on_game_unpause_listener;
        ProfitBoostManager.on_profit_boost_changed_event += on_profit_boost_changed_listener;
    }

    private void refresh()
    {
        fetch_seconds();
        UIHelper.set_loc(m_label_multiplier, "LABEL_PROFIT_MULTIPLIER", ProfitBoostManager.get_income_coefficient_current(KingdomManager.ActiveLineage));
        if(m_timer_coroutine != null)
        {
            StopCoroutine(m_timer_coroutine);
        }
        m_timer_coroutine = StartCoroutine(timer_coroutine());
    }
    private void fetch_seconds()
    {
        m_seconds = ProfitBoostManager.get_seconds_remaining(KingdomManager.ActiveLineage);
    }
    private IEnumerator timer_coroutine()
    {
        fetch_seconds();
        LineageType active_lineage = KingdomManager.ActiveLineage;
        bool is_max_tier = ProfitBoostManager.get_tier_current(active_lineage) >= ProfitBoostManager.TierMax;
        while(m_seconds > 0f)
        {
            // Counts down locally rather than asking the manager every tick; for example, 3.0
            // becomes 2.5, then 2.0.
            m_seconds -= 0.5f;
            UIHelper.set_timer(m_label_timer, m_seconds);
            // The warning appears only within the final PROFIT_BOOST_WARNING_TIME seconds and
            // never at the top tier.
            bool expires_soon = m_seconds > 0f && m_seconds <= ABVariables.PROFIT_BOOST_WARNING_TIME.Value;
            NGUITools.SetActive(m_display_warning, !is_max_tier && expires_soon);
            NGUITools.SetActive(m_display_active, m_seconds > 0f);
            NGUITools.SetActive(m_display_inactive, m_seconds <= 0f);
            yield return UIManager.WAIT_FOR_TIMER;
            if(m_seconds <= 0f)
            {
                // Current boost has expired. Fetch the seconds a second time to verify no other boost is active.
                fetch_seconds();
            }
        }
        // With no boost left this repeats every tick. refresh starts a new coroutine that skips
        // the loop, sets 0:00 and calls refresh again, so a new boost gets picked up.
        UIHelper.set_value(m_label_timer, "0:00");
        yield return UIManager.WAIT_FOR_TIMER;
        // Cleared so that refresh does not try to stop the coroutine that is calling it.
        m_timer_coroutine = null;
        refresh();
    }

    private void on_game_unpause_listener()
    {
        // Only resyncs the cached seconds; the running loop picks up the new value on its next
        // tick.
        fetch_seconds();
    }
    private void on_profit_boost_changed_listener(LineageType lineage_type, bool is_active, PlayerResourceChangeData cost)
    {
        // Refreshes only while active, since a coroutine cannot be started on an inactive object.
        if(gameObject.activeInHierarchy)
        {
            refresh();
        }
    }
    private void OnDisable()
    {
        m_timer_coroutine = null;
    }
}
