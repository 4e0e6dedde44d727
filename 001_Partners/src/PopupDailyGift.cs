/*
 * Shows the daily gift calendar and lets the player claim today's reward. A static Pending flag
 * lets the pop-up manager's queue open it, and only while DailyGiftManager reports a gift
 * available. On show, the calendar array matching the A/B day count is picked, and refresh() marks
 * earlier days claimed and today current. refresh() then either fills the reward crate or starts
 * the countdown. Collecting disables input and plays the claim tweens and crate opening, then
 * waits for that animation, dismisses the pop-up and hands the chosen reward to
 * PopupManager.handle_reward.
 */
using System;
using System.Collections;
using UnityEngine;

public class PopupDailyGift : PopupBase
{
    /// <summary>
    /// Per-day widgets assigned in the inspector; refresh() switches the two displays by comparing
    /// the array index with DailyGiftManager.CurrentDay.
    /// </summary>
    [Serializable]
    class Day
    {
        [SerializeField] private GameObject m_display_claimed;
        [SerializeField] private GameObject m_display_current;
        [SerializeField] private UITweener[] m_tweens_claimed;

        public GameObject DisplayClaimed { get { return m_display_claimed; } }
        public GameObject DisplayCurrent { get { return m_display_current; } }
        public UITweener[] TweensClaimed { get { return m_tweens_claimed; } }
    };

    #region Data
    /// <summary>
    /// Key of a flag kept through SaveSystem, unlike Pending, which lives only in memory.
    /// </summary>
    private const string SAVE_KEY_HAS_BEEN_SHOWN = "PopupDailyGift::HasBeenShown";
    [SerializeField] private GameObject m_display_3_day;
    [SerializeField] private GameObject m_display_5_day;
    [SerializeField] private GameObject m_display_7_day;
    [SerializeField] private GameObject m_display_available;
    [SerializeField] private GameObject m_display_unavailable;
    [SerializeField] private UISprite m_progress_bar;
    [SerializeField] private Day[] m_calendar_3_day;
    [SerializeField] private Day[] m_calendar_5_day;
    [SerializeField] private Day[] m_calendar_7_day;
    [SerializeField] private WidgetRewardCrate m_widget_reward_crate;
    private Day[] m_calendar;
    #endregion

    #region Properties
    /// <summary>
    /// Set from PopupManager's offline income listener to the gift's availability at that moment.
    /// </summary>
    public static bool Pending { get; set; }
    public static bool HasBeenShown 
    { 
        get { return SaveSystem.get_bool(SAVE_KEY_HAS_BEEN_SHOWN); }
        private set { SaveSystem.set_bool(SAVE_KEY_HAS_BEEN_SHOWN, value); }
    }
    #endregion

    /// <summary>
    /// Pending is consumed on every call that gets past the first check, even when the gift has
    /// become unavailable, so a stale request is dropped rather than retried. Returns true only
    /// when the pop-up was actually shown, which ends the manager's priority chain for that pass.
    /// </summary>
    public static bool show_if_pending()
    {
        if (PopupManager.is_active<PopupDailyGift>())
        {
            Pending = false;
        }

        if (!Pending)
        {
            return false;
        }

        Pending = false;

        if (!DailyGiftManager.IsAvailable)
        {
            return false;
        }

        PopupManager.show<PopupDailyGift>();
        return true;
    }

    public void on_collect_click()
    {
        // Input is turned off before the coroutine starts so another tap cannot begin a second
        // claim while the crate animation plays.
        disable_input(this);
        StartCoroutine(collect_coroutine());
    }

    #region Framework
    protected override void on_show_start()
    {
        base.on_show_start();

        switch (ABVariables.DAILY_GIFT_TOTAL_DAYS.Value)
        {
            case 3:
                m_calendar = m_calendar_3_day;
                break;
            case 5:
                m_calendar = m_calendar_5_day;
                break;
            case 7:
                m_calendar = m_calendar_7_day;
                break;
        }

        // Written before refresh() so the saved flag is set as soon as the pop-up starts to show.
        HasBeenShown = true;
        refresh();
    }

    protected override void on_timer_complete()
    {
        refresh();
    }

    protected override void on_timer_changed()
    {
        base.on_timer_changed();
        // Fills by the share of a 24-hour day still left; for example, 21600 seconds remaining
        // gives 21600 / 86400 = 0.25.
        m_progress_bar.fillAmount = (float)(DailyGiftManager.SecondsRemaining / 86400d);
    }

    protected override void fetch_seconds()
    {
        m_seconds = (float)DailyGiftManager.SecondsRemaining;
    }
    #endregion

    #region Implementation
    private void refresh()
    {
        NGUITools.SetActive(m_display_3_day, ABVariables.DAILY_GIFT_TOTAL_DAYS.Value == 3);
        NGUITools.SetActive(m_display_5_day, ABVariables.DAILY_GIFT_TOTAL_DAYS.Value == 5);
        NGUITools.SetActive(m_display_7_day, ABVariables.DAILY_GIFT_TOTAL_DAYS.Value == 7);

        NGUITools.SetActive(m_display_available, DailyGiftManager.IsAvailable);
        NGUITools.SetActive(m_display_unavailable, !DailyGiftManager.IsAvailable);

        // For CurrentDay 2, days 0 and 1 show as claimed, day 2 as current and later days as
        // neither; the claimed tweens are played with a flag that is true from today onward and
        // are then reset.
        for (int i = 0; i < m_calendar.Length; ++i)
        {
            NGUITools.SetActive(m_calendar[i].DisplayClaimed, i < DailyGiftManager.CurrentDay);
            NGUITools.SetActive(m_calendar[i].DisplayCurrent, i == DailyGiftManager.CurrentDay);
            UIHelper.play(m_calendar[i].TweensClaimed, i >= DailyGiftManager.CurrentDay);
            UIHelper.reset(m_calendar[i].TweensClaimed);
        }

        // The crate is populated and animated only when a gift can be collected.
        if (DailyGiftManager.IsAvailable)
        {
            m_widget_reward_crate.populate(DailyGiftManager.CurrentTierType);
            m_widget_reward_crate.play_idle_animation();
        }
        // With no gift available the countdown runs, and on_timer_complete calls refresh() again
        // to redraw once it ends.
        if(!DailyGiftManager.IsAvailable)
        {
            StartCoroutine(timer_coroutine());
        }
    }

    private IEnumerator collect_coroutine()
    {
        UIHelper.play(m_calendar[DailyGiftManager.CurrentDay].TweensClaimed);
        float open_anim_length = m_widget_reward_crate.play_open_animation();
        // Waits for the length returned by the crate's open animation, so the reward pop-up
        // appears only after the crate has opened.
        yield return new WaitForSeconds(open_anim_length);
        dismiss();
        // The reward is chosen after the pop-up is dismissed, then handed to the manager, which
        // opens the matching reward pop-up.
        RewardBase reward = DailyGiftManager.choose_reward();
        PopupManager.handle_reward(reward, false, UIShowSource.PopupDailyGiftButtonCollect);
    }
    #endregion
}
