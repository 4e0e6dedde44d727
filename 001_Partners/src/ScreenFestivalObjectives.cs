/*
 * Screen for festival objectives. It lists the objectives from FestivalManager, scrolls to the one
 * that most needs attention, and keeps the title, the video button, the timer text and the button
 * availability in line with the festival's state. refresh runs when the screen is shown, on every
 * timer change, on every festival state change and after a video reward. The watch button starts a
 * web redirect to the video provider. on_web_redirect_complete then asks FestivalManager for a
 * reward based on whether any points came back, and returns that same result.
 */
using System;

using UnityEngine;

public class ScreenFestivalObjectives : ScreenScrollable
{
#region Members

    [SerializeField] private WidgetPlayerResource m_widget_currency_festival;
    [SerializeField] private UIButton m_button_currency_festival;
    [SerializeField] private UIButton m_button_launcher;
    [SerializeField] private UIButton m_button_watch_videos;
    [SerializeField] private UILabel m_label_timer_info;
    [SerializeField] private UILabel m_label_title;
    [SerializeField] private UILabel m_label_watch_videos_button;

#endregion

#region Delegates

    public static event System.Action on_watch_click_event;

#endregion
    
#region Properties

    public WidgetPlayerResource WidgetCurrencyFestival
    {
        get { return m_widget_currency_festival; }
    }

#endregion

#region Button  Events

    public void on_currency_festival_click()
    {
        PopupManager.show<PopupFestivalCrates>();
    }

    public void on_festival_launcher_click()
    {
        dismiss();
        ScreenManager.show<ScreenFestivalLauncher>();
    }

	public void on_watch_click()
	{
        // Clicks are ignored unless the festival is Active.
        if (FestivalManager.FeatureState != FeatureState.Active) { return; }
        PopupManager.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.Festival);

        if (on_watch_click_event != null) { on_watch_click_event(); }
	}

    public override Boolean on_web_redirect_complete(Int32 points = 0)
    {
        // Any non-zero points value counts as a successful video.
        RewardPlayerResource reward = FestivalManager.incent_video_successful(points != 0);
        PopupManager.handle_reward(reward);
        refresh();

        return points != 0;
    }

#endregion

#region Utils

    public override void refresh()
    {
        base.refresh();

        Boolean is_active = FestivalManager.FeatureState == FeatureState.Active;

        // While the festival is active, the title names it; otherwise it shows the concluding
        // title.
        if (is_active)
        {
            UIHelper.set_loc(m_label_title, "TITLE_FESTIVAL_PRIZES",
                StringDefinitions.DISPLAY_NAMES_FESTIVAL[FestivalManager.ActiveFestival]);
        }
        else
        {
            UIHelper.set_loc(m_label_title, "TITLE_FESTIVAL_CONCLUDING");
        }

        // When no video is available, the button shows the seconds left until midnight while the
        // festival is active, or zero after it ends.
        if (FestivalManager.IsIncentAvailable)
        {
            UIHelper.set_loc(m_label_watch_videos_button, "LABEL_WATCH_VIDEO");
            m_button_watch_videos.IsAvailable = true;
        }
        else
        {
            UIHelper.set_timer(m_label_watch_videos_button, is_active ? Main.SecondsUntilMidnight : 0);
            m_button_watch_videos.IsAvailable = false;
        }

        UIHelper.set_loc(m_label_timer_info, is_active ? "LABEL_FESTIVAL_TIMER_ACTIVE" : "LABEL_CLAIM_PRIZES");

        // The launcher and festival currency buttons can be used only while the festival is
        // Active.
        m_button_launcher.IsAvailable = m_button_currency_festival.IsAvailable = is_active;
    }

    protected override void on_show_start()
    {
        base.on_show_start();
        // The data is rebuilt before snapping so that snap_to_target searches the current
        // objectives; refresh comes after.
        refresh_scrollable_base();
        snap_to_target();
        refresh();

        StartCoroutine(timer_coroutine());
    }

    protected override ISortable[] fetch_data()
    {
        return IsShowing ? FestivalManager.get_objectives() : new ISortable[0];
    }

    protected override void fetch_seconds()
    {
        // When the seconds left drop below 172800 (two days), the label takes the tween's "to"
        // color; otherwise it takes "from". The tween is disabled first so it cannot override the
        // color.
        m_seconds = FestivalManager.SecondsRemaining;

        TweenColor tween_color = m_label_timer.GetComponent<TweenColor>();

        if (tween_color == null) { return; }

        tween_color.enabled = false;
        m_label_timer.color = m_seconds < 172800 ? tween_color.to : tween_color.from;
    }

    protected override void on_timer_changed()
    {
        refresh();
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        FestivalManager.on_festival_state_changed_event += on_festival_state_changed_listener;
    }

    protected override void remove_listeners()
    {
        base.remove_listeners();

        FestivalManager.on_festival_state_changed_event -= on_festival_state_changed_listener;
    }

    private void on_festival_state_changed_listener()
    {
        fetch_seconds();
        refresh();
    }

    /// <summary>
    /// Picks the first objective whose own reward, or any sub-objective's reward, is ready. Failing
    /// that, it picks the first objective with Progress below 1. If neither exists, target stays
    /// null when passed to snap_to_data.
    /// </summary>
    private void snap_to_target()
    {
        FestivalObjective target = null;

        if (GameHelperTycoon.is_null_empty(m_scrollable_base.Data)) { return; }

        // Find target.
        for (Int32 i = 0; target == null && i < m_scrollable_base.Data.Length; ++i)
        {
            FestivalObjective objective = m_scrollable_base.Data[i] as FestivalObjective;

            if (objective.IsRewardReady)
            {
                target = objective;
            }

            for (Int32 j = 0; target == null && j < objective.SubObjectives.Length; ++j)
            {
                FestivalObjective.SubObjective sub_objective = objective.SubObjectives[j];
                if (sub_objective.IsRewardReady) { target = objective; }
            }
        }
        
        // This second pass runs only if no ready reward was found.
        for (Int32 i = 0; target == null && i < m_scrollable_base.Data.Length; ++i)
        {
            FestivalObjective objective = m_scrollable_base.Data[i] as FestivalObjective;

            if (objective.Progress < 1)
            {
                target = objective;
            }
        }

        m_scrollable_base.snap_to_data(target);
    }

#endregion
}
