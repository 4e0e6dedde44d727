/*
 * Shows the Gold Empire introduction on a heartbeat once the map is idle, no cooldown is running
 * and Gold Empire is available. Its continue button opens ScreenMenu. The instance's screen-show
 * listener, added in add_listeners and removed in on_dismiss_start, dismisses the step when
 * ScreenMenu appears. TutorialGoldEmpire01 waits for that dismissal.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Gold Empire
 WHEN - When the player has unlocked Gold Empire.
 WHAT - Show main screen.
 ==========================================================================================*/
public class TutorialGoldEmpire00 : TutorialBase
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialGoldEmpire00, TutorialGoldEmpire01>())
            return;

        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    // Called by UI button.
    public void on_continue_click()
    {
        // Dismissal comes from the resulting ScreenMenu show event, not from this handler
        // directly.
        ScreenManager.show<ScreenMenu>();
    }

    #region Helpers
    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        ScreenBase.on_screen_show_event -= on_screen_show_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();
        ScreenBase.on_screen_show_event += on_screen_show_listener;
    }
    #endregion

    #region Event Callbacks
    private void on_screen_show_listener(ScreenBase screen)
    {
        if (screen is ScreenMenu)
            dismiss();
    }

    private static void on_tutorial_heartbeat_listener()
    {
        unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        // Failed checks return before unsubscribing, so every heartbeat retries until all of them
        // pass.
        if (TutorialManager.is_ui_busy(include_multi_upgrade: true))
            return;

        if (!ScreenManager.is_active<ScreenMap>())
            return;

        if (TutorialManager.is_on_cooldown())
            return;

        if (!GoldEmpireManager.IsAvailable)
            return;

        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;
        TutorialManager.show<TutorialGoldEmpire00>();
    }
    #endregion
}
