/*
 * Points at the fast-travel HUD button once the player has been on Space past s_time_show, as the
 * first of a pair with TutorialLineageReturn01. register starts the timer and subscribes to
 * lineage changes and the heartbeat. Each lineage change restarts the timer, except a change to
 * Earth, which skips both steps. The heartbeat shows the tutorial once the UI is free, the map is
 * active, the cooldown is over, Space is active and the timer has passed.
 */
using UnityEngine;

public class TutorialLineageReturn00 : TutorialInteractionHighlight
{
    private const double DELAY = 120d;

    /// <summary>
    /// Earliest time at which showing is allowed, set to the current time plus DELAY. For example,
    /// registering at 1000 gives 1120.
    /// </summary>
    private static double s_time_show = 0;

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialLineageReturn00, TutorialLineageReturn01>())
            return;

		KingdomManager.on_lineage_changed_event += on_lineage_changed_listener;
		TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;

		s_time_show = Main.CurrentTime + DELAY;
	}

    protected override void on_dismiss_start()
	{
        base.on_dismiss_start();

        PopupBase.on_popup_show_event -= on_popup_show_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        PopupBase.on_popup_show_event += on_popup_show_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        UIHelper.restore_buttons(UIManager.HUDBottom.ButtonFastTravelTransform);

        return UIManager.HUDBottom.ButtonFastTravelTransform;
    }

	private static void on_lineage_changed_listener(LineageType previous_lineage_type, LineageType new_lineage_type)
	{
		// Switching to Earth ends the pair: both listeners are removed and both steps are skipped.
		if (new_lineage_type == LineageType.Earth)
		{
			KingdomManager.on_lineage_changed_event -= on_lineage_changed_listener;
			TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

			TutorialManager.skip<TutorialLineageReturn00>();
			TutorialManager.skip<TutorialLineageReturn01>();

			return;
		}

		// Any other lineage change pushes the earliest show time back by a full DELAY.
		s_time_show = Main.CurrentTime + DELAY;
    }

    private static void on_tutorial_heartbeat_listener()
    {
        unsubscribe_and_show();
    }

    private void on_popup_show_listener(PopupBase popup)
    {
        if (popup is PopupFastTravel)
            dismiss();
    }
    
    private static void unsubscribe_and_show()
    {
        if (TutorialManager.is_ui_busy(true))
            return;
            
        if (!ScreenManager.is_active<ScreenMap>())
            return;

        if (TutorialManager.is_on_cooldown())
            return;

        if (KingdomManager.ActiveLineage != LineageType.Space)
            return;

		// The time must be strictly later: with s_time_show at 1120, a heartbeat at 1120 still
		// returns, and one at 1121 shows.
		if (Main.CurrentTime <= s_time_show)
			return;

        // The lineage-change listener stays attached, so a later switch to Earth still reaches the
        // skip branch.
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

		TutorialManager.show<TutorialLineageReturn00>();
	}
}
